using System;
using System.Reflection;
using System.Data;
using System.Linq;

namespace JALRERIX.Common.Data
{
    #region BM_BaseDataItem class
    /// <summary>
    ///  Common Data Classes (BM_BaseDataItem) that allows for the basic mapping and appending of properties
    ///  that contain BM_ColunmAttributes.
    /// </summary>
    [Serializable]
    public abstract class BM_BaseDataItem
    {

        #region ---------- METHODS ----------

        // Public method to map table to object
        public virtual bool MapDataColumns(DataTable dataTable, int rowIndex)
        {
            bool dataMapped = false;
            if (dataTable != null && rowIndex >= 0 && rowIndex <= dataTable.Rows.Count - 1)
            {
                dataMapped = this.MapDataColumns(dataTable.Rows[rowIndex], typeof(BM_ColumnAttributes));
            }
            
            return dataMapped;
        }

        // Public method to map row to object
        public virtual bool MapDataColumns(DataRow row, Type columnAttributeType = null, bool recurseLists = true)
        {
            bool dataMapped = false;

            // see if there is something to do!..
            if (columnAttributeType != null)
            {
                // confirm the correct columnAttribute type
                if (typeof(BM_ColumnAttributes).IsAssignableFrom(columnAttributeType) == false)
                {
                    throw (new Exception("Column Attribute Type is not of type BM_ColumnAttributes"));
                }

                // get type properties
                PropertyInfo[] properties = this.GetType().GetProperties();

                // test for propery attributes
                BM_ColumnAttributes columnAttribute = null;

                foreach (PropertyInfo property in properties)
                {
                    if (typeof(IBM_BaseDataList).IsAssignableFrom(property.PropertyType))
                    {
                        object theList = property.GetValue(this, null);
                        if (theList != null && recurseLists != false)
                        {
                            // map the one to many collection..
                            // the columnAttributeType is used to test for the 
                            // field index value to be > than the masterTable field count
                            IBM_BaseDataList dataList = (IBM_BaseDataList)theList;
                            dataList.FillList(row, columnAttributeType, true);
                        }
                    }
                    else if (property.CanWrite)
                    {
                        // set property to null
                        property.SetValue(this, null, null);

                        // get attribute out of property (if it has one)
                        columnAttribute = (BM_ColumnAttributes)Attribute.GetCustomAttributes(property,
                            columnAttributeType, false).FirstOrDefault();

                        if (columnAttribute != null)
                        {
                            // test for table containing column and column value not null
                            // if not null then its ok to apply the value with a cast
                            if (row.Table.Columns.Contains(columnAttribute.ColumnName) &&
                                row[columnAttribute.ColumnName] != DBNull.Value)
                            {
                                dataMapped = true;

                                // set property
                                switch (Type.GetTypeCode(property.PropertyType))
                                {
                                    case TypeCode.Int16:
                                        property.SetValue(this, Convert.
                                            ToInt16(row[columnAttribute.ColumnName]),
                                            null);
                                        break;
                                    case TypeCode.Int32:
                                        property.SetValue(this, Convert.
                                            ToInt32(row[columnAttribute.ColumnName]),
                                            null);
                                        break;
                                    case TypeCode.Int64:
                                        property.SetValue(this, Convert.
                                            ToInt64(row[columnAttribute.ColumnName]),
                                            null);
                                        break;
                                    case TypeCode.Decimal:
                                        property.SetValue(this, Convert.
                                            ToDecimal(row[columnAttribute.ColumnName]),
                                            null);
                                        break;
                                    case TypeCode.Double:
                                        property.SetValue(this, Convert.
                                            ToDouble(row[columnAttribute.ColumnName]),
                                            null);
                                        break;
                                    case TypeCode.Single:
                                        property.SetValue(this, Convert.
                                            ToSingle(row[columnAttribute.ColumnName]),
                                            null);
                                        break;
                                    default:
                                        property.SetValue(this, row[columnAttribute.ColumnName],
                                            null);
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            return dataMapped;

        } // END: MapColumns

        #endregion

        #region ---------- COVERSION FUNCTIONS ----------
        // Handle conversion of datarow to c# variables for all non nullable variables 
        // Allow Boolean field values of DbNull default  to false value

        // return an Int32 value from DataRow
        protected static int GetAsInt(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return BM_DataConstants.NullInt;
            return (Convert.ToInt32(row[columnName]));
        }

        // return an Int16 value from DataRow
        protected static Int16 GetAsInt16(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return BM_DataConstants.NullInt16;
            return (Convert.ToInt16(row[columnName]));
        }

        // return an DateTime value from DataRow
        protected static DateTime GetAsDateTime(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return BM_DataConstants.NullDateTime;
            return Convert.ToDateTime(row[columnName]);
        }

        // return an decimal value from DataRow
        protected static decimal GetAsDecimal(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return BM_DataConstants.NullDecimal;
            return (Convert.ToDecimal(row[columnName]));
        }

        // return an bool value from DataRow
        // allow dbnull to return false value
        protected static bool GetAsBool(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return false;
            return (Convert.ToBoolean(row[columnName]));
        }

        // return an string value from DataRow
        protected static string GetAsString(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return BM_DataConstants.NullString;
            return (Convert.ToString(row[columnName]));
        }

        // return an double value from DataRow
        protected static double GetAsDouble(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return BM_DataConstants.NullDouble;
            return (Convert.ToDouble(row[columnName]));
        }

        // return an float value from DataRow
        protected static float GetAsFloat(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return BM_DataConstants.NullFloat;
            return (Convert.ToSingle(row[columnName]));
        }

        // return an GUID value from DataRow
        protected static Guid GetAsGuid(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return BM_DataConstants.NullGuid;
            return (Guid)row[columnName];
        }

        // return an long value from DataRow
        protected static long GetAsLong(DataRow row, string columnName)
        {
            if (row[columnName] == DBNull.Value)
                return BM_DataConstants.NullLong;
            return (Convert.ToInt64(row[columnName]));
        }
        #endregion
    }
    #endregion

    # region BM_SortOrder
    public enum BM_SortOrder
    {
        Ascending,
        Descending
    }

    #endregion

    #region IBM_BaseDataList
    public interface IBM_BaseDataList
    {
        bool FillList(DataTable dataTable, Type columnAttributeType);
        bool FillList(DataRow dataRow, Type columnAttributeType, bool clearList = false);
    }
    #endregion
}

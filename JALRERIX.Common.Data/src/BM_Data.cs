/*
 * Maps between plain objects and DataTables by reflection over public properties, matching columns
 * to properties by name. CreateDataTable builds a schema from a type, and CreateDataRow adds one
 * object's values as a row of such a table. FillCollection and FillCollectionItem go the other
 * way, and IsDataTableInSynch checks that an existing table still matches the type. Properties
 * whose BM_ColumnAttributes-derived attribute sets Calculated are left out of both the schema and
 * the sync check.
 */
using System;
using System.Linq;
using System.Data;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace JALRERIX.Common.Data
{
  // -------------------------
  public class BM_Data
  {
    /// <summary>
    /// Each column takes the property's name and type, so a property Qty of type int becomes column
    /// Qty of Int32 (a nullable int? becomes Int32 too), and AutoIncrement columns count from 1 in
    /// steps of 1. The first BM_ColumnAttributes of any subclass on a property gives its flags.
    /// </summary>
    public static DataTable CreateDataTable<T>(Object objectToWrite) // creates data table schema (i.e. column definitions) based on type definition
    {
      // object for casting attributes collection
      BM_ColumnAttributes attrib = null;


      // the ORM TABLE (i.e. the data table schema, columns etc)
      DataTable dt = new DataTable(typeof(T).Name);

      foreach (PropertyInfo p in typeof(T).GetProperties()) // iterates through each public property in the type definition
      {
        bool addColumn = true;

        // get custom attributes in a collection
        attrib = (BM_ColumnAttributes)Attribute.GetCustomAttributes(p, typeof(BM_ColumnAttributes), false).FirstOrDefault();

        // verify if custom attributes exist
        if (attrib != null)
        {
          // check if property is marked as external access only (e.g. calculated)
          if (attrib.Calculated) { addColumn = false; } // set indicator to not add the column
        }


        if (addColumn == true)
        {
          // create the column
          DataColumn ormColumn = new DataColumn(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);

          // check for custom attributes
          if (attrib != null)
          {
            // check if column is AutoIncrement column
            if (attrib.AutoIncrement == true) { ormColumn.AutoIncrement = true; ormColumn.AutoIncrementSeed = 1; ormColumn.AutoIncrementStep = 1; }
          }
          
          // add the column
          dt.Columns.Add(ormColumn);
        }
      }

      // return 
      return dt;
    }

    /// <summary>
    /// Properties without a same-named column are skipped, and AutoIncrement columns are left for
    /// the table to number. The row is already added to dt when it is returned, so the caller must
    /// not add it again.
    /// </summary>
    public static DataRow CreateDataRow<T>(Object objectToWrite,DataTable dt)  // creates a new data row based upon user object values
    {
      // create the ORM DataRow 
      DataRow ormRow = dt.NewRow();

      // this method encasulates the nuts and bolts of creating the data row

      // get the properties of the object once
      foreach (PropertyInfo p in typeof(T).GetProperties()) // iterates through each public property in the type definition
      {
        if (ormRow.Table.Columns.Contains(p.Name) == true) // column needs to be in the table i.e. some user properties are calculated
        {
          // do not write to autonumber columns (i.e. the data row is based upon a new empty data table)
          if (ormRow.Table.Columns[p.Name].AutoIncrement != true)
          {
            ormRow[p.Name] = p.GetValue(objectToWrite, null) ?? DBNull.Value; // populate the orm row with property values
          }
        }
      }

      dt.Rows.Add(ormRow); // insert the data row into the table

      // return the row object
      return ormRow;
    }

    // Populate a collection from a data table
    public static Collection<T> FillCollection<T>(DataTable dt, Collection<T> collectionToRead) // returns a collection of user items populated from a Data Table
    {
      // Appends to the given collection without clearing it. A null collection is replaced only
      // when the table has rows, so a null or empty table returns the argument unchanged, which
      // may be null.
      Collection<T> fctResult = collectionToRead;

      if (dt != null)
      {
        if (dt.Rows.Count > 0)
        {
          // if the user collection has not yet been established.. create a new one
          if (fctResult == null) { fctResult = new Collection<T>(); }

          // iterate through the data table, creatign user objects from the data table rows
          foreach (DataRow r in dt.Rows)
          {
            T obj = FillCollectionItem<T>(r);// creates a user defined object from a data row containing the attribute values
            fctResult.Add(obj);// adds the object to the collection
          }
        }
      }
      // return the result
      return fctResult;
    }

    /// <summary>
    /// T needs a public parameterless constructor. Columns with no property of exactly the same
    /// name, and DBNull values, are skipped, so those properties keep their defaults; a null row
    /// yields a default object. Values are assigned without conversion, so an Int64 column feeding
    /// an int property throws.
    /// </summary>
    public static T FillCollectionItem<T>(DataRow row) // converts the values from a table row into a user object
    {
      //  create an instance of generic type and load its properties
      Type objType = typeof(T); // sets the type of the reader
      T obj = Activator.CreateInstance<T>(); // creates an object, if successful 

      PropertyInfo typeProp;// variable used in 'if(typeProp..)' segment 

      if (row != null)
      {
        // iterate through each table column, adding the value to the matching user object.
        foreach (DataColumn col in row.Table.Columns)
        {
          typeProp = objType.GetProperty(col.ColumnName); // evaluates the existence of a user object attribute with the same name
          if (typeProp != null && row[col.ColumnName] != DBNull.Value) // applies the column value if matching property exists and there is a value for the column
          {
            typeProp.SetValue(obj, row[col.ColumnName], null); // sets the value for the user defined object
          }
        }
      }
      return obj; // returns the populated object
    }

    // verify if a data table is in synch with an ORM Class
      public static bool IsDataTableInSynch<T>(DataTable dt)
    { bool fctResult = true;
      // object for casting attributes collection
      BM_ColumnAttributes attrib = null;

      // Every non-calculated public property must have a same-named column with exactly the same
      // DataType, and the first missing or mismatched one ends the loop with false. Extra table
      // columns are ignored, so a table wider than the type still counts as in sync.
      foreach (PropertyInfo p in typeof(T).GetProperties()) // iterates through each public property in the type definition
      {
        if (fctResult == true)
        {
            // get custom attributes in a collection
            attrib = (BM_ColumnAttributes)Attribute.GetCustomAttributes(p, typeof(BM_ColumnAttributes), false).FirstOrDefault();

            // verify if custom attributes exist
            if (attrib != null)
            {
              // check if column is marked for not being in the table (i.e. calculated based on other fields)
              if (attrib.Calculated == true) { continue; }// move to the next column 
            }

          // evaluate if the ORM class column exists in the data table passed along
          if (dt.Columns.Contains(p.Name))
          {
            // evaluate if the data type between the ORM class and the data table column matches
            if (!dt.Columns[p.Name].DataType.Equals(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType))
            {
              fctResult = false; // ORM class and data table is not in synch - set indicator
              break;
            }
          }
          else
          {
            // ORM class and data table is not in synch - set indicator
            fctResult = false;
            break;
          }
        }
      }    
    // return 
      return fctResult;
    }
  }
}

/*
 * Defines the property attribute that carries a column name and the AutoIncrement and Calculated
 * flags read by BM_Data. The subclasses add nothing but their type, so one property can carry a
 * separate attribute per database kind and callers choose one by passing that type as the column
 * attribute type.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace JALRERIX.Common.Data
{
    /// <summary>
    /// AllowMultiple is needed so a property can carry, for example, both the SQL and Access
    /// variants at once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class BM_ColumnAttributes : Attribute // class for setting different Column Attributes on database mapped columns
    {
      public string ColumnName = ""; // the column name for mapping class properties e.g. TimeGenerated
      public bool AutoIncrement = false; // indicates if it is an autoincrement column e.g. transaction identifier
      public bool Calculated = false; // indicates if it is a calculated value e.g. transaction cost
      public BM_ColumnAttributes(string ColumnName) { this.ColumnName = ColumnName; }
    }

    public class BM_ColumnAttributes_SQL : BM_ColumnAttributes // class
    {
      public BM_ColumnAttributes_SQL(string columnName) : base(columnName) { }
    }

    public class BM_ColumnAttributes_Oracle : BM_ColumnAttributes // class                                                               
    {
      public BM_ColumnAttributes_Oracle(string columnName) : base(columnName) { }
    }

    public class BM_ColumnAttributes_Access : BM_ColumnAttributes // class                                                               
    {
      public BM_ColumnAttributes_Access(string columnName) : base(columnName) { }
    }
}

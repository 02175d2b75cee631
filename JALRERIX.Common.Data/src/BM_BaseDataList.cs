/*
 * Fills a bindable list of data items from ADO.NET rows, one item per row. Each overload checks
 * that the supplied attribute type derives from BM_ColumnAttributes, creates an item through the
 * new() constraint and asks that item's MapDataColumns to read the row for that attribute type.
 * Only items for which that call returns true are added. The interface lets callers refill a list
 * from a DataTable without knowing its item type.
 */
using System;
using System.Linq;
using System.Data;
using System.ComponentModel;

namespace JALRERIX.Common.Data
{
    //--------------------------------CLASS--------------------------
    public abstract class BM_BaseDataList<T> : BindingList<T>, IBM_BaseDataList where T : BM_BaseDataItem, new() // initial list builder
    {
      #region Constructors
      protected BM_BaseDataList() { }
      #endregion

      #region Properties
      private string _Locale = "";

      public string Locale
      {
        set { _Locale = value; }
        get { return _Locale; }
      }
      #endregion

      #region Methods
      // fills the list wtih items of type from a DataTable
      public bool FillList(DataTable dataTable, Type columnAttributeType)
      {
        // initialize function result variable
        bool fctResult = false;

        // validate input
        if (dataTable != null && columnAttributeType != null)
        {

           // verify that a valid column attribute type has been passed
          if (!typeof(BM_ColumnAttributes).IsAssignableFrom(columnAttributeType))
            throw new Exception("Column Attribute Type is not of type BM_ColumnAttributes");

          // The clear happens only after validation, so a null table or attribute type returns
          // false and leaves the list as it was; otherwise the list is rebuilt to mirror the
          // table.
          this.Clear(); // clear the list


          //   load the list, mapping table columns to class properties
          //        by: New item, data row mapping, add item
          for (int dtRow = 0; dtRow < dataTable.Rows.Count; dtRow++) // iterate through each row of the data table
          {
            T item = new T(); // create a new item

            // Rows whose mapping returns false are skipped silently, so the list can hold fewer
            // items than the table has rows.
            if (item.MapDataColumns(dataTable.Rows[dtRow], columnAttributeType, true))
              this.Add(item);
          }

          // set funcion return
          fctResult = true;

        }
        // return
        return fctResult;
      }

      /// <summary>
      /// Appends by default; pass clearList true to replace the contents. Returns false without
      /// change when the row or attribute type is null.
      /// </summary>
      public bool FillList(DataRow dataRow, Type columnAttributeType, bool clearList = false) // fills list for a specific data row
      {
        // initialize local variables
        bool fctResult = false;

        if (dataRow != null && columnAttributeType != null)
        {                          // verify that a valid column attribute type has been passed
          if (!typeof(BM_ColumnAttributes).IsAssignableFrom(columnAttributeType))
            throw new Exception("Column Attribute Type is not of type BM_ColumnAttributes");

          if (clearList)
            this.Clear(); // clear the list

          //   load the item, mapping table columns to class properties
          T item = new T(); // create a new item
          if (item.MapDataColumns(dataRow, columnAttributeType, true))
            this.Add(item);

          // set funcion return
          fctResult = true;
        }

        // return
        return fctResult;
      }

        //---
        public bool FillList(DataRow[] dataRows, Type columnAttributeType) // overloaded ...fills list for a list of data rows (list passed as array data type)
        {
            // initialize local variables
            bool fctResult = false;

            // The list is cleared once here, and each row is then appended through the single-row
            // overload, which keeps earlier items because its clearList default is false. Null
            // entries in the array are skipped by that overload, and this method returns true
            // whenever it does not throw.
            this.Clear(); // clear the list

            for (int i = 0; i < dataRows.Count(); i++)
            {
                this.FillList(dataRows[i], columnAttributeType);
            }

            // set funcion return
            fctResult = true;
 
            // return
            return fctResult;
        }

      #endregion
    }      
}

using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Text;
using System.Data;

using JALRERIX.Common.Data;

namespace JALRERIX.Common.Data
{
    #region BM_XML class
    /// <summary>
    /// Common Data Classes (BM_XML) that allows for the reading, writing and
    /// appending of a xml file with data from an object or object collection.
    /// </summary>
    public class BM_XML
    {
        #region ---------- METHODS ----------

        // Write a Xml file from a Datatable. THe column names are the xml element names
        public void WriteXML(string fileName, DataTable dt)
        {
            // check for valid file path or append current directory onto filename
            string tempFileName = CheckValidFilePath(fileName);
            dt.WriteXml(tempFileName, XmlWriteMode.WriteSchema);
        }

        // Overwrite existing file with objectToWrite of type T or create new file
        public void WriteXML<T>(string fileName, object objectToWrite)
        {
            // dont write nulls...
            if (objectToWrite != null)
            {
                // Read dataschema from existing XML file or create a new table
                DataTable dataTable = ReadXMLSchema(fileName);
                // test for no datatable
                if (dataTable == null)
                {
                    // or table schema does not match type schema
                    // create a new datatable
                    dataTable = BM_Data.CreateDataTable<T>(objectToWrite);
                }
                // add the object to the datarow
                BM_Data.CreateDataRow<T>(objectToWrite, dataTable);
                // export to file
                this.WriteXML(fileName, dataTable);
            }
        } // END: WriteXML<T>

        // Overwrite existing file with collectionToWrite of type T or create new file
        public void WriteXML<T>(string fileName, Collection<T> collectionToWrite)
        {
            // dont write a null
            if (collectionToWrite != null)
            {
                // Read dataschema from existing XML file or create a new table
                DataTable dataTable = ReadXMLSchema(fileName);
                // test for no datatable
                if (dataTable == null)
                {
                    // or table schema does not match type schema
                    // create a new datatable
                    dataTable = BM_Data.CreateDataTable<T>(default(T));
                }
                // add each object to the datarow
                for (int i = 0; i < collectionToWrite.Count; i++)
                {
                    BM_Data.CreateDataRow<T>(collectionToWrite[i], dataTable);
                }
                // export to file
                this.WriteXML(fileName, dataTable);
            }
        } // END: WriteXML<T>

        // Append existing file with objectToWrite of type T or create new file
        public void AppendXML<T>(string fileName, object objectToWrite)
        {
            // dont write nulls...
            if (objectToWrite != null)
            {
                // check for valid file path and confirm file exists
                fileName = CheckValidFilePath(fileName);

                DataTable dataTable;

                // Read dataschema from existing XML file or create a new table
                if (File.Exists(fileName) == false)
                {
                    // create a new datatable
                    dataTable = BM_Data.CreateDataTable<T>(objectToWrite);
                }
                else
                {
                    dataTable = ReadXML(fileName);
                }
                // add the object to the datarow
                BM_Data.CreateDataRow<T>(objectToWrite, dataTable);
                // export to file
                this.WriteXML(fileName, dataTable);
            }
        } // END: AppendXML<T>

        // Overwrite existing file with collectionToWrite of type T or create new file
        public void AppendXML<T>(string fileName, Collection<T> collectionToWrite)
        {
            // dont write a null
            if (collectionToWrite != null)
            {
                // check for valid file path and confirm file exists
                fileName = CheckValidFilePath(fileName);

                DataTable dataTable;

                // Read dataschema from existing XML file or create a new table
                if (File.Exists(fileName) == false)
                {
                    // create a new datatable
                    dataTable = BM_Data.CreateDataTable<T>(default(T));
                }
                else
                {
                    dataTable = ReadXML(fileName);
                }
                // add each object to the datarow
                for (int i = 0; i < collectionToWrite.Count; i++)
                {
                    BM_Data.CreateDataRow<T>(collectionToWrite[i], dataTable);
                }
                // export to file
                this.WriteXML(fileName, dataTable);
            }
        } // END: AppendXML<T>

        // Read an Xml file and returns a datatable
        public DataTable ReadXML(string fileName)
        {
            DataTable dataTable = null;

            string tempFileName = this.CheckValidFilePath(fileName);

            try
            {
                if (File.Exists(tempFileName))
                {
                    dataTable = new DataTable();
                    dataTable.ReadXml(tempFileName);
                }
            }
            catch (Exception)
            {
                throw (new Exception("Unable to read file: " + fileName));
            }

            return dataTable;

        } // END: ReadXML()

        // Read an Xml file using collectionToRead and returns a collection of object of type T
        public Collection<T> ReadXML<T>(string fileName, Collection<T> collectionToRead)
        {
            Collection<T> dataCollection = null;

            DataTable dataTable = this.ReadXML(fileName);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                dataCollection = BM_Data.FillCollection<T>(dataTable, collectionToRead);
            }

            return dataCollection;
        } // END: ReadXML<T>

        // Read an Xml file returns a datatable schema
        public DataTable ReadXMLSchema(string fileName)
        {
            DataTable dataTable = null;

            string tempFileName = this.CheckValidFilePath(fileName);

            try
            {
                if (File.Exists(tempFileName))
                {
                    dataTable = new DataTable();
                    dataTable.ReadXmlSchema(tempFileName);
                }
            }
            catch (Exception)
            {
                throw (new Exception("Unable to read file: " + fileName));
            }

            return dataTable;

        } // END: ReadXMLSchema()

        // Determine if the underlying data structure for XML data file
        // is in synch with object type (return = false)
        public bool IsXMLInSynch<T>(string fileName)
        {
            bool xmlInSynch = false;

            DataTable dataTable = this.ReadXMLSchema(fileName);
            if (dataTable != null)
            {
                xmlInSynch = BM_Data.IsDataTableInSynch<T>(dataTable);
            }

            return xmlInSynch;

        } // END: IsXMLInSynch<T>

        // determine if the file exists in its current directory.
        // if the current file does not exist try the current directory
        private string CheckValidFilePath(string fileName)
        {
            string resultFileName = fileName;

            // string the directoryname off of the path
            string dirName = Path.GetDirectoryName(fileName);

            // test for existance of directory
            bool dirExists = Directory.Exists(dirName);

            if (dirExists == false)
            {
                // append the current directory path to the filename 
                StringBuilder filename = new StringBuilder(
                    Environment.CurrentDirectory);
                filename.AppendFormat(@"\{0}", fileName);
                resultFileName = filename.ToString();
            }

            return resultFileName.ToString();
        }
        #endregion

    }
    #endregion
}

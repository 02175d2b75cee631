/*
 * Keeps an in-memory list of log entries of a caller-chosen BM_LogItem subtype and persists it as
 * XML. Entries are built and appended through AddToLog, then AppendToLog passes the entries not yet
 * in a file and ReadLog the whole collection, with a file path, to BM_XML. The path given to the
 * constructor is the fallback whenever those two methods receive a null or empty name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JALRERIX.Common.Data;

namespace JALRERIX.Common.Data
{
    /// <summary>
    /// The new() constraint is what lets AddToLog create entries of the concrete item type.
    /// </summary>
    public class BM_Log<T>: Collection<T> where T: BM_LogItem, new()
    {

        #region Constructors

        public BM_Log() { }
        public BM_Log(string fileName)
        {
          _logFileName = fileName;
        }
        
        #endregion
        #region Properties

        /// <summary>
        /// Fallback path used by AppendToLog and ReadLog when their argument is null or empty; set
        /// only by the constructor.
        /// </summary>
        private string _logFileName = "";

        /// <summary>
        /// Entries already appended to or read from a log file, which AppendToLog does not write again.
        /// </summary>
        private HashSet<T> _entriesInFile = new HashSet<T>();

        #endregion

        #region Methods

        /// <summary>Appends the entries not yet in a log file to an XML file on disk.</summary>
        /// <param name="fileName">The path of the file where the list will be appended</param>
        /// <returns>A bool indicating success.</returns>
        public bool AppendToLog(string fileName)
        {
            // initialize function result variable
          bool fctResult = false;

          // The method never returns false: any failure inside is replaced by a new Exception
          // whose message names the resolved file, so callers must catch rather than test the
          // result.
          try
          {
            // verify that the filename is not passed along as empty
            if (fileName == null || fileName.Length == 0)
              fileName = _logFileName;

            BM_XML xml = new BM_XML();

            Collection<T> newEntries = new Collection<T>(this.Where(entry => !_entriesInFile.Contains(entry)).ToList());
            xml.AppendXML<T>(fileName, newEntries);
            _entriesInFile.UnionWith(newEntries);

            // set the function return
            fctResult = true;
          }
          catch (Exception e)
          {
            throw new Exception("Unable to write log file: " + fileName);
          }

          // return
          return fctResult;
        }

        public bool ReadLog(string fileName)
        {
            // initialize function result variable
          bool fctResult = false;

          // Entries read from the file go into this same collection through BM_XML; as with
          // AppendToLog, failure is reported only by exception.
          try
          {
            // verify that the filename is not passed along as empty
            if (fileName == null || fileName.Length == 0)
              fileName = _logFileName;

            BM_XML xml = new BM_XML();

            int entriesBefore = this.Count;
            xml.ReadXML<T>(fileName, this);
            _entriesInFile.UnionWith(this.Skip(entriesBefore));

            // set the function return
            fctResult = true;

          }
          catch (Exception e)
          {
            throw new Exception("Unable to read log file: " + fileName);
          }

          // return
          return fctResult;
        }
        
        
        /// <summary>
        /// The entry is already in the collection when returned, typed as the base class, so
        /// callers needing subtype members must cast it.
        /// </summary>
        public BM_LogItem AddToLog(DateTime timeGenerated, int eventId, string eventText, string statusCode, string statusText)
        {
            T logItem = new T();
            logItem.TimeGenerated = timeGenerated;
            logItem.EventId = eventId;
            logItem.EventText = eventText;
            logItem.StatusCode = statusCode;
            logItem.StatusText = statusText;
           
            this.Add(logItem);

            return logItem;
        }
        #endregion
    }
}

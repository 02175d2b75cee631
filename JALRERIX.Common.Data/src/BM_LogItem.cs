/*
 * Holds one log entry (when it was generated, a numeric event id with its text, and a status code
 * with its text) plus enumerations naming known values.
 */
using System;

namespace JALRERIX.Common.Data
{
    public class BM_LogItem
    {
        #region Enumerations

        /// <summary>
        /// These enums are not used as property types; callers convert them to the int or string
        /// stored in the properties below.
        /// </summary>
        public enum _eEventId
        { 
          DownloadColoRx = 1,
          CheckColoRxAvailable = 2
        } ;

        public enum _eStatusCode
        {
          AA = 0, 
          BB = 1,
        } ;

        public enum _eStatusText
        {
          DownloadStarted = 0,
          DownloadCompleted = 1
        } ;


        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless constructor satisfies the new() constraint of BM_Log&lt;T&gt;.
        /// </summary>
        public BM_LogItem() {}
        
        #endregion
        #region Properties

        /// <summary>
        /// Defaults to DateTime.MinValue until set.
        /// </summary>
        private DateTime _timeGenerated = new DateTime();
        private int _eventId = 0;
        private string _eventText = "";
        private string _statusCode = "";
        private string _statusText = "";

        public DateTime TimeGenerated
        {
            get { return _timeGenerated; }
            set { _timeGenerated = value; }
        }
        public int EventId
        {
            get { return _eventId; }
            set { _eventId = value; }
        }
        public string EventText
        {
            get { return _eventText; }
            set { _eventText = value; }
        }
        public string StatusCode
        {
            get { return _statusCode; }
            set { _statusCode = value; }
        }
        public string StatusText
        {
            get { return _statusText; }
            set { _statusText = value; }
        }
        #endregion
    }
}

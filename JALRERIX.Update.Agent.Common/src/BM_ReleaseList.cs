/*
 * Keeps an in-memory list of release items, each describing one downloadable program with its
 * version, status, download link, size and a selection flag. The list can be loaded from an XML
 * file, saved to one, or have a single item appended to one through BM_XML. When callers pass no
 * file name, the name given to the constructor is used. Sorting uses a generic comparer built from
 * SortField and SortOrder, so both should be set before Sort is called. Items raise change
 * notifications from their setters and offer calculated display columns such as the status enum,
 * size text and formatted status date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

using JALRERIX.Common.Data;

namespace JALRERIX.Update.Agent.Common
{
    /// <summary>
    /// A class instance is created for each collection of BM_ReleaseItem.
    /// ReleaseItem contains data for a single release.
    /// A release or ReleaseItem represents one executable program.
    /// </summary>
    public class BM_ReleaseList : BM_BaseDataList<BM_ReleaseItem>
    {
        /// <summary>
        /// Holds the sort order for generic sorting.
        /// </summary>
        private BM_SortOrder _sortOrder;

        /// <summary>
        /// If we know a file name before hand, we can save it so it doesn't have to be passed.
        /// </summary>
        private string _listFileName = "";

        /// <summary>
        /// Holds the name of the field to sort by.
        /// </summary>
        private string _sortField = "";

        /// <summary>
        /// Initializes an instance of ReleaseList.
        /// </summary>
        public BM_ReleaseList()
        {
        }

        /// <summary>
        /// Initializes an instance of ReleaseList.
        /// </summary>
        /// <param name="fileName"></param>
        public BM_ReleaseList(string fileName)
        {
            // Becomes the fallback for ReadReleaseList, WriteReleaseList and AppendReleaseItem
            // whenever they receive a null or empty name.
            _listFileName = fileName;
        }

        /// <summary>
        /// Checks to see if releaseSelected = true in any item.
        /// </summary>
        /// <returns></returns>
        public Boolean AtLeastOne_ReleaseSelected()
        {
            // The loop stops at the first selected item, and an empty list returns false.
            Boolean Selected = false;

            foreach (BM_ReleaseItem ReleaseItem in Items)
                if (ReleaseItem.ReleaseSelected)
                {
                    Selected = true;
                    break;
                }

            return Selected;
        }

        /// <summary>
        /// Adds a new ReleaseItem to the collection of ReleaseItem in list.
        /// By putting the code here, the method is guaranteed to allow adding 
        /// a new ReleaseItem without adding each piece of release item data.
        /// </summary>
        /// <param name="releaseName"></param>
        /// <param name="releaseVersion"></param>
        /// <param name="releaseProductId"></param>
        /// <param name="releaseStatus"></param>
        /// <param name="releaseDownloadLink"></param>
        /// <param name="releaseDownloadSize"></param>
        /// <param name="releaseHelp"></param>
        /// <param name="releaseHelpLink"></param>
        /// <param name="releaseSelected"></param>
        /// <returns></returns>
        public BM_ReleaseItem AddToReleaseItem(string releaseName, string releaseVersion,
            string releaseProductId, int releaseStatus, string releaseDownloadLink,
            long releaseDownloadSize, string releaseHelp, string releaseHelpLink,
            Boolean releaseSelected)
        {
            // Fields not passed in keep their defaults: ReleaseId 0, ReleaseStatusDate
            // DateTime.MinValue, ReleaseErrorText empty and download percent 0.
            BM_ReleaseItem releaseItem = new BM_ReleaseItem();

            releaseItem.ReleaseName = releaseName;
            releaseItem.ReleaseVersion = releaseVersion;
            releaseItem.ReleaseProductId = releaseProductId;
            releaseItem.ReleaseStatus = releaseStatus;
            releaseItem.ReleaseDownloadLink = releaseDownloadLink;
            releaseItem.ReleaseDownloadSize = releaseDownloadSize;
            releaseItem.ReleaseHelp = releaseHelp;
            releaseItem.ReleaseHelpLink = releaseHelpLink;
            releaseItem.ReleaseSelected = releaseSelected;

            // The item is added to this list and also returned, so the caller can set further
            // fields on the same instance.
            Add(releaseItem);

            return releaseItem;
        }

        /// <summary>
        /// Replaces the list contents with the items in the XML file and returns true. Any failure
        /// surfaces as a new Exception whose message holds only the file name, without the original
        /// exception attached.
        /// </summary>
        public Boolean ReadReleaseList(string fileName = "")
        {
            Boolean result = false;
            try
            {
                // use default file name if not given
                if (fileName == null || fileName.Length == 0)
                {
                    // With the parameterless constructor this fallback is also empty, and that
                    // empty name is passed on to BM_XML as is.
                    fileName = _listFileName;
                }

                // clear the collection
                this.Clear();

                // Clearing happens first, so file items replace the current ones instead of being
                // merged with them.
                BM_XML xml = new BM_XML();

                xml.ReadXML<BM_ReleaseItem>(fileName, this);

                result = true;
            }

            catch (Exception)
            {
                throw new Exception("Unable to read release list: " + fileName);
            }

            return result;
        }

        /// <summary>
        /// Saves every item in the list to the XML file and returns true. It uses the same file
        /// name fallback and the same exception wrapping as ReadReleaseList.
        /// </summary>
        public Boolean WriteReleaseList(string fileName = "")
        {
            Boolean result = false;
            try
            {
                // use default file name if not given
                if (fileName == null || fileName.Length == 0)
                {
                    fileName = _listFileName;
                }

                BM_XML xml = new BM_XML();

                xml.WriteXML<BM_ReleaseItem>(fileName, this);

                result = true;
            }

            catch (Exception)
            {
                throw new Exception("Unable to write release list: " + fileName);
            }

            return result;
        }

        /// <summary>
        /// Appends one item straight to the XML file without adding it to this in-memory list.
        /// Failures give the same "Unable to write" message as WriteReleaseList.
        /// </summary>
        public Boolean AppendReleaseItem(BM_ReleaseItem releaseItem, string fileName = "")
        {
            Boolean result = false;
            try
            {
                // use default file name if not given
                if (fileName == null || fileName.Length == 0)
                {
                    fileName = _listFileName;
                }

                BM_XML xml = new BM_XML();

                xml.AppendXML<BM_ReleaseItem>(fileName, releaseItem);

                result = true;
            }

            catch (Exception)
            {
                throw new Exception("Unable to write release list: " + fileName);
            }

            return result;
        }

        public void Sort()
        {
            // The sort runs in place on the collection behind Items, so the new order is what
            // later enumeration sees.
            List<BM_ReleaseItem> releaseItemList = this.Items as List<BM_ReleaseItem>;

            // A new comparer is built on every call from the current SortField and SortOrder.
            // Until they are set, the field is an empty string and the order is the enum's default
            // value.
            releaseItemList.Sort(new BM_GenericComparer<BM_ReleaseItem>(_sortField, _sortOrder));
        }

        public BM_SortOrder SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; }
        }

        public string SortField
        {
            get { return _sortField; }
            set { _sortField = value; }
        }
    }

    /// <summary>
    /// Represents one release. It adds status, status date, size, error text, selection and
    /// download progress to the name, version, product id and link members it gets from BM_Release.
    /// </summary>
    public class BM_ReleaseItem : BM_Release
    {
        private int _releaseId;

        private int _releaseStatus;
        private DateTime _releaseStatusDate = DateTime.MinValue;

        private int _releaseDownloadPercent;

        private long _releaseDownloadSize;
        private string _releaseErrorText = "";

        private Boolean _releaseSelected;

        /// <summary>
        /// Download state kept for code in this assembly. Assign does not copy it.
        /// </summary>
        internal WebClient _WebClient;
        internal Boolean _downloadFailed;
        internal Boolean _downloadCanceled;

        /// <summary>
        /// The column attribute marks this id as auto-incremented.
        /// </summary>
        [BM_ColumnAttributes("ReleaseId", AutoIncrement = true)]
        public int ReleaseId
        {
            get { return _releaseId; }
            set { _releaseId = value; }
        }

        public int ReleaseStatus
        {
            get
            {
                return _releaseStatus;
            }

            set
            {
                // ReleaseStatus_GetAsEnum reads the same field, so it is notified too, letting
                // bound views refresh the enum form.
                _releaseStatus = value;
                NotifyPropertyChanged("ReleaseStatus");
                NotifyPropertyChanged("ReleaseStatus_GetAsEnum");
            }
        }

        public DateTime ReleaseStatusDate
        {
            get
            {
                return _releaseStatusDate;
            }

            set
            {
                _releaseStatusDate = value;
                NotifyPropertyChanged("ReleaseStatusDate");
            }
        }

        public long ReleaseDownloadSize
        {
            get
            {
                return _releaseDownloadSize;
            }

            set
            {
                _releaseDownloadSize = value;
                NotifyPropertyChanged("ReleaseDownloadSize");
            }
        }

        public string ReleaseErrorText
        {
            get
            {
                return _releaseErrorText;
            }

            set
            {
                _releaseErrorText = value;
                NotifyPropertyChanged("ReleaseErrorText");
            }
        }

        public Boolean ReleaseSelected
        {
            get
            {
                return _releaseSelected;
            }

            set
            {
                _releaseSelected = value;
                NotifyPropertyChanged("ReleaseSelected");
            }
        }

        [BM_ColumnAttributes("ReleaseStatus_GetAsEnum", Calculated = true)]
        public EnumRelease.releaseStatus ReleaseStatus_GetAsEnum
        {
            get
            {
                // A plain cast with no range check, so an integer with no matching member gives an
                // unnamed enum value.
                return (EnumRelease.releaseStatus)_releaseStatus;
            }
        }

        [BM_ColumnAttributes("ReleaseDownloadPercent", Calculated = true)]
        public int ReleaseDownloadPercent
        {
            get
            {
                return _releaseDownloadPercent;
            }

            set
            {
                // Unlike the other setters, this one notifies only when the value really changes,
                // which cuts repeated notifications during progress updates.
                if (_releaseDownloadPercent != value)
                {
                    _releaseDownloadPercent = value;
                    NotifyPropertyChanged("ReleaseDownloadPercent");
                }
            }
        }

        [BM_ColumnAttributes("ReleaseDownloadSize_GetAsString", Calculated = true)]
        public string ReleaseDownloadSize_GetAsString
        {
            get
            {
                return FormatReleaseDownloadSize(_releaseDownloadSize);
            }
        }

        [BM_ColumnAttributes("ReleaseStatusDate_AsLongDateShortTime", Calculated = true)]
        public string ReleaseStatusDate_AsLongDateShortTime
        {
            get
            {
                // DateTime.MinValue means no date has been set and gives an empty string, for
                // example for items made by AddToReleaseItem.
                if (_releaseStatusDate != DateTime.MinValue)
                    return _releaseStatusDate.ToLongDateString() + " at " + _releaseStatusDate.ToShortTimeString();
                else
                    return String.Empty;
            }
        }

        [BM_ColumnAttributes("ReleaseName_Version", Calculated = true)]
        public string ReleaseName_Version
        {
            get
            {
                // Joined with no separator, so "Tool" and "1.2" give "Tool1.2".
                return ReleaseName + ReleaseVersion;
            }
        }

        /// <summary>
        /// Picks the largest unit the size reaches and uses integer division, so the value is
        /// truncated. For example, 1,572,864 bytes is at least 1,048,576, and 1572864 / 1048576 = 1
        /// gives "1 MB". Anything under 1024 bytes shows as "0 KB".
        /// </summary>
        private String FormatReleaseDownloadSize(long ReleaseFileSize)
        {
            String label = "";

            if (ReleaseFileSize >= (1024 * 1024 * 1024))
            {
                long fileGB = ReleaseFileSize / (1024 * 1024 * 1024);
                label = fileGB.ToString() + " GB";
            }
            else if (ReleaseFileSize >= (1024 * 1024))
            {
                long fileMB = ReleaseFileSize / (1024 * 1024);
                label = fileMB.ToString() + " MB";
            }
            else
            {
                long fileKB = ReleaseFileSize / 1024;
                label = fileKB.ToString() + " KB";
            }

            return label;
        }

        /// <summary>
        /// Copies the release data from Source into this item. It does not copy ReleaseId,
        /// ReleaseSelected, ReleaseDownloadPercent or the internal download fields, so identity,
        /// selection and progress stay as they were. Size, status, status date and error text go
        /// through their setters here, so each one raises its change notifications.
        /// </summary>
        public void Assign(BM_ReleaseItem Source)
        {
            ReleaseName = Source.ReleaseName;
            ReleaseVersion = Source.ReleaseVersion;
            ReleaseProductId = Source.ReleaseProductId;
            ReleaseDownloadLink = Source.ReleaseDownloadLink;
            ReleaseDownloadSize = Source.ReleaseDownloadSize;
            ReleaseHelp = Source.ReleaseHelp;
            ReleaseHelpLink = Source.ReleaseHelpLink;
            // Setting ReleaseStatus also notifies ReleaseStatus_GetAsEnum, so the copied status
            // shows up in its enum form as well.
            ReleaseStatus = Source.ReleaseStatus;
            ReleaseStatusDate = Source.ReleaseStatusDate;
            ReleaseErrorText = Source.ReleaseErrorText;
        }
    }
}

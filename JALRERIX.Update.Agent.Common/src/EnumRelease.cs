namespace JALRERIX.Update.Agent.Common
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using JALRERIX.Common.Data;

    /// <summary>
    /// <c>static</c> class holding the release status values and their descriptions.
    /// </summary>
    public static class EnumRelease
    {

        /// <summary>
        /// Load Release Status
        /// </summary>
        public static List<string> Load_ReleaseStatus()
        {
            List<string> releaseTypeList = new List<string>();
            foreach (releaseStatus _actualstatus in Enum.GetValues(typeof(releaseStatus)))
            {
                releaseTypeList.Add(BM_EnumInfo.Description(_actualstatus));
            }
            return releaseTypeList;
        }

        /// <summary>
        /// Type Of Release Status
        /// </summary>
        public enum releaseStatus
        {
            [Description("Available")]
            Available = 0,

            [Description("Downloaded")]
            Downloaded = 1,

            [Description("Installed")]
            Installed = 2,
            [Description("Failed")]
            Failed = 3,
            [Description("Uploaded")]
            Uploaded = 4
        }
    }
}

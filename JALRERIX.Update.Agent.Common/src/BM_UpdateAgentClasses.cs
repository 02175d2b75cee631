namespace JALRERIX.Update.Agent.Common
{
    using System;
    using JALRERIX.COLORx.Transactions;

    /// <summary>
    /// JALRERIX COLORx Transaction Upload Event Handler
    /// </summary>
    public delegate void BM_COLORxTransactionUploadEventHandler(Object sender, string retailerNumber, BM_Transaction[] transactionList);

    /// <summary>
    /// Get Available Release
    /// </summary>
    public delegate BM_Release[] BM_GetAvailableReleasesEventHandler(Object sender);


    /// <summary>
    /// Release Progress
    /// </summary>
    public delegate void BM_ReleaseProgressEventHandler(object sender, BM_ReleaseProgressEventArgs e);


    /// <summary>
    /// History Record Added
    /// </summary>
    public delegate void BM_HistoryRecordAddedEventHandler(EnumRelease.releaseStatus historyStatus);

}

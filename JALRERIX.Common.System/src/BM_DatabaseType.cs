namespace JALRERIX.Common.System
{
    #region BM_DatabaseType enum
    /// <summary>
    /// The kinds of database a data access layer can be chosen for.
    /// </summary>
    public enum BM_DatabaseType
    {
        Database_SQL,
        Database_Access,
        Database_Xml
    }
    #endregion
}

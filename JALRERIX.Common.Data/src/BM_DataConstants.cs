using System;

namespace JALRERIX.Common.Data
{
    #region BM_DataConstants class
    /// <summary>
    /// The values the GetAs* helpers of BM_BaseDataItem return for a DBNull column.
    /// </summary>
    public static class BM_DataConstants
    {
        public static readonly int NullInt = int.MinValue;
        public static readonly Int16 NullInt16 = Int16.MinValue;
        public static readonly DateTime NullDateTime = DateTime.MinValue;
        public static readonly decimal NullDecimal = decimal.MinValue;
        public static readonly string NullString = string.Empty;
        public static readonly double NullDouble = double.MinValue;
        public static readonly float NullFloat = float.MinValue;
        public static readonly Guid NullGuid = Guid.Empty;
        public static readonly long NullLong = long.MinValue;
    }
    #endregion
}

/*
 * Names configuration field identifiers by integer value.
 */
namespace ColorReaderSDK
{
    public enum ConfigValues
    {
        CP_MSGDF_DT_DATSET_INTEN_11,
        CP_MSGDF_DT_DATSET_INTEN_12,
        CP_MSGDF_DT_DATSET_INTEN_13,
        CP_MSGDF_DT_DATSET_INTEN_14,
        CP_MSGDF_DT_DATSET_INTEN_21,
        CP_MSGDF_DT_DATSET_INTEN_22,
        CP_MSGDF_DT_DATSET_INTEN_23,
        CP_MSGDF_DT_DATSET_INTEN_24,
        /// <summary>
        /// Set explicitly to 14, so 8 to 13 have no name; the first eight take 0 to 7 implicitly.
        /// </summary>
        CP_MSGDF_DT_DATSET_SENSR_INTEG = 14
    }
}

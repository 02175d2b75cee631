/*
 * Empty item and list subclasses; list elements must derive from the item class and have a
 * parameterless constructor.
 */
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using JALRERIX.Common.Data;

namespace JALRERIX.COLORx.Common
{
    public class BM_BaseColoRxItem : BM_BaseDataItem
    {
    }

    public class BM_BaseColoRxList<T> : BM_BaseDataList<T>
        where T : BM_BaseColoRxItem, new()
    {

    }
}

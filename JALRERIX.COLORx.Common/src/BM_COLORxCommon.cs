/*
 * An empty internal class that declares no members, state or behaviour.
 */
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using JALRERIX.Common.Data;

namespace JALRERIX.COLORx.Common
{
    class BM_COLORxCommon
    {
    }
}

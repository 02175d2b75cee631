/*
 * Declares four column-attribute types, one for each pairing of an Access or SQL base with
 * ColorTrans or ColorBook; none adds members, and each passes its column name straight to its base
 * constructor.
 */
using System.Data.OleDb;

using JALRERIX.Common.Data;

namespace JALRERIX.COLORx.Common
{  
	#region BM_ColumnAttributes_Access_ColorTrans class

	public class BM_ColumnAttributes_Access_ColorTrans : BM_ColumnAttributes_Access
	{
		/// <summary>
		/// The column name is forwarded unchanged to the base constructor, with no check here.
		/// </summary>
		public BM_ColumnAttributes_Access_ColorTrans(string columnName)
			: base(columnName)
		{}
	}
	#endregion

	#region BM_ColumnAttributes_Access_ColorBook class

	public class BM_ColumnAttributes_Access_ColorBook : BM_ColumnAttributes_Access
	{
		public BM_ColumnAttributes_Access_ColorBook(string columnName)
			: base(columnName)
		{}
	}
	#endregion

	#region BM_ColumnAttributes_SQL_ColorTrans class

	public class BM_ColumnAttributes_SQL_ColorTrans : BM_ColumnAttributes_SQL
	{
		public BM_ColumnAttributes_SQL_ColorTrans(string columnName)
			: base(columnName)
		{}
	}
	#endregion

	#region BM_ColumnAttributes_SQL_ColorBook class

	public class BM_ColumnAttributes_SQL_ColorBook : BM_ColumnAttributes_SQL
	{
		public BM_ColumnAttributes_SQL_ColorBook(string columnName)
			: base(columnName)
		{}
	}
	#endregion
}

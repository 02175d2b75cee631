using JALRERIX.COLORx.Common;

namespace JALRERIX.COLORx.Color
{
	/// <summary>
	/// Defines a color target in the ColoRx data model.
	/// </summary>
	public partial class BM_ColorTarget : BM_BaseColoRxItem
	{
		/// <value>
		///   <para>
		/// The company code of the color target.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting CompanyCode values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Company_Code")]
		[BM_ColumnAttributes_SQL_ColorTrans("Company_Code")]
		public string CompanyCode { get; set; }
		/// <value>
		///   <para>
		/// The color number of the color target.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting ColorNumber values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Color_Number")]
		[BM_ColumnAttributes_SQL_ColorTrans("Color_Number")]
		public string ColorNumber { get; set; }
		/// <value>
		///   <para>
		/// The color name of the color target.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting ColorName values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Color_Name")]
		[BM_ColumnAttributes_SQL_ColorTrans("Color_Name")]
		public string ColorName { get; set; }
		/// <summary>
		/// Gets the formulas that match the target.
		/// </summary>
		/// <returns>
		///   <para>
		/// Returns the list of color formulas that match the target.
		///   </para>
		/// </returns>
		public BM_ColorFormulaList FormulaList 
		{ 
			get 
			{ 
				if (_formulaList == null) 
				{ _formulaList = new BM_ColorFormulaList();} 
				return _formulaList; 
			} 
		}
	}
}

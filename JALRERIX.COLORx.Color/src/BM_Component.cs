using JALRERIX.COLORx.Common;

namespace JALRERIX.COLORx.Color
{
	/// <summary>
	/// Represents a component of the dispensing base content item.
	/// </summary>
	public class BM_Component : BM_BaseColoRxItem
	{
		/// <value>
		///   <para>
		/// Returns the color code for the component.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting Colorant values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Colorant")]
		[BM_ColumnAttributes_SQL_ColorTrans("Colorant")]
		public string Colorant { get; set; }
		/// <value>
		///   <para>
		/// Returns the number of shots of the specified colorant in the dispensing base (used for initial and correction formulas).
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting GallonShots values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Gallon_Shots")]
		[BM_ColumnAttributes_SQL_ColorTrans("Gallon_Shots")]
		public decimal GallonShots { get; set; }
	}
}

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
		public string Colorant { get; set; }
		/// <value>
		///   <para>
		/// Returns the number of shots of the specified colorant in the dispensing base (used for initial and correction formulas).
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting GallonShots values
		/// </summary>
		public decimal GallonShots { get; set; }
	}
}

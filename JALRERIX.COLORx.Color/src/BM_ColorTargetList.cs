using JALRERIX.COLORx.Common;

namespace JALRERIX.COLORx.Color
{
	/// <summary>
	/// Represents a list of color target content items.
	/// </summary>
	public class BM_ColorTargetList : BM_BaseColoRxList<BM_ColorTarget>
	{
	}
}

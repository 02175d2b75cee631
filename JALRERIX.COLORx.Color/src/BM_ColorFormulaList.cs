using JALRERIX.COLORx.Common;

namespace JALRERIX.COLORx.Color
{
	/// <summary>
	/// Represents a list of color formula content items.
	/// </summary>
	public class BM_ColorFormulaList : BM_BaseColoRxList<BM_ColorFormula>
	{
	}
}

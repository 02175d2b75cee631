using JALRERIX.COLORx.Common;

namespace JALRERIX.COLORx.Color
{
	/// <summary>
	/// Represents a list of components. BM_ComponentList objects are used to hold initial and correction assessments in a formula.
	/// </summary>
	public class BM_ComponentList : BM_BaseColoRxList<BM_Component>
	{
	}
}

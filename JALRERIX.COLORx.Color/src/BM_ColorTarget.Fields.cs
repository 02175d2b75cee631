namespace JALRERIX.COLORx.Color
{
	public partial class BM_ColorTarget
	{
		private BM_ColorFormulaList _formulaList;
	}
}

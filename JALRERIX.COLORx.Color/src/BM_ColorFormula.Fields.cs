namespace JALRERIX.COLORx.Color
{
	public partial class BM_ColorFormula
	{
		private BM_ComponentList _initialFormula;
		private BM_ComponentList _correctionFormula;
	}
}

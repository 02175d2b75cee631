using JALRERIX.COLORx.Common;

namespace JALRERIX.COLORx.Color
{
	/// <summary>
	/// Defines a formula in the ColoRx data model.
	/// </summary>
	public partial class BM_ColorFormula : BM_BaseColoRxItem
	{
		/// <value>
		///   <para>
		/// Returns the name of the product that contains the formula.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting ProductCode values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Product_Code")]
		[BM_ColumnAttributes_SQL_ColorTrans("Product_Code")]
		public string ProductCode { get; set; }
		/// <value>
		///   <para>
		/// Returns the base number of the product that contains the formula.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting Base values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Base")]
		[BM_ColumnAttributes_SQL_ColorTrans("Base")]
		public string Base { get; set; }
		/// <value>
		///   <para>
		/// Returns the package size of the product that contains the formula.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting Size values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Size")]
		[BM_ColumnAttributes_SQL_ColorTrans("Size")]
		public string Size { get; set; }
		/// <value>
		///   <para>
		/// Returns the revision of the formula.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting RevisionText values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Revision_Text")]
		[BM_ColumnAttributes_SQL_ColorTrans("Revision_Text")]
		public string RevisionText { get; set; }
		/// <value>
		///   <para>
		/// Returns True if the formula was immediately formulated, without any additional correction steps; False if there were additional correction steps.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting Formulated values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Formulated")]
		[BM_ColumnAttributes_SQL_ColorTrans("Formulated")]
		public bool Formulated { get; set; }
		/// <value>
		///   <para>
		/// Returns a semicolon-separated list of indicators provided by the color management system. For example, "Low Opacity; Retint".
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting Indicators values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Indicators")]
		[BM_ColumnAttributes_SQL_ColorTrans("Indicators")]
		public string Indicators { get; set; }
		/// <value>
		///   <para>
		/// Returns the color difference of the formula, represented as the number of Delta E units
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting DeltaE values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("DeltaE")]
		[BM_ColumnAttributes_SQL_ColorTrans("DeltaE")]
		public decimal DeltaE { get; set; }
		/// <value>
		///   <para>
		/// Returns the first standard measure of opacity.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting M1 values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("M1")]
		[BM_ColumnAttributes_SQL_ColorTrans("M1")]
		public decimal M1 { get; set; }
		/// <value>
		///   <para>
		/// Returns the second standard measure of opacity.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting M2 values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("M2")]
		[BM_ColumnAttributes_SQL_ColorTrans("M2")]
		public decimal M2 { get; set; }
		/// <value>
		///   <para>
		/// Returns the contrast ratio of the match.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for setting and getting ContrastRatio values
		/// </summary>
		[BM_ColumnAttributes_Access_ColorTrans("Contrast_Ratio")]
		[BM_ColumnAttributes_SQL_ColorTrans("Contrast_Ratio")]
		public decimal ContrastRatio { get; set; }
		/// <value>
		///   <para>
		/// Returns the dispensing base and the set of colorants (and associated amounts) that add up to the dispensing base for the product assessment necessary to produce the same color as the target color.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for getting InitialFormula values
		/// </summary>
		public BM_ComponentList InitialFormula 
		{ 
			get 
			{ 
				if (_initialFormula == null) 
				{ _initialFormula = new BM_ComponentList();} 
				return _initialFormula; 
			} 
		}
		/// <value>
		///   <para>
		/// Returns the change in colorants (and associated amounts) required to produce the same color as the target color if the initial formula was insufficient.
		///   </para>
		/// </value>
		/// <summary>
		/// Property for getting CorrectionFormula values
		/// </summary>
		public BM_ComponentList CorrectionFormula 
		{ 
			get 
			{ 
				if (_correctionFormula == null) 
				{ _correctionFormula = new BM_ComponentList();} 
				return _correctionFormula; 
			} 
		}
	}
}

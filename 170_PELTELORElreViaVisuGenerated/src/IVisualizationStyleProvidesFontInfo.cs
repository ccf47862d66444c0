namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.VisualElem;

	/// <summary>
	/// Access to visualization style providing font descriptions
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers((IECCodeConverter.RegisterIdentifiersOrdinal)10500)]
	public interface IVisualizationStyleProvidesFontInfo
	{
		/// <summary>
		/// get value from style as font
		/// </summary>
		/// <param name="stStyleKey">The style key.</param>
		/// <param name="fontColor">The colour of the font.</param>
		/// <param name="defaultFont">The default font.</param>
		/// <param name="optResult">The operation result.</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>The font description value</returns>
		IFontDescription GetFont(string stStyleKey, object fontColor, IFontDescription defaultFont, LongWrapper optResult, IGlobalContext globalContext);
	}
}

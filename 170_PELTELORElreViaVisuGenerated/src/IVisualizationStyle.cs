namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Access to visualization style
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers((IECCodeConverter.RegisterIdentifiersOrdinal)10300)]
	public interface IVisualizationStyle
	{
		/// <summary>
		/// get value from style as string
		/// </summary>
		/// <param name="stStyleKey">The style key.</param>
		/// <param name="stDefault">The default value.</param>
		/// <param name="optResult">The operation result.</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>The string value</returns>
		string GetString(string stStyleKey, string stDefault, LongWrapper optResult, IGlobalContext globalContext);

		/// <summary>
		/// get value from style as color
		/// </summary>
		/// <param name="stStyleKey">The style key.</param>
		/// <param name="uiDefault">The default value.</param>
		/// <param name="optResult">The operation result.</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>The color value</returns>
		Int64 GetColor(string stStyleKey, Int64 uiDefault, LongWrapper optResult, IGlobalContext globalContext);

		/// <summary>
		/// get value from style as font
		/// </summary>
		/// <param name="stStyleKey">The style key.</param>
		/// <param name="defaultFont">The default font.</param>
		/// <param name="optResult">The operation result.</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>The font value</returns>
		IVisuStructFont GetFont(string stStyleKey, IVisuStructFont defaultFont, LongWrapper optResult, IGlobalContext globalContext);

		/// <summary>
		/// get value from style as font
		/// </summary>
		/// <param name="stStyleKey">The style key.</param>
		/// <param name="defaultFont">The default font.</param>
		/// <param name="stColorStyleKey">The color style key.</param>
		/// <param name="uiColorDefault">The color default.</param>
		/// <param name="optResult">The operation result.</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>The font value</returns>
		IVisuStructFont GetFontWithColor(string stStyleKey, IVisuStructFont defaultFont, string stColorStyleKey, Int64 uiColorDefault, LongWrapper optResult, IGlobalContext globalContext);

		/// <summary>
		/// get value from style as DINT
		/// </summary>
		/// <param name="stStyleKey">The style key.</param>
		/// <param name="iDefault">The default value.</param>
		/// <param name="optResult">The operation result.</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>The DINT value</returns>
		int GetDINT(string stStyleKey, int iDefault, LongWrapper optResult, IGlobalContext globalContext);

		/// <summary>
		/// get value from style as UDINT
		/// </summary>
		/// <param name="stStyleKey">The style key.</param>
		/// <param name="uiDefault">The default value.</param>
		/// <param name="optResult">The operation result.</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>The UDINT value</returns>
		Int64 GetUDINT(string stStyleKey, Int64 uiDefault, LongWrapper optResult, IGlobalContext globalContext);
	}
}

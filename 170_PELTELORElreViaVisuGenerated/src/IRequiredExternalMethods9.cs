using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IRequiredExternalMethods9)]
    [ReleasedInterface]
	public interface IRequiredExternalMethods9 : IRequiredExternalMethods8
	{
		/// <summary>
		/// Measures text without a connected client and returns its size as a point. bWstring
		/// selects the string kind of pbyText.
		/// </summary>
		IVisuStructPoint VisuFctMeasureStringOfflineSynchronously(
			char[] pbyText, 
			string stFontName, 
			short iFontHeight, 
			long dwFontFlags,
			bool bWstring,
			IGlobalContext globalContext);
		
        /// <summary>
        /// Returns all text ids that are used in the text list
        /// </summary>
        /// <param name="stTextlistName">Name of the text list</param>
        /// <returns>All text ids of the text list</returns>
        long[] GetUsedLINTTextids(string stTextlistName);
	}
}

namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.VisualElem;

	/// <summary>
	/// VisuIEC visualisation interface. For implementers only.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers((IECCodeConverter.RegisterIdentifiersOrdinal)300)]
	public interface IVisualisationIEC : IVisualElementIEC
	{
		/// <summary>
		/// Set visu flags of the visualization
		/// </summary>
		/// <param name="dwFlags">Visu flag ot add or remove</param>
		/// <param name="dwParam">zero to add flag, nonzero to remove flag</param>
		/// <param name="globalContext">The global context</param>
		/// <returns>true, if one or more flags are added or removed</returns>
		bool SetVisuFlagsInternal(Int64 dwFlags, Int64 dwParam, IGlobalContext globalContext);
		
		/// <summary>
		/// Return the visualization size
		/// </summary>
        /// <param name="globalContext">The global context</param>
		/// <returns>The size of the visualization in screen size pixel</returns>
		IVisuStructPoint GetSize(IGlobalContext globalContext);
		
		/// <summary>
		/// Return an array of all elements.
		/// </summary>
		/// <param name="nElementCount">Will be set to the size of the needed array of all elements.</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>Array of elements where all elements are stored, or null if nElementCount is 0 or not enough space in the array.</returns>
		IVisualElementIEC[] GetElementArray(ShortWrapper nElementCount, IGlobalContext globalContext);
		
		/// <summary>
		/// Returns an array of element ids where insert positions of frames are marked by zero values.
		/// </summary>
		/// <param name="nElementCount">Will be set to the size of the needed array of all element ids.</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>Array of elements ids where all element ids are stored, or null if nElementCount is 0 or not enough space in the array.</returns>
		short[] GetElementIdArray(ShortWrapper nElementCount, IGlobalContext globalContext);
		
		/// <summary>
		/// Get translator
		/// </summary>
		/// <param name="globalContext">Global context</param>
		/// <returns>Translator</returns>
		IVisuTextTranslator GetTranslator(IGlobalContext globalContext);
		
		/// <summary>
		/// Get name of visualisation
		/// </summary>
		/// <param name="bFullName">True to get full name</param>
		/// <param name="globalContext">Global conext</param>
		/// <returns>Name of visualisation</returns>
		string GetName(bool bFullName, IGlobalContext globalContext);

		/// <summary>
		/// Get namespace of visualisation
		/// </summary>
		/// <param name="globalContext">Global context</param>
		/// <returns>Namespace of visualisation</returns>
		string GetNamespace(IGlobalContext globalContext);
	}
}

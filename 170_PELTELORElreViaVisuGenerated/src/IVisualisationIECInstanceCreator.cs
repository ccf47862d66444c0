namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.VisualElem;

	/// <summary>
	/// IVisualisationIEC instance creation interface.
	/// For implementers only.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationIECInstanceCreator
	{
		/// <summary>
		/// Gets the input delegate from the created instance
		/// CreateInstances() is only called once, but since more than one IVisualisationIEC instance is available
		/// the input delegate is returned so the update function can be called from several IVisualisationIEC instances
		/// </summary>
		/// <param name="allVisualElements">A list of all visual elements</param>
		/// <param name="typeNodeCollector">The type node collector</param>
		/// <param name="inputVariablesChecker">The checker for the input variables</param>
		/// <param name="variablePreprocessor">The variable preprocessor</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>the input delegate</returns>
		IInputDelegate CreateInstances(IVisualisationElement[] allVisualElements, ITypeNodeCollector typeNodeCollector, IInputVariablesChecker inputVariablesChecker, IVariablePreprocessor variablePreprocessor, IGlobalContext globalContext);
	}
}

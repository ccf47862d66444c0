namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Delegate to enable extendability in creating visualisation root nodes and processing the visualisation parameters.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualizationNodeProcessorDelegate2 : IVisualizationNodeProcessorDelegate
	{
        /// <summary>
        /// Processes the visualisation parameters.
        /// </summary>
        /// <param name="referencingVisualisation">The referencing visualisation.</param>
        /// <param name="referencedVisualisation">The referenced visualisation.</param>
        /// <param name="stReferencedVisualisationName">The name of the referenced visualization.</param>
        /// <param name="visualisationParameters">The visualisation parameters.</param>
        void ProcessVisualizationParameters(IVisualisationIEC referencingVisualisation, object referencedVisualisation, string stReferencedVisualisationName, IVisualisationParameters2 visualisationParameters);

	}
}

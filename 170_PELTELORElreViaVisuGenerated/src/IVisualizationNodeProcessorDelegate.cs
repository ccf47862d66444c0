namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Delegate to enable extendability in creating visualisation root nodes and processing the visualisation parameters.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualizationNodeProcessorDelegate
	{
		/// <summary>
		/// Initialize the node processor delegate.
		/// </summary>
		/// <param name="visualisationFactory">The visualisation factory.</param>
		/// <param name="createArguments">The create arguments.</param>
		void Initialize(IVisualisationFactory visualisationFactory, IVisualisationFactoryCreateArguments createArguments);

		/// <summary>
		/// Creates an array to store all root nodes.
		/// </summary>
		/// <param name="iChildCount">The count of the root nodes.</param>
		/// <returns>The array.</returns>
		object CreateArray(int iChildCount);

		/// <summary>
		/// Creates an array to store the root node.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="iIndex">The index.</param>
		/// <param name="iProjectHandle">The project handle.</param>
		/// <param name="gdVisualObject">The visualisation guid.</param>
		/// <param name="stVisualizationName">Name of the visualization.</param>
		/// <returns>The array element.</returns>
		object CreateArrayElement(object array, int iIndex, int iProjectHandle, Guid gdVisualObject, string stVisualizationName);

        /// <summary>
        /// Processes the visualisation parameters.
        /// </summary>
        /// <param name="referencingVisualisation">The referencing visualisation.</param>
        /// <param name="referencedVisualisation">The referenced visualisation.</param>
        /// <param name="visualisationParameters">The visualisation parameters.</param>
        void ProcessVisualizationParameters(IVisualisationIEC referencingVisualisation, object referencedVisualisation, IVisualisationParameters2 visualisationParameters);

		/// <summary>
		/// Stores the array element.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="iIndex">The index.</param>
		/// <param name="arrayElement">The array element.</param>
		void StoreArrayElement(object array, int iIndex, object arrayElement);
	}
}

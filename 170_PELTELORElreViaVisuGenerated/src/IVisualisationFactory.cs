namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Interface for visualization factory
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationFactory
	{
		/// <summary>
		/// Create a visualization
		/// </summary>
		/// <param name="arguments">Create arguments</param>
		/// <returns>The visualization</returns>
		IVisualisationIEC CreateVisualization(IVisualisationFactoryCreateArguments arguments);

		/// <summary>
		/// Create a visualization dialog
		/// </summary>
		/// <param name="arguments">Create arguments</param>
		/// <returns>The visualization dialog</returns>
		IVisualisationDialogIEC CreateVisualizationDialog(IVisualisationFactoryCreateArguments arguments);
	}
}

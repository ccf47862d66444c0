namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.VisualObject;

	/// <summary>
	/// Interface for visualisation parameters for coords generation
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationParameters4 : IVisualisationParameters3, IVisualisationParameters2, IVisualisationParameters
	{
		/// <summary>
		/// Sets the referenced visualization.
        /// Needed to resolve referenced global variables and namespaces correctly.
		/// </summary>
		/// <param name="stReferencedVisualization">The st referenced visualization.</param>
        /// <param name="stNamespaceReferencingVisualization">The namesapce of the visualization referencing the visualization.</param>
		void SetReferencedVisualization(string stReferencedVisualization, string stNamespaceReferencingVisualization);
	}
}

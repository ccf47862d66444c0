namespace PELTELOR.ElreVia.VisuGenerated.VisualElement
{
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Interface to collect the FrameAssignments of a visualization
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IFrameAssignmentsCollector
	{
		/// <summary>
		/// Initialize the collection
		/// </summary>
		/// <param name="createArguments">The createArguments used to create the visualization</param>
		/// <param name="typeNodes">The typeNodeTree used to store the assignments</param>
		void Initialize(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree typeNodes);
		
		/// <summary>
		/// Getter for the FrameAssignments
		/// </summary>
		IAssignment[] FrameAssignments { get; }
	}
}

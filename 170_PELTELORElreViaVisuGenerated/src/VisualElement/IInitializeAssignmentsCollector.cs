namespace PELTELOR.ElreVia.VisuGenerated.VisualElement
{
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Interface to collect the InitializeAssignments of a visualization
	/// to initialize the needed elements for each visualization.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IInitializeAssignmentsCollector
	{
		/// <summary>
		/// Initialize the collection
		/// </summary>
		/// <param name="createArguments">The createArguments used to create the visualization</param>
		/// <param name="typeNodes">The typeNodeTree used to store the assignments</param>
		void Initialize(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree typeNodes);
		
		/// <summary>
		/// Getter for the InitializeAssignments
		/// </summary>
		IAssignment[] InitializeAssignments { get; }
	}
}

namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.VisualElem;

	/// <summary>
	/// Interface for visualization data used by AssignmentTools
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers((IECCodeConverter.RegisterIdentifiersOrdinal)6100)]
	public interface IVisualizationData2 : IVisualizationData
	{
		/// <summary>
		/// Add element mapping
		/// </summary>
		/// <param name="visualElementIEC">The element object</param>
		/// <param name="elem">The visual element generated for the element</param>
		void AddMapping(VisuGenerated.IVisualElementIEC visualElementIEC, IVisualElem elem);
	}
}

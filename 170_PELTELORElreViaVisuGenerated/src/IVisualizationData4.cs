namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.OnlineExpressionInterpreter;

	/// <summary>
	/// Interface for visualization data
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers((IECCodeConverter.RegisterIdentifiersOrdinal)10400)]
	public interface IVisualizationData4 : IVisualizationData3
	{
		/// <summary>
		/// Gets or sets the visualization style
		/// </summary>
		IVisualizationStyle VisualizationStyle { get; set; }
	}
}

namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.OnlineExpressionInterpreter;

	/// <summary>
	/// Interface for visualization data
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers((IECCodeConverter.RegisterIdentifiersOrdinal)11300)]
	public interface IVisualizationData5 : IVisualizationData4
	{
		/// <summary>
        /// Gets or sets the current client identifier.
		/// </summary>
        /// <value>The current client identifier.</value>
        int CurrentClientID { get; set; }
	}
}

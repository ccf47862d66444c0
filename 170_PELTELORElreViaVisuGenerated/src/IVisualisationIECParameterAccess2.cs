namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Visualisation online access for an IEC visualization because of backwards compatibility
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationIECParameterAccess2 : IVisualisationIECParameterAccess
	{
		/// <summary>
		/// DetermineVisualizationParameters.
		/// </summary>
		void DetermineVisualizationParameters();		
	}
}

namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Interface for retrieving visualisation IEC Create arguments
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationIECCreateArgumentsAccess
	{
		/// <summary>
		/// Gets the create arguments used to create this visualization
		/// </summary>
		/// <value>The arguments.</value>
		IVisualisationFactoryCreateArguments CreateArguments{get; }
	}
}

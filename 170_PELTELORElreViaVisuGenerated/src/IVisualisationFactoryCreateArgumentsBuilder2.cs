namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;

	/// <summary>
	/// Interface for the VisualisationFactoryCreateArguments builder
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationFactoryCreateArgumentsBuilder2 : IVisualisationFactoryCreateArgumentsBuilder
	{
		/// <summary>
		/// Create an instance of the IVisualisationFactoryCreateArguments interface by using the builder
		/// </summary>
		/// <param name="nProjectHandle">The project handle</param>
		/// <param name="gdVisu">The visualization to use</param>
		/// <param name="gdApplication">The application that contains the visualization</param>
		/// <param name="gdVisuSearchApplication">The application for the VisualisationSearchPath(.make) in case of libraries</param>
		/// <returns>The IVisualisationFactoryCreateArguments interface</returns>
		IVisualisationFactoryCreateArguments CreateInstance(int nProjectHandle, Guid gdVisu, Guid gdApplication, Guid gdVisuSearchApplication);
	}
}

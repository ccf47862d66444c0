namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.OnlineExpressionInterpreter;

	/// <summary>
	/// Argument interface for visualization creation
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationFactoryCreateArguments
	{
		/// <summary>
		/// Gets the handle of the online project to use
		/// </summary>
		int OnlineApplicationProjectHandle {get;}
		
		/// <summary>
		/// Gets the visu containing project handle
		/// </summary>
		int VisuContainingProjectHandle {get;}

		/// <summary>
		/// Gets the visualisation to use
		/// </summary>
		Guid VisualObject {get;}

		/// <summary>
		/// Gets the ID of the IEC application that contains the visualization
		/// </summary>
		Guid OnlineApplication {get;}
		
		/// <summary>
		/// Gets the application for VisualisationSearchPath(.make) in case of library.
		/// </summary>
		Guid VisuSearchApplication {get;}
		
		/// <summary>
		/// Gets the visualization instance
		/// </summary>
		IGeneratedVisualizationInstance VisualizationInstance {get;}

		/// <summary>
		/// Gets the element object factory
		/// </summary>
		IGeneratedElementObjectFactory ElementObjectFactory {get;}
		
		/// <summary>
		/// Gets the assembly object factory
		/// </summary>
		IGeneratedAssemblyObjectFactory AssemblyObjectFactory {get;}
		
		/// <summary>
		/// Gets the enum value lookup
		/// </summary>
		IEnumValueLookup EnumValueLookup {get;}

		/// <summary>
		/// The global context
		/// </summary>
		IGlobalContext GlobalContext {get;}
		
		/// <summary>
		/// Gets the visu online manager.
		/// </summary>
		IVisuOnlineManager VisuOnlineManager {get;}

		/// <summary>
		/// Gets the visu message manager. 
		/// </summary>
		IVisuMessageManager VisuMessageManager {get;}
	}
}

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface for an instantiation algorithm for visualization
    /// </summary>
    [ReleasedInterface]
	public interface IVisualizationClientInstantiation
	{
		/// <summary>
		/// Initialize the Instantiation algorithms for the given visumanager guid
		/// </summary>
		/// <param name="nProjectHandle">the projecthandle of the vismu</param>
		/// <param name="gdVisualManager">the objectguid of the vismanger</param>
		void Initialize(int nProjectHandle, Guid gdVisualManager);

		/// <summary>
		/// Is called to gather the informations to instantiate a visualization
		/// </summary>
		/// <param name="explictlyConfiguredInformation">This informations are explicitly configured and can be used especially for reporting purpose</param>
		/// <returns>an instance of IVisualizationClientInstantiationInformation</returns>
		IVisualizationClientInstantiationInformation GetInstantiationInformation(IVisualizationClientInstantiationStorage explictlyConfiguredInformation);

		/// <summary>
		/// Gets the currently available visu client objects, ie. the clients_{n} global variables.
		/// </summary>
		/// <returns>an instance of IVisualizationClientInstantiationAvailableObjects</returns>
		IVisualizationInstantiationAvailableObjects GetCurrentlyAvailableObjects();
	}

	/// <exclude/>
	/// <summary>
	/// Interface for an instantiation algorithm for visualization
	/// </summary>
    [ReleasedInterface]
	public interface IVisualizationClientInstantiation2 : IVisualizationClientInstantiation
	{
		/// <summary>
		/// Returns a collection of IVisualizationClientsReference that refer to currently available client instances
		/// </summary>
		/// <returns>collection of currently available of visu_client instances</returns>
		System.Collections.Generic.ICollection<IVisualizationClientsReference> GetCurrentlyAvailableClients();
	}
}

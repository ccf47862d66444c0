using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.TransitionObject;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>Helper functions</summary>
	[ReleasedInterface()]
	public interface ICommonHelper
	{
		/// <summary>
		/// Determins the action object for an SFC action attribute
		/// </summary>
		/// <param name="nProjectHandle">project handle</param>
		/// <param name="objGuid">GUID of SFC POU</param>
		/// <param name="sfcActionAttribute">SFC action attribute</param>
		/// <returns>Matching action object</returns>
		IMetaObjectStub GetActionSubObject(int nProjectHandle, Guid objGuid, ISFCAttribute sfcActionAttribute);

		/// <summary>
		/// Determins the transition object for an SFC transition name attribute
		/// </summary>
		/// <param name="nProjectHandle">project handle</param>
		/// <param name="objGuid">GUID of SFC POU</param>
		/// <param name="sfcTransitionNameAttribute">SFC transition name attribute</param>
		/// <returns>Matching transition object</returns>
		IMetaObjectStub GetTransitionSubObject(int nProjectHandle, Guid objGuid, ISFCAttribute sfcTransitionNameAttribute);

		/// <summary>
		/// Determins whether the action object is embedded
		/// </summary>
		/// <param name="mosAction">action object</param>
		/// <returns>true if action object is embedded</returns>
		bool IsActionObjectEmbedded(IMetaObjectStub mosAction);

		/// <summary>
		/// Determins whether the transition object is embedded
		/// </summary>
		/// <param name="mosTransition">transition object</param>
		/// <returns>true if transition object is embedded</returns>
		bool IsTransitionObjectEmbedded(IMetaObjectStub mosTransition);

		/// <summary>
		/// Determins the POU Object to an implementation object
		/// </summary>
		/// <param name="impl">Implementation object</param>
		/// <returns>POU object</returns>
		IMetaObjectStub GetPOUObject(ISFCImplementationObject impl);

		/// <summary>
		/// Determins the POU Object to an implementation object
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="objGuid">POU object</param>
		/// <returns>POU object</returns>
		IMetaObjectStub GetPOUObject(int nProjectHandle, Guid objGuid);

		/// <summary>
		/// Determines an object of a POU object via its path
		/// e.g. POUObject + "|Variables" etc.
		/// </summary>
		/// <param name="mosPOU">POU object</param>
		/// <param name="stChild">child</param>
		/// <returns>Sub object of POU if present</returns>
		IMetaObjectStub GetSubObjectOfPOU(IMetaObjectStub mosPOU, String stChild);

		/// <summary>
		/// Search for references to action and transition objects in the SFC POU
		/// </summary>
		/// <param name="nProjectHandle">project handle</param>
		/// <param name="objGuid">GUID of SFC POU</param>
		/// <param name="collectorMode">collector mode</param>
		/// <returns>References or null if object doesn't found.</returns>
		ISFCObjectReference[] FindActionAndTransitionReferences(int nProjectHandle, Guid objGuid, ObjectsCollectorModes collectorMode);

		/// <summary>
		/// Retrieves the type of a transistion object.
		/// </summary>
		/// <param name="mosTransition">Transition object.</param>
		/// <returns>Monitoring type of the transition object.</returns>
		TransitionMonitoringType TransitionMonitoringType(IMetaObjectStub mosTransition);
	}	//ICommonHelper
}	//namespace

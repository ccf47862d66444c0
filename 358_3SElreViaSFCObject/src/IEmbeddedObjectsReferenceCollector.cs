using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Visitor that collects references to action and transition objects of an SFC POU
	/// </summary>
	[ReleasedInterface()]
	public interface IEmbeddedObjectsReferenceCollector : ISFCElementVisitor
	{
		/// <summary>
		/// Initializes the collector
		/// </summary>
		/// <param name="nProjectHandle">project handle</param>
		/// <param name="guidOwnerObject">GUID of the owner object</param>
		/// <param name="collectorMode">collector mode</param>
		/// <param name="bEmbeddedOnly">collect embedded objects only</param>
		void Initialize(int nProjectHandle, Guid guidOwnerObject, ObjectsCollectorModes collectorMode, bool bEmbeddedOnly);

		/// <summary>
		/// Collected references
		/// </summary>
		IList<ISFCObjectReference> References {get;}
	}	//IEmbeddedObjectsReferenceCollector
}	//namespace

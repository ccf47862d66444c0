/*
 * Declares the edits a caller can make to a symbol publishing meta object, which every method
 * takes as its first argument. They cover finding and managing named instances, two on/off
 * settings, and choosing the root address space node.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain
{
	[ReleasedInterface]
	public interface IOpcUaSymbolPublishingObjectModificationService
	{
		void SearchForMappedInstances( IMetaObject opcUaSymbolPublishingObject );
		
		void CreateNewInstance( IMetaObject opcUaSymbolPublishingObject, string instanceName, string pouTypeName );

		void RemoveInstance( IMetaObject opcUaSymbolPublishingObject, string instanceName );

		void EnableUserManagement( IMetaObject opcUaSymbolPublishingObject, bool enable );

		void EnableStringNodeIds( IMetaObject opcUaSymbolPublishingObject, bool enable );

		/// <summary>
		/// Returns the candidate root nodes and, through the out parameter, the one currently
		/// selected, which a caller can pass back to SetRootNode.
		/// </summary>
		IEnumerable<IAddressSpaceNode> GetAllPossibleRootNodes( IMetaObject opcUaSymbolPublishingObject, out IAddressSpaceNode currentlySelectedNode );

		void SetRootNode( IMetaObject opcUaSymbolPublishingObject, IAddressSpaceNode rootNode );
	}
}

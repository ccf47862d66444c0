/*
 * Declares the call that adds an instance to a symbol publishing object in a project, given a
 * window owner, an undo manager, an information model and a node id.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using ELREVIA.OpcUaInformationModelRepository;

namespace ELREVIA.OpcUaSymbolPublishing
{
	[ReleasedInterface]
	public interface IOpcUaInstanceCreator
	{
		void AddInstance( IWin32Window owner, int iProjectHandle, Guid gdOpcUaSymbolPublishingObject, IUndoManager undoManager, IOpcUaInformationModelIdentification informationModelId, string stNodeId );
	}
}

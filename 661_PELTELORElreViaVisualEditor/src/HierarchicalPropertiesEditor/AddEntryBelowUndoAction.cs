/*
 * Undo action that adds a new category or property entry as a child of a selected node, both in
 * the configuration and in the editor view. The node is either cloned from a given node or made by
 * the factory on the first redo, and then kept, so later redos reinsert the same object. The id
 * assigned on the first redo is recorded and restored on later redos, which lets undo remove the
 * entry by that one id.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	public class AddEntryBelowUndoAction : AbstractUndoAction
	{
		private long _assignedId;
		private readonly NodeType _addedNodeType;
		private readonly long _selectedNodeId;
		private IHierarchicalPropertiesNodeBase _newNode;
		/// <summary>
		/// Set after the first successful redo. From then on the configuration is told to put back
		/// the first id instead of keeping a freshly assigned one.
		/// </summary>
		private bool _bFirstRedoDone;

		public AddEntryBelowUndoAction(HierarchicalPropertiesEditor editor, NodeType nodeType, long selectedNodeId = -1) : base(editor)
		{
			_addedNodeType = nodeType;
			_selectedNodeId = selectedNodeId;
			_newNode = null;
		}

		internal AddEntryBelowUndoAction(HierarchicalPropertiesEditor editor, IHierarchicalPropertiesNodeBase newNode, long selectedNodeId = -1) : base(editor)
		{
			_newNode = newNode.Clone() as IHierarchicalPropertiesNodeBase;
			_selectedNodeId = selectedNodeId;
		}

		protected override object DoRedo()
		{
			var modifiableConfiguration = GetModifiableConfiguration();
			if (modifiableConfiguration == null)
			{
				return null;
			}

			if (_newNode == null)
			{
				var factory = APEnvironment.CreateHierarchicalPropertiesFactory();
				switch (_addedNodeType)
				{
					case NodeType.CategoryNode:
						_newNode = factory.CreateRootEntry();
						break;
					case NodeType.PropertyNode:
						_newNode = factory.CreatePropertyEntry();
						break;
				}
			}

			// With the default selected id of -1, or a node type the switch does not handle,
			// nothing is added and null is returned.
			if ((_newNode != null) && (_selectedNodeId != -1))
			{
				var newAssignedId = modifiableConfiguration.AddEntryBelow(_newNode, _selectedNodeId);
				if (_bFirstRedoDone)
				{
					modifiableConfiguration.RestoreId(_newNode, _assignedId);
				}
				else
				{
					_assignedId = newAssignedId;
				}
				Editor.AddNodeBelowToView(_newNode, _selectedNodeId);
				_bFirstRedoDone = true;
				return _newNode.Id;
			}
			return null;
		}

		protected override object DoUndo()
		{
			var modifiableConfiguration = GetModifiableConfiguration();
			if (modifiableConfiguration != null)
			{
				modifiableConfiguration.RemoveEntry(_assignedId);
				Editor.RemoveNodeFromView(_assignedId);
			}

			return null;
		}
	}
}

/*
 * Undo action that adds an entry of a chosen node type under the selected node id, in both the
 * configuration and the editor view. Like the add-below action, it builds or clones the node once,
 * records the id assigned on the first redo and restores that id on later redos, so undo can
 * remove the entry by a stable id. It also builds standard property and description nodes.
 * Standard properties come either from the editor's pending default frame properties or from those
 * still available in the configuration.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	public class AddEntryUndoAction : AbstractUndoAction
	{
		private long _assignedId;
		private readonly NodeType _addedNodeType;
		private readonly long _selectedNodeId;
		private bool _bFirstRedoDone;
		private IHierarchicalPropertiesNodeBase _newNode;

		/// <summary>
		/// When true and the editor still has default frame properties, a standard property node
		/// takes the first of them and removes it from the editor's list, so the next such action
		/// gets the following one.
		/// </summary>
		public bool IsDefaultFramePropertyNode { get; set; }

		public AddEntryUndoAction(HierarchicalPropertiesEditor editor, NodeType nodeType, long selectedNodeId = -1) : base(editor)
		{
			_addedNodeType = nodeType;
			_selectedNodeId = selectedNodeId;
			_newNode = null;
		}

		public AddEntryUndoAction(HierarchicalPropertiesEditor editor, IHierarchicalPropertiesNodeBase newNode, long selectedNodeId = -1) : base(editor)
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

			CreateHierarchicalPropertyNode(modifiableConfiguration);

			if (_newNode == null)
			{
				return null;
			}

			var newAssignedId = modifiableConfiguration.AddEntry(_newNode, _selectedNodeId);
			if (_bFirstRedoDone)
			{
				modifiableConfiguration.RestoreId(_newNode, _assignedId);
			}
			else
			{
				_assignedId = newAssignedId;
			}

			Editor.AddNodeToView(_newNode, _selectedNodeId);

			_bFirstRedoDone = true;

			return _newNode.Id;
		}

		private void CreateHierarchicalPropertyNode(IHierarchicalProperties config)
		{
			var factory = APEnvironment.CreateHierarchicalPropertiesFactory();
			if (_newNode == null)
			{
				switch (_addedNodeType)
				{
					case NodeType.CategoryNode:
						_newNode = factory.CreateRootEntry();
						break;
					case NodeType.PropertyNode:
						_newNode = factory.CreatePropertyEntry();
						break;
					case NodeType.StandardPropertyNode:
						if (IsDefaultFramePropertyNode && Editor.DefaultFrameProperties.Count > 0)
						{
							_newNode = factory.CreateStandardPropertyEntry(Editor.DefaultFrameProperties[0]);
							Editor.DefaultFrameProperties.RemoveAt(0);
						} 
						else
						{
							// Otherwise the first standard frame property still available for the
							// current entries and editor mode is used. If none is left, the node
							// stays null and redo returns null without changing anything.
							var availableStandardFrameProperties = HierarchicalStandardPropertiesUtils.GetAvailableStandardFrameProperties(config.Entries, Editor.EditorMode);
							if (availableStandardFrameProperties.Count > 0)
							{
								_newNode = factory.CreateStandardPropertyEntry(availableStandardFrameProperties[0]);
							}
						}
						break;
					case NodeType.DescriptionNode:
						_newNode = factory.CreateDescriptionEntry();
						break;
				}
			}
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

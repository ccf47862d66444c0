/*
 * Undo action that applies an edit made to a node in the editor to the matching configuration
 * entry. The constructor captures the new values from the edited node. For a category node it
 * keeps the name, text id and description id; for a standard property node only the name; for
 * property and description nodes a clone of the whole data entry. Redo clones the entry's current
 * data before overwriting it, and undo assigns that clone back.
 */
using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	public class ModifyEntryUndoAction : AbstractUndoAction
	{
		private readonly long _lId;
		private readonly bool _nodeIsCategoryNode;
		private readonly bool _isStandardPropertyNode;
		private readonly string _stDataEntryName;
		private readonly string _stDataEntryTextId;
		private readonly string _stDataEntryDescriptionId;
		/// <summary>
		/// Filled by each redo with a copy of the data that redo overwrote; undo restores it as the
		/// entry's data.
		/// </summary>
		private IHierarchicalPropertiesDataEntry _storedOldEntryData;
	    private readonly IHierarchicalPropertiesDataEntry _updatedTreeTableNodeDataEntry;
	    
		public ModifyEntryUndoAction(HierarchicalPropertiesEditor editor, HierarchicalEditorNodeBase changedNode) : base(editor)
		{
			Debug.Assert(changedNode != null);
			_lId = changedNode.Id;

		    var categoryRootNode = changedNode as CategoryRootNode;
		    if (categoryRootNode != null)
		    {
		        _nodeIsCategoryNode = true;
		        _stDataEntryName = categoryRootNode.Text;
		        _stDataEntryTextId = categoryRootNode.TextId;
		        _stDataEntryDescriptionId = categoryRootNode.DescriptionId;
                return;
		    }

		    var propertyNode = changedNode as PropertyNode;
            if (propertyNode != null)
            {
                _updatedTreeTableNodeDataEntry = propertyNode.DataEntry.Clone() as IHierarchicalPropertiesDataEntry;
                return;
            }

		    var standardPropertyNode = changedNode as StandardPropertyNode;
		    if (standardPropertyNode != null)
		    {
		        _isStandardPropertyNode = true;
		        _stDataEntryName = standardPropertyNode.Text;
                return;
		    }

		    var descriptionNode = changedNode as DescriptionNode;
		    if (descriptionNode != null)
		    {
                _updatedTreeTableNodeDataEntry = descriptionNode.DataEntry.Clone() as IHierarchicalPropertiesDataEntry;
		    }
		}

		protected override object DoRedo()
		{
		    var modifiableConfiguration = GetModifiableConfiguration();
			if (modifiableConfiguration == null)
			{
				return null;
			}

			var entry = modifiableConfiguration.GetEntry(_lId);
			Debug.Assert(entry != null);
			// Stored before UpdateValues, so undo can restore the exact prior data, including
			// fields this edit does not touch.
			_storedOldEntryData = (IHierarchicalPropertiesDataEntry) entry.DataEntry.Clone();

            UpdateValues(entry);

            Editor.RefreshNode(entry);
			return null;
		}
        
	    private void UpdateValues(IHierarchicalPropertiesNodeBase entry)
	    {
	        if (_isStandardPropertyNode)
	        {
	            entry.DataEntry.Name = _stDataEntryName;
	        }
	        else if (_nodeIsCategoryNode)
	        {
	            entry.DataEntry.Name = _stDataEntryName;
	            entry.DataEntry.TextId = _stDataEntryTextId;
	            entry.DataEntry.DescriptionId = _stDataEntryDescriptionId;
	        }
	        else
	        {
	            // Property and description nodes swap in the whole captured data entry, while the
	            // other two kinds change only single fields.
	            entry.DataEntry = _updatedTreeTableNodeDataEntry;
	        }
	    }

        protected override object DoUndo()
		{
			var modifiableConfiguration = GetModifiableConfiguration();
			if (modifiableConfiguration != null)
			{
				var entry = modifiableConfiguration.GetEntry(_lId);
				Debug.Assert(entry != null);
				entry.DataEntry = _storedOldEntryData;
				Editor.RefreshNode(entry);
			}

			return null;
		}
	}
}

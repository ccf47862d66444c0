using System.Diagnostics;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

namespace _3S.Html5ControlEditor.Editor
{
	/// <summary>
	/// Offers a set of event methods for the content-element
	/// </summary>
	public class Html5ControlEditorContentEventListener
	{
		#region members
		private readonly Html5ControlEditorContent _html5ControlEditorContent;
		#endregion

		#region constructors
		/// <summary>
		/// Standard-Constructor
		/// </summary>
		/// <param name="html5ControlEditorContent">the behind Html5ControlContent</param>
		public Html5ControlEditorContentEventListener(Html5ControlEditorContent html5ControlEditorContent)
		{
			_html5ControlEditorContent = html5ControlEditorContent;
		}
		#endregion

		/// <summary>
		/// Invoked after a node has been modified in the hierarchical properties editor.
		/// Updates the changed localization key and refreshes the localization control.
		/// </summary>
		/// <param name="sender">sender of the event</param>
		/// <param name="e">argument list</param>
		public void OnNodeModified(object sender, HierarchicalPropertiesNodeModifiedEventArgs e)
		{
			// Debug.Assert is checked only in debug builds. Every node reference is expected to
			// implement IHierarchicalPropertiesNodeBase.
			var oldNode = e.OldNode.NodeReference as IHierarchicalPropertiesNodeBase;
			var newNode = e.NewNode.NodeReference as IHierarchicalPropertiesNodeBase;
			Debug.Assert(oldNode != null, "oldNode != null");
			Debug.Assert(newNode != null, "newNode != null");

			// Name takes precedence. When a single modification changes both Name and
			// DescriptionId, only the Name key is passed on.
			if (oldNode.DataEntry.Name != newNode.DataEntry.Name)
			{
				_html5ControlEditorContent.UpdateLocalizationTableKey(oldNode.DataEntry.Name, newNode.DataEntry.Name);
			}
			else if (oldNode.DataEntry.DescriptionId != newNode.DataEntry.DescriptionId)
			{
				_html5ControlEditorContent.UpdateLocalizationTableKey(oldNode.DataEntry.DescriptionId, newNode.DataEntry.DescriptionId);
			}

			// The string table is reloaded after every modification, including ones that changed
			// no key.
			_html5ControlEditorContent.LocalizationControl.SetModel(_html5ControlEditorContent.DataModel as IHostContentModel);
		}

		/// <summary>
		/// Invoked after a node has beeen added to the hierarchical properties editor.
		/// </summary>
		/// <param name="sender">sender of the event.</param>
		/// <param name="e">argument parameter</param>
		public void OnNodeAdded(object sender, HierarchicalPropertiesNodeAddedEventArgs e)
		{
			var addedNode = e.AddedNode.NodeReference as IHierarchicalPropertiesNodeBase;
			Debug.Assert(addedNode != null, "addedNode != null");

			// Standard property nodes bring no string-table keys. Every other node has both its
			// Name and DescriptionId passed to the table.
			if ((addedNode as IHierarchicalStandardPropertyNode) == null)
			{
				_html5ControlEditorContent.UpdateLocalizationTableKey(string.Empty, addedNode.DataEntry.Name);
				_html5ControlEditorContent.UpdateLocalizationTableKey(string.Empty, addedNode.DataEntry.DescriptionId);
			}

			_html5ControlEditorContent.LocalizationControl.SetModel(_html5ControlEditorContent.DataModel as IHostContentModel);
		}

		/// <summary>
		/// Occurs when a node has been removed from the hierarchical properties editor.
		/// </summary>
		/// <param name="sender">sender of the event.</param>
		/// <param name="e">Argument list of event.</param>
		public void OnNodeRemoved(object sender, HierarchicalPropertiesNodeRemovedEventArgs e)
		{
			var removedNode = e.RemovedNode.NodeReference as IHierarchicalPropertiesNodeBase;
			Debug.Assert(removedNode != null, "removedNode != null");

			// Both keys are passed for every removed node, with no check for standard property
			// nodes as in OnNodeAdded.
			_html5ControlEditorContent.UpdateLocalizationTableKey(removedNode.DataEntry.Name, string.Empty);
			_html5ControlEditorContent.UpdateLocalizationTableKey(removedNode.DataEntry.DescriptionId, string.Empty);

			_html5ControlEditorContent.LocalizationControl.SetModel(_html5ControlEditorContent.DataModel as IHostContentModel);
		}

		/// <summary>
		/// Selects the initially focused page, if one was requested.
		/// </summary>
		/// <param name="sender">sender of this event</param>
		/// <param name="e">event args</param>
		public void Html5ControlContentControl_Load(object sender, System.EventArgs e)
		{
			// Override holds whatever SetInitiallyFocusedPage set before Load. For Default or any
			// unlisted value, the tab control keeps its own selection.
			switch (_html5ControlEditorContent.Override)
			{
				// default-case does nothing...
				case Html5ControlContentPage.General:
					_html5ControlEditorContent.SelectedPageType = ControlPageType.General;
					break;
				case Html5ControlContentPage.HierarchicalProperties:
					_html5ControlEditorContent.SelectedPageType = ControlPageType.Hierarchical;
					break;

				case Html5ControlContentPage.Strings:
					_html5ControlEditorContent.SelectedPageType = ControlPageType.Strings;
					break;
			}
		}
	}
}

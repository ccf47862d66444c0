/*
 * Provides the cell editor for a linked variable. The cell becomes a panel holding a single-line
 * IEC text editor with input assistance and a "..." button. Unless the value is already one of the
 * two toggle/tap placeholders, it also holds a link button. A factory hands out one shared editor
 * and copies its index-placeholder flag onto it on each request. BeginEdit wires the controls to
 * each other through their Tag properties, and AcceptEdit reads the panel's wrapper to choose
 * between the typed text and a placeholder value set after the link button was pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.LinkedVariable
{
	internal sealed class LinkedVariableTreeTableViewEditorFactory : IPropertyViewEditorFactory
	{
		private LinkedVariableTreeTableViewEditor _editor;
		private bool _bSupportIndexPlaceholder;

		internal LinkedVariableTreeTableViewEditorFactory(int nProjectHandle, Guid gdOwningObject, IInputAssistantCategory[] inputAssistantCategories)
		{
			_editor = new LinkedVariableTreeTableViewEditor(nProjectHandle, gdOwningObject, inputAssistantCategories);
		}

		#region IPropertyViewControlFactory Members

		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
		{
			// Copied on every request, so a value set through SupportIndexPlaceholder takes effect
			// for the next editor handed out.
			_editor.SupportIndexPlaceholder = _bSupportIndexPlaceholder;
			return _editor;
		}
		#endregion
        
		internal bool SupportIndexPlaceholder
		{
			set { _bSupportIndexPlaceholder = value; }
		}
	}
    
	internal sealed class LinkedVariableTreeTableViewEditor : InputAssistantTextBoxTreeTableViewEditor
	{
		/// <summary>
		/// Cell value at the start of the current edit, kept for AcceptEdit; one edit at a time
		/// shares it, since the factory reuses a single editor.
		/// </summary>
		private string _stOldText;
		
		internal LinkedVariableTreeTableViewEditor(int nProjectHandle, Guid gdOwningObject, IInputAssistantCategory[] inputAssistantCategories)
			: base (nProjectHandle, gdOwningObject, inputAssistantCategories)
		{
			// Stores the arguments in inherited fields that BeginEdit and AcceptEdit read.
			_gdObject = gdOwningObject;
			_nProjectHandle = nProjectHandle;
		}

		#region TreeTableViewEditor Members

		/// <summary>
		/// When editing has ended, this function will be called to obtain
		/// the new data value.<br/>
		/// <b>Note: if bEditComplete returned by BeginEdit is "true"
		/// this won't ever be called</b>
		/// </summary>
		/// <returns>the new data value</returns>
		public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			string stNewText = null;
			EditedObjectWrapper wrapper = control.Tag as EditedObjectWrapper;
			if (null != wrapper)
			{
				// Set by LinkButton_Click during this edit.
				if (wrapper.UseLinkedVariablesPlaceholderValue)
				{
					// The inverted updater is tried first; the first updater reporting true
					// decides the result, either a fixed GUID string or the plain toggle/tap
					// placeholder.
					if (ToogleTapInvertedLinkStorageFormatUpdater.UpdateStorageFormatIfNeccesario(_nProjectHandle, _gdObject))
					{
						stNewText = "{D139B76C-DEC6-4DCA-8E27-475A24B5E5C5}";
					}
					else if (ToogleTapLinkStorageFormatUpdater.UpdateStorageFormatIfNeccesario(_nProjectHandle, _gdObject))
					{
						stNewText = "<toggle/tap variable>";
					}
					else
					{
						// Neither updater reported a change, so the value from BeginEdit is
						// returned.
						stNewText = _stOldText;
					}
				}
				else
				{
					// assume that it is a textbox
					ISingleLineIECTextEditor textBox = control.Controls[0] as ISingleLineIECTextEditor;
					// Relies on BeginEdit adding the text editor as the panel's first child; if
					// the cast fails the method returns null.
					if (null != textBox)
					{
						stNewText = textBox.Text;
					}
				}
			}
			// Null when the control's Tag is not the wrapper.
			return stNewText;
		}
		/// <summary>
		/// When editing is activated this function is called to get a control
		/// that will be displayed in the cell that is to be edited
		/// </summary>
		/// <returns>the control to display for editing</returns>
		public override Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Char cImmediate, ref bool bEditComplete)
		{
			if (null == nodeDescription)
			{
				throw new ArgumentNullException("nodeDescription");
			}
			// Convert.ToString turns a null value into an empty string.
			_stOldText = Convert.ToString(nodeDescription.Value);

			// A value that already holds a toggle/tap placeholder gets no link button.
			bool useLinkEditorControl = ("<toggle/tap variable>".Equals(_stOldText) || "<NOT toggle/tap variable>".Equals(_stOldText)) ? false : true;
			// Reserves 24 pixels for the link button when it is shown.
			int iOffset = useLinkEditorControl ? 24 : 0;

			Panel panel = new Panel();
			panel.Bounds = nodeDescription.Bounds;
			panel.GotFocus += new EventHandler(OnEditorPanelGotFocus);

			// add button control
			Button btnMore = new Button();
			btnMore.FlatStyle = FlatStyle.Standard;
			btnMore.Text = "...";
			btnMore.Size = new Size(24, panel.Bounds.Height);
			// Example with a 200 pixel panel and a link button: "..." at X 148, link button at X
			// 174, text editor 148 wide. Without the link button, "..." moves to X 172 and the
			// editor widens to 172.
			btnMore.Location = new Point((panel.Bounds.Width - btnMore.Size.Width) - iOffset - 4, 0);
			btnMore.Font = nodeDescription.Font;
			btnMore.Click += new EventHandler(OnButtonClick);

			Button btnLink = null;
			if (useLinkEditorControl)
			{
				btnLink = new Button();
				btnLink.FlatStyle = FlatStyle.Standard;
				btnLink.BackgroundImage = ((IEngine)APEnvironment.Engine).ResourceManager.GetBitmap(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.LinkedVariable.ico");
				btnLink.BackgroundImageLayout = ImageLayout.Stretch;
				btnLink.Size = new Size(24, panel.Bounds.Height);
				btnLink.Location = new Point((panel.Bounds.Width - btnMore.Size.Width - 2), 0);
				btnLink.Font = nodeDescription.Font;
				btnLink.Click += new EventHandler(LinkButton_Click);
			}

			// add editor control
			ISingleLineIECTextEditor textBox = APEnvironment.CreateSingleLineIECTextEditor();
			// Add special input assistant categories for a linked variable
			textBox.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
				
			textBox.BackColor = nodeDescription.BackColor;
			textBox.Bounds = new Rectangle(0, 0, (panel.Bounds.Width - btnMore.Bounds.Width - iOffset) - 4, panel.Bounds.Height);
			textBox.Font = nodeDescription.Font;
			textBox.ForeColor = nodeDescription.ForeColor;
			// init editor with system text
			textBox.Text = (cImmediate == (Char)0) ? ((_stOldText == null) ? string.Empty : _stOldText) : cImmediate.ToString();

			// The index-placeholder flag, copied in by the factory, chooses which IntelliSense
			// callback the editor uses.
			if (_bSupportIndexPlaceholder)
			{
				textBox.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallbackIndex);
			}
			else
			{
				textBox.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
			}
            
			_editor = textBox;
			// select the editor text
			if (cImmediate == (Char)0)
			{
				// select all
				textBox.SelectAll();
			}
			else
			{
				// When a typed character started the edit, the editor holds just that character
				// and the caret goes after it.
				textBox.Select(1, 0);
			}

			// A fresh wrapper for each edit, so a link choice never carries over to the next edit.
			panel.Tag = new EditedObjectWrapper();
			btnMore.Tag = textBox;
			if (useLinkEditorControl)
			{
				btnLink.Tag = panel;
			}
			// Order matters: the text editor must be child 0 for AcceptEdit and
			// OnEditorPanelGotFocus.
			panel.Controls.Add(textBox.Control);
			panel.Controls.Add(btnMore);
			if (useLinkEditorControl)
			{
				panel.Controls.Add(btnLink);
			}
			
			return panel;
		}

		#endregion

		/// <summary>
		/// Passes focus from the panel on to its text editor, which it finds as child 0.
		/// </summary>
		private void OnEditorPanelGotFocus(object sender, EventArgs e)
		{
			Panel panel = sender as Panel;
			if (null != panel)
			{
				ISingleLineIECTextEditor textBox = panel.Controls[0] as ISingleLineIECTextEditor;
				if (null != textBox)
				{
					textBox.Control.Focus();
				}
			}
		}

		/// <summary>
		/// Marks the wrapper so that AcceptEdit returns a placeholder value, then focuses the
		/// control hosting the panel, which is the button's grandparent.
		/// </summary>
		private void LinkButton_Click(object sender, EventArgs e)
		{
			Control control = sender as Control;
			if (null != control)
			{
				Panel panel = control.Tag as Panel;
				if (null != panel)
				{
					EditedObjectWrapper wrapper = panel.Tag as EditedObjectWrapper;
					if (null != wrapper)
					{
						wrapper.UseLinkedVariablesPlaceholderValue = true;
						if (control.Parent.Parent != null)
						{
							control.Parent.Parent.Focus();
						}
					}
				}
			}
		}
        
		#region EditObjectWrapper

		/// <summary>
		/// Holds the per-edit link choice in the panel's Tag; it starts false.
		/// </summary>
		private class EditedObjectWrapper
		{
			private bool _bUseLinkedVariablesPlaceholderValue;

			internal bool UseLinkedVariablesPlaceholderValue
			{
				get { return _bUseLinkedVariablesPlaceholderValue; }
				set { _bUseLinkedVariablesPlaceholderValue = value; }
			}
		}

		#endregion
	}
}

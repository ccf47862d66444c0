/*
 * Edits a tree table view cell that shows an icon next to a label. A click on the 20-pixel icon
 * strip switches the icon. A click elsewhere edits the label in a single-line IEC text editor
 * hosted in a panel. BeginEdit records which of the two paths was taken in _changeIcon and builds
 * the control. AcceptEdit reads that flag, or the editor text, to produce the new cell data. When
 * a valid object entry exists, its guid and project handle feed the intellisense categories and
 * the error checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualObject;
using Panel = System.Windows.Forms.Panel;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{

	/// <summary>
	/// TreeTableViewEditor for an editable treeTableView control, which provides
	///  the Cell with an code editor control.
	/// </summary>
	internal class IconSelectTextBoxTreeTableViewEditor : IconSelectTextBoxInputAssistentBase
	{
		#region Fields and Properties

		/// <summary>
		/// Contains the overall selected Object.
		/// </summary>
		private readonly ObjectEntry _baseEditorObject;

		/// <summary>
		/// Is true if the icon of the entry should be changed.
		/// </summary>
		private bool _changeIcon;

		/// <summary>
		/// The ErrorProvider helper to create error glyph.
		/// </summary>
		private readonly InputAssistantErrorProviderHelper _errorProviderHelper;

	    /// <summary>
	    /// The current entry in editing.
	    /// </summary>
	    private IHierarchicalPropertiesNodeBase _currentEntry;

		/// <summary>
		/// True only when an object entry was supplied and is not marked invalid; both the id
		/// fields and intellisense depend on it.
		/// </summary>
		internal bool BaseEditorAvailable
	    {
			 get { return _baseEditorObject != null && !_baseEditorObject.Invalid; }
	    }

		#endregion

		/// <summary>
		/// The baseEditorObject may be null. In that case _gdObject stays Guid.Empty and
		/// _nProjectHandle stays -1.
		/// </summary>
		internal IconSelectTextBoxTreeTableViewEditor([AllowNull] ObjectEntry baseEditorObject, ErrorProviderPositionConfiguration errorProviderWithPosition)
		{
			_baseEditorObject = baseEditorObject;
			if(BaseEditorAvailable)
			{
				_gdObject = baseEditorObject.ObjectGuid;
				_nProjectHandle = baseEditorObject.ProjectHandle;
			}
			_errorProviderHelper = new InputAssistantErrorProviderHelper(errorProviderWithPosition);
		}

		#region Implementation of ITreeTableViewEditor

		/// <inheritdoc/>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Tested")]
		public override Control BeginEdit([MustBeInitialized] TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if(node == null)
                throw new ArgumentNullException("node");

			TreeTableView view = node.View;
			if(view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			// A click on the icon strip ends the edit immediately. A hidden label stands in for
			// the editor, and AcceptEdit then returns the next icon.
			if (MouseOverIcon(node, nColumnIndex))
			{
				_changeIcon = true;
				bEditComplete = true;
				// return a label here, because the value is not directly
				// changing.
				return new Label {Visible = false};
			}

			// Only cells holding icon-label data get an editor; any other cell value makes this
			// method return null.
			IconLabelTreeTableViewCellData value = node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
			if (value != null)
			{
				// panel to provide focus margin around texteditor
				var containerPanel = new Panel();
				Rectangle panelBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentArea);

				// The panel leaves out the 21 icon pixels, moves down one pixel, then shrinks by
				// one on every side. For example, a content area at X=100, width 200 becomes
				// X=122, width 177.
				panelBounds.X += 21;
				panelBounds.Width -= 21;
				panelBounds.Y += 1;
				panelBounds.Inflate(-1, -1);
				containerPanel.Bounds = panelBounds;
				containerPanel.GotFocus += OnPanelGotFocus;

				// create the editor
				ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();
				editor.BackColor = view.BackColor;
				editor.Bounds = new Rectangle(0, 0, containerPanel.Bounds.Width, containerPanel.Bounds.Height);
				editor.Font = view.Font;
				editor.ForeColor = view.ForeColor;

				// Intellisense is attached only for entries mapped to an existing variable when a
				// valid object entry exists. The cast assumes the model node is a PropertyNode.
				if((view.GetModelNode(node) as PropertyNode).DataEntry.MappingType == MappingType.MapToExisting && BaseEditorAvailable)
				{
					editor.SetIntelliSenseItemsCallback(GeneralIntellisenseCallback);
				}

				CheckIECTextEditorInput(ref editor, value.Label, cImmediate);
				containerPanel.Tag = value;
				containerPanel.Controls.Add(editor.Control);

				_errorProviderHelper.SetControl(editor.Control);
                
                // Live error updates are wired only for editors that implement the third interface
                // version; AcceptEdit detaches the handler again.
                ISingleLineIECTextEditor3 editor3 = editor as ISingleLineIECTextEditor3;
			    if (editor3 != null)
			    {
			        UpdateErrors(editor.Control, view.GetModelNode(node) as PropertyNode);
			        editor3.TextChanged += OnTextChanged;
			    }

				return containerPanel;
			}
			return null;
		}

		private void CheckIECTextEditorInput(ref ISingleLineIECTextEditor editor, object value, char cImmediate)
		{
			// A '\0' character means editing began without a key press, so the whole current label
			// is shown selected. Otherwise the typed character replaces the text.
			if (cImmediate == '\0')
			{

				editor.Text = value != null ? value.ToString() : string.Empty;
				editor.SelectAll();
			}
			else
			{
				editor.Text = cImmediate.ToString();
				// place the cursor behind the typed character
				editor.Select(1, 0);
			}
		}

		/// <inheritdoc/>
		public override object AcceptEdit([MustBeInitialized] TreeTableViewNode node, [MustBeInitialized] Control control)
		{
			// The flag is cleared so the next edit starts as a text edit. The icon path pairs the
			// node's next icon with the entry's variable as the label.
			if (_changeIcon)
			{
				_changeIcon = false;
				PropertyNode propertyNode = node.View.GetModelNode(node) as PropertyNode;
				return new IconLabelTreeTableViewCellData(propertyNode.GetNextIcon(true), propertyNode.DataEntry.Variable);
			}

			IconLabelTreeTableViewCellData value = control.Tag as IconLabelTreeTableViewCellData;
			if (value != null && value.Label != null)
			{
				// The editor is the panel's first child, as added in BeginEdit. If it is missing,
				// or the tag carries no label, null is returned.
				if (control.Controls.Count > 0)
				{
					ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
					if (editor != null)
					{
					    ISingleLineIECTextEditor3 editor3 = editor as ISingleLineIECTextEditor3;
					    if (editor3 != null)
					    {
					        editor3.TextChanged -= OnTextChanged;
					    }
					    return new IconLabelTreeTableViewCellData(value.Image, editor.Text);
					}
				}
			}
			return null;
		}

		/// <inheritdoc/>
		public override bool OneClickEdit([MustBeInitialized] TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}

		#endregion

		#region Event Handler, Helper methods

		private bool MouseOverIcon([MustBeInitialized] TreeTableViewNode node, int nColumnIndex)
		{
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Border);
			// Only the leftmost 20 pixels of the cell's border area count as the icon.
			bounds.Width = 20;
			return HierarchicalPropertiesEditorUtilities.MouseInTTVCell(node, bounds);
		}

		/// <summary>
		/// Gets called when the panel gets focus.
		/// Its redirects the focus to the text editor.
		/// </summary>
		private void OnPanelGotFocus(object sender, EventArgs e)
		{
			Control panel = (Control)sender;
			if (panel.Controls.Count > 0)
			{
				// Focus landing on the host panel is passed to the editor inside, so that
				// keystrokes reach the text.
				panel.Controls[0].Focus();
			}
		}

		private void GeneralIntellisenseCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			// Keywords are never offered. The items come only from the interface variable
			// categories of the current object.
			bIncludeKeywordsIfAppropriate = false;
			InputAssistantUtilities.GetIntellisenseCallbackHelperOutput(this.GetInputAssistantCategories(), _nProjectHandle, _gdObject, out icons, out texts, out descriptions);
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			Control editor = sender as Control;
			UpdateErrors(editor);
		}

		private void UpdateErrors(Control control, PropertyNode currentNode = null)
		{
			if (currentNode != null)
			{
				// A node is passed only from BeginEdit; later calls from text changes reuse the
				// entry stored at that point.
				_currentEntry = currentNode.Entry;
			}

			// update error icons in text editor
#pragma warning disable 253
			if (APEnvironment.LanguageModelUtilities.PreCompileUtils is LanguageModelUtilities.IPreCompileUtilities5 && control != null && _currentEntry != null)
			{
				// Error glyphs are attached to the panel that hosts the editor. Checks run only
				// when the precompile utilities support the fifth interface, a control exists and
				// an entry is known.
				_errorProviderHelper.SetControl(control.Parent);
				_errorProviderHelper.UpdateErrors(_nProjectHandle, _gdObject, control, _currentEntry, CheckTypes.VariableName | CheckTypes.VariableType);
			}
#pragma warning restore 253
		}

		#endregion

	}
}

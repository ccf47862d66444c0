/*
 * Hosts an in-place cell editor for a tree table view: a panel holding an IntelliSense text box
 * plus a "..." button that opens the input assistant. BeginEdit reads the variable type and in/out
 * flag from the node, rebuilds the assistant categories and returns the panel. The panel and
 * button Tags point at the text editor, which is how the focus handler, the button handler and
 * AcceptEdit find it. Subclasses supply ProjectHandle and ObjectGuid, which drive every category
 * lookup.
 */
using PELTELOR.ElreVia.Core;
using System;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Base class for implementing <see cref="ITreeTableViewEditor"/> which provides an editing experience
	/// similar to that of the ElreVia IDE when editing properties which may optionally use an input assistant.
	/// To use, create a subclass and override the virtual properties below.
	/// </summary>
	public class InputAssistantTextBoxTreeTableViewEditorBase : InputAssistantCallbackHelper, ITreeTableViewEditor
	{
		/// <summary>
		/// Rebuilt on each BeginEdit; read later by the button click and the IntelliSense callback,
		/// so both see the categories of the cell being edited.
		/// </summary>
		protected IInputAssistantCategory[] _inputAssistentCategories;

		protected virtual Guid ObjectGuid { get; }

		protected virtual int ProjectHandle { get; }

		public InputAssistantTextBoxTreeTableViewEditorBase()
		{
			
		}

		/// <summary>
		/// For every variables category, clears the inherited _signatures and routes variable
		/// acceptance through OnCallCompatibleTypeInputAssistantCallback.
		/// </summary>
		private void InitCategoriesAndCallback(string stVariableType, bool bVarInOut)
		{
			var categories = APEnvironment.CreateCommonInputAssistantCategories();
			_inputAssistentCategories = categories.GetCategoriesForVariableMatchType(ProjectHandle, ObjectGuid, stVariableType, bVarInOut);

			foreach (IInputAssistantCategory category in _inputAssistentCategories)
			{
				if (category is IVariablesInputAssistantCategory)
				{
					IVariablesInputAssistantCategory variablesCategory = category as IVariablesInputAssistantCategory;
					_signatures = null;
					variablesCategory.CallbackVariable = new AcceptVariableEventHandler(OnCallCompatibleTypeInputAssistantCallback);
				}
			}
		}

		/// <summary>
		/// Forwards focus from the container panel to the text box inside it.
		/// </summary>
		private void OnPanelGotFocus(object sender, EventArgs e)
		{
			var editor = ((Control)sender).Tag as ISingleLineIECTextEditor;
			if (editor != null)
				editor.Control.Focus();
		}

		/// <summary>
		/// Returns without changes when no primary project is open. A non-null assistant result
		/// replaces the text, and focus goes back to the text box either way.
		/// </summary>
		private void OnButtonClick(object sender, EventArgs e)
		{
			var editor = ((Control)sender).Tag as ISingleLineIECTextEditor;
			if (editor == null)
				return;

			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;

			var inputAssistantService = APEnvironment.CreateInputAssistantService();
			System.Diagnostics.Debug.Assert(inputAssistantService != null);

			var result = inputAssistantService.Invoke(_inputAssistentCategories, null,  null,  null,  null, null, 
				ProjectHandle, ObjectGuid, (Control)sender);
			if (result != null)
				editor.Text = result;

			editor.Control.Focus();
		}

		/// <summary>
		/// The control passed in is the panel from BeginEdit, whose Tag is the text editor; any
		/// other control yields null.
		/// </summary>
		public virtual object AcceptEdit(TreeTableViewNode node, Control control)
		{
			var editor = control.Tag as ISingleLineIECTextEditor;
			if (editor != null)
				return editor.Text;
			return null;
		}

		public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("nodeDescription");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// Only an UpdateFrameParametersVariableNode updates the type filter; for other nodes
			// the type and in/out values from the previous edit stay in effect.
			var item = view.GetModelNode(node);
			if (item is UpdateFrameParametersVariableNode)
			{
				_stVariableType = ((UpdateFrameParametersVariableNode)item).VariableType;
				_bVarInOut = ((UpdateFrameParametersVariableNode)item).VarInOut;
			}

			InitCategoriesAndCallback(_stVariableType, _bVarInOut);

			string stValue = node.CellValues[nColumnIndex] as string;

			var panel = new Panel();
			panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContents);
			panel.GotFocus += new EventHandler(OnPanelGotFocus);

			var btn = new Button();
			btn.FlatStyle = FlatStyle.Standard;		//CR33542
			btn.Text = "...";
			// The button is 24 pixels wide and right-aligned, and the editor fills the rest: for a
			// 200-pixel-wide cell, the button sits at x=176 and the editor is 176 wide.
			btn.Size = new Size(24, panel.Bounds.Height);
			btn.Location = new Point(panel.Bounds.Width - btn.Size.Width, 0);
			btn.Font = view.Font;
			btn.Click += new EventHandler(OnButtonClick);

			///Now ready to use actual specialised input assistant for this.
			var payload = APEnvironment.CreateCommonInputAssistantCategories();
			// Fetches a second category set with the same arguments, used only by the IntelliSense
			// control.
			var modified = payload.GetCategoriesForVariableMatchType(ProjectHandle, ObjectGuid, _stVariableType, _bVarInOut);
			var editor = IntellisenseUtils.CreateIntellisenseControl(ProjectHandle, ObjectGuid, modified);
			editor.Bounds = new Rectangle(0, 0, panel.Bounds.Width - btn.Bounds.Width, panel.Bounds.Height);
			editor.Font = view.Font;
			editor.ForeColor = view.ForeColor;
			// A nonzero cImmediate means editing began with a keypress, so that character replaces
			// the old value; otherwise the stored string, or empty, is shown.
			editor.Text = (cImmediate == 0) ? ((stValue != null) ? stValue : String.Empty) : cImmediate.ToString();
			editor.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(EditorIntelliSenseItemsUsingCategoryCallback));

			// Selecting all lets typing overwrite the old value, while Select(1, 0) puts the caret
			// after the typed character.
			if (cImmediate == 0)
				editor.SelectAll();
			else
				editor.Select(1, 0);

			panel.Tag = editor;
			btn.Tag = editor;
			panel.Controls.Add(editor.Control);
			panel.Controls.Add(btn);

			return panel;
		}

		/// <summary>
		/// Returns false for every cell.
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Supplies the IntelliSense items for the given access path, filtered by the variable type and in/out mode.
		/// </summary>
		/// <param name="stAccessPath">The access path.</param>
		/// <param name="icons">The icons.</param>
		/// <param name="texts">The texts.</param>
		/// <param name="descriptions">The descriptions.</param>
		/// <param name="bIncludeKeywordsIfAppropriate">if set to <c>true</c> [b include keywords if appropriate].</param>
		internal void EditorIntelliSenseItemsUsingCategoryCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // Builds a fresh helper per call from the current categories, so suggestions follow
            // the type filter of the active edit.
            InputAssistantUtilitiesForTypeMatch tmp = new InputAssistantUtilitiesForTypeMatch(ProjectHandle, ObjectGuid, _inputAssistentCategories);
            tmp.GeneralIntellisenseCallbackHelperForSpecificCategory(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, new CallbackVariableMatchTypeData(_stVariableType, _bVarInOut));
        }
	}
}

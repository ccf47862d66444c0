/*
 * Dialog that edits the symbol configuration of one variable's type through an embedded
 * SymbolConfigEditor. The internal constructor gives the widget the parent variable node, builds a
 * SymbolConfigTypeEditorModel over the widget's tree view and the type tree model, initialises the
 * widget with that model and listens for model changes. Loading the form reloads and expands the
 * tree, and disposing it disposes the model. A hint label is shown while the changed POU node's
 * check state acts as a wildcard, and the widget is resized around that label.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_obj_symbolconfiguration.htm")]
    [AssociatedOnlineHelpTopicAttribute("ELREVIA.chm::/core_symbolconfigeditor_editor_home.htm")]
    public partial class SymbolConfigTypeEditor : Form
	{
		///<summary class="publicApi">Creates a new instance of the <see cref="SymbolConfigTypeEditor"/> class.</summary>
		public SymbolConfigTypeEditor()
		{
			InitializeComponent();
		}


		internal SymbolConfigTypeEditor(SymbolConfigVariableTreeTableNode parentVariableNode, SymbolConfigTypeTreeModel typeTreeModel, SymbolConfigEditor parentEditor)
		{
			InitializeComponent();

			_symbolConfigEditorWidget.ParentVariableNode = parentVariableNode;
			_typeEditorModel = new SymbolConfigTypeEditorModel(_symbolConfigEditorWidget, _symbolConfigEditorWidget.TreeTableView, parentVariableNode, typeTreeModel);
			_symbolConfigEditorWidget.Initialize(_typeEditorModel, typeTreeModel, parentEditor);
			_typeEditorModel.Changed += UpdateUnconfiguredTypeHintVisibility;
			this.Disposed += SymbolConfigTypeEditor_Disposed;

		}

		void UpdateUnconfiguredTypeHintVisibility(object sender, TreeTableModelEventArgs e)
		{
			// The POU node is taken from the event's parent, or else from its child. A change that
			// involves no POU node leaves the hint as it is.
			SymbolConfigPouTreeTableNode pou = e.Parent as SymbolConfigPouTreeTableNode ?? e.Child as SymbolConfigPouTreeTableNode;
			if (pou != null)
			{
				_unconfiguredNodeExplanationLabel.Visible = pou.CheckStateAsWildCard;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_symbolConfigEditorWidget.Reload();
			_symbolConfigEditorWidget.ExpandAll();
		}

		void  SymbolConfigTypeEditor_Disposed(object sender, EventArgs e)
		{
			_typeEditorModel.Dispose();
		}


		readonly SymbolConfigTypeEditorModel _typeEditorModel;

		internal void SaveResultToTypeTreeModel()
		{
			_typeEditorModel.SaveResultToTypeTreeModel();
		}

		private void _unconfiguredNodeExplanationLabel_VisibleChanged(object sender, EventArgs e)
		{
			int nBottomEditedWidget;
			if (_unconfiguredNodeExplanationLabel.Visible)
				nBottomEditedWidget = _unconfiguredNodeExplanationLabel.Top - 3;
			else
				nBottomEditedWidget = _unconfiguredNodeExplanationLabel.Bottom;

			// Example: a shown label with Top 200 gives a target of 197, so a widget whose Bottom
			// is 220 shrinks its Height by 23.
			int nDelta = nBottomEditedWidget - _symbolConfigEditorWidget.Bottom;
			_symbolConfigEditorWidget.Height += nDelta;
		}

	}
}

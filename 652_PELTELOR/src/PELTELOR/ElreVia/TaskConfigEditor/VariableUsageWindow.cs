/*
 * Hosts the usage table in a user control: it creates the model, binds it to the view and passes
 * it a compile context. The context comes from the editor's application, on SetEditor and again
 * after each compile of that same application. Selection changes enable or disable the
 * cross-reference and copy buttons. Right-click, Ctrl+C and the toolbar buttons all forward to the
 * model.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	public partial class VariableUsageWindow : UserControl
	{
		VariableUsageModel _model;
		TaskConfigEditor _editor;
		Core.LanguageModel.ICompileContext _comcon;

		public VariableUsageWindow()
		{
			InitializeComponent();

			_model = new VariableUsageModel(_ttv);
			_ttv.Model = _model;

			// Both buttons stay disabled until a selection enables them.
			_buttonShowCrossReferences.Enabled = false;
			_buttonCopy.Enabled = false;
		}

		/// <summary>
		/// Must run before OnAfterCompile, which reads the application GUID from _editor.
		/// </summary>
		public void SetEditor(TaskConfigEditor editor)
		{
			_editor = editor;
			_comcon = APEnvironment.LanguageModelMgr.GetCompileContext(_editor.ApplicationGuid);
			_model.SetCompileContext(_comcon, _incompleteLabel);
		}

		public void OnAfterCompile(Core.LanguageModel.CompileEventArgs e)
		{
			// Compiles of other applications, or with an empty GUID, are ignored.
			if (e.ApplicationGuid == Guid.Empty || e.ApplicationGuid != this._editor.ApplicationGuid)
				return;

			_comcon = APEnvironment.LanguageModelMgr.GetCompileContext(e.ApplicationGuid);
			_model.SetCompileContext(_comcon, _incompleteLabel);
		}

		private void OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			_model.SortByColumn(e.Column);
		}

		void OnSelectionChanged(object sender, EventArgs e)
		{
			VariableUsageModel m = _ttv.Model as VariableUsageModel;
			if (m != null)
			{
				_buttonShowCrossReferences.Enabled= m.GetSelectedNode() != null;
				_buttonCopy.Enabled = m.GetSelectedNodes().Any();
			}
		}

		void OnTreeTableViewKeyDown(object sender, KeyEventArgs e)
		{
			// Only Ctrl alone with C triggers a copy; other modifier combinations such as
			// Ctrl+Shift+C do not.
			if(sender == _ttv 
				&& Keys.Control == e.Modifiers 
				&& Keys.C == e.KeyCode)
				PerformCopy();
		}

		/// <summary>
		/// Keeps DoContextMenu from being entered again by a nested mouse-up while it runs; the
		/// finally block clears it even if the menu throws.
		/// </summary>
		bool _bInOnMouseUp;
		void OnMouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.Button != System.Windows.Forms.MouseButtons.Right)
					return;
				if (_bInOnMouseUp)
					return;
				_bInOnMouseUp = true;
				this._model.DoContextMenu(new System.Drawing.Point(e.X, e.Y));
			}
			finally
			{
				_bInOnMouseUp = false;
			}
		}

		private void _buttonShowCrossReferences_Click(object sender, EventArgs e)
		{
			var m = _ttv.Model as VariableUsageModel;
			if (m != null)
			{
				var ttvn = m.GetSelectedNode();
				if (ttvn != null)
					m.BrowseCrossReferences((string)ttvn.GetValue(0));
			}
		}

		private void _buttonCopy_Click(object sender, EventArgs e)
		{
			PerformCopy();
		}

		void PerformCopy()
		{
			var m = _ttv.Model as VariableUsageModel;
			if (m != null)
				m.CopySelectedNodesIntoClipboard();
		}
	}
}

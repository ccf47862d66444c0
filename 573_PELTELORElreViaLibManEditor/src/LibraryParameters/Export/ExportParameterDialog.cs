/*
 * Form that shows the library parameter tree with an export checkbox column, plus OK and Cancel
 * buttons. The internal constructor creates the column width adjuster and then hands the root
 * nodes to a LibraryParameterExportController. That controller builds the export model and calls
 * SetTableModel on this form while the constructor is still running. The adjuster must therefore
 * be assigned before Initialize is called, because SetTableModel uses it. The controller can also
 * switch the OK button on and off through SetEnabled.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export
{
	/// <summary>
	/// Dialog for selecting the library parameter lists to export.
	/// </summary>
	[AssociatedOnlineHelpTopic("fenvavel_cmd_library_parameters.htm")]
	public class ExportParameterDialog : Form, ILibraryParameterExportModelListener
	{
		#region Fields

		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.ComponentModel.IContainer components;
		private readonly ILibraryParameterExportViewListener _viewListener;
		private readonly ColumnWidthAdjuster _columnWidthAdjuster;
		private CtrlASupportingTreeTableView _ttvLibraryParameters;

		#endregion

		#region construction and destruction

		// needed by Framework
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ExportParameterDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the controls exist before the adjuster and
		/// the controller use them.
		/// </summary>
		internal ExportParameterDialog(IEnumerable<AbstractTreeTableNode> rootNodes) : this()
		{
			// One width entry for each of the two columns that the export model defines.
			_columnWidthAdjuster = new ColumnWidthAdjuster(_ttvLibraryParameters, new[] { 80, 15 });

			_viewListener = new LibraryParameterExportController(this);
			_viewListener.Initialize(rootNodes);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if ((components != null))
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region own members

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportParameterDialog));
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._ttvLibraryParameters = new PELTELOR.ElreVia.LibManEditor.LibraryParameters.CtrlASupportingTreeTableView();
			this.SuspendLayout();
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _ttvLibraryParameters
			// 
			this._ttvLibraryParameters.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvLibraryParameters, "_ttvLibraryParameters");
			this._ttvLibraryParameters.AutoRestoreSelection = false;
			this._ttvLibraryParameters.BackColor = System.Drawing.SystemColors.Window;
			this._ttvLibraryParameters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvLibraryParameters.DoNotShrinkColumnsAutomatically = false;
			this._ttvLibraryParameters.ForceFocusOnClick = false;
			this._ttvLibraryParameters.GridLines = true;
			this._ttvLibraryParameters.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvLibraryParameters.HideSelection = false;
			this._ttvLibraryParameters.ImmediateEdit = false;
			this._ttvLibraryParameters.Indent = 20;
			this._ttvLibraryParameters.KeepColumnWidthsAdjusted = false;
			this._ttvLibraryParameters.Model = null;
			this._ttvLibraryParameters.MultiSelect = true;
			this._ttvLibraryParameters.Name = "_ttvLibraryParameters";
			this._ttvLibraryParameters.NoSearchStrings = false;
			this._ttvLibraryParameters.OnlyWhenFocused = false;
			this._ttvLibraryParameters.OpenEditOnDblClk = false;
			this._ttvLibraryParameters.ReadOnly = false;
			this._ttvLibraryParameters.Scrollable = true;
			this._ttvLibraryParameters.ShowLines = true;
			this._ttvLibraryParameters.ShowPlusMinus = true;
			this._ttvLibraryParameters.ShowRootLines = true;
			this._ttvLibraryParameters.ToggleOnDblClk = false;
			// 
			// ExportParameterDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._ttvLibraryParameters);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportParameterDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}

		#endregion

		#region ILibraryParameterExportModelListener Members

		/// <summary>
		/// Only the OK position is acted on; any other position is ignored.
		/// </summary>
		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
		{
			if (eEditorPosition == EEditorPosition.Ok)
			{
				_okButton.Enabled = bEnable;
			}
		}

		/// <summary>
		/// Reached from the controller's Initialize during construction; the model is assigned
		/// first, then the column widths are set and every node is expanded.
		/// </summary>
		public void SetTableModel(LibraryParameterExportTreeTableModel tableModel)
		{
			_ttvLibraryParameters.Model = tableModel;
			_columnWidthAdjuster.SetColumnsWidths();
			_ttvLibraryParameters.ExpandAll();
		}

		#endregion
	}
}

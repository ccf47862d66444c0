/*
 * Form that lists import issues as a tree of files and their issues, with a summary line chosen
 * from the severest severity. The internal constructor fills a new summary model, assigns it to
 * the view and expands every node. Column widths are applied only when the caller invokes
 * AdjustColumnWidths.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Import
{
	public class ImportSummaryDialog : Form
	{
		public ImportSummaryDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Error selects the errors text and Information the uncritical-issues text; any other
		/// severity leaves the label empty.
		/// </summary>
		internal ImportSummaryDialog(IEnumerable<ImportIssue> issues, Severity eSeverestSeverity) : this()
		{
			_columnWidthAdjuster = new ColumnWidthAdjuster(_ttvLibrarySummary, new[] { 95 });

			ImportSummaryTreeTableModel model = new ImportSummaryTreeTableModel();
			model.Fill(issues);

			_ttvLibrarySummary.Model = model;
			_ttvLibrarySummary.ExpandAll();

			switch (eSeverestSeverity)
			{
				case Severity.Error:
					_summaryLabel.Text = Strings.ImportSummaryErrors;
					break;

				case Severity.Information:
					_summaryLabel.Text = Strings.ImportSummaryUncriticalIssues;
					break;

				default:
					_summaryLabel.Text = string.Empty;
					break;
			}
		}

		internal void AdjustColumnWidths()
		{
			_columnWidthAdjuster.SetColumnsWidths();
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


		private System.Windows.Forms.Button _cancelButton;
		private System.ComponentModel.IContainer components;
		private Label _summaryLabel;
		private CtrlASupportingTreeTableView _ttvLibrarySummary;
		private readonly ColumnWidthAdjuster _columnWidthAdjuster;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportSummaryDialog));
			this._cancelButton = new System.Windows.Forms.Button();
			this._ttvLibrarySummary = new PELTELOR.ElreVia.LibManEditor.LibraryParameters.CtrlASupportingTreeTableView();
			this._summaryLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _ttvLibraryParameters
			// 
			this._ttvLibrarySummary.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvLibrarySummary, "_ttvLibraryParameters");
			this._ttvLibrarySummary.AutoRestoreSelection = false;
			this._ttvLibrarySummary.BackColor = System.Drawing.SystemColors.Window;
			this._ttvLibrarySummary.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvLibrarySummary.DoNotShrinkColumnsAutomatically = false;
			this._ttvLibrarySummary.ForceFocusOnClick = false;
			this._ttvLibrarySummary.GridLines = true;
			this._ttvLibrarySummary.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvLibrarySummary.HideSelection = false;
			this._ttvLibrarySummary.ImmediateEdit = false;
			this._ttvLibrarySummary.Indent = 20;
			this._ttvLibrarySummary.KeepColumnWidthsAdjusted = false;
			this._ttvLibrarySummary.Model = null;
			this._ttvLibrarySummary.MultiSelect = true;
			this._ttvLibrarySummary.Name = "_ttvLibraryParameters";
			this._ttvLibrarySummary.NoSearchStrings = false;
			this._ttvLibrarySummary.OnlyWhenFocused = false;
			this._ttvLibrarySummary.OpenEditOnDblClk = false;
			this._ttvLibrarySummary.ReadOnly = false;
			this._ttvLibrarySummary.Scrollable = true;
			this._ttvLibrarySummary.ShowLines = true;
			this._ttvLibrarySummary.ShowPlusMinus = true;
			this._ttvLibrarySummary.ShowRootLines = true;
			this._ttvLibrarySummary.ToggleOnDblClk = false;
			// 
			// _summaryLabel
			// 
			resources.ApplyResources(this._summaryLabel, "_summaryLabel");
			this._summaryLabel.Name = "_summaryLabel";
			// 
			// ImportSummaryDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._summaryLabel);
			this.Controls.Add(this._ttvLibrarySummary);
			this.Controls.Add(this._cancelButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportSummaryDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}

	}
}

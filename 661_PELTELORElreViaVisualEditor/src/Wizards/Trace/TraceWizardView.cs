/*
 * Modal dialog for the trace wizard that hands its logic to a TraceWizardController. The
 * controller is created with this view as its listener and initialised with the current control
 * variables. The view exposes SetTableModel and SetOkEnabled to the controller. When OK is
 * clicked, the controller's Ok fills the generation info, which the command reads after the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messaging;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_configure_trace.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_trace_wizard.htm")]
	public sealed class TraceWizardView : System.Windows.Forms.Form, ITraceWizardModelListener
	{
		#region ctor
		internal TraceWizardView(TraceControlVariables traceControlVariables)
		{
			InitializeComponent();
			
			// The controller is created after InitializeComponent, so the table and buttons
			// already exist if Initialize calls back into the view.
			_traceWizardViewListener = new TraceWizardController(this);
			_traceWizardViewListener.Initialize(traceControlVariables);
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Dispose

		#region InitializeComponent
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceWizardView));
			_tblVariables = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			_btnCancel = new System.Windows.Forms.Button();
			_btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _tblVariables
			// 
			resources.ApplyResources(this._tblVariables, "_tblVariables");
			this._tblVariables.BackColor = System.Drawing.SystemColors.Window;
			this._tblVariables.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._tblVariables.DoNotShrinkColumnsAutomatically = false;
			this._tblVariables.ForceFocusOnClick = false;
			this._tblVariables.GridLines = false;
			this._tblVariables.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._tblVariables.HideSelection = false;
			this._tblVariables.ImmediateEdit = false;
			this._tblVariables.Indent = 20;
			this._tblVariables.KeepColumnWidthsAdjusted = true;
			this._tblVariables.Model = null;
			this._tblVariables.MultiSelect = true;
			this._tblVariables.Name = "_tblVariables";
			this._tblVariables.OpenEditOnDblClk = true;
			this._tblVariables.ReadOnly = false;
			this._tblVariables.Scrollable = true;
			this._tblVariables.ShowLines = false;
			this._tblVariables.ShowPlusMinus = true;
			this._tblVariables.ShowRootLines = true;
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			// 
			// _btnOk
			// 
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.Name = "_btnOk";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// TraceWizardView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._tblVariables);
			this.Name = "TraceWizardView";
			this.ResumeLayout(false);
		}
		#endregion InitializeComponent
		
		#region framework events
		private void _btnOk_Click(object sender, EventArgs e)
		{
			// Ok fills _generationInfo through its out parameter before the form closes. The
			// button's DialogResult of OK is what ShowDialog returns.
			_traceWizardViewListener.Ok(out _generationInfo);
			this.Close();
		}
		#endregion framework events
		
		#region ITraceWizardModelListener Members
		public void SetTableModel(TraceWizardTreeTableModel tableModel)
		{
			_tblVariables.Model = (ITreeTableModel)tableModel;
			// Swaps in the new model and expands every node so all variables are shown.
			_tblVariables.ExpandAll();
		}
		
		public void SetOkEnabled(bool bEnabled)
		{
			_btnOk.Enabled = bEnabled;
		}
		
		internal ICollection<TraceControlVariableGenerationInfo> GenerationInfo
		{
			get
			{
				return _generationInfo;
			}
		}
		#endregion ITraceWizardModelListener Members
		
		#region member vars
		private IContainer components;
		private Button _btnCancel;
		private Button _btnOk;
		private TreeTableView _tblVariables;
		
		private readonly ITraceWizardViewListener _traceWizardViewListener;
		/// <summary>
		/// Stays null until OK is clicked; the command reads it through GenerationInfo.
		/// </summary>
		private ICollection<TraceControlVariableGenerationInfo> _generationInfo;
		#endregion member vars
	}
}

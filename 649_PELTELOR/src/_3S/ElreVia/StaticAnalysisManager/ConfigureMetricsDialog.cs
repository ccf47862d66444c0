/*
 * Shows the metrics list from the static analysis manager in an editable tree table and writes the
 * edited values back to the application options. The constructor has to run InitializeComponent
 * before it creates the model, because the model is bound to the tree table that call builds.
 * SaveSettings serializes the application option tree before and after the model saves. Only when
 * the two byte arrays differ does it copy the new tree into the primary project's workspace
 * object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.StaticAnalysisManager
{
	[AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/core_staticanalysis_metrics.htm")]
	public class ConfigureMetricsDialog : System.Windows.Forms.Form
	{
		private MetricsConfigModel				_metricsModel;
		private List<IStandardMetric>			_alMetrics;
		private System.ComponentModel.IContainer	components;
		private System.Windows.Forms.Button 		_cancelButton;
		private System.Windows.Forms.Button 		_okButton;
		private TreeTableView 					_ttvMetrics;
		
		private static readonly Guid GUID_WORKSPACEOBJECT = new Guid(0x6470a90f, 0xb7cb, 0x43ac, 0x9a, 0xe5, 0x94, 0xb2, 0x33, 0x8b, 0x45, 0x73);

		public ConfigureMetricsDialog()
		{
			InitializeComponent();
			
			// The model gets the view and the view then takes the model, so each side refers to
			// the other before any rows are filled.
			_metricsModel = new MetricsConfigModel(_ttvMetrics);
			_ttvMetrics.Model = _metricsModel;
			
			_alMetrics = Common.SAM.Metrics;
			_metricsModel.Refill(_alMetrics);
		}
		
		public void SaveSettings()
		{
			try
			{
				// Check for changed settings
				MemoryStream opttree_before = new System.IO.MemoryStream();
				APEnvironment.OptionStorage.Save(OptionRoot.APPLICATION, opttree_before);
				opttree_before.Close();
				byte[] opttreebytes_before = opttree_before.GetBuffer();
								
				// Writes the edited metric values into the option storage under the metrics key;
				// the snapshots taken before and after this call are how a change is detected.
				_metricsModel.Save(OptionsHelper.MetricsKey);
				
				// Check whether settings have changed
				MemoryStream opttree_after = new System.IO.MemoryStream();
				APEnvironment.OptionStorage.Save(OptionRoot.APPLICATION, opttree_after);
				opttree_after.Close();
				byte[] opttreebytes_after = opttree_after.GetBuffer();
				// Nothing changed -> return
				if (ArrayHelper.Equals(opttreebytes_before, opttreebytes_after))
					return;
				
				// Save settings in workspace
				int nCurProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				// Fetches the workspace object with the fixed type GUID in a modifiable form;
				// SetObject below commits the new option data.
				IMetaObject wskp = APEnvironment.ObjectMgr.GetObjectToModify(nCurProjectHandle, ConfigureMetricsDialog.GUID_WORKSPACEOBJECT);
				((IWorkspaceObject)wskp.Object).OptionData = opttree_after.ToArray();
				APEnvironment.ObjectMgr.SetObject(wskp, true, this);
			}
			catch (Exception err)
			{
				// Any exception while snapshotting, saving or committing options is reported
				// through the message service under the static analysis key and is not rethrown.
				APEnvironment.MessageService.Error(err.Message, Common.STATIC_ANALYSIS_MESSAGE_KEY);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		#region Windows' code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ConfigureMetricsDialog));
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._ttvMetrics = new TreeTableView();
			this.SuspendLayout();
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			// 
			// _ttvMetrics
			// 
			resources.ApplyResources(this._ttvMetrics, "_ttvMetrics");
			this._ttvMetrics.BackColor = System.Drawing.SystemColors.Window;
			this._ttvMetrics.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvMetrics.DoNotShrinkColumnsAutomatically = false;
			this._ttvMetrics.ForceFocusOnClick = true;
			this._ttvMetrics.GridLines = true;
			this._ttvMetrics.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvMetrics.HideSelection = false;
			this._ttvMetrics.ImmediateEdit = true;
			this._ttvMetrics.Indent = 20;
			this._ttvMetrics.KeepColumnWidthsAdjusted = false;
			this._ttvMetrics.Model = null;
			this._ttvMetrics.MultiSelect = false;
			this._ttvMetrics.Name = "_ttvMetrics";
			this._ttvMetrics.OpenEditOnDblClk = true;
			this._ttvMetrics.ReadOnly = false;
			this._ttvMetrics.Scrollable = true;
			this._ttvMetrics.ShowLines = true;
			this._ttvMetrics.ShowPlusMinus = true;
			this._ttvMetrics.ShowRootLines = false;
			this._ttvMetrics.ToggleOnDblClk = false;
			// 
			// ConfigureMetricsDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._ttvMetrics);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigureMetricsDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion
	}
}

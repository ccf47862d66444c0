/*
 * Fallback editor for gateway settings: a user control that shows a two-column parameter table
 * backed by a DefaultEditorModel. The owner must call Initialize with the driver and an info label
 * before it assigns Params, because the Params setter reads the driver's parameter descriptions
 * and writes to that label. Assigning Params refills the model from the driver's descriptions.
 * Reading Params returns the same parameter object that the table edits in place. For the driver
 * whose DriverGuid equals GatewayForm.GUID_DRIVER_TCP, selecting a single row named Port,
 * IP-Address or Configuration-Port shows a matching help text in the info label.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	// PTS: 1140556
	public class DefaultConfigEditor : UserControl, IGatewayConfigEditor
	{
		public DefaultConfigEditor()
		{
			InitializeComponent();

			// InitializeComponent leaves the table's Model null, so the table is bound here to an
			// empty model that the Params setter fills later through Refill.
			_editorModel = new DefaultEditorModel();
			_parameterTableView.Model = _editorModel;

			this._parameterTableView.SelectionChanged += new EventHandler(_parameterTableView_SelectionChanged);
		}

		private TableColumnHeader _paramColumnHeader;
		private TableColumnHeader _valueColumnHeader;
		private System.ComponentModel.IContainer components;
		private Label _lbInfoText;
		private DefaultEditorModel _editorModel;
		private TreeTableView _parameterTableView;

		// PTS: 1140556
		private IGatewayDriver _gwDriver;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultConfigEditor));
			this._paramColumnHeader = new PELTELOR.ElreVia.Controls.Controls.TableColumnHeader(this.components);
			this._valueColumnHeader = new PELTELOR.ElreVia.Controls.Controls.TableColumnHeader(this.components);
			this._parameterTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.SuspendLayout();
			// 
			// _paramColumnHeader
			// 
			this._paramColumnHeader.Editor = null;
			this._paramColumnHeader.NoEdit = true;
			this._paramColumnHeader.Renderer = null;
			this._paramColumnHeader.Sorter = null;
			this._paramColumnHeader.Text = "Parameter";
			this._paramColumnHeader.Value = null;
			// 
			// _valueColumnHeader
			// 
			this._valueColumnHeader.Editor = null;
			this._valueColumnHeader.Renderer = null;
			this._valueColumnHeader.Sorter = null;
			this._valueColumnHeader.Text = "Value";
			this._valueColumnHeader.Value = null;
			// 
			// _parameterTableView
			// 
			resources.ApplyResources(this._parameterTableView, "_parameterTableView");
			this._parameterTableView.BackColor = System.Drawing.SystemColors.Window;
			this._parameterTableView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._parameterTableView.DoNotShrinkColumnsAutomatically = false;
			this._parameterTableView.GridLines = false;
			this._parameterTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._parameterTableView.HideSelection = true;
			this._parameterTableView.ImmediateEdit = false;
			this._parameterTableView.Indent = 20;
			this._parameterTableView.KeepColumnWidthsAdjusted = true;
			this._parameterTableView.Model = null;
			this._parameterTableView.MultiSelect = true;
			this._parameterTableView.Name = "_parameterTableView";
			this._parameterTableView.OpenEditOnDblClk = true;
			this._parameterTableView.ReadOnly = false;
			this._parameterTableView.Scrollable = true;
			this._parameterTableView.ShowLines = false;
			this._parameterTableView.ShowPlusMinus = false;
			this._parameterTableView.ShowRootLines = false;
			// 
			// DefaultConfigEditor
			// 
			this.Controls.Add(this._parameterTableView);
			resources.ApplyResources(this, "$this");
			this.Name = "DefaultConfigEditor";
			this.ResumeLayout(false);
		}

		#endregion

		public void Initialize(IGatewayDriver gwDriver, Label lbInfoText)
		{
			if (gwDriver == null)
				throw new System.ArgumentNullException("gwDriver");

			_gwDriver = gwDriver;
			_lbInfoText = lbInfoText;
			_lbInfoText.Text = Strings.Info_GWDriver_NoInfo;
		}

		private void _parameterTableView_SelectionChanged(object sender, EventArgs e)
		{
			// PTS: 1139643
			if (_gwDriver != null && _gwDriver.DriverGuid == GatewayForm.GUID_DRIVER_TCP)
			{
				// Only a single selected row updates the label; other names, multi-selection or an
				// empty selection leave the label text as it was.
				if (this._parameterTableView.SelectedNodes.Count == 1)
				{
					string stName = this._parameterTableView.SelectedNodes[0].CellValues[0] as string;
					if (stName != null)
					{
						switch (stName)
						{
							case "Port":
								_lbInfoText.Text = string.Format(Strings.Info_GWDriver_TCP_Port, "Port");
								break;
							case "IP-Address":
								_lbInfoText.Text = string.Format(Strings.Info_GWDriver_TCP_IpAddress, "IP-Address", "localhost");
								break;
							case "Configuration-Port":
								_lbInfoText.Text = string.Format(Strings.Info_GWDriver_TCP_ConfigurationPort, "Configuration-Port",
									Strings.Command_ConnectGateway_Name);
								break;
						}
					}
				}
			}
		}

		public IGatewayParams Params
		{
			get { return _editorModel.GetGatewayParams(); }

			set
			{
				IGatewayParams gwParams = value;
				IGatewayParamDescription[] gwParamDescs = this._gwDriver.GetParameterDescriptions();

				// PTS: 1139643
				if (_gwDriver != null && _gwDriver.DriverGuid == GatewayForm.GUID_DRIVER_TCP)
				{
					_lbInfoText.Text = string.Format(Strings.Info_GWDriver_TCP_IpAddress, "IP-Address", "localhost");
				}

				// Refill keeps gwParams by reference, so values typed into the table go straight
				// into the object the caller assigned.
				_editorModel.Refill(this._gwDriver.GetParameterDescriptions(), gwParams);
			}
		}

		public Control Control
		{
			get { return this; }
		}
	}
}

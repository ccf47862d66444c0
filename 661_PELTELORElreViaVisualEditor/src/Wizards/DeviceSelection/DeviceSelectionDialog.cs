/*
 * Modal dialog that hosts a device catalogue control for picking one device, with OK enabled only
 * while a device is selected. The constructor creates the catalogue, preselects the given id if
 * there is one, and docks the control into the panel. If no catalogue can be created, the panel
 * stays empty and both selection properties return null.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.DeviceSelection
{
	public class DeviceSelectionDialog : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel _panel;
		private System.Windows.Forms.Button _btOK;
		private System.Windows.Forms.Button _btCancel;
		private IDeviceCatalogue5 _catalogue;

		public DeviceSelectionDialog(IDeviceIdentification DeviceIdSel)
		{
			InitializeComponent();
			_catalogue = APEnvironment.CreateFirstDeviceCatalogue();
			if(_catalogue != null)
			{
				_catalogue.Control.Dock = DockStyle.Fill;
				// The catalogue has no filter and no context, and multiple selection is turned
				// off.
				_catalogue.Filter = null;
				_catalogue.MultiSelect = false;
				_catalogue.Context = null;
				if(DeviceIdSel != null)
				{
					_catalogue.SelectedDeviceIds = new IDeviceIdentification[] { DeviceIdSel };
					// With a preselected id, OK starts enabled; otherwise it waits for
					// OnDeviceSelectionChanged.
					_btOK.Enabled = true;
				}
				else
				{
					_btOK.Enabled = false;
				}
				_catalogue.SelectionChanged += new EventHandler(OnDeviceSelectionChanged);
				_panel.Controls.Add(_catalogue.Control);
			}
		}
		
		public IDeviceIdentification SelectedDeviceId
		{
			get
			{
				// Returns the first selected id. It returns null when there is no catalogue or the
				// id array is null.
				if(_catalogue != null && _catalogue.SelectedDeviceIds != null)
					return _catalogue.SelectedDeviceIds[0];
				return null;
			}
		}
		
		public IDeviceDescription SelectedDevice
		{
			get
			{
				return _catalogue != null ? _catalogue.SelectedDevice : null;
			}
		}

		public void OnDeviceSelectionChanged(object sender, EventArgs e)
		{
			// OK tracks SelectedDevice, not SelectedDeviceIds, so the two properties are read from
			// different catalogue members.
			_btOK.Enabled = _catalogue.SelectedDevice != null;
		}

		/// <summary>
		/// Only the designer container is disposed here; the catalogue control sits inside _panel
		/// as a child control.
		/// </summary>
		protected override void Dispose( bool disposing )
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
		
		/// <summary>
		/// Layout and texts come from the form's resources. OK and Cancel set the dialog result and
		/// act as the accept and cancel buttons.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceSelectionDialog));
			this._panel = new System.Windows.Forms.Panel();
			this._btOK = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _panel
			// 
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Name = "_panel";
			// 
			// _btOK
			// 
			resources.ApplyResources(this._btOK, "_btOK");
			this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOK.Name = "_btOK";
			this._btOK.UseVisualStyleBackColor = true;
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			// 
			// DeviceSelectionDialog
			// 
			this.AcceptButton = this._btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.Controls.Add(this._panel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceSelectionDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
			
	}
}

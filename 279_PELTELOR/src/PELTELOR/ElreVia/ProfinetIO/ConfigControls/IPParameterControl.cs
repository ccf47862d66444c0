/*
 * Edits the IPv4 address, subnet mask and default gateway of an IdentificationModel through three
 * IPAddressControl fields, and shows validation messages next to them. Init must run first: it
 * stores the model and hooks the field-change handlers that write edits back. DisplayModelValues
 * copies the model into the fields while updateGui is set, so those handlers do not write the same
 * bytes back. ApplyValidation and TrySelect both turn a ValidationPos into one of the three fields
 * through GetControl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
	public class IPParameterControl : UserControl
	{
		private IdentificationModel identModel = null;
		private bool _IsOnline;
		/// <summary>
		/// True only inside DisplayModelValues, so the FieldChangedEvent handlers skip writing to
		/// the model while the fields are filled from it.
		/// </summary>
		private bool updateGui;

		private IContainer components;
		private IPAddressControl _ipAdrCtrlGateway;
		private Label labelGateway;
		private IPAddressControl _ipAdrCtrlSubnetMask;
		private Label labelSubnetMask;
		private Label labelIPAddress;
		private IPAddressControl _ipAdrCtrlAddress;
		private ErrorProvider errorProvider1;

		public IPParameterControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each call subscribes another set of field handlers, and DisplayModelValues dereferences
		/// the model stored here.
		/// </summary>
		internal void Init(IdentificationModel identModel)
		{
			this.identModel = identModel;
			InitEvents();
		}

		public bool IsOnline
		{
			get { return _IsOnline; }
			set { _IsOnline = value; }
		}

		internal void DisplayModelValues()
		{
			updateGui = true;
			_ipAdrCtrlAddress.AddressBytes = identModel.IPAddress;
			_ipAdrCtrlSubnetMask.AddressBytes = identModel.SubnetMask;
			_ipAdrCtrlGateway.AddressBytes = identModel.DefaultGateway;
			updateGui = false;
		}


		private void InitEvents()
		{
			_ipAdrCtrlAddress.FieldChangedEvent += (a, b) => { if (!updateGui) identModel.IPAddress = _ipAdrCtrlAddress.AddressBytes; };
			_ipAdrCtrlSubnetMask.FieldChangedEvent += (a, b) => { if (!updateGui) identModel.SubnetMask = _ipAdrCtrlSubnetMask.AddressBytes; };
			_ipAdrCtrlGateway.FieldChangedEvent += (a, b) => { if (!updateGui) identModel.DefaultGateway = _ipAdrCtrlGateway.AddressBytes; };
		}


		internal void ApplyValidation(List<ValidationResult> results)
		{
			List<Control> validatedControls = new List<Control>();

			// first for all controls directly mentioned in validation result
			foreach (ValidationResult result in results)
			{
				// Results whose position has no field here come back null from GetControl and are
				// ignored.
				Control validatedControl = GetControl(result.position);
				if (validatedControl != null)
				{
					validatedControls.Add(validatedControl);
					if (errorProvider1.GetError(validatedControl) != result.message)
					{
						// only assign if control is new
						errorProvider1.SetError(validatedControl, result.message);
					}
				}
			}

			// also for all controls not mentioned in validation result
			foreach (Control control in new Control[] { this._ipAdrCtrlAddress, this._ipAdrCtrlSubnetMask, this._ipAdrCtrlGateway })
			{
				if (!validatedControls.Contains(control))
				{
					// An empty string clears the ErrorProvider icon, so a message from an earlier
					// validation run disappears once its position is no longer reported.
					errorProvider1.SetError(control, string.Empty);
				}
			}
		}

		internal bool TrySelect(long lPosition, int nLength)
		{
			// The position arrives as a long and is cast to the enum; any value other than the
			// three mapped ones gives null, and the method returns false.
			ValidationPos vPos = (ValidationPos)lPosition;

			Control control = GetControl(vPos);
			if (control != null)
			{
				control.Focus();
				return true;
			}
			return false;
		}

		/// <summary>
		/// DefaultRouterAddress maps to the gateway field; every other position returns null.
		/// </summary>
		internal Control GetControl(ValidationPos position)
		{
			switch (position)
			{
				case ValidationPos.IPAddress:
					return this._ipAdrCtrlAddress;
				case ValidationPos.SubnetMask:
					return this._ipAdrCtrlSubnetMask;
				case ValidationPos.DefaultRouterAddress:
					return this._ipAdrCtrlGateway;
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(IPParameterControl));
			this._ipAdrCtrlGateway = new IPAddressControl();
			this.labelGateway = new Label();
			this._ipAdrCtrlSubnetMask = new IPAddressControl();
			this.labelSubnetMask = new Label();
			this.labelIPAddress = new Label();
			this._ipAdrCtrlAddress = new IPAddressControl();
			this.errorProvider1 = new ErrorProvider(this.components);
			((ISupportInitialize)this.errorProvider1).BeginInit();
			this.SuspendLayout();
			// 
			// _ipAdrCtrlGateway
			// 
			this._ipAdrCtrlGateway.AddressBytes = new byte[4];
			this._ipAdrCtrlGateway.BackColor = SystemColors.Window;
			resources.ApplyResources(this._ipAdrCtrlGateway, "_ipAdrCtrlGateway");
			this._ipAdrCtrlGateway.Name = "_ipAdrCtrlGateway";
			this._ipAdrCtrlGateway.ReadOnly = false;
			// 
			// labelGateway
			// 
			resources.ApplyResources(this.labelGateway, "labelGateway");
			this.labelGateway.Name = "labelGateway";
			// 
			// _ipAdrCtrlSubnetMask
			// 
			this._ipAdrCtrlSubnetMask.AddressBytes = new byte[4];
			this._ipAdrCtrlSubnetMask.BackColor = SystemColors.Window;
			resources.ApplyResources(this._ipAdrCtrlSubnetMask, "_ipAdrCtrlSubnetMask");
			this._ipAdrCtrlSubnetMask.Name = "_ipAdrCtrlSubnetMask";
			this._ipAdrCtrlSubnetMask.ReadOnly = false;
			// 
			// labelSubnetMask
			// 
			resources.ApplyResources(this.labelSubnetMask, "labelSubnetMask");
			this.labelSubnetMask.Name = "labelSubnetMask";
			// 
			// labelIPAddress
			// 
			resources.ApplyResources(this.labelIPAddress, "labelIPAddress");
			this.labelIPAddress.Name = "labelIPAddress";
			// 
			// _ipAdrCtrlAddress
			// 
			this._ipAdrCtrlAddress.AddressBytes = new byte[4];
			this._ipAdrCtrlAddress.BackColor = SystemColors.Window;
			resources.ApplyResources(this._ipAdrCtrlAddress, "_ipAdrCtrlAddress");
			this._ipAdrCtrlAddress.Name = "_ipAdrCtrlAddress";
			this._ipAdrCtrlAddress.ReadOnly = false;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// IPParameterControl
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this._ipAdrCtrlGateway);
			this.Controls.Add(this.labelGateway);
			this.Controls.Add(this._ipAdrCtrlSubnetMask);
			this.Controls.Add(this.labelSubnetMask);
			this.Controls.Add(this.labelIPAddress);
			this.Controls.Add(this._ipAdrCtrlAddress);
			resources.ApplyResources(this, "$this");
			this.Name = "IPParameterControl";
			((ISupportInitialize)this.errorProvider1).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

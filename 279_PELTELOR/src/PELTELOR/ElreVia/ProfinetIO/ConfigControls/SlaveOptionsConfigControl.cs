/*
 * Provides an editor page for a PROFINET slave that shows one PortConfigControl for each port
 * whose portSubmodule is null. register creates an UpdateHandler over a fresh SlaveOptionsModel,
 * builds the port controls for the slave whose guid matches the editor's objectGuid, and
 * subscribes to PN config reloads; unregister disposes the handler and unsubscribes. An edit in
 * any port model makes SlaveOptionsModel raise PropertyChanged, which runs ValidateInput.
 * Validation checks the whole configuration, keeps the results for this slave and passes them to
 * every port control. Reload re-initialises the existing port controls in creation order, and Save
 * hands them to the model so SaveData writes each one.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
	[AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_device_options.htm")]
	public class SlaveOptionsConfigControl : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
	{
		private readonly List<PortConfigControl> portControls = new List<PortConfigControl>();
		private bool _IsOnline;
		private bool _IsHidden;

		// configuration model of SlaveOptionsConfigControl
		private SlaveOptionsModel optionsModel = new SlaveOptionsModel();
		private PNIOMasterConfigConnectorEditorBase _editor;
		private DeviceAccessPointItemT _dapItem;
		private DeviceEditor.Util.UpdateHandler updateHandler;

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel;
		private Panel _PortPanel;
		private ErrorProvider errorProvider;
		private FlowLayoutPanel PortFlowLayoutPanel;

		public SlaveOptionsConfigControl()
		{
			InitializeComponent();

			// Scales the designer's minimum scroll size from 96 DPI to the screen DPI; at 144 DPI
			// a width of 400 becomes 144 / 96 * 400 = 600.
			using (Graphics g = this.CreateGraphics())
			{
				this.AutoScrollMinSize = new Size(
					(int)(g.DpiX / 96f * this.AutoScrollMinSize.Width),
					(int)(g.DpiY / 96f * this.AutoScrollMinSize.Height));
			}
		}

		public Control Control
		{
			get { return this; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public string PageName
		{
			get { return Strings.PNIOPortSubmodulePage_Name; }
		}

		public string PageIdentifier
		{
			get { return "PNIOSlaveOptions"; }
		}

		public bool HasOnlineMode
		{
			get { return false; }
		}

		public System.Collections.Generic.IList<Control> OnlineModeExcludeList
		{
			get
			{
				// Returns a new, empty list on every call, so no control on this page is excluded.
				Control[] p = new Control[] { };
				System.Collections.Generic.IList<Control> result = new List<Control>(p);
				return result;
			}
		}

		public bool IsOnline
		{
			get { return _IsOnline; }
			set { _IsOnline = value; }
		}

		public bool IsHidden
		{
			get { return _IsHidden; }
			set
			{
				_IsHidden = value;
				if (!value)
				{
					// when the page is shown, validate the input
					ValidateInput();
				}
			}
		}

		internal void register(PNIOSlaveConnectorEditor editor)
		{
			_editor = editor;
			// Replaces the model created by the field initializer; the UpdateHandler and the
			// PropertyChanged subscription below use this new instance.
			optionsModel = new SlaveOptionsModel();

			updateHandler = new UpdateHandler(editor, optionsModel);
			updateHandler.Reload();

			// When the topology panel is hidden, no port controls are created, so validation,
			// Reload and Save find an empty portControls list.
			bool customPortUIVisibility=ProfinetCustomization.IsTopologyConfigPanelVisible;

			this._PortPanel.Visible = customPortUIVisibility;
			PNIOConfig pnioConfig = _editor.GetPNConfig();
   
			if (pnioConfig != null && customPortUIVisibility)
			{
				// Turned off so PortModel_PropertyChanged ignores changes raised while the port
				// models are initialised.
				optionsModel.EnableEvents = false;

				// setup port layout
				IConnector slaveConnector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
				if (slaveConnector != null)
				{
					_dapItem = GSDML_Schema.GsdmlUtil.GetDAP(slaveConnector);
				}

				// Every slave config whose guid matches gets its ports added, in pdev and port
				// order; Reload depends on this order.
				foreach (SlaveConfig slaveConfig in pnioConfig.slaveDevices)
				{
					if (slaveConfig.guid == _editor.objectGuid)
					{
						CreatePortLayout(pnioConfig, slaveConfig, _dapItem);
					}
				}

				optionsModel.EnableEvents = true;
			}
			// Subscribed after the ports are built; every FireChange call from a port edit re-runs
			// validation.
			optionsModel.PropertyChanged += (a, b) => { ValidateInput(); };

			// Each PN config reload calls Reload; unregister removes this handler again.
			APEnvironment.ConfigController.PNConfigReloaded += ProjectChanged;
		}

		private void ProjectChanged(object sender, EventArgs e)
		{
			Reload();
		}

		private void CreatePortLayout(PNIOConfig pnConfig, SlaveConfig slaveConfig, DeviceAccessPointItemT dapItem)
		{
			foreach (PDevConfig pdevConfig in slaveConfig.pdevs)
			{
				foreach (PortData port in pdevConfig.ports)
				{
					if (port.portSubmodule == null)
					{
						BuiltInPortSubmoduleItemT builtinPort = null;
						if (dapItem != null && dapItem.SystemDefinedSubmoduleList != null && dapItem.SystemDefinedSubmoduleList.PortSubmoduleItem != null)
						{
							// Looks up the built-in port description by subslot number; it stays
							// null if the DAP has no matching entry or no port list.
							builtinPort = Array.Find(dapItem.SystemDefinedSubmoduleList.PortSubmoduleItem, p => p.SubslotNumber == port.internalSubmodule.subslotNumber);
						}
						PortConfigControl control = new PortConfigControl();
						PortViewModel model = new PortViewModel();
						model.Init(pnConfig, slaveConfig, pdevConfig, port, builtinPort, false);
						control.Register(model, _editor);

						model.PropertyChanged += PortModel_PropertyChanged;

						portControls.Add(control);

						PortFlowLayoutPanel.Controls.Add(control);
					}
				}
			}
		}

		internal void ValidateInput()
		{
			PNIOConfig pnConfig = _editor.GetPNConfig();

			if (pnConfig != null)
			{
				// validate whole configuration
				List<ValidationResult> allResults = new List<ValidationResult>();
				// IRT configurations use IRTConfigValidator and all others use TopologyValidator;
				// both append their findings to allResults.
				if (pnConfig.IsIRT)
				{
					IRTConfigValidator validator = new IRTConfigValidator();
					validator.Validate(pnConfig, allResults);
				}
				else
				{
					TopologyValidator validator = new TopologyValidator();
					validator.Validate(pnConfig, allResults);
				}

				// filter results for this slave
				List<ValidationResult> slaveAndChildResults = allResults.FindAll(v => v.objectGuid == _editor.objectGuid);

				ApplyValidation(slaveAndChildResults);
			}
		}

		internal void ApplyValidation(List<ValidationResult> results)
		{
			List<Control> validatedControls = new List<Control>();

			// first for all controls directly mentioned in validation result
			foreach (ValidationResult result in results)
			{
				// GetControl here always returns null, so results are shown only through the port
				// controls below.
				Control validatedControl = GetControl(result.position);
				if (validatedControl != null)
				{
					validatedControls.Add(validatedControl);
					if (errorProvider.GetError(validatedControl) != result.message)
					{
						// only assign if control is new
						errorProvider.SetError(validatedControl, result.message);
					}
				}
			}

			// validation of port options
			foreach (PortConfigControl portControl in portControls)
			{
				portControl.ApplyValidation(results);
			}
		}

		internal bool TrySelect(long lPosition, int nLength)
		{
			ValidationPos vPos = (ValidationPos)lPosition;

			// check port controls
			foreach (PortConfigControl portControl in portControls)
			{
				// The first port control that accepts the position takes focus, and the search
				// stops there.
				if (portControl.TrySelect(lPosition, nLength))
				{
					return true;
				}
			}
			return false;
		}

		internal Control GetControl(ValidationPos position)
		{
			return null;
		}

		internal void unregister(PNIOSlaveConnectorEditor editor)
		{
			updateHandler.Dispose();

			APEnvironment.ConfigController.PNConfigReloaded -= this.ProjectChanged;
		}

		public void Reload()
		{
			optionsModel.EnableEvents = false;

			updateHandler.Reload();
			IConnector con = updateHandler.GetConnector(false);

			PNIOConfig pnConfig = _editor.GetPNConfig();
			if (pnConfig != null)
			{
				foreach (SlaveConfig slaveConfig in pnConfig.slaveDevices)
				{
					if (slaveConfig.guid == _editor.objectGuid)
					{
						// Counts ports without a port submodule in the same traversal order as
						// CreatePortLayout, so portControls[index] is the control that was built
						// for this port.
						int index = 0;
						foreach (PDevConfig pdevConfig in slaveConfig.pdevs)
						{
							foreach (PortData port in pdevConfig.ports)
							{
								if (port.portSubmodule == null)
								{
									// assume that the portControls have been created previously in the correct order
									if (index < portControls.Count)
									{
										BuiltInPortSubmoduleItemT builtinPort = null;
										if (_dapItem != null && _dapItem.SystemDefinedSubmoduleList != null && _dapItem.SystemDefinedSubmoduleList.PortSubmoduleItem != null)
										{
											builtinPort = Array.Find(_dapItem.SystemDefinedSubmoduleList.PortSubmoduleItem, p => p.SubslotNumber == port.internalSubmodule.subslotNumber);
										}
										PortConfigControl control = portControls[index];
										control.portModel.Init(pnConfig, slaveConfig, pdevConfig, port, builtinPort, false);
										control.Reload(con);
									}
									// Incremented even when no control exists at this index, so
									// later ports stay paired with their original positions.
									index++;
								}
							}
						}
					}
				}
			}

			optionsModel.EnableEvents = true;

			// Runs after EnableEvents is turned back on, so the freshly reloaded values are
			// validated once.
			ValidateInput();
		}

		private void PortModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// only do something if the model has been initialized
			if (optionsModel.EnableEvents)
			{
				// a port configuration has been altered, distribute the change to all other controls
				optionsModel.FireChange();
			}
		}

		public void Save(bool bCommit)
		{
			// Passes the current port controls to the model before saving, because SaveData writes
			// through them.
			optionsModel.portControls = this.portControls;
			updateHandler.Save(bCommit);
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SlaveOptionsConfigControl));
			this.tableLayoutPanel = new TableLayoutPanel();
			this._PortPanel = new Panel();
			this.PortFlowLayoutPanel = new FlowLayoutPanel();
			this.errorProvider = new ErrorProvider(this.components);
			this.tableLayoutPanel.SuspendLayout();
			this._PortPanel.SuspendLayout();
			((ISupportInitialize)this.errorProvider).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.Controls.Add(this._PortPanel, 0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			// 
			// _PortPanel
			// 
			resources.ApplyResources(this._PortPanel, "_PortPanel");
			this._PortPanel.Controls.Add(this.PortFlowLayoutPanel);
			this._PortPanel.Name = "_PortPanel";
			// 
			// PortFlowLayoutPanel
			// 
			resources.ApplyResources(this.PortFlowLayoutPanel, "PortFlowLayoutPanel");
			this.PortFlowLayoutPanel.Name = "PortFlowLayoutPanel";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// SlaveOptionsConfigControl
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "SlaveOptionsConfigControl";
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this._PortPanel.ResumeLayout(false);
			this._PortPanel.PerformLayout();
			((ISupportInitialize)this.errorProvider).EndInit();
			this.ResumeLayout(false);
		}
	}

	/// <summary>
	/// Holds no values of its own: LoadData does nothing, SaveData hands the connector to each port
	/// control, and CheckReload accepts every change.
	/// </summary>
	class SlaveOptionsModel : AbstractViewModel, IParameterDataModel
	{
		internal List<PortConfigControl> portControls = new List<PortConfigControl>();

		public override void LoadData(IConnector con)
		{
		}

		public override void SaveData(IConnector con)
		{
			foreach (PortConfigControl control in portControls)
			{
				control.SaveData(con);
			}
		}

		public override bool CheckReload(object sender, ParameterChangedEventArgs e)
		{
			return true;
		}

		public void FireChange()
		{
			// The "Change" notification reaches the handler added in register, which runs
			// ValidateInput.
			this.NotifyPropertyChanged("Change");
		}
	}
}

/*
 * Hosts an OPC UA settings and diagnostics page for the controller that owns the edited connector.
 * When its window handle is created, it starts an online device wrapper, opens the host
 * controller, and embeds a dialog control chosen by the controller's encoded type. While the
 * handle exists it listens for LES device changes and rebuilds that dialog control each time. When
 * the handle is destroyed it stops listening, exits the online wrapper and hides the dialog. The
 * isHidden flag, set through IsHidden, decides whether a rebuilt dialog gets OnShow and whether
 * the old one gets OnHide.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors.OpcUaServer
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.DeviceEditor;
	using LESAdapter;
	using Lanrovel.PlcDesigner.LESAdapter.Contracts;
	using Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter;
	using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

	public class OpcUaSettingDiagnosticCtrl : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
	{
		private IConnectorEditor editor;
		private LesOnlineDevice lesOnlineDevice;
		private LesControllerDevice lesController;
		/// <summary>
		/// The dialog whose control is currently hosted; InitSettingDialogControl replaces it each
		/// time it builds a page.
		/// </summary>
		private OpcUaSettingDialogBase settingDiagCtrl;
		private bool isHidden;
		private IContainer components;

		public OpcUaSettingDiagnosticCtrl(IConnectorEditor editor)
		{
			this.InitializeComponent();
			this.editor = editor;
			this.lesOnlineDevice = new LesOnlineDevice(editor);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			IConnector connector = this.editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, false);
			try
			{
				if (this.lesOnlineDevice == null)
				{
					// Returning inside the try still runs the finally, so the base handler is
					// called, but the event subscription below is skipped.
					return;
				}
				this.lesOnlineDevice.Init();

				IDeviceObject host = ((IConnector3)connector).GetHost();
				// The cast yields null when the opened device is not a LesControllerDevice, and
				// then no page is added.
				this.lesController = LES_Adapter.Instance.OpenDeviceWithDeviceModules(host) as LesControllerDevice;

				if (this.lesController != null && this.lesController.Device != null)
				{
					UserControl page = InitSettingDialogControl();
					if(page != null)
					{
						this.Controls.Add(page);
					}
					
					settingDiagCtrl?.OnShow(); // null ok
				}
			}
			finally
			{
				base.OnHandleCreated(e);
			}

			// Reached only when the try block completes without returning or throwing;
			// OnHandleDestroyed removes this handler.
			APEnvironment.LanrovelLesAdapter.OnLesDeviceChanged += this.Instance_LesDeviceChanged;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			APEnvironment.LanrovelLesAdapter.OnLesDeviceChanged -= this.Instance_LesDeviceChanged;

			this.lesOnlineDevice?.Exit();
			this.settingDiagCtrl?.OnHide();
			base.OnHandleDestroyed(e);
		}

		private void Instance_LesDeviceChanged(object sender, LesDeviceChangedEventArgs e)
		{
			if (this.lesController == null)
			{
				return;
			}

			LES_Adapter.Instance.OpenDeviceWithDeviceModules(lesController.DeviceObjectGuid);

			if (this.lesController.Device != null)
			{
				// remove existing controls
				if (settingDiagCtrl != null)
				{
					// OnHide is paired with the OnShow below, and both are skipped while the page
					// is hidden.
					if (!isHidden)
					{
						settingDiagCtrl.OnHide();
					}
					UserControl ctrl = settingDiagCtrl.GetControl();
					if (ctrl != null)
					{
						ctrl.Dispose();
						this.Controls.Remove(ctrl);
					}
				}

				// add new control
				{
					UserControl page = InitSettingDialogControl();
					if (page != null)
					{
						this.Controls.Add(page);
					}

					if (!isHidden)
					{
						settingDiagCtrl?.OnShow();
					}
				}
			}
		}

		private UserControl InitSettingDialogControl()
		{
			bool is9xxDevice = false;
			// If any link in this chain is null or the type is empty, the encoded type is read
			// from the device description instead.
			string lxdFileDescription = lesController?.DevDescCustomItems?.LxdFile?.LxdFileEncodedType;
			if(!string.IsNullOrEmpty(lxdFileDescription))
			{
				// A value starting with "190", such as "1901", selects the I9xx dialog; anything
				// else selects the C5xx dialog.
				is9xxDevice = lxdFileDescription.StartsWith("190");
			}
			else
			{
				Model.Device.IDeviceDescription deviceDesc = APEnvironment.EngineeringSystemProvider.DescriptionManager.GetDescription(this.lesController.Device);
				if (deviceDesc == null)
				{
					// settingDiagCtrl is left unchanged and no page is returned; during a device
					// change the old control has already been removed by then.
					return null;
				}
				is9xxDevice = deviceDesc.Identity.EncodedType.StartsWith("190");
			}

			if (is9xxDevice)
			{
				settingDiagCtrl = new I9xxOpcUaSettingDialog();
			}
			else
			{
				settingDiagCtrl = new C5xxOpcUaSettingDialog();
			}

			// CreateDialog has to run before GetControl can return the control, and Initialize
			// then fills it with the controller's data.
			settingDiagCtrl.CreateDialog(lesController);

			UserControl uc = settingDiagCtrl.GetControl();
			settingDiagCtrl.Initialize(lesController);

			return uc;
		}

		public Control Control => this;

		public Icon Icon => null;

		public string PageName => "Settings/Diagnostics";

		public string PageIdentifier => "OpcUaSettingsDiagnosticTabPage";

		public bool HasOnlineMode => true;

		public bool IsHidden
		{
			get
			{
				return isHidden;
			}
			set
			{
				// Only stores the flag; it calls neither OnShow nor OnHide.
				isHidden = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}
	}
}

/*
 * WinForms control that hosts a WPF child in an ElementHost and edits one device's safety
 * parameters through a lazily created editor controller. When the control is shown and the editor
 * is closed, it creates the editor. It then places either the parameter list or a messages view in
 * the host, and uploads the parameter set when the device is online and initialisation reported
 * false. A successful creation registers the control with the safety manager and subscribes to
 * edit-password changes, and Close undoes both. Construction replaces an undefined drive mode with
 * the device default.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Lanrovel.AddIn.SafetyEditor.View;
using Lanrovel.AddIn.SafetyEditor.ViewModel;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.GUI.HelpManager;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.OEMManagement;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.SafetyEditor
{
	/// <summary>
	///     Class <see cref="SafetyEditorAddInControl" /> is the add-in control of the Safety Editor add-in.
	/// </summary>
	[HelpContextType(HelpTargetContext.Dialog, "SafetyParameterEditor")]
	[HelpDialogReferenceName("HI_00000007")]
	public class SafetyEditorAddInControl : BasicDialogHelpControl, IAddInControl, ISafetyEditor
	{
		private ISafetyEditorController safetyController;
		private readonly IDevice device;
		private IDescriptionManager descriptionManager;
		private ISafetyManager safetyManager;
		private readonly ITracing tracing;
		private IConnectionManager connectionManager;
		private IContainer components;
		public ElementHost safetyElementHost;

		/// <summary>
		///     Initializes a new instance of the <see cref="SafetyEditorAddInControl" /> class.
		/// </summary>
		public SafetyEditorAddInControl()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="SafetyEditorAddInControl" /> class.
		/// </summary>
		/// <param name="addInControlDescription">The add-in control description</param>
		/// <param name="device">The device the safety library will be edited for</param>
		public SafetyEditorAddInControl(IAddInControlDescription addInControlDescription, IDevice device)
		{
			// Assigned first because the other methods trace through it.
			tracing = SystemManager.GetTracing(this);
			this.device = device;
			AddInControlDescription = addInControlDescription;

			InitializeComponent();

			// An Undefined drive mode is replaced by the device's default, so the editor never
			// opens without a mode.
			var currentDriveMode = SafetyManager.GetDriveMode(device);
			if (currentDriveMode == DriveMode.Undefined)
			{
				var defaultDriveMode = SafetyManager.GetDefaultDriveMode(device);
				SafetyManager.SetDriveMode(device, defaultDriveMode);
			}

			var customizationService = SystemManager.GetService<ICustomization>();
			this.ReplaceProductNames(customizationService);
		}

		/// <summary>
		///     Gets the description manager service.
		/// </summary>
		/// <value>The description manager service.</value>
		[Dependency]
		public IDescriptionManager DescriptionManager
		{
			get
			{
				if (descriptionManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return descriptionManager;
			}
			set
			{
				descriptionManager = value;
			}
		}

		/// <summary>
		///     Gets the Safety Manager service.
		/// </summary>
		/// <value>The Safety Manager service.</value>
		[Dependency]
		public ISafetyManager SafetyManager
		{
			get
			{
				if (safetyManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return safetyManager;
			}
			set
			{
				safetyManager = value;
			}
		}

		/// <summary>
		///     Gets the connection Manager service.
		/// </summary>
		/// <value>The connection Manager service.</value>
		[Dependency]
		public IConnectionManager ConnectionManager
		{
			get
			{
				if (connectionManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return connectionManager;
			}
			set
			{
				connectionManager = value;
			}
		}

		public Control AddInControl
		{
			get { return this; }
		}

		public IAddInControlDescription AddInControlDescription { get; private set; }

		public void OnShowAddInControl()
		{
			tracing.EnterMethod();
			// Three states: null when the editor was already open or no editor control could be
			// created, otherwise the result of InitializeSafetyEditor.
			bool? initialize = null;

			if (SafetyController.IsSafetyEditorClosed)
			{
				try
				{
					// The finally block restores the default cursor even if creation fails.
					Cursor = Cursors.WaitCursor;
					initialize = CreateSafetyEditor();
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}

			Show();

			if (ConnectionManager.GetConnectionState(device) == ConnectionState.Online)
			{
				bool initialized = false;
				// Upload happens only when initialize is exactly false. For example, null (editor
				// already open) and true both skip it, even while online.
				if (initialize == initialized)
				{
					UploadSafetyParameterset();
				}
			}
			tracing.LeaveMethod();
		}

		public void OnHideAddInControl()
		{
			tracing.EnterMethod();
			Hide();
			tracing.LeaveMethod();
		}

		public void Close()
		{
			// The editor is closed only if open, but unregistering and unsubscribing happen in
			// every case.
			if (!SafetyController.IsSafetyEditorClosed)
			{
				SafetyController.CloseSafetyEditor();
			}

			SafetyManager.UnregisterSafetyEditor(this);
			SafetyManager.ProjectSettingsEditPasswordChanged -= SafetyManager_ProjectSettingsEditPasswordChanged;
		}

		private bool? CreateSafetyEditor()
		{
			tracing.EnterMethod();
			bool? isInitialized = null;
			try
			{
				// When no editor control is created, the messages view is shown without error
				// text; its open command calls OnShowAddInControl again, so the user can retry.
				var editorControlCreated = SafetyController.CreateSafetyEditorControl();
				if (editorControlCreated)
				{
					isInitialized = SafetyController.InitializeSafetyEditor();
					var listControl = new SafetyParameterList
					{
						DataContext = new SafetyParameterListViewModel(SafetyController)
					};

					safetyElementHost.Child = listControl;

					// check for edit password changed
					SafetyManager.ProjectSettingsEditPasswordChanged += SafetyManager_ProjectSettingsEditPasswordChanged;
					SafetyManager.RegisterSafetyEditor(device, this);
				}
				else
				{
					var messagesControl = new MessagesControl
					{
						DataContext = new MessagesViewModel(SafetyController, null, OnShowAddInControl)
					};
					safetyElementHost.Child = messagesControl;
				}
			}
			catch (Exception e)
			{
				// Any exception is shown in the messages view with its full text instead of
				// propagating to the caller.
				var messagesControl = new MessagesControl
				{
					DataContext = new MessagesViewModel(SafetyController, e.ToString(), OnShowAddInControl)
				};
				safetyElementHost.Child = messagesControl;
			}
			tracing.LeaveMethod(isInitialized);
			return isInitialized;
		}

		private void UploadSafetyParameterset()
		{
			if (SafetyController.SafetyEditorControl != null)
			{
				// The editor is disabled during the upload and re-enabled in the finally block,
				// even if the upload throws.
				SafetyController.SetSafetyEditorControlEnabled(false);
				try
				{
					tracing.Debug("Starting upload safety parameter set");
					SafetyController.UploadSafetyParameterSet();
				}
				finally
				{
					SafetyController.SetSafetyEditorControlEnabled(true);
					tracing.Debug("Safety parameter set uploaded");
				}
			}
		}

		private void SafetyManager_ProjectSettingsEditPasswordChanged(object sender, EventArgs eventArgs)
		{
			tracing.EnterMethod();
			var connectionState = ConnectionManager.GetConnectionState(device);
			// Password changes are acted on only while offline; in any other connection state they
			// are ignored.
			if (connectionState != ConnectionState.Offline)
			{
				return;
			}
			// If the editor refuses to close, the user gets a warning; otherwise the editor is
			// reset.
			if (!SafetyController.CanCloseSafetyEditor)
			{
				MessageBox.Show(Resources.CloseNotPossible,
					Resources.Warning,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
			else
			{
				SafetyController.ResetSafetyEditor();
			}
			tracing.LeaveMethod();
		}

		// to avoid opening the help a dummy has been entered here.
		private void safetyElementHost_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			tracing.EnterMethod();
			// Marking the request as handled stops it from propagating further.
			hlpevent.Handled = true;
			tracing.LeaveMethod();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keys)
		{
			// Lets the interop helper adjust the key message before normal WinForms processing,
			// because the focused content may be WPF.
			WpfWinFormsInteropHelper.UpdateMessageIfNecessary(ref msg, keys);
			return base.ProcessCmdKey(ref msg, keys);
		}

		public void StoreSafetyData()
		{
			SafetyController.StoreSafetyData();
		}

		protected override void Dispose(bool disposing)
		{
			// Managed members are released only when disposing explicitly; the controller is
			// disposed only if it was ever created.
			if (disposing)
			{
				// release managed resources
				components?.Dispose();
				safetyController?.Dispose();
				safetyElementHost.Dispose();
			}
			base.Dispose(disposing);
		}

		private ISafetyEditorController SafetyController
		{
			get
			{
				if (safetyController == null)
				{
					var factory = SystemManager.GetService<ISafetyEditorControllerFactory>();
					// Reading Handle forces the host window to be created, so the controller can
					// attach to it on first use.
					safetyController = factory.CreateSafetyEditorController(device, safetyElementHost.Handle);

					// subscribe for safety editor closed
					safetyController.SafetyEditorClosed += SafetyControllerOnSafetyEditorClosed;
				}
				return safetyController;
			}
		}

		private void SafetyControllerOnSafetyEditorClosed(object sender, EventArgs e)
		{
			SafetyManager.UnregisterSafetyEditor(this);
		}

		/// <summary>
		/// Loads the host's layout from the resource manager and wires its HelpRequested handler;
		/// layout stays suspended while the child control is added.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(SafetyEditorAddInControl));
			safetyElementHost = new ElementHost();
			SuspendLayout();
			// 
			// safetyElementHost
			// 
			resources.ApplyResources(safetyElementHost, "safetyElementHost");
			safetyElementHost.Name = "safetyElementHost";
			safetyElementHost.HelpRequested += safetyElementHost_HelpRequested;
			safetyElementHost.Child = null;
			// 
			// SafetyEditorAddInControl
			// 
			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(safetyElementHost);
			Name = "SafetyEditorAddInControl";
			resources.ApplyResources(this, "$this");
			ResumeLayout(false);
		}
	}
}

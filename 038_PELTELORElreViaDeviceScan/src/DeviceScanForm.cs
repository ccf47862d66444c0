/*
 * Runs device scans through the shared ScanDeviceFromTarget singleton and shows the results in the
 * embedded scan control, where they can be compared with the project. The form first pushes the
 * root device, scanner factory, explicit connector and type into the control. A scan then runs
 * when the form is first shown, when Scan is clicked, or without the UI through
 * ExecuteScanNonInteractive. After each scan the control reads the project configuration, checks
 * for multiple devices and refreshes, and UpdateCopyButton sets the copy button's text, enabled
 * state and tooltip. Callers set RootDevice, ScanFactory, ExplicitCon and Type before showing or
 * scanning, and read Devices or SelectedDevices afterwards.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using _3S.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_scan_for_devices.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceScan.Devices.chm::/Scan_devices.htm")]
	public partial class DeviceScanForm : Form, IScanDialogService2, IScanDialogService
	{
		/// <summary>
		/// Handed to the singleton before every scan, nominate or identify call, and disposed on
		/// close if it implements IDisposable.
		/// </summary>
		IDeviceScannerFactory _factory;

		IDeviceObject _rootdevice;
		int _iType;

		IExplicitConnector _excon;

		/// <summary>
		/// True when the last UpdateCopyButton ran in show-differences mode, so the selection
		/// handler can detect that mode being switched off.
		/// </summary>
		private bool _bShowDifferencesActive;
        private ScanDialogModel _viewModel = new ScanDialogModel();
        private bool _bRepaintActive;

        #region GUI
        private Button _btCopyProject;
		private Button _btScan;
		private Button _btClose;
		private ScanControl scanControl1;
		private ToolTip toolTip;
		private Button _btInstall;
        private Button btCancelScan;
		#endregion

		public DeviceScanForm()
		{
			InitializeComponent();

			scanControl1._parametersTree.SelectionChanged += new EventHandler(_parametersTree_SelectionChanged);
			scanControl1._parametersTree.Paint += new PaintEventHandler(_parametersTree_SelectionChanged);
			scanControl1._treeConfiguredDevices.Paint += new PaintEventHandler(_treeConfiguredDevices_Paint);
            
            // Replaces the model the designer gave the control, so ViewModel exposes the same
            // instance the control uses.
            scanControl1.ViewModel = _viewModel;
		}

        public IScanViewModel ViewModel { get { return _viewModel; } }

        #region IScanDialogService Members

        /// <summary>
        /// Returns the factory to perform scan.
        /// This can be used to receive more specific scan results.
        /// </summary>
        public IDeviceScannerFactory ScanFactory
        {
            get { return _factory; }
            set { _factory = value; }
        }

        public void NominateDevice(ScannerDeviceItem scanDevice)
        {
            // The singleton is shared, so its factory is set again before each use.
            ScanDeviceFromTarget.Instance.Factory = _factory;
            ScanDeviceFromTarget.Instance.IdentifyNominateDevice(false, _rootdevice, scanDevice, false, _iType);
        }

        public void IdentifyDevice(bool identifyOn, ScannerDeviceItem scanDevice)
        {
            ScanDeviceFromTarget.Instance.Factory = _factory;
            // Same call as NominateDevice, but with true as the first argument and identifyOn
            // passed through.
            ScanDeviceFromTarget.Instance.IdentifyNominateDevice(true, _rootdevice, scanDevice, identifyOn, _iType);
        }

		/// <summary>
		/// Scan devices
		/// </summary>
		public void Scan()
		{
			// The copy button is disabled here and re-enabled only by UpdateCopyButton, so it
			// stays disabled if the scan throws.
			_btScan.Enabled = false;
            btCancelScan.Enabled = true;
			scanControl1.Enabled = false;
			_btCopyProject.Enabled = false;
			try
			{
				Cursor = Cursors.WaitCursor;

				ScanDeviceFromTarget.Instance.Factory = _factory;
				scanControl1.ScannedDevices = ScanDeviceFromTarget.Instance.ScanDevices(_rootdevice, _iType);

				// Unlike the first scan in DeviceScanForm_Shown, the project configuration is
				// re-read only while show-differences mode is on.
				if (scanControl1.ShowDifferencesActive)
				{
					scanControl1.GetActualDeviceConfig();
				}

				scanControl1.CheckForMultipleDevices();
				scanControl1.RefreshDeviceList();
				UpdateCopyButton();

			}
			finally
			{
				_btScan.Enabled = true;
                btCancelScan.Enabled = false;
				scanControl1.Enabled = true;
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Gets or sets the device object, from which scan is performed
		/// </summary>
		public IDeviceObject RootDevice
		{
			get
			{
				return _rootdevice;
			}
			set
			{
				_rootdevice = value;
			}
		}

		/// <summary>
		/// Gets or sets a type based on <see cref="ModuleType"/>
		/// </summary>
		public int Type
		{
			get
			{
				return _iType;
			}
			set
			{
				_iType = value;
			}
		}

		/// <summary>
		/// Gets or sets the explicit connector object, from which the parameters are read
		/// </summary>
		public IExplicitConnector ExplicitCon
		{
			get
			{
				return _excon;
			}
			set
			{
				_excon = value;
			}
		}

		/// <summary>
		/// Noninteractive scan operation
		/// </summary>
		/// <returns></returns>
		public DialogResult ExecuteScanNonInteractive()
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				// The settings are pushed into the control here as well, so this path does not
				// depend on DeviceScanForm_Shown having run.
				scanControl1.RootDevice = _rootdevice;
				scanControl1.ScanFactory = _factory;
				scanControl1.ExplicitCon = _excon;
				scanControl1.ModuleType = _iType;

				ScanDeviceFromTarget.Instance.Factory = _factory;
				scanControl1.ScannedDevices = ScanDeviceFromTarget.Instance.ScanDevices(_rootdevice, _iType);
				scanControl1.GetActualDeviceConfig();
				scanControl1.CheckForMultipleDevices();
				scanControl1.RefreshDeviceList();

				// An error reported by the singleton without throwing also yields Cancel, and a
				// thrown exception is caught below with the same result.
				if (ScanDeviceFromTarget.Instance.Error)
				{
					return DialogResult.Cancel;
				}
			}
			catch
			{
				return DialogResult.Cancel;
			}
			finally
			{
				// Runs on every outcome, including the early returns, so the target connection is
				// closed after a non-interactive scan.
				ScanDeviceFromTarget.Instance.Disconnect();
				Cursor = Cursors.Default;
			}

			return DialogResult.OK;
		}

		#endregion

		private void DeviceScanForm_Shown(object sender, EventArgs e)
		{
			scanControl1.RootDevice = _rootdevice;
			scanControl1.ScanFactory = _factory;
			scanControl1.ExplicitCon = _excon;
			scanControl1.ModuleType = _iType;

			_btScan.Enabled = false;
            btCancelScan.Enabled = true;

			_btInstall.Visible = false;

			try
			{
				Cursor = Cursors.WaitCursor;

				ScanDeviceFromTarget.Instance.Factory = _factory;
				scanControl1.ScannedDevices = ScanDeviceFromTarget.Instance.ScanDevices(_rootdevice, _iType);

				scanControl1.GetActualDeviceConfig();
				scanControl1.CheckForMultipleDevices();
				scanControl1.RefreshDeviceList();

				// Toggling the control's not-in-project checkbox re-evaluates the copy button
				// through the same handler as a selection change.
				scanControl1.CheckNotInProject.CheckedChanged += new EventHandler(_parametersTree_SelectionChanged);

				UpdateCopyButton();
			}
			finally
			{
				_btScan.Enabled = true;
                btCancelScan.Enabled = false;
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Walks the scanned tree depth-first, including subDevices. The flags only ever move one
		/// way (all to false, one to true), so the caller must start them at true and false.
		/// Example: one device without devsdesc and one with it gives all false and one true.
		/// </summary>
		void CheckDevdescFound(LList<ScannedDevice> liScannedDevices, ref bool bAllDevdescFound, ref bool bOneDevdescFound)
		{
			foreach (ScannedDevice s in liScannedDevices)
			{
				if (s.devsdesc == null)
				{
					bAllDevdescFound = false;
				}
				else
				{
					bOneDevdescFound = true;
				}
				CheckDevdescFound(s.subDevices, ref bAllDevdescFound, ref bOneDevdescFound);
			}
		}

		void UpdateCopyButton()
		{
			// In show-differences mode the buttons read OK and Cancel, and copying needs at least
			// one configured device.
			if (scanControl1.ShowDifferencesActive)
			{
				_btCopyProject.Text = strings.ButtonTextOK;
				_btClose.Text = strings.ButtonTextCancel;
				_btCopyProject.Enabled = scanControl1.ConfigDevices.Count > 0;
				
				_bShowDifferencesActive = true;
				toolTip.SetToolTip(_btCopyProject, string.Empty);
			}
			else
			{
				_btCopyProject.Enabled = !scanControl1.ConfigIsEqual;
				_btClose.Text = strings.ButtonTextClose;

				// With nothing selected the button acts on all scanned devices, otherwise on the
				// selection; the same choice picks the list checked below.
				if (scanControl1.NumberSelected == 0)
				{
					_btCopyProject.Text = strings.CopyAllDevices;
				}
				else
				{
					_btCopyProject.Text = strings.CopyDevices;
				}

				if (!scanControl1.ConfigIsEqual)
				{
					LList<ScannedDevice> li = null;

					if (scanControl1.NumberSelected == 0)
					{
						li = scanControl1.Devices;
					}
					else
					{
						li = scanControl1.GetSelectedDevices();
					}

					bool bAllDevdescFound = true;
					bool bOneDevdescFound = false;
					CheckDevdescFound(li, ref bAllDevdescFound, ref bOneDevdescFound);

					// With an empty list both flags keep their start values (true, false), so this
					// branch is skipped and the button stays enabled.
					if (bOneDevdescFound == false && bAllDevdescFound == false)
					{
						//no devdesc  --> disable button
						_btCopyProject.Enabled = false;
					}
					else
					{
						_btCopyProject.Enabled = true;

						string sToolTip = String.Empty;
						// The warning appears when several devices are involved and some lack
						// descriptions. A single selected device without a description has already
						// disabled the button in the branch above.
						if (li.Count > 1 || scanControl1.NumberSelected == 0)
						{
							if (bAllDevdescFound == false)
								sToolTip = "Some device descriptions are missing !\nDevices will be skipped.";
						}
						toolTip.SetToolTip(_btCopyProject, sToolTip);
					}
				}
			}

			_btInstall.Visible = scanControl1.MissingDevDesc.Count > 0;
		}

		/// <summary>
		/// Returns True is the project and device tree configuration shown in graphical way
		/// </summary>
		public bool ShowDifferencesActive { get { return scanControl1.ShowDifferencesActive; } }

		/// <summary>
		/// Returns information about deletation devices rights requested by DeviceScanForm
		/// </summary>
		public bool DeleteDevices { get { return scanControl1.DeleteDevices; } }

		/// <summary>
		/// Returns list of scanned devices
		/// </summary>
		public LList<ScannedDevice> Devices
		{
			get
			{
				if (scanControl1.ShowDifferencesActive)
				{
                    // For factories that are not bus-position independent, subdevice indexes are
                    // recomputed before the configured list is returned.
                    if (!(_factory is IScannerBusPositionIndependent))
                    {
                        DeviceScanner.UpdateSubdeviceIndex(scanControl1.ConfigDevices);
                    }
					return scanControl1.ConfigDevices;
				}
				else
					return scanControl1.Devices;
			}
		}

		private void _btScan_Click(object sender, EventArgs e)
		{
			Scan();
		}

		/// <summary>
		/// Returns selected scanned devices
		/// </summary>
		public LList<ScannedDevice> SelectedDevices
		{
			get { return scanControl1.SelectedDevices; }
		}

		void _treeConfiguredDevices_Paint(object sender, EventArgs e)
		{
			// Repaints of the configured-devices tree keep the copy button in step with the
			// configured list while in show-differences mode.
			if (scanControl1.ShowDifferencesActive)
			{
				_btCopyProject.Enabled = scanControl1.ConfigDevices.Count > 0;
			}
		}

		void _parametersTree_SelectionChanged(object sender, EventArgs e)
		{
			// This handler is attached to selection change, tree paint and the checkbox, and the
			// flag stops a nested call from running it again.
			if (_bRepaintActive)
				return;

			try
			{
				_bRepaintActive = true;

				// Leaving show-differences mode re-reads the configuration and refreshes once,
				// then clears the flag so later calls skip this step.
				if (!scanControl1.ShowDifferencesActive && _bShowDifferencesActive)
				{
					scanControl1.GetActualDeviceConfig();
					scanControl1.RefreshDeviceList();
					_bShowDifferencesActive = false;
				}

				UpdateCopyButton();
			}
			finally
			{
				_bRepaintActive = false;
			}
            // Runs after the guard is cleared and only on non-nested calls, publishing the current
            // selection to the view model.
            _viewModel.SelectedScannedDevicesInternal = ScanDialogModel.CreateScannerItemList(scanControl1.GetSelectedDevices());
		}

		/// <summary>
		/// Called by the system after the form is closed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void DeviceScanForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Disposes the factory supplied by the caller and closes the shared singleton's
			// connection.
			if (_factory is IDisposable)
				(_factory as IDisposable).Dispose();

			ScanDeviceFromTarget.Instance.Disconnect();
		}

		private void _btInstall_Click(object sender, EventArgs e)
		{
			Guid install = new Guid("9790AD8B-5ECD-4840-8CCE-BE68AAF1D5E9");
			// The click only does something when the command manager supports ICommandManager2 and
			// the command is registered.
			if (APEnvironment.Engine.CommandManager is ICommandManager2)
			{
				ICommandManager2 cm2 = APEnvironment.Engine.CommandManager as ICommandManager2;
				if (cm2.GetCommand(install) != null)
				{
					cm2.ExecuteStandardCommand(install, false);

					//after the command we have to refresh the window with a new scanned list (downloaded desc file)
					LList<ScannedDevice> currentList = scanControl1.ScannedDevices;
					scanControl1.ScannedDevices = currentList;
					// Rebuilds the comparison and the button state from the current list after the
					// command has run.
					scanControl1.GetActualDeviceConfig();
					scanControl1.CheckForMultipleDevices();
					scanControl1.RefreshDeviceList();
					UpdateCopyButton();
				}
			}
		}

        private void btCancelScan_Click(object sender, EventArgs e)
        {
            // Cancellation is delegated to the shared singleton, the same instance the scan
            // methods use.
            ScanDeviceFromTarget.Instance.CancelScan();
        }
	}
}

/*
 * Hosts a modal dialog that creates or edits one DeviceNet I/O connection for a CIP target device.
 * SetForm takes the connection to edit (or null for a new one), the editor that gives access to
 * the device and its EDS data, the connections already configured and a cycle time. It keeps a
 * working copy in _CurrentConnection, which GetForm returns. UpdateControls rebuilds the type,
 * output and input lists from the EDS entries that match the current connection type. Each control
 * event writes its value straight back into the working copy. The static helpers work out which
 * connection types are still free, given the connections already configured.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;


namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
	public class DeviceNetConnectionForm : Form
	{
		#region Fields

		/// <summary>
		/// Type flags offered in the type combo; SetForm replaces the starting set of all four
		/// types.
		/// </summary>
		private DeviceNetConnection.ConnectionTypes _eAvailableConnectionTypes = DeviceNetConnection.ConnectionTypes.POLLED | DeviceNetConnection.ConnectionTypes.STROBED | DeviceNetConnection.ConnectionTypes.COS | DeviceNetConnection.ConnectionTypes.CYCLIC;
		/// <summary>
		/// Working copy edited by the controls and handed out by GetForm; in edit mode it is a
		/// clone, so the caller's item is only read.
		/// </summary>
		private DeviceNetConnection _CurrentConnection;
		private List<DeviceNetConnection> _ConfiguredConnections;
		/// <summary>
		/// Source of the device, its generic flag and its EDS I/O info; set by SetForm before any
		/// control event needs it.
		/// </summary>
		private CIPTargetEditorBase _editor;
		/// <summary>
		/// COS/cyclic settings remembered across type switches and passed to the advanced dialog.
		/// </summary>
		private DeviceNetConnection.COSCyclicSettings _CosCyclicSettings;

		/// <summary>
		/// User-defined output entry, kept across list rebuilds and always added after the EDS
		/// entries, so it is the last combo item.
		/// </summary>
		private DeviceNetIOEntry _OTUserPath;
		/// <summary>
		/// User-defined input entry, used the same way as _OTUserPath for the target-to-scanner
		/// list.
		/// </summary>
		private DeviceNetIOEntry _TOUserPath;

		/// <summary>
		/// Created once and reused for every Advanced click.
		/// </summary>
		private AdvancedSettingsDialog _AdvancedDialog = new AdvancedSettingsDialog();

		/// <summary>
		/// Cycle time given to SetForm; zero turns off the RPI-multiple warning and the RPI
		/// default.
		/// </summary>
		private long _lCycleTime;

		/// <summary>
		/// True when SetForm received an existing connection; blocks type changes and keeps
		/// existing I/O entries during rebuilds.
		/// </summary>
		private bool _bEditMode;
		/// <summary>
		/// Set only while UpdateControls runs, so the change handlers it triggers know it is a
		/// programmatic rebuild.
		/// </summary>
		private bool _bUpdate;

		#endregion

		#region Controls

		private System.ComponentModel.IContainer components;
		private ExtendedComboBox _cmbTimeoutAction;
		private Label _lblTimeOutAction;
		private Label _lblOTSize;
		private NumericUpDown _numRPI;
		private Label _lblRPI;
		private TextBox _tbOTUserPath;
		private Label _lblConnectionType;
		private GroupBox _grpGenericSettings;
		private GroupBox _grpScannerToTarget;
		private CheckBox _ckOutputBit;
		private Button _btnOk;
		private Button _btnCancel;
		private ExtendedComboBox _cmbOTConnectionEntry;
		private CheckBox _ckOTEnable;
		private GroupBox _grpTargetToScanner;
		private CheckBox _ckTOEnable;
		private ExtendedComboBox _cmbTOConnectionEntry;
		private Label _lblTOSize;
		private TextBox _tbTOUserPath;
		private Panel _pnOTSettings;
		private Panel _pnTOSettings;
		private NumericUpDown _numOTSize;
		private NumericUpDown _numTOSize;
		private ExtendedComboBox _cmbConnectionType;
		private Button _btnAdvanced;
		private Panel _pnOTSize;
		private ExtendedErrorProvider errorProvider;
		private Label label3;
		private Label label1;
		private Label label4;
		private Label label2;
		private Button _btnInfo;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates the two user-defined entries once, so the same instances can be re-added to the
		/// combos on every rebuild.
		/// </summary>
		public DeviceNetConnectionForm()
		{
			InitializeComponent();

			_OTUserPath = new DeviceNetIOEntry();
			_OTUserPath.SetUserDefinedIoEntry();

			_TOUserPath = new DeviceNetIOEntry();
			_TOUserPath.SetUserDefinedIoEntry();

			errorProvider.SetAssociatedControl(_btnOk);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Call this before showing the dialog, because every handler reads _editor and
		/// _CurrentConnection. The controls are rebuilt once, then the connection type is selected,
		/// which in new mode fires the type handler and loads that type's EDS template. The RPI,
		/// timeout action and sizes are written last, so they override what the rebuild put in the
		/// controls.
		/// </summary>
		public void SetForm(DeviceNetConnection item, CIPTargetEditorBase editor, List<DeviceNetConnection> connectionsInConfig, long lCycleTime)
		{
			errorProvider.Clear();

			_editor = editor;
			_ConfiguredConnections = connectionsInConfig;
			_lCycleTime = lCycleTime;

			if (item != null)
			{
				_bEditMode = true;

				_CosCyclicSettings = item.CoSCyclicSettings;

				// Cloning into a fresh object keeps the caller's item unchanged until it reads
				// GetForm.
				_CurrentConnection = new DeviceNetConnection();
				_CurrentConnection.Clone(item);
				// In edit mode only the connection's own type is offered, so the read-only combo
				// holds one item.
				_eAvailableConnectionTypes = _CurrentConnection.Type;

				// A user-defined path is copied into the shared user entry so that it shows as the
				// last combo item.
				if (_CurrentConnection.OutputObject != null && _CurrentConnection.OutputObject.IsUserDefinedIoEntry)
				{
					_OTUserPath.Clone(_CurrentConnection.OutputObject);
				}

				if (_CurrentConnection.InputObject != null && _CurrentConnection.InputObject.IsUserDefinedIoEntry)
				{
					_TOUserPath.Clone(_CurrentConnection.InputObject);
				}

				this.Text = Strings.EditConnection;

				_cmbConnectionType.ReadOnly = true;
			}
			else
			{
				_CurrentConnection = new DeviceNetConnection();

				// A new connection starts with these COS/cyclic defaults; the COS branch of the
				// type handler resets the inhibit time to 1 again.
				_CosCyclicSettings.AcknowledgedConnection = true;
				_CosCyclicSettings.Timeout = 16;
				_CosCyclicSettings.InhibitTime = 1;
				_CurrentConnection.CoSCyclicSettings = _CosCyclicSettings;
				// Only types not yet used and compatible with every configured connection are
				// offered; see GetAvailableConnectionTypes.
				_eAvailableConnectionTypes = GetAvailableConnectionTypes(_editor, _ConfiguredConnections);

				_OTUserPath.ConnectionPath = new EPath();
				_TOUserPath.ConnectionPath = new EPath();

				this.Text = Strings.NewConnection;

				_cmbConnectionType.ReadOnly = false;

				_bEditMode = false;
			}

			UpdateControls();

			// In new mode this raises SelectedIndexChanged, which clones the EDS template for the
			// first listed type and rebuilds the controls.
			_cmbConnectionType.SelectedIndex = 0;

			if (_bEditMode)
			{
				_numRPI.Select();

				// A stored value of 0 maps to index 0; the index handler maps index 0 to
				// TRANSITION_TO_TIMEOUT.
				if (_CurrentConnection.TimeoutAction == 0)
				{
					_cmbTimeoutAction.SelectedIndex = 0;
				}
				else if (_CurrentConnection.TimeoutAction == DeviceNetConnection.WatchdogTimeoutAction.AUTO_RESET)
				{
					_cmbTimeoutAction.SelectedIndex = 1;
				}
				else if (_CurrentConnection.TimeoutAction == DeviceNetConnection.WatchdogTimeoutAction.AUTO_DELETE)
				{
					_cmbTimeoutAction.SelectedIndex = 2;
				}
				
				// These values are written after the rebuild, so the stored RPI, output bit and
				// sizes win over what UpdateControls filled in.
				_numRPI.Value = _CurrentConnection.uiRPI;
				_ckOutputBit.Checked = _CurrentConnection.UseOutputBit;

				if (_CurrentConnection.OutputObject != null)
					_numOTSize.Value = _CurrentConnection.OutputObject.Size;
				if (_CurrentConnection.InputObject != null)
					_numTOSize.Value = _CurrentConnection.InputObject.Size;
			}
			else
			{
				// Each EDS default connection whose type is listed is selected in turn, so the
				// last match in the list ends up selected.
				if (_editor.Device.EDSFile.IOInfo != null && _editor.Device.EDSFile.IOInfo.aDefaultConnections != null && _editor.Device.EDSFile.IOInfo.aDefaultConnections.Count > 0)
				{
					foreach (DeviceNetConnection connection in _editor.Device.EDSFile.IOInfo.aDefaultConnections)
					{
						String sConnectionType = GetConnectionTypeString(connection.Type);

						if (_cmbConnectionType.Items.Contains(sConnectionType))
						{
							_cmbConnectionType.SelectedItem = sConnectionType;
						}
					}				
				}
				
				
				_cmbTimeoutAction.SelectedIndex = 0;

				if (lCycleTime != 0)
				{
					// Integer division: a cycle time of 5000 gives (5000/1000)*2 = 10, while 300
					// gives 0, which Math.Max raises to the control minimum.
					_numRPI.Value = Math.Max(_numRPI.Minimum, (lCycleTime / 1000) * 2);
				}
			}
		}

		/// <summary>
		/// Starts from the EDS-supported types, or from all four for a generic device. For each
		/// configured connection it then removes that connection's type and keeps only the types in
		/// its compatibility field. Example: supported POLLED|COS plus one configured POLLED
		/// connection whose field is COS|CYCLIC gives (POLLED|COS) &amp; ~POLLED = COS, and COS
		/// &amp; (COS|CYCLIC) = COS. An empty list returns the starting set unchanged.
		/// </summary>
		public static DeviceNetConnection.ConnectionTypes GetAvailableConnectionTypes(CIPTargetEditorBase editor, List<DeviceNetConnection> connectionsInConfig)
		{
			DeviceNetConnection.ConnectionTypes eConnectionTypes;

			if (!editor.Device.IsGenericDevice)
				eConnectionTypes = editor.Device.EDSFile.IOInfo.SupportedConnectionTypes;
			else
				eConnectionTypes = (DeviceNetConnection.ConnectionTypes.POLLED | DeviceNetConnection.ConnectionTypes.STROBED | DeviceNetConnection.ConnectionTypes.COS | DeviceNetConnection.ConnectionTypes.CYCLIC);

			// remove already configured types and check that it is supported
			foreach (DeviceNetConnection connection in connectionsInConfig)
			{
				eConnectionTypes &= (~connection.Type);
				eConnectionTypes &= connection.CompatibilityField;
			}

			return eConnectionTypes;
		}

		/// <summary>
		/// Counts the available types by shifting the flag value right one bit per loop. Each pass
		/// that finds the POLLED bit set adds one. The loop ends when no bits remain, and an empty
		/// set returns 0 at once.
		/// </summary>
		public static uint GetNumberOfAvailableConnections(CIPTargetEditorBase editor, List<DeviceNetConnection> connectionsInConfig)
		{
			DeviceNetConnection.ConnectionTypes eConnectionTypes = GetAvailableConnectionTypes(editor, connectionsInConfig);

			if (eConnectionTypes == 0)
			{
				return 0;
			}

			uint iCount = 0;

			while (eConnectionTypes != 0)
			{
				if ((eConnectionTypes & DeviceNetConnection.ConnectionTypes.POLLED) != 0)
				{
					iCount++;
				}

				eConnectionTypes = (DeviceNetConnection.ConnectionTypes)((int)eConnectionTypes >> 1);
			}

			return iCount;
		}


		/// <summary>
		/// Returns the same working object the controls edited, not a copy.
		/// </summary>
		public DeviceNetConnection GetForm()
		{
			return _CurrentConnection;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Maps a single type flag to its display string; any other value, including combined
		/// flags, gives an empty string.
		/// </summary>
		private static string GetConnectionTypeString(DeviceNetConnection.ConnectionTypes eType)
		{
			switch (eType)
			{
				case DeviceNetConnection.ConnectionTypes.CYCLIC:
					{
						return Strings.ConnectionTypeCyclic;
					};
				case DeviceNetConnection.ConnectionTypes.STROBED:
					{
						return Strings.ConnectionTypeStrobed;
					};
				case DeviceNetConnection.ConnectionTypes.COS:
					{
						return Strings.ConnectionTypeCOS;
					};
				case DeviceNetConnection.ConnectionTypes.POLLED:
					{
						return Strings.ConnectionTypePolled;
					};
			}
			return "";
		}

		/// <summary>
		/// Rebuilds the type list and the output and input entry lists for _CurrentConnection.Type.
		/// It then enables or disables controls by type. _bUpdate stays true for the whole run, so
		/// the type handler does nothing, and in edit mode the entry handlers keep the existing I/O
		/// objects.
		/// </summary>
		private void UpdateControls()
		{
			_bUpdate = true;

			CIPEDSFile edsFile = _editor.Device.EDSFile;

			//Connection Type ComboBox
			object oldItem = _cmbConnectionType.SelectedItem;
			_cmbConnectionType.Items.Clear();

			if ((_eAvailableConnectionTypes & DeviceNetConnection.ConnectionTypes.CYCLIC) != 0)
				_cmbConnectionType.Items.Add(GetConnectionTypeString(DeviceNetConnection.ConnectionTypes.CYCLIC));

			if ((_eAvailableConnectionTypes & DeviceNetConnection.ConnectionTypes.COS) != 0)
				_cmbConnectionType.Items.Add(GetConnectionTypeString(DeviceNetConnection.ConnectionTypes.COS));

			if ((_eAvailableConnectionTypes & DeviceNetConnection.ConnectionTypes.POLLED) != 0)
			{
				_cmbConnectionType.Items.Add(GetConnectionTypeString(DeviceNetConnection.ConnectionTypes.POLLED));
			}

			if ((_eAvailableConnectionTypes & DeviceNetConnection.ConnectionTypes.STROBED) != 0)
			{
				_cmbConnectionType.Items.Add(GetConnectionTypeString(DeviceNetConnection.ConnectionTypes.STROBED));
			}

			// Restores the earlier selection after the list is refilled, when that item is still
			// present.
			if (oldItem != null)
				_cmbConnectionType.SelectedItem = oldItem;

			//OutputAssembly ComboBox
			_cmbOTConnectionEntry.Items.Clear();
			// Device info is only offered for non-generic devices, which is why _btnInfo_Click can
			// cast the device to DeviceNetDevice.
			_btnInfo.Enabled = !_editor.Device.IsGenericDevice;

			List<DeviceNetIOEntry> outputs;

			if (_editor.Device.IsGenericDevice)
				outputs = new List<DeviceNetIOEntry>(); //no predefined entries for generic device
			else
				outputs = edsFile.IOInfo.GetOutputsByCompatibilityMask(_CurrentConnection.Type);
			// A strobed connection has no output list: the output combo stays empty with no
			// selection.
			if (_CurrentConnection.Type != DeviceNetConnection.ConnectionTypes.STROBED)
			{
				if (outputs.Count > 0)
				{
					foreach (DeviceNetIOEntry entry in outputs)
					{
						_cmbOTConnectionEntry.Items.Add(entry);
					}

					//add possibility to set a user defined path
					_cmbOTConnectionEntry.Items.Add(_OTUserPath);

					// Keeps the connection's own output entry selected when it is one of the
					// listed items.
					if (_CurrentConnection.OutputObject != null && _cmbOTConnectionEntry.Items.Contains(_CurrentConnection.OutputObject))
					{
						_ckOTEnable.Checked = _CurrentConnection.OutputEnabled;
						_cmbOTConnectionEntry.SelectedItem = _CurrentConnection.OutputObject;
						_numOTSize.Value = _CurrentConnection.OutputObject.Size;
					}
					else //this connection is not supported by the list of available connections
					{
						_ckOTEnable.Checked = false;
						
						if (_bEditMode)
						{
							// In edit mode, an unlisted entry falls back to the EDS built-in
							// connection of the same type, or to the first item if that has no
							// output.
							DeviceNetConnection buildInConnection = _editor.Device.EDSFile.IOInfo.GetConnectionByType(_CurrentConnection.Type);

							if (buildInConnection.OutputObject != null)
							{
								_cmbOTConnectionEntry.SelectedItem = buildInConnection.OutputObject;
							}
							else
							{
								_cmbOTConnectionEntry.SelectedIndex = 0;
							}
						}
						else
						{
							_cmbOTConnectionEntry.SelectedIndex = 0;
						}
					}

				}
				else if (_editor.Device.IsGenericDevice)
				{
					// A generic device has only the user-defined entry. The try/catch ignores any
					// failure to select the stored object.
					if (_CurrentConnection.OutputEnabled && _CurrentConnection.OutputObject != null)
					{
						_ckOTEnable.Checked = true;
						_cmbOTConnectionEntry.Items.Add(_OTUserPath);
						try
						{
							_cmbOTConnectionEntry.SelectedItem = _CurrentConnection.OutputObject;
						}
						catch
						{
						}
					}
					else
					{
						_ckOTEnable.Checked = false;
						_cmbOTConnectionEntry.Items.Add(_OTUserPath);
						_cmbOTConnectionEntry.SelectedIndex = 0;
						_tbOTUserPath.Text = "";
					}
				}
				else
				{
					_ckOTEnable.Checked = false;
					_cmbOTConnectionEntry.Items.Add(_OTUserPath);
					_cmbOTConnectionEntry.SelectedIndex = 0;
					_tbOTUserPath.Text = "";
				}
			}
			else
			{// bit strobed with no output
				_cmbOTConnectionEntry.SelectedIndex = -1;
				_tbOTUserPath.Text = "";
			}					


			//InputAssembly ComboBox
			List<DeviceNetIOEntry> inputs;
			if (_editor.Device.IsGenericDevice)
				inputs = new List<DeviceNetIOEntry>();//no predefined entries for generic device
			else
				inputs = edsFile.IOInfo.GetInputsByCompatibilityMask(_CurrentConnection.Type);

			_cmbTOConnectionEntry.Items.Clear();

			if (inputs.Count > 0)
			{
				foreach (DeviceNetIOEntry entry in inputs)
				{
					_cmbTOConnectionEntry.Items.Add(entry);
				}

				//add possibility to set a user defined input path
				_cmbTOConnectionEntry.Items.Add(_TOUserPath);

				if (_CurrentConnection.InputObject != null && _cmbTOConnectionEntry.Items.Contains(_CurrentConnection.InputObject))
				{
					_ckTOEnable.Checked = _CurrentConnection.InputEnabled;

					_cmbTOConnectionEntry.SelectedItem = _CurrentConnection.InputObject;
					_numTOSize.Value = _CurrentConnection.InputObject.Size;
				}
				else
				{
					_ckTOEnable.Checked = false;
					
					if (_bEditMode)
					{
						DeviceNetConnection buildInConnection = _editor.Device.EDSFile.IOInfo.GetConnectionByType(_CurrentConnection.Type);

						if (buildInConnection.InputObject != null)
						{
							_cmbTOConnectionEntry.SelectedItem = buildInConnection.InputObject;
						}
						else
						{
							_cmbTOConnectionEntry.SelectedIndex = 0;
						}
					}
					else
					{
						_cmbTOConnectionEntry.SelectedIndex = 0;
					}
				}

				
			}
			else if (_editor.Device.IsGenericDevice)
			{
				if (_CurrentConnection.InputObject != null && _CurrentConnection.InputEnabled)
				{
					_ckTOEnable.Checked = true;
					_cmbTOConnectionEntry.Items.Add(_TOUserPath);
					try
					{
						_cmbTOConnectionEntry.SelectedItem = _CurrentConnection.InputObject;
					}
					catch
					{
					}
				}
				else
				{
					_ckTOEnable.Checked = false;
					_cmbTOConnectionEntry.Items.Add(_TOUserPath);
					_cmbTOConnectionEntry.SelectedIndex = 0;
					_tbTOUserPath.Text = "";
				}
			}
			else
			{
				_ckTOEnable.Checked = false;
				_cmbTOConnectionEntry.Items.Add(_TOUserPath);
				_cmbTOConnectionEntry.SelectedIndex = 0;
				_tbTOUserPath.Text = "";
			}
			

			// CYCLIC and COS allow output and advanced settings. POLLED allows output but not
			// advanced settings. STROBED forces output size 0, turns output off and enables only
			// the output-bit option.
			if ((_CurrentConnection.Type == DeviceNetConnection.ConnectionTypes.CYCLIC) || (_CurrentConnection.Type == DeviceNetConnection.ConnectionTypes.COS))
			{
				_ckOTEnable.Enabled = true;

				_ckOutputBit.Enabled = false;
				_ckOutputBit.Checked = false;

				_btnAdvanced.Enabled = true;
			}
			else if (_CurrentConnection.Type == DeviceNetConnection.ConnectionTypes.POLLED)
			{
				_ckOTEnable.Enabled = true;

				_ckOutputBit.Enabled = false;
				_ckOutputBit.Checked = false;

				_btnAdvanced.Enabled = false;
			}
			else if (_CurrentConnection.Type == DeviceNetConnection.ConnectionTypes.STROBED)
			{
				_numOTSize.Value = 0;

				_ckOTEnable.Checked = false;
				_ckOTEnable.Enabled = false;

				_ckOutputBit.Enabled = true;
				_ckOutputBit.Checked = _CurrentConnection.UseOutputBit;

				_btnAdvanced.Enabled = false;
			}

			_bUpdate = false;
		}


		#region Control Events
	
		#region General Settings
		/// <summary>
		/// Sets an error when the RPI is below the inhibit time. It also sets a warning when
		/// RPI*1000 is not a multiple of the cycle time. Example: cycle time 4000 with RPI 10 gives
		/// 10000 % 4000 = 2000, so a warning citing 4 appears, while RPI 8 gives 0 and clears it.
		/// The value is then stored as uiRPI.
		/// </summary>
		private void _numRPI_ValueChanged(object sender, EventArgs e)
		{
			if (_numRPI.Value < (decimal)_CurrentConnection.CoSCyclicSettings.InhibitTime)
			{
				StringBuilder sbError = new StringBuilder();

				sbError.AppendFormat(Strings.RPIError, _CurrentConnection.CoSCyclicSettings.InhibitTime);

				errorProvider.SetError(_numRPI, sbError.ToString());
			}
			else
			{
				errorProvider.SetError(_numRPI, "");
			}

			if ((_numRPI.Value != 0) && (_lCycleTime != 0) && ((_numRPI.Value * 1000) % _lCycleTime != 0))
			{
				StringBuilder sbWarning = new StringBuilder();

				sbWarning.AppendFormat(Strings.RPINotMultipleOfCycleTime, _lCycleTime / 1000);

				errorProvider.SetWarning(_numRPI, sbWarning.ToString());
			}
			else
			{
				errorProvider.SetWarning(_numRPI, "");
			}

			_CurrentConnection.uiRPI = (uint)_numRPI.Value;
		}

		private void _cmbTimeoutAction_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Indexes 0 to 2 follow the item order of the timeout combo; any other index leaves
			// TimeoutAction unchanged.
			switch (_cmbTimeoutAction.SelectedIndex)
			{
				case 0:
					_CurrentConnection.TimeoutAction = DeviceNetConnection.WatchdogTimeoutAction.TRANSITION_TO_TIMEOUT;
					break;
				case 1:
					_CurrentConnection.TimeoutAction = DeviceNetConnection.WatchdogTimeoutAction.AUTO_RESET;
					break;
				case 2:
					_CurrentConnection.TimeoutAction = DeviceNetConnection.WatchdogTimeoutAction.AUTO_DELETE;
					break;
			}
		}

		private void _cmbConnectionType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Runs only for user changes in new mode; rebuilds and edit mode leave the connection
			// type fixed.
			if (!_bUpdate && !_bEditMode)
			{
				if (!string.IsNullOrEmpty(_cmbConnectionType.Text))
				{
					if (_cmbConnectionType.Text.Equals(Strings.ConnectionTypeCyclic))
					{
						DeviceNetConnection connection;
						if (_editor.Device.IsGenericDevice)
						{
							connection = new DeviceNetConnection();
							connection.Type = DeviceNetConnection.ConnectionTypes.CYCLIC;
						}
						else
						{
							connection = _editor.Device.EDSFile.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionTypes.CYCLIC);
						}
						// Clone overwrites the working copy with the EDS template for the type, or
						// a bare connection for a generic device. The remembered acknowledge and
						// timeout settings are then copied back in.
						_CurrentConnection.Clone(connection);
						_CurrentConnection.CoSCyclicSettings.AcknowledgedConnection = _CosCyclicSettings.AcknowledgedConnection;
						_CurrentConnection.CoSCyclicSettings.Timeout = _CosCyclicSettings.Timeout;
						// A cyclic connection always gets inhibit time 0, so the RPI check below
						// can't fail on it.
						_CurrentConnection.CoSCyclicSettings.InhibitTime = 0;
					}
					else if (_cmbConnectionType.Text.Equals(Strings.ConnectionTypeCOS))
					{
						DeviceNetConnection connection2;
						if (_editor.Device.IsGenericDevice)
						{
							connection2 = new DeviceNetConnection();
							connection2.Type = DeviceNetConnection.ConnectionTypes.COS;
						}
						else
						{
							connection2 = _editor.Device.EDSFile.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionTypes.COS);
						}
						_CurrentConnection.Clone(connection2);

						_CurrentConnection.CoSCyclicSettings.AcknowledgedConnection = _CosCyclicSettings.AcknowledgedConnection;
						_CurrentConnection.CoSCyclicSettings.Timeout = _CosCyclicSettings.Timeout;
						// A COS connection always restarts at inhibit time 1, in both the
						// remembered settings and the connection.
						_CosCyclicSettings.InhibitTime = 1;
						_CurrentConnection.CoSCyclicSettings.InhibitTime = _CosCyclicSettings.InhibitTime;
					}
					else if (_cmbConnectionType.Text.Equals(Strings.ConnectionTypePolled))
					{
						DeviceNetConnection connection3;
						if (_editor.Device.IsGenericDevice)
						{
							connection3 = new DeviceNetConnection();
							connection3.Type = DeviceNetConnection.ConnectionTypes.POLLED;
						}
						else
						{
							connection3 = _editor.Device.EDSFile.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionTypes.POLLED);
						}
						_CurrentConnection.Clone(connection3);
					}
					else if (_cmbConnectionType.Text.Equals(Strings.ConnectionTypeStrobed))
					{
						DeviceNetConnection connection4;
						if (_editor.Device.IsGenericDevice)
						{
							connection4 = new DeviceNetConnection();
							connection4.Type = DeviceNetConnection.ConnectionTypes.STROBED;
						}
						else
						{
							connection4 = _editor.Device.EDSFile.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionTypes.STROBED);
						}
						_CurrentConnection.Clone(connection4);
					}
				}

				// Re-applies the RPI and timeout action from the controls, because the clone above
				// replaced those fields with the template's values.
				_numRPI_ValueChanged(null, null);

				_cmbTimeoutAction_SelectedIndexChanged(null, null);	

				UpdateControls();
			}
		}
		#endregion

		#region Scanner To Target
		/// <summary>
		/// Enables the output panels and sets OutputEnabled. When turned on, it re-validates the
		/// typed path at once; when turned off, it clears any path error.
		/// </summary>
		private void _ckOTEnable_CheckedChanged(object sender, EventArgs e)
		{
			_pnOTSettings.Enabled = _ckOTEnable.Checked;
			_pnOTSize.Enabled = _ckOTEnable.Checked;

			if (!_ckOTEnable.Checked)
			{
				_CurrentConnection.OutputEnabled = false;
				errorProvider.SetError(_tbOTUserPath, "");
			}
			else
			{
				_CurrentConnection.OutputEnabled = true;
				// Re-running the text handler parses the current path text into OutputObject now
				// that output is enabled.
				_tbOTUserPath_TextChanged(sender, e);
			}
		}

		/// <summary>
		/// Same as the output checkbox, but the input size sits inside _pnTOSettings, so one panel
		/// covers it.
		/// </summary>
		private void _ckTOEnable_CheckedChanged(object sender, EventArgs e)
		{
			_pnTOSettings.Enabled = _ckTOEnable.Checked;

			if (!_ckTOEnable.Checked)
			{
				_CurrentConnection.InputEnabled = false;
				errorProvider.SetError(_tbTOUserPath, "");
			}
			else
			{
				_CurrentConnection.InputEnabled = true;
				_tbTOUserPath_TextChanged(sender, e);
			}
		}

		#region Output Settings
		private void _cmbOTConnectionEntry_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_cmbOTConnectionEntry.SelectedItem != null)
			{
				DeviceNetIOEntry entry = _cmbOTConnectionEntry.SelectedItem as DeviceNetIOEntry;

				if (entry != null)
				{
					// Replaces OutputObject with a copy of the chosen entry, except during a
					// rebuild in edit mode, where the stored object is kept.
					if (!_bEditMode || !_bUpdate)
					{
						_CurrentConnection.OutputObject = new DeviceNetIOEntry();
						_CurrentConnection.OutputObject.Clone(entry);	
					}
					
					if (_CurrentConnection.OutputObject != null && _CurrentConnection.OutputObject.ConnectionPath != null)
					{
						// The path box is editable only for the user-defined entry in its fixed
						// last place; EDS entries show their path read-only.
						if (_CurrentConnection.OutputObject.IsUserDefinedIoEntry && _cmbOTConnectionEntry.SelectedIndex == _cmbOTConnectionEntry.Items.Count - 1)
						{
							//disable ReadOnly if it is a user defined path
							_tbOTUserPath.ReadOnly = false;
						}
						else
						{
							_tbOTUserPath.ReadOnly = true;
						}

						// Setting the text fires the TextChanged handler, which re-parses an
						// editable path into OutputObject.
						_tbOTUserPath.Text = _CurrentConnection.OutputObject.ConnectionPath.ToString();
						_numOTSize.Value = _CurrentConnection.OutputObject.Size;
					}
					else
					{
						_tbOTUserPath.ReadOnly = false;
						_tbOTUserPath.Text = "";
						_numOTSize.Value = 0;
					}
				}
			}
			else
			{
				bool bComboBoxMatch = false;

				if (_cmbOTConnectionEntry.SelectedItem != null)
				{
					DeviceNetIOEntry entry = _cmbOTConnectionEntry.SelectedItem as DeviceNetIOEntry;

					if (entry != null)
					{
						_tbOTUserPath.Text = entry.ConnectionPath.ToString();
						_numOTSize.Value = 0;

						bComboBoxMatch = true;
					}
				}
				
				if (!bComboBoxMatch)
				{
					_tbOTUserPath.Text = "";
					_numOTSize.Value = 0;
				}
			}
		}

		/// <summary>
		/// Runs only when output is enabled and the path is editable. It copies the selected entry
		/// and parses the text into a new EPath. On success that copy becomes OutputObject, with
		/// ConnectionPathSize set to the path length. On failure an error is shown and the previous
		/// OutputObject stays.
		/// </summary>
		private void _tbOTUserPath_TextChanged(object sender, EventArgs e)
		{
			if (_ckOTEnable.Checked && !_tbOTUserPath.ReadOnly)
			{
				DeviceNetIOEntry entry = new DeviceNetIOEntry();

				entry.Clone((DeviceNetIOEntry)_cmbOTConnectionEntry.SelectedItem);
				entry.ConnectionPath = new EPath();

				if (entry.ConnectionPath.SetEPath(_tbOTUserPath.Text, true))
				{
					_CurrentConnection.OutputObject = entry;
					_CurrentConnection.OutputObject.ConnectionPathSize = (ushort)entry.ConnectionPath.Length;

					errorProvider.SetError(_tbOTUserPath, "");
				}
				else
				{
					errorProvider.SetError(_tbOTUserPath, Strings.InvalidFormat);
				}
			}
			else
			{
				errorProvider.SetError(_tbOTUserPath, "");
			}
		}

		/// <summary>
		/// Size edits go to the current output object; without one they are dropped.
		/// </summary>
		private void _numOTSize_ValueChanged(object sender, EventArgs e)
		{
			if (_CurrentConnection.OutputObject != null)
			{
				_CurrentConnection.OutputObject.Size = (ushort)_numOTSize.Value;
			}
		}
		#endregion

		#region Input Settings
		private void _cmbTOConnectionEntry_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_cmbTOConnectionEntry.SelectedItem != null)
			{
				DeviceNetIOEntry entry = _cmbTOConnectionEntry.SelectedItem as DeviceNetIOEntry;

				if (entry != null)
				{
					// Same rule as the output list: a rebuild in edit mode keeps the stored input
					// object.
					if (!_bEditMode || !_bUpdate)
					{
						_CurrentConnection.InputObject = new DeviceNetIOEntry();
						_CurrentConnection.InputObject.Clone(entry);
					}
					
					if (_CurrentConnection.InputObject != null && _CurrentConnection.InputObject.ConnectionPath != null)
					{
						if (_CurrentConnection.InputObject.IsUserDefinedIoEntry && _cmbTOConnectionEntry.SelectedIndex == _cmbTOConnectionEntry.Items.Count - 1)
						{
							//disable ReadOnly if it is a user defined path
							_tbTOUserPath.ReadOnly = false;
						}
						else
						{
							_tbTOUserPath.ReadOnly = true;
						}

						_tbTOUserPath.Text = _CurrentConnection.InputObject.ConnectionPath.ToString();
						_numTOSize.Value = _CurrentConnection.InputObject.Size;
					}
					else
					{
						_tbTOUserPath.ReadOnly = false;
						_tbTOUserPath.Text = "";
						_numTOSize.Value = 0;
					}
				}
			}
			else
			{
				bool bComboBoxMatch = false;

				if (_cmbTOConnectionEntry.SelectedItem != null)
				{
					DeviceNetIOEntry entry = _cmbTOConnectionEntry.SelectedItem as DeviceNetIOEntry;

					if (entry != null)
					{
						_tbTOUserPath.Text = entry.ConnectionPath.ToString();
						_numTOSize.Value = entry.Size;

						bComboBoxMatch = true;
					}
				}

				if (!bComboBoxMatch)
				{
					_tbTOUserPath.Text = "";
					_numTOSize.Value = 0;
				}
			}
		}

		/// <summary>
		/// Input counterpart of _tbOTUserPath_TextChanged: it parses the text into a copy of the
		/// selected entry and stores it only on success.
		/// </summary>
		private void _tbTOUserPath_TextChanged(object sender, EventArgs e)
		{
			if (_ckTOEnable.Checked && !_tbTOUserPath.ReadOnly)
			{
				DeviceNetIOEntry entry = new DeviceNetIOEntry();

				entry.Clone((DeviceNetIOEntry)_cmbTOConnectionEntry.SelectedItem);
				entry.ConnectionPath = new EPath();

				if (entry.ConnectionPath.SetEPath(_tbTOUserPath.Text, true))
				{
					_CurrentConnection.InputObject = entry;
					_CurrentConnection.InputObject.ConnectionPathSize = (ushort)entry.ConnectionPath.Length;

					errorProvider.SetError(_tbTOUserPath, "");
				}
				else
				{
					errorProvider.SetError(_tbTOUserPath, Strings.InvalidFormat);
				}
			}
			else
			{
				errorProvider.SetError(_tbTOUserPath, "");
			}
		}

		private void _numTOSize_ValueChanged(object sender, EventArgs e)
		{
			if (_CurrentConnection.InputObject != null)
			{
				_CurrentConnection.InputObject.Size = (ushort)_numTOSize.Value;
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Shared by both path boxes. Whitespace and control keys such as backspace pass as typed.
		/// Letters A to F are upper-cased, digits pass, and every other key is swallowed.
		/// </summary>
		private void _HexPath_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (char.IsWhiteSpace(e.KeyChar) || // white space is allowed
				char.IsControl(e.KeyChar))
			{
				return;
			}

			char c = Char.ToUpperInvariant(e.KeyChar);
			if ((!char.IsDigit(c)) && (c != 'A') && (c != 'B') && (c != 'C') && (c != 'D') && (c != 'E') && (c != 'F'))
			{
				e.Handled = true;
				return;
			}
			else
			{
				e.KeyChar = c;
			}
		}

		/// <summary>
		/// Normalises an editable, error-free path when focus leaves the box. It splits on spaces,
		/// drops empty tokens and pads one-character tokens with a leading zero. Example: " 1  20
		/// 5" becomes "01 20 05". Longer tokens are kept as they are, and an empty result sets an
		/// error.
		/// </summary>
		private void _tbConnectionPath_Leave(object sender, EventArgs e)
		{
			TextBox textBox = sender as TextBox;

			if (textBox.ReadOnly)
				return; // nothing to do

			if (errorProvider.GetError(textBox) != "")
				return; // has error - keep text
			
			string[] s = textBox.Text.Trim().Split(' ');
			StringBuilder sb = new StringBuilder();

			foreach (string t in s)
			{
				if (t == "")
					continue;
				if (t.Length == 1)
					sb.Append("0");
				sb.Append(t);
				sb.Append(" ");
			}

			// Setting Text fires the TextChanged handler, which re-parses the normalised path.
			textBox.Text = sb.ToString().TrimEnd();

			if(textBox.Text.Length == 0)
				errorProvider.SetError(textBox, Strings.NoConnectionPathSpecified);
		}

		private void _ckOutputBit_CheckedChanged(object sender, EventArgs e)
		{
			_CurrentConnection.UseOutputBit = _ckOutputBit.Checked;
		}

		/// <summary>
		/// On OK the returned settings replace both the remembered and the connection's settings.
		/// The RPI is then checked again against the new inhibit time; the cycle-time warning is
		/// not rechecked here.
		/// </summary>
		private void _btnAdvanced_Click(object sender, EventArgs e)
		{
			_AdvancedDialog.SetForm(_CurrentConnection.uiRPI, _CurrentConnection.Type, _CosCyclicSettings);
			if(_AdvancedDialog.ShowDialog(this) == DialogResult.OK)
			{
				_CosCyclicSettings = _AdvancedDialog.GetForm();
				_CurrentConnection.CoSCyclicSettings = _CosCyclicSettings;

				if (_CurrentConnection.uiRPI < _CurrentConnection.CoSCyclicSettings.InhibitTime)
				{
					StringBuilder sbError = new StringBuilder();

					sbError.AppendFormat(Strings.RPIError, _CurrentConnection.CoSCyclicSettings.InhibitTime);

					errorProvider.SetError(_numRPI, sbError.ToString());
				}
				else
				{
					errorProvider.SetError(_numRPI, "");
				}
			}
		}

		private void _btnInfo_Click(object sender, EventArgs e)
		{
			// The info dialog is shown modally with no owner, and its result is ignored.
			Info info = new Info();
			info.SetForm((DeviceNetDevice)_editor.Device);
			info.ShowDialog();
		}

		#endregion
		#endregion

		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and lays out the controls and wires each event handler; _numRPI starts at its
		/// minimum of 1, and both path boxes start read-only.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceNetConnectionForm));
			this._lblTimeOutAction = new Label();
			this._lblOTSize = new Label();
			this._numRPI = new NumericUpDown();
			this._lblRPI = new Label();
			this._tbOTUserPath = new TextBox();
			this._lblConnectionType = new Label();
			this._grpGenericSettings = new GroupBox();
			this._btnInfo = new Button();
			this._cmbConnectionType = new ExtendedComboBox();
			this._cmbTimeoutAction = new ExtendedComboBox();
			this._btnAdvanced = new Button();
			this._grpScannerToTarget = new GroupBox();
			this._pnOTSize = new Panel();
			this._numOTSize = new NumericUpDown();
			this._pnOTSettings = new Panel();
			this.label3 = new Label();
			this.label1 = new Label();
			this._cmbOTConnectionEntry = new ExtendedComboBox();
			this._ckOTEnable = new CheckBox();
			this._ckOutputBit = new CheckBox();
			this._btnOk = new Button();
			this._btnCancel = new Button();
			this._grpTargetToScanner = new GroupBox();
			this._pnTOSettings = new Panel();
			this.label4 = new Label();
			this.label2 = new Label();
			this._numTOSize = new NumericUpDown();
			this._tbTOUserPath = new TextBox();
			this._cmbTOConnectionEntry = new ExtendedComboBox();
			this._lblTOSize = new Label();
			this._ckTOEnable = new CheckBox();
			this.errorProvider = new ExtendedErrorProvider();
			((System.ComponentModel.ISupportInitialize)(this._numRPI)).BeginInit();
			this._grpGenericSettings.SuspendLayout();
			this._grpScannerToTarget.SuspendLayout();
			this._pnOTSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numOTSize)).BeginInit();
			this._pnOTSettings.SuspendLayout();
			this._grpTargetToScanner.SuspendLayout();
			this._pnTOSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numTOSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _lblTimeOutAction
			// 
			resources.ApplyResources(this._lblTimeOutAction, "_lblTimeOutAction");
			this._lblTimeOutAction.Name = "_lblTimeOutAction";
			// 
			// _lblOTSize
			// 
			resources.ApplyResources(this._lblOTSize, "_lblOTSize");
			this._lblOTSize.Name = "_lblOTSize";
			// 
			// _numRPI
			// 
			resources.ApplyResources(this._numRPI, "_numRPI");
			this._numRPI.Maximum = new decimal(new int[] { 4294967, 0, 0, 0 });
			this._numRPI.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this._numRPI.Name = "_numRPI";
			this._numRPI.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this._numRPI.ValueChanged += new EventHandler(this._numRPI_ValueChanged);
			// 
			// _lblRPI
			// 
			resources.ApplyResources(this._lblRPI, "_lblRPI");
			this._lblRPI.Name = "_lblRPI";
			// 
			// _tbOTUserPath
			// 
			resources.ApplyResources(this._tbOTUserPath, "_tbOTUserPath");
			this._tbOTUserPath.Name = "_tbOTUserPath";
			this._tbOTUserPath.ReadOnly = true;
			this._tbOTUserPath.TextChanged += new EventHandler(this._tbOTUserPath_TextChanged);
			this._tbOTUserPath.KeyPress += new KeyPressEventHandler(this._HexPath_KeyPress);
			this._tbOTUserPath.Leave += new EventHandler(this._tbConnectionPath_Leave);
			// 
			// _lblConnectionType
			// 
			resources.ApplyResources(this._lblConnectionType, "_lblConnectionType");
			this._lblConnectionType.Name = "_lblConnectionType";
			// 
			// _grpGenericSettings
			// 
			this._grpGenericSettings.Controls.Add(this._btnInfo);
			this._grpGenericSettings.Controls.Add(this._cmbConnectionType);
			this._grpGenericSettings.Controls.Add(this._lblRPI);
			this._grpGenericSettings.Controls.Add(this._numRPI);
			this._grpGenericSettings.Controls.Add(this._lblTimeOutAction);
			this._grpGenericSettings.Controls.Add(this._cmbTimeoutAction);
			this._grpGenericSettings.Controls.Add(this._btnAdvanced);
			this._grpGenericSettings.Controls.Add(this._lblConnectionType);
			resources.ApplyResources(this._grpGenericSettings, "_grpGenericSettings");
			this._grpGenericSettings.Name = "_grpGenericSettings";
			this._grpGenericSettings.TabStop = false;
			// 
			// _btnInfo
			// 
			resources.ApplyResources(this._btnInfo, "_btnInfo");
			this._btnInfo.Name = "_btnInfo";
			this._btnInfo.UseVisualStyleBackColor = true;
			this._btnInfo.Click += new EventHandler(this._btnInfo_Click);
			// 
			// _cmbConnectionType
			// 
			this._cmbConnectionType.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmbConnectionType.FormattingEnabled = true;
			this._cmbConnectionType.Items.AddRange(new object[] {
				resources.GetString("_cmbConnectionType.Items"),
				resources.GetString("_cmbConnectionType.Items1"),
				resources.GetString("_cmbConnectionType.Items2"),
				resources.GetString("_cmbConnectionType.Items3")});
			resources.ApplyResources(this._cmbConnectionType, "_cmbConnectionType");
			this._cmbConnectionType.Name = "_cmbConnectionType";
			this._cmbConnectionType.SelectedIndexChanged += new EventHandler(this._cmbConnectionType_SelectedIndexChanged);
			// 
			// _cmbTimeoutAction
			// 
			this._cmbTimeoutAction.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmbTimeoutAction.FormattingEnabled = true;
			this._cmbTimeoutAction.Items.AddRange(new object[] {
				resources.GetString("_cmbTimeoutAction.Items"),
				resources.GetString("_cmbTimeoutAction.Items1"),
				resources.GetString("_cmbTimeoutAction.Items2")});
			resources.ApplyResources(this._cmbTimeoutAction, "_cmbTimeoutAction");
			this._cmbTimeoutAction.Name = "_cmbTimeoutAction";
			this._cmbTimeoutAction.SelectedIndexChanged += new EventHandler(this._cmbTimeoutAction_SelectedIndexChanged);
			// 
			// _btnAdvanced
			// 
			resources.ApplyResources(this._btnAdvanced, "_btnAdvanced");
			this._btnAdvanced.Name = "_btnAdvanced";
			this._btnAdvanced.UseVisualStyleBackColor = true;
			this._btnAdvanced.Click += new EventHandler(this._btnAdvanced_Click);
			// 
			// _grpScannerToTarget
			// 
			this._grpScannerToTarget.Controls.Add(this._pnOTSize);
			this._grpScannerToTarget.Controls.Add(this._pnOTSettings);
			this._grpScannerToTarget.Controls.Add(this._ckOTEnable);
			this._grpScannerToTarget.Controls.Add(this._ckOutputBit);
			resources.ApplyResources(this._grpScannerToTarget, "_grpScannerToTarget");
			this._grpScannerToTarget.Name = "_grpScannerToTarget";
			this._grpScannerToTarget.TabStop = false;
			// 
			// _pnOTSize
			// 
			this._pnOTSize.Controls.Add(this._numOTSize);
			this._pnOTSize.Controls.Add(this._lblOTSize);
			resources.ApplyResources(this._pnOTSize, "_pnOTSize");
			this._pnOTSize.Name = "_pnOTSize";
			// 
			// _numOTSize
			// 
			resources.ApplyResources(this._numOTSize, "_numOTSize");
			this._numOTSize.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this._numOTSize.Name = "_numOTSize";
			this._numOTSize.ValueChanged += new EventHandler(this._numOTSize_ValueChanged);
			// 
			// _pnOTSettings
			// 
			this._pnOTSettings.Controls.Add(this.label3);
			this._pnOTSettings.Controls.Add(this.label1);
			this._pnOTSettings.Controls.Add(this._tbOTUserPath);
			this._pnOTSettings.Controls.Add(this._cmbOTConnectionEntry);
			resources.ApplyResources(this._pnOTSettings, "_pnOTSettings");
			this._pnOTSettings.Name = "_pnOTSettings";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _cmbOTConnectionEntry
			// 
			this._cmbOTConnectionEntry.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmbOTConnectionEntry.FormattingEnabled = true;
			resources.ApplyResources(this._cmbOTConnectionEntry, "_cmbOTConnectionEntry");
			this._cmbOTConnectionEntry.Name = "_cmbOTConnectionEntry";
			this._cmbOTConnectionEntry.SelectedIndexChanged += new EventHandler(this._cmbOTConnectionEntry_SelectedIndexChanged);
			// 
			// _ckOTEnable
			// 
			resources.ApplyResources(this._ckOTEnable, "_ckOTEnable");
			this._ckOTEnable.Name = "_ckOTEnable";
			this._ckOTEnable.UseVisualStyleBackColor = true;
			this._ckOTEnable.CheckedChanged += new EventHandler(this._ckOTEnable_CheckedChanged);
			// 
			// _ckOutputBit
			// 
			resources.ApplyResources(this._ckOutputBit, "_ckOutputBit");
			this._ckOutputBit.Name = "_ckOutputBit";
			this._ckOutputBit.UseVisualStyleBackColor = true;
			this._ckOutputBit.CheckedChanged += new EventHandler(this._ckOutputBit_CheckedChanged);
			// 
			// _btnOk
			// 
			this._btnOk.DialogResult = DialogResult.OK;
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.Name = "_btnOk";
			this._btnOk.UseVisualStyleBackColor = true;
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// _grpTargetToScanner
			// 
			this._grpTargetToScanner.Controls.Add(this._pnTOSettings);
			this._grpTargetToScanner.Controls.Add(this._ckTOEnable);
			resources.ApplyResources(this._grpTargetToScanner, "_grpTargetToScanner");
			this._grpTargetToScanner.Name = "_grpTargetToScanner";
			this._grpTargetToScanner.TabStop = false;
			// 
			// _pnTOSettings
			// 
			this._pnTOSettings.Controls.Add(this.label4);
			this._pnTOSettings.Controls.Add(this.label2);
			this._pnTOSettings.Controls.Add(this._numTOSize);
			this._pnTOSettings.Controls.Add(this._tbTOUserPath);
			this._pnTOSettings.Controls.Add(this._cmbTOConnectionEntry);
			this._pnTOSettings.Controls.Add(this._lblTOSize);
			resources.ApplyResources(this._pnTOSettings, "_pnTOSettings");
			this._pnTOSettings.Name = "_pnTOSettings";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _numTOSize
			// 
			resources.ApplyResources(this._numTOSize, "_numTOSize");
			this._numTOSize.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this._numTOSize.Name = "_numTOSize";
			this._numTOSize.ValueChanged += new EventHandler(this._numTOSize_ValueChanged);
			// 
			// _tbTOUserPath
			// 
			resources.ApplyResources(this._tbTOUserPath, "_tbTOUserPath");
			this._tbTOUserPath.Name = "_tbTOUserPath";
			this._tbTOUserPath.ReadOnly = true;
			this._tbTOUserPath.TextChanged += new EventHandler(this._tbTOUserPath_TextChanged);
			this._tbTOUserPath.KeyPress += new KeyPressEventHandler(this._HexPath_KeyPress);
			this._tbTOUserPath.Leave += new EventHandler(this._tbConnectionPath_Leave);
			// 
			// _cmbTOConnectionEntry
			// 
			this._cmbTOConnectionEntry.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmbTOConnectionEntry.FormattingEnabled = true;
			resources.ApplyResources(this._cmbTOConnectionEntry, "_cmbTOConnectionEntry");
			this._cmbTOConnectionEntry.Name = "_cmbTOConnectionEntry";
			this._cmbTOConnectionEntry.SelectedIndexChanged += new EventHandler(this._cmbTOConnectionEntry_SelectedIndexChanged);
			// 
			// _lblTOSize
			// 
			resources.ApplyResources(this._lblTOSize, "_lblTOSize");
			this._lblTOSize.Name = "_lblTOSize";
			// 
			// _ckTOEnable
			// 
			resources.ApplyResources(this._ckTOEnable, "_ckTOEnable");
			this._ckTOEnable.Name = "_ckTOEnable";
			this._ckTOEnable.UseVisualStyleBackColor = true;
			this._ckTOEnable.CheckedChanged += new EventHandler(this._ckTOEnable_CheckedChanged);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// DeviceNetConnectionForm
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.ControlBox = false;
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._grpTargetToScanner);
			this.Controls.Add(this._grpGenericSettings);
			this.Controls.Add(this._grpScannerToTarget);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceNetConnectionForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._numRPI)).EndInit();
			this._grpGenericSettings.ResumeLayout(false);
			this._grpGenericSettings.PerformLayout();
			this._grpScannerToTarget.ResumeLayout(false);
			this._grpScannerToTarget.PerformLayout();
			this._pnOTSize.ResumeLayout(false);
			this._pnOTSize.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._numOTSize)).EndInit();
			this._pnOTSettings.ResumeLayout(false);
			this._pnOTSettings.PerformLayout();
			this._grpTargetToScanner.ResumeLayout(false);
			this._grpTargetToScanner.PerformLayout();
			this._pnTOSettings.ResumeLayout(false);
			this._pnTOSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._numTOSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

	}
}

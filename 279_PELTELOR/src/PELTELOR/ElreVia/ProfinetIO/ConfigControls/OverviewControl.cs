/*
 * Shows each PROFINET IO slave device of a controller configuration as one row of a tree table,
 * lets cells for station name, IP settings and communication settings be edited in place, and
 * offers two commands that act on the selected rows. The editor calls register first, which
 * creates an OverviewConfigController that subscribes to the global config-reload event. Reload
 * and that event both go through the controller's DisplayData, which fetches the current
 * PNIOConfig and has the control rebuild one OverviewConfigStationNode per slave. Cell edits flow
 * from the column editors into the node's SetValue, which stores them through ConfigManager, and
 * unregister detaches the event handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_controller_overview.htm")]
    public partial class OverviewControl : UserControl, IEditorPage3
	{
		/// <summary>
		/// Tree model that holds one root node per slave; DisplayData clears and refills it.
		/// </summary>
		private OverviewConfigModel _configModel;
		/// <summary>
		/// Source of the device icons, created in register; DisplayData uses it, so register must
		/// have run before any data is shown.
		/// </summary>
		private IHasDynamicIcons icons;

		/// <summary>
		/// Both stay null until register runs; Reload, unregister and both toolbar commands
		/// dereference configController.
		/// </summary>
		private PNIOMasterConnectorEditor _editor;
		private OverviewConfigController configController = null;

        /// <summary>
        /// The designer leaves the model null, so the overview model is attached here, and some
        /// designer settings are overridden: multi-select lets the bulk commands act on several
        /// rows, and root lines are hidden because every row is a root node.
        /// </summary>
        public OverviewControl()
        {
            this.InitializeComponent();
			
			_configModel = new OverviewConfigModel(this);
			_treeTable.Model = _configModel;

			_treeTable.MultiSelect = true;
			_treeTable.ShowRootLines = false;
			_treeTable.KeepColumnWidthsAdjusted = true;
			_treeTable.DoNotShrinkColumnsAutomatically = true;
        }

		#region IEditorPage implementation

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
			get { return Strings.PNIOOverviewPage_Name; }
		}

		/// <summary>
		/// The page has no text selection, so all three outputs are zero.
		/// </summary>
		public void GetSelection(out long lPosition, out short sOffset, out int nLength)
		{
			lPosition = 0;
			sOffset = 0;
			nLength = 0;
		}

		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(object tag)
		{
		}

		public void Select(long nPosition, int nLength)
		{
		}

		/// <summary>
		/// Returns false for every command, so no standard command is offered on this page.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		#endregion

		#region IEditorPage3 implementation

		internal PNIOMasterConnectorEditor ConnectorEditor
		{
			get { return _editor; }
		}

		public string PageIdentifier
		{
			get { return "PNIOConfigOverview"; }
		}


		/// <summary>
		/// Creating the controller subscribes it to PNConfigReloaded, so every register needs a
		/// matching unregister.
		/// </summary>
		internal void register(PNIOMasterConnectorEditor editor)
		{
			this._editor = editor;
			icons = APEnvironment.CreateDeviceEditorFactoryAsIHasDynamicIcons();

			configController = new OverviewConfigController(this);
		}

		/// <summary>
		/// Disposing the controller removes its reload handler, so the control stops refreshing
		/// after this.
		/// </summary>
		internal void unregister(PNIOMasterConnectorEditor editor)
		{
			configController.Dispose();
		}

		/// <summary>
		/// The controller fetches the current config and records its refresh counter before
		/// redrawing.
		/// </summary>
		internal void Reload()
		{
			configController.DisplayData();
		}

		#endregion

		/// <summary>
		/// Rebuilds every row from scratch. BeginUpdate/EndUpdate in finally keeps the view from
		/// redrawing per node and re-enables drawing even when a node fails; the exception then
		/// reaches the controller, which shows it. One CommunicationModel built from the controller
		/// config is shared by all station nodes.
		/// </summary>
		internal void DisplayData(PNIOConfig pnConfig)
		{
			_treeTable.BeginUpdate();
			try
			{
				_configModel.ClearRootNodes();

				CommunicationModel controllerCom = CommunicationModel.Create(pnConfig);
				foreach (SlaveConfig slaveConfig in pnConfig.slaveDevices)
				{
					OverviewConfigStationNode node = new OverviewConfigStationNode(slaveConfig, controllerCom,  _configModel, _configModel.Sentinel);
					// Each slave's icon comes from the project object stub found by its guid.
					IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_editor.projectHandle, slaveConfig.guid);
					System.Drawing.Icon icon = icons.GetSmallIcon(metaObject);
					node.Icon = icon;
					_configModel.AddRootNode(node);
				}
			}
			finally
			{
				_treeTable.EndUpdate();
			}
		}

		#region ExecuteCommand

		/// <summary>
		/// Toolbar button and context-menu item call the same method, so both act identically.
		/// </summary>
		private void _DefaultIpButton_Click(object sender, System.EventArgs e)
		{
			ExecuteDefaultIP();
		}

		private void DefaultIPMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteDefaultIP();
		}

		private void _IOUpdateIntervalButton_Click(object sender, EventArgs e)
		{
			ExecuteUpdateComSettings();
		}

		private void IOUpdateMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteUpdateComSettings();
		}

		/// <summary>
		/// Groups the selected slaves by device identity, builds one CommunicationModel per
		/// identity, shows a dialog seeded from the controller defaults and applies the chosen
		/// settings to each slave that got a model, all inside one undo step.
		/// </summary>
		private void ExecuteUpdateComSettings()
		{
			List<SlaveConfig> selectedSlaves = GetSelectedSlaves();
			// With an empty selection nothing happens and no dialog is shown.
			if (selectedSlaves.Count > 0)
			{
				PNIOConfig pnConfig = configController.PNConfig;
				if (pnConfig != null)
				{
					List<CommunicationModel> newGSDDevices = new List<CommunicationModel>();
					Dictionary<SlaveConfig, CommunicationModel> equalGSDDevices = new Dictionary<SlaveConfig, CommunicationModel>();
					foreach (SlaveConfig slaveConfig in selectedSlaves)
					{
						// The try is per slave: a failure skips only that slave, which then gets
						// no entry and is left unchanged when settings are applied.
						try
						{
							IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(slaveConfig.projectHandle, slaveConfig.Guid);
							IList<IConnector> moduleConnectors = info.FindConnectors(81, ConnectorRole.Child);
							foreach (IConnector connector in moduleConnectors)
							{
								if (ConfigManager.CheckChildConnectorUsed(connector))
								{
									// Reuses a model already built for a slave with the same type,
									// id and version; for example, two selected slaves of the same
									// device share one model built once. A slave with several used
									// connectors finds its own earlier entry here.
									List<CommunicationModel> coms = equalGSDDevices.Where((KeyValuePair<SlaveConfig, CommunicationModel> entry) => {
																				return entry.Key.deviceID.Type == slaveConfig.deviceID.Type &&
																					entry.Key.deviceID.Id == slaveConfig.deviceID.Id &&
																					entry.Key.deviceID.Version == slaveConfig.deviceID.Version;
																			}).Select((KeyValuePair<SlaveConfig, CommunicationModel> entry) => {
																				return entry.Value;
																			}).ToList();

									//found a new GSD device or module
									CommunicationModel com = null;
									if (coms.Count == 0)
									{
										// Tries the slave config first and falls back to the
										// device access point read from the connector; if both
										// give nothing, the slave gets no entry.
										com = CommunicationModel.Create(slaveConfig);
										if (com != null)
										{
											com.AdjustDefaultComSettings(pnConfig.masterConfig);
											newGSDDevices.Add(com);
										}
										if (com == null)
										{
											DeviceAccessPointItemT dap = GSDML_Schema.GsdmlUtil.GetDAP(connector);
											if(dap != null)
											{
												com = new Config.CommunicationModel();
												com.Init(dap);
												com.UpdateDefaults();
												com.AdjustDefaultComSettings(pnConfig.masterConfig);
												newGSDDevices.Add(com);
											}
										}
									}
									else
									{
										com = coms[0];
									}

									if (com != null)
									{
										equalGSDDevices[slaveConfig] = com;
									}
								}
							}
						}
						catch (Exception)
						{
							//ignore exception to load remaining conns
						}
					}

					try
					{
						// The dialog is seeded from the controller's defaults and reduction, not
						// from any slave's current values.
						CommunicationModel controllerCom = CommunicationModel.Create(pnConfig);
						CommunicationModel controllerNode = controllerCom;
						controllerNode.UpdateDefaults();

						SlaveParameterModel comParams = new SlaveParameterModel();
						comParams.InitDefaults(controllerNode, 32, controllerNode.Reduction);

						CommunicationForm dlg = new CommunicationForm();
						dlg.Init(comParams);
						if (dlg.ShowDialog(this) == DialogResult.OK)
						{
							int projectHandle = pnConfig.projectHandle;
							ConfigManager configMgr = APEnvironment.ConfigController.ConfigManager;
							IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(projectHandle);
							// All per-slave updates form one compound undo action, closed in
							// finally even if an update throws.
							undoMgr.BeginCompoundAction("PN Bulk Update");
							try
							{
								ICommunicationModel userSettings = dlg.ComSettings;
								foreach (SlaveConfig slaveConfig in selectedSlaves)
								{
									CommunicationModel equalCom = null;
									if (equalGSDDevices.TryGetValue(slaveConfig, out equalCom))
									{

										RT_Class rt_class = userSettings.RTClass;
										// The plain RT class 1 choice becomes the legacy variant
										// for devices whose model reports LegacyRTClass.
										if (rt_class == RT_Class.RT_CLASS_1 && equalCom.LegacyRTClass)
										{
											rt_class = RT_Class.RT_CLASS_1_Legacy;
										}

										// Works on a copy, so the stored parameters change only
										// through UpdateSlaveComSettings.
										SlaveParamters newSlaveParams = slaveConfig.slaveParams.Copy();
										newSlaveParams.RTClass = (ushort)rt_class;
										newSlaveParams.SendClock = userSettings.SendClock;
										newSlaveParams.ReductionRatio = userSettings.Reduction;
										// Phase may not exceed the reduction ratio; e.g. phase 3
										// with a new reduction of 2 is reset to 0, which the Phase
										// column shows as "-".
										if (newSlaveParams.Phase > newSlaveParams.ReductionRatio)
										{
											//reset illegal phase
											newSlaveParams.Phase = 0;
										}
										newSlaveParams.WatchdogInterval = userSettings.DataholdFactor;
										newSlaveParams.VLANID = userSettings.VLANID;

										//validate com settings
										if (equalCom.UpdateData(rt_class, userSettings.SendClock, userSettings.Reduction, newSlaveParams.Phase, userSettings.DataholdFactor))
										{
											//send notifications
											configMgr.UpdateSlaveComSettings(slaveConfig.projectHandle, slaveConfig.guid, newSlaveParams);
										}
									}
								}
							}
							finally
							{
								undoMgr.EndCompoundAction();
							}
						}
					}
					catch (Exception err)
					{
						// One message covers any failure in building the dialog or storing; slaves
						// after the failing one are not updated.
						APEnvironment.MessageService.Error("Error Storing Data: " + err.Message, "ErrorSavingOverviewData");
					}
				}
			}
		}

		/// <summary>
		/// Unlike the communication command, there is no selection-count check: the selected
		/// slaves, possibly none, go straight to AdjustSlaveIPSettings.
		/// </summary>
		private void ExecuteDefaultIP()
		{
			List<SlaveConfig> selectedSlaves = GetSelectedSlaves();
			PNIOConfig pnConfig = configController.PNConfig;
			if (pnConfig != null)
			{
				ConfigManager.AdjustSlaveIPSettings(pnConfig, pnConfig.masterConfig, selectedSlaves);
			}
		}

		/// <summary>
		/// Maps each selected view node to its model node and keeps only station nodes; the result
		/// is an empty list, never null, when nothing is selected.
		/// </summary>
		private List<SlaveConfig> GetSelectedSlaves()
		{
			List<SlaveConfig> newSlaves = new List<SlaveConfig>();
			if (_treeTable.SelectedNodes != null)
			{
				foreach (PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node in _treeTable.SelectedNodes)
				{
					OverviewConfigStationNode configStation = this._treeTable.GetModelNode(node) as OverviewConfigStationNode;
					if (configStation != null)
					{
						newSlaves.Add(configStation.SlaveConfig as SlaveConfig);
					}
				}
			}
			return newSlaves;
		}

		#endregion
    }

	/// <summary>
	/// Links the control to the global configuration: it fetches the config through the editor and
	/// redraws on reload only when the config's refresh counter has changed.
	/// </summary>
	internal class OverviewConfigController : IDisposable
	{
		internal OverviewConfigController(OverviewControl control)
		{
			this.control = control;

			APEnvironment.ConfigController.PNConfigReloaded += ProjectChanged;
		}

		/// <summary>
		/// Fetched from the editor on every access, never cached.
		/// </summary>
		internal PNIOConfig PNConfig
		{
			get { return control.ConnectorEditor.GetPNConfig(); }
		}

		/// <summary>
		/// The counter is recorded before drawing so a later reload event carrying the same counter
		/// is skipped; any error is shown as a message instead of thrown.
		/// </summary>
		internal void DisplayData()
		{
			try
			{
				PNIOConfig pnConfig = PNConfig;
				if (pnConfig != null)
				{
					this.refreshCount = pnConfig.refreshCount;
					this.control.DisplayData(pnConfig);
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error("Error Displaying Data: " + ex.Message, "ErrorDisplayOverviewData");
			}
		}

		/// <summary>
		/// E.g. with 5 recorded, a reload whose config still has counter 5 does nothing, while
		/// counter 6 triggers a full redraw.
		/// </summary>
		private void ProjectChanged(object sender, EventArgs e)
		{
			PNIOConfig pnConfig = PNConfig;
			if (pnConfig != null && pnConfig.refreshCount != this.refreshCount)
			{
				DisplayData();
			}
		}

		/// <summary>
		/// Must run (via unregister), because the global event otherwise keeps a reference to this
		/// controller and its control.
		/// </summary>
		public void Dispose()
		{
			APEnvironment.ConfigController.PNConfigReloaded -= ProjectChanged;
		}

		internal int PrimaryProjectHandle
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
		}

		private readonly OverviewControl control;
		/// <summary>
		/// Starts at 0, so the first reload whose config has a nonzero counter redraws.
		/// </summary>
		private UInt32 refreshCount = 0;
		private TopologyConfigUtil configUtil = new TopologyConfigUtil();
	}

	/// <summary>
	/// Defines the ten columns in the order OverviewConfigColumn numbers them; the last argument
	/// marks a column editable. Each of the four communication columns gets its own
	/// CommunicationSettingsEditor bound to the parent control.
	/// </summary>
	internal class OverviewConfigModel : DefaultTreeTableModel
	{
		internal OverviewConfigModel(OverviewControl parent)
		{
			AddColumn(string.Empty, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			AddColumn("Device", HorizontalAlignment.Left,
				new IconLabelTreeTableViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(ScanRes.ColumnStationName, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, new OverviewStationnameCellEditor(), true);
			AddColumn(ScanRes.ColumnIP, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, new OverviewIPAddressCellEditor(), true);
			AddColumn(ScanRes.ColumnSubnetMask, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, new OverviewIPAddressCellEditor(), true);
			AddColumn(ScanRes.ColumnGateway, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, new OverviewIPAddressCellEditor(), true);
			AddColumn("RT Class", HorizontalAlignment.Right,
				LabelTreeTableViewRenderer.NormalString, new CommunicationSettingsEditor(parent), true);
			AddColumn("SendClock", HorizontalAlignment.Right,
				LabelTreeTableViewRenderer.NormalString, new CommunicationSettingsEditor(parent), true);
			AddColumn("Reduction", HorizontalAlignment.Right,
				LabelTreeTableViewRenderer.NormalString, new CommunicationSettingsEditor(parent), true);
			AddColumn("Phase", HorizontalAlignment.Right,
				LabelTreeTableViewRenderer.NormalString, new CommunicationSettingsEditor(parent), true);
		}
	}

	/// <summary>
	/// These indices must match the AddColumn order in OverviewConfigModel.
	/// </summary>
	internal class OverviewConfigColumn
	{
		public const int Index = 0;
		public const int Device = 1;
		public const int Stationname = 2;
		public const int IP = 3;
		public const int SubnetMask = 4;
		public const int Gateway = 5;
		public const int RTClass = 6;
		public const int SendClock = 7;
		public const int Reduction = 8;
		public const int Phase = 9;
	}

	/// <summary>
	/// One row per slave device: values are read from the slave object, while edits are stored
	/// through ConfigManager without changing that object directly.
	/// </summary>
	internal class OverviewConfigStationNode : AbstractTreeNode, ITreeTableNode2
	{
		internal CommunicationModel ControllerComSettings { get; set; }
		internal PNDevice SlaveConfig { get; set; }

		public OverviewConfigStationNode(PNDevice slaveConfig, CommunicationModel controllerCom, ITreeTableModel treeTableModel, ITreeTableNode parent)
			: base(treeTableModel, parent)
		{
			this.SlaveConfig = slaveConfig;
			this.ControllerComSettings = controllerCom;
		}

		public System.Drawing.Icon Icon { get; set; }

		/// <summary>
		/// The PNDevice is cast to SlaveConfig once and used for all columns that need its
		/// communication data.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			SlaveConfig slaveConfig = this.SlaveConfig as SlaveConfig;
			switch (nColumnIndex)
			{
				case OverviewConfigColumn.Index:
					// Shows the zero-based index plus one, right-aligned in three characters:
					// deviceIndex 4 gives "  5".
					return string.Format("{0,3}", (slaveConfig.deviceIndex + 1).ToString());
				case OverviewConfigColumn.Device:
					string name = this.SlaveConfig.deviceName;
					// Icon is set by DisplayData before the node is added.
					return new IconLabelTreeTableViewCellData(Icon.ToBitmap(), name);
				case OverviewConfigColumn.Stationname:
					return FormatUtil.DecodeStationname(this.SlaveConfig.StationName);
				case OverviewConfigColumn.IP:
					return FormatUtil.CreateIP(slaveConfig.slaveCom.IPAddress);
				case OverviewConfigColumn.SubnetMask:
					return FormatUtil.CreateIP(slaveConfig.slaveCom.SubnetMask);
				case OverviewConfigColumn.Gateway:
					// A gateway whose bytes convert to 0 is shown as an empty cell.
					if (IPTool.ConvertIPBytes(slaveConfig.slaveCom.DefaultGateway) == 0)
					{
						return string.Empty;
					}
					return FormatUtil.CreateIP(slaveConfig.slaveCom.DefaultGateway);

				case OverviewConfigColumn.RTClass:
					{
						RT_Class rt_class = (RT_Class)slaveConfig.slaveParams.RTClass;
						return SlaveParameterModel.GetRTClassTxt(rt_class);
					}
				case OverviewConfigColumn.SendClock:
					{
						// E.g. SendClock 32 gives 32 * 31.25 / 1000 = 1, shown "1"; 8 gives
						// "0.25". ToString uses the current culture, so the decimal separator
						// follows it.
						double sendClock = (slaveConfig.slaveParams.SendClock * 31.25) / 1000.0;
						string sendClockStr = sendClock.ToString();
						return sendClockStr;
					}
				case OverviewConfigColumn.Reduction:
					{
						return slaveConfig.slaveParams.ReductionRatio;
					}
				case OverviewConfigColumn.Phase:
					{
						// Phase 0 is shown as "-"; Reduction and a nonzero Phase are returned as
						// numbers, not strings.
						if(slaveConfig.slaveParams.Phase == 0)
						{
							return "-";
						}
						return slaveConfig.slaveParams.Phase;
					}
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// The editors pass a tuple of the slave and the new value; a value of another type fails
		/// the "as" cast and is ignored. Index and Device accept nothing.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case OverviewConfigColumn.Index:
					break;
				case OverviewConfigColumn.Device:
					break;
				case OverviewConfigColumn.Stationname:
					{
						Tuple<SlaveConfig, string> valueStore = (value as Tuple<SlaveConfig, string>);
						if (valueStore != null)
						{
							SlaveConfig slaveConfig = valueStore.Item1;
							string newStationName = valueStore.Item2;
							// The old name is read before the update so ChangeStationName receives
							// both the old and the new encoded name.
							string oldStationName = slaveConfig.StationName;
							try
							{
								string encodedStationName = FormatUtil.EncodeStationname(newStationName);
								ConfigManager configMgr = new ConfigManager();
								// The identification is copied, one field is changed, and the
								// whole copy is stored.
								SlaveIdentification identification = slaveConfig.slaveCom.Copy();
								identification.StationName = encodedStationName;
								configMgr.UpdateSlaveIdentification(slaveConfig.projectHandle, slaveConfig.guid, identification);
								PNIOConfig pnConfig = APEnvironment.ConfigController.FindPNConfigByDevice(slaveConfig.projectHandle, slaveConfig.guid);
								APEnvironment.ConfigController.ChangeStationName(pnConfig, oldStationName, encodedStationName);
							}
							catch (Exception ex)
							{
								APEnvironment.MessageService.Error("Error Storing Data: " + ex.Message, "ErrorSavingOverviewData");
							}
						}
					}
					break;
				case OverviewConfigColumn.IP:
				case OverviewConfigColumn.SubnetMask:
				case OverviewConfigColumn.Gateway:
					{
						Tuple<SlaveConfig, byte[]> valueStore = (value as Tuple<SlaveConfig, byte[]>);
						if (valueStore != null)
						{
							SlaveConfig slaveConfig = valueStore.Item1;
							byte[] newIP = valueStore.Item2;
							try
							{
								ConfigManager configMgr = new ConfigManager();
								SlaveIdentification identification = slaveConfig.slaveCom.Copy();
								// The edited column decides which of the three address fields
								// receives the new bytes.
								switch (nColumnIndex)
								{
									case OverviewConfigColumn.IP:
										identification.IPAddress = newIP;
										break;
									case OverviewConfigColumn.SubnetMask:
										identification.SubnetMask = newIP;
										break;
									case OverviewConfigColumn.Gateway:
										identification.DefaultGateway = newIP;
										break;

								}
								configMgr.UpdateSlaveIdentification(slaveConfig.projectHandle, slaveConfig.guid, identification);
							}
							catch (Exception ex)
							{
								APEnvironment.MessageService.Error("Error Storing Data: " + ex.Message, "ErrorSavingOverviewData");
							}
						}
					}
					break;
				case OverviewConfigColumn.RTClass:
				case OverviewConfigColumn.SendClock:
				case OverviewConfigColumn.Reduction:
				case OverviewConfigColumn.Phase:
					{
						// The editor supplies the complete parameter set, which is stored as
						// given; unlike the bulk command, no phase check is done here.
						Tuple<SlaveConfig, SlaveParamters> valueStore = (value as Tuple<SlaveConfig, SlaveParamters>);
						if (valueStore != null)
						{
							SlaveConfig slaveConfig = valueStore.Item1;
							SlaveParamters newParameters = valueStore.Item2;
							try
							{
								ConfigManager configMgr = new ConfigManager();
								configMgr.UpdateSlaveComSettings(slaveConfig.projectHandle, slaveConfig.guid, newParameters);
							}
							catch (Exception ex)
							{
								APEnvironment.MessageService.Error("Error Storing Data: " + ex.Message, "ErrorSavingOverviewData");
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Only Index and Device are read-only; an unknown column index is also not editable.
		/// </summary>
		public override bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case OverviewConfigColumn.Index:
				case OverviewConfigColumn.Device:
					return false;
				case OverviewConfigColumn.Stationname:
				case OverviewConfigColumn.IP:
				case OverviewConfigColumn.SubnetMask:
				case OverviewConfigColumn.Gateway:
				case OverviewConfigColumn.RTClass:
				case OverviewConfigColumn.SendClock:
				case OverviewConfigColumn.Reduction:
				case OverviewConfigColumn.Phase:
					return true;
				default:
					break;
			}
			return false;
		}

		#region ITreeTableNode2 Members

		/// <summary>
		/// No column has a tooltip.
		/// </summary>
		public string GetToolTipText(int nColumnIndex)
		{
			return string.Empty;
		}

		#endregion
	}
}

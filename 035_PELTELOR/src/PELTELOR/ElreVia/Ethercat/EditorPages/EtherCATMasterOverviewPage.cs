/*
 * Shows the EtherCAT devices below a master connector as a tree table and, while online, polls
 * each visible row's device for its state and CRC values. UpdateView builds a new
 * EthercatMasterOverviewModel and fills it recursively through FillModel and FillNode, which also
 * record on each node the ports that the configured topology expects to be linked. A 500 ms timer
 * walks the tree one visible row per tick, reads device memory through the EtherCAT service and
 * compares the link byte against those expected ports. Project changes below the connector rebuild
 * the view, the online and hidden flags start or stop polling, and edits of the identification
 * address column are written back to the device's station alias parameter.
 */
using PELTELOR.ElreVia.Core.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Common;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_master_overview.htm")]
	public partial class EtherCATMasterOverviewPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance3
	{
		/// <summary>
		/// Set by UpdateView and passed to every memory read; stays empty until UpdateView has
		/// found the connector.
		/// </summary>
		private Guid _masterGuid = Guid.Empty;

		private bool _bIsHidden = false;
		private bool _bIsOnline = false;

		private EthercatMasterOverviewModel _model;

		internal IConnectorEditorFrame ConnectorEditorFrame { get; set; }
		internal EthercatMasterConnectorEditor Editor { get; set; }
		internal int ConnectorId { get; set; }

		/// <summary>
		/// Re-entrancy guard for _timer_Tick, reset in its finally block.
		/// </summary>
		private bool _bIsInTick = false;
		/// <summary>
		/// Cursor of the polling walk: the row read on the next tick. Null ends the walk unless
		/// auto update is checked.
		/// </summary>
		private TreeTableViewNode _node = null;
		private IProjectStructure _projectStructure;

		/// <summary>
		/// A Windows Forms timer, so ticks and the memory reads they trigger run on the UI thread.
		/// </summary>
		private readonly Timer _timer = new Timer();

		/// <summary>
		/// The constructor
		/// </summary>
		public EtherCATMasterOverviewPage()
		{
			// Stays -1 until the owner assigns the connector; UpdateView looks the connector up by
			// this id.
			ConnectorId = -1;
			InitializeComponent();
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();
		}

		#region overrides

		/// <summary>
		/// Occurs when the underlying operating-system resource for this control is created.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> containing event data.</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The subscription follows the window handle's lifetime and is removed again in
			// OnHandleDestroyed.
			AttachEvents();
		}

		/// <summary>
		/// Occurs when the handle for the underlying window is destroyed.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> containing event data.</param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			DetachEvents();
		}
		#endregion

		#region event handling

		internal void AttachEvents()
		{
			// Subscribes at most once, and only when a primary project exists.
			if (_projectStructure == null && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle);
				_projectStructure.Changed += OnProjectStructureChanged;
			}
		}

		internal void DetachEvents()
		{
			if (_projectStructure != null)
			{
				_projectStructure.Changed -= OnProjectStructureChanged;
				_projectStructure = null;
			}
		}

		/// <summary>
		/// event handler for changing objects
		/// </summary>
		/// <param name="sender">IProjectStructure001</param>
		/// <param name="e">PSChangedEventArgs</param>
		private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
		{
			// A change matters only if this device object is an ancestor of the changed node.
			Guid guidConnector = Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
			foreach (IPSChange change in e.Changes)
			{
				switch (change.Action)
				{
					case PSChangeAction.ObjectChanged:
					case PSChangeAction.SideEffectChanged:
					case PSChangeAction.ObjectAdded:
					case PSChangeAction.ObjectDeleted:
						if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
						{
							IPSNode pParent = change.AffectedNode.ParentNode;
							while (pParent != null)
							{
								if (pParent.ObjectGuid == guidConnector)
								{
									// One rebuild covers every remaining change in the batch,
									// hence the return.
									UpdateView();
									return;
								}
								pParent = pParent.ParentNode;
							}
						}
						break;
					default:
						break;
				}
			}
		}

		#endregion

		#region IEditorPage

		/// <summary>
		/// The editor's control
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// The overview supports online mode.
		/// </summary>
		public bool HasOnlineMode
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The editor's icon.
		/// </summary>
		public Icon Icon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Denotes if the editor is hidden. This value only has any effect in an environment
		/// that supports multiple editors being shown at the same time (ActivityLog).
		/// </summary>
		public bool IsHidden
		{
			get
			{
				return _bIsHidden;
			}
			set
			{
				_bIsHidden = value;
				// Hiding pauses polling; showing resumes it, but StartReadTimer does nothing while
				// offline.
				if (_bIsHidden)
				{
					StopReadTimer();
				}
				else
				{
					StartReadTimer();
				}
			}
		}

		private void StartReadTimer()
		{
			if (_bIsOnline)
			{
				// Resumes from the current cursor if one is set, otherwise starts at the top row.
				if (_node == null)
				{
					_node = _parametersTree.TopNode;
				}
				// The Enabled check keeps the Tick handler from being subscribed twice, which
				// would do two reads per tick.
				if (!_timer.Enabled)
				{
					_timer.Tick += new EventHandler(_timer_Tick);
					_timer.Interval = 500;
					_timer.Start();
				}
			}
		}

		private void StopReadTimer()
		{
			// Unsubscribes only when running, mirroring the guarded subscription in
			// StartReadTimer.
			if (_timer.Enabled)
			{
				_timer.Stop();
				_timer.Tick -= new EventHandler(_timer_Tick);
			}
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			if (_bIsInTick)
			{
				return;
			}
			try
			{
				_bIsInTick = true;
				// With auto update checked the walk wraps to the top after the last row; otherwise
				// reaching the end stops the timer, so each visible row is read once per start.
				if (_node == null && _btAutoUpdate.Checked)
				{
					_node = _parametersTree.TopNode;
				}
				if (_node == null)
				{
					StopReadTimer();
					return;
				}
				MasterOverviewNode model = _parametersTree.GetModelNode(_node) as MasterOverviewNode;
				UpdateNode(model);
				// One row per tick: with 10 visible rows a full pass takes about 5 seconds. If
				// UpdateNode throws, this line is skipped and the same row is retried on the next
				// tick.
				_node = _node.NextVisibleNode;
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
			finally
			{
				_bIsInTick = false;
			}
		}

		private void UpdateNode(MasterOverviewNode masterNode)
		{
			if (masterNode == null)
			{
				return;
			}
			ushort usAddress;
			int nAddress;
			// A missing or non-numeric address parses to 0; the unchecked cast wraps negatives, so
			// "-2" becomes 65534.
			int.TryParse(masterNode.IncrementAddress, out nAddress);
			usAddress = (ushort)nAddress;
			byte byLink = 0;
			// first read status in order to detect if we have a valid device
			ushort usBytesRead;
			byte[] dataBuffer;
			// Byte 1 of the result is used as the link byte and byte 32 as the state byte.
			if (APEnvironment.EthercatService.ReadMemory(null, _masterGuid, usAddress, true, false, (ushort)0x110, 48, out usBytesRead, out dataBuffer) && usBytesRead > 0)
			{
				StringBuilder sbState = new StringBuilder();
				// don't decode to RPi bit
				byLink = dataBuffer[1];
				bool bError = ((dataBuffer[32] & 0x10) != 0);
				// Values other than 1, 2, 3, 4 and 8 leave the state text empty; bit 0x10 appends
				// " ERR", so 0x14 gives "SAFEOP ERR".
				switch (dataBuffer[32] & 0x0F)
				{
					case 1: sbState.Append("INIT"); break;
					case 2: sbState.Append("PREOP"); break;
					case 3: sbState.Append("BOOT"); break;
					case 4: sbState.Append("SAFEOP"); break;
					case 8: sbState.Append("OP"); break;
				}
				if (bError)
				{
					sbState.Append(" ERR");
				}
				FillLinkData(masterNode, byLink, sbState);
				masterNode.State = sbState.ToString();
			}
			else
			{
				// byLink stays 0 here, so ReadCrc then lists only the first value.
				masterNode.State = "NO_COMM";
			}
			ReadCrc(masterNode, usAddress, byLink);
			_model.RaiseChanged(masterNode);
		}

		/// <summary>
		/// Port p (A to D) is linked when bit 2 &lt;&lt; (2*p) is set, i.e. 0x02, 0x08, 0x20, 0x80.
		/// A link present but not required adds LNK_ADD, a required but absent one LNK_MIS; byLink
		/// 0x0A with required ports {0} gives " LNK_ADD B".
		/// </summary>
		private static void FillLinkData(MasterOverviewNode masterNode, byte byLink, StringBuilder sbState)
		{
			for (byte byPort = 0; byPort < 4; byPort++)
			{
				char cPort = (char)('A' + byPort);
				if ((byLink & (2 << (byPort * 2))) != 0)
				{
					if (!masterNode.RequiredPorts.Contains(byPort))
					{
						sbState.Append(" LNK_ADD " + cPort);
					}
				}
				else
				{
					if (masterNode.RequiredPorts.Contains(byPort))
					{
						sbState.Append(" LNK_MIS " + cPort);
					}
				}
			}
		}

		private void ReadCrc(MasterOverviewNode masterNode, ushort usAddress, byte byLink)
		{
			ushort usBytesRead;
			byte[] dataBuffer;
			// On a failed or empty read Crc keeps its previous text.
			if (APEnvironment.EthercatService.ReadMemory(null, _masterGuid, usAddress, true, false, (ushort)0x300, 8, out usBytesRead, out dataBuffer))
			{
				if (usBytesRead > 0)
				{
					string stCrc = string.Empty;
					stCrc += dataBuffer[0];
					// The first value is always listed; bytes 2, 4 and 6 only when the link bits
					// of ports B, C and D are set, so byLink 0x22 yields "d0, d4".
					if ((byLink & 0x08) != 0)
					{
						stCrc += ", " + dataBuffer[2];
					}
					if ((byLink & 0x20) != 0)
					{
						stCrc += ", " + dataBuffer[4];
					}
					if ((byLink & 0x80) != 0)
					{
						stCrc += ", " + dataBuffer[6];
					}
					masterNode.Crc = stCrc;
				}
			}
		}

		/// <summary>
		/// Denotes if the editor is currently in online mode.
		/// </summary>
		public bool IsOnline
		{
			get
			{
				return _bIsOnline;
			}
			set
			{
				_bIsOnline = value;
				// While hidden only the flag and the toolbar state change.
				_toolStrip.Enabled = _bIsOnline;
				if (!_bIsHidden)
				{
					// A rebuild is needed because the model's columns depend on online mode.
					UpdateView();
					if (_bIsOnline)
					{
						StartReadTimer();
					}
					else
					{
						StopReadTimer();
					}
				}
			}
		}

		/// <summary>
		/// A list of controls that shouldn't be disabled during online mode.
		/// </summary>
		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				// The tree stays enabled online so rows can still be scrolled and edited.
				return new List<Control>() { _parametersTree };
			}
		}

		/// <summary>
		/// A unique identifier for the editor page.
		/// </summary>
		public string PageIdentifier
		{
			get
			{
				return "EtherCATMasterOverviewPage";
			}
		}

		/// <summary>
		/// The name of the editor page showed to the user.
		/// </summary>
		public string PageName
		{
			get
			{
				return Strings.EtherCATOverviewPageName;
			}
		}

		#endregion IEditorPage

		#region methods

		internal void UpdateView()
		{
			// If the connector is not an IIoProvider, nothing changes and the old model stays.
			IIoProvider parent = ConnectorEditorFrame.GetConnector(ConnectorId, false) as IIoProvider;
			if (parent != null)
			{
				_masterGuid = parent.GetMetaObject().ObjectGuid;

				bool bAutoConfig = false;
				IParameter pPara = parent.ParameterSet.GetParameter((long)ETCConstants.ETC_AUTOCONFIG);
				if (pPara != null)
				{
					int nFlags;
					// Bit 0 selects auto configuration; a non-numeric value parses to 0, i.e. off.
					int.TryParse(pPara.Value, out nFlags);
					bAutoConfig = ((nFlags & 1) != 0);
				}
				_model = new EthercatMasterOverviewModel(_parametersTree, _bIsOnline, bAutoConfig);
				_parametersTree.Model = _model;

				// Shared by the top-level siblings, so each new root node marks the required ports
				// of the previous one.
				MasterOverviewNode lastParaLevel = null;
				foreach (IIoProvider ioprovider in parent.Children)
				{
					FillModel(ioprovider, null, ref lastParaLevel, bAutoConfig, 0);
				}
				_model.AdjustColumnWidths();
			}
		}

		/// <summary>
		/// Disabled providers are skipped together with everything below them. A provider that
		/// yields no row passes its parent through, so its children attach one level higher.
		/// childPort is handed to the children as the port they hang on.
		/// </summary>
		internal void FillModel(IIoProvider ioprovider, MasterOverviewNode parent, ref MasterOverviewNode lastLevel, bool bAutoConfig, byte byPort)
		{
			if (ioprovider.Disabled)
			{
				return;
			}

			MasterOverviewNode higherLvl = parent;
			byte childPort = byPort;

			if (ioprovider.TypeId == 67) // any device
			{
				IParameter pPara = ioprovider.ParameterSet.GetParameter((long)ETCConstants.ETC_PORTNUMBER);
				if (!String.IsNullOrEmpty((pPara != null) ? pPara.Value : null))
				{
					// A failed parse leaves 0; otherwise the value is reduced by one, so "3" gives
					// port 2.
					byte.TryParse(pPara.Value, out childPort);
					--childPort; // start with 0
				}
			}
			else
			{
				childPort = 1; // hub
			}

			// add element
			MasterOverviewNode newLvl = FillNode(ioprovider, parent, ref lastLevel, bAutoConfig, byPort);
			if (newLvl != null)
			{
				higherLvl = newLvl;
			}

			// iterate subelements
			MasterOverviewNode lastParaLevel = null;

			foreach (IIoProvider child in ioprovider.Children)
			{
				FillModel(child, higherLvl, ref lastParaLevel, bAutoConfig, childPort);
			}
		}

		/// <summary>
		/// Returns null, adding nothing, unless the provider has type 65, parameters and a meta
		/// object. Before adding, it records topology: the parent requires byPort when it is above
		/// 0, and the previous sibling requires port 1 if it has no children yet, else port 2;
		/// children are already added because FillModel recurses first. Two child-less siblings
		/// thus leave the first with {0, 1}.
		/// </summary>
		private MasterOverviewNode FillNode(IIoProvider ioprovider, MasterOverviewNode parent, ref MasterOverviewNode lastLevel, bool bAutoConfig, byte byPort)
		{
			if ((ioprovider.TypeId != 65) || (ioprovider.ParameterSet.Count == 0))
			{
				return null;
			}
			IMetaObject pParaGroupObj = ioprovider.GetMetaObject();
			if (pParaGroupObj == null)
			{
				return null;
			}

			if ((byPort > 0) && (parent != null) && !parent.RequiredPorts.Contains(byPort))
			{
				parent.RequiredPorts.Add(byPort);
			}
			if (lastLevel != null)
			{
				if (lastLevel.ChildCount == 0)
				{
					lastLevel.RequiredPorts.Add(1);
				}
				else
				{
					lastLevel.RequiredPorts.Add(2);
				}
			}

			// Falls back to the factory's small icon; the image may still end up null.
			Bitmap image = (pParaGroupObj?.Object as IDeviceObject)?.DeviceInfo.Icon?.ToBitmap();
			if (image == null)
			{
				image = APEnvironment.CreateDeviceObjectFactory()?.SmallIcon?.ToBitmap();
			}
			string stAddress;
			string stAlias;
			string stIdAddress = string.Empty;
			// The address column shows nIdAdr, and IncrementAddress gets the negated auto address:
			// nAutoAdr 3 gives "-3", which UpdateNode reads as 65533. Otherwise both values come
			// from parameters and may be null.
			if (bAutoConfig)
			{
				int nIdAdr;
				int nAutoAdr = ETCHelper.CalculateAutoAddress(pParaGroupObj.ObjectGuid, pParaGroupObj.ProjectHandle, out nIdAdr);
				stIdAddress = GetIdentificationAddress(pParaGroupObj.Object as IDeviceObject);
				stAddress = nIdAdr.ToString();
				stAlias = (-1 * nAutoAdr).ToString();
			}
			else
			{
				stAddress = ioprovider.ParameterSet.GetParameter((long)ETCConstants.ETC_PHYSADRPARAADR)?.Value;
				stAlias = ioprovider.ParameterSet.GetParameter((long)ETCConstants.ETC_AUTOINCPARAADR)?.Value;
			}
			// AliasAddress carries the identification address shown in the editable column;
			// IncrementAddress is the address used for online reads.
			MasterOverviewNode newLevel = new MasterOverviewNode(_model, parent, ioprovider, image, pParaGroupObj.Name)
			{
				Address = stAddress,
				AliasAddress = stIdAddress,
				IncrementAddress = stAlias,
			};
			// physical address is connected
			newLevel.RequiredPorts.Add(0);
			if (parent == null)
			{
				// Child nodes are already linked by their constructor; AddChildNode only announces
				// the insertion.
				_model.AddNode(newLevel);
			}
			else
			{
				_model.AddChildNode(parent, newLevel);
			}
			// Lets the next sibling mark this node's required ports.
			lastLevel = newLevel;
			return newLevel;
		}

		/// <summary>
		/// Returns the alias of the first connector whose ident mode parses as a byte and whose
		/// alias is not empty; an empty result keeps the cell read-only.
		/// </summary>
		private string GetIdentificationAddress(IDeviceObject device)
		{
			if (device == null)
			{
				return string.Empty;
			}
			foreach (IConnector connector in device.Connectors)
			{
				IParameter pPara = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_DEVICEIDENTMODE);
				byte byMode;
				if (byte.TryParse((pPara != null) ? pPara.Value : null, out byMode))
				{ 
					pPara = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_STATIONALIAS);
					if (!string.IsNullOrEmpty(pPara != null ? pPara.Value : null))
					{
						return pPara.Value;
					}
				}
			}
			return string.Empty;
		}
		#endregion

		private void _btUpdateHistory_Click(object sender, EventArgs e)
		{
			// Restarts the walk; whether it wraps depends on the auto update button, which toggles
			// on click.
			StartReadTimer();
		}

		private void _btAutoUpdate_Click(object sender, EventArgs e)
		{
			StartReadTimer();
		}

		/// <summary>
		/// Writes the edited identification address into the station alias of every connector that
		/// has that parameter. The object is handed back in finally, with bToStore false if no
		/// parameter was found or an exception occurred.
		/// </summary>
		private void ParametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
		{
			MasterOverviewNode model = _parametersTree.GetModelNode(e.Node) as MasterOverviewNode;
			if (model == null)
			{
				return;
			}
			IMetaObject toModify = null;
			Boolean bToStore = false;
			try
			{
				toModify = APEnvironment.ObjectMgr.GetObjectToModify(model.Ioprovider.GetMetaObject());
				IDeviceObject parentDevice = (toModify.Object as IDeviceObject);
				foreach (IConnector connector in parentDevice.Connectors)
				{
					IParameter par = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_STATIONALIAS);
					if (par != null)
					{
						par.Value = model.AliasAddress;
						bToStore = true;
					}
				}
			}
			catch
			{
				bToStore = false;
			}
			finally
			{
				if (toModify != null && toModify.IsToModify)
				{
					APEnvironment.ObjectMgr.SetObject(toModify, bToStore, null);
				}
			}
		}
	}
}

/*
 * Shows the connector's EtherCAT master and its configured slaves in a table. While the controller
 * is online and the page is visible, it polls their requested and actual states through an online
 * parameter handler. FillListBox builds the rows from the device tree, and project object events
 * rebuild or patch those rows along with a guid-to-row map. Reading runs as a small state machine:
 * BeginNewStateReadOperation picks the visible rows, WriteStateRequest asks for up to nine of
 * them, OnlineValueReceived decodes the reply and chains the next request, and the 400 ms timer
 * restarts a finished or stalled pass. The four buttons write a state change command for the
 * selected row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System.ComponentModel;
using System.Collections;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATTabPages
{
	/// <summary>
	/// Editor page for one connector. ConnectorEditorFrameAssigned must run before any reading
	/// starts, because it registers the monitored parameter ids and attaches the visibility
	/// handler.
	/// </summary>
	public class EtherCATTabPageDiagnosticSlaves : UserControl, IEditorPage, IMyEditorPage, IParameterHost, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
	{
		/// <summary>
		/// Tag value stored in column 0 of the master row. Slave rows carry 1 and up, so comparing
		/// a row's tag with this value tells master from slave.
		/// </summary>
		private const int LISTVIEW_SLAVE_START_INDEX = 0;
		/// <summary>
		/// Caps countSlaveInRequest, so a 10-row visible window is read as 9 rows and then 1.
		/// </summary>
		private const int MAX_SLAVE_COUNT_PER_REQUEST = 9;

		/// <summary>
		/// Measured in DateTime ticks of 100 ns, so 20,000,000 ticks is 2 seconds, about five ticks
		/// of the 400 ms timer before a reply counts as lost.
		/// </summary>
		private const long TIME_OUT = 20000000L;
		/// <summary>
		/// Visible window from the last GetVisibleRows call, with -1 meaning no rows.
		/// OnlineValueReceived uses the last index to know when a pass is complete.
		/// </summary>
		private int firstVisibleRowIndex = -1;
		private int lastVisibleRowIndex = -1;
		/// <summary>
		/// Appended after the indentation of nested slave names. The rename handler looks for it at
		/// the start of a name so it can keep it.
		/// </summary>
		private const string CHILD_NAME_PREFIX = "  + ";

		private IConnectorEditor editor;
		private ILanrovelOnlineParameterHandler onlineParameterHandler;
		/// <summary>
		/// Maps each object guid to its row index. Hashtable.Add throws on a duplicate key, so
		/// FillListBox clears the map first, and OnObjectRemoved shifts the stored rows that lie
		/// after a removed one.
		/// </summary>
		private Hashtable etcObjectsInListView = new Hashtable(100);

		private const long PARAM_ID_SET_STATE_CHANGE_REQUEST = 0x80003100;
		private const long PARAM_ID_GET_STATE_REQUEST = 0x80003200;
		private const long PARAM_ID_GET_STATE_RESPONSE = 0x80003201;
		private const long PARAM_ID_ETHERNET_LINK_UP = 0x80003023;
		
		/// <summary>
		/// None while offline, NewStart when the timer should begin a new pass, WriteStateRequest
		/// while a request is being built, and WaitForResponse between a successful write and its
		/// reply or timeout.
		/// </summary>
		enum State { None, NewStart, WriteStateRequest, WaitForResponse };
		private State state;
		/// <summary>
		/// Byte counter placed in the top byte of each request, wrapping from 255 to 0. A reply is
		/// applied only when its first byte matches.
		/// </summary>
		private byte requestId;
		/// <summary>
		/// Row count of the outstanding request, which tells how many 8-digit groups to decode and
		/// how far to advance afterwards.
		/// </summary>
		private int countSlaveInRequest;
		private long timeTicksAtNewRequest;
		private bool cableNotConnected;
		/// <summary>
		/// Row index where the outstanding request starts; decoded states are written from this row
		/// on.
		/// </summary>
		private int nextReadSlaveListViewIndex;

		/// <summary>
		/// Column indices returned by Grid.Columns.Add, set once in the constructor.
		/// </summary>
		private readonly int colPosIndex;
		private readonly int colAddressIndex;
		private readonly int colNameIndex;
		private readonly int colRequestIndex;
		private readonly int colCurrRequestIndex;

		//for debugging:
		private int kannwegRec;

		private IContainer components;
		private Panel pnlSetState;
		private Button btnInit;
		private Button btnOp;
		private Button btnSafeOp;
		private Button btnPreOp;
		private Timer timer;
		private Label label1;
		private Label RecCounter;
		private Label lbRecCnt;
		private Label label2;
		private Label lbRecString;
		private Label lbStateReqId;
		private Label label4;
		private Label lbStateRecId;
		private Label label5;
		private Panel panel1;
		private Label lbVisibleRows;
		private Label label3;
		private TableView Grid;

		public EtherCATTabPageDiagnosticSlaves(IConnectorEditor editor, IConnector connector)
		{
			InitializeComponent();

			this.editor = editor;
			// The handler calls back into this page through OnlineValueReceived, OnlineValueIsBad
			// and the PLC state methods, which is why the page passes itself.
			this.onlineParameterHandler = APEnvironment.LanrovelUtilities.Online.CreateLanrovelOnlineParameterHandlerInstance(editor, connector, this);

			// Five columns in this order: position, address, name, requested state, actual state.
			TableColumnHeader colPos = new TableColumnHeader();
			colPos.Text = Resources.ColumnPos;
			colPos.Width = 40;
			colPos.TextAlign = HorizontalAlignment.Left;
			colPosIndex = Grid.Columns.Add(colPos);

			TableColumnHeader colAddr = new TableColumnHeader();
			colAddr.Text = Resources.ColumnAddress;
			colAddr.Width = 60;
			colAddr.TextAlign = HorizontalAlignment.Left;
			colAddressIndex = Grid.Columns.Add(colAddr);

			TableColumnHeader colName = new TableColumnHeader();
			colName.Text = Resources.ColumnName;
			colName.Width = 250;
			colName.TextAlign = HorizontalAlignment.Left;
			colNameIndex = Grid.Columns.Add(colName);

			TableColumnHeader colReq = new TableColumnHeader();
			colReq.Text = Resources.ColumnStateReq;
			colReq.Width = 100;
			colReq.TextAlign = HorizontalAlignment.Left;
			colRequestIndex = Grid.Columns.Add(colReq);

			TableColumnHeader colCurrReq = new TableColumnHeader();
			colCurrReq.Text = Resources.ColumnStateAct;
			colCurrReq.Width = 100;
			colCurrReq.TextAlign = HorizontalAlignment.Left;
			colCurrRequestIndex = Grid.Columns.Add(colCurrReq);
		}

		#region INodeEditor Members

		public Control Control
		{
			get { return this; }
		}

		public Icon Icon
		{
			get { return null; }
		}

		public String PageName
		{
			get { return Resources.ETCTabPageDiagnosticNameSlave; }
		}

		public void ConnectorEditorFrameAssigned()
		{
			// Without a frame nothing is monitored and the visibility handler is never attached,
			// so the page stays static.
			if (editor.ConnectorEditorFrame != null)
			{
				//To start monitoring properly, it is necessary to refresh the connector in the online parameter handler, so get connector now:
				editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
       
				long[] monitoringIds = new long[]
				{
					PARAM_ID_GET_STATE_RESPONSE,
					PARAM_ID_GET_STATE_REQUEST,
					PARAM_ID_SET_STATE_CHANGE_REQUEST,
					PARAM_ID_ETHERNET_LINK_UP
				};

				// Registers the four parameter ids; OnlineValueReceived acts only on the link and
				// state-response ids.
				onlineParameterHandler.Init(monitoringIds);
				
				// Later visibility changes restart reading through
				// EtherCATTabPageDiagnosticSlaves_VisibleChanged.
				this.VisibleChanged += EtherCATTabPageDiagnosticSlaves_VisibleChanged;
			}
		}

		public void ConnectorEditorFrameReleased()
		{
			onlineParameterHandler.Destroy();
		}

		public void Reload()
		{
		
		}

		public void Save(bool bCommit)
		{
		
		}

		#endregion

		/// <summary>
		/// Starts a pass over the rows now visible: refreshes the window, blanks the state cells of
		/// rows that scrolled out, then sends the first request. Returns false when offline, when
		/// the table is empty, or when the write fails.
		/// </summary>
		private bool BeginNewStateReadOperation()
		{
			if (!onlineParameterHandler.IsOnline || Grid.Cells.RowCount == 0)
			{
				return false;
			}

			// The old window is kept so that rows which left view can be cleared after
			// GetVisibleRows overwrites the fields through its ref arguments.
			int fvIndex = firstVisibleRowIndex;
			int lvIndex = lastVisibleRowIndex;

			if (!GetVisibleRows(ref firstVisibleRowIndex, ref lastVisibleRowIndex))
			{
				return false;
			}

			// Example: an old window of 5..20 and a new one of 10..25 blanks the state text and
			// colour of rows 5 to 9.
			if (fvIndex > 0 && lvIndex > 0)
			{
				for (int i = fvIndex; i < lvIndex; ++i)
				{
					if (i < firstVisibleRowIndex || i > lastVisibleRowIndex)
					{
						//List View Item no longer visible, so reset color
						Grid.Cells[i, colRequestIndex].Value = "";
						Grid.Cells[i, colRequestIndex].BackColor = SystemColors.Window;
						Grid.Cells[i, colCurrRequestIndex].Value= "";
						Grid.Cells[i, colCurrRequestIndex].BackColor = SystemColors.Window;
					}
				}
			}

			// Reading restarts at the top visible row.
			nextReadSlaveListViewIndex = firstVisibleRowIndex;
			if (nextReadSlaveListViewIndex < 0)
			{
				nextReadSlaveListViewIndex = 0; //first list entry hidden by column header
			}
			
			state = State.WriteStateRequest;
			return WriteStateRequest();
		}

		/// <summary>
		/// Sends one read request starting at nextReadSlaveListViewIndex. On success it moves to
		/// WaitForResponse with a timestamp; on a failed write it falls back to NewStart so the
		/// next timer tick retries.
		/// </summary>
		private bool WriteStateRequest()
		{
			if (!onlineParameterHandler.IsOnline || Grid.Cells.RowCount <= nextReadSlaveListViewIndex)
			{
				return false;
			}

			requestId++;
			// Rows from the start row to the end of the table, capped at nine. With 12 rows,
			// starting at row 3 gives 9 and starting at row 9 gives 3.
			countSlaveInRequest = Grid.Cells.RowCount - nextReadSlaveListViewIndex;
			if (countSlaveInRequest > MAX_SLAVE_COUNT_PER_REQUEST) //only nine slaves are possible in one Gateway-command
			{
				countSlaveInRequest = MAX_SLAVE_COUNT_PER_REQUEST;
			}
			uint commandDword = 0, startAddress;
			startAddress = (uint)System.Convert.ToUInt32(Grid.Cells[nextReadSlaveListViewIndex, colAddressIndex].Value);
			// Puts the id in bits 24-31, the count in bits 16-23 and the start row's address in
			// the low bits. Id 5, count 9 and address 1001 give 0x050903E9.
			commandDword = (uint)(((uint)requestId << 24) | ((uint)countSlaveInRequest << 16) | startAddress);
			lbStateReqId.Text = requestId.ToString();
			if (onlineParameterHandler.WriteParameterValue(PARAM_ID_GET_STATE_REQUEST, commandDword))
			{
				state = State.WaitForResponse;
				timeTicksAtNewRequest = DateTime.Now.Ticks;
			}
			else
			{
				state = State.NewStart;
				return false;
			}

			return true;		
		}

		/// <summary>
		/// Handles pushed values. A link-down marks every slave as not present. A state reply whose
		/// first byte matches requestId updates the rows of the outstanding request, then either
		/// sends the next request or ends the pass.
		/// </summary>
		public void OnlineValueReceived(long parameterId, object value, IOnlineVarRef varRef)
		{
			if (parameterId == PARAM_ID_ETHERNET_LINK_UP)
			{
				cableNotConnected = !Convert.ToBoolean(value);
				if (cableNotConnected) 
				{
					Grid.BeginUpdate();
					// Starts at 1 so the master row keeps its state.
					for (int i = 1; i < Grid.Cells.RowCount; i++) 
					{
						Grid.Cells[i, colCurrRequestIndex].BackColor = Common.MSG_COLOR_UNKNOWN;
						Grid.Cells[i, colCurrRequestIndex].Value = Resources.ETCDiagTabPageStateNotPresent;
					}
					Grid.EndUpdate();
					return;
				}
			}
			else if(parameterId == PARAM_ID_GET_STATE_RESPONSE)
			{
				// Debug counter and the raw reply, shown on the diagnostics panel.
				lbRecCnt.Text = (kannwegRec++).ToString();
				lbRecString.Text = value.ToString();

				// Replies that arrive outside WaitForResponse are shown in the diagnostics labels
				// but not applied.
				if (state == State.WaitForResponse)
				{
					try
					{
						string valueString = value.ToString();
						if (String.IsNullOrEmpty(valueString)) return;
						// Reply layout is two hex digits of request id, then eight hex digits per
						// row, so three rows make a 26-character string. A short or malformed
						// string throws, the catch drops it, and the timeout later restarts the
						// pass.
						byte requestString = Byte.Parse(valueString.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
						lbStateRecId.Text = requestString.ToString();
					
						if (requestString == requestId)
						{
							uint dwState;
							string textRequest, textAct;
							ushort alStatusRequest;
							ushort alStatusAct;

							Grid.BeginUpdate();
							try
							{

							for (int i = 0, j = 2; i < countSlaveInRequest; i++, j+=8)
							{
								// Example: "05" followed by "00080002" gives dwState 0x00080002,
								// so the requested state is 2 from the low half and the actual
								// state is 8 from the high half.
								dwState = UInt32.Parse(valueString.Substring(j, 8), System.Globalization.NumberStyles.HexNumber);
								alStatusRequest = (ushort)(dwState & 0x0000FFFFu);
								alStatusAct = (ushort)(dwState >> 16);
								int slvIdx = nextReadSlaveListViewIndex + i;
							
								// The master row (tag 0) gets master state texts; every other row
								// gets slave texts.
								if (Convert.ToInt32(Grid.Cells[slvIdx, 0].Tag) == LISTVIEW_SLAVE_START_INDEX)
								{
									textRequest = Common.GetEtherCATMasterOrSlaveStateText(true, alStatusRequest);
									textAct = Common.GetEtherCATMasterOrSlaveStateText(true, alStatusAct);
								}
								else
								{
									textRequest = Common.GetEtherCATMasterOrSlaveStateText(false, alStatusRequest);
									textAct = Common.GetEtherCATMasterOrSlaveStateText(false, alStatusAct);
								}
								Grid.Cells[slvIdx, colRequestIndex].Value = textRequest;
								Grid.Cells[slvIdx, colCurrRequestIndex].Value = textAct;

								// Tests bit 4 of both the requested half and the actual half. If
								// either is set, both cells get the error colour.
								if ((dwState & 0x00100010) != 0) //error code set, or error ignore
								{
									Grid.Cells[slvIdx, colRequestIndex].BackColor = Common.ERROR_MSG_COLOR;
									Grid.Cells[slvIdx, colCurrRequestIndex].BackColor = Common.ERROR_MSG_COLOR;
								}
								else
								{
									Grid.Cells[slvIdx, colRequestIndex].BackColor = Common.GetEtherCATMasterOrSlaveStateColor(alStatusRequest);
									//do not set color from online parameter if cable is disconnected
									if (!cableNotConnected || slvIdx == 0)
									{
										Grid.Cells[slvIdx, colCurrRequestIndex].BackColor = Common.GetEtherCATMasterOrSlaveStateColor(alStatusAct);
									}
									else
									{
										Grid.Cells[slvIdx, colRequestIndex].BackColor = Common.MSG_COLOR_UNKNOWN;
									}
								}
							}
							
							// Example with visible rows 0..20: requests cover rows 0-8, 9-17 and
							// 18-20. After the third reply the index is 21, past the last visible
							// row, so the pass ends and the timer starts the next one.
							nextReadSlaveListViewIndex += countSlaveInRequest;
							if (nextReadSlaveListViewIndex >= lastVisibleRowIndex + 1)
							{
								nextReadSlaveListViewIndex = firstVisibleRowIndex;
								state = State.NewStart;
							}
							else
							{
								// Chained from the reply, so requests within a pass run back to
								// back without waiting for the timer.
								WriteStateRequest(); //send a new request
							}
							}
							finally
							{
								Grid.EndUpdate();
							}
						}
					}
					catch
					{
					}

				}

			}
		}

		/// <summary>
		/// Clears every state cell to the grid background when a monitored value goes bad. The
		/// state and the timer are left unchanged.
		/// </summary>
		public void OnlineValueIsBad(long parameterId, IOnlineVarRef varRef)
		{
			Grid.BeginUpdate();
			for (int i = 0; i < Grid.Cells.RowCount; i++)
			{
				Grid.Cells[i, colRequestIndex].BackColor = this.Grid.BackColor;
				Grid.Cells[i, colRequestIndex].Value = "";
				Grid.Cells[i, colCurrRequestIndex].BackColor = this.Grid.BackColor;
				Grid.Cells[i, colCurrRequestIndex].Value = "";
			}
			Grid.EndUpdate();
		}

		/// <summary>
		/// Reading starts now only if the page is showing; otherwise the visibility handler starts
		/// it later.
		/// </summary>
		public void PLCStateChangedToOnline()
		{
			cableNotConnected = false;

			if (this.Visible)
			{
				InitNewStartSequence();
			}
		}

		public bool IsOnlineConnectioneToDo()
		{
			return true;
		}

		/// <summary>
		/// Stops polling: state None makes the timer do nothing, the timer is disabled, the state
		/// cells are cleared, and the buttons stay locked until the controller is online again.
		/// </summary>
		public void PLCStateChangedToOffline()
		{
			state = State.None;
			cableNotConnected = false;
			timer.Enabled = false;
			Grid.BeginUpdate();
			for (int i = 0; i < Grid.Cells.RowCount; i++)
			{
				Grid.Cells[i, colRequestIndex].BackColor = this.Grid.BackColor;
				Grid.Cells[i, colRequestIndex].Value = "";
				Grid.Cells[i, colCurrRequestIndex].BackColor = this.Grid.BackColor;
				Grid.Cells[i, colCurrRequestIndex].Value = "";
			}
			Grid.EndUpdate();
			pnlSetState.Enabled = false;
		}

		void EtherCATTabPageDiagnosticSlaves_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible && onlineParameterHandler.IsOnline)
				InitNewStartSequence(); //starts new online dialog
		}
		
		/// <summary>
		/// Project object events are hooked only while the window handle exists and are unhooked in
		/// OnHandleDestroyed. FillListBox runs here because it needs the grid.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectRenaming += new ObjectRenamingEventHandler(ObjectMgr_ObjectRenaming);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
			FillListBox();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
			APEnvironment.ObjectMgr.ObjectRenaming -= ObjectMgr_ObjectRenaming;
			APEnvironment.ObjectMgr.ObjectModified -= ObjectMgr_ObjectModified;
		}

		/// <summary>
		/// Rebuilds the whole table from the connector's device: a master row at index 0 with
		/// address 0 and position "M", then the EtherCAT slaves depth-first. A disabled device
		/// leaves both the table and the map empty.
		/// </summary>
		private void FillListBox()
		{
			IDeviceObject device = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false).GetDeviceObject();

			etcObjectsInListView.Clear();
			Grid.Cells.Clear();
			
			if (device.Disable) return;

			int iIndex;
			// Add Master to list
			iIndex = Grid.Cells.AddRow();
			InitializeRowCells(iIndex, true);
			Grid.Cells[iIndex, 0].Tag = (int)0;
			Grid.Cells[iIndex, colPosIndex].Value = "M";
			Grid.Cells[iIndex, colAddressIndex].Value = Convert.ToString((int)0);
			Grid.Cells[iIndex, colNameIndex].Value = device.MetaObject.Name;
			etcObjectsInListView.Add(device.MetaObject.ObjectGuid, iIndex);

			int pos = 0;

			int childLevel = 0;
			// pos counts slaves across all depths, so positions and addresses run in tree order
			// rather than per level.
			List<Lanrovel.PlcDesigner.Utilities.Contracts.IDeviceListEntry> directSlaves = APEnvironment.LanrovelUtilities.DeviceObjects.GetDeviceListTree(device, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);
			InsertRecursiveEntries(directSlaves, childLevel, ref pos);
		}

		/// <summary>
		/// Adds each slave and then its children, recursing with childLevel+1 and sharing pos by
		/// reference. Level 1 names get "  + ", level 2 names get five spaces and then "  + ", and
		/// each deeper level adds five more spaces.
		/// </summary>
		private void InsertRecursiveEntries(List<Lanrovel.PlcDesigner.Utilities.Contracts.IDeviceListEntry> devSlaves, int childLevel, ref int pos)
		{
			if (devSlaves.Count == 0) return;

			string childPrefix = "";
			if (childLevel > 0)
			{
				for (int i = 1; i < childLevel; i++)
				{
					childPrefix += "     ";
				}
				childPrefix += CHILD_NAME_PREFIX;
			}

			foreach (Lanrovel.PlcDesigner.Utilities.Contracts.IDeviceListEntry slave in devSlaves)
			{
				int iIndex = Grid.Cells.AddRow();
				InitializeRowCells(iIndex, true);
				Grid.Cells[iIndex, 0].Tag = pos + 1; //its index in the list starts with 1, because index 0 is the master
				Grid.Cells[iIndex, colPosIndex].Value = pos.ToString();
				// Address follows position: pos 0 gets tag 1 and address 1001, and pos 4 gets tag
				// 5 and address 1005. WriteStateRequest reads this text back as its start address.
				Grid.Cells[iIndex, colAddressIndex].Value = Convert.ToString(1001 + pos);
				if (childLevel > 0)
				{
					Grid.Cells[iIndex, colNameIndex].Value = childPrefix + slave.DeviceObject.MetaObject.Name;
				}
				else
				{
					Grid.Cells[iIndex, colNameIndex].Value = slave.DeviceObject.MetaObject.Name;
				}
				etcObjectsInListView.Add(slave.DeviceObject.MetaObject.ObjectGuid, iIndex);
				pos++;
				InsertRecursiveEntries(slave.Childs, childLevel+1, ref pos);
			}
		}

		/// <summary>
		/// Fills every column of the row with a new cell, then grows the grid to fit all rows plus
		/// one more row and 8 pixels. With three rows of height 20 the minimum height is 88. The
		/// grid is never shrunk here.
		/// </summary>
		private void InitializeRowCells(int rowIndex, bool isReadOnly)
		{
			if (Grid == null || Grid.Cells == null) return;
			for (int i = 0; i < Grid.Columns.Count; ++i)
				Grid.Cells[rowIndex, i] = new TableCell() { NoEdit = isReadOnly };
            if(Grid.Height < ((Grid.Cells.RowCount+1) * Grid.Cells[0,0].Bounds.Height) + 8)
            {
                Grid.Height = ((Grid.Cells.RowCount+1)* Grid.Cells[0,0].Bounds.Height) + 8;
            }
		}

		/// <summary>
		/// Resumes monitoring, sends the first request and enables the timer, then enables the
		/// state buttons only if a row is selected. Does nothing when the page is hidden or
		/// offline.
		/// </summary>
		private void InitNewStartSequence()
		{
			if (Visible && onlineParameterHandler.IsOnline) //Alles frisch lesen, wenn die Seite im Online-Mode geÃ¶ffnet wird
			{
				onlineParameterHandler.ResumeMonitoring();
				BeginNewStateReadOperation();
				timer.Enabled = true;
				try
				{
					if (Grid != null && Grid.SelectedRows != null && Grid.SelectedRows.Count() > 0)
					{
						pnlSetState.Enabled = true;
					}
					else
					{
						pnlSetState.Enabled = false;
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Gets the first and the last Index of visible items in the list view.
		/// </summary>
		private bool GetVisibleRows(ref int startIndex, ref int lastIndex)
		{
			// On an empty table both the ref arguments and the fields become -1. Otherwise only
			// the ref arguments are set, and the callers pass the fields themselves.
			if (Grid.Cells.RowCount == 0)
			{
				startIndex = firstVisibleRowIndex = -1;
				lastIndex = lastVisibleRowIndex = -1;
				return false;
			}

			
			startIndex = GetFirstVisibleRow();
			lastIndex = GetLastVisibleRow(startIndex);
			lbVisibleRows.Text = string.Format("{0} - {1}", startIndex, lastIndex);

			return true;
		}

		/// <summary>
		/// Estimates the last row as the start row plus the grid height divided by the start row's
		/// height, then clamps it to the last row of the table. Height 200 with rows of 20 from row
		/// 0 gives row 10.
		/// </summary>
		private int GetLastVisibleRow(int startIndex)
		{

			int last = Grid.Cells.RowCount - 1;
			int height = Grid.Cells[startIndex, 0].Bounds.Height;
			last = startIndex + (Grid.Bounds.Height / height);

			if (last > (Grid.Cells.RowCount - 1))
			{
				last = Grid.Cells.RowCount - 1;
			}
			while (Grid.Cells[last, 0].Bounds.Height > Grid.Bounds.Height) last--;
		
			return last;
		}

		/// <summary>
		/// First row whose top edge is at or below the grid's top; falls back to row 0 if none is
		/// found.
		/// </summary>
		private int GetFirstVisibleRow()
		{
			int first = 0;
			for (int i = 0; i < Grid.Cells.RowCount; i++)
			{
				if (Grid.Cells[i,0].Bounds.Y >= 0)
				{
					return Grid.Cells[i, 0].Row;
				}
			}
			return first;
		}

		/// <summary>
		/// An added EtherCAT slave rebuilds the whole table, because every row after the insertion
		/// point changes position and address.
		/// </summary>
		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
			if (obj.Object is IDeviceObject && ((IDeviceObject)obj.Object).DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
			{
				FillListBox();
			}
		}

		/// <summary>
		/// Removing the master clears everything. Removing a slave renumbers the rows after it,
		/// lowers their stored map indices by one, and then deletes the row.
		/// </summary>
		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			object objIndex = etcObjectsInListView[e.MetaObject.ObjectGuid];
			if (objIndex != null)
			{
				Grid.BeginUpdate();
				int index = (int)objIndex;

				if (Convert.ToInt32(Grid.Cells[index, 0].Tag) == LISTVIEW_SLAVE_START_INDEX) //this is a master, remove all slaves
				{
					etcObjectsInListView.Clear();
					Grid.Cells.Clear();
				}
				else
				{
					for (int i = index + 1; i < Grid.Cells.RowCount; ++i)
					{
						Grid.Cells[i, 0].Tag = i-1;
						// Example: removing row 2 of rows 0..4 gives the old row 3 tag 2, address
						// 1002 and position "1".
						Grid.Cells[i, colAddressIndex].Value = 1000 + (i-1);
						Grid.Cells[i, colPosIndex].Value = String.Format("{0}", i-2);
					}
					etcObjectsInListView.Remove(e.MetaObject.ObjectGuid);
					// The keys are copied first because a Hashtable cannot be changed while it is
					// being enumerated.
					foreach (object key in new ArrayList(etcObjectsInListView.Keys))
					{
						int row = (int)etcObjectsInListView[key];
						if (row > index)
						{
							etcObjectsInListView[key] = row - 1;
						}
					}
					Grid.Cells.RemoveRow(index);
				}
				Grid.EndUpdate();				
			}
		}

		/// <summary>
		/// A name that starts with the child marker keeps the marker after the rename; any other
		/// name is replaced as given.
		/// </summary>
		void ObjectMgr_ObjectRenaming(object sender, ObjectRenamingEventArgs e)
		{
			object objIndex = etcObjectsInListView[e.ObjectGuid];
			if (objIndex != null)
			{
				int index = (int)objIndex;
				if (Grid.Cells.RowCount == 0)
				{
					return;
				}
				Grid.BeginUpdate();
				if (((string)Grid.Cells[index, colNameIndex].Value).IndexOf(CHILD_NAME_PREFIX) == 0)
				{
					Grid.Cells[index, colNameIndex].Value = CHILD_NAME_PREFIX + e.NewName;
				}
				else
				{
					Grid.Cells[index, colNameIndex].Value = e.NewName;
				}
				Grid.EndUpdate();
			}
		}

		/// <summary>
		/// Changes to any EtherCAT slave or master device rebuild the whole table.
		/// </summary>
		void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
			if (obj.Object is IDeviceObject &&
			    (((IDeviceObject)obj.Object).DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave || ((IDeviceObject)obj.Object).DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster))
			{
				FillListBox();
			}
		}

		/// <summary>
		/// Fires every 400 ms and disables itself when the page is hidden. In NewStart it begins a
		/// pass, and in WaitForResponse it restarts one after the 2 s timeout. In None and
		/// WriteStateRequest it does nothing.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			if (!Visible)
			{
				timer.Enabled = false;
				return;
			}

			switch (state)
			{
				case State.NewStart:
					BeginNewStateReadOperation();
					break;
				case State.WaitForResponse:
					if (DateTime.Now.Ticks - timeTicksAtNewRequest > TIME_OUT)
					{
						BeginNewStateReadOperation();
					}
					break;
			}
		}

		/// <summary>
		/// Selecting a row enables the state buttons when the controller is online.
		/// </summary>
		private void grid_SelectedRowsChanged(object sender, EventArgs e)
		{
			if (!pnlSetState.Enabled && onlineParameterHandler.IsOnline)
			{
				pnlSetState.Enabled = true;
			}
		}

		/// <summary>
		/// The high 16 bits carry the row address and the low bits the target state code. For
		/// address 1002, INIT gives 0x03EA0001.
		/// </summary>
		private void btnInit_Click(object sender, EventArgs e)
		{
			uint command = (GetETCAddressOfSelectedRow() << 16) + 1; //Lanrovel IN_INIT
			onlineParameterHandler.WriteParameterValue(PARAM_ID_SET_STATE_CHANGE_REQUEST, command);
		}

		private void btnPreOp_Click(object sender, EventArgs e)
		{
			uint command = (GetETCAddressOfSelectedRow() << 16) + 2; //Lanrovel IN_PREOP
			onlineParameterHandler.WriteParameterValue(PARAM_ID_SET_STATE_CHANGE_REQUEST, command);
		}

		private void btnSafeOp_Click(object sender, EventArgs e)
		{
			uint command = (GetETCAddressOfSelectedRow() << 16) + 4; //Lanrovel IN_SAVEOP
			onlineParameterHandler.WriteParameterValue(PARAM_ID_SET_STATE_CHANGE_REQUEST, command);
		}

		private void btnOp_Click(object sender, EventArgs e)
		{
			uint command = (GetETCAddressOfSelectedRow() << 16) + 8; //Lanrovel IN_OP
			onlineParameterHandler.WriteParameterValue(PARAM_ID_SET_STATE_CHANGE_REQUEST, command);
		}

		/// <summary>
		/// Returns UInt32.MaxValue unless exactly one row is selected.
		/// </summary>
		private uint GetETCAddressOfSelectedRow()
		{
			int[] selRows = Grid.SelectedRows;
			if (selRows.Count() != 1) return UInt32.MaxValue; //check, if only a single row ist selected

			return System.Convert.ToUInt32(Grid.Cells[selRows[0], colAddressIndex].Value);
		}

		#region IMyEditorPage Members

		public string PageIdentifier 
		{
			get { return "LanrovelEtherCATSlaveDiagnostic"; }
		}

		public bool HasOnlineMode
		{
			get { return true; }
		}

		/// <summary>
		/// Starts as hidden. Setting the flag suspends or resumes monitoring to match.
		/// </summary>
		private bool _bIsHidden = true;
		public bool IsHidden 
		{
            get { return _bIsHidden; }
			set
            {
                _bIsHidden = value; 
                if(_bIsHidden)
                {
                    onlineParameterHandler.SuspendMonitoring();
                }
                else
                {
                    onlineParameterHandler.ResumeMonitoring();
                }
            }
		}
		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The timer interval is 400 ms, and Grid allows only single selection, so
		/// the buttons act on one row.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATTabPageDiagnosticSlaves));
			this.pnlSetState = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.btnOp = new System.Windows.Forms.Button();
			this.btnSafeOp = new System.Windows.Forms.Button();
			this.btnPreOp = new System.Windows.Forms.Button();
			this.btnInit = new System.Windows.Forms.Button();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.RecCounter = new System.Windows.Forms.Label();
			this.lbRecCnt = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lbRecString = new System.Windows.Forms.Label();
			this.lbStateReqId = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lbStateRecId = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lbVisibleRows = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.Grid = new PELTELOR.ElreVia.Controls.Controls.TableView();
			this.pnlSetState.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlSetState
			// 
			resources.ApplyResources(this.pnlSetState, "pnlSetState");
			this.pnlSetState.Controls.Add(this.label1);
			this.pnlSetState.Controls.Add(this.btnOp);
			this.pnlSetState.Controls.Add(this.btnSafeOp);
			this.pnlSetState.Controls.Add(this.btnPreOp);
			this.pnlSetState.Controls.Add(this.btnInit);
			this.pnlSetState.Name = "pnlSetState";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btnOp
			// 
			resources.ApplyResources(this.btnOp, "btnOp");
			this.btnOp.Name = "btnOp";
			this.btnOp.UseVisualStyleBackColor = true;
			this.btnOp.Click += new System.EventHandler(this.btnOp_Click);
			// 
			// btnSafeOp
			// 
			resources.ApplyResources(this.btnSafeOp, "btnSafeOp");
			this.btnSafeOp.Name = "btnSafeOp";
			this.btnSafeOp.UseVisualStyleBackColor = true;
			this.btnSafeOp.Click += new System.EventHandler(this.btnSafeOp_Click);
			// 
			// btnPreOp
			// 
			resources.ApplyResources(this.btnPreOp, "btnPreOp");
			this.btnPreOp.Name = "btnPreOp";
			this.btnPreOp.UseVisualStyleBackColor = true;
			this.btnPreOp.Click += new System.EventHandler(this.btnPreOp_Click);
			// 
			// btnInit
			// 
			resources.ApplyResources(this.btnInit, "btnInit");
			this.btnInit.Name = "btnInit";
			this.btnInit.UseVisualStyleBackColor = true;
			this.btnInit.Click += new System.EventHandler(this.btnInit_Click);
			// 
			// timer
			// 
			this.timer.Interval = 400;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// RecCounter
			// 
			resources.ApplyResources(this.RecCounter, "RecCounter");
			this.RecCounter.Name = "RecCounter";
			// 
			// lbRecCnt
			// 
			resources.ApplyResources(this.lbRecCnt, "lbRecCnt");
			this.lbRecCnt.Name = "lbRecCnt";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// lbRecString
			// 
			resources.ApplyResources(this.lbRecString, "lbRecString");
			this.lbRecString.Name = "lbRecString";
			// 
			// lbStateReqId
			// 
			resources.ApplyResources(this.lbStateReqId, "lbStateReqId");
			this.lbStateReqId.Name = "lbStateReqId";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// lbStateRecId
			// 
			resources.ApplyResources(this.lbStateRecId, "lbStateRecId");
			this.lbStateRecId.Name = "lbStateRecId";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.lbVisibleRows);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.lbStateRecId);
			this.panel1.Controls.Add(this.RecCounter);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.lbRecCnt);
			this.panel1.Controls.Add(this.lbStateReqId);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.lbRecString);
			this.panel1.Name = "panel1";
			// 
			// lbVisibleRows
			// 
			resources.ApplyResources(this.lbVisibleRows, "lbVisibleRows");
			this.lbVisibleRows.Name = "lbVisibleRows";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// Grid
			// 
			resources.ApplyResources(this.Grid, "Grid");
			this.Grid.BackColor = System.Drawing.SystemColors.Window;
			this.Grid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Grid.GridLines = true;
			this.Grid.HideSelection = false;
			this.Grid.MultiSelect = false;
			this.Grid.Name = "Grid";
			this.Grid.SelectedRows = new int[0];
			// 
			// EtherCATTabPageDiagnosticSlaves
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.Grid);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pnlSetState);
			this.Name = "EtherCATTabPageDiagnosticSlaves";
			this.pnlSetState.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
	
}

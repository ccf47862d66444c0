/*
 * Shows one labelled drop-down per connector so the user can choose which motion axis or encoder
 * drive is linked to each adapter slot, and writes that choice into the chosen drive's connector
 * parameters. The constructor builds one row per connector. When the handle is created, the
 * control subscribes to the static axis-connection event and fills every drop-down from
 * AxisConnectionHelper, with a flag set so that selections made by code do not write anything. A
 * user selection first clears the connection parameters of the drive that was committed before,
 * then writes the new drive's parameters. After each of these two steps it notifies the helper and
 * fires the connection-changed event, with this control as sender so that its own refill is
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System.Xml;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.MotionAxisSelection
{
    /// <summary>
    /// The Control 
    /// </summary>
    public class MotionAxisSelectionEditorOnParent : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance  //UserControl
    {
        #region Members

        /// <summary>
        /// Used only to check that ConnectorEditorFrame is assigned before the drop-downs are
        /// filled.
        /// </summary>
        private IConnectorEditor editor;
        /// <summary>
        /// Connector list passed in by the caller; the fill does nothing when it is empty.
        /// </summary>
        private List<IConnector> connectors;
        /// <summary>
        /// True while FillMotionAxisSelection sets SelectedIndex and Text. Those assignments raise
        /// SelectedValueChanged, and without this flag the handler would rewrite drive parameters
        /// during every refill.
        /// </summary>
        private bool bIgnoreChangeForControlEvents;
        /// <summary>
        /// Designer container; it is disposed in Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds every generated label and drop-down; the constructor resizes it to fit the number
        /// of rows.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// One row of the page: the connector, its label and drop-down, and the slot and device
        /// kind read from the connector's host parameters.
        /// </summary>
        private class ComponentEntry
        {
            public IConnector Connector { get; private set; }
            public ComboBox ComboBox { get; private set; }
            public Label DisplayText { get; private set; }
            /// <summary>
            /// The entry last committed for this row. The selection handler clears the connection
            /// of this entry before it replaces it with the new drop-down choice, so it must always
            /// match what was written to the project.
            /// </summary>
            public AxisConnectionHelper.MotionEntry SelectedSlave;
            /// <summary>
            /// Passed to FindUniversalDriveByName. It is the axis type by default and switches to
            /// the encoder type when parameter 1 is "1152".
            /// </summary>
            public int DevType { get; private set; }
            public bool IsEncoder { get; private set; }
           
            /// <summary>
            /// Current drop-down choice; it yields null when nothing is selected.
            /// </summary>
            public AxisConnectionHelper.MotionEntry SelDev
            {
                get { return (AxisConnectionHelper.MotionEntry)this.ComboBox.SelectedItem; }
            }
            /// <summary>
            /// Slot number from 1 to 12 taken from the slot parameter, or 0 when the parameter is
            /// missing or holds any other value; it is combined with the parent device name to form
            /// the shown name of the connected device.
            /// </summary>
            public int ConnecedDeviceSlot { get; private set; }


            /// <summary>
            /// Controls and slot data are created only for a non-null connector; for null, every
            /// property keeps its default and ComboBox stays null.
            /// </summary>
            public ComponentEntry(IConnector connector, int idx)
            {
                Connector = connector;
                if (connector != null)
                {
                    ComboBox = new ComboBox();
                    DisplayText = new Label();
                    ConnecedDeviceSlot = 0;
                    IsEncoder = false;
                    DevType = Common.DEVICE_TYPE_AXIS_UNI;

                    // Get Parameterset slot
                    if (connector.HostParameterSet != null)
                    {
                        // Parameter 1 decides the label: "1027" gives the axis name, "1152" gives
                        // the encoder name and marks the row as an encoder; any other value leaves
                        // the label text empty.
                        IParameter parameter = connector.HostParameterSet.GetParameter(1L);
                        if (parameter != null)
                        {
                            if (parameter.Value == "1027")
                                DisplayText.Text = Resources.NameOfAxis;
                            else if (parameter.Value == "1152")
                            {
                                DisplayText.Text = Resources.NameOfEncoder;
                                IsEncoder = true;
                                DevType = Common.DEVICE_TYPE_AXISENC_UNI;
                            }
                        }
                        // The slot value adds a letter suffix and sets the slot number, e.g. "3"
                        // appends "(C)" and gives slot 3; values outside "1" to "12" match no case
                        // and add nothing.
                        parameter = connector.HostParameterSet.GetParameter(Common.PAR_ID_SLAVE_SLOT);
                        if (parameter != null)
                        {
                            switch (parameter.Value)
                            {

                                case "1":
                                    {
                                        DisplayText.Text += "(A)";
                                        ConnecedDeviceSlot = 1;
                                        break;
                                    }
                                case "2":
                                    {
                                        DisplayText.Text += "(B)";
                                        ConnecedDeviceSlot = 2;
                                        break;
                                    }
                                case "3":
                                    {
                                        DisplayText.Text += "(C)";
                                        ConnecedDeviceSlot = 3;
                                        break;
                                    }
                                case "4":
                                    {
                                        DisplayText.Text += "(D)";
                                        ConnecedDeviceSlot = 4;
                                        break;
                                    }
                                case "5":
                                    {
                                        DisplayText.Text += "(E)";
                                        ConnecedDeviceSlot = 5;
                                        break;
                                    }
                                case "6":
                                    {
                                        DisplayText.Text += "(F)";
                                        ConnecedDeviceSlot = 6;
                                        break;
                                    }
                                case "7":
                                    {
                                        DisplayText.Text += "(G)";
                                        ConnecedDeviceSlot = 7;
                                        break;
                                    }
                                case "8":
                                    {
                                        DisplayText.Text += "(H)";
                                        ConnecedDeviceSlot = 8;
                                        break;
                                    }
                                case "9":
                                    {
                                        DisplayText.Text += "(I)";
                                        ConnecedDeviceSlot = 9;
                                        break;
                                    }
                                case "10":
                                    {
                                        DisplayText.Text += "(J)";
                                        ConnecedDeviceSlot = 10;
                                        break;
                                    }
                                case "11":
                                    {
                                        DisplayText.Text += "(K)";
                                        ConnecedDeviceSlot = 11;
                                        break;
                                    }
                                case "12":
                                    {
                                        DisplayText.Text += "(L)";
                                        ConnecedDeviceSlot = 12;
                                        break;
                                    }
                            }
                        }
                    }
                    // Rows are stacked 25 pixels apart, e.g. idx 2 puts the label at y 73 and the
                    // drop-down at y 70; the label sits 3 pixels lower to line up with the
                    // drop-down's text.
                    DisplayText.Size = new Size(60, 20);
                    DisplayText.Location = new Point(10,
                                                    23 + 25 * idx);
                    ComboBox.Size = new Size(320, 20);
                    ComboBox.Location = new Point(70,
                                                  20 + 25 * idx);
                    // DropDownList allows only the listed MotionEntry items, so SelectedItem can
                    // always be cast to MotionEntry.
                    ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    ComboBox.FormattingEnabled = true;
                    // The index in the name keeps each generated drop-down's name unique inside
                    // groupBox1.
                    ComboBox.Name = "cbMotionReference_" + idx;
                }
            }
        }

        /// <summary>
        /// One entry per connector, in the same order as connectors; used both by the fill and to
        /// find which row raised a selection event.
        /// </summary>
        private List<ComponentEntry> SlotElements = new List<ComponentEntry>();
        #endregion

        #region construction
        /// <summary>
        /// Constructor for the Function Selection editor
        /// </summary>
        /// <param name="editor">The editor itself</param>
        /// <param name="connectors">The connectors to show</param>
        public MotionAxisSelectionEditorOnParent(IConnectorEditor editor, List<IConnector> connectors)
        {
            // Needed init for VS
            InitializeComponent();

            this.connectors = connectors;
            this.editor = editor;

            // Build initial state
            int idx = 0;
            // Layout is suspended while the rows are added, so the controls are not laid out once
            // per added control.
            SuspendLayout();
            foreach (var ioc in connectors)
            {

                ComponentEntry slotEntry = new ComponentEntry(ioc, idx);
                // All drop-downs share one handler, which finds its row by comparing sender with
                // each row's ComboBox.
                slotEntry.ComboBox.SelectedValueChanged += cbMotionReference_SelectedValueChanged;
                groupBox1.Controls.Add(slotEntry.ComboBox);
                groupBox1.Controls.Add(slotEntry.DisplayText);
                SlotElements.Add(slotEntry);

                idx++;
            }
            // The group box grows with the row count, e.g. three connectors give 50 + 75 = 125
            // pixels and none gives 50.
            groupBox1.Height = 50 + 25 * idx;

            // false resumes layout logic without forcing an immediate layout pass.
            ResumeLayout(false);
        }

        /// <summary>
        /// Subscribes to the static connection event only while a window handle exists and fills
        /// the lists once if a project is loaded.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            MotionNodeUtilities.OnAxisConnectionChanged += AxisConnectionChangedEvt;
            if (AxisConnectionHelper.IsProjectLoaded())
                FillMotionAxisSelection();

        }
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Unsubscribing here stops the static event from keeping this control alive and
            // calling into it after its handle is gone.
            MotionNodeUtilities.OnAxisConnectionChanged -= AxisConnectionChangedEvt;
            base.OnHandleDestroyed(e);
        }

       /// <summary>
       /// Rebuilds every row's items: an empty MotionEntry first, then the unconnected drives the
       /// helper returns for this host. It then selects the drive whose connection matches this
       /// slot's shown name, or falls back to the empty entry. A null host or parent device resets
       /// the flag and returns at once, so the rows after it stay unfilled.
       /// </summary>
       private void FillMotionAxisSelection ()
        { 
        if (this.editor.ConnectorEditorFrame != null && this.connectors.Count > 0)
            {
                bIgnoreChangeForControlEvents = true;

                foreach(var curConEntry in SlotElements)
                {
                    // Rows without a connector are skipped.
                    IConnector3 conn = (IConnector3)curConEntry.Connector;
                    if (conn == null)
                        continue;

                    var SelName = "";
                    curConEntry.ComboBox.Items.Clear();
                    // Index 0 always holds the empty entry; it is the "no connection" choice and
                    // the fallback when no drive matches.
                    curConEntry.ComboBox.Items.Add(new AxisConnectionHelper.MotionEntry(null));
                   
                    int deviceHandle = conn.GetDeviceObject().MetaObject.ProjectHandle;
                    IDeviceObject host = conn.GetHost();
                    if (host == null)
                    {
                        bIgnoreChangeForControlEvents = false;
                        return;
                    }
                  
                    // The connector's device GUID is passed as both the start and the child to
                    // skip, so the walk climbs past the connector's own device to the first
                    // ancestor that is a device.
                    IDeviceObject parentDevice = GetParentDevice(conn.GetDeviceObject().MetaObject.ProjectHandle, conn.GetDeviceObject().MetaObject.ObjectGuid, conn.GetDeviceObject().MetaObject.ObjectGuid);
                    if (parentDevice == null)
                    {
                        bIgnoreChangeForControlEvents = false;
                        return;
                    }

                    // Shown name built from the parent device name and this row's slot; the helper
                    // uses it together with the encoder flag to build the list.
                    string Conectedslave = AxisConnectionHelper.GenerateShownDeviceName(parentDevice.MetaObject.Name, curConEntry.ConnecedDeviceSlot);
                    var slaveObjects = AxisConnectionHelper.Instance.GetUnconnectedMotionAxis(host.MetaObject.ObjectGuid, Conectedslave,      curConEntry.IsEncoder);
                    foreach (AxisConnectionHelper.MotionEntry slaveDevice in slaveObjects)
                    {
                        curConEntry.ComboBox.Items.Add(slaveDevice);
                        // A drive counts as the current one when its connection, as a string,
                        // equals the shown name; if several match, the last one wins.
                        if (slaveDevice.Connection.ToString() == Conectedslave)
                        {
                            SelName = slaveDevice.DevBaseName;
                        }
                    }

                    // Selecting index 0 first resets the row even if the search below finds
                    // nothing; the events raised here are suppressed by the flag.
                    curConEntry.ComboBox.SelectedIndex = 0;
                    if (curConEntry.ComboBox.Items.Count > 0)
                    {
                        // Search for SelName
                        int pos = curConEntry.ComboBox.FindStringExact(SelName);
                        if (pos == -1)
                            pos = 0;
                        // Records the shown entry as committed, so the next user change knows
                        // which drive's connection to clear.
                        curConEntry.SelectedSlave = (AxisConnectionHelper.MotionEntry)curConEntry.ComboBox.Items[pos];
                        curConEntry.ComboBox.Text = ((AxisConnectionHelper.MotionEntry)curConEntry.ComboBox.Items[pos]).ToString();
                    }
                }

                bIgnoreChangeForControlEvents = false;
            }

        }
        #endregion

        #region IEditorPage Members

        /// <summary>
        /// Refills once the frame is assigned, because the fill does nothing while
        /// ConnectorEditorFrame is null.
        /// </summary>
        public void ConnectorEditorFrameAssigned()
        {
            if( AxisConnectionHelper.IsProjectLoaded() )
            FillMotionAxisSelection();
        }

        public void ConnectorEditorFrameReleased()
        {
        }

        #endregion

        #region IEditorPageAppearance Members

        /// <summary>
        /// The page hosts itself as its own control.
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// No tab icon is supplied.
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }

        }

        public string PageName
        {
            get
            {
                return Resources.TabNameMotionAxisSelection;
            }
        }
        /// <summary>
        /// Fixed identifier of this page within the editor.
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "FunctionSelection";
            }
        }

        #endregion

        #region events ( from device editor on parent)
        /// <summary>
        /// Handles a user choice in two steps. Step 1 clears the connection parameters on the drive
        /// recorded in SelectedSlave. Step 2 writes the new drive's parameters from the adapter
        /// parent's name, its slot and the interface found in its MotionAdapter item. Each step
        /// runs only when the entry has a non-empty base name, so choosing the empty entry only
        /// disconnects.
        /// </summary>
        private void cbMotionReference_SelectedValueChanged(object sender, EventArgs e)
        {
            if (bIgnoreChangeForControlEvents)
                return;

            IConnector3 connector = null;
            ComponentEntry connElement = null;
            foreach (var ent in SlotElements)
                if (ent.ComboBox == sender)
                {
                    connector = (IConnector3)ent.Connector;
                    connElement = ent;
                    break;
                }

            if (connElement != null && connector != null)
            {
                AxisConnectionHelper ach = AxisConnectionHelper.Instance;
                
                IParameter parameter;

                // Parent object of the connector's device; its Name becomes the connected-slave
                // value and the prefix of the address and interface name.
                IMetaObject motionAdapterParanet = SystemInstances.ObjectMgr.GetObjectToRead(connector.GetDeviceObject().MetaObject.ProjectHandle, connector.GetDeviceObject().MetaObject.ParentObjectGuid);

                // Despite its name, this holds the new selection; it is read before step 1 and
                // becomes SelectedSlave in step 2.
                AxisConnectionHelper.MotionEntry prevSlave = (AxisConnectionHelper.MotionEntry)connElement.ComboBox.SelectedItem;

                // 1. Step: Clear everything
                bool selChanged = false;

                // Clear Callee
                if (connElement.SelectedSlave.DevBaseName != "")
                {
                    // The previously committed drive is looked up by base name and device type; if
                    // it is not found, nothing is cleared.
                    IDeviceObject motionAxis1 = MotionNodeUtilities.FindUniversalDriveByName(connector, connElement.SelectedSlave.DevBaseName, connElement.DevType);
                    if (motionAxis1 != null)
                    {
                        // The object opened for modification here is handed back by SetObject
                        // below in every case, with selChanged showing whether a matching
                        // connector was changed.
                        IMetaObject newFrom2 = SystemInstances.ObjectMgr.GetObjectToModify(motionAxis1.MetaObject.ProjectHandle, motionAxis1.MetaObject.ObjectGuid);
                        foreach (IConnector13 curCon in ((IDeviceObject)newFrom2.Object).Connectors)
                        {
                            // Find corresponding connector in universal drive for connection to motion koord node 
                            if (curCon.Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower() &&
                                curCon.ConnectorRole == ConnectorRole.Child &&
                                curCon.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                            {
                                // Only a connector that matches the interface, child role and
                                // module type marks the object as changed.
                                selChanged = true;

                                // Values are written as literal text, so an empty name is stored
                                // as two single quotes and numeric fields as "0".
                                parameter = curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                                if (parameter != null) { parameter.Value = "''"; }
                                parameter = curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                                if (parameter != null) { parameter.Value = "0"; }
                                parameter = curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                                if (parameter != null) { parameter.Value = "0"; }
                                parameter = curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                                if (parameter != null) { parameter.Value = "''"; }
                                else
                                {
                                    // A missing interface-name parameter is created as a read-only
                                    // std:STRING before it is set, so the later steps always find
                                    // it.
                                    curCon.HostParameterSet.AddParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME,"ConnectionType", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:STRING");
                                    ((IDataElement)curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME)).Value = "''";
                                }

                                // Tell all Listeners, that the connection has changed
                                ach.ChangeConnection(connector.GetHost().MetaObject.ObjectGuid, connElement.SelectedSlave.DevBaseName,
                                                        new AxisConnectionHelper.SlaveEntry("", 0), connElement.IsEncoder);
                                // Passing this as sender lets AxisConnectionChangedEvt skip a
                                // refill for a change this control made itself.
                                MotionNodeUtilities.FireConnectionChangedEvent(this, curCon.GetDeviceObject().MetaObject.ObjectGuid,
                                                                                curCon.GetDeviceObject().MetaObject.Name, new AxisConnectionHelper.SlaveEntry("", 0));

                                // Only the first matching connector of the drive is changed.
                                break;
                            }


                        }
                        // Writes the modified drive back; the second argument is true only when a
                        // matching connector was found.
                        SystemInstances.ObjectMgr.SetObject(newFrom2, selChanged, null);
                    }
                }
              
                
                // 2. Step: Now build the new connection
                connElement.SelectedSlave = prevSlave;
                
                // The empty entry has an empty base name, so selecting it ends after the clearing
                // step.
                if (connElement.SelectedSlave.DevBaseName != "")
                {
                    IDeviceObject motionAxis1 = MotionNodeUtilities.FindUniversalDriveByName(connector, connElement.SelectedSlave.DevBaseName, connElement.DevType);
                    if (motionAxis1 != null)
                    {
                        string selInterface = "";
                        int adapterSlot = 0;
                        parameter = connector.HostParameterSet.GetParameter(Common.PAR_ID_SLAVE_SLOT);
                        // A missing slot parameter leaves the adapter slot at 0.
                        if (parameter != null) { adapterSlot = System.Convert.ToInt16(parameter.Value); }


                        // Get the Portname of selected Interface adapter
                        foreach (ICustomItem curCI in ((IConnector13)connector).CustomItems)
                        {
                            if (curCI.Name == "MotionAdapter") // MotionAdapter
                            {
                                XmlTextReader reader = new XmlTextReader(new StringReader(curCI.Data));
                                // A null resolver stops the reader from loading external resources
                                // referenced by the XML.
                                reader.XmlResolver = null;
                                bool exited = false;
                                while (!exited && reader.Read())
                                {
                                    switch (reader.NodeType)
                                    {
                                        case XmlNodeType.Element:
                                            if (reader.Name == "ExtModuleConnector")
                                            {
                                                string name = reader.GetAttribute("name");
                                                if (name != null)  selInterface = name.ToLower();
                                                break;
                                            }
                                            break;
                                        case XmlNodeType.EndElement:
                                            if (reader.Name == "MotionAdapter")
                                                exited = true;
                                            break;
                                    }
                                }
                                reader.Close();
                            }
                        }
                        // Reset so that only a connector matched on the new drive marks it as
                        // changed.
                        selChanged = false;

                        IMetaObject newFrom = SystemInstances.ObjectMgr.GetObjectToModify(motionAxis1.MetaObject.ProjectHandle, motionAxis1.MetaObject.ObjectGuid);
                       
                        foreach (IConnector curCon in ((IDeviceObject)newFrom.Object).Connectors)
                        {
                            // Find corresponding connector in universal drive for connection to motion koord node 
                            if (curCon.Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower() &&
                                curCon.ConnectorRole == ConnectorRole.Child &&
                                curCon.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                            {
                                parameter = curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                                // The connected slave is stored as the adapter parent's name in
                                // single quotes.
                                if (parameter != null) { parameter.Value = "'" + motionAdapterParanet.Name + "'"; }
                                parameter = curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                                if (parameter != null) { parameter.Value = adapterSlot.ToString(); }
                                parameter = curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                                if (parameter != null) {

                                    string adr = "";
                                    if (selInterface != "")
                                        adr = "ADR(" + motionAdapterParanet.Name + "." + selInterface + ")";

                                    parameter.Value = adr;
                                }
                                parameter = curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                                // Interface name, e.g. "'Adp.x'"; with no interface found it
                                // becomes "'Adp.'".
                                if (parameter != null) { parameter.Value = "'" + motionAdapterParanet.Name + "." + selInterface + "'";  }
                                else
                                {
                                    curCon.HostParameterSet.AddParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME, "ConnectionType", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:STRING");
                                    ((IDataElement)curCon.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME)).Value = "'" + motionAdapterParanet.Name + "." + selInterface + "'";
                                }

                                // Marks the drive as changed so that SetObject below stores the
                                // new values.
                                selChanged = true;

                                // Tell all Listeners, that the connection has changed
                                ach.ChangeConnection(connector.GetHost().MetaObject.ObjectGuid, connElement.SelectedSlave.DevBaseName,
                                                        new AxisConnectionHelper.SlaveEntry(motionAdapterParanet.Name, adapterSlot), connElement.IsEncoder);
                                // Broadcasts the new adapter name and slot; other editors refill,
                                // and this one ignores its own event.
                                MotionNodeUtilities.FireConnectionChangedEvent(this, curCon.GetDeviceObject().MetaObject.ObjectGuid, 
                                                                                curCon.GetDeviceObject().MetaObject.Name, new AxisConnectionHelper.SlaveEntry(motionAdapterParanet.Name, adapterSlot));

                                break;
                            }


                        }

                        // Write back
                        SystemInstances.ObjectMgr.SetObject(newFrom, selChanged, null);
                    }
                }
            }
        }
        #endregion

        #region Item fill

        /// <summary>
        /// Walks up the parent chain one step per recursive call and returns the first object whose
        /// type is a device and whose GUID differs from ChildDeviceGuid. An empty GUID, which ends
        /// the chain, or any exception during lookup returns null.
        /// </summary>
        private static IDeviceObject GetParentDevice(int projectHandle, Guid guidObject, Guid ChildDeviceGuid)
        {
            if (guidObject == Guid.Empty  || ChildDeviceGuid == Guid.Empty)
                return null;

            try
            {
                IMetaObjectStub minfo = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);
                // The stub's type is checked before the full object is read, so non-device
                // ancestors are only passed through.
                if (typeof(IDeviceObject).IsAssignableFrom(minfo.ObjectType))
                {
                    if (minfo.ObjectGuid != ChildDeviceGuid)
                    {
                        return SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guidObject).Object as IDeviceObject;
                    }
                }

                // Continues with the parent; the walk ends when the parent GUID is empty.
                return GetParentDevice(projectHandle, minfo.ParentObjectGuid, ChildDeviceGuid);
            }
            catch ( Exception )
            {
                // No need for logging since e.g. a GetObjectInfo could fail if the Device Device is not incored in the Project
                return null;
            }
        }
        #endregion

        #region events
        /// <summary>
        /// An Axis connection has changed somewhere
        /// </summary>
        /// <param name="sender">The object which has changed the Axis Connection</param>
        /// <param name="e"></param>
        private void AxisConnectionChangedEvt(object sender, MotionNodeUtilities.AxisConnectionChangedArgs e)
        {
            // Only fill, if we where not called by our self
            if (sender != this && AxisConnectionHelper.IsProjectLoaded())
                FillMotionAxisSelection();
        }
        #endregion

        #region designer

        /// <summary>
        /// Disposes the designer container before the base control releases its resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: the group box and this control take their layout and text from the
        /// class's resource file, and the rows are added afterwards by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotionAxisSelectionEditorOnParent));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // MotionAxisSelectionEditorOnParent
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "MotionAxisSelectionEditorOnParent";
            this.ResumeLayout(false);
        }

        #endregion
    }
}

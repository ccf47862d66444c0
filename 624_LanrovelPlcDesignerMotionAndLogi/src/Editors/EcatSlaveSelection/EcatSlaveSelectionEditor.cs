/*
 * Lets the user bind an axis or encoder connector to an EtherCAT slave interface, chosen from a
 * drop-down list. The list holds a "none" entry plus the entries AxisConnectionHelper returns for
 * the host, and the current binding is read back from the connector's host parameters. When the
 * user changes the selection, the old binding's parameters are cleared, and the new slave's
 * connector is found by slot number. Its port name is read from MotionAdapter XML, then the
 * parameters are written, the helper is updated and a static event is raised. Other editors'
 * changes arrive through that event and refill the list, with two flags that stop the page from
 * reacting to its own changes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;

using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode;


namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.EcatSlaveSelection
{
    public class EcatSlaveSelectionEditor : System.Windows.Forms.UserControl, PELTELOR.ElreVia.DeviceEditor.IEditorPage, PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance
    {
        /// <summary>
        /// Source of ConnectorEditorFrame and ConnectorId; the connector is looked up again on
        /// every fill and every selection change rather than cached.
        /// </summary>
        private PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor;
        /// <summary>
        /// Set while FillEcatSlaveSelection2 rebuilds the combo box, so
        /// cbMotionReference_SelectedValueChanged ignores selections made by code and only acts on
        /// user picks.
        /// </summary>
        private bool bIngnoreChangeForControlEvents;
        /// <summary>
        /// True while the selection handler is writing parameters; AxisConnectionChangedEvt skips
        /// refilling during this window so the list is not rebuilt under the handler.
        /// </summary>
        private bool ConfigurationOfConnectionInProcess;
        /// <summary>
        /// The entry selected before the current user change; the handler uses it to decide whether
        /// an existing binding must be cleared first, then replaces it with the new entry.
        /// </summary>
        private AxisConnectionHelper.SlaveEntry SelectedSlave;
        private List<System.Guid> EcatSlaveGuids = new List<System.Guid>();
        /// <summary>
        /// Device type passed to FindDevices when searching the chosen slave for sub-devices;
        /// FillEcatSlaveSelection2 switches it to the encoder connection type for encoder
        /// interfaces.
        /// </summary>
        private int DevType = Common.DEVICE_TYPE_AXIS_CONN;
        /// <summary>
        /// Passed to AxisConnectionHelper so that it treats this connector as an encoder rather
        /// than an axis connection.
        /// </summary>
        private bool IsEncoder;

        /// <summary>
        /// Walks up the parent chain from guidObject until it reaches a stub whose type implements
        /// IApplicationObject. For example, a device placed under an application returns its
        /// parent's stub. The recursion ends with null once an empty parent guid is reached.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetApplication(int projectHandle, System.Guid guidObject)
        {
            if (guidObject == System.Guid.Empty)
            {
                return null;
            }

            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub applicationStub = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);

            if (!typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(applicationStub.ObjectType))
            {
                return GetApplication(projectHandle, applicationStub.ParentObjectGuid);
            }

            return applicationStub;
        }

        /// <summary>
        /// Only stores the editor; the list is filled later, because the editor frame and project
        /// may not be ready yet.
        /// </summary>
        public EcatSlaveSelectionEditor(PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor, PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            InitializeComponent();

            this.editor = editor;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The event is static, so this control stays registered until OnHandleDestroyed
            // removes the handler again.
            MotionNodeUtilities.OnAxisConnectionChanged += new EventHandler<MotionNodeUtilities.AxisConnectionChangedArgs>(AxisConnectionChangedEvt);

            // Only fill the control here when the editor has already been populated. If not wait for
            // the ConnectorEditorFrameAssigned method to be called before filling it.
            if (AxisConnectionHelper.IsProjectLoaded())
            {
                FillEcatSlaveSelection2();
            }
        }


        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Removing a freshly created delegate works because delegate equality compares target
            // and method, so this removes the handler added in OnHandleCreated.
            MotionNodeUtilities.OnAxisConnectionChanged -= new EventHandler<MotionNodeUtilities.AxisConnectionChangedArgs>(AxisConnectionChangedEvt);
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Rebuilds the combo box: the "none" entry first, then the helper's slave entries, then
        /// selects the entry whose text matches the currently stored binding. Does nothing until
        /// the editor frame is assigned.
        /// </summary>
        private void FillEcatSlaveSelection2()
        {
            if (editor.ConnectorEditorFrame != null)
            {
                // Clearing and refilling Items fires SelectedValueChanged; this flag keeps those
                // events from being treated as user edits.
                this.bIngnoreChangeForControlEvents = true;
                cbMotionReference.Items.Clear();
                // Add the SlaveEntry.NONE
                cbMotionReference.Items.Add(new AxisConnectionHelper.SlaveEntry(null, null, 0));

                // Read here with false as the second argument, whereas the selection handler
                // passes true before writing parameters.
                PELTELOR.ElreVia.DeviceObject.IConnector3 connector = (PELTELOR.ElreVia.DeviceObject.IConnector3)editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
                int projectHandle = connector.GetDeviceObject().MetaObject.ProjectHandle;
                IDeviceObject host = connector.GetHost();
                if (host == null)// only the host is in the list of deviceobjekt if deviceobject is deactivated
                {
                    return;
                }

                // Special handling of EncoderInterface
                DevType = Common.DEVICE_TYPE_AXIS_CONN;
                // DevType is reset to the axis type on every fill and switched only when the
                // device is an encoder interface.
                if (connector.GetDeviceObject().DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_UNI)
                {
                    IsEncoder = true;
                    DevType = Common.DEVICE_TYPE_AXISENC_CONN;
                }

                string connectedSlaveName = "";
                int subDeviceNbr = 0;
                IParameter p = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                if (p != null)
                {
                    // Stored values carry quotes, e.g. "'Drive1'" becomes "Drive1"; if the
                    // parameter is missing the name stays empty.
                    connectedSlaveName = p.Value.Replace("'", ""); // remove ' that indicate that value is string
                }
                p = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                if (p != null)
                {
                    // Slot defaults to 0 when the parameter is absent.
                    subDeviceNbr = System.Convert.ToInt16(p.Value);
                }
                // Its ToString gives the display text used below to locate the matching entry, so
                // matching depends on SlaveEntry's display format.
                AxisConnectionHelper.SlaveEntry currentSlave = new AxisConnectionHelper.SlaveEntry(connectedSlaveName, subDeviceNbr);
                connectedSlaveName = currentSlave.ToString();

                //Fill Control with ECatSlave Entrys
                List<AxisConnectionHelper.SlaveEntry> EcatSlaves = AxisConnectionHelper.Instance.GetUnconnectedSlaves(host.MetaObject.ObjectGuid, currentSlave, IsEncoder);
                // Items keep the order returned by the helper, after the "none" entry at index 0.
                foreach (AxisConnectionHelper.SlaveEntry ecatSlave in EcatSlaves)
                {
                    cbMotionReference.Items.Add(ecatSlave);
                }

                // Select the SlaveConnection Entry
                cbMotionReference.SelectedIndex = 0;
                // The "none" entry is selected first so the list always has a selection, even when
                // the stored slave is not listed.
                string connSlaveString = connectedSlaveName;
                if (cbMotionReference.Items.Count > 0)
                {
                    // FindStringExact compares the items' display text; a stored slave that is no
                    // longer in the list gives -1 and falls back to index 0, the "none" entry.
                    int foundIndex = cbMotionReference.FindStringExact(connSlaveString);
                    if (foundIndex == -1)
                    {
                        foundIndex = 0; // 0 is default when the connectedSlave is not found
                    }
                    // Kept in step with the shown selection so the next user change knows which
                    // binding to clear.
                    SelectedSlave = (AxisConnectionHelper.SlaveEntry)cbMotionReference.Items[foundIndex];
                    cbMotionReference.SelectedItem = cbMotionReference.Items[foundIndex];
                }
                // From here on, selection changes are treated as user edits again.
                this.bIngnoreChangeForControlEvents = false;
            }
        }

        /// <summary>
        /// Called by the host when the frame is attached; together with OnHandleCreated this lets
        /// the list be filled in whichever order frame assignment and project load complete.
        /// </summary>
        public void ConnectorEditorFrameAssigned()
        {
            // Only fill the control here when its assigned after the project has been fully loaded otherwise wait for the project load to fire OnHandleCreated
            if (editor.ConnectorEditorFrame != null && AxisConnectionHelper.IsProjectLoaded())
            {
                FillEcatSlaveSelection2();
            }
        }

        /// <summary>
        /// Nothing is held per frame, so nothing needs to be released.
        /// </summary>
        public void ConnectorEditorFrameReleased()
        {
        }

        #region IEditorPage Members

        /// <summary>
        /// The page is hosted as this user control itself.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties.Resources.TabNameEcatSlaveSelection; }
        }

        public string PageIdentifier
        {
            // Fixed identifier the device editor uses to tell this page apart from its other
            // pages.
            get { return "HardwareComponentSelection"; }
        }

        #endregion


        /// <summary>
        /// Applies a user's pick in two phases: first unbind the previous slave, then bind the new
        /// one. Either phase can run without the other, e.g. picking "none" only unbinds.
        /// </summary>
        private void cbMotionReference_SelectedValueChanged(object sender, EventArgs e)
        {
            if (bIngnoreChangeForControlEvents)
            {
                return;
            }
            ConfigurationOfConnectionInProcess = true;
            // Retrieved with true here, unlike the read-only fill, since host parameters are
            // written below.
            PELTELOR.ElreVia.DeviceObject.IConnector3 connector = (PELTELOR.ElreVia.DeviceObject.IConnector3)editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);

            IParameter param;
            IDeviceObject host = connector.GetHost();
            AxisConnectionHelper.SlaveEntry SelectedSlaveNew = (AxisConnectionHelper.SlaveEntry)cbMotionReference.SelectedItem;
            AxisConnectionHelper ecatSlaveConnectionHelper = AxisConnectionHelper.Instance;
            IConnector newECatSlaveConnection = null;


            // If it has already a connection search old Slave remove entrys and del from ListInfo
            if (SelectedSlave.ToString() != "")
            {
                // Remove Entrys from connection of the old Slave
                param = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                // Clearing writes an empty quoted string for the name and slot "0", the same
                // values the fill treats as "no slave".
                param.Value = "''";
                param = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                param.Value = "0";
                param = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                if (param != null)
                {
                    param.Value = "''";
                }
                else
                {
                    // The interface name parameter may not exist yet on this connector, so it is
                    // created as a read-only string before its value is set.
                    connector.HostParameterSet.AddParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME,
                    "ConnectionType",
                     AccessRight.Read,
                     AccessRight.Read,
                     ChannelType.None,
                    "std:STRING"
               );
                    connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME).Value = "''";
                }
                param = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                if (param != null)
                {
                    param.Value = "0";
                }
                // Remove Connection from the List
                ecatSlaveConnectionHelper.ChangeConnection(host.MetaObject.ObjectGuid, connector.GetDeviceObject().MetaObject.Name, new AxisConnectionHelper.SlaveEntry("", 0), IsEncoder);
                // Remove Interfaces from ListInfo
                MotionNodeUtilities.FireConnectionChangedEvent(this, connector.GetDeviceObject().MetaObject.ObjectGuid, connector.GetDeviceObject().MetaObject.Name, new AxisConnectionHelper.SlaveEntry("", 0));
            }

            // Updated before the search so that an early return still leaves the new entry
            // recorded as the current selection.
            SelectedSlave = SelectedSlaveNew;

            // Insert Param and get the addtitional information for connection
            if (SelectedSlave.ToString() != "")
            {
                string sSlavePort = "";
                newECatSlaveConnection = null;
                // Find Slave Host Device
                IDeviceObject slaveDevice = MotionNode.MotionNodeUtilities.FindECatDeviceByName(connector, SelectedSlave.DevBaseName);
                // A slave name that matches no device leaves newECatSlaveConnection null and ends
                // at the "found no connection" return.
                if (slaveDevice != null)
                {
                    // Find Deviceobjects in Slave Host
                    foreach (IDeviceObject _devobj in APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(slaveDevice, this.DevType))
                    {
                        // Find Connect in Deviceobject
                        foreach (IConnector subconnector in ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_devobj.MetaObject.ProjectHandle, _devobj.MetaObject.ObjectGuid).Object).Connectors)
                        {
                            // Find connection with correct SlotNr
                            if (subconnector.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION)
                            {
                                // Takes the first connector of the motion drive module type whose
                                // slave slot equals the entry's SubDeviceNbr; the break below
                                // exits only the inner loop, and the check after the loop exits
                                // the outer one.
                                param = subconnector.HostParameterSet.GetParameter(Common.PAR_ID_SLAVE_SLOT);
                                if (param != null && System.Convert.ToInt16(param.Value) == SelectedSlave.SubDeviceNbr)
                                {
                                    newECatSlaveConnection = subconnector;
                                    break;
                                }

                            }
                        }
                        if (newECatSlaveConnection != null) break;
                    }
                }
                // Found no connection
                if (newECatSlaveConnection == null)
                {
                    // The previous binding has already been cleared at this point, so the
                    // connector ends up unbound while the combo box still shows the new entry.
                    ConfigurationOfConnectionInProcess = false;
                    return;
                }
                // Load portname from connection      
                foreach (ICustomItem customItem in ((IConnector13)newECatSlaveConnection).CustomItems)
                {
                    if (customItem.Name == "MotionAdapter")
                    {
                        // Reads elements until the MotionAdapter end tag. The port is the
                        // lowercased name attribute of ExtModuleConnector, e.g. name="Port1" gives
                        // "port1", and a later ExtModuleConnector overwrites an earlier one.
                        // Setting XmlResolver to null stops external resources from being
                        // resolved.
                        XmlTextReader xmlReader = new XmlTextReader(new StringReader(customItem.Data));
                        xmlReader.XmlResolver = null;
                        // Parse xml
                        bool Parsed = false;
                        string sAttributValue = "";
                        while (!Parsed && xmlReader.Read())
                        {
                            switch (xmlReader.NodeType)
                            {
                                case XmlNodeType.Element: // The node is an ExternModuleConnect element.
                                    if (xmlReader.Name == "ExtModuleConnector")
                                    {
                                        sAttributValue = xmlReader.GetAttribute("name");
                                        if (sAttributValue != null)
                                        {
                                            sSlavePort = sAttributValue.ToLower();
                                        }
                                    }
                                    break;
                                case XmlNodeType.EndElement: // End element.
                                    if (xmlReader.Name == "MotionAdapter")
                                    {
                                        Parsed = true;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        xmlReader.Close();
                    }
                }
                // Insert ECat Parameter into axisConnection
                param = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                // Example: DevBaseName "Drive1", slot 2, port "port1" gives ConnectedSlave
                // "'Drive1'", slot "2", address "ADR(Drive1.port1)" and interface name
                // "'Drive1.port1'".
                param.Value = "'" + SelectedSlave.DevBaseName + "'";
                param = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                param.Value = SelectedSlave.SubDeviceNbr.ToString();
                param = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                if (param != null)
                {
                    string SlaveAddress = "";
                    // Without a port name the address is written as an empty string, while the
                    // interface name below still becomes "'Drive1.'".
                    if (sSlavePort != "")
                    {
                        SlaveAddress = "ADR(" + SelectedSlave.DevBaseName + "." + sSlavePort + ")";
                    }

                    param.Value = SlaveAddress;
                }

                param = connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                if (param != null)
                {
                    param.Value = "'" + SelectedSlave.DevBaseName + "." + sSlavePort + "'";
                }
                else
                {
                    // Same creation path as in the clearing phase, for connectors that lack the
                    // interface name parameter.
                    connector.HostParameterSet.AddParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME,
                     "ConnectionType",
                     AccessRight.Read,
                     AccessRight.Read,
                     ChannelType.None,
                     "std:STRING"
                    );
                    connector.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME).Value = "'" + SelectedSlave.DevBaseName + "." + sSlavePort + "'";
                }
                // Update List
                ecatSlaveConnectionHelper.ChangeConnection(host.MetaObject.ObjectGuid, connector.GetDeviceObject().MetaObject.Name, SelectedSlave, IsEncoder);
                // Update ListInfo
                MotionNodeUtilities.FireConnectionChangedEvent(this, connector.GetDeviceObject().MetaObject.ObjectGuid, connector.GetDeviceObject().MetaObject.Name, SelectedSlave);
            }
            // Reached after both phases, so refills triggered by other editors are allowed again.
            ConfigurationOfConnectionInProcess = false;
        }

        /// <summary>
        /// Refills on changes raised by other editors. Events whose sender is this page, or that
        /// arrive while this page is still writing its own change, are ignored.
        /// </summary>
        private void AxisConnectionChangedEvt(object sender, MotionNodeUtilities.AxisConnectionChangedArgs e)
        {
            // If the sender is this instance then do not do anything as it would unnecessarily refresh the
            // ComboBox.
            if (!this.Equals(sender) && !ConfigurationOfConnectionInProcess)
            {
                // Only fill the control here when the editor has already been populated. If not wait for the ConnectorEditorFrameAssigned method to be called before filling it.
                if (AxisConnectionHelper.IsProjectLoaded())
                {
                    FillEcatSlaveSelection2();
                }
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer-created components are disposed here; the static event handler is
            // removed in OnHandleDestroyed instead.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Set to DropDownList below, so the user can pick only listed entries and never type a
        /// free slave name.
        /// </summary>
        private System.Windows.Forms.ComboBox cbMotionReference;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EcatSlaveSelectionEditor));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbMotionReference = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbMotionReference);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // cbMotionReference
            // 
            this.cbMotionReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMotionReference, "cbMotionReference");
            this.cbMotionReference.Name = "cbMotionReference";
            this.cbMotionReference.SelectedValueChanged += new System.EventHandler(this.cbMotionReference_SelectedValueChanged);
            // 
            // EcatSlaveSelectionEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "EcatSlaveSelectionEditor";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

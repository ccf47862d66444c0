/*
 * Keeps motion nodes in step with device-tree events and hides some axis device types from the
 * catalogue and the navigator. When a device object is added, MotionNodeCalledFromEvents first
 * probes MotionNodeUtilities.CheckAndAddSoftMotionNode without inserting anything. Then, depending
 * on whether the host PLC supports HAL devices and on the stored insert options, it inserts either
 * a plain rack entry or a connector with an axis, optionally asking the user through a dialog.
 * Plugging is cancelled when the probe reports forbidden, and renaming an EtherCAT slave or module
 * passes the old and new names to its motion connector. FilterDevice and NavigatorView apply the
 * same HAL checks, or fixed type lists, to decide what is shown.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.ProjectStructure;
using PELTELOR.ElreVia.Core.ErrorHandling;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Build;
using PELTELOR.ElreVia.Core.Reflection;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Contracts;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.DevDescCustomItems;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Options;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode

{
    /// <summary>
    /// Event handlers with no fields of their own, so every call reads the project, the options and
    /// the host device afresh.
    /// </summary>
    internal class MotionNodeCalledFromEvents 
    {
        #region deviceObject added

        public void ObjectAdded(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
                return;

            // Nothing is done while the project's undo manager is redoing; a project without an
            // undo manager does not stop the handler.
            IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(deviceObject.MetaObject.ProjectHandle);
            if (undoManager != null && undoManager.InRedo)
                return;

            bool foundMotionConnectors;
            string defaultConnectorName;
            // This first call passes false for both flags and an empty connector name, and is used
            // only for its result and its out values; anything other than allowed ends the handler
            // here.
            MotionNodeUtilities.CheckAddSoftMotionNodeResult checkResult = MotionNodeUtilities.CheckAndAddSoftMotionNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle, false, false, "", out foundMotionConnectors, out defaultConnectorName);
            if (checkResult != MotionNodeUtilities.CheckAddSoftMotionNodeResult.allowed)
                return;
            // With no motion connectors found, the call is repeated with the first flag true, and
            // the handler stops before any HAL check or dialog.
            if (!foundMotionConnectors)
            {
                MotionNodeUtilities.CheckAndAddSoftMotionNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle, true, false, "", out foundMotionConnectors, out defaultConnectorName);
                return;
            }

            // Stays false when the device has no host stub or the host's PLC custom items cannot
            // be read.
            bool supportOfHal = false;
            IMetaObjectStub hostStub = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
            if (hostStub != null)
            {
                IDeviceObject parent = SystemInstances.ObjectMgr.GetObjectToRead(deviceObject.MetaObject.ProjectHandle, hostStub.ObjectGuid).Object as IDeviceObject;
                IDevDescCustomItemsPlc plcItemsController = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(parent);
                if (plcItemsController != null)
                    supportOfHal = plcItemsController.SupportOfHalDevices;
            }

            // Missing HAL support and a switched-off HAL option both lead to the same call as the
            // no-connector case above.
            if (supportOfHal == false || InsertMotionAxisOptions.GetOptionUseHal()==false)
            {
                // default, create Rack entry
                MotionNodeUtilities.CheckAndAddSoftMotionNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle, true, false, "", out foundMotionConnectors, out defaultConnectorName);
                return;
            }
            
            InsertMotionAxisOptions.InsertAxisOption defaultInsertOption = InsertMotionAxisOptions.GetDefaultInsertOption();
            // The dialog starts from the stored default. Its selection becomes the insert option
            // for this call and the new default, together with the AlwaysAsk choice, and Save
            // persists both, so a later add can skip the dialog.
            if (InsertMotionAxisOptions.GetOptionShowDialog())
            {
                InsertMotionAxisWindow dlg = new InsertMotionAxisWindow();
                dlg.Init(defaultInsertOption);
                dlg.ShowDialog();
                defaultInsertOption = dlg.Selcetion;

                InsertMotionAxisOptions.SetOptionShowDialog(dlg.AlwaysAsk);
                InsertMotionAxisOptions.SetDefaultInsertOption(dlg.Selcetion);

                InsertMotionAxisOptions.Save();
            }

            // Example: with defaultConnectorName "Drive" on a plain device, the names are
            // "Connection" and "Drive"; when the device is a slot whose parent is "Slot1", they
            // become "Slot1_Conn" and "Drive_Slot1". An empty defaultConnectorName keeps "Axis".
            string connectorName = "Connection";
            string deviceName = "Axis";
            if (defaultConnectorName != "")
                deviceName = defaultConnectorName;

            IMetaObjectStub metaStub = SystemInstances.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
            // For a slot device, the names are built from the slot's parent rather than from the
            // device itself.
            if (typeof(ISlotDeviceObject).IsAssignableFrom(metaStub.ObjectType))
            {
                metaStub = SystemInstances.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, metaStub.ParentObjectGuid);
                connectorName = metaStub.Name + "_Conn";
                deviceName = deviceName + "_" + metaStub.Name;
            }

            // The connector name is made unique among the objects under the host stub, so adding a
            // second axis does not reuse an existing name.
            connectorName = APEnvironment.LanrovelUtilities.CreateUniqueObjectName(deviceObject.MetaObject.ProjectHandle, connectorName, APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid));

            // Filled by whichever insertion branch below runs.
            DevDescCustomItems.SoftMotionConnectorToInsert[] additionalMotionNodes = null;
            // Only the AxisUnderFunction option makes the axis name unique and, after the
            // connector is inserted, adds a node reference with that name. The other option
            // inserts the connector alone.
            if (defaultInsertOption == InsertMotionAxisOptions.InsertAxisOption.AxisUnderFunction)
            {
                deviceName = APEnvironment.LanrovelUtilities.CreateUniqueObjectName(deviceObject.MetaObject.ProjectHandle, deviceName, APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid));
                MotionNodeUtilities.CheckAndAddSoftMotionNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle, true, true, connectorName, out foundMotionConnectors, out defaultConnectorName, out additionalMotionNodes);
                MotionNodeUtilities.AddSoftMotionNodeReference(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle, true, deviceName);
            }
            else
            {
                MotionNodeUtilities.CheckAndAddSoftMotionNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle, true, true, connectorName, out foundMotionConnectors, out defaultConnectorName, out additionalMotionNodes);
            }
            // Extra motion nodes reported by the insertion are added afterwards; a null or empty
            // array skips this step.
            if (additionalMotionNodes != null && additionalMotionNodes.Length != 0)
            {
                MotionNodeUtilities.InsertAdditionalMotionNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle, additionalMotionNodes);
            }
        }
        #endregion deviceObject added

        #region device plugging

        /// <summary>
        /// Uses the primary project's handle rather than one taken from the event. Only the probe
        /// call runs here, so plugging never inserts nodes; results other than forbidden let the
        /// plug go ahead.
        /// </summary>
        public void DevicePlugging(object sender, DeviceCancelEventArgs e)
        {
            int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

            bool foundMotionConnectors;
            string defaultConnectorName;
            MotionNodeUtilities.CheckAddSoftMotionNodeResult checkResult = MotionNodeUtilities.CheckAndAddSoftMotionNode(e.ObjectGuid, projectHandle, false, false, "", out foundMotionConnectors, out defaultConnectorName);
            if (checkResult == MotionNodeUtilities.CheckAddSoftMotionNodeResult.forbidden)
            {
                // The parent device of the slot is read only to put its name into the error text.
                IMetaObject slot = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, e.ObjectGuid);
                IObject device = slot.Object;

                IDeviceObject parent = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, slot.ParentObjectGuid).Object as IDeviceObject;

                string resText = string.Format(Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties.Resources.AddingLanrovelMotionNode, parent.MetaObject.Name);
                // The same text is shown to the user and carried by the exception that cancels the
                // plug.
                SystemInstances.Engine.MessageService.Error(resText);
                e.Cancel(new Exception(resText));
            }
        }

        #endregion device plugging

        #region deviceObject renamed

        /// <summary>
        /// Exceptions anywhere in the handler are caught and ignored, so a failure here does not
        /// reach whoever raised the rename event.
        /// </summary>
        public void ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            try
            {
                IMetaObjectStub metaStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(metaStub.ObjectType) == false)
                    return ;

                IDeviceIdentification devId = null;
                // The loop does not break, so when several device properties exist, the last one's
                // identification is used.
                foreach (IObjectProperty prop in metaStub.Properties)
                {
                    if (prop is IDeviceProperty)
                    {
                        devId = (prop as IDeviceProperty).DeviceIdentification;
                    }
                }
                if (devId != null)
                {
                    // Only EtherCAT slaves and EtherCAT device modules go on. The stub's type
                    // selects them, and the loaded device's own type then picks the branch.
                    if (devId.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave ||
                        devId.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDeviceModule)
                    {
                        IDeviceObject device = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as IDeviceObject;
                        if (device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
                        {
                            // For a slave, the first connector with any of the four motion module
                            // types gets the rename, and the handler returns, so later matching
                            // connectors are left alone.
                            foreach (IConnector connector in device.Connectors)
                            {
                                if (connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_NEW ||
                                    connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_ENC_NEW ||
                                    connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_OLD ||
                                    connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_ENC_OLD)
                                {
                                    MotionNodeUtilities.EtcSlaveRenamed(connector, e.OldName, e.NewName);
                                    return;
                                }
                            }
                        }
                        if (device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDeviceModule)
                        {
                            // For a module, only a slice encoder connector is renamed, again just
                            // the first one found.
                            foreach (IConnector connector in device.Connectors)
                            {
                                if (connector.ModuleType == Common.CONNECTOR_ID_MOTION_SLICE_ENC)
                                {
                                    MotionNodeUtilities.EtcSlaveRenamed(connector, e.OldName, e.NewName);
                                    return;
                                }
                            }
                        }
                    }


                }
            }
            catch { }
        }

        #endregion deviceObject renamed
    }

    /// <summary>
    /// Catalogue filter. For the types it handles, it returns true with bDoNotShowDevice carrying
    /// the decision; for any other type, it returns false with bDoNotShowDevice false.
    /// </summary>
    [TypeGuid("{92D930B2-03D1-4663-8C08-304D037E0F33}")]
    public class FilterDevice : PELTELOR.ElreVia.DeviceObject.IDeviceCatalogueFactory2
    {
        #region IDeviceCatalogueFactory2 Members

        public bool Match(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc, PELTELOR.ElreVia.DeviceObject.IRepositorySource source, out bool bDoNotShowDevice, PELTELOR.ElreVia.DeviceObject.AddDeviceContext context)
        {
            // Traced cases: the old virtual type with id "1028 0101" gives false and shown. The
            // old virtual type with any other id gives true and hidden. The old encoder type with
            // id "1028 0100" gives true and hidden. The old encoder type with any other id falls
            // through to the axis check below.
            if (devdesc.DeviceIdentification.Type == Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_VIRT || (devdesc.DeviceIdentification.Type == Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ENC && devdesc.DeviceIdentification.Id == "1028 0100"))
            {
                if (devdesc.DeviceIdentification.Type == Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_VIRT && devdesc.DeviceIdentification.Id == "1028 0101")
                {
                    bDoNotShowDevice = false;
                    return false;
                }
                else
                {
                    bDoNotShowDevice = true;
                    return true;
                }
            }
            // The four axis and axis-encoder types are shown only when the host supports HAL
            // devices and the HAL option is on; this matches the test ObjectAdded uses before
            // offering a connector with an axis.
            if (devdesc.DeviceIdentification.Type==Common.DEVICE_TYPE_AXIS_UNI ||
                devdesc.DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_UNI || 
                devdesc.DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_CONN || 
                devdesc.DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_CONN)
            {
                bool supportOfHal = false;
                IMetaObjectStub hostStub = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(mos.ProjectHandle, mos.ObjectGuid);
                if (hostStub != null)
                {
                    IDeviceObject parent = SystemInstances.ObjectMgr.GetObjectToRead(hostStub.ProjectHandle, hostStub.ObjectGuid).Object as IDeviceObject;
                    IDevDescCustomItemsPlc plcItemsController = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(parent);
                    if (plcItemsController != null)
                        supportOfHal = plcItemsController.SupportOfHalDevices;
                }

                if (supportOfHal == false)
                {
                    bDoNotShowDevice = true;
                }
                else
                {
                    bDoNotShowDevice = !InsertMotionAxisOptions.GetOptionUseHal();
                }
                // True is returned for these types whether they end up shown or hidden.
                return true;
            }
            bDoNotShowDevice = false;
            return false;
        }


        /// <summary>
        /// The overload without a context passes 0 as the AddDeviceContext.
        /// </summary>
        public bool Match(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc, PELTELOR.ElreVia.DeviceObject.IRepositorySource source, out bool bDoNotShowDevice)
        {
            return Match(mos, devdesc, source, out bDoNotShowDevice, 0);
        }
        #endregion

    }

    /// <summary>
    /// Navigator extension: the icon and rendering callbacks leave everything as it is, and only
    /// the filter callback changes what the tree shows.
    /// </summary>
    [TypeGuid("{241F2061-FC1D-456F-A7D9-2EA451E01FFF}")]
    public class NavigatorView : _3S.ElreVia.NavigatorControl.INavigatorControlExtension2
    {

        #region INavigatorControlExtension2 Members


        public _3S.ElreVia.NavigatorControl.NavigatorIconCallback GetAdditionalIconCallback(_3S.ElreVia.NavigatorControl.INavigatorControl control)
        {
            return new _3S.ElreVia.NavigatorControl.NavigatorIconCallback(OnNavigatorIconCallback);
        }

        /// <summary>
        /// Left empty, so the icon passed in is kept.
        /// </summary>
        public void OnNavigatorIconCallback(_3S.ElreVia.NavigatorControl.INavigatorControl control, IMetaObjectStub metaObject, object data, ref System.Drawing.Image icon)
        {
        }

        public _3S.ElreVia.NavigatorControl.NavigatorRenderingCallback GetAdditionalRenderingCallback(_3S.ElreVia.NavigatorControl.INavigatorControl control)
        {
            return new _3S.ElreVia.NavigatorControl.NavigatorRenderingCallback(OnNavigatorRenderingCallback);
        }

        /// <summary>
        /// Left empty, so text, colours, font style and decorating icons stay unchanged.
        /// </summary>
        public void OnNavigatorRenderingCallback(_3S.ElreVia.NavigatorControl.INavigatorControl control, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObject, object data, ref string stText, ref System.Drawing.Color foreColor, ref System.Drawing.Color backColor, ref System.Drawing.FontStyle fontStyle, ref System.Drawing.Icon[] decoratingIcons)
        {
        }

        public _3S.ElreVia.NavigatorControl.NavigatorControlFilterCallback GetAdditionalFilterCallback(_3S.ElreVia.NavigatorControl.INavigatorControl control)
        {
            return new _3S.ElreVia.NavigatorControl.NavigatorControlFilterCallback(OnNavigatorControlFilterCallback);
        }

        /// <summary>
        /// Returns false to hide a node. Only device objects that are already loaded are inspected;
        /// anything else is always shown.
        /// </summary>
        public bool OnNavigatorControlFilterCallback(_3S.ElreVia.NavigatorControl.INavigatorControl control, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObject, object data)
        {
            if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(metaObject.ObjectType) == true && APEnvironment.ObjectMgr.IsObjectLoaded(metaObject.ProjectHandle, metaObject.ObjectGuid))
            {
                IMetaObjectStub metaStub = SystemInstances.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
                IDeviceIdentification devId = null;
                // Unlike ObjectRenamed, this stops at the first device property found.
                foreach (IObjectProperty prop in metaStub.Properties)
                {
                    if (prop is IDeviceProperty)
                    {
                        devId = (prop as IDeviceProperty).DeviceIdentification;
                        break;
                    }
                }
                // A device without identification is shown.
                if (devId == null)
                    return true;

                if (devId.Type == Common.DEVICE_TYPE_AXIS_CONN) //vinkedEcas_connector is no longer visible in Navigator view
                    return false;
                if (devId.Type == Common.DEVICE_TYPE_AXISENC_CONN) //vinkedEcas_encoderconnector is no longer visible in Navigator view
                    return false;
            }
            return true;
        }

        #endregion
    }
}

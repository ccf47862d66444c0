/*
 * Offers a "reset error" command for the one device selected in the primary project's tree. The
 * command is enabled only when that device maps to an LES device whose online device is connected
 * and which the reset-error service accepts. Project-load and project-close events manage a
 * subscription to selection changes, and each selection change recomputes the online flag that
 * Enabled reads. Enabled also caches the matching LES device, which Subcommands uses to list the
 * axis choices. ExecuteBatch turns the chosen subcommand index back into an axis number and, when
 * the device is not yet connected, adds an LES connection before asking the service to reset.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.Communication.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using System;
using System.Drawing;
using core = PELTELOR.ElreVia.Core;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
    [TypeGuid("{A098391A-7338-4D37-AD25-EBD649B27953}")]
    public class CommandResetError : IListCommand, core.Commands.ICommand
    {
        /// <summary>
        /// LES device found by the last Enabled evaluation that saw one while online; Subcommands
        /// and SetLesDeviceOnline read this field, so they depend on Enabled having run first for
        /// the current selection.
        /// </summary>
        private ILesDevice lesDevice;
        /// <summary>
        /// True while this instance is attached to the primary project's SelectionChanged, so a
        /// later project load detaches the handler before attaching it again.
        /// </summary>
        private bool initEventPrimaryProjectSelectionDone;
        /// <summary>
        /// Set by PrimaryProject_SelectionChanged when the single selected node's online device is
        /// connected; it starts false and stays false until the first selection change.
        /// </summary>
        private bool iAmOnline;
        /// <summary>
        /// Connection returned by the adapter's AddConnection, stored by SetLesDeviceOnline.
        /// </summary>
        private IConnection lesConnection;

        public string[] BatchCommand => CommandData;

        /// <summary>
        /// Gets the category that shows in which view the command should be placed.
        /// </summary>
        public Guid Category
        {
            get { return ViewCommandCategory; }
        }

        ///<inheritdoc/>
        public string Description
        {
            get { return Properties.Resources.CommandResetErrorDesc; }
        }

        ///<inheritdoc/>
        public bool Enabled
        {
             get
            {
                // No primary project, or any selection other than exactly one node, disables the
                // command.
                ISVNode[] selectedNodes = CurrentProject?.SelectedSVNodes;
                if (selectedNodes == null || selectedNodes.Length != 1)
                {
                    return false;
                }
                ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(selectedNodes[0].GetMetaObjectStub().ObjectGuid);
                var enable = false;
                // The service's CanResetError check is only reached when the selection resolves to
                // an LES device, the online flag is set and the LES side also yields an
                // engineering-system device.
                if (lesDevice != null && iAmOnline)
                {
                    // Side effect of the getter: the device is stored so that Subcommands can
                    // build its labels for the same selection.
                    this.lesDevice = lesDevice;
                    var deviceFromLes = lesDevice.GetDeviceFromLes();
                    enable = deviceFromLes != null && APEnvironment.EngineeringSystemProvider.ResetErrorService.CanResetError(deviceFromLes);
                }
                return enable;
            }
        }

        ///<inheritdoc/>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        ///<inheritdoc/>
        public string Name
        {
            get { return Properties.Resources.CommandResetError; }
        }

        ///<inheritdoc/>
        public Icon SmallIcon
        {
            get { return Properties.Resources.ic_reset_error_16x16; }
        }

        ///<inheritdoc/>
        public string ToolTipText
        {
            get { return Description; }
        }

        /// <summary>
        /// Gets the primary project.
        /// </summary>
        private IProject CurrentProject
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject; }
        }

        ///<inheritdoc/>
        public string[] Subcommands
        {
            get
            {
                // Looks up the device's object stub in the primary project and uses its Name as
                // the prefix of every label.
                var metaObjectStub = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                var deviceName = SystemInstances.ObjectMgr.GetMetaObjectStub(metaObjectStub, lesDevice.DeviceObjectGuid);
                string[] subCommands;
                // A device the service reports as one axis gets one entry plus null; any other
                // count gets three entries, indexed 0 both axes, 1 axis A and 2 axis B, which
                // CreateBatchArguments and GetClickedAxis turn back into axis 0, 1 or 2.
                if (GetAxis(lesDevice) == 1)
                {
                    subCommands = new string[] { deviceName.Name, null };
                }
                else
                {
                    subCommands = new string[] { deviceName.Name + ": " + Resources.BothAxes, deviceName.Name + ": " + Resources.AxisAOnly, deviceName.Name + ": " + Resources.AxisBOnly };
                }
                return subCommands;
            }
        }

        /// <summary>
        /// Subscribes on construction; the SelectionChanged wiring itself waits for the adapter's
        /// NewProjectLoaded event.
        /// </summary>
        public CommandResetError()
        {
            LESAdapter.LES_Adapter.NewProjectLoaded += LES_Adapter_NewProjectLoaded;
            SystemInstances.ObjectMgr.ProjectClosed += ObjectMgr_ProjectClosed;
        }
        /// <summary>
        /// Passes the clicked subcommand index as text; for example, index 2 becomes "2", which
        /// GetClickedAxis maps back to axis 2.
        /// </summary>
        public string[] CreateBatchArguments(int nIndex)
        {
            return new string[] { nIndex.ToString() };
        }

        ///<inheritdoc/>
        public void AddedToUI()
        {
        }

        ///<inheritdoc/>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        ///<inheritdoc/>
        public void ExecuteBatch(string[] arguments)
        {
            // Resolves the device again from the current selection instead of the cached field,
            // and does nothing when the selection has no LES device or the LES side has no device
            // for it.
            var lesDevice = GetSelectedLesDevice();
            if (lesDevice?.GetDeviceFromLes() == null)
            {
                return;
            }
            int axis = GetClickedAxis(arguments);
            // The bool returned by ResetError is discarded here.
            ResetError(lesDevice, axis);
        }

        ///<inheritdoc/>
        public bool IsVisible(bool bContextMenu)
        {
            // Shown in every menu; whether the command can run is left to Enabled.
            return true;
        }

        ///<inheritdoc/>
        public void RemovedFromUI()
        {
        }
        /// <summary>
        /// Event handler of the new project event of the add-in itself. Subscribes to the selection changes of the primary project.
        /// </summary>
        private void LES_Adapter_NewProjectLoaded(object sender, EventArgs e)
        {
            // Detaching first keeps the handler from being attached twice when projects are loaded
            // repeatedly.
            if (initEventPrimaryProjectSelectionDone)
            {
                SystemInstances.Engine.Projects.PrimaryProject.SelectionChanged -= PrimaryProject_SelectionChanged;
            }
            SystemInstances.Engine.Projects.PrimaryProject.SelectionChanged += PrimaryProject_SelectionChanged;
            initEventPrimaryProjectSelectionDone = true;
        }
        /// <summary>
        /// Unsubscribes from the selection changes before the primary project will be closed.
        /// </summary>
        private void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            // Only the closing of the current primary project matters; close events for other
            // projects are ignored.
            if (SystemInstances.Engine.Projects.PrimaryProject == null || SystemInstances.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }
            if (initEventPrimaryProjectSelectionDone == true)
            {
                SystemInstances.Engine.Projects.PrimaryProject.SelectionChanged -= PrimaryProject_SelectionChanged;
                initEventPrimaryProjectSelectionDone = false;
            }
        }
        /// <summary>
        /// The selected online device in the primry project has been changed.
        /// </summary>
        private void PrimaryProject_SelectionChanged(IProject project)
        {
            // Cleared first, so any selection that is not exactly one connected device leaves the
            // command offline.
            iAmOnline = false;
            ISVNode[] selectedNodes = CurrentProject?.SelectedSVNodes;
            if (selectedNodes != null && selectedNodes.Length == 1)
            {
                var lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(selectedNodes[0].GetMetaObjectStub().ObjectGuid);
                var onlineDevice = GetOnlineDevice(lesDevice);
                if (onlineDevice != null && onlineDevice.IsConnected)
                {
                    iAmOnline = true;
                }
            }
        }
        /// <summary>
        /// Gets the selected ILesDevice instance.
        /// </summary>
        private ILesDevice GetSelectedLesDevice()
        {
            // Expects a primary project to exist; returns null when the selection is not exactly
            // one node.
            ISVNode[] selectedNodes = CurrentProject.SelectedSVNodes;
            if (selectedNodes.Length == 1)
            {
                return APEnvironment.LanrovelLesAdapter.GetLesDevice(selectedNodes[0].GetMetaObjectStub().ObjectGuid);
            }
            return null;
        }
        /// <summary>
        /// Gets the axis
        /// </summary>
        private int GetAxis(ILesDevice dev)
        {
            // Throws ArgumentNullException when the LES side has no device for dev; otherwise the
            // reset-error service decides the axis count that Subcommands switches on.
            IDevice deviceFromLes = dev.GetDeviceFromLes();
            if (deviceFromLes == null)
            {
                throw new ArgumentNullException("deviceFromLes");
            }
            return APEnvironment.EngineeringSystemProvider.ResetErrorService.GetAxis(deviceFromLes);
        }

        /// <summary>
        /// Gets the online device of the specified LES device.
        /// </summary>
        private IOnlineDevice GetOnlineDevice(ILesDevice dev)
        {
            if (dev == null)
            {
                return null;
            }
            // Walks from the LES device to its device object, then to the connector carrying the
            // LES parameter list, then to that connector's host module; the online device is
            // looked up by the host module's GUID.
            var metaObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, dev.DeviceObjectGuid);
            if (metaObject != null && metaObject.Object is IDeviceObject deviceObject)
            {
                IConnector5 connectorWithDeviceDef = (IConnector5)APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(deviceObject);
                var deviceModule = connectorWithDeviceDef?.GetHost()?.MetaObject;
                // A missing host or an empty GUID yields null, which the selection handler treats
                // as offline.
                if (deviceModule != null && deviceModule.ObjectGuid != Guid.Empty)
                {
                    IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceModule.ObjectGuid);
                    return onlineDevice;
                }
            }
            return null;
        }
        /// <summary>
        /// Adds a LES connection for the selected device, so that it can be accessed online.
        /// </summary>
        private void SetLesDeviceOnline()
        {
            // Uses the field cached by Enabled, not the device passed to ResetError, and returns
            // without action if the LES side has no device.
            var deviceFromLes = lesDevice?.GetDeviceFromLes();
            if (deviceFromLes == null)
            {
                return;
            }
            var metaObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, lesDevice.DeviceObjectGuid);
            if (metaObject != null && metaObject.Object is IDeviceObject deviceObject)
            {
                IConnector selectedDeviceConnector = APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(deviceObject);
                IConnector parentConnector = selectedDeviceConnector;
                // The connector's own device object may not be registered as an LES device; in
                // that case the adapter tries to resolve it as a device module and, on success,
                // uses the parent LES connector for the connection instead.
                Guid deviceObjectGuid = selectedDeviceConnector.GetDeviceObject().MetaObject.ObjectGuid;
                ILesDevice selectedLesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObjectGuid);
                if (selectedLesDevice == null)
                {
                    selectedLesDevice = LESAdapter.LES_Adapter.Instance.GetLesDeviceFromDeviceModule(deviceObjectGuid);
                    if (selectedLesDevice != null)
                    {
                        parentConnector = LESAdapter.LES_Adapter.Instance.GetParentLesConnectorFromDeviceModule(selectedDeviceConnector);
                    }
                }
                if (selectedLesDevice != null)
                {
                    // Registers the connection with this command as its owner; nothing happens
                    // when neither lookup finds an LES device.
                    lesConnection = LESAdapter.LES_Adapter.Instance.AddConnection(this, parentConnector, deviceFromLes);
                }
            }
        }
        /// <summary>
        /// Performs the reset error
        /// </summary>
        private bool ResetError(ILesDevice dev, int axis)
        {
            IDevice deviceFromLes = dev?.GetDeviceFromLes();
            if (deviceFromLes == null)
            {
                return false;
            }
            // Returns false early when the service refuses, so the connection step is only reached
            // for devices that can be reset.
            if (!APEnvironment.EngineeringSystemProvider.ResetErrorService.CanResetError(deviceFromLes))
            {
                return false;
            }
            Engineering.ConnectionManager.Contracts.Model.ConnectionState connectionState = APEnvironment.EngineeringSystemProvider.ConnectionManager.GetConnectionState(deviceFromLes);
            // Any state other than Connected triggers SetLesDeviceOnline; the reset is requested
            // afterwards whatever that step achieved.
            if (connectionState != 
                                Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected)
            {
                SetLesDeviceOnline();
            }
            return APEnvironment.EngineeringSystemProvider.ResetErrorService.ResetError(deviceFromLes, axis);
        }
        private int GetClickedAxis(string[] arguments)
        {
            // Expects at least one argument; "1" and "2" select a single axis, and anything else,
            // including "0" from the first entry, gives 0.
            switch (arguments[0])
            {
                case "1":
                    return 1;
                case "2":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Batch command words returned by BatchCommand.
        /// </summary>
        private static readonly string[] CommandData =              { "view", "Reset error" };
        /// <summary>
        /// Category GUID returned by Category, which places the command in a view.
        /// </summary>
        private static readonly Guid ViewCommandCategory = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
    }
}

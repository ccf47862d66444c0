using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.NavigatorControl;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.DeviceFamilyi7xx.Plugin.DoubleAxis
{
    [TypeGuid("{5419FB5A-7178-429D-ACE6-DA1F8773AB33}")]
    public partial class CommandDoubleAxisHandler : IStandardCommand
    {
        #region Public Constants

        /// <summary>
        /// Parameter id of the grouping entry in the connector's host parameter set; its value has
        /// the participant ID before the first ';'.
        /// </summary>
        internal static readonly long ParIdGrouping = 0x83000000;
        internal static readonly string ParNameGrouping = "DoubleAxis Grouping";

        #endregion Public Constants
        private static readonly Guid DeviceCommandCategory = new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");
        #region IStandardCommand / ICommand Members
        /// <summary>
        /// The commands, which should be executed buzzfree
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return new string[] { /* nothing */ };
            }
        }

        /// <summary>
        /// The category of the command.
        /// </summary>
        public Guid Category
        {
            get
            {
                return DeviceCommandCategory; // Category for Device commands 
            }
        }

        /// <summary>
        /// A non-localized name of the command  
        /// </summary>
        public string Name
        {
            get { return GetName(); }
        }

        /// <summary>
        /// A short localized description of the command. This description is not in use at the moment.
        /// </summary>
        public string Description
        {
            get { return DoubleAxisResources.DoubleAxisDescription; }
        }

        /// <summary>
        /// A localized tool tip test for showing in the user interface.
        /// </summary>
        public string ToolTipText
        {
            get { return DoubleAxisResources.DoubleAxisDescription; }
        }

        /// <summary>
        /// Provide an icon that is used in the user interface.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return DoubleAxisResources.DoubleAxisIcon;
            }
        }

        /// <summary>
        /// Provide an icon that is used in the user interface.
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        /// <summary>
        /// Indicates whether the command is enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Get the selected devices
                ISVNode[] sVNodes = CurrentProject?.SelectedSVNodes;
                // Exactly two selected nodes are required; a null project or selection makes the
                // comparison true and disables the command.
                if(sVNodes?.Length != 2)
                    return false;

                IDeviceObject16 device0 = APEnvironment.ObjectMgr.GetObjectToRead(sVNodes[0].ProjectHandle, sVNodes[0].ObjectGuid).Object as IDeviceObject16;
                if(device0 != null)
                {
                    IDeviceObject16 device1 = APEnvironment.ObjectMgr.GetObjectToRead(sVNodes[1].ProjectHandle, sVNodes[1].ObjectGuid).Object as IDeviceObject16;
                    if(device1 != null)
                    {
                        // Both drives must be the same supported EtherCAT slave with equal Id and
                        // Version before pairing is offered.
                        if(!DeviceIdentCheck(device0, device1))
                            return false;

                        // DeviceOrderCheck is not defined in this file and is presumably in
                        // another partial part of this class.
                        if(!DeviceOrderCheck(device0, device1))
                            return false;

                        string gp0 = ReturnGroupingParameterValuesOrNull(device0);
                        string gp1 = ReturnGroupingParameterValuesOrNull(device1);

                        //If the grouping parameters do not match, then the devices are not linked together.
                        //It is also possible that only one device does not have a set grouping parameter.
                        if((gp1 != null) && (gp0 != null) && !String.IsNullOrEmpty(gp0) && !String.IsNullOrEmpty(gp1))
                        {
                            // Only the participant ID is compared, so for example "7;a" and "7;b"
                            // count as the same group, while "7;a" and "8;a" disable the command.
                            if(gp0.Split(';')[0] != gp1.Split(';')[0]) //only compare Paritcipant-ID
                                return false;
                        }

                        // Reached when either grouping value is missing, so an unpaired or
                        // half-paired pair can always be linked or split.
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the command name
        /// </summary>
        private string GetName()
        {
            try
            {
                // Get the selected devices
                ISVNode[] sVNodes = CurrentProject?.SelectedSVNodes; //get selected Devices Nodes
                if(sVNodes?.Length != 2)
                    return DoubleAxisResources.DoubleAxisNameMenu;

                // Both objects are read through the first node's project handle.
                int prjHandel = sVNodes[0].ProjectHandle;
                IDeviceObject16 device0 = APEnvironment.ObjectMgr.GetObjectToRead(prjHandel, sVNodes[0].ObjectGuid).Object as IDeviceObject16;
                if(device0 != null)
                {
                    IDeviceObject16 device1 = APEnvironment.ObjectMgr.GetObjectToRead(prjHandel, sVNodes[1].ObjectGuid).Object as IDeviceObject16;
                    if(device1 != null)
                        return DevicesNotPaired(device0, device1) == true ? DoubleAxisResources.DoubleAxisNameNotLinked : DoubleAxisResources.DoubleAxisNameLinked;
                }

                return DoubleAxisResources.DoubleAxisNameMenu;
            }
            catch
            {
                return DoubleAxisResources.DoubleAxisNameMenu;
            }
        }

        private bool DeviceIdentCheck(IDeviceObject16 dev0, IDeviceObject16 dev1)
        {
            if(dev0.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
            {
                // Only Ids beginning with one of these three prefixes are accepted; IndexOf == 0
                // is an ordinal starts-with test.
                if(dev0.DeviceIdentification.Id.IndexOf("3B_69075001", StringComparison.Ordinal) == 0 || dev0.DeviceIdentification.Id.IndexOf("3B_69075003", StringComparison.Ordinal) == 0 || dev0.DeviceIdentification.Id.IndexOf("3B_69075005", StringComparison.Ordinal) == 0)
                {
                    if(dev1.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave) // ("ETHERCAT_Slave")
                    {
                        if(dev1.DeviceIdentification.Id.IndexOf("3B_69075001", StringComparison.Ordinal) == 0 || dev1.DeviceIdentification.Id.IndexOf("3B_69075003", StringComparison.Ordinal) == 0 || dev1.DeviceIdentification.Id.IndexOf("3B_69075005", StringComparison.Ordinal) == 0)
                        {
                            if(dev0.DeviceIdentification.Version == dev1.DeviceIdentification.Version && dev0.DeviceIdentification.Id == dev1.DeviceIdentification.Id)
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Full check of the Grouping parameter list
        /// if at least one device has no parameter list, the check is OK
        /// if the participant-ID of the Mate is different, the check is OK (this grouping is deleted)
        /// If the parameter list is not complete OK is returned.
        /// </summary>
        /// <returns>true if the linking of the two devices can be removed</returns>
        private bool DevicesNotPaired(IDeviceObject16 dev0, IDeviceObject16 dev1)
        {
            //x2-To-x2-Connector
            IConnector fivConnector0 = GetLesFieldDeviceFromDeviceObject(dev0).GetConnectorWithFirmwareParameter(dev0);
            IConnector fivConnector1 = GetLesFieldDeviceFromDeviceObject(dev1).GetConnectorWithFirmwareParameter(dev1);

            // A missing parameter on either side means "not paired", so executing will write a new
            // grouping.
            if(fivConnector0.HostParameterSet.GetParameter(ParIdGrouping) == null || fivConnector1.HostParameterSet.GetParameter(ParIdGrouping) == null)
                return true; //no string set. Split teh two devices.

            if(fivConnector0.HostParameterSet.GetParameter(ParIdGrouping).Value == "" || fivConnector1.HostParameterSet.GetParameter(ParIdGrouping).Value == "")
                return true; //no string set. Split teh two devices.

            // Equal participant IDs before the first ';' mean the two drives already form one
            // unit.
            if(fivConnector0.HostParameterSet.GetParameter(ParIdGrouping).Value.Split(';')[0] == fivConnector1.HostParameterSet.GetParameter(ParIdGrouping).Value.Split(';')[0])
                return false; //ok, two devices seems to be linked

            return true; //sth not ok.
        }

        public string ReturnGroupingParameterValuesOrNull(IDeviceObject dev)
        {
            ILesFieldDevice lesFieldDevice = GetLesFieldDeviceFromDeviceObject(dev);
            IConnector fivConnector0 = lesFieldDevice?.GetConnectorWithFirmwareParameter(dev);
            // An empty value is reported as null, so callers treat empty and missing alike.
            if(fivConnector0?.HostParameterSet.GetParameter(ParIdGrouping)?.Value == "") //Parameter hat immer mindestens ein ';' in sich, wenn nicht, dann ist er leer.
                return null;

            return fivConnector0?.HostParameterSet.GetParameter(ParIdGrouping)?.Value;
        }

        private ILesFieldDevice GetLesFieldDeviceFromDeviceObject(IDeviceObject dev)
        {
            try
            {
                var iMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(dev.MetaObject.ProjectHandle, dev.MetaObject.ObjectGuid);
                // Any failure here, including a null LanrovelLesAdapter, returns null, which
                // callers must expect.
                return APEnvironment.LanrovelLesAdapter.GetLesDevice(iMetaObject.ObjectGuid) as ILesFieldDevice;
            }
            catch(Exception)
            {
                // Failed to get LES device, return null
                return null;
            }
        }

        /// <summary>
        /// Set the grouping parameter on a single axis
        /// </summary>
        public void ResetGroupingParameterForSingleDevice(IDeviceObject deviceObject)
        {
            bool modified = false;
            IMetaObject iMetaObject = null;

            try
            {
                // Opened for modification, so SetObject in finally must always run to release it,
                // with modified saying whether to keep changes.
                iMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
                IDeviceObject iDeviceObject = (IDeviceObject) iMetaObject.Object;
                var fivConnector0 = GetLesFieldDeviceFromDeviceObject(deviceObject).GetConnectorWithFirmwareParameter(iDeviceObject);
                // Taking the parameter out entirely leaves the drive as a single axis; both the
                // Enabled check and DevicesNotPaired treat a missing parameter as unpaired.
                fivConnector0.HostParameterSet.RemoveParameter(ParIdGrouping);
                modified = true;
                return;
            }
            catch(Exception)
            {
                return;
            }
            finally
            {
                // If GetObjectToModify threw, iMetaObject is still null here.
                APEnvironment.ObjectMgr.SetObject(iMetaObject, modified, null);
            }
        }

        public void AddedToUI()
        {
            // Do nothing
        }

        /// <summary>
        /// Creates the command arguments from the current selection.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The command is loaded and executed for the buzz free execution. 
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            int prjHandle;
            Guid sv0, sv1;
            // Batch arguments are expected as project handle, first device guid and second device
            // guid; a handle that does not parse is left as 0.
            if(arguments.Any())
            {
                int.TryParse(arguments[0], out prjHandle);
                sv0 = Guid.Parse(arguments[1]);
                sv1 = Guid.Parse(arguments[2]);
            }
            else
            {
                ISVNode[] sVNodes = CurrentProject?.SelectedSVNodes; //get selected Devices Nodes
                // With more than two nodes selected only the first two are used here, unlike
                // Enabled, which requires exactly two.
                if(sVNodes == null || sVNodes.Length < 2)
                    return;

                prjHandle = sVNodes[0].ProjectHandle;
                sv0 = sVNodes[0].ObjectGuid;
                sv1 = sVNodes[1].ObjectGuid;
            }

            var dev0 = APEnvironment.ObjectMgr.GetObjectToRead(prjHandle, sv0).Object as IDeviceObject16;
            if(dev0 == null)
                return;

            var dev1 = APEnvironment.ObjectMgr.GetObjectToRead(prjHandle, sv1).Object as IDeviceObject16;
            if(dev1 == null)
                return;

            if(GetLesFieldDeviceFromDeviceObject(dev0) == null || GetLesFieldDeviceFromDeviceObject(dev1) == null)
                return;

            // Toggles: unpaired devices are written as a pair, paired ones are split.
            WriteGroupingParameter(dev0, dev1, DevicesNotPaired(dev0, dev1));
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Get the selected devices
            ISVNode[] sVNodes = CurrentProject?.SelectedSVNodes;

            // Get the active view
            var frame = APEnvironment.Engine.Frame;

            if(sVNodes == null)
                return false;

            // Shown only while the navigator view is active.
            if(!(frame.ActiveView is INavigatorControl7))
                return false;
            // Testing whether the command should be visibile or not
            foreach(var node in sVNodes)
            {
                var device = APEnvironment.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid).Object as IDeviceObject16;
                if(device != null)
                {
                    // Check whether the device id belongs to one of the supported drives
                    if(device.DeviceIdentification.Id.IndexOf("3B_69075001", StringComparison.Ordinal) == 0 || device.DeviceIdentification.Id.IndexOf("3B_69075003", StringComparison.Ordinal) == 0 || device.DeviceIdentification.Id.IndexOf("3B_69075005", StringComparison.Ordinal) == 0)
                        return bContextMenu;
                }
            }

            return false;
        }

        /// <summary>
        /// The command is being closed 
        /// </summary>
        public void RemovedFromUI()
        {
            // Do nothing
        }

        #endregion IStandardCommand / ICommand Members

        #region Private Members

        /// <summary>
        /// Returns the active ELREVIA project or null
        /// </summary>
        private IProject CurrentProject
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject;
            }
        }

        #endregion Private Members
    }
}

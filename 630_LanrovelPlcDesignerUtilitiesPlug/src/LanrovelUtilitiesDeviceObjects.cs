using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    internal class LanrovelUtilitiesDeviceObjects : Contracts.ILanrovelUtilitiesDeviceObjects
    {
        #region Private members used for searching the simulation host

        private const string SimulationDevicePlcLogic = "PlcLogic";

        #endregion Private members used for searching the simulation host

        #region INTERFACE DEFINITIONS

        /// <summary>
        /// Get the top level stub of the object hierarchy the specified object is located in.
        /// <param name="nProjectHandle">Handle of the project to search in.</param>
        /// <param name="objectGuid">GUID of the object to start the search from.</param>
        /// <returns>The stub of the top level object. Null if the object does not exist or the GUID is empty.</returns>
        /// </summary>
        public IMetaObjectStub GetHostStub(int nProjectHandle, Guid objectGuid)
        {
            if (objectGuid == Guid.Empty || APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid) == false)
            {
                return null;
            }

            IMetaObjectStub stubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            while (stubObject.ParentObjectGuid != Guid.Empty)
            {
                stubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stubObject.ParentObjectGuid);
            }

            return stubObject;
        }

        /// <summary>
        /// Get a list of all devices connected to a master, or any other device with one or more connectors.
        /// <param name="parent">Master or any other device with one or more connectors to initialize the search.</param>
        /// <param name="deviceIdentificationType">Type of the device to initialize the search.</param>
        /// <returns>Empty list if no connector of that type is found or if parentDev was null.</returns>
        /// </summary>
        public List<Contracts.IDeviceListEntry> GetDevicesAsFlatList(IDeviceObject parent, int deviceIdentificationType)
        {
            //Call the hirachical search.
            List<Contracts.IDeviceListEntry> ret = new List<Contracts.IDeviceListEntry>();
            // The flat list is the tree in pre-order: each device comes before its children, and
            // siblings keep their tree order.
            CollectFlatListRecursive(ret, GetDeviceListTree(parent, deviceIdentificationType));
            return ret;
        }

        /// <summary>
        /// Add all child entries of a tree list to a flat list by depth first.
        /// </summary>
        private void CollectFlatListRecursive(List<Contracts.IDeviceListEntry> flatList, List<Contracts.IDeviceListEntry> treeList)
        {
            foreach (Contracts.IDeviceListEntry device in treeList)
            {
                flatList.Add(device);
                if (device.Childs.Count > 0)
                {
                    CollectFlatListRecursive(flatList, device.Childs);
                }
            }
        }

        /// <summary>
        /// Get a list of all devices connected to a master, or any other device with one or more connectors
        /// reflecting the bus structure.
        /// <param name="parent">Master or any other device with one or more connectors to initialize the search.</param>
        /// <param name="deviceIdentificationType">Type of the device to initialize the search.</param>
        /// <returns>Empty list if no connector of that type is found or if parentDev was null.</returns>
        /// </summary>
        public List<Contracts.IDeviceListEntry> GetDeviceListTree(IDeviceObject parent, int deviceIdentificationType)
        {
            List<Contracts.IDeviceListEntry> retVal = new List<Contracts.IDeviceListEntry>();

            if (parent != null)
            {
                foreach (IConnector5 con in parent.Connectors)
                {
                    // Requester connectors point up toward the parent, so only the device's own
                    // outgoing connectors are searched.
                    if (con.ConnectorRole != ConnectorRole.Child)
                    {
                        IIoModuleIterator iterator = (PELTELOR.ElreVia.DeviceObject.IIoModuleIterator)con.CreateModuleIterator();
                        //Search from the child node of the iterator mod.
                        GetSubModulesRecurcive(iterator, deviceIdentificationType, false, retVal);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Recursive search of device tree.
        /// Call this method with an iterator.
        /// If a device is found the device will be added to subModules.
        /// <param name="iterator">IoModuleIterator.</param>
        /// <param name="moduleType">The module type.</param>
        /// <param name="isChild">Is true if the device is a child within the bus structure.</param>
        /// <param name="subModules">List to add devices</param>
        /// <returns>Returns true if this and all sub modules could be atteded.</returns>
        /// </summary>
        private bool GetSubModulesRecurcive(IIoModuleIterator iterator, int moduleType, bool isChild, List<Contracts.IDeviceListEntry> subModules)
        {
            //Current node of iterator.
            IIoModule mod = iterator.Current;
            IConnector conNext = null;
            DeviceListEntry device;

            //Get adressed connector
            if (mod.IsConnector)
            {
                using (IIoModuleEditorHelper editor = mod.CreateEditorHelper())
                {
                    conNext = editor.GetConnector(false);
                }
            }

            //Ignore module if it is deactivated.
            IDeviceObject deviceObject = conNext?.GetDeviceObject();
            // A disabled device is skipped together with everything below it, so none of its
            // descendants appear in the result.
            if (deviceObject?.Disable == true)
            {
                return true;
            }

            //Null device entry for adding to the tree if the connector module matches the target type.
            device = null;
            if (conNext != null)
            {
                //Create a new list entry.
                if (conNext.ModuleType == moduleType && conNext.ConnectorRole == ConnectorRole.Child)
                {
                    device = new DeviceListEntry(isChild, conNext.GetDeviceObject());
                    subModules.Add(device);
                }
            }

            //Search sub nodes.
            try
            {
                //Search in the child node
                if (iterator.MoveToFirstChild())
                {
                    // Only the direct child's return value is ignored. A failure deeper in the
                    // tree therefore does not stop the search of the remaining siblings.
                    if (device != null)
                    {
                        //Is a device a child of another device in the same tree node.
                        GetSubModulesRecurcive(iterator, moduleType, true, device.Childs);
                    }
                    else
                    {
                        GetSubModulesRecurcive(iterator, moduleType, isChild, subModules);
                    }

                    try
                    {
                        while (iterator.MoveToNextSibling())
                        {
                            if (device != null)
                            {
                                //Is a device a child of another device in the same tree node.
                                GetSubModulesRecurcive(iterator, moduleType, true, device.Childs);
                            }
                            else
                            {
                                GetSubModulesRecurcive(iterator, moduleType, isChild, subModules);
                            }
                        }
                    }
                    catch
                    {
                        return false;
                    }

                    //Set back to parent node.
                    iterator.MoveToParent();
                }
            }
            catch
            {
                return false;
            }

            //Successfull search.
            return true;
        }

        /// <summary>
        /// Find all connectors with the given module type within a application.
        /// <param name="guidApplication">GUID of an application in which the connector will be searched.</param>
        /// <param name="moduleType">The module type.</param>
        /// <returns>List of all found connectors with the given module type. Empty list if there are no connectors with the given with module type.</returns>
        /// </summary>
        public List<IConnector5> FindConnector(Guid guidApplication, int moduleType)
        {
            IProject iproject = APEnvironment.Engine.Projects.PrimaryProject;
            if (iproject == null)
            {
                return null;
            }
            int iprojecthandle = iproject.Handle;

            IMetaObject moApp = APEnvironment.ObjectMgr.GetObjectToRead(iprojecthandle, guidApplication);
            IApplicationObject appobj = moApp.Object as IApplicationObject;
            if (appobj == null)
            {
                return null;
            }

            moApp = APEnvironment.ObjectMgr.GetObjectToRead(iprojecthandle, appobj.DeviceGuid);
            if (moApp == null)
            {
                return null;
            }

            IDeviceObject plcdevobj = moApp.Object as IDeviceObject;

            List<IConnector5> interfaceList = new List<IConnector5>();

            foreach (IConnector5 connector in plcdevobj.Connectors)
            {
                IIoModuleIterator iterator = connector.CreateModuleIterator();
                FindConnector(iterator, moduleType, interfaceList);
            }

            return interfaceList;
        }

        /// <summary>
        /// Find all connectors with the given module type within a plc device description.
        /// <param name="devObjPlc">Plc device to search in.</param>
        /// <param name="moduleType">The module type.</param>
        /// <returns>List of all found connectors with the given module type. Empty list if there are no connectors with the given with module type.</returns>
        /// </summary>
        public List<IConnector5> FindConnector(IDeviceObject devObjPlc, int moduleType)
        {
            List<IConnector5> interfaceList = new List<IConnector5>();

            if (devObjPlc != null)
            {
                foreach (IConnector5 connector in devObjPlc.Connectors)
                {
                    IIoModuleIterator iterator = connector.CreateModuleIterator();
                    FindConnector(iterator, moduleType, interfaceList);
                }
            }

            return interfaceList;
        }

        /// <summary>
        /// Recursive search of device tree.
        /// Call this method with an iterator.
        /// If a connector is found the connector will be added to connectors.
        /// <param name="iterator">IoModuleIterator.</param>
        /// <param name="moduleType">The module type.</param>
        /// <param name="connectors">List to add connectors</param>
        /// <returns>Returns true if the current node is a connector of the given module type else false.</returns>
        /// </summary>
        public bool FindConnector(IIoModuleIterator iterator, int moduleType, List<IConnector5> connectors)
        {
            //Current node of iterator.
            IIoModule mod = iterator.Current;
            IConnector conNext = null;

            //Get adressed connector
            if (mod.IsConnector)
            {
                using (IIoModuleEditorHelper editor = mod.CreateEditorHelper())
                {
                    conNext = editor.GetConnector(false);
                }
            }

            if (conNext != null && conNext.ModuleType == moduleType)
            {
                connectors.Add(conNext as IConnector5);
                return true;
            }

            //Search sub nodes.
            try
            {
                //Search in the child node
                if (iterator.MoveToFirstChild())
                {
                    FindConnector(iterator, moduleType, connectors);
                    try
                    {
                        while (iterator.MoveToNextSibling())
                        {
                            FindConnector(iterator, moduleType, connectors);
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    //Set back to parent node.
                    iterator.MoveToParent();
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Get the EtherCAT master connector from an application object.
        /// The given application must be located in a plc device description.
        /// <param name="applicationGuid">Guid of the application object.</param>
        /// <returns>The ehtercat connector of the given application. Cann be null if none was found.</returns>
        /// </summary>
        public IConnector5 GetEtherCatConnector(Guid applicationGuid)
        {
            // Find connector DeviceObject with specified name
            List<IConnector5> connectorList = FindConnector(applicationGuid, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);

            // Test if connector has benn found
            if ((connectorList == null) || (connectorList.Count <= 0))
            {
                // No connector found
                return null;
            }

            return connectorList[0];
        }

        /// <summary>
        /// Find all devices with the given device type number.
        /// <param name="parentDev">Device description of a master or any other device with one or more connectors.</param>
        /// <param name="deviceType">The device type number.</param>
        /// <returns>All found devices with the given type number.</returns>
        /// </summary>
        public List<IDeviceObject> FindDevices(IDeviceObject parentDev, int deviceType)
        {
            List<IDeviceObject> deviceList = new List<IDeviceObject>();

            if (parentDev != null)
            {
                foreach (IConnector5 connector in parentDev.Connectors)
                {
                    IIoModuleIterator iterator = connector.CreateModuleIterator();
                    FindDevices(iterator, deviceType, deviceList);
                }
            }

            return deviceList;
        }

        /// <summary>
        /// Find recursive all devices with the given device type number.
        /// <param name="iterator">IoModuleIterator.</param>
        /// <param name="deviceType">The device type number.</param>
        /// <param name="devices">List to add the device</param>
        /// <returns>True if the current node is a device with the given type number.</returns>
        /// </summary>
        private bool FindDevices(IIoModuleIterator iterator, int deviceType, List<IDeviceObject> devices)
        {
            //Current node of iterator.
            IIoModule mod = iterator.Current;
            IConnector conNext = null;

            //Get adressed connector
            if (mod.IsConnector)
            {
                using (IIoModuleEditorHelper editor = mod.CreateEditorHelper())
                {
                    conNext = editor.GetConnector(false);
                }
            }

            // As with connectors, the search does not go below a matching device, so devices of
            // the same type nested inside it are not collected.
            if (conNext != null && conNext.GetDeviceObject().DeviceIdentification.Type == deviceType)
            {
                devices.Add(conNext.GetDeviceObject());
                return true;
            }

            //Search sub nodes.
            try
            {
                //Search in the child node
                if (iterator.MoveToFirstChild())
                {
                    FindDevices(iterator, deviceType, devices);
                    try
                    {
                        while (iterator.MoveToNextSibling())
                        {
                            FindDevices(iterator, deviceType, devices);
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    //Set back to parent node.
                    iterator.MoveToParent();
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Get the plc device of a given application object.
        /// The given application must be in plc logic device.
        /// <param name="guidApplication">Guid of the application object.</param>
        /// <returns>The plc device description of the plc the given application is part of.</returns>
        /// </summary>
        public IDeviceObject GetPlcDeviceFromApplication(Guid guidApplication)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }

            IMetaObject metaObj = null;
            try
            {
                metaObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication);
            }
            catch
            {
                return null;
            }
            IApplicationObject appObj = metaObj?.Object as IApplicationObject;
            if (appObj == null)
            {
                return null;
            }

            // Throws if the device GUID cannot be read, because the result of GetObjectToRead is
            // not checked for null here.
            return APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, appObj.DeviceGuid).Object as IDeviceObject;
        }

        /// <summary>
        /// Get the slave connector used to parameters node addresses.
        /// <param name="devObject">Device to search in.</param>
        /// <returns>Slave connector.</returns>
        /// </summary>
        public IConnector GetSlaveConnectorFromSlaveDevice(IDeviceObject devObject)
        {
            foreach (IConnector con in devObject.Connectors)
            {
                // Returns the first connector that is either a CAN slave or an EtherCAT slave, in
                // connector order.
                if (con.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanSlave ||
                    con.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
                {
                    return con;
                }
            }
            return null;
        }

        /// <summary>
        /// Check if a bool parameter is set within a parameter set.
        /// </summary>
        public bool IsParameterSet(IParameterSet iPara, long lParaId)
        {
            bool bValue = false;

            //Contains parameter?
            if (iPara.Contains(lParaId))
            {
                //Get parameter.
                string str = iPara.GetParameter(lParaId).Value;
                bool upperBool;

                //Is the content a bool expression? Else we compare with "1".
                if (!bool.TryParse(str, out upperBool))
                {
                    upperBool = (str == "1");
                }

                bValue = upperBool;
            }

            return bValue;
        }

        /// <summary>
        /// Get the physical path used by ELREVIA for a simulation device.
        /// </summary>
        public string GetSimulationDeviceApplicationPath(Guid guidApplication)
        {
            // Requires a primary project; without one this line throws.
            IMetaObject applicationMo = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication);
            if (applicationMo != null && applicationMo.Name != null)
            {
                IApplicationObject appObj = applicationMo.Object as IApplicationObject;
                if (appObj != null)
                {
                    IMetaObject applicationPlcDeviceMo = APEnvironment.ObjectMgr.GetObjectToRead(appObj.MetaObject.ProjectHandle, appObj.DeviceGuid);
                    if (applicationPlcDeviceMo != null)
                    {
                        // The relative path has the form "PlcLogic\Sim.<device>.<application>",
                        // e.g. device "Dev", application "App" gives "PlcLogic\Sim.Dev.App".
                        return Path.Combine(SimulationDevicePlcLogic, "Sim." + applicationPlcDeviceMo.Name + "." + applicationMo.Name);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Path to project of simulation device
        /// </summary>
        public string GetPathToSimulationDevicePath()
        {
            // The simulation root lies under the machine-wide ProgramData folder and not under the
            // user profile.
            return Environment.ExpandEnvironmentVariables("%ProgramData%") + "\\ELREVIA\\Simulation";
        }
        #endregion INTERFACE DEFINITIONS
    }
}

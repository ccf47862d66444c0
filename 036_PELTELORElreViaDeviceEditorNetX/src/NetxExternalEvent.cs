/*
 * Keeps the external events of a netX host's task configuration in step with the netX devices
 * below that host. At startup it subscribes to primary-project switches and builds a device buffer
 * whose filter, CheckIsNetx, also records that a netX device exists. Each project switch moves the
 * Changed subscription to the new project's structure. On a structure change that inserts a node
 * or touches a buffered device, the handler finds the root host above each affected parent. It
 * then rebuilds that host's event names from the parameters of every netX device below it and
 * passes them to CheckAndSaveExternalEvent, which writes the first task configuration under the
 * host's I/O application only when its event set differs.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.DeviceEditorNetX
{
    /// <summary>
    /// Implements the INetxExternalEvent interface to provide ELREVIA NetX External Event on top level device
    /// </summary>
    [TypeGuid("{6C4F35D8-74C4-4CA8-97F2-9A876AC5D865}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorNetX.INetxExternalEvent")]
    class NetxExternalEvent : INetxIOMappping, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Buffer of the devices accepted by CheckIsNetx; the change handler reads its guids and
        /// does no work while it or its guid list is null.
        /// </summary>
        IDeviceManagerBuffer masterGuids;
        /// <summary>
        /// Raised by CheckIsNetx when it accepts a device and cleared when the buffer is seen
        /// empty; while false, structure changes are ignored.
        /// </summary>
        bool _bHasNetx;
        /// <summary>
        /// Structure of the current primary project, held so its Changed handler can be detached on
        /// the next switch.
        /// </summary>
        IProjectStructure _projectStructure;
        /// <summary>
        /// Re-entrancy guard for OnProjectStructureChanged; set for the duration of the work and
        /// reset in finally, even when an exception is thrown.
        /// </summary>
        bool _inProjectStructureChanged;

        #region ISystemInstanceRequiresInitialization Members

        /// <summary>
        /// The switch handler is attached first, and then the buffer is created with CheckIsNetx as
        /// its filter.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
            //get the device objects from copomponent description
            this.masterGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(CheckIsNetx));            
        }
        /// <summary>
        /// Gets or sets device objects which are NetX objects        
        /// </summary>
        public IDeviceManagerBuffer MasterGuids
        {
            get
            {
                return masterGuids;
            }
            set
            {
                this.masterGuids = value;
            }
        }

        #endregion

        /// <summary>
        /// Gets if the object is a NetX object
        /// </summary>
        /// <param name="deviceInfo">device information</param>
        /// <returns>true if the object is a NetX object, otherwise false</returns>
        private bool CheckIsNetx(IDeviceManagerInfo deviceInfo)
        {
            // A device counts as netX when the first connector that holds all three parameters
            // 1879048192, 1879048194 and 1879048198 has 1879048192 parsing as true. Later
            // connectors are not examined once one holds all three, and a value that does not
            // parse as a boolean counts as false.
            if (deviceInfo.IsDevice)
            {
                foreach (IConnector c in (deviceInfo.Object as IDeviceObject).Connectors)
                {
                    IParameterSet parameterSet = c.HostParameterSet;
                    if (parameterSet.Contains(1879048192L) &&
                        parameterSet.Contains(1879048194L) && 
                        parameterSet.Contains(1879048198L))
                    {
                        bool bEnabled;
                        bool.TryParse((c.HostParameterSet.GetParameter(1879048192L) as IDataElement).Value, out bEnabled);
                        // This is the only place that raises the flag, so a single accepted device
                        // is enough to enable change handling.
                        if (bEnabled)
                            this._bHasNetx = true;
                        return bEnabled;
                    }
                }
            }

            return false;
        }
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Detaches only when the old project is the one whose structure is held, so a switch
            // away from an unrelated project leaves the subscription alone.
            if (oldProject != null && _projectStructure != null && oldProject.Handle == _projectStructure.ProjectHandle)
            {
                _projectStructure.Changed -= OnProjectStructureChanged;
                _projectStructure = null;
            }
            
            if (newProject != null)
            {
                _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
                _projectStructure.Changed += OnProjectStructureChanged;
            }
        }
        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            // Skips nested calls, and projects in which no netX device has been seen.
            if (_inProjectStructureChanged || !_bHasNetx)
                return;

            // Only the extended argument type carries the project handle; other change events are
            // ignored.
            if (e is PSChangedEventArgs2)
            {
                int projectHandle = (e as PSChangedEventArgs2).ProjectHandle;
                int dummy;
                // Changes raised while the project is still loading are ignored; the out value is
                // not used.
                if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(projectHandle, out dummy)) 
                    return;

                try
                {
                    _inProjectStructureChanged = true;

                    if (masterGuids != null && masterGuids.DeviceGuids != null)
                    {
                        // An empty buffer clears the flag, so later changes stop at the first
                        // check until CheckIsNetx accepts a device again; the current change is
                        // still processed.
                        if (masterGuids.DeviceGuids.Count == 0)
                            _bHasNetx = false;

                        // Root hosts whose event lists must be rebuilt, each recorded once.
                        LList<Guid> liAffectedGuids = new LList<Guid>();

                        //iterate over the project change items
                        foreach (IPSChange change in e.Changes)
                        {
                            //check if a netx master is deleted or if a netx master is inserted in to project tree
                            if (masterGuids.DeviceGuids.Contains(change.AffectedNode.ObjectGuid) || change.Action == PSChangeAction.Insert)
                            {
                                // Only changes whose parent node still exists in the project
                                // count; changes to nodes without a parent are skipped.
                                if (change.AffectedNode.ParentNode != null && APEnvironment.ObjectMgr.ExistsObject(projectHandle, change.AffectedNode.ParentNode.ObjectGuid))
                                {
                                    //Get the host stub                                    
                                    IMetaObjectStub stub = GetHostStub(projectHandle, change.AffectedNode.ParentNode.ObjectGuid);

                                    if (!liAffectedGuids.Contains(stub.ObjectGuid))
                                        liAffectedGuids.Add(stub.ObjectGuid);
                                }
                            }
                        }

                        //then it is necessary to calculate the event ids for every NetX host
                        foreach (Guid hostGuid in liAffectedGuids)
                        {                            
                            // Rebuilt from scratch for each host from all netX devices below it,
                            // not only the changed ones, so removed devices drop out of the list.
                            LList<string> liEvents = new LList<string>();

                            //iterate over all NetX device that are in this host                   
                            foreach (Guid netxGuid in masterGuids.DeviceGuids)
                            {                              
                                // Devices listed in the buffer but absent from this project are
                                // skipped.
                                if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, netxGuid))
                                {
                                    //Get the host stub                                    
                                    IMetaObjectStub stub = GetHostStub(projectHandle, netxGuid);
                                    if (stub.ObjectGuid == hostGuid)
                                    {
                                        IMetaObject netXobj = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, netxGuid);
                                        if (netXobj != null)
                                        {
                                            foreach (var obj in (netXobj.Object as IDeviceObject).Connectors)
                                            {
                                                IParameterSet para = (obj as IConnector).HostParameterSet;
                                                int id;
                                                // A connector adds an event only when parameter
                                                // 1879048194 holds an integer and parameter
                                                // 1879048198 holds a non-empty format string.
                                                if (para.Contains(1879048194L) && 
                                                    para.Contains(1879048198L) && 
                                                    int.TryParse((para.GetParameter(1879048194L) as IDataElement).Value, out id))
                                                {
                                                    string sformat = (para.GetParameter(1879048198L) as IDataElement).Value;
                                                    if (!string.IsNullOrEmpty(sformat))
                                                    {
                                                        try
                                                        {
                                                            // Single quotes are stripped and the rest is used as
                                                            // a composite format with the id as argument 0; for
                                                            // example, 'ev{0}' with id 3 becomes EV3 after
                                                            // upper-casing. A format that string.Format rejects
                                                            // is skipped silently.
                                                            sformat = sformat.Replace("'", "").Trim();
                                                            string strValue = string.Format(sformat, id);

                                                            strValue = strValue.ToUpperInvariant();

                                                            liEvents.Add(strValue);
                                                        }
                                                        catch { }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Called for every affected host, even with an empty list, so a host
                            // that has lost all its netX devices gets its events removed.
                            CheckAndSaveExternalEvent(projectHandle, hostGuid, liEvents);
                        }

                        return;
                    }
                }
                finally
                {
                    _inProjectStructureChanged = false;
                }
            }
        }

        /// <summary>
        /// Follows ParentObjectGuid links up to the object whose parent guid is empty and returns
        /// that stub; returns null for an empty guid or for an object that does not exist.
        /// </summary>
        internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                while (stub.ParentObjectGuid != Guid.Empty)                
                    stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);

                return stub;
            }
            
            return null;
        }

        /// <summary>
        /// Reads the host device, follows its driver info to the I/O application and works on the
        /// first direct child whose type implements ITaskConfigObject5. Nothing happens if the
        /// device is not IDeviceObject2, the driver info is not IDriverInfo2, or the I/O
        /// application does not exist.
        /// </summary>
        internal void CheckAndSaveExternalEvent(int nProjectHandle, Guid hostGuid, LList<string> liEvents)
        {
            //get the root node of netx master
            IDeviceObject2 device2 =  APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, hostGuid).Object as IDeviceObject2;
            if (device2 != null)
            {
                if (device2.DriverInfo is IDriverInfo2)
                {
                    Guid ioAppGuid = (device2.DriverInfo as IDriverInfo2).IoApplication;
                    if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ioAppGuid))
                    {
                        //iterate over the child object from io application
                        foreach (Guid childGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ioAppGuid).SubObjectGuids)
                        {
                            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);

                            //check if this is a task config
                            if (typeof(ITaskConfigObject5).IsAssignableFrom(stub.ObjectType))
                            {
                                //get the task config object
                                ITaskConfigObject5 taskConfigObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, childGuid).Object as ITaskConfigObject5;
                                if (taskConfigObj == null)
                                    break;
                                
                                LList<string> lidelete = new LList<string>();

                                // Stays true only when every computed event is already present and
                                // every present event is in the computed list; a null
                                // ExternalEvents always counts as changed.
                                bool bNotModified = true;

                                if (taskConfigObj.ExternalEvents != null)
                                {
                                    foreach (string strId in liEvents)
                                    {
                                        if (!taskConfigObj.ExternalEvents.Contains(strId))
                                        {
                                            bNotModified = false;
                                            break;
                                        }
                                    }

                                    // Events present on the object but absent from liEvents are
                                    // collected for removal.
                                    foreach (string strId in taskConfigObj.ExternalEvents)
                                    {
                                        //remove the deleted external event
                                        if (!liEvents.Contains(strId))
                                        {
                                            lidelete.Add(strId);
                                            bNotModified = false;
                                        }
                                    }
                                }
                                else
                                    bNotModified = false;

                                // An unchanged set means the object is never opened for
                                // modification.
                                if (bNotModified)
                                    break;

                                IMetaObject metaObj =  null;
                                bool bModified = false;

                                try
                                {
                                    // The read copy served only for comparison; changes go through
                                    // the modifiable copy obtained here.
                                    metaObj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, childGuid); 
                                    taskConfigObj = metaObj.Object as ITaskConfigObject5;

                                    if (taskConfigObj != null)
                                    {
                                        //add the event(s)
                                        foreach (string str in liEvents)
                                        {
                                            // Every computed event is passed to AddExternalEvent,
                                            // including those already present.
                                            taskConfigObj.AddExternalEvent(str);
                                        }

                                        //remove the event(s)
                                        foreach (string str in lidelete)
                                        {
                                            taskConfigObj.RemoveExternalEvent(str);
                                        }
                                        bModified = true;
                                    }
                                   
                                }
                                catch { }
                                finally
                                {
                                    // The object is handed back whenever it was opened for
                                    // modification, with bModified false if the edit threw or the
                                    // object was not a task configuration.
                                    if (metaObj!=null && metaObj.IsToModify)
                                    {
                                        APEnvironment.ObjectMgr.SetObject(metaObj, bModified, null);
                                    }
                                }
                                // Only the first task configuration child is handled.
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

}

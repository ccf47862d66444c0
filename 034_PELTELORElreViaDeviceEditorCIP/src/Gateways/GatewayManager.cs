/*
 * Keeps the CIP configuration of gateway devices in step with edits made below them in the primary
 * project. A device buffer holds the devices for which a gateway factory can be created.
 * Project-structure change events mark a gateway dirty when an inserted or updated device or
 * connector has it as an ancestor. RebuildProfiles then asks that gateway's factory to rework its
 * device object. Rebuilds also run on BeforeCompile and ProjectSaving, so gateways still dirty are
 * handled at those points. The dirty list is the only state carried between events, and Initialize
 * must run once to build the singleton and hook the events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Gateways
{
    /// <summary>
    /// Singleton reached only through Initialize; the private constructor and the null check mean
    /// the events are hooked once.
    /// </summary>
    class GatewayManager
    {
        private static GatewayManager s_instance;

        /// <summary>
        /// Gateways marked by ProcessChanges and not yet rebuilt; RebuildProfiles removes each
        /// entry after updating it, and Contains checks keep an entry from being added twice.
        /// </summary>
        private readonly List<Guid> dirtyDevices = new List<Guid>();

        /// <summary>
        /// Buffer of project devices accepted by CheckGatewayDevice; its DeviceGuids are the
        /// candidate gateways checked on every change.
        /// </summary>
        private readonly IDeviceManagerBuffer gatewayDevices;
        /// <summary>
        /// Structure of the current primary project, held so its Changed handler can be detached on
        /// the next switch.
        /// </summary>
        private IProjectStructure ps;

        private GatewayManager()
        {
            gatewayDevices =
                APEnvironment.DeviceMgr.CreateDeviceBuffer(CheckGatewayDevice);
            InitEvents();
        }

        public static void Initialize()
        {
            if (s_instance == null)
                s_instance = new GatewayManager();
        }

        /// <summary>
        /// Filter passed to the device buffer: a device counts as a gateway when a factory can be
        /// made for it; any exception, such as FormatException from an unparsable GUID value, is
        /// treated as not a gateway.
        /// </summary>
        internal bool CheckGatewayDevice(IDeviceManagerInfo info)
        {
            try
            {
                return GetGatewayDeviceFactory(info) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only the first child connector of module type 101 that has host parameter 1000 decides
        /// the result: its value is parsed as a GUID and handed to TryCreateGatewayDeviceFactory,
        /// even if that yields null; with no such connector the result is null.
        /// </summary>
        internal ICIPGatewayDeviceFactory GetGatewayDeviceFactory(IDeviceManagerInfo info)
        {
            var connectors = info.FindConnectors(101,
                ConnectorRole.Child);

            foreach (var connector in connectors)
            {
                var guid = connector.HostParameterSet.GetParameter(1000);
                if (guid != null)
                {
                    return APEnvironment.TryCreateGatewayDeviceFactory(new Guid(guid.Value));
                }
            }

            return null;
        }

        private void InitEvents()
        {
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += OnPrimaryProjectSwitched;
            APEnvironment.LanguageModelMgrEvents.BeforeCompile += OnBeforeCompile;
            APEnvironment.ObjectMgr.ProjectSaving += OnProjectSaving;
        }

        /// <summary>
        /// Moves the Changed subscription from the old project structure to the new primary
        /// project's structure, so only one structure is watched at a time.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (ps != null)
            {
                ps.Changed -= ProjectChanged;
                ps = null;
            }

            // Uses the engine's current PrimaryProject handle rather than newProject; when either
            // is null the manager watches nothing until the next switch.
            if (newProject != null && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                var nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                ps = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
                ps.Changed += ProjectChanged;
            }
        }

        private void ProjectChanged(object sender, PSChangedEventArgs e)
        {
            // HINT: Catching all Exceptions because this is called by engine and exceptions 
            // wouldn't be propagated to UI.
            try
            {
                // Skips all filtering when the buffer holds no gateways, since no change could
                // then mark one dirty.
                if (gatewayDevices != null && gatewayDevices.DeviceGuids.Count > 0)
                {
                    // Keeps inserts and updates of device objects or explicit connectors, then
                    // drops any whose node has a change of the same action at lower levels in this
                    // event, so only the deepest changed nodes are checked. Example: a device
                    // inserted together with a connector beneath it, both listed, leaves only the
                    // connector change.
                    var changes =
                        Array.FindAll(
                            Array.FindAll(e.Changes,
                                match => (match.Action == PSChangeAction.Insert
                                          || match.Action == PSChangeAction.Update)
                                         && (typeof(IDeviceObject).IsAssignableFrom(match.AffectedNode.ObjectType)
                                             || typeof(IExplicitConnector).IsAssignableFrom(
                                                 match.AffectedNode.ObjectType))),
                            match => e.FindChanges(match.AffectedNode, FindChangesFlags.LowerLevels, match.Action).Length ==
                                     0);
                    ProcessChanges(changes);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error("Error adjusting gateway Config: " + ex.Message, "ErrorAdjustingGatewayConfig");
            }
        }

        /// <summary>
        /// Pairs every buffered gateway with each change; the first change whose node lies below
        /// the gateway marks it dirty and ends that gateway's inner loop. A rebuild runs at once
        /// only when this call added at least one new dirty gateway.
        /// </summary>
        private void ProcessChanges(IPSChange[] changes)
        {
            var altered = false;
            var devices = new List<Guid>();
            // Iterates over a copy of the buffer's GUIDs rather than the live collection.
            devices.AddRange(gatewayDevices.DeviceGuids);
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            foreach (var guid in devices)
            {
                foreach (var change in changes)
                {
                    // Changes with no node, or in a project other than the primary one, are
                    // skipped, as is everything when no primary project is open.
                    if (change.AffectedNode == null || project == null ||
                        change.AffectedNode.ProjectHandle != project.Handle)
                        continue;
                    var affectedNodeGuid = change.AffectedNode.ObjectGuid;
                    if (CheckChild(guid, affectedNodeGuid))
                    {
                        // A gateway already dirty is left as is and does not set altered on its
                        // own.
                        if (dirtyDevices.Contains(guid))
                            break;

                        dirtyDevices.Add(guid);
                        altered = true;
                        break;
                    }
                }
            }

            if (altered)
                RebuildProfiles();
        }

        /// <summary>
        /// Saving and compiling both flush the dirty list through RebuildProfiles, which also
        /// catches gateways left dirty by earlier changes.
        /// </summary>
        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            RebuildProfiles();
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            RebuildProfiles();
        }

        /// <summary>
        /// Calls UpdateObject for each buffered gateway that is dirty and then clears its mark,
        /// even when UpdateObject returns false; dirty GUIDs no longer in the buffer stay in the
        /// list.
        /// </summary>
        private void RebuildProfiles()
        {
            var GuidsToRemove = new List<Guid>();
            GuidsToRemove.AddRange(gatewayDevices.DeviceGuids);
            foreach (var guid in GuidsToRemove)
            {
                if (dirtyDevices.Contains(guid))
                {
                    UpdateObject(guid);
                    dirtyDevices.Remove(guid);
                }
            }
        }

        /// <summary>
        /// Walks up ParentObjectGuid links from the parent of guid until Guid.Empty, returning true
        /// when gatewayGuid is met. The start node itself is never compared, so a change on the
        /// gateway object alone does not count. Example: module M under connector C under gateway G
        /// gives parents C, then G, so true.
        /// </summary>
        internal bool CheckChild(Guid gatewayGuid, Guid guid)
        {
            var nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var parent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid).ParentObjectGuid;
            while (parent != Guid.Empty)
            {
                if (parent == gatewayGuid)
                {
                    return true;
                }
                parent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parent).ParentObjectGuid;
            }

            return false;
        }

        /// <summary>
        /// Looks up the gateway's factory again from a fresh device info and applies it through the
        /// four-argument overload without an editor. Returns false when no factory exists, or after
        /// reporting an error when anything throws, including the factory's own configuration step.
        /// </summary>
        internal bool UpdateObject(Guid gatewayGuid)
        {
            try
            {
                var nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                var info = APEnvironment.DeviceMgr.CreateInfo(nProjectHandle, gatewayGuid);
                var factory = GetGatewayDeviceFactory(info);
                if (factory != null)
                {
                    UpdateObject(nProjectHandle, gatewayGuid, factory, null);
                    return true;
                }
            }
            catch (Exception)
            {
                APEnvironment.MessageService.Error("error updateing Gateway", "ErrorUpdatingGateway");
            }

            return false;
        }

        /// <summary>
        /// Opens the object for modification, lets the factory rewrite the device and hands the
        /// object back to the object manager. The finally block runs SetObject even when
        /// CIPConfiguration throws, after which the exception still reaches the caller.
        /// </summary>
        internal void UpdateObject(int nProjectHandle, Guid objectGuid, ICIPGatewayDeviceFactory factory,
            IEditor editor)
        {
            IMetaObject metaObject = null;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);

                if (metaObject != null)
                {
                    // Only a modifiable object is passed to the factory; the as cast gives null
                    // for a non-device object.
                    if (metaObject.IsToModify)
                    {
                        var device = metaObject.Object as IDeviceObject;
                        factory.CIPConfiguration(device);
                    }
                }
            }
            finally
            {
                if (metaObject != null && metaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, editor);
            }
        }
    }
}

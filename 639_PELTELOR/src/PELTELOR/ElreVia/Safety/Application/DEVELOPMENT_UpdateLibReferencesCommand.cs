/*
 * Points certain Safety library references of the devices below one selected logical node at
 * vendor "System" with version "*", then forces a library refresh. Enabled and IsVisible both rely
 * on GetSelectedLogicalNode, which needs exactly one selected node of a logical object type.
 * ExecuteBatch closes all editors, collects the device stubs below that node recursively, rewrites
 * the matching required-library entries on each device's connectors and stores each device. It
 * then clears the first library manager sub-object of the safety application that owns the first
 * device, and runs a forced command through the command manager.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.Application
{
    /// <summary>
    /// Batch command registered under the path "app libRefUpdate"; ExecuteBatch does not read its
    /// arguments.
    /// </summary>
    [TypeGuid("{42AD86BD-72F4-492B-AFD1-DF7C8BBF56A4}")]
    [AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/meta.htm")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "ClassName")]
    class DEVELOPMENT_UpdateLibReferencesCommand : AbstractSafetyAppCommand
    {
        // #batch 
        private static readonly string[] BATCH_COMMAND = new string[] { "app", "libRefUpdate" };

        #region Construction, properties

        public DEVELOPMENT_UpdateLibReferencesCommand() : base()
        {
        }

        public override string Name
        {
            get { return "Update library references"; }
        }


        public override string Description
        {
            get
            {
                return "Updates certain Safety library references in logical devices to vendor 'System'";
            }
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public override bool Enabled
        {
            get { return GetSelectedLogicalNode() != null; }
        }

        public override bool IsVisible(bool bContextMenu)
        {
            return Enabled;
        }
        #endregion

        #region local helper to get selected object
        /// <summary>
        /// Returns null when there is no primary project, when zero or several nodes are selected,
        /// or when the single selected node is not a logical object.
        /// </summary>
        private static IMetaObjectStub GetSelectedLogicalNode()
        {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
            {
                return null;
            }
            ISVNode[] nodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
            if (nodes == null || nodes.Length != 1)
            {
                return null;
            }
            IMetaObjectStub mos = nodes[0].GetMetaObjectStub();
            if (typeof(ILogicalObject).IsAssignableFrom(mos.ObjectType))
            {
                return mos;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region local helper to find all logical objects for one node
        /// <summary>
        /// Returns null for a null or non-logical stub. Otherwise it returns devices in depth-first
        /// order, starting with the node itself if it is a device.
        /// </summary>
        private static List<IMetaObjectStub> GetLogicalObjects(IMetaObjectStub mos)
        {
            if (mos == null || !typeof(ILogicalObject).IsAssignableFrom(mos.ObjectType))
            {
                return null;
            }
            List<IMetaObjectStub> logDevList = new List<IMetaObjectStub>();
            CollectDeviceObjects(mos, ref logDevList);
            return logDevList;
        }

        // Helper method which collects the meta objects of all devices below the given node
        private static void CollectDeviceObjects(IMetaObjectStub mos, ref List<IMetaObjectStub> logDevList)
        {
            // The list is created here when the caller passes null through the ref parameter.
            if (logDevList == null)
            {
                logDevList = new List<IMetaObjectStub>();
            }

            // Only device stubs are added, but the recursion still descends through every
            // sub-object, so devices below non-device nodes are found too.
            if (mos != null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                logDevList.Add(mos);
            }

            foreach (Guid g in mos.SubObjectGuids)
            {
                IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, g);
                CollectDeviceObjects(mosSub, ref logDevList);
            }
        }
        #endregion

        #region Methods
        public override void ExecuteBatch(string[] arguments)
        {
            // Every open editor is closed before any device is modified; an editor that is also a
            // view is first closed in the frame.
            foreach (IEditor ed in APEnvironment.Engine.EditorManager.GetEditors())
            {
                if (ed is IEditorView)
                {
                    APEnvironment.Engine.Frame.CloseView((IEditorView)ed);
                }
                APEnvironment.Engine.EditorManager.CloseEditor(ed);
            }
            List<IMetaObjectStub> logObjs = GetLogicalObjects(GetSelectedLogicalNode());
            foreach (IMetaObjectStub mosDev in logObjs)
            {
                bool modified = false;
                // Each collected device is fetched for modification, whether or not it turns out
                // to have matching libraries.
                IDeviceObject devObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToModify(mosDev.ProjectHandle, mosDev.ObjectGuid).Object;
                foreach (IConnector con in devObj.Connectors)
                {
                    if (con is IConnector2)
                    {
                        IDriverInfo driverInfo = ((IConnector2)con).DriverInfo;
                        foreach (IRequiredLib reqLib in driverInfo.RequiredLibs)
                        {
                            // Names are compared case-insensitively, so "safetysystemio" matches
                            // "SafetySystemIO". Only GenericObject2 entries are rewritten, because
                            // the values are set through GenericObject.
                            if (reqLib is GenericObject2 &&
                                (reqLib.LibName.ToLowerInvariant() == "SafetySystemIO".ToLowerInvariant() ||
                                 reqLib.LibName.ToLowerInvariant() == "SafetyProfisafeHost".ToLowerInvariant()))
                            {
                                ((GenericObject)(GenericObject2)reqLib).SetSerializableValue("Vendor", "System");
                                ((GenericObject)(GenericObject2)reqLib).SetSerializableValue("Version", "*");
                                modified = true;
                            }
                        }
                    }
                }
                // Each device is stored, with the modified flag telling the object manager whether
                // any library entry changed.
                APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, modified);
            }
            // With no devices collected, the library manager and the forced command are both
            // skipped.
            if (logObjs.Count == 0)
            {
                return;
            }
            // The first device only serves to locate the safety application that owns it.
            IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(logObjs[0].ProjectHandle, logObjs[0].ObjectGuid).Object;
            // clear libman object to enforce the update to the new library version
            ClearLibMan(obj);
            ExecuteCleanAll();
        }

        private static void ClearLibMan(IObject subObj)
        {
            // If no parent safety application is found, nothing is cleared.
            ISafetyApplicationObject sao = ObjectsCommon.FindParentSafetyAppObject(subObj);
            if (sao != null)
            {
                foreach (Guid g in ((IObject)sao).MetaObject.SubObjectGuids)
                {
                    IMetaObjectStub mosLibMan = APEnvironment.ObjectMgr.GetMetaObjectStub(((IObject)sao).MetaObject.ProjectHandle, g);
                    // The break means only the first library manager sub-object is cleared and
                    // stored.
                    if (typeof(ILibManObject).IsAssignableFrom(mosLibMan.ObjectType))
                    {
                        ILibManObject libMan = (ILibManObject)APEnvironment.ObjectMgr.GetObjectToModify(mosLibMan.ProjectHandle, mosLibMan.ObjectGuid).Object;
                        libMan.Clear();
                        APEnvironment.ObjectMgr.SetObject(((IObject)libMan).MetaObject);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the command registered under this GUID with "--force". Nothing runs if the command
        /// manager is not an ICommandManager2, and any exception from the command is swallowed.
        /// </summary>
        private static void ExecuteCleanAll()
        {
            ICommandManager2 cm = APEnvironment.Engine.CommandManager as ICommandManager2;
            if (cm != null)
            {
                try
                {
                    cm.ExecuteCommand(new Guid("{024a0dc9-987d-42be-add4-5775c60d128a}"), new string[] { "--force" });
                }
                catch (Exception)
                {
                    // ignore, it is no big deal and would just bother an ordinary user
                }
            }
        }
        #endregion
    }
}

/*
 * Static helpers for the application object: deciding where an application may be inserted,
 * counting the applications under a device against the target's limit, searching the object tree
 * up or down by type, creating objects through their factories, and switching a device's
 * device-application-structure flag. All tree access goes through meta object stubs looked up by
 * project handle and GUID. AcceptsParentObject calls CheckMaxNumOfApplications, which finds the
 * governing device and counts its applications with GetCurrentNumOfApplications;
 * CheckRelationships reuses AcceptsParentObject but skips that count.
 * UpdateUseDeviceApplicationStructure ends by refreshing the device navigator through
 * RefillNavigator.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

using System.Collections.Generic;

using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.ApplicationObject
{
    internal abstract class Common
    {
        #region static members

        /// <summary>
        /// Structured view whose navigator controls are refilled after
        /// UpdateUseDeviceApplicationStructure changes the device flag.
        /// </summary>
        public static readonly Guid STRUCTURED_VIEW_DEVICES_GUID = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        #endregion

        /// <summary>
        /// Refills every open navigator bound to the given structured view. The selection is read
        /// before Refill and assigned back afterwards when it was non-empty. Nothing happens when
        /// the engine has no frame or the frame returns no views.
        /// </summary>
        public static void RefillNavigator(Guid structuredViewGuid)
        {
            if (APEnvironment.Engine.Frame != null)
            {
                PELTELOR.ElreVia.Core.Views.IView[] views = APEnvironment.Engine.Frame.GetViews();
                if (views != null)
                {
                    foreach (PELTELOR.ElreVia.Core.Views.IView v in views)
                    {
                        INavigatorControl navControl = v as INavigatorControl;
                        if ((null != navControl) && (structuredViewGuid == navControl.StructuredViewGuid))
                        {
                            ISVNode[] selected = navControl.SelectedSVNodes;
                            navControl.Refill();
                            if (null != selected && selected.Length > 0)
                            {
                                navControl.SelectedSVNodes = selected;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if a given child object type can be a child of this object.
        /// </summary>
        /// <param name="childObjectType">The child object type to check.</param>
        /// <returns>True, if the given child object can be a child of the current object.</returns>
        public static bool AcceptsChildObject(Type childObjectType)
        {
            // Accepts every child type without looking at it.
            return true;
        }

        /// <summary>
        /// Walks upward through ParentObjectGuid starting with the object itself, so the object is
        /// a candidate too. Returns the first stub whose type is assignable to T, or null once the
        /// empty parent GUID above the root is reached.
        /// </summary>
        public static IMetaObjectStub GetParentOfType<T>(int projectHandle, Guid objectGuid)
        {
            Guid parentGuid = objectGuid;
            while (parentGuid != Guid.Empty)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentGuid);
                if (typeof(T).IsAssignableFrom(mos.ObjectType))
                    return mos;
                parentGuid = mos.ParentObjectGuid;
            }
            return null;
        }

        /// <summary>
        /// A null parent is refused. Otherwise the parent must implement IPlcLogicObject, or
        /// implement IApplicationObject when the call comes from the object rather than its
        /// factory. The device's application limit must also not be reached, unless
        /// omitMaxApplicationCheck is set. The factory passes false, so from there only PLC logic
        /// parents qualify.
        /// </summary>
        public static bool AcceptsParentObject(IObject parentObject, bool bCalledFromObjectAndNotFromObjectFactory, bool omitMaxApplicationCheck=false)
        {
            if (null == parentObject)
                return false;
            int hProj=parentObject.MetaObject.ProjectHandle;
            Guid guid=parentObject.MetaObject.ObjectGuid;
            IMetaObjectStub mosParent=APEnvironment.ObjectMgr.GetMetaObjectStub(hProj,guid);
            bool bWorkaroundAddingAppAsChild=
                ReflectionHelper.CheckImplementsInterface(parentObject.GetType(), typeof(IApplicationObject).FullName) &&
                bCalledFromObjectAndNotFromObjectFactory;
            return
                (
                ReflectionHelper.CheckImplementsInterface(parentObject.GetType(),typeof(PlcLogicObject.IPlcLogicObject).FullName)
                || bWorkaroundAddingAppAsChild
                )
                &&
                (omitMaxApplicationCheck || CheckMaxNumOfApplications(parentObject));
        }

        /// <summary>
        /// Depth-first search over sub objects in stored order. When recursive is set, a child's
        /// whole subtree is searched before its next sibling is checked. Returns the first match or
        /// null.
        /// </summary>
        public static IMetaObjectStub GetChildOfType<T>(IMetaObjectStub parentMos, bool recursive)
        {
            foreach (Guid g in parentMos.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(parentMos.ProjectHandle, g);
                if (typeof(T).IsAssignableFrom(mos.ObjectType))
                    return mos;
                if (recursive)
                {
                    IMetaObjectStub mosc = GetChildOfType<T>(mos, recursive);
                    if (null != mosc)
                        return mosc;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks if a given child object per type is accepted or not. If the child object is not accepted, the
        /// return value is an HResult-Error.
        /// 
        /// Behaviour of this method:
        /// - If there is no child, an accepted value is always returned
        /// - If there are children, then the returned value depends on the relationship 
        ///  of the children (if any) and the parent.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <param name="childObjects">The child objects to check.</param>
        /// <returns> - 0, if everything is accepted
        ///			  - n < 0, error code if any child type is not accepted
        /// </returns>
        public static int CheckRelationships(IObject parentObject, IObject[] childObjects, bool bCalledFromObjectAndNotFromObjectFactory)
        {
            if (null == parentObject)
                return -1;

            // Only the parent type rule applies here, because the application limit is skipped.
            // The child objects are not examined, so any parent that passes gets 0.
            if (!AcceptsParentObject(parentObject, bCalledFromObjectAndNotFromObjectFactory, omitMaxApplicationCheck: true))
                return -1;

            return 0;
        }

        /// <summary>
        /// Counts application objects anywhere below each PLC logic object that is a direct child
        /// of the given device; the PLC logic objects themselves are not counted. The search runs
        /// level by level. Example: device → PLC logic → App1 → App2 gives 2.
        /// </summary>
        private static int GetCurrentNumOfApplications(IMetaObjectStub topLevelDeviceMos)
        {
            int num = 0;
            List<Guid> subPlcLogics = new List<Guid>();
            foreach (Guid subGuid in topLevelDeviceMos.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(topLevelDeviceMos.ProjectHandle, subGuid);
                if (ReflectionHelper.CheckImplementsInterface(mos.ObjectType, typeof(IPlcLogicObject).FullName))
                {
                    subPlcLogics.Add(subGuid);
                }
            }

            foreach (Guid subPl in subPlcLogics)
            {
                IMetaObjectStub subMosPl = APEnvironment.ObjectMgr.GetMetaObjectStub(topLevelDeviceMos.ProjectHandle, subPl);
                // idx 0 in this list is direct child, difference to "normal" dft breadth first recursive traversal
                // leads to deeper objects being considered sooner than others (testing for bugfix FENVAVEL-10508, scn. 6b)
                // due to deeper list being created in a deeper recursion level
                List<Guid> objectsToTestForImplementingIApplicationObject = new List<Guid>();
                foreach (Guid mosGuid in subMosPl.SubObjectGuids)
                {
                    objectsToTestForImplementingIApplicationObject.Add(mosGuid);
                }

                // recurse is set whenever a tested node has sub objects, so the loop ends after
                // the first level in which no node has any.
                bool recurse = true;
                while (recurse)
                {
                    // The copy lets the list be cleared and refilled with the next level while the
                    // current level is being iterated.
                    List<Guid> shallowCopy = new List<Guid>(objectsToTestForImplementingIApplicationObject);
                    objectsToTestForImplementingIApplicationObject.Clear();
                    recurse = false;

                    foreach (Guid guidToTest in shallowCopy)
                    {
                        // get object stub
                        IMetaObjectStub mosToTest = APEnvironment.ObjectMgr.GetMetaObjectStub(topLevelDeviceMos.ProjectHandle, guidToTest);

                        // check whether object stub implements IApplicationObject...
                        if (ReflectionHelper.CheckImplementsInterface(mosToTest.ObjectType, typeof(IApplicationObject).FullName))
                        {
                            // ... and increase the counter of current applications in that case
                            num++;
                        }

                        // get sub guids for next iteration
                        foreach (Guid subGuidOfTested in mosToTest.SubObjectGuids)
                        {
                            recurse = true;
                            objectsToTestForImplementingIApplicationObject.Add(subGuidOfTested);
                        }
                    }
                }
            }

            return num;
        }

        /// <summary>
        /// Starts at the parent's parent and climbs until it reaches a device that allows direct
        /// communication or a top-level object (one with an empty parent GUID), then counts the
        /// applications below that object. A parent that is itself top-level passes at once.
        /// </summary>
        private static bool CheckMaxNumOfApplications(IObject parentObject)
        {
            if (Guid.Empty == parentObject.MetaObject.ParentObjectGuid)
                return true;
            IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ParentObjectGuid);

            while (Guid.Empty != mosParent.ParentObjectGuid)
            {
                if (typeof(IDeviceObject).IsAssignableFrom(mosParent.ObjectType))
                {
                    IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(mosParent.ProjectHandle, mosParent.ObjectGuid).Object as IDeviceObject;
                    if (dev != null && dev.AllowsDirectCommunication)
                        break;
                }
                mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, mosParent.ParentObjectGuid);
            }

            int numOfApps = GetCurrentNumOfApplications(mosParent);

            // If the object where the climb stopped is not a device, no limit applies. A target
            // setting of -1 means unlimited. Example: a limit of 1 with one existing application
            // gives 1 >= 1, so false is returned.
            IDeviceObject dev2 = APEnvironment.ObjectMgr.GetObjectToRead(mosParent.ProjectHandle, mosParent.ObjectGuid).Object as IDeviceObject;
            if (dev2 != null)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev2.DeviceIdentification);
                int nMaxNumberOfApps = LocalTargetSettings.MaxNumberOfApps.GetIntValue(ts);
                if (nMaxNumberOfApps == -1)
                    return true;
                if (numOfApps >= nMaxNumberOfApps)
                    return false;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Creates the object with the factory registered under factoryGuid. With a non-empty
        /// parentGuid the object is inserted under that node with a new GUID and the factory's
        /// name, and ObjectCreated is called after insertion. With Guid.Empty the object comes back
        /// unattached and ObjectCreated is not called.
        /// </summary>
        private static IObject CreateObject(Guid factoryGuid, int projectHandle, Guid parentGuid)
        {
            IObjectFactory fact = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(factoryGuid);
            IObject visuObj = fact.Create();
            Guid objGuid = Guid.NewGuid();
            if (parentGuid != Guid.Empty)
            {
                APEnvironment.ObjectMgr.GetProjectStructure(projectHandle).FindNode(parentGuid, true).AddNode(objGuid, visuObj, fact.Name, -1);
                fact.ObjectCreated(projectHandle, objGuid);
            }
            return visuObj;
        }

        /// <summary>
        /// Creates the object and inserts it under parentGuid.
        /// </summary>
        internal static IObject CreateAndAddObject(Guid factoryGuid, int projectHandle, Guid parentGuid)
        {
            return CreateObject(factoryGuid, projectHandle, parentGuid);
        }

        /// <summary>
        /// Creates the object without inserting it into the project structure.
        /// </summary>
        internal static IObject CreateObject(Guid factoryGuid, int projectHandle)
        {
            return CreateObject(factoryGuid, projectHandle, Guid.Empty);
        }

        /// <summary>
        /// Keeps the device's UseDeviceApplicationStructure flag in line with a device application
        /// being inserted (flag wanted true) or removed (flag wanted false). The application's
        /// parent must be a PLC logic object, and that object's parent is read as an
        /// IDeviceObject15. When the tree does not match, removal returns quietly and insertion
        /// raises a debug failure.
        /// </summary>
        public static void UpdateUseDeviceApplicationStructure(IMetaObjectStub deviceAppMos, bool removing = false)
        {
            IMetaObjectStub devMos = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceAppMos.ProjectHandle, deviceAppMos.ParentObjectGuid);
            if (devMos == null || !typeof(IPlcLogicObject).IsAssignableFrom(devMos.ObjectType))
            {
                if (removing)
                {
                    return;
                }
                System.Diagnostics.Debug.Fail("Internal error while inserting DeviceApplication. Parent is no PLCLogic object");
            }

            IMetaObject devMO = APEnvironment.ObjectMgr.GetObjectToRead(devMos.ProjectHandle, devMos.ParentObjectGuid);
            IDeviceObject15 devObj = devMO.Object as IDeviceObject15;
            if (devObj == null)
            {
                if (removing)
                {
                    return;
                }
                System.Diagnostics.Debug.Fail("Internal error while inserting DeviceApplication. Unsupported device");
            }

            // The flag is toggled only when it differs from the wanted state, so repeated calls
            // change nothing. Example: removing is true and the flag is true, so it is toggled to
            // false.
            if (removing && devObj.UseDeviceApplicationStructure || !removing && !devObj.UseDeviceApplicationStructure)
            {
                bool fSucceeded = false;
                IMetaObject modifiableDevice = APEnvironment.ObjectMgr.GetObjectToModify(devMO);
                try
                {
                    IDeviceObject15 devObjToModify = modifiableDevice.Object as IDeviceObject15;
                    devObjToModify.UseDeviceApplicationStructure = !devObjToModify.UseDeviceApplicationStructure;
                    fSucceeded = true;
                }
                finally
                {
                    // SetObject runs in finally so the object opened for modification is always
                    // handed back, with fSucceeded telling it whether the change completed. The
                    // navigator is refilled in either case.
                    APEnvironment.ObjectMgr.SetObject(modifiableDevice, fSucceeded, null);
                    Common.RefillNavigator(STRUCTURED_VIEW_DEVICES_GUID);
                }
            }
        }
    }
}

/*
 * Synchronizes the visualization's user groups with the rights tree of an online device.
 * Initialize stores the device and the visual manager only if they implement IOnlineDevice5 and
 * IVisualManagerObject5, and reads the parent application's name, which becomes one level of the
 * device path searched later. DownloadGroups uploads the device user management and adds each
 * mapped group the device lacks. SetRights uploads the rights tree, edits View permissions on the
 * Device node, the UserGroupsMapping node and one child per visualization group, then downloads
 * it. TestRights reads the same children and checks them. Initialize must run before the other
 * calls.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ApplicationObject;
using VisualMessage = PELTELOR.ElreVia.VisualElem.VisualMessage;
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Evaluates the user groups listed in CmpVisuRemoteClient and set the rights
    /// accordingly in the control on the device.
    /// </summary>
    [TypeGuid("{1739CDB9-14C4-45D0-BF6A-DBE664FCB40B}")]
    internal class RtsUserManagementOnLine : IRtsUserManagementOnLine
    {
        #region IRtsUserManagementOnLine Members

        public void Initialize(IOnlineDevice onlineDevice, IVisualManagerObject vmo)
        {
            // The as-casts leave a field null when the argument lacks the newer interface;
            // DownloadGroups then does nothing and GetGroupsAndObjects returns only nulls.
            onlineDevice5 = onlineDevice as IOnlineDevice5;
            vmo5          = vmo       as IVisualManagerObject5;

            // appName is only set when the visual manager has a parent whose object is an
            // IApplicationObject4; otherwise it keeps its previous value, which is null on a fresh
            // instance.
            if ((vmo != null) && (vmo.MetaObject.ParentObjectGuid != Guid.Empty))
            {
                IMetaObject iobjApp = APEnvironment.ObjectMgr.GetObjectToRead(vmo.MetaObject.ProjectHandle, vmo.MetaObject.ParentObjectGuid);
                IApplicationObject4 appObject = iobjApp.Object as IApplicationObject4;
                if (appObject != null)
                {
                    appName = appObject.ApplicationName;
                }
            }
        }

        /// <summary>
        /// Download user groups and their rights
        /// </summary>
        public void DownloadGroups()
        {
            if ((onlineDevice5 != null) && (vmo5 != null))
            {
                IDeviceUserManagement4 devUserMgmt = onlineDevice5.CreateUserManagement() as IDeviceUserManagement4;
                if (devUserMgmt != null)
                {
                    // Upload reads the device's current user management, so GroupList reflects the
                    // device before any group is added.
                    devUserMgmt.Upload();

                    IDeviceGroupList devGroupList = devUserMgmt.GroupList;
                    IVisuGroupList visuGroupList = vmo5.VisuUserMgmt != null ? vmo5.VisuUserMgmt.GetGroups() : null;

                    if ((visuGroupList != null) && (devGroupList != null))
                    {
                        //first verify no double Mapping exists - failed already compilation will fail as well
                        string sDoubleMapping = Utilities.CheckUniqueMappingGroups(visuGroupList);
                        // CheckUniqueMappingGroups returns an empty string when every mapping is
                        // unique; anything else goes into the exception text, and no group is
                        // added.
                        if (sDoubleMapping != string.Empty)
                        {
                            throw new VisualObjectException(string.Format(Strings.VisuUserMgmt_Error_MappingDuplicate, sDoubleMapping));
                        }

                        DownloadGroupsSQ(visuGroupList, devGroupList, devUserMgmt);
                    }
                }
            }
        }

        /// <summary>
        /// Set the rights for the visualisation
        /// </summary>
        public void SetRights()
        {
            IVisuGroupList visuGroupList;
            IDeviceRightsObject[] objRts;
            IDeviceRightsObject objDeviceRts;
            IDeviceRightsManagement rightsMgmt;

            // The admin group is read first, from its own uploaded rights management. An empty
            // string means no group has both View and Modify on UserManagement, and then no mapped
            // group is excluded below, because empty mapped names are skipped anyway.
            string sAdminGroup = this.GetAdminGroup();
            // Precondition: Initialize supplied both newer interfaces and the visual manager has
            // user groups. GetGroupsAndObjects throws when the mapping path is missing, and the
            // steps below also need at least one child under UserGroupsMapping.
            this.GetGroupsAndObjects(out visuGroupList, out objRts, out objDeviceRts, out rightsMgmt);

            //only for 'compatibility'
            this.SetRightsToDevice(visuGroupList, objDeviceRts, sAdminGroup);
            // objRts[0].ParentObject is the UserGroupsMapping node itself; each mapped non-admin
            // group gets nothing granted and View denied there.
            this.SetRightsToNode(visuGroupList, objRts[0].ParentObject, DevicePermissions.None, DevicePermissions.View, sAdminGroup);

            //all RunTimeSystem-Groups which are not mapped/used anymore, remove the rights
            this.SetRightsToNotMappedGroups(visuGroupList, objRts[0].ParentObject, DevicePermissions.None, DevicePermissions.View, sAdminGroup);

            // Each mapped group then gets View on the child named like the visualization group. A
            // missing child only adds an error to the visual message category, and the loop
            // continues with the next group.
            foreach (var visuGroup in visuGroupList)
            {
                IVisuGroup2 visuGroup2 = visuGroup as IVisuGroup2;
                if ((visuGroup2 != null) && !string.IsNullOrEmpty(visuGroup2.MappedGroupName))
                {
                    if (!this.SetRightsSQ(visuGroup2, objRts))
                    {
                        string sMsg = string.Format(Strings.VisuUserMgmt_Error_NotObject, visuGroup2.Name);
                        VisualMessage msg = new VisualMessage(vmo5.MetaObject.ObjectGuid, vmo5.MetaObject.ProjectHandle, sMsg, Severity.Error, 0, 0);
                        APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, msg);
                    }
                }
            }

            // Sends the rights edited on rightsMgmt above to the device.
            rightsMgmt.Download();
        }

        /// <summary>
        /// Returns false at the first mapped group whose child holds other permissions than
        /// expected: exactly View granted and nothing denied, or, with testForEmpty, nothing
        /// granted and nothing denied. Groups without a matching child pass, and the Device and
        /// mapping nodes are not checked. Same preconditions as SetRights.
        /// </summary>
        public bool TestRights(bool testForEmpty)
        {
            IVisuGroupList visuGroupList;
            IDeviceRightsObject[] objRts;
            IDeviceRightsObject objDeviceRts;
            IDeviceRightsManagement rightsMgmt;

            this.GetGroupsAndObjects(out visuGroupList, out objRts, out objDeviceRts, out rightsMgmt);

            foreach (var visuGroup in visuGroupList)
            {
                IVisuGroup2 visuGroup2 = visuGroup as IVisuGroup2;
                if ((visuGroup2 != null) && !string.IsNullOrEmpty(visuGroup2.MappedGroupName))
                {
                    if (!this.TestRightsSQ(visuGroup2, objRts, testForEmpty))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region Implementation

        //------------------------------------------------------------
        private void DownloadGroupsSQ(IVisuGroupList visuGroupList, IDeviceGroupList devGroupList, IDeviceUserManagement4 devUserMgmt)
        {
            //iterate over all users groups and add it to device if not already there
            foreach (var visuGroup in visuGroupList)
            {
                IVisuGroup2 visuGroup2 = visuGroup as IVisuGroup2;
                if ((visuGroup2 != null) && !string.IsNullOrEmpty(visuGroup2.MappedGroupName))
                {
                    // The indexer yields null for a group unknown to the device, and only those
                    // groups are added, each with two empty lists. Device groups that no
                    // visualization group maps to are left in place.
                    if (devGroupList[visuGroup2.MappedGroupName] == null)
                    {
                        devUserMgmt.AddGroup(visuGroup2.MappedGroupName, new List<string>(), new List<string>());
                    }
                }
            }
        }

        //------------------------------------------------------------
        private bool TestRightsSQ(IVisuGroup2 grp2, IDeviceRightsObject[] objRts, bool testForEmpty)
        {
            foreach (IDeviceRightsObject ro in objRts)
            {
                // Children are matched by the visualization group name, but permissions are read
                // for the mapped device group. E.g. visu group "Operators" mapped to "Service"
                // checks the entry "Service" on the object "Operators".
                if (ro.Name == grp2.Name)
                {
                    DevicePermissions grantedPermissions, deniedPermissions;
                    ro.GetPermissions(grp2.MappedGroupName, out grantedPermissions, out deniedPermissions);

                    if (testForEmpty == false)
                    {
                        // The comparison is exact: granted View|Modify fails the non-empty test
                        // just as missing View does.
                        if ((grantedPermissions != DevicePermissions.View) ||
                            (deniedPermissions != DevicePermissions.None))
                        {
                            return false;
                        }
                    }
                    else if ((grantedPermissions != DevicePermissions.None) ||
                        (deniedPermissions != DevicePermissions.None))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        //------------------------------------------------------------
        private bool SetRightsSQ(IVisuGroup2 grp2, IDeviceRightsObject[] objRts)
        {
            foreach (IDeviceRightsObject ro in objRts)
            {
                // Only the first child with the group's name is changed, and the method then
                // returns true.
                if (ro.Name == grp2.Name)
                {
                    //ROLLBACK: user may have renamed/added groups -> there may be rights on this object for groups not used anymore, lets kick these old groups out            
                    foreach (string grpRts in ro.Groups)
                    {
                        // Resets every existing entry on this object, the admin group included, to
                        // nothing granted or denied, so afterwards the mapped group is the only
                        // one holding View here.
                        ro.SetPermissions(grpRts,
                            DevicePermissions.None,
                            DevicePermissions.None);
                    }

                    ro.SetPermissions(grp2.MappedGroupName, DevicePermissions.View, DevicePermissions.None);
                    return true;
                }
            }

            return false;
        }

        //------------------------------------------------------------
        private void SetRightsToDevice(IVisuGroupList visuGroupList, IDeviceRightsObject objRts, string adminGroup)
        {
            foreach (var visuGroup in visuGroupList)
            {
                IVisuGroup2 visuGroup2 = visuGroup as IVisuGroup2;
                if ((visuGroup2 != null) && !string.IsNullOrEmpty(visuGroup2.MappedGroupName) && (visuGroup2.MappedGroupName != adminGroup))
                {
                    DevicePermissions grantedPermissions, deniedPermissions;
                    objRts.GetPermissions(visuGroup2.MappedGroupName, out grantedPermissions, out deniedPermissions);
                    // Only the View bit changes on the Device node, and the group's other bits
                    // stay. E.g. granted Modify with denied View becomes granted Modify|View with
                    // nothing denied.
                    grantedPermissions |= DevicePermissions.View;
                    deniedPermissions  &= ~DevicePermissions.View;
                    objRts.SetPermissions(visuGroup2.MappedGroupName, grantedPermissions, deniedPermissions);
                }
            }
        }

        //------------------------------------------------------------
        private void SetRightsToNode(IVisuGroupList visuGroupList, IDeviceRightsObject objRts, DevicePermissions grantedPermissions, DevicePermissions deniedPermissions, string adminGroup)
        {
            foreach (var visuGroup in visuGroupList)
            {
                IVisuGroup2 visuGroup2 = visuGroup as IVisuGroup2;
                if ((visuGroup2 != null) && !string.IsNullOrEmpty(visuGroup2.MappedGroupName) && (visuGroup2.MappedGroupName != adminGroup))
                {
                    // include or adopt entry for selected group
                    objRts.SetPermissions(visuGroup2.MappedGroupName, grantedPermissions, deniedPermissions);
                }
            }
        }

        //------------------------------------------------------------
        private void SetRightsToNotMappedGroups(IVisuGroupList visuGroupList, IDeviceRightsObject objRts, DevicePermissions grantedPermissions, DevicePermissions deniedPermissions, string adminGroup)
        {
            foreach (string targetGroup in objRts.Groups)
            {
                // Device groups on this node that no visualization group maps to get the same
                // pair, so a group that was mapped before loses View here; the admin group is kept
                // as it is.
                if ((targetGroup != adminGroup) && !this.IsGroupMapped(visuGroupList, targetGroup))
                {
                    // include or adopt entry for selected group
                    objRts.SetPermissions(targetGroup, grantedPermissions, deniedPermissions);
                }
            }
        }

        //------------------------------------------------------------
        private bool IsGroupMapped(IVisuGroupList visuGroupList, string rtsGroup)
        {
            bool isMapped = false;
            foreach (var visuGroup in visuGroupList)
            {
                IVisuGroup2 visuGroup2 = visuGroup as IVisuGroup2;
                // Case-sensitive comparison with the device group name; the scan continues after a
                // hit, and the result is true if any group matches.
                if ((visuGroup2 != null) && !string.IsNullOrEmpty(visuGroup2.MappedGroupName) && (visuGroup2.MappedGroupName == rtsGroup))
                {
                    isMapped = true;
                }
            }

            return isMapped;
        }

        //------------------------------------------------------------
        private void GetGroupsAndObjects(out IVisuGroupList visuGroupList, out IDeviceRightsObject[] objRts, out IDeviceRightsObject objDeviceRts, out IDeviceRightsManagement rightsMgmt)
        {
            // All outputs start null, so each early stop (missing interfaces, no user management
            // or groups, no rights management) returns nulls.
            visuGroupList = null;
            objRts = null;
            objDeviceRts = null;
            rightsMgmt = null;

            if ((onlineDevice5 != null) && (vmo5 != null))
            {
                IVisuUserManagement userMgmt = vmo5.VisuUserMgmt;

                visuGroupList = userMgmt != null ? userMgmt.GetGroups() : null;
                if (visuGroupList != null)
                {
                    rightsMgmt = onlineDevice5.CreateRightsManagement();
                    if (rightsMgmt != null)
                    {
                        // Upload fills TopLevelObjects with the device's current rights tree
                        // before it is searched.
                        rightsMgmt.Upload();

                        TraverseTree(rightsMgmt.TopLevelObjects, out objRts, out objDeviceRts);
                        // A missing mapping path is reported here first; objDeviceRts can be set
                        // even when a deeper level was missing.
                        if (objRts == null)
                        {
                            throw new ArgumentNullException("objRts", Strings.VisuUserMgmt_Error_VisuObj_NotPresent);
                        }

                        if (objDeviceRts == null)
                        {
                            throw new ArgumentNullException("objDeviceRts", Strings.VisuUserMgmt_Error_VisuObj_NotPresent);
                        }
                    }
                }
            }
        }

        //------------------------------------------------------------
        private void TraverseTree(IDeviceRightsObject[] ChildObjects, out IDeviceRightsObject[] objFound, out IDeviceRightsObject objDevice)
        {
            // Node which we want to find
            string[] researchNodes = new string[5] { "Device", "PlcLogic", this.appName, "VisualizationManager", "UserGroupsMapping" };

            objFound = null;
            objDevice = null;

            IDeviceRightsObject[] children = ChildObjects;
            // Walks one level per name. At each level the first node with exactly that name is
            // taken, and its ChildObjects become the next level. With the full path present,
            // objFound ends as the children of UserGroupsMapping. A missing level, or a matched
            // node with null ChildObjects, leaves objFound null.
            foreach (var leaf in researchNodes)
            {
                objFound = null;
                foreach (IDeviceRightsObject rightsObject in children)
                {
                    if (rightsObject.Name == leaf)
                    {
                        // Only the Device level is kept as a node; the deeper levels keep just
                        // their children.
                        if (rightsObject.Name == researchNodes[0]) // Device
                        {
                            objDevice = rightsObject;
                        }
                        objFound = rightsObject.ChildObjects;
                        break;
                    }
                }
                if (objFound == null)
                {
                    break;  // node not found --> abort search
                }

                children = objFound;
            }
        }

        //------------------------------------------------------------
        private string GetAdminGroup()
        {
            IDeviceRightsObject userMgmtObj;

            string adminGroup = string.Empty;
            if (this.onlineDevice5 != null)
            {
                IDeviceRightsManagement rightsMgmt = onlineDevice5.CreateRightsManagement();
                if (rightsMgmt != null)
                {
                    rightsMgmt.Upload();
                    this.TraverseTree2(rightsMgmt.TopLevelObjects, out userMgmtObj);
                    if (userMgmtObj != null)
                    {
                        DevicePermissions grantedPermissions;
                        foreach (string group in userMgmtObj.Groups)
                        {
                            DevicePermissions deniedPermissions;
                            userMgmtObj.GetPermissions(group, out grantedPermissions, out deniedPermissions);
                            // The first group in Groups order that is granted both View and Modify
                            // on this node becomes the admin group. Denied bits are not
                            // considered, and with no such group the result stays empty.
                            if (((grantedPermissions & DevicePermissions.View) != 0) &&
                                ((grantedPermissions & DevicePermissions.Modify) != 0))
                            {
                                adminGroup = group;
                                break;
                            }
                        }
                    }
                }
            }
            return adminGroup;
        }

        //------------------------------------------------------------
        private void TraverseTree2(IDeviceRightsObject[] ChildObjects, out IDeviceRightsObject objNode)
        {
            // Node which we want to find
            string[] researchNodes = new string[2] { "Device", "UserManagement" };

            objNode = null;

            IDeviceRightsObject[] objFound;
            IDeviceRightsObject[] children = ChildObjects;
            foreach (var leaf in researchNodes)
            {
                objFound = null;
                foreach (IDeviceRightsObject rightsObject in children)
                {
                    if (rightsObject.Name == leaf)
                    {
                        objFound = rightsObject.ChildObjects;
                        // objNode follows each matched level, so it ends as the deepest node
                        // found: UserManagement when the full path exists, Device when only that
                        // level exists, and null when Device is absent.
                        objNode = rightsObject;
                        break;
                    }
                }
                if (objFound == null)
                {
                    break;  // node not found --> abort search
                }

                children = objFound;
            }
        }
        #endregion

        #region private fields
        /// <summary>
        /// Set only by Initialize; null when the passed device or manager lacks the newer
        /// interface.
        /// </summary>
        private IOnlineDevice5        onlineDevice5;
        private IVisualManagerObject5 vmo5;
        /// <summary>
        /// Name of the application above the visual manager; the third level of the path that
        /// TraverseTree searches.
        /// </summary>
        private string appName;
        #endregion
    }
}

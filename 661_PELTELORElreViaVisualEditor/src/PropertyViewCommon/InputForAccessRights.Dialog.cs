using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
    /// <summary>
    /// Builds the group list for an element, in one of two modes. For the property view it returns
    /// IVisuAccessRightInfo entries with access rights. For hotkeys it returns
    /// IVisuAccessRightHotkeyInfo entries with operability. Groups come from the user management of
    /// the application above _parentGuid or, for an external visualization, from the options.
    /// </summary>
    [TypeGuid("{A73CC1AF-193D-4757-815E-01562EF43E94}")]
    public class InputForAccessRightsDialog : IInputHelperAccessRightsDialog
                                            , IInputHelperAccessRightsDialog2
    {
        /// <summary>
        /// Null when the parameterless constructor was used. Every read checks for null.
        /// </summary>
        private readonly ArrayList _nodeDataProperty;
        //if data for hotkey dialog
        private List<IVisuAccessRightHotkeyInfo> _nodeDateHotkey = new List<IVisuAccessRightHotkeyInfo>();
        private IVisuUserManagement _userMgmt;
        private Guid _parentGuid;
        private readonly List<IVisuAccessRightHotkeyInfo> _retListHotkey = new List<IVisuAccessRightHotkeyInfo>();
        private readonly ArrayList _retListProperty = new ArrayList();
        private bool _bExternalVisu;
        //Bug 51041
        private bool bOnlyGroupNameList;
        private bool bNoUserMgmtConfigured;
        private bool bShowErrorProvider;
        private bool _bForPropView = true;

        public InputForAccessRightsDialog() { }

        /// <summary>
        /// FromPropView selects property mode. Hotkey data is supplied separately through
        /// InitializeForHotkeys.
        /// </summary>
        public InputForAccessRightsDialog(ArrayList nodeGroupsAndRights, Guid ParentGuid, bool FromPropView)
        {
            _nodeDataProperty = nodeGroupsAndRights;
            _parentGuid = ParentGuid;
            _bForPropView = FromPropView;
        }

        /// <summary>
        /// Is called if this class is used by PropertyView to show the visu accessrights in such a format, so that it can add this data to the nodes  
        /// and/or save them later on.
        /// </summary>
        /// <param name="nodeGroupsAndRights">The ListView Items of the accessrights as IVisuAccessRightHotkeyInfo</param>
        /// <param name="ParentGuid">The ParentGuid to find the corresponding Usermanagemnt</param>
        /// <param name="FromPropView"> true if it is called within PropertyView</param>
        public void InitializeForHotkeys(List<IVisuAccessRightHotkeyInfo> nodeGroupsAndRights, Guid ParentGuid, bool FromPropView)
        {
            // The caller's list is kept by reference and only read when merging old settings.
            _nodeDateHotkey = nodeGroupsAndRights;
            _parentGuid = ParentGuid;
            _bForPropView = FromPropView;
        }

        /// <summary>
        /// In case the current project doesn't contain an user management:
        /// true if a Warning was shown to user.
        /// </summary>
        public bool NoUserMgmtConfigured
        {
            get { return bNoUserMgmtConfigured; }
        }

        /// <summary>
        /// Show/Hide Error yellow/red Warning sign in Propertyview. 
        /// </summary>
        public bool ShowErrorProvider
        {
            get { return bShowErrorProvider; }
        }

        /// <summary>
        /// Is called at the end of the dialog, to retreive the new GroupIds and rights which were 
        /// configured in the dialog. 
        /// </summary>
        /// <returns> the information retrieved through the dialog </returns>
        public List<IVisuAccessRightHotkeyInfo> GetEntriesForHotkeyDialog()
        {
            // Each call runs the lookup again and appends to the same field list, which is not
            // cleared here. A message may also be shown again.
            GetGroupsAndRights();
            return _retListHotkey;
        }

        /// <summary>
        /// Is called at the end of the dialog, to retreive the new GroupIds and rights which were 
        /// configured in the dialog. 
        /// </summary>
        /// <returns> the information retrieved through the dialog </returns>
        public ArrayList GetEntriesForPropertyDialog()
        {
            GetGroupsAndRights();
            return _retListProperty;
        }

        /// <summary>
        /// Runs the lookup without the missing-configuration warnings. Returns true when a user
        /// management object was found or the options supply a list of group names. It also sets
        /// _userMgmt, _bExternalVisu, bOnlyGroupNameList and bNoUserMgmtConfigured as side effects.
        /// </summary>
        public bool UserMgmtExistsToUse(Guid ParentGuid)
        {
            _parentGuid = ParentGuid;

            //get the options defined - if usermanagement is found, there is no need for further checks - do not show a warning
            ArrayList groups = new ArrayList();
            // The out parameter replaces this list.
            bool bReturnValue = GetVisuUserManagementObject(out groups, false);

            if (bReturnValue) return true;

            //never show any warning
            return bOnlyGroupNameList;
        }

        private void GetGroupsAndRights()
        {
            //before opening this dialog there have been made checks, if there is a 
            //usermanagement in the primary context - get the groups and the belonging GroupIds
            //otherwise work with -1 as GroupId
            ArrayList groups = GetUserManagementSettings();

            // Counts current groups that found an old setting with the same GroupId. It is
            // compared against the group count to detect old settings that no longer map.
            int UserCounter = 0;

            // In user-management mode, groups holds info objects. In group-name mode, it holds
            // plain strings.
            if (!bOnlyGroupNameList)
            {
                if (_bForPropView)
                {
                    foreach (IVisuAccessRightInfo group in groups)
                    {
                        if (_nodeDataProperty is { Count: > 0 })
                        {
                            foreach (IVisuAccessRightInfo oldSetting in _nodeDataProperty)
                            {
                                // The first GroupId match wins, and the group object from the
                                // lookup is updated in place.
                                if (oldSetting.GroupId == group.GroupId)
                                {
                                    group.AccessRight = oldSetting.AccessRight;
                                    UserCounter++;
                                    break;
                                }
                            }
                        }

                        _retListProperty.Add(group);
                    }
                }
                else
                {
                    foreach (IVisuAccessRightHotkeyInfo group in groups)
                    {
                        if (_nodeDateHotkey is { Count: > 0 })
                        {
                            foreach (IVisuAccessRightHotkeyInfo oldSetting in _nodeDateHotkey)
                            {
                                if (oldSetting.GroupId == group.GroupId)
                                {
                                    group.IsOperable = oldSetting.IsOperable;
                                    UserCounter++;
                                    break;
                                }
                            }
                        }

                        _retListHotkey.Add(group);
                    }
                }

                //Nothing is set in the primary project, but properies are set in existing external visu
                //return groups to show error provider in Propertyview 
                if(_bExternalVisu)
                {
                    // Flags the element when old settings exist and either their count differs or
                    // not every group matched. For example, 3 groups and 3 old entries with only 2
                    // matching ids gives UserCounter 2 ≠ 3, so the flag is set.
                    if (_bForPropView)
                    {
                        if (_nodeDataProperty != null && (groups.Count != _nodeDataProperty.Count || UserCounter != groups.Count) && _nodeDataProperty.Count > 0)
                        {
                            bShowErrorProvider = true;
                        } 
                    }
                    else
                    {
                        if (_nodeDateHotkey != null && (groups.Count != _nodeDateHotkey.Count || UserCounter != groups.Count) && _nodeDateHotkey.Count > 0)
                        {
                            bShowErrorProvider = true;
                        }
                    }
                }
            }
            else     //bug 50841 - names from a list
            {
                //Nothing is set in the primary project, but properies are set in existing external visu
                //return groups to show error provider in Propertyview 
                if (_bExternalVisu)
                {
                    // Only counts are compared, because names carry no ids.
                    if (_bForPropView)
                    {
                        if (_nodeDataProperty != null && groups.Count != _nodeDataProperty.Count && _nodeDataProperty.Count > 0)
                        {
                            bShowErrorProvider = true;
                        } 
                    }
                    else
                    {
                        if (_nodeDateHotkey != null && groups.Count != _nodeDateHotkey.Count && _nodeDateHotkey.Count > 0)
                        {
                            bShowErrorProvider = true;
                        }
                    }
                }
                // GroupId -1 marks a group known only by name. The defaults are AccessRight 0 and
                // IsOperable true, overridden by an old setting with an equal name under
                // case-sensitive ==.
                foreach (string groupName in groups)
                {
                    if (_bForPropView)
                    {
                        IVisuAccessRightInfo newGroup = APEnvironment.CreateVisuAccessRightInfo();
                        newGroup.GroupName = groupName;
                        newGroup.GroupId = -1;
                        newGroup.AccessRight = 0;

                        if (_nodeDataProperty is { Count: > 0 })
                        {
                            foreach (IVisuAccessRightInfo oldSetting in _nodeDataProperty)
                            {
                                if (oldSetting.GroupName == groupName)
                                {
                                    newGroup.AccessRight = oldSetting.AccessRight;
                                    break;
                                }
                            }
                        }
                        _retListProperty.Add(newGroup);
                    }
                    else
                    {
                        IVisuAccessRightHotkeyInfo newGroup2 = APEnvironment.CreateVisuAccessRightHotkeyInfo();
                        newGroup2.GroupName = groupName;
                        newGroup2.GroupId = -1;
                        newGroup2.IsOperable = true;

                        if (_nodeDateHotkey is { Count: > 0 })
                        {
                            foreach (IVisuAccessRightHotkeyInfo oldSetting in _nodeDateHotkey)
                            {
                                if (oldSetting.GroupName == groupName)
                                {
                                    newGroup2.IsOperable = oldSetting.IsOperable;
                                    break;
                                }
                            }
                        }
                        _retListHotkey.Add(newGroup2);
                    }
                }
            }
        }

        /// <summary>
        /// get all information of the usergroups or if not of the hierachy from primarycontext
        /// </summary>
        /// <returns>information of the groups defined for visu</returns>
        private ArrayList GetUserManagementSettings()
        {
            ArrayList groups = new ArrayList();
            //maybe the user just wants to edit some user rights and not user information - so
            //show only warning in case we have not access neither to visu usermanagemnt nor to POU Lib usermanagement nor to POULib options
            if (!GetVisuUserManagementObject(out groups, true))
            {
                return groups;
            }
            // _userMgmt is assigned on every path where the lookup returns true.
            IVisuGroup[] systemGroups = _userMgmt.GetGroups().GetAll();

            if (systemGroups is { Length: > 0 })
            {
                foreach (IVisuGroup egroup in systemGroups)
                {
                    if (_bForPropView)
                    {
                        IVisuAccessRightInfo newGroup = APEnvironment.CreateVisuAccessRightInfo();
                        newGroup.GroupName = egroup.Name;
                        newGroup.GroupId = egroup.Id;
                        newGroup.AccessRight = 0;
                        groups.Add(newGroup);
                    }
                    else
                    {
                        IVisuAccessRightHotkeyInfo newGroup = APEnvironment.CreateVisuAccessRightHotkeyInfo();
                        newGroup.GroupName = egroup.Name;
                        newGroup.GroupId = egroup.Id;
                        newGroup.IsOperable = true;
                        groups.Add(newGroup);
                    }
                }
            }
            else
            {
                // This message is shown even when the lookup was asked not to warn.
                bNoUserMgmtConfigured = true;
                APEnvironment.MessageService.Information(Strings.UserMgmt_NoGroups, "PropertyView_InputForAccessRightsDialog");
            }

            return groups;
        }

        /// <summary>
        /// get the usermanagementobject in the current environment, which should be the current project
        /// if there is no usermanagement in the current context, there are 2 other options, that could be set in POULibrary
        /// - choose xml from POULibrary options
        /// - choose group name from a list in POULibrary options
        /// </summary>
        /// <param name="result">in case we do not use a usermanagement we have a list of groupnames (bOnlyGroupNames used)</param>
        /// <param name="bShowWarningDialog">Bug 50286 - Warning for recommpile only wanted once</param>
        private bool GetVisuUserManagementObject(out ArrayList result, bool bShowWarningDialog)
        {
            // Returns true only when _userMgmt was assigned. Group-name mode returns false with
            // the names in result.
            result = new ArrayList();
            bool returnvalue = false;
            bool bUserMgmtExists = false;

            //open current projects only!
            int nHandle = -1;
            // Handle -1 is used when there is no primary project, and ExistsObject then decides.
            if (APEnvironment.Engine.Projects.PrimaryProject is not null)
            {
                nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            IMetaObject currMeta = null;

            if (APEnvironment.ObjectMgr.ExistsObject(nHandle, _parentGuid))
            {
                currMeta = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, _parentGuid);
                // Walks up the parents until an application object or the root, where the parent
                // guid is empty.
                while ( !(currMeta.Object is IApplicationObject) && currMeta.ParentObjectGuid != Guid.Empty )
                {
                    currMeta = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, currMeta.ParentObjectGuid);
                }
                // Only means an application ancestor exists, not that it has a user management.
                if(currMeta.Object is IApplicationObject)
                {
                    bUserMgmtExists = true;
                }
            }
            if (bUserMgmtExists)
            {
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, currMeta.ObjectGuid);
                if (metaStub.SubObjectGuids != null)
                {
                    int iNumberOfObjects = metaStub.SubObjectGuids.GetLength(0);
                    // Scans the application's direct children. The first visualization manager
                    // that yields a non-null user management wins, remote when the remote check
                    // returns true and local otherwise. A null result keeps the scan going.
                    for (int i = 0; i < iNumberOfObjects; i++)
                    {
                        currMeta = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, metaStub.SubObjectGuids[i]);
                        if (currMeta.Object is IVisualManagerObject5 VisuMgr)
                        {
                            IVisuUserManagement RemoteUM = null;
                            if (APEnvironment.CreateUtilitiesVisuUserMgmt().CheckRemoteUserMgmtsSettings(VisuMgr, out RemoteUM) == false)
                            {
                                if (VisuMgr.VisuUserMgmt != null)
                                {
                                    _userMgmt = VisuMgr.VisuUserMgmt;
                                    returnvalue = true;
                                    return returnvalue;
                                }
                            }
                            else
                            {
                                if (RemoteUM != null)
                                {
                                    _userMgmt = RemoteUM;
                                    returnvalue = true;
                                    return returnvalue;
                                }
                            }
                        }
                    }

                    //if no visu with usermanagement is found, show a warning
                    if (!returnvalue)
                    {
                        bNoUserMgmtConfigured = true;
                        if (bShowWarningDialog) APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                    }
                }
            }
            else if (!bUserMgmtExists) // if it is an external visu - get the usermanagement in depency of the options
            {
                _bExternalVisu = true;
                switch (OptionsHelperAccessRights.POULibUserMgmtUsage)
                {
                    case POULibUserMgmtUsage.None:
                        bNoUserMgmtConfigured = true;
                        if (bShowWarningDialog) APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                        return returnvalue;

                    case POULibUserMgmtUsage.Automatic:
                        //check option - if project of choosen usermanager is open and if ok get visuusermanager
                        Guid newParent = OptionsHelperAccessRights.POULibUserMgmtManagerGuid;
                        // Existence is checked before the empty-guid test, so Guid.Empty reaches
                        // the name-list branch only if an object with that guid exists.
                        if (!APEnvironment.ObjectMgr.ExistsObject(nHandle, newParent))
                        {
                            bNoUserMgmtConfigured = true;
                            if (bShowWarningDialog) APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                            return returnvalue;
                        }
                        if (newParent != Guid.Empty) //(create objects with Guid.Empty exists, but you can't set any properties from that object, so check extra)
                        {
                            // Assumes the configured object is an IVisualManagerObject5. Any other
                            // type throws InvalidCastException.
                            IVisualManagerObject5 tuserManagement = (IVisualManagerObject5)APEnvironment.ObjectMgr.GetObjectToRead(nHandle, newParent).Object;
                            _userMgmt = tuserManagement.VisuUserMgmt;
                            returnvalue = _userMgmt != null;
                        }
                        else //let the user decide
                        {
                            string originalstring = OptionsHelperAccessRights.POULibUserMgmtUsageSpecify;
                            if (originalstring != string.Empty && originalstring != null)
                            {
                                SortedList<string, int> temp = new SortedList<string, int>();
                                // Entries are split on commas and trimmed, and keep the order
                                // typed. SortedList.Add throws on a key already present, which
                                // drops repeats, and an empty entry is kept once. For example, "
                                // Admin, Service,Admin" becomes Admin, Service, None. Typing
                                // "none" keeps "none" and adds no extra "None".
                                string[] splittedstrings = originalstring.Split(',');
                                bool bCheckDuplicates;

                                //you never know what the user will type in the filepath of the poulib options
                                bool bOnlyNoneSet = true;
                                for (int stringcounter = 0; stringcounter < splittedstrings.Length; stringcounter++)
                                {
                                    bCheckDuplicates = true;
                                    string temptring = splittedstrings[stringcounter].Trim();

                                    //decide if a warning should be shown or not
                                    if(temptring.Equals("None", StringComparison.OrdinalIgnoreCase))
                                    {
                                        bOnlyNoneSet = false;
                                    }

                                    try
                                    {
                                        temp.Add(temptring, 0);
                                    }
                                    catch (ArgumentException)
                                    {
                                        bCheckDuplicates = false;
                                    }
                                    if (bCheckDuplicates)
                                    {
                                        result.Add(temptring);
                                    }
                                }

                                //just set 1 time if 1 or more of the given strings was None
                                if(bOnlyNoneSet)
                                {
                                    result.Add("None");
                                }

                                // Group-name mode, in which the return value stays false.
                                bOnlyGroupNameList = true;
                            }
                            else
                            {
                                bNoUserMgmtConfigured = true;
                                if (bShowWarningDialog) APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                            }
                        }
                        break;

                    case POULibUserMgmtUsage.Specify:
                        string originalstring2 = OptionsHelperAccessRights.POULibUserMgmtUsageSpecify;
                        if (originalstring2 != string.Empty && originalstring2 != null)
                        {
                            SortedList<string, int> temp = new SortedList<string, int>();
                            // Same parsing as the Automatic fallback above.
                            string[] splittedstrings = originalstring2.Split(',');
                            bool bCheckDuplicates;

                            //you never know what the user will type in the names list of the poulib options
                            bool bOnlyNoneSet = true;
                            for (int stringcounter = 0; stringcounter < splittedstrings.Length; stringcounter++)
                            {
                                bCheckDuplicates = true;
                                string temptring = splittedstrings[stringcounter].Trim();
                                //decide if a warning should be shown or not
                                if (temptring.Equals("None", StringComparison.OrdinalIgnoreCase))
                                {
                                    bOnlyNoneSet = false;
                                }

                                try
                                {
                                    temp.Add(temptring, 0);
                                }
                                catch (ArgumentException)
                                {
                                    bCheckDuplicates = false;
                                }
                                if (bCheckDuplicates)
                                {
                                    result.Add(temptring);
                                }
                            }

                            //just set 1 time if 1 or more of the given strings was None
                            if (bOnlyNoneSet)
                            {
                                result.Add("None");
                            }

                            bOnlyGroupNameList = true;
                        }
                        else
                        {
                            bNoUserMgmtConfigured = true;
                            if (bShowWarningDialog) APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                        }
                        break;
                }
            }

            return returnvalue;
        }
    }

    [TypeGuid("{C796178B-2B9F-47D2-AD29-0A5CDFC2AD1A}")]
    internal class OptionsHelperAccessRights : IOptionHelperAccessRights
    {
        /// <summary>
        /// All values live in a subkey of the user option root.
        /// </summary>
        private const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";

        private const string POULIBUSERMGMT = "PouLibUserMgmt";
        private const string POULIBUSERMGMT_SPECIFYUSERMGMT = "PouLibUserMgmt_SpecifiyUserMgmt";
        private const string POULIBUSERMGMT_AUTOUSERMGMT = "PouLibUserMgmt_AutoUserMgmt";
        private const string POULIBUSERMGMT_MANAGERGUID = "PouLibUserMgmt_ManagerGuid";

        /// <summary>
        /// Defaults to Automatic when the value is missing or not stored as int.
        /// </summary>
        internal static POULibUserMgmtUsage POULibUserMgmtUsage
        {
            get{	
                if (UserRootKey.HasValue(POULIBUSERMGMT, typeof(int)))
                {
                    return (POULibUserMgmtUsage)(int)UserRootKey[POULIBUSERMGMT];
                }
				return POULibUserMgmtUsage.Automatic;
            }
        }
        internal static string POULibUserMgmtUsageSpecify
        {
            get{	
                if (UserRootKey.HasValue(POULIBUSERMGMT_SPECIFYUSERMGMT, typeof(string)))
                {
                    return (string)UserRootKey[POULIBUSERMGMT_SPECIFYUSERMGMT];
                }
				return null;
            }
        }
        internal static string POULibUserMgmtUsageAuto
        {
            get{	
                if (UserRootKey.HasValue(POULIBUSERMGMT_AUTOUSERMGMT, typeof(string)))
                {
                    return (string)UserRootKey[POULIBUSERMGMT_AUTOUSERMGMT];
                }
				return null;
            }
        }
        /// <summary>
        /// Guid.Empty when unset, which sends Automatic to the name-list fallback.
        /// </summary>
        internal static Guid POULibUserMgmtManagerGuid
        {
            get{
                if (UserRootKey.HasValue(POULIBUSERMGMT_MANAGERGUID, typeof(Guid)))
                {
                    return (Guid)UserRootKey[POULIBUSERMGMT_MANAGERGUID];
                }
				return Guid.Empty;
            }
        }

		private const string USEGROUPHIERARCHY = "UseGroupHierarchy";
		public static bool UseGroupHierarchy
		{
			get
			{
				if(UserRootKey.HasValue(USEGROUPHIERARCHY, typeof(bool)))
				{
					return(bool)UserRootKey[USEGROUPHIERARCHY];
				}
				return false;
			}
		}

		public bool IsGroupHierarchyUsed {get{ return UseGroupHierarchy;}}

		static IOptionKey UserRootKey
        {
			get{
				// Evaluated on every property read.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
        }
	}
}

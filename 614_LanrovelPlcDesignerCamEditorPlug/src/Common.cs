/*
 * Static helpers that the cam editor plug-in uses to work with the host object model. They resolve
 * system services and walk the object tree upward to find an object's application or device. They
 * check names and file names for validity and uniqueness, evaluate object permissions, and find
 * which track groups, cam references and tappet references point at a track. The static
 * constructor hooks object removal, so a track file, or a folder holding one, cannot be deleted
 * while something references it; that guard reuses the same reference scans. The reload helpers
 * combine those scans with FindEditor and a shared static set, so each dependent editor reloads
 * once per batch.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.UserManagement;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.EditorFacade.Logging;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SystemInstances = PELTELOR.ElreVia.Core.SystemInstances;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
    /// <summary>
    /// Every member is static, and the class has static state: the removal handler registered in
    /// the static constructor, the cached compiler version manager, the reloaded-editor set and the
    /// shared message category.
    /// </summary>
    internal static class Common
    {
        /// <summary>
        /// Longest file name IsValidFilename accepts: 128 characters pass, 129 fail.
        /// </summary>
        private const int FILENAME_SIZE = 128;
        /// <summary>
        /// Key under which HasPermission reads an object's access property from its meta object.
        /// </summary>
        private static readonly Guid GUID_OBJECTACCESSPROPERTY = new Guid("{66E0AA87-603E-4e95-B7AC-DA3C4A099B35}");
        /// <summary>
        /// Filled lazily by the CompilerVersionManager property on first read.
        /// </summary>
        private static ICompilerVersionManager _compilerVersionManager;

        /// <summary>
        /// Fixed identifiers for the undo, redo, cut, copy, paste, delete and select-all commands.
        /// </summary>
        public static readonly Guid EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        public static readonly Guid EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
        public static readonly Guid EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        public static readonly Guid EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        public static readonly Guid EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        public static readonly Guid EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        public static readonly Guid EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

        /// <summary>
        /// Points per segment, the ratio that CalculateMaxPoints and CalculateMaxSegments apply;
        /// both write it as the literal 3.
        /// </summary>
        internal const int SegmentsToPointsFactor = 3;

        /// <summary>
        /// File postfixes for cam track files and tappet track files.
        /// </summary>
        internal const string CamTrackFilePostfix = ".lcp";
        internal const string TappetTrackFilePostfix = ".lct";

        // Range values for Standard program
        internal const int MinMeasureSystemRange = -100000;
        internal const int MaxMeasureSystemRange = 100000;
        /// <summary>
        /// Reference velocity limits are fractional, so they are doubles, unlike the integer count
        /// limits.
        /// </summary>
        internal const double MinReferenceVelocityRange = 0.1;
        internal const double MaxReferenceVelocityRange = 50000.0;
        /// <summary>
        /// Segment limit range; 10000 segments times 3 points gives 30000, the points maximum
        /// below.
        /// </summary>
        internal const int MinRangeMaximumSegment = 1;
        internal const int MaxRangeMaximumSegment = 10000;
        /// <summary>
        /// At least 2 points; the maximum 30000 equals CalculateMaxPoints(MaxRangeMaximumSegment).
        /// </summary>
        internal const int MinRangeMaximumPoints = 2;
        internal const int MaxRangeMaximumPoints = 30000;
        /// <summary>
        /// A lower bound of 0 means a program with no tappets is in range.
        /// </summary>
        internal const int MinRangeMaximumTappets = 0;
        internal const int MaxRangeMaximumTappets = 10000;

        /// <summary>
        /// Format pattern for the reference objects GVL name: formatting it with "Cam" yields
        /// "CamGVL".
        /// </summary>
        internal const string RefObjectsGvlNamePattern = "{0}GVL";

        /// <summary>
        /// Runs once, before the first use of any member of Common, so the removal guard is active
        /// only after the class has been touched.
        /// </summary>
        static Common()
        {
            // Registers the deletion guard; from here on every object removal in the object
            // manager passes through the handler.
            ObjectManager.ObjectRemoving += ObjectManager_ObjectRemoving;

        }

        /// <summary>
        /// Cancels removal when the object is a track file that is still in use, or a motion folder
        /// that contains one at any depth. The motion objects folder itself and all other object
        /// types pass, because the as-casts below give null and IsUsed(null) is false.
        /// </summary>
        static void ObjectManager_ObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            // Any exception raised while reading the object or scanning references is swallowed,
            // and the removal then proceeds uncancelled.
            try
            {
                // The removed object is looked up in the primary project, not in a project taken
                // from the event arguments.
                var ImetaObject = ObjectManager.GetObjectToRead(GetPrimaryProjectHandle(), e.ObjectGuid);
                // This test comes before the IMotionFolder test, so the objects folder is never
                // scanned for used tracks.
                if (typeof(IMotionObjectsFolder).IsAssignableFrom(ImetaObject.Object.GetType())) return;
                if (typeof(IMotionFolder).IsAssignableFrom(ImetaObject.Object.GetType()))
                {
                    // The first used track file is enough to cancel; break stops scanning the
                    // rest.
                    foreach (var trackFile in FindAllTrackFiles(ImetaObject.Object as IMotionFolder))
                    {
                        if (IsUsed(trackFile))
                        {
                            e.Cancel(new Exception(Resources.CannotDeleteFolder));
                            break;
                        }
                    }
                    return;
                }
                // For a non-cam object the cast yields null, and IsUsed returns false, so control
                // falls through to the tappet check.
                if (IsUsed(ImetaObject.Object as ICamTrack))
                {
                    e.Cancel(new Exception(Resources.CannotDeleteTrackFile));
                    return;
                }
                if (IsUsed(ImetaObject.Object as ITappetTrack))
                {
                    e.Cancel(new Exception(Resources.CannotDeleteTappetTrackFile));
                    return;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Collects track files depth-first under a folder, descending only into nested motion
        /// folders and not into track files. A null folder gives an empty list.
        /// </summary>
        private static IEnumerable<ITrackFile> FindAllTrackFiles(IMotionFolder folder)
        {
            List<ITrackFile> trackFiles = new List<ITrackFile>();
            if (folder != null)
            {
                foreach (var sub in folder.MetaObject.SubObjectGuids)
                {
                    var imetaObject = ObjectManager.GetObjectToRead(folder.MetaObject.ProjectHandle, sub);
                    var type = imetaObject.Object.GetType();
                    if (typeof(ITrackFile).IsAssignableFrom(type))
                    {
                        trackFiles.Add(imetaObject.Object as ITrackFile);
                    }
                    else if (typeof(IMotionFolder).IsAssignableFrom(type))
                    {
                        var folders = FindAllTrackFiles(imetaObject.Object as IMotionFolder);
                        trackFiles.AddRange(folders);
                    }
                }
            }
            return trackFiles;
        }
        /// <summary>
        /// A track counts as used when any track group, cam reference or tappet reference in the
        /// primary project points at its guid. Each test scans every project object, so an unused
        /// track costs three full passes.
        /// </summary>
        private static bool IsUsed(ITrackFile trackFile)
        {
            if (trackFile == null)
                return false;
            return IsPartOfTrackGroup(GetPrimaryProjectHandle(), trackFile.MetaObject.ObjectGuid) || 
                IsPartOfCamRef(GetPrimaryProjectHandle(), trackFile.MetaObject.ObjectGuid) ||
                IsPartOfTappetRef(GetPrimaryProjectHandle(), trackFile.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Resolved from the instance factory on every access; unlike CompilerVersionManager it is
        /// not cached.
        /// </summary>
        internal static IObjectManager ObjectManager
        {
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>(); }
        }

        /// <summary>
        /// Null when the object manager lacks IObjectManager8. The structure always belongs to the
        /// primary project, whatever handle a caller is working with.
        /// </summary>
        internal static IProjectStructure ProjectStructure
        {
            get
            {
                IObjectManager8 manager = ObjectManager as IObjectManager8;
                return manager != null ? manager.GetProjectStructure(GetPrimaryProjectHandle()) : null;
            }
        }

        internal static ICompilerVersionManager CompilerVersionManager
        {
            // The ?? both caches and retries: if resolution returns null, the next read asks the
            // factory again.
            get { return _compilerVersionManager ?? (_compilerVersionManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICompilerVersionManager>()); }
        }

        internal static PELTELOR.ElreVia.UserManagement.IUserManagement UserManagement
        {
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<PELTELOR.ElreVia.UserManagement.IUserManagement>(); }
        }

        /// <summary>
        /// With no primary project open, reading Handle on the null project throws.
        /// </summary>
        internal static int GetPrimaryProjectHandle()
        {
            return SystemInstances.Engine.Projects.PrimaryProject.Handle;
        }

        internal static bool IsValidProjectHandle(int projectHandle)
        {
            return SystemInstances.Engine.Projects.GetProjectByHandle(projectHandle) != null;
        }

        /// <summary>
        /// Valid when the scanner built over the name exists and its identifier match reports a
        /// positive length.
        /// </summary>
        internal static bool IsValidIdentifier(string name)
        {
            IScanner ppScanner = SystemInstances.LanguageModelMgr.CreateScanner(name, true, true, true, true);
            IToken ppToken;
            return ppScanner != null && ppScanner.Match(TokenType.Identifier, true, out ppToken) > 0;
        }

        /// <summary>
        /// Rejects, in order: null, empty or whitespace-only names, any space, a dollar sign,
        /// invalid file-name characters, and names over 128 characters. Reserved device names go
        /// through the final pattern. For example "track1" passes and "my track" fails on the
        /// space.
        /// </summary>
        internal static bool IsValidFilename(string filename)
        {
            if (string.IsNullOrEmpty(filename)) return false;
            if (string.IsNullOrWhiteSpace(filename)) return false;
            if (filename.Contains(" ")) return false;
            if (filename.Contains("$")) return false;
            if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) > -1) return false;
            if (filename.Length > FILENAME_SIZE) return false;

            var r = new Regex("[" + Regex.Escape(Path.GetInvalidFileNameChars() + "]"));
            if (r.IsMatch(filename)) return false;

            // The negative lookahead rejects a name that is exactly a reserved device name,
            // optionally with an extension, or that starts with a dot; "COM1.lcp" and ".x" fail.
            // The character class rejects control characters and \ ? * : " ; | /.
            return Regex.IsMatch(filename, @"^(?!^(PRN|AUX|CLOCK\$|NUL|CON|COM\d|LPT\d|\..*)(\..+)?$)[^\x00-\x1f\\?*:\"";|/]+$", RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// With a null type, any existing object of that name anywhere in the project makes the
        /// name taken.
        /// </summary>
        internal static bool IsUniqueObjectName(int projectHandle, string objectName)
        {
            return IsUniqueObjectName(projectHandle, objectName, null);
        }

        /// <summary>
        /// Only objects whose parent application is applicationGuid can conflict. Same-named
        /// objects with no resolvable application are ignored. A null type conflicts with any
        /// match. An interface type conflicts with objects implementing it. A class type conflicts
        /// when it equals the object's type or either type derives from the other.
        /// </summary>
        internal static bool IsApplicationUniqueObjectName(int projectHandle, Guid applicationGuid, string objectName, Type type)
        {
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle, objectName))
            {
                var parentApplicationObject = FindParentApplication(projectHandle, guid);
                if (parentApplicationObject != null)
                {
                    if (parentApplicationObject.ObjectGuid == applicationGuid)
                    {
                        var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                        if (metaObject != null && metaObject.Object != null)
                        {
                            if (type == null)
                                return false;
                            if (type.IsInterface)
                            {
                                if (metaObject.Object.GetType().GetInterfaces().Any((Type i) => { return i == type; }))
                                    return false;
                            }
                            // For an interface type none of these three tests can be true, because
                            // IsSubclassOf ignores interfaces, so the interface check above
                            // decides alone.
                            if ((type.IsSubclassOf(metaObject.Object.GetType())) || (type == metaObject.Object.GetType()) || (metaObject.Object.GetType().IsSubclassOf(type)))
                                return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same rules as the application variant, but the scope is the parent device.
        /// GetParentDeviceObject finds it by walking up and passing through folder nodes of the
        /// project structure.
        /// </summary>
        internal static bool IsDeviceUniqueObjectName(int projectHandle, Guid deviceGuid, string objectName, Type type)
        {
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle, objectName))
            {
                var parentDeviceObject = GetParentDeviceObject(projectHandle, guid)?.MetaObject;
                if (parentDeviceObject != null)
                {
                    if (parentDeviceObject.ObjectGuid == deviceGuid)
                    {
                        var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                        if (metaObject != null && metaObject.Object != null)
                        {
                            if (type == null)
                                return false;
                            if (type.IsInterface)
                            {
                                if (metaObject.Object.GetType().GetInterfaces().Any((Type i) => { return i == type; }))
                                    return false;
                            }
                            if ((type.IsSubclassOf(metaObject.Object.GetType())) || (type == metaObject.Object.GetType()) || (metaObject.Object.GetType().IsSubclassOf(type)))
                                return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Project-wide variant with no application or device scoping; a true result means no
        /// same-named object conflicts under the type rules.
        /// </summary>
        internal static bool IsUniqueObjectName(int projectHandle, string objectName, Type type)
        {
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle, objectName))
            {
                var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                if (metaObject != null && metaObject.Object != null)
                {
                    if (type == null)
                        return false;
                    if (type.IsInterface)
                    {
                        if (metaObject.Object.GetType().GetInterfaces().Any((Type i) => { return i == type; }))
                            return false;
                    }
                    if ((type.IsSubclassOf(metaObject.Object.GetType())) || (type == metaObject.Object.GetType()) || (metaObject.Object.GetType().IsSubclassOf(type)))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Null when the selection does not resolve to exactly one meta object.
        /// </summary>
        internal static PELTELOR.ElreVia.Core.Objects.IObject GetSelectedObject()
        {
            return GetSelectedMetaObject()?.Object;
        }

        /// <summary>
        /// Returns null with no primary project, no selection, or a multi-selection; only a single
        /// selected node is read.
        /// </summary>
        internal static IMetaObject GetSelectedMetaObject()
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null) return null;
            ISVNode[] selectedSvNodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
            if (selectedSvNodes == null || selectedSvNodes.Length != 1) return null;
            return selectedSvNodes[0].GetObjectToRead();
        }

        internal static string FindApplicationUniqueObjectName(int projectHandle, Guid objectGuid, string baseName)
        {
            return FindApplicationUniqueObjectName(projectHandle, objectGuid, baseName, null);
        }

        /// <summary>
        /// Numbering starts at 1 even when baseName itself is free: "Cam" gives "Cam1", then "Cam2"
        /// if that is taken. Without a parent application it falls back to a project-wide search
        /// that ignores type.
        /// </summary>
        internal static string FindApplicationUniqueObjectName(int projectHandle, Guid objectGuid, string baseName, Type type)
        {
            var metaObject = FindParentApplication(projectHandle, objectGuid);
            if (metaObject == null) return FindUniqueObjectName(projectHandle, baseName);
            var suffix = 1;
            var candidateName = baseName + suffix;
            while (!IsApplicationUniqueObjectName(projectHandle, metaObject.ObjectGuid, candidateName, type))
            {
                ++suffix;
                candidateName = baseName + suffix;
                // When the counter reaches int.MaxValue, an "X" is appended to the base and
                // counting restarts, so ++suffix never overflows.
                if (suffix == int.MaxValue)
                {
                    baseName += "X";
                    suffix = 1;
                }
            }
            return candidateName;
        }

        /// <summary>
        /// Device-scoped twin of FindApplicationUniqueObjectName, with the same numbering and the
        /// same fallback when no parent device is found.
        /// </summary>
        internal static string FindDeviceUniqueObjectName(int projectHandle, Guid objectGuid, string baseName, Type type)
        {
            var metaObject = GetParentDeviceObject(projectHandle, objectGuid)?.MetaObject;
            if (metaObject == null) return FindUniqueObjectName(projectHandle, baseName);
            var suffix = 1;
            var candidateName = baseName + suffix;
            while (!IsDeviceUniqueObjectName(projectHandle, metaObject.ObjectGuid, candidateName, type))
            {
                ++suffix;
                candidateName = baseName + suffix;
                if (suffix == int.MaxValue)
                {
                    baseName += "X";
                    suffix = 1;
                }
            }
            return candidateName;
        }

        internal static string FindUniqueObjectName(int projectHandle, string baseName)
        {
            return FindUniqueObjectName(projectHandle, baseName, null);
        }

        /// <summary>
        /// Counts up from baseName1 under the project-wide type rules. If the counter reaches
        /// int.MaxValue it stops and returns the bare baseName, which is not checked for
        /// uniqueness.
        /// </summary>
        internal static string FindUniqueObjectName(int projectHandle, string baseName, Type type)
        {
            var suffix = 1;
            var candidateName = baseName + suffix;
            while (!IsUniqueObjectName(projectHandle, candidateName, type))
            {
                ++suffix;
                candidateName = baseName + suffix;
                if (suffix == int.MaxValue)
                {
                    candidateName = baseName;
                    break;
                }
            }
            return candidateName;
        }

        /// <summary>
        /// Strips the extension after the last dot and returns the bare name if it is already free.
        /// Otherwise it cuts everything from the first underscore and appends "_n". Example:
        /// "cam.lcp" with "cam" taken gives "cam_1", then "cam_2"; "my_cam" taken gives "my_1".
        /// </summary>
        internal static string GetUniqueFileName(int projectHandle, string fileName)
        {
            var suffix = 1;
            if (fileName.Contains(".")) fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
            while (!IsUniqueObjectName(projectHandle, fileName))
            {
                // Cutting at the first underscore removes the previous "_n" before the next try,
                // and also drops any underscore part of the original base.
                if (fileName.Contains("_")) fileName = fileName.Substring(0, fileName.IndexOf("_", StringComparison.OrdinalIgnoreCase));
                fileName = fileName + "_" + suffix;
                ++suffix;
            }
            return fileName;
        }

        /// <summary>
        /// Like the overload above, except that names in excludeList also count as taken.
        /// List.Contains compares them case-sensitively, and a null list throws on the first check.
        /// </summary>
        internal static string GetUniqueFileName(int projectHandle, string fileName, List<string> excludeList)
        {
            var suffix = 1;
            if (fileName.Contains(".")) fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
            while (!IsUniqueObjectName(projectHandle, fileName) || excludeList.Contains(fileName))
            {
                if (fileName.Contains("_")) fileName = fileName.Substring(0, fileName.IndexOf("_", StringComparison.OrdinalIgnoreCase));
                fileName = fileName + "_" + suffix;
                ++suffix;
            }
            return fileName;
        }

        /// <summary>
        /// Guid.Empty is granted. A missing user management, session, structure node or meta object
        /// denies. When no relevant group has the permission specified on this object, the decision
        /// is inherited from the structure parent, and a root node with nothing specified grants.
        /// Otherwise any specifying group that has it granted, or is the owner group, grants.
        /// </summary>
        internal static bool HasPermission(int projectHandle, Guid objectGuid, ObjectPermissionKind permission)
        {
            if (objectGuid == Guid.Empty) return true;
            var userManagement = UserManagement;
            if (userManagement == null) return false;
            var session = userManagement.GetSession(projectHandle);
            if (session == null) return false;
            var projectStructure = ProjectStructure;
            if (projectStructure == null) return false;
            var ipsNode = projectStructure.FindNode(objectGuid, true);
            if (ipsNode == null) return false;
            // A session with an empty user id is evaluated only as the Everyone group.
            var groups = session.LoggedOnUserId == Guid.Empty  ? GetEveryoneGroup(projectHandle) : UserManagement.GetGroupsOfUser(projectHandle, session.LoggedOnUserId);
            var metaObject = ObjectManager.GetObjectToRead(projectHandle, objectGuid);
            if (metaObject == null) return false;
            var accessProperty = metaObject.GetProperty(GUID_OBJECTACCESSPROPERTY) as IObjectAccessProperty;
            // Example: folder F grants Write to group G, and object O under F has no access
            // property; O defers to F and receives F's answer.
            if (accessProperty == null || PermissionSpecifiedInGroups(accessProperty, groups, permission).Count == 0)
                return ipsNode.ParentNode == null || HasPermission(projectHandle, ipsNode.ParentNode.ObjectGuid, permission);
            var permissionId = accessProperty.GetPermissionId(ObjectPermissionKindConverter.ToString(permission));
            var specifyingGroups = PermissionSpecifiedInGroups(accessProperty, groups, permission);
            // An owner group counts as granting even when the permission is not granted to it
            // explicitly.
            return specifyingGroups.Count == 0 || specifyingGroups.Any((group => accessProperty.IsPermissionGranted(group.Id, permissionId) || group.IsOwnerGroup));
        }

        /// <summary>
        /// A group specifies the permission when the access property records an entry for its id,
        /// and the owner group always counts as specifying.
        /// </summary>
        private static List<IGroup> PermissionSpecifiedInGroups(IObjectAccessProperty accessProperty, IEnumerable<IGroup> groups, ObjectPermissionKind permission)
        {
            var permissionId = accessProperty.GetPermissionId(ObjectPermissionKindConverter.ToString(permission));
            return groups.Where(group => accessProperty.IsPermissionSpecified(group.Id, permissionId) || group.IsOwnerGroup).ToList();
        }
        private static IGroup[] GetEveryoneGroup(int projectHandle)
        {
            // Picks the first group flagged as Everyone; the array holds whatever FirstOrDefault
            // returns.
            var everyoneGroup = UserManagement.GetGroups(projectHandle).GetAll().FirstOrDefault(group => group.IsEveryoneGroup);
            return new[] { everyoneGroup };
        }

        /// <summary>
        /// All guids must pass; it stops at the first denial, and an empty list grants.
        /// </summary>
        internal static bool HasPermission(int projectHandle, List<Guid> guids, ObjectPermissionKind permission)
        {
            foreach (var guid in guids)
            {
                if (!HasPermission(projectHandle, guid, permission))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first open editor of type T for the object, or default(T), which is null for
        /// reference types, when none is open.
        /// </summary>
        internal static T FindEditor<T>(IMetaObject metaObject) where T : IEditor
        {
            var editors = SystemInstances.Engine.EditorManager.GetEditors(metaObject);
            if (editors == null || editors.Length == 0) return default(T);
            return editors.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Each object's stub type is checked before the full object is read. A group whose
        /// TappetTrackGuids is null is skipped entirely, even for a cam track match.
        /// </summary>
        public static bool IsPartOfTrackGroup(int projectHandle, Guid objectGuid)
        {
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle))
            {
                var type = ObjectManager.GetMetaObjectStub(projectHandle, guid);
                if (typeof(ITrackGroup).IsAssignableFrom(type.ObjectType))
                {
                    var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                    var group = metaObject.Object as ITrackGroup;
                    if (group != null && group.CamTrackGuids != null && group.TappetTrackGuids != null)
                    {
                        // Only the first cam track of a group counts here. An empty CamTrackGuids
                        // list matches no cam track.
                        if ((group.CamTrackGuids.Count > 0 && group.CamTrackGuids[0] == objectGuid) || group.TappetTrackGuids.Contains(objectGuid))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same first-cam-track rule as IsPartOfTrackGroup, but it returns the guids of all
        /// matching groups, or an empty list.
        /// </summary>
        public static List<Guid> GetTrackGroupsContainingCamTrack(int projectHandle, Guid objectGuid)
        {
            var tgList = new List<Guid>();
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle))
            {
                var type = ObjectManager.GetMetaObjectStub(projectHandle, guid);
                if (typeof(ITrackGroup).IsAssignableFrom(type.ObjectType))
                {
                    var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                    var group = metaObject.Object as ITrackGroup;
                    if (group != null && group.CamTrackGuids != null && group.CamTrackGuids.Count > 0)
                    {
                        if (group.CamTrackGuids[0] == objectGuid)
                        {
                            tgList.Add(group.MetaObject.ObjectGuid);
                        }
                    }
                }
            }
            return tgList;
        }

        /// <summary>
        /// Unlike cam tracks, a tappet track matches at any position in a group's tappet list.
        /// </summary>
        public static List<Guid> GetTrackGroupsContainingTappetTrack(int projectHandle, Guid objectGuid)
        {
            var tgList = new List<Guid>();
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle))
            {
                var type = ObjectManager.GetMetaObjectStub(projectHandle, guid);
                if (typeof(ITrackGroup).IsAssignableFrom(type.ObjectType))
                {
                    var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                    var group = metaObject.Object as ITrackGroup;
                    if (group != null && group.TappetTrackGuids != null && group.TappetTrackGuids.Count > 0)
                    {
                        if (group.TappetTrackGuids.Contains(objectGuid))
                        {
                            tgList.Add(group.MetaObject.ObjectGuid);
                        }
                    }
                }
            }
            return tgList;
        }

        /// <summary>
        /// Walks parents from the object itself up to the first IMotionObjectsFolder. If none is
        /// found it returns the topmost object reached, so the result is not always such a folder.
        /// </summary>
        internal static IMetaObject GetMotionDataContainer(int ProjectHandle, Guid guid)
        {
            IMetaObject motionDataContainer = ObjectManager.GetObjectToRead(ProjectHandle, guid);
            while (!(motionDataContainer.Object is IMotionObjectsFolder) && motionDataContainer.ParentObjectGuid != Guid.Empty)
                motionDataContainer = ObjectManager.GetObjectToRead(ProjectHandle, motionDataContainer.ParentObjectGuid);
            return motionDataContainer;
        }

        /// <summary>
        /// Editors already reloaded in the current batch; shared by all reload calls and emptied
        /// only by ResetReloadedEditorsList and ReloadEditors.
        /// </summary>
        private static HashSet<IEditor> reloadedEditors = new HashSet<IEditor>();

        /// <summary>
        /// Starts a batch: after this, several ReloadEditorsOnce calls reload an editor shared by
        /// many tracks only once.
        /// </summary>
        internal static void ResetReloadedEditorsList()
        {
            reloadedEditors.Clear();
        }

        internal static void ReloadEditors(IMetaObject metaObject)
        {
            if (metaObject == null)
                return;
            ReloadEditors(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        internal static void ReloadEditorsOnce(IMetaObject metaObject)
        {
            if (metaObject == null)
                return;
            ReloadEditorsOnce(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        /// <summary>
        /// Clears the set first, so each dependent editor reloads once for this single track.
        /// </summary>
        internal static void ReloadEditors(int projectHandle, Guid objectGuid)
        {
            reloadedEditors.Clear();
            ReloadEditorsOnce(projectHandle, objectGuid);
        }

        /// <summary>
        /// Reloads editors of four dependent sets: groups using the track as first cam track,
        /// groups listing it as a tappet track, cam references and tappet references. Both cam and
        /// tappet queries run, so either track kind can be passed. Editors already in the set are
        /// skipped.
        /// </summary>
        internal static void ReloadEditorsOnce(int projectHandle, Guid objectGuid)
        {
            foreach (var guid in GetTrackGroupsContainingCamTrack(projectHandle, objectGuid))
            {
                IMetaObject imo = ObjectManager.GetObjectToRead(projectHandle, guid);
                if (imo != null)
                {
                    var editor = FindEditor<IEditor>(imo);
                    if (editor != null && !reloadedEditors.Contains(editor))
                    {
                        editor.Reload();
                        reloadedEditors.Add(editor);
                    }
                }
            }
            foreach (var guid in GetTrackGroupsContainingTappetTrack(projectHandle, objectGuid))
            {
                IMetaObject imo = ObjectManager.GetObjectToRead(projectHandle, guid);
                if (imo != null)
                {
                    var editor = FindEditor<IEditor>(imo);
                    if (editor != null && !reloadedEditors.Contains(editor))
                    {
                        editor.Reload();
                        reloadedEditors.Add(editor);
                    }
                }
            }
            foreach (var guid in GetCamRefsContainingCamTrack(projectHandle, objectGuid))
            {
                IMetaObject imo = ObjectManager.GetObjectToRead(projectHandle, guid);
                if (imo != null)
                {
                    var editor = FindEditor<IEditor>(imo);
                    if (editor != null && !reloadedEditors.Contains(editor))
                    {
                        editor.Reload();
                        reloadedEditors.Add(editor);
                    }
                }
            }
            foreach (var guid in GetTappetRefsContainingTappetTrack(projectHandle, objectGuid))
            {
                IMetaObject imo = ObjectManager.GetObjectToRead(projectHandle, guid);
                if (imo != null)
                {
                    var editor = FindEditor<IEditor>(imo);
                    if (editor != null && !reloadedEditors.Contains(editor))
                    {
                        editor.Reload();
                        reloadedEditors.Add(editor);
                    }
                }
            }
        }

        /// <summary>
        /// Online means the owning device, found through the folder-aware walk, has a connected
        /// online device; no device or no online device gives false.
        /// </summary>
        internal static bool IsOnline(int projectHandle, Guid objectGuid)
        {
            var deviceGuid = GetParentDeviceGuid(projectHandle, objectGuid);
            if (deviceGuid == Guid.Empty) return false;
            var onlineDevice = SystemInstances.OnlineMgr.GetOnlineDevice(deviceGuid);
            if (onlineDevice == null) return false;
            return onlineDevice.IsConnected;
        }

        /// <summary>
        /// Only IDeviceObject9 exposes SimulationMode; other device objects, or no parent device,
        /// report false.
        /// </summary>
        internal static bool IsSimulated(int projectHandle, Guid objectGuid)
        {
            var deviceGuid = GetParentDeviceGuid(projectHandle, objectGuid);
            if (deviceGuid != Guid.Empty)
            {
                var metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, (deviceGuid));
                if (metaObject.Object is IDeviceObject9 device)
                    return device.SimulationMode;
            }
            return false;
        }

        /// <summary>
        /// True only for device types 4096 and 4097 whose identification Id does not start with
        /// "1028 60". A null device, identification or type gives false.
        /// </summary>
        internal static bool IsLanrovelMotionDevice(IDeviceObject device)
        {
            var deviceType = device?.DeviceIdentification?.Type;
            if (deviceType == null)
                return false;
            switch (deviceType)
            {
                case 4096:
                case 4097:
                    return device.DeviceIdentification.Id.StartsWith("1028 60") ? false : true;
            }
            return false;
        }

        /// <summary>
        /// The object itself counts as its own parent. For a folder object that the project
        /// structure marks as a folder, the walk follows the structure parent instead of
        /// ParentObjectGuid. An InvalidObjectGuidException ends it with null; other exceptions
        /// propagate.
        /// </summary>
        internal static IMetaObject FindParentApplication(int projectHandle, Guid objectGuid)
        {
            var guid = objectGuid;
            try
            {
                while (guid != Guid.Empty)
                {
                    var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                    if (metaObject.Object is IApplicationObject)
                    {
                        return metaObject;
                    }
                    else if (metaObject.Object is IFolderObject)
                    {
                        var ipsNode = ProjectStructure.FindNode(guid, true);
                        if (ipsNode.IsFolder)
                        {
                            guid = ipsNode.ParentNode?.ObjectGuid ?? Guid.Empty;
                            continue;
                        }
                    }
                    guid = metaObject.ParentObjectGuid;
                }
            }
            catch (InvalidObjectGuidException)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Follows only ParentObjectGuid, without the structure-folder step of
        /// FindParentApplication. It returns an empty string when no application is reached.
        /// </summary>
        internal static string GetParentApplicationName(int projectHandle, Guid objectGuid)
        {
            var guid = objectGuid;
            while (guid != Guid.Empty)
            {
                var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                if (metaObject.Object is IApplicationObject)
                {
                    return metaObject.Name;
                }
                guid = metaObject.ParentObjectGuid;
            }
            return string.Empty;
        }

        /// <summary>
        /// Follows only ParentObjectGuid and returns the first device's name, or an empty string.
        /// </summary>
        internal static string GetParentDeviceName(int projectHandle, Guid objectGuid)
        {
            var guid = objectGuid;
            while (guid != Guid.Empty)
            {
                var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                if (metaObject.Object is IDeviceObject)
                {
                    return metaObject.Name;
                }
                guid = metaObject.ParentObjectGuid;
            }
            return string.Empty;
        }

        /// <summary>
        /// Folder-aware walk like FindParentApplication; it returns the device object itself, or
        /// null when the root is reached.
        /// </summary>
        internal static PELTELOR.ElreVia.Core.Objects.IObject GetParentDeviceObject(int projectHandle, Guid objectGuid)
        {
            var guid = objectGuid;
            while (guid != Guid.Empty)
            {
                var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                if (metaObject.Object is IDeviceObject)
                {
                    return metaObject.Object;
                }
                else if (metaObject.Object is IFolderObject)
                {
                    var ipsNode = ProjectStructure.FindNode(metaObject.ObjectGuid, true);
                    if (ipsNode.IsFolder)
                    {
                        guid = ipsNode.ParentNode?.ObjectGuid ?? Guid.Empty;
                        continue;
                    }
                }
                guid = metaObject.ParentObjectGuid;
            }
            return null;
        }

        /// <summary>
        /// Same walk as GetParentDeviceObject, but it returns the device guid, or Guid.Empty when
        /// no device is found.
        /// </summary>
        internal static Guid GetParentDeviceGuid(int projectHandle, Guid objectGuid)
        {
            var guid = objectGuid;
            while (guid != Guid.Empty)
            {
                var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                if (metaObject.Object is IDeviceObject)
                {
                    return metaObject.ObjectGuid;
                }
                else if (metaObject.Object is IFolderObject)
                {
                    var ipsNode = ProjectStructure.FindNode(metaObject.ObjectGuid, true);
                    if (ipsNode.IsFolder)
                    {
                        guid = ipsNode.ParentNode?.ObjectGuid ?? Guid.Empty;
                        continue;
                    }
                }
                guid = metaObject.ParentObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// True as soon as any tappet reference in the project points at the guid.
        /// </summary>
        internal static bool IsPartOfTappetRef(int projectHandle, Guid objectGuid)
        {
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle))
            {
                var type = ObjectManager.GetMetaObjectStub(projectHandle, guid);
                if (typeof(ITappetRef).IsAssignableFrom(type.ObjectType))
                {
                    var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                    var tappetRef = metaObject.Object as ITappetRef;
                    if (tappetRef != null && tappetRef.TappetTrackGuid == objectGuid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the guids of every tappet reference whose TappetTrackGuid equals objectGuid;
        /// the list is empty when none does.
        /// </summary>
        internal static List<Guid> GetTappetRefsContainingTappetTrack(int projectHandle, Guid objectGuid)
        {
            var tappetRefList = new List<Guid>();
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle))
            {
                var type = ObjectManager.GetMetaObjectStub(projectHandle, guid);
                if (typeof(ITappetRef).IsAssignableFrom(type.ObjectType))
                {
                    var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                    var tappetRef = metaObject.Object as ITappetRef;
                    if (tappetRef != null && tappetRef.TappetTrackGuid == objectGuid)
                    {
                        tappetRefList.Add(tappetRef.MetaObject.ObjectGuid);
                    }
                }
            }
            return tappetRefList;
        }

        /// <summary>
        /// Cam references link to a track through CurveTrackGuid.
        /// </summary>
        internal static bool IsPartOfCamRef(int projectHandle, Guid objectGuid)
        {
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle))
            {
                var type = ObjectManager.GetMetaObjectStub(projectHandle, guid);
                if (typeof(ICamRef).IsAssignableFrom(type.ObjectType))
                {
                    var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                    var camRef = metaObject.Object as ICamRef;
                    if (camRef != null && camRef.CurveTrackGuid == objectGuid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the guids of every cam reference whose CurveTrackGuid equals objectGuid.
        /// </summary>
        internal static List<Guid> GetCamRefsContainingCamTrack(int projectHandle, Guid objectGuid)
        {
            var camRefList = new List<Guid>();
            foreach (var guid in ObjectManager.GetAllObjects(projectHandle))
            {
                var type = ObjectManager.GetMetaObjectStub(projectHandle, guid);
                if (typeof(ICamRef).IsAssignableFrom(type.ObjectType))
                {
                    var metaObject = ObjectManager.GetObjectToRead(projectHandle, guid);
                    var camRef = metaObject.Object as ICamRef;
                    if (camRef != null && camRef.CurveTrackGuid == objectGuid)
                    {
                        camRefList.Add(camRef.MetaObject.ObjectGuid);
                    }
                }
            }
            return camRefList;
        }

        /// <summary>
        /// Loads the session implementation by reflection from the application path and initializes
        /// it with three configuration file names and the logger. It returns null when loading
        /// fails or the instance is not an ISession.
        /// </summary>
        internal static Lanrovel.Motion.Contracts.EditorFacade.ISession GetConfiguredSession()
        {
            // A direct cast: if the returned logger is not an NLogger, this throws
            // InvalidCastException.
            var logger = (NLogger)LogManager.GetCurrentClassLogger(typeof(NLogger));
            var session = LoadInstance(Path.Combine(CamEditorDefinitions.ApplicationPath, "Lanrovel.Motion.Implementations.Session.dll"), "Lanrovel.Motion.Implementations.Session.Session") as Lanrovel.Motion.Contracts.EditorFacade.ISession;
            if (session != null)
            {
                session.Initialize("Presenters.cfg", "ViewServices.cfg", "Managers.cfg", logger);
            }
            return session;
        }

        /// <summary>
        /// Any failure, such as a missing file, an unknown type (Activator then receives null) or
        /// no parameterless constructor, yields null instead of an exception.
        /// </summary>
        internal static object LoadInstance(string assemblyPath, string typeName)
        {
            try
            {
                var assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
                var type = assembly.GetType(typeName);
                return Activator.CreateInstance(type);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Rounds up so that every point is covered: 30000 gives 10000, and 7 gives 3 because 7/3
        /// is about 2.33.
        /// </summary>
        internal static int CalculateMaxSegments(int maxPoints)
        {
            return Convert.ToInt32(Math.Ceiling(maxPoints / 3.0f));
        }

        /// <summary>
        /// Inverse of CalculateMaxSegments: 10000 gives 30000; a round trip from 7 points gives 9.
        /// </summary>
        internal static int CalculateMaxPoints(int maxSegments)
        {
            return maxSegments * 3;
        }

        internal static void StartOnlineHelp()
        {
            // The help service is resolved by a fixed type guid with the newest-version
            // constraint; when none is returned, no help is shown.
            var onlineHelpService = ComponentManager.Singleton.InstanceFactory.CreateInstance<IOnlineHelpService2>(new Guid("{EF0330CE-5108-4f66-BA7A-100F9D4AF87D}"), new NewestVersionConstraint());
            if (onlineHelpService != null)
            {
                onlineHelpService.ShowTopic("LanrovelCamEditor.chm::/LanrovelCamEditor_600");
            }
        }

        /// <summary>
        /// One shared category, so the messages created here, GetMessageCategory and
        /// IsMessageDisplayed all refer to the same instance.
        /// </summary>
        static readonly LanrovelMotionMessageCategory MessageCategory = new LanrovelMotionMessageCategory();

        internal static IMessageCategory GetMessageCategory() { return MessageCategory; }

        internal static IMessage CreateWarningMessage(string text)
        {
            return new LanrovelMotionMessage(text, Severity.Warning);
        }
        /// <summary>
        /// This overload ties the warning to a project and object, which is what IsMessageDisplayed
        /// matches on.
        /// </summary>
        internal static IMessage CreateWarningMessage(string text, int projectHandle, Guid objectGuid)
        {
            return new LanrovelMotionMessage(text, Severity.Warning, projectHandle, objectGuid);
        }
        internal static IMessage CreateErrorMessage(string text)
        {
            return new LanrovelMotionMessage(text, Severity.Error);
        }
        internal static IMessage CreateInfoMessage(string text)
        {
            return new LanrovelMotionMessage(text, Severity.Information);
        }
        /// <summary>
        /// True when any message in this plug-in's category is tied to the given project handle and
        /// object guid.
        /// </summary>
        internal static bool IsMessageDisplayed(int projectHandle, Guid objectGuid)
        {
            foreach (var msg in SystemInstances.MessageStorage.GetMessages(MessageCategory))
            {
                if (msg.ProjectHandle == projectHandle && msg.ObjectGuid == objectGuid)
                    return true;
            }
            return false;
        }
    }
}

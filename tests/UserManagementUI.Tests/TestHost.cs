using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UserManagement;

namespace UserManagementUI.Tests
{
   /// <summary>The host engine: strings and icons from the plug-in's own resources.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine, IResourceManager
   {
      /// <summary>
      /// No frame or message service through the engine.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => this;
      /// <summary>
      /// The resource name must be the full manifest name in the type's assembly.
      /// </summary>
      public Icon GetIcon(Type type, string stResourceName) => new Icon(type.Assembly.GetManifestResourceStream(stResourceName));
      public string GetString(Type type, string stName) => GetString(type, stName, null);
      /// <summary>
      /// A new resource manager for the type on each call; a null culture means the current UI
      /// culture.
      /// </summary>
      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetString(stName, culture);
      public object GetObject(Type type, string stName) => GetObject(type, stName, null);
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetObject(stName, culture);
      public Bitmap GetBitmap(Type type, string stResourceName) => new Bitmap(type.Assembly.GetManifestResourceStream(stResourceName));
      public System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName) => new System.Windows.Forms.Cursor(type.Assembly.GetManifestResourceStream(stResourceName));
      /// <summary>
      /// Handlers are ignored, so this event is never raised.
      /// </summary>
      public event EngineStateHandler UIReady { add { } remove { } }
   }

   /// <summary>The host's message service: errors are collected for the tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Static, so errors from every test collect in one list unless a test clears it.
      /// </summary>
      public static readonly List<string> Errors = new List<string>();
      /// <summary>
      /// Only the message text is kept; key and arguments are dropped.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Errors.Add(stMessage);
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Every prompt answers with its default result, and a selection is null.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   [TypeGuid("{5C0C3C5E-6E0B-4B57-9C3A-3E2C8C1B7A11}")]
   public class TestPermissionCheckerFactory : IPermissionCheckerFactory
   {
      /// <summary>
      /// A permission checker factory named "Objects" that makes no checker.
      /// </summary>
      public string Name => "Objects";
      public IPermissionChecker Create() => null;
   }

   /// <summary>
   /// The platform's user management (a host service, not in any part): the users and groups of
   /// each project, kept in memory.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.UserManagement.IUserManagement")]
   public class TestUserManagement : IUserManagement6
   {
      /// <summary>
      /// Static and shared: every project handle gets the same users and groups.
      /// </summary>
      public static readonly TestUserList Users = new TestUserList();
      public static readonly TestGroupList Groups = new TestGroupList();

      public IUserList GetUsers(int nProjectHandle) => Users;
      public IGroupList GetGroups(int nProjectHandle) => Groups;
      public IUserAuthentication GetAuthentication(int nProjectHandle) => throw new NotSupportedException();
      public ISession GetSession(int nProjectHandle) => throw new NotSupportedException();
      /// <summary>
      /// Only direct membership counts; groups within groups are not followed.
      /// </summary>
      public IGroup[] GetGroupsOfUser(int nProjectHandle, Guid userId) => Groups.GetAll().Where(g => g.IsMember(userId)).ToArray();
      /// <summary>
      /// Every permission check passes, for any checker and permission.
      /// </summary>
      public bool CheckPermission(int nProjectHandle, IPermissionChecker permissionChecker, Guid permissionId, bool bSilent) => true;
      public bool CheckPermissionForGroup(int nProjectHandle, IPermissionChecker permissionChecker, Guid permissionId, Guid groupId) => true;
      public IPermissionCheckerFactory[] GetAllPermissionCheckerFactories() => new IPermissionCheckerFactory[0];
      public event RequestAuthorizationEventHandler RequestAuthorization { add { } remove { } }
      public void BeginTransaction() { }
      public IMetaObject TransactionalWorkspaceObject => null;
      public void EndTransaction() { }
      /// <summary>
      /// Permission state changes are never made and always report false.
      /// </summary>
      public bool SetPermissionState(IPermissionChecker permissionChecker, Guid groupId, Guid permissionId, PermissionState permissionState) => false;
      public bool SetPermissionState(IPermissionChecker permissionChecker, Guid[] groupIds, Guid[] permissionIds, PermissionState permissionState) => false;
      public bool CopyAllPermissions(IPermissionChecker2 permissionChecker, Guid fromGroupId, Guid toGroupId) => false;
      public bool SetPermissionStates(IPermissionChecker3 permissionChecker, IPermissionStateSetting[] permissionStateSettings) => false;
      public bool CheckSetPermissionState(IPermissionChecker permissionChecker, Guid groupId, Guid permissionId, PermissionState permissionState, bool silent) => false;
      public event EventHandler<BeforeSetPermissionStatesEventArgs> BeforeSetPermissionStates { add { } remove { } }
      public event EventHandler<AfterSetPermissionStatesEventArgs> AfterSetPermissionStates { add { } remove { } }
      public void Initialize() { }
      public event EventHandler<RequestAuthorizationUpstreamEventArgs> RequestNoninteractiveAuthorization { add { } remove { } }
      public event EventHandler<RequestAuthorizationUpstreamEventArgs> RequestInteractiveAuthorization { add { } remove { } }
      public void ExportUsersAndGroups(int projectHandle, Stream stream, IExportImportUsersAndGroupsCallback callback) => throw new NotSupportedException();
      public void ImportUsersAndGroups(int projectHandle, Stream stream, IExportImportUsersAndGroupsCallback callback) => throw new NotSupportedException();
      public void ExportPermissions(int projectHandle, Stream stream, IExportImportPermissionsCallback callback) => throw new NotSupportedException();
      public void ImportPermissions(int projectHandle, Stream stream, IExportImportPermissionsCallback callback) => throw new NotSupportedException();
   }

   public class TestUser : IUser
   {
      /// <summary>
      /// Each user gets a new id when created.
      /// </summary>
      public Guid Id { get; } = Guid.NewGuid();
      public string Name { get; set; }
      public string FullName { get; set; }
      public string Description { get; set; }
      public bool Active { get; set; }
   }

   public class TestUserList : IUserList
   {
      private readonly List<TestUser> _users = new List<TestUser>();
      /// <summary>
      /// A name already present throws UserAlreadyExistingException; names are compared with ==, so
      /// case counts.
      /// </summary>
      public IUser Create(string stName)
      {
         if (this[stName] != null)
            throw new UserAlreadyExistingException(stName);
         var user = new TestUser { Name = stName };
         _users.Add(user);
         return user;
      }
      /// <summary>
      /// Null when no user has that id or name.
      /// </summary>
      public IUser this[Guid id] => _users.FirstOrDefault(u => u.Id == id);
      public IUser this[string stName] => _users.FirstOrDefault(u => u.Name == stName);
      /// <summary>
      /// Removing an unknown id does nothing.
      /// </summary>
      public void Remove(Guid id) => _users.RemoveAll(u => u.Id == id);
      /// <summary>
      /// First throws InvalidOperationException for an unknown id; the new name is not checked for
      /// duplicates.
      /// </summary>
      public void Rename(Guid id, string stNewName) => _users.First(u => u.Id == id).Name = stNewName;
      public IUser[] GetAll() => _users.ToArray();
      public IEnumerator GetEnumerator() => _users.GetEnumerator();
      public event UserEventHandler Added { add { } remove { } }
      public event UserEventHandler Removed { add { } remove { } }
      public event UserEventHandler Changed { add { } remove { } }
   }

   public class TestGroup : IGroup
   {
      /// <summary>
      /// A set, so adding a member twice keeps one entry.
      /// </summary>
      private readonly HashSet<Guid> _members = new HashSet<Guid>();
      public Guid Id { get; } = Guid.NewGuid();
      public string Name { get; set; }
      public string Description { get; set; }
      public void AddMember(Guid userOrGroupId) => _members.Add(userOrGroupId);
      public void RemoveMember(Guid userOrGroupId) => _members.Remove(userOrGroupId);
      public bool IsMember(Guid userOrGroupId) => _members.Contains(userOrGroupId);
      /// <summary>
      /// Ignores bRecurse and returns the users from the static list that are direct members.
      /// </summary>
      public IUser[] GetAllUserMembers(bool bRecurse) => TestUserManagement.Users.GetAll().Where(u => IsMember(u.Id)).ToArray();
      public IGroup[] GetAllGroupMembers() => new IGroup[0];
      public bool IsEveryoneGroup { get; set; }
      public bool IsOwnerGroup { get; set; }
   }

   public class TestGroupList : IGroupList
   {
      private readonly List<TestGroup> _groups = new List<TestGroup>();
      public IGroup Create(string stName)
      {
         // No duplicate check; only the exact name "Everyone" marks the everyone group.
         var group = new TestGroup { Name = stName, IsEveryoneGroup = stName == "Everyone" };
         _groups.Add(group);
         return group;
      }
      public IGroup this[Guid id] => _groups.FirstOrDefault(g => g.Id == id);
      public IGroup this[string stName] => _groups.FirstOrDefault(g => g.Name == stName);
      /// <summary>
      /// Removing an unknown id does nothing.
      /// </summary>
      public void Remove(Guid id) => _groups.RemoveAll(g => g.Id == id);
      /// <summary>
      /// First throws InvalidOperationException for an unknown id.
      /// </summary>
      public void Rename(Guid id, string stNewName) => _groups.First(g => g.Id == id).Name = stNewName;
      public IGroup[] GetAll() => _groups.ToArray();
      public IEnumerator GetEnumerator() => _groups.GetEnumerator();
      public event GroupEventHandler Added { add { } remove { } }
      public event GroupEventHandler Removed { add { } remove { } }
      public event GroupEventHandler Changed { add { } remove { } }
   }
}

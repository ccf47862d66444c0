/*
 * Declares the public contracts of a user-management subsystem: login sessions, users and groups
 * per project, password hashing and checking, permission checks and permission state changes, and
 * the delegates for its events. Each numbered interface extends the one before it, lists every
 * ancestor again, and adds a few members without changing the older ones. Almost every lookup
 * takes an int project handle, so users, groups, sessions and permission hierarchies are requested
 * for one project at a time. Change-related events come in pairs: a cancel-style event before the
 * change and a plain event after it.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.UserManagement
{
	[ReleasedInterface]
	public interface ISession
	{
		System.Guid LoggedOnUserId { get; }
		System.DateTime LoginTime { get; }
		/// <summary>
		/// Returns void, so a failed login cannot be reported through a return value.
		/// </summary>
		void Login(string stUserName, string stPassword);
		void Logout();
		/// <summary>
		/// Each limit has its own enable switch, so a trial count or inactivity span can be stored
		/// while the limit itself is switched off.
		/// </summary>
		bool EnableMaxAuthenticationTrials { get; set; }
		int MaxAuthenticationTrials { get; set; }
		bool EnableMaxTimeOfInactivity { get; set; }
		System.TimeSpan MaxTimeOfInactivity { get; set; }
		/// <summary>
		/// This is read-only, unlike MaxTimeOfInactivity, so callers can compare it with the limit
		/// but cannot reset it through this interface.
		/// </summary>
		System.TimeSpan CurrentTimeOfInactivity { get; }
		event UserEventHandler LoggedIn;
		event UserEventHandler LoggedOut;
	}
	[ReleasedInterface]
	public interface ISession2 : ISession
	{
		string LoggedOnPassword { get; }
	}
	[ReleasedInterface]
	public interface ISession3 : ISession2, ISession
	{
		/// <summary>
		/// Returns a bool and takes a permission id, so an interactive login is tied to checking
		/// one permission through the given checker.
		/// </summary>
		bool LoginInteractively(IPermissionChecker permissionChecker, System.Guid permissionId);
	}
	[ReleasedInterface]
	public interface ISession4 : ISession3, ISession2, ISession
	{
		void Promote(string stUserName);
		void Demote();
		/// <summary>
		/// A second id beside LoggedOnUserId, so after Promote the two ids can differ.
		/// </summary>
		System.Guid NonPromotedLoggedOnUserId { get; }
	}
	[ReleasedInterface]
	public interface ISession5 : ISession4, ISession3, ISession2, ISession
	{
		/// <summary>
		/// Uses the cancel delegate and is declared beside SettingsChanged, following the before
		/// and after pattern used for user changes.
		/// </summary>
		event SettingsCancelEventHandler SettingsChanging;
		event SettingsEventHandler SettingsChanged;
	}
	[ReleasedInterface]
	public interface ISession6 : ISession5, ISession4, ISession3, ISession2, ISession
	{
		bool EnableNewHashFormat { get; set; }
	}
}
namespace PELTELOR.ElreVia.UserManagement
{
	[ReleasedInterface]
	public interface IProvidesHierarchicalPermissionInformation
	{
		/// <summary>
		/// Both lookups are scoped by a project handle as well as the permission id.
		/// </summary>
		IPermission GetParentPermissionId(int projectHandle, System.Guid permissionId);
		System.Collections.Generic.IEnumerable<IPermission> GetChildPermissionIds(int projectHandle, System.Guid permissionId);
	}
}
namespace PELTELOR.ElreVia.UserManagement
{
	/// <summary>
	/// Grant, Deny and Unspecified share the values 0, 1 and 2 with the first three members. A
	/// switch therefore cannot list Granted and Grant as separate cases, and Enum.Parse returns the
	/// same value for either name.
	/// </summary>
	public enum PermissionState
	{
		[ReleasedEnumMember]
		Granted = 0,
		[ReleasedEnumMember]
		Denied = 1,
		[ReleasedEnumMember]
		Default = 2,
		// The names the project compare (632) gives these states.
		[ReleasedEnumMember]
		Grant = Granted,
		[ReleasedEnumMember]
		Deny = Denied,
		[ReleasedEnumMember]
		Unspecified = Default,
	}
	[ReleasedInterface]
	public interface IUserManagement
	{
		IUserList GetUsers(int nProjectHandle);
		IUserAuthentication GetAuthentication(int nProjectHandle);
		IGroupList GetGroups(int nProjectHandle);
		ISession GetSession(int nProjectHandle);
		IGroup[] GetGroupsOfUser(int nProjectHandle, System.Guid userId);
		/// <summary>
		/// bSilent is passed with the checker. The later overloads add an alreadyReported out flag
		/// and a configuration object.
		/// </summary>
		bool CheckPermission(int nProjectHandle, IPermissionChecker permissionChecker, System.Guid permissionId, bool bSilent);
		bool CheckPermissionForGroup(int nProjectHandle, IPermissionChecker permissionChecker, System.Guid permissionId, System.Guid groupId);
		IPermissionCheckerFactory[] GetAllPermissionCheckerFactories();
		event RequestAuthorizationEventHandler RequestAuthorization;
	}
	[ReleasedInterface]
	public interface IUserManagement2 : IUserManagement
	{
		/// <summary>
		/// BeginTransaction returns no handle, so the open transaction is state held by the
		/// implementer until EndTransaction is called.
		/// </summary>
		void BeginTransaction();
		IMetaObject TransactionalWorkspaceObject { get; }
		void EndTransaction();
	}
	[ReleasedInterface]
	public interface IUserManagement3 : IUserManagement2, IUserManagement
	{
		bool SetPermissionState(IPermissionChecker permissionChecker, System.Guid groupId, System.Guid permissionId, PermissionState permissionState);
		/// <summary>
		/// A single PermissionState is applied to all of the given group and permission ids.
		/// </summary>
		bool SetPermissionState(IPermissionChecker permissionChecker, System.Guid[] groupIds, System.Guid[] permissionIds, PermissionState permissionState);
		/// <summary>
		/// CopyAllPermissions requires IPermissionChecker2 and SetPermissionStates requires
		/// IPermissionChecker3, so these members need newer checker versions.
		/// </summary>
		bool CopyAllPermissions(IPermissionChecker2 permissionChecker, System.Guid fromGroupId, System.Guid toGroupId);
		bool SetPermissionStates(IPermissionChecker3 permissionChecker, IPermissionStateSetting[] permissionStateSettings);
		bool CheckSetPermissionState(IPermissionChecker permissionChecker, System.Guid groupId, System.Guid permissionId, PermissionState permissionState, bool silent);
		/// <summary>
		/// These events use the generic EventHandler&lt;T&gt;, unlike the custom delegates used by
		/// the older members.
		/// </summary>
		event System.EventHandler<BeforeSetPermissionStatesEventArgs> BeforeSetPermissionStates;
		event System.EventHandler<AfterSetPermissionStatesEventArgs> AfterSetPermissionStates;
	}
	[ReleasedInterface]
	public interface IUserManagement4 : IUserManagement3, IUserManagement2, IUserManagement
	{
		void Initialize();
	}
	[ReleasedInterface]
	public interface IUserManagement5 : IUserManagement4, IUserManagement3, IUserManagement2, IUserManagement
	{
		event System.EventHandler<RequestAuthorizationUpstreamEventArgs> RequestNoninteractiveAuthorization;
		event System.EventHandler<RequestAuthorizationUpstreamEventArgs> RequestInteractiveAuthorization;
	}
	[ReleasedInterface]
	public interface IUserManagement6 : IUserManagement5, IUserManagement4, IUserManagement3, IUserManagement2, IUserManagement
	{
		/// <summary>
		/// Users and groups are exported and imported separately from permissions, each through a
		/// stream and its own callback type.
		/// </summary>
		void ExportUsersAndGroups(int projectHandle, System.IO.Stream stream, IExportImportUsersAndGroupsCallback callback);
		void ImportUsersAndGroups(int projectHandle, System.IO.Stream stream, IExportImportUsersAndGroupsCallback callback);
		void ExportPermissions(int projectHandle, System.IO.Stream stream, IExportImportPermissionsCallback callback);
		void ImportPermissions(int projectHandle, System.IO.Stream stream, IExportImportPermissionsCallback callback);
	}
	[ReleasedInterface]
	public interface IUserManagement7 : IUserManagement6, IUserManagement5, IUserManagement4, IUserManagement3, IUserManagement2, IUserManagement
	{
		bool CheckPermission(int nProjectHandle, IPermissionChecker permissionChecker, System.Guid permissionId, bool bSilent, out bool alreadyReported);
	}
	[ReleasedInterface]
	public interface IUserManagement8 : IUserManagement7, IUserManagement6, IUserManagement5, IUserManagement4, IUserManagement3, IUserManagement2, IUserManagement
	{
		CheckPermissionResult CheckPermission(CheckPermissionConfiguration config);
	}
}
namespace PELTELOR.ElreVia.UserManagement
{
	/// <summary>
	/// Unknown is -1, so default(PasswordHashType) is Original (0), not Unknown.
	/// </summary>
	public enum PasswordHashType
	{
		[ReleasedEnumMember]
		Unknown = -1,
		[ReleasedEnumMember]
		Original = 0,
		[ReleasedEnumMember]
		SHA256 = 1,
	}
	[ReleasedInterface]
	public interface IUser
	{
		System.Guid Id { get; }
		string Name { get; }
		string FullName { get; set; }
		string Description { get; set; }
		bool Active { get; set; }
	}
	[ReleasedInterface]
	public interface IUser2 : IUser
	{
		/// <summary>
		/// Sets the three settable IUser properties in one call. Id and Name are not included, and
		/// a name is changed through IUserList.Rename.
		/// </summary>
		void BulkChangeProperties(string FullName, string Description, bool Active);
	}
	[ReleasedInterface]
	public interface IUserAuthentication
	{
		string GetPasswordHash(System.Guid userId);
		bool CheckPassword(System.Guid userId, string stPassword);
		void SetPassword(System.Guid userId, string stPassword);
		event UserEventHandler Changed;
	}
	[ReleasedInterface]
	public interface IUserAuthentication2 : IUserAuthentication
	{
		event UserCancelEventHandler Changing;
	}
	[ReleasedInterface]
	public interface IUserAuthentication3 : IUserAuthentication2, IUserAuthentication
	{
		/// <summary>
		/// Takes the same string form that GetPasswordHash returns, so a hash can be copied from
		/// one user to another without the password.
		/// </summary>
		void SetPasswordHash(System.Guid userId, string passwordHash);
	}
	[ReleasedInterface]
	public interface IUserAuthentication4 : IUserAuthentication3, IUserAuthentication2, IUserAuthentication
	{
		/// <summary>
		/// The oldHashType reported here has the same type as the second parameter of
		/// CreateReplacementHashIfNecessary, so a check can be followed by a call that asks for a
		/// newer hash of the same password.
		/// </summary>
		bool CheckPassword(System.Guid userId, string stPassword, out PasswordHashType oldHashType);
		string CreateReplacementHashIfNecessary(string stPassword, PasswordHashType oldHashType);
	}
	[ReleasedInterface]
	public interface IUserList : IEnumerable
	{
		IUser Create(string stName);
		IUser this[System.Guid id] { get; }
		IUser this[string stName] { get; }
		void Remove(System.Guid id);
		void Rename(System.Guid id, string stNewName);
		IUser[] GetAll();
		event UserEventHandler Added;
		event UserEventHandler Removed;
		event UserEventHandler Changed;
	}
	[ReleasedInterface]
	public interface IUserList2 : IUserList, IEnumerable
	{
		/// <summary>
		/// Each cancel-style event here matches an Added, Removed or Changed event on IUserList.
		/// </summary>
		event UserCancelEventHandler Adding;
		event UserCancelEventHandler Removing;
		event UserCancelEventHandler Changing;
	}
	[ReleasedInterface]
	public interface IUsersAndGroupsObject : IObject, IGenericObject, IArchivable, ICloneable, System.IComparable
	{
		void Load();
		void Save();
	}
	/// <summary>
	/// Each delegate takes a sender and an event-args object, and each cancel variant is paired
	/// with a plain variant.
	/// </summary>
	[ReleasedDelegate]
	public delegate void UserEventHandler(object sender, UserEventArgs e);
	[ReleasedDelegate]
	public delegate void UserCancelEventHandler(object sender, UserCancelEventArgs e);
	[ReleasedDelegate]
	public delegate void RequestAuthorizationEventHandler(object sender, RequestAuthorizationEventArgs e);
	[ReleasedDelegate]
	public delegate void SettingsEventHandler(object sender, SettingsEventArgs e);
	[ReleasedDelegate]
	public delegate void SettingsCancelEventHandler(object sender, SettingsCancelEventArgs e);
}

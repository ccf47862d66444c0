/*
 * Event argument types for user, group, settings and permission-checker events, each keeping its
 * constructor values in private fields behind read-only properties. User and group arguments come
 * in pairs: a plain EventArgs variant and a CancelEventArgs variant, each built from either the
 * object or only its Guid. The "2" variants and SettingsCancelEventArgs add a project handle and
 * an Exception that CancelAction or Cancel records, keeping only the first exception passed.
 * Permission-checker arguments carry the checker together with a permission id and project handle,
 * or with an array of state settings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   #region User

   [ReleasedClass]
   public class UserEventArgs : EventArgs
   {
      /// <summary>
      /// Stays null when the Guid constructor is used, so handlers must not assume User is set.
      /// </summary>
      private IUser _user;
      private Guid _userId;

      public UserEventArgs(IUser user)
      {
         _user = user;
         // A null user gives Guid.Empty as UserId instead of throwing.
         _userId = (_user != null) ? _user.Id : Guid.Empty;
      }

      public UserEventArgs(Guid userId)
      {
         // Only the id is stored; User stays null.
         _userId = userId;
      }

      public IUser User
      {
         get
         {
            return _user;
         }
      }

      public Guid UserId
      {
         get
         {
            return _userId;
         }
      }
   }

   /// <summary>
   /// Same data as UserEventArgs, plus the settable Cancel flag inherited from CancelEventArgs.
   /// </summary>
   [ReleasedClass]
   public class UserCancelEventArgs : CancelEventArgs
   {
      private IUser _user;
      private Guid _userId;

      public UserCancelEventArgs(IUser user)
      {
         _user = user;
         _userId = (_user != null) ? _user.Id : Guid.Empty;
      }

      public UserCancelEventArgs(Guid userId)
      {
         _userId = userId;
      }

      public IUser User
      {
         get
         {
            return _user;
         }
      }

      public Guid UserId
      {
         get
         {
            return _userId;
         }
      }
   }

   /// <summary>
   /// Adds a project handle and a recorded cancel reason to UserCancelEventArgs.
   /// </summary>
   [ReleasedClass]
   public class UserCancelEventArgs2 : UserCancelEventArgs
   {
      private int _nProjectHandle;
      /// <summary>
      /// Null until CancelAction runs; after that it holds the first exception passed.
      /// </summary>
      private Exception _ex;

      public UserCancelEventArgs2 (int nProjectHandle, IUser user)
         : base(user)
      {
         _nProjectHandle = nProjectHandle;
      }

      public UserCancelEventArgs2(int nProjectHandle, Guid userId)
         : base (userId)
      {
         _nProjectHandle = nProjectHandle;
      }

      public int ProjectHandle
      {
         get
         {
            return _nProjectHandle;
         }
      }

      public Exception Exception
      {
         get
         {
            return _ex;
         }
      }

      /// <summary>
      /// Sets Cancel and keeps the first exception. For example, calls with A and then B leave
      /// Cancel true and Exception set to A. A null argument throws before Cancel is changed.
      /// </summary>
      public void CancelAction(Exception ex)
      {
         if (ex == null)
         {
            throw new ArgumentNullException("ex");
         }

         this.Cancel = true;
         if (_ex == null)   // The first call defines the exception
         {
            _ex = ex;
         }
      }
   }

   #endregion User

   #region User Group

   [ReleasedClass]
   public class GroupEventArgs : EventArgs
   {
      private IGroup _group;
      private Guid _groupId;

      /// <summary>
      /// A null group gives Guid.Empty as GroupId; the Guid constructor leaves Group null.
      /// </summary>
      public GroupEventArgs(IGroup group)
      {
         _group = group;
         _groupId = (_group != null) ? _group.Id : Guid.Empty;
      }

      public GroupEventArgs(Guid groupId)
      {
         _groupId = groupId;
      }

      public IGroup Group
      {
         get
         {
            return _group;
         }
      }

      public Guid GroupId
      {
         get
         {
            return _groupId;
         }
      }
   }

   [ReleasedClass]
   public class GroupCancelEventArgs : CancelEventArgs
   {
      private IGroup _group;
      private Guid _groupId;

      public GroupCancelEventArgs(IGroup group)
      {
         _group = group;
         _groupId = (_group != null) ? _group.Id : Guid.Empty;
      }

      public GroupCancelEventArgs(Guid groupId)
      {
         _groupId = groupId;
      }

      public IGroup Group
      {
         get
         {
            return _group;
         }
      }

      public Guid GroupId
      {
         get
         {
            return _groupId;
         }
      }
   }

   /// <summary>
   /// Group counterpart of UserCancelEventArgs2, with the same first-exception rule.
   /// </summary>
   [ReleasedClass]
   public class GroupCancelEventArgs2 : GroupCancelEventArgs
   {
      private int _nProjectHandle;
      private Exception _ex;

      public GroupCancelEventArgs2(int nProjectHandle, IGroup group)
         : base(group)
      {
         _nProjectHandle = nProjectHandle;
      }

      public GroupCancelEventArgs2(int nProjectHandle, Guid groupId)
         : base(groupId)
      {
         _nProjectHandle = nProjectHandle;
      }

      public int ProjectHandle
      {
         get
         {
            return _nProjectHandle;
         }
      }

      public Exception Exception
      {
         get
         {
            return _ex;
         }
      }

      /// <summary>
      /// Throws on null; otherwise sets Cancel and stores ex only if no exception was recorded yet.
      /// </summary>
      public void CancelAction(Exception ex)
      {
         if (ex == null)
         {
            throw new ArgumentNullException("ex");
         }

         this.Cancel = true;
         if (_ex == null)   // The first call defines the exception
         {
            _ex = ex;
         }
      }
   }

   #endregion User Group

   #region Settings

   [ReleasedClass]
   public class SettingsEventArgs : EventArgs
   {
      public SettingsEventArgs()
      {
      }
   }

   /// <summary>
   /// Derives from EventArgs, not CancelEventArgs, so it has no Cancel flag. The only trace a
   /// Cancel call leaves is that Exception becomes non-null.
   /// </summary>
   [ReleasedClass]
   public class SettingsCancelEventArgs : EventArgs
   {
      private int _nProjectHandle;
      private Exception _ex;

      public SettingsCancelEventArgs(int nProjectHandle)
      {
         _nProjectHandle = nProjectHandle;
      }

      public int ProjectHandle
      {
         get
         {
            return _nProjectHandle;
         }
      }

      public Exception Exception
      {
         get
         {
            return _ex;
         }
      }

      /// <summary>
      /// Throws on null; otherwise stores ex only when no earlier exception is recorded, so later
      /// calls have no effect.
      /// </summary>
      public void Cancel(Exception ex)
      {
         if (ex == null)
         {
            throw new ArgumentNullException("ex");
         }

         if (_ex == null)   // The first call defines the exception
         {
            _ex = ex;
         }
      }
   }

   #endregion Settings

   #region PermissionChecker

   /// <summary>
   /// Names the checker, the permission id and the project handle of a request; Cancel is inherited
   /// from CancelEventArgs.
   /// </summary>
   [ReleasedClass]
   public class RequestAuthorizationEventArgs : CancelEventArgs
   {
      private IPermissionChecker _permissionChecker;
      private Guid _permissionId;
      private int _nProjectHandle;

      public RequestAuthorizationEventArgs(IPermissionChecker permissionChecker, Guid permissionId, int nProjectHandle)
      {
         _permissionChecker = permissionChecker;
         _permissionId = permissionId;
         _nProjectHandle = nProjectHandle;
      }

      public IPermissionChecker PermissionChecker
      {
         get
         {
            return _permissionChecker;
         }
      }

      public Guid PermissionId
      {
         get
         {
            return _permissionId;
         }
      }

      public int ProjectHandle
      {
         get
         {
            return _nProjectHandle;
         }
      }
   }

   /// <summary>
   /// Same data plus Handled, a settable flag that starts false.
   /// </summary>
   [ReleasedClass]
   public class RequestAuthorizationUpstreamEventArgs : RequestAuthorizationEventArgs
   {
      public RequestAuthorizationUpstreamEventArgs(IPermissionChecker permissionChecker, Guid permissionId, int nProjectHandle)
         : base(permissionChecker, permissionId, nProjectHandle)
      {
      }

      /// <summary>
      /// Independent of Cancel; both flags can be set separately.
      /// </summary>
      public bool Handled { get; set; }
   }

   /// <summary>
   /// Holds the settings array and silent flag, with Cancel inherited from CancelEventArgs.
   /// </summary>
   [ReleasedClass]
   public class BeforeSetPermissionStatesEventArgs : CancelEventArgs
   {
      private IPermissionChecker _permissionChecker;
      private IPermissionStateSetting[] _permissionStateSettings;
      private bool _silent;

      public BeforeSetPermissionStatesEventArgs(IPermissionChecker permissionChecker, IPermissionStateSetting[] permissionStateSettings, bool silent)
      {
         _permissionChecker = permissionChecker;
         // The array reference is stored as given, so element changes made by the caller or a
         // handler show through PermissionStateSettings.
         _permissionStateSettings = permissionStateSettings;
         _silent = silent;
      }

      public IPermissionChecker PermissionChecker
      {
         get
         {
            return _permissionChecker;
         }
      }

      public IPermissionStateSetting[] PermissionStateSettings
      {
         get
         {
            return _permissionStateSettings;
         }
      }

      public bool Silent
      {
         get
         {
            return _silent;
         }
      }
   }

   /// <summary>
   /// Same checker and settings as the Before variant, but without Cancel or Silent.
   /// </summary>
   [ReleasedClass]
   public class AfterSetPermissionStatesEventArgs : EventArgs
   {
      private IPermissionChecker _permissionChecker;
      private IPermissionStateSetting[] _permissionStateSettings;

      public AfterSetPermissionStatesEventArgs(IPermissionChecker permissionChecker, IPermissionStateSetting[] permissionStateSettings)
      {
         _permissionChecker = permissionChecker;
         _permissionStateSettings = permissionStateSettings;
      }

      public IPermissionChecker PermissionChecker
      {
         get
         {
            return _permissionChecker;
         }
      }

      public IPermissionStateSetting[] PermissionStateSettings
      {
         get
         {
            return _permissionStateSettings;
         }
      }
   }

   #endregion PermissionChecker
}

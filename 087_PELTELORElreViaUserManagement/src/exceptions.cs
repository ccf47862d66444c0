/*
 * Exception types for user management, all derived from ApplicationException. Each builds its
 * message from a Strings resource and keeps the offending name, id, group, user or permission in
 * read-only properties. Where an exception has both a name and an id constructor, the name one
 * formats the name into the message and the id one uses fixed text, and the field that is not
 * supplied keeps its default of null or Guid.Empty. Group-rule exceptions, GroupCycleException and
 * InvalidPasswordException read Name from their arguments while building the message.
 * PermissionNotGrantedException instead overrides Message and formats it on every read.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Exception that is thrown if an user is already existing
   /// </summary>
   [ReleasedClass]
   public class UserAlreadyExistingException : ApplicationException
   {
      /// <summary>
      /// Null when the exception is built from an id; _id is Guid.Empty when it is built from a
      /// name.
      /// </summary>
      private string _stName;
      private Guid _id;

      public UserAlreadyExistingException(string stName)
         : base(String.Format(Strings.UserAlreadyExistingException1, stName))
      {
         _stName = stName;
      }

      /// <summary>
      /// The id is not part of the message; callers read it from Id.
      /// </summary>
      public UserAlreadyExistingException(Guid id)
         : base(Strings.UserAlreadyExistingException2)
      {
         _id = id;
      }

      public string Name
      {
         get
         {
            return _stName;
         }
      }

      public Guid Id
      {
         get
         {
            return _id;
         }
      }
   }

   /// <summary>
   /// Exception that is thrown if the combination of user and corresponding password is wrong
   /// </summary>
   [ReleasedClass]
   public class UserOrPasswordIsWrongException : ApplicationException
   {
      /// <summary>
      /// The message is fixed and carries no user data.
      /// </summary>
      public UserOrPasswordIsWrongException()
         : base(Strings.UsernameOrPasswordIsWrong)
      {
      }
   }

   /// <summary>
   /// Exception that is thrown if an user does not exist
   /// </summary>
   [ReleasedClass]
   public class UserNotExistingException : ApplicationException
   {
      /// <summary>
      /// Same name-or-id pattern as UserAlreadyExistingException: only the field given to the
      /// constructor is set.
      /// </summary>
      private string _stName;
      private Guid _id;

      public UserNotExistingException(string stName)
         : base(String.Format(Strings.UserNotExistingException1, stName))
      {
         _stName = stName;
      }

      public UserNotExistingException(Guid id)
         : base(Strings.UserNotExistingException2)
      {
         _id = id;
      }

      public string Name
      {
         get
         {
            return _stName;
         }
      }

      public Guid Id
      {
         get
         {
            return _id;
         }
      }
   }

   /// <summary>
   /// Exception that is thrown if an user is not active
   /// </summary>
   [ReleasedClass]
   public class UserNotActiveException : ApplicationException
   {
      /// <summary>
      /// Same name-or-id pattern; the unused field stays null or Guid.Empty.
      /// </summary>
      private string _stName;
      private Guid _id;

      public UserNotActiveException(string stName)
         : base(String.Format(Strings.UserNotActiveException1, stName))
      {
         _stName = stName;
      }

      public UserNotActiveException(Guid id)
         : base(Strings.UserNotActiveException2)
      {
         _id = id;
      }

      public string Name
      {
         get
         {
            return _stName;
         }
      }

      public Guid Id
      {
         get
         {
            return _id;
         }
      }
   }

   /// <summary>
   /// Exception that is thrown if an user is already member of a group
   /// </summary>
   [ReleasedClass]
   public class UserIsAlreadyMemberOfGroupException : ApplicationException
   {
      private Guid _userId;
      private Guid _groupId;

      /// <summary>
      /// Both ids go only to properties; the message is fixed and does not include them.
      /// </summary>
      public UserIsAlreadyMemberOfGroupException(Guid userId, Guid groupId)
         : base(Strings.UserIsAlreadyMemberOfGroupException)
      {
         _userId = userId;
         _groupId = groupId;
      }

      public Guid UserId
      {
         get
         {
            return _userId;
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
   /// Exception that is thrown if a group is already existing
   /// </summary>
   [ReleasedClass]
   public class GroupAlreadyExistingException : ApplicationException
   {
      /// <summary>
      /// Name is null when built from an id; Id is Guid.Empty when built from a name.
      /// </summary>
      private string _stName;
      private Guid _id;

      public GroupAlreadyExistingException(string stName)
         : base(String.Format(Strings.GroupAlreadyExistingException1, stName))
      {
         _stName = stName;
      }

      public GroupAlreadyExistingException(Guid id)
         : base(Strings.GroupAlreadyExistingException2)
      {
         _id = id;
      }

      public string Name
      {
         get
         {
            return _stName;
         }
      }

      public Guid Id
      {
         get
         {
            return _id;
         }
      }
   }

   /// <summary>
   /// Exception that is thrown if a group is not existing
   /// </summary>
   [ReleasedClass]
   public class GroupNotExistingException : ApplicationException
   {
      private Guid _id;

      /// <summary>
      /// Only an id constructor exists, so the message cannot name the group.
      /// </summary>
      public GroupNotExistingException(Guid id)
         : base(Strings.GroupNotExistingException)
      {
         _id = id;
      }

      public Guid Id
      {
         get
         {
            return _id;
         }
      }
   }

   [ReleasedClass]
   public class CannotRemoveEveryoneGroupException : ApplicationException
   {
      private IGroup _group;

      /// <summary>
      /// group must not be null, because its Name is read while the base constructor argument is
      /// built, before the field is assigned.
      /// </summary>
      public CannotRemoveEveryoneGroupException(IGroup group)
         : base(string.Format(Strings.CannotRemoveEveryoneGroupException, group.Name))
      {
         _group = group;
      }

      public IGroup Group
      {
         get { return _group; }
      }
   }

   [ReleasedClass]
   public class CannotRemoveOwnerGroupException : ApplicationException
   {
      private IGroup _group;

      /// <summary>
      /// Same pattern: the group's Name is formatted into the message, so a null group fails during
      /// construction.
      /// </summary>
      public CannotRemoveOwnerGroupException(IGroup group)
         : base(string.Format(Strings.CannotRemoveOwnerGroupException, group.Name))
      {
         _group = group;
      }

      public IGroup Group
      {
         get { return _group; }
      }
   }

   [ReleasedClass]
   public class CannotRemoveMemberFromEveryoneGroupException : ApplicationException
   {
      private IGroup _group;

      /// <summary>
      /// Same pattern as above; the group is kept in Group for handlers.
      /// </summary>
      public CannotRemoveMemberFromEveryoneGroupException(IGroup group)
         : base(string.Format(Strings.CannotRemoveMemberFromEveryoneGroupException, group.Name))
      {
         _group = group;
      }

      public IGroup Group
      {
         get { return _group; }
      }
   }

   [ReleasedClass]
   public class CannotRemoveLastMemberFromOwnerGroupException : ApplicationException
   {
      private IGroup _group;

      /// <summary>
      /// Same pattern; the message names the group from which the last member would be removed.
      /// </summary>
      public CannotRemoveLastMemberFromOwnerGroupException(IGroup group)
         : base(string.Format(Strings.CannotRemoveLastMemberFromOwnerGroupException, group.Name))
      {
         _group = group;
      }

      public IGroup Group
      {
         get { return _group; }
      }
   }

   [ReleasedClass]
   public class CannotDeactivateLastMemberOfOwnerGroupException : ApplicationException
   {
      private IGroup _group;

      /// <summary>
      /// Same pattern; group must be non-null because its Name is read first.
      /// </summary>
      public CannotDeactivateLastMemberOfOwnerGroupException(IGroup group)
         : base(string.Format(Strings.CannotDeactivateLastMemberOfOwnerGroupException, group.Name))
      {
         _group = group;
      }

      public IGroup Group
      {
         get { return _group; }
      }
   }

   /// <summary>
   /// Exception that is thrown if a group is already member of a group
   /// </summary>
   [ReleasedClass]
   public class GroupIsAlreadyMemberOfGroupException : ApplicationException
   {
      private Guid _memberGroupId;
      private Guid _groupId;

      /// <summary>
      /// Both ids go only to properties; the message text is fixed.
      /// </summary>
      public GroupIsAlreadyMemberOfGroupException(Guid memberGroupId, Guid groupId)
         : base(Strings.GroupIsAlreadyMemberOfGroupException)
      {
         _memberGroupId = memberGroupId;
         _groupId = groupId;
      }

      public Guid MemberGroupId
      {
         get
         {
            return _memberGroupId;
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
   /// Exception that is thrown if a user or group does not exist
   /// </summary>
   [ReleasedClass]
   public class UserOrGroupNotExistingException : ApplicationException
   {
      private Guid _id;

      public UserOrGroupNotExistingException(Guid id)
         : base(Strings.UserOrGroupNotExistingException)
      {
         _id = id;
      }

      public Guid Id
      {
         get
         {
            return _id;
         }
      }
   }

   /// <summary>
   /// Exception that is thrown if an user or a group is not member of a group
   /// </summary>
   [ReleasedClass]
   public class UserOrGroupIsNotMemberOfGroupException : ApplicationException
   {
      private Guid _memberUserOrGroupId;
      private Guid _groupId;

      /// <summary>
      /// The message is fixed; the member id and the group id are available only through the
      /// properties.
      /// </summary>
      public UserOrGroupIsNotMemberOfGroupException(Guid memberUserOrGroupId, Guid groupId)
         : base(Strings.UserOrGroupIsNotMemberOfGroupException)
      {
         _memberUserOrGroupId = memberUserOrGroupId;
         _groupId = groupId;
      }

      public Guid MemberUserOrGroupId
      {
         get
         {
            return _memberUserOrGroupId;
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
   /// Exception that is thrown if an invalid password was entered
   /// </summary>
   [ReleasedClass]
   public class InvalidPasswordException : ApplicationException
   {
      private IUser _user;
      /// <summary>
      /// Set to -1 by the one-argument constructor, which gives no count; otherwise it is the value
      /// passed in.
      /// </summary>
      private int _nTrialsLeft;

      public InvalidPasswordException(IUser user)
         : base(string.Format(Strings.InvalidPasswordException, user.Name))
      {
         _user = user;
         _nTrialsLeft = -1;
      }

      /// <summary>
      /// Formats the user's name and nTrialsLeft into the message; user must not be null.
      /// </summary>
      public InvalidPasswordException(IUser user, int nTrialsLeft)
         : base(string.Format(Strings.InvalidPasswordException2, user.Name, nTrialsLeft))
      {
         _user = user;
         _nTrialsLeft = nTrialsLeft;
      }

      public IUser User
      {
         get { return _user; }
      }

      public int TrialsLeft
      {
         get { return _nTrialsLeft; }
      }
   }

   [ReleasedClass]
   public class GroupCycleException : ApplicationException
   {
      private IGroup _targetGroup;
      private IGroup _groupToAdd;

      /// <summary>
      /// Passes groupToAdd's name as the first format argument and targetGroup's name as the
      /// second; both groups must be non-null.
      /// </summary>
      public GroupCycleException(IGroup targetGroup, IGroup groupToAdd)
         : base(string.Format(Strings.GroupCycleException, groupToAdd.Name, targetGroup.Name))
      {
         _targetGroup = targetGroup;
         _groupToAdd = groupToAdd;
      }

      public IGroup TargetGroup
      {
         get { return _targetGroup; }
      }

      public IGroup GroupToAdd
      {
         get { return _groupToAdd; }
      }
   }

   [ReleasedClass]
   public class PermissionNotGrantedException : ApplicationException
   {
      private IPermission _permission;
      private IUser _user;
      /// <summary>
      /// Null when the obsolete constructor is used; Message then shows "(none)".
      /// </summary>
      private IProject _project;

      /// <summary>
      /// The Obsolete attribute has error set to true, so any call to it fails at compile time. It
      /// ignores nProjectHandle and leaves the project null.
      /// </summary>
      [Obsolete("Use the other constructor.", true)]
      public PermissionNotGrantedException(IPermission permission, IUser user, int nProjectHandle)
      {
         if (permission == null)
         {
            throw new ArgumentNullException("permission");
         }

         _permission = permission;
         _user = user;
         _project = null;
      }

      /// <summary>
      /// permission is required because Message dereferences it; user and project may be null.
      /// </summary>
      public PermissionNotGrantedException(IPermission permission, IUser user, IProject project)
      {
         if (permission == null)
         {
            throw new ArgumentNullException("permission");
         }

         _permission = permission;
         _user = user;
         _project = project;
      }

      public IPermission Permission
      {
         get { return _permission; }
      }

      public IUser User
      {
         get { return _user; }
      }

      /// <summary>
      /// The base constructor gets no message, so this override supplies it on each read. The
      /// format arguments are the action name, the target name, the user name and the project id.
      /// For example, a null user and a set project give "(nobody)" as the third argument and
      /// project.Id as the fourth.
      /// </summary>
      public override string Message
      {
         get
         {
            string stMessage = Strings.PermissionNotGranted;
            string stUser = (_user != null) ? _user.Name : "(nobody)";
            string projectId = (_project != null) ? _project.Id : "(none)";

            return String.Format(
               stMessage,
               _permission.ActionName,
               _permission.TargetName,
               stUser,
               projectId);
         }
      }
   }

   [ReleasedClass]
   public class PermissionNotGrantedException2 : PermissionNotGrantedException
   {
      /// <summary>
      /// The private setter means the value is fixed at construction.
      /// </summary>
      public bool AlreadyReported { get; private set; }

      [Obsolete("Use the other constructor.", true)]
      public PermissionNotGrantedException2(IPermission permission, IUser user, int nProjectHandle, bool alreadyReported)
         : base (permission, user, nProjectHandle)
      {
         this.AlreadyReported = alreadyReported;
      }

      /// <summary>
      /// Takes the same arguments as the base constructor plus alreadyReported, which is stored in
      /// the read-only AlreadyReported.
      /// </summary>
      public PermissionNotGrantedException2(IPermission permission, IUser user, IProject project, bool alreadyReported)
         : base (permission, user, project)
      {
         this.AlreadyReported = alreadyReported;
      }
   }
}

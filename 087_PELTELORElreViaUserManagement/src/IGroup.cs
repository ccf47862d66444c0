using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Represents a user group
   /// </summary>
   [ReleasedInterface]
   public interface IGroup
   {
      /// <summary>
      /// Localizable id of the user group
      /// </summary>
      Guid Id { get; }

      /// <summary>
      /// Name of the user group
      /// </summary>
      string Name { get; }

      /// <summary>
      /// Description of the user group
      /// </summary>
      string Description { get; set; }

      /// <summary>
      /// Adds a new member (user or group)
      /// </summary>
      /// <param name="userOrGroupId">Id of member user or group</param>
      /// <exception cref="ArgumentNullException">A parameter is null</exception>
      void AddMember(Guid userOrGroupId);

      /// <summary>
      /// Removes a member (user or group)
      /// </summary>
      /// <param name="userOrGroupId">Id of member user or group</param>
      /// <exception cref="ArgumentNullException">A parameter is null</exception>
      void RemoveMember(Guid userOrGroupId);

      /// <summary>
      /// Is the given user or group a member of this group?
      /// </summary>
      /// <param name="userOrGroupId">Id of user or user group to check if it's member of this group</param>
      /// <returns>True if the given user or group is a member of the group</returns>
      bool IsMember(Guid userOrGroupId);

      /// <summary>
      /// Returns all users which are member of this group regardless if they are directly or indirectly containend in this group.
      /// </summary>
      /// <param name="bRecurse">bRecurse == true: When a group is member of this group then all users of this group are also returned.
      /// bRecurse == false: Only returns users which are directly assigned to this group</param>
      /// <returns>Returns the users of this group</returns>
      IUser[] GetAllUserMembers(bool bRecurse);

      /// <summary>
      /// Returns all groups which are member of this group.
      /// </summary>
      /// <returns>Returns the groups which are member of this group</returns>
      IGroup[] GetAllGroupMembers();

      /// <summary>
      /// Returns if the group is the everyone group
      /// </summary>
      bool IsEveryoneGroup { get; }

      /// <summary>
      /// Returns if the group is the owner group
      /// </summary>
      bool IsOwnerGroup { get; }
   }
}

/*
 * Callback contract for exporting or importing users, groups and memberships. Each ShallProcess
 * method decides per element, each Processed method reports it, and Finished receives the users,
 * the groups and the membership count.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
   [ReleasedInterface]
   public interface IExportImportUsersAndGroupsCallback
   {
      bool ShallProcessUser(IUser user);
      bool ShallProcessGroup(IGroup group);
      bool ShallProcessMembership(IGroup group, IUser userMember);
      bool ShallProcessMembership(IGroup group, IGroup groupMember);

      void ProcessedUser(IUser user);
      void ProcessedGroup(IGroup group);
      void ProcessedMembership(IGroup group, IUser userMember);
      void ProcessedMembership(IGroup group, IGroup groupMember);

      void Finished(IEnumerable<IUser> users, IEnumerable<IGroup> groups, int memberships);
   }
}

/*
 * Filters and logs an import of users and groups for one project. A user or group is imported only
 * when the project has none with the same name, while every membership is accepted. Each processed
 * item adds a message to the import category of the message storage. The constructor empties that
 * category first, so it holds only this run's entries, and Finished shows a summary of the counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Represents the callback functions to be called during import of users and groups.
	/// </summary>
	class ImportUsersAndGroupsCallback : IExportImportUsersAndGroupsCallback
	{
		/// <summary>
		/// The project handle is used for the name lookups and is stored in every message.
		/// </summary>
		private int _projectHandle;
		public ImportUsersAndGroupsCallback(int projectHandle)
		{
			_projectHandle = projectHandle;
			APEnvironment.MessageStorage.ClearMessages( ImportUsersAndGroupsMessageCategory.Instance );
		}

		#region IExportImportUsersAndGroupsCallback Members

		public bool ShallProcessUser(IUser user)
		{
			// The lookup is by name, not by id, so an incoming user is skipped whenever its name
			// is already taken, whatever its other fields hold. Groups are handled the same way
			// below.
			bool bProcessUser = (APEnvironment.UserManagement.GetUsers(_projectHandle)[user.Name] == null);
			return bProcessUser;
		}

		public bool ShallProcessGroup(IGroup group)
		{
			bool processGroup = (APEnvironment.UserManagement.GetGroups(_projectHandle)[group.Name] == null);
			return processGroup;
		}

		/// <summary>
		/// Memberships are not compared with existing ones, so every membership the importer offers
		/// is processed.
		/// </summary>
		public bool ShallProcessMembership(IGroup group, IUser userMember)
		{
			bool processMembership = true;
			return processMembership;
		}

		public bool ShallProcessMembership(IGroup group, IGroup groupMember)
		{
			bool processMembership = true;
			return processMembership;
		}
		public void ProcessedUser(IUser user)
		{
			// Each message records only the project handle and names, not the user object itself.
			APEnvironment.MessageStorage.AddMessage( ImportUsersAndGroupsMessageCategory.Instance, new ImportUserMessage(_projectHandle, user.Name));
		}

		public void ProcessedGroup(IGroup group)
		{
			APEnvironment.MessageStorage.AddMessage( ImportUsersAndGroupsMessageCategory.Instance, new ImportGroupMessage(_projectHandle, group.Name));
		}

		public void ProcessedMembership(IGroup group, IUser userMember)
		{
			APEnvironment.MessageStorage.AddMessage( ImportUsersAndGroupsMessageCategory.Instance, new ImportUserMembershipMessage(_projectHandle, group.Name, userMember.Name));
		}

		public void ProcessedMembership(IGroup group, IGroup groupMember)
		{
			APEnvironment.MessageStorage.AddMessage( ImportUsersAndGroupsMessageCategory.Instance, new ImportGroupMembershipMessage(_projectHandle, group.Name, groupMember.Name));
		}

		public void Finished(IEnumerable<IUser> users, IEnumerable<IGroup> groups, int memberships)
		{
			string strMessage = string.Format(Strings.ImportUsersAndGroupsResult, users.Count(), groups.Count(), memberships);
			// The counts come from enumerating the final sequences. The sequences and the
			// membership total are also handed over as the message arguments.
			APEnvironment.MessageService.Information(strMessage, "ImportUsersAndGroupsResult", new object[] { users, groups, memberships });
		}
		#endregion
	}
}

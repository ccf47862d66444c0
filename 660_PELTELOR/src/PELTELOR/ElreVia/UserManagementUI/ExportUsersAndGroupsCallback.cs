/*
 * Accepts every user, group and membership offered during an export and does nothing as each item
 * is processed. When the export ends, it reports one information message with the counts of
 * exported users and groups and the membership total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Represents the callback functions to be called during export of users and groups.
	/// </summary>
	class ExportUsersAndGroupsCallback : IExportImportUsersAndGroupsCallback
	{
		#region IExportImportUsersAndGroupsCallback Members

		/// <summary>
		/// Returning true here and in the other ShallProcess methods means the export applies no
		/// filter.
		/// </summary>
		public bool ShallProcessUser(IUser user)
		{
			bool processUser = true;
			return processUser;
		}

		public bool ShallProcessGroup(IGroup group)
		{
			bool processGroup = true;
			return processGroup;
		}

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
		}

		public void ProcessedGroup(IGroup group)
		{
		}

		public void ProcessedMembership(IGroup group, IUser userMember)
		{
		}

		public void ProcessedMembership(IGroup group, IGroup groupMember)
		{
		}

		public void Finished(IEnumerable<IUser> users, IEnumerable<IGroup> groups, int memberships)
		{
			// Count() walks each sequence again to get the totals. The raw sequences and the
			// membership count are also passed as the message's argument array.
			string strMessage = string.Format(Strings.ExportUsersAndGroupsResult, users.Count(), groups.Count(), memberships);
			APEnvironment.MessageService.Information(strMessage, "ExportUsersAndGroupsResult", new object[] { users, groups, memberships });
		}
		#endregion
	}
}

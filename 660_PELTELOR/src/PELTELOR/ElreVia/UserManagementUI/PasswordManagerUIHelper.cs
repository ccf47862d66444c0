/*
 * Connects a login dialog host to the password manager. InitHost shows the manager button and
 * pre-fills the credentials when exactly one user is stored for the host's subject; the button
 * opens a menu to use, save or import credentials, or to open the manager. Each action first calls
 * SetupPasswordManager, which makes credentials reachable through a cached master password, the
 * instance-provided mode, a first-time setup dialog or a login dialog. When no master password is
 * cached and instance-provided mode is active, the InstanceProvided methods are used instead of
 * the master-password ones.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.UserManagementUIWin;

namespace PELTELOR.ElreVia.UserManagementUI
{
	[TypeGuid("{7F2B3755-D024-42C4-A19E-36D8E1A3C6C2}")]
	public class PasswordManagerUIHelper : IPasswordManagerUIHelper
	{
		/// <summary>
		/// Set by InitHost; every handler reads it, so InitHost must run before any click.
		/// </summary>
		private IPasswordManagerUIHost Host { get; set; }

		#region IPasswordManagerUIHelper Members

		public void InitHost(IPasswordManagerUIHost host)
		{
			Host = host != null ? host : throw new ArgumentNullException("host");

			// The button only appears when there is a manager and a subject to look up.
			Host.PasswordManagerButton.Visible = APEnvironment.PasswordMgrOrNull != null && Host.Subject != null;
			Host.PasswordManagerButton.Click += new EventHandler(OnPasswordManagerButtonClick);

			// Pre-fills without prompting, so only when the cached master password still checks
			// out or instance-provided mode is active.
			if (APEnvironment.PasswordMgrOrNull != null &&
				((MasterPassword != null && APEnvironment.PasswordMgrOrNull.CheckMasterPassword(MasterPassword)) || 
				(APEnvironment.PasswordMgrOrNull.IsPasswordInstanceProvided())))
			{
				int nUserNameCount = 0;
				string strUserName = null;
				foreach (var userName in APEnvironment.PasswordMgrOrNull.GetUsers(Host.Subject))
				{
					nUserNameCount++;
					strUserName = userName;
				}
				// Pre-fills only when exactly one user is stored: with two users the loop counts 2
				// and nothing is filled in.
				if (nUserNameCount == 1)
				{
					Host.UserName = strUserName;
                    // Unlike the menu handlers, instance-provided mode wins here even when a
                    // master password is cached.
                    if (APEnvironment.PasswordMgrOrNull.IsPasswordInstanceProvided())
                        Host.Password = APEnvironment.PasswordMgrOrNull.GetPasswordInstanceProvided(Host.Subject, strUserName);
                    else
					    Host.Password = APEnvironment.PasswordMgrOrNull.GetPassword(Host.Subject, strUserName, MasterPassword);
				}
			}
		}

		/// <summary>
		/// Static, so a master password entered once is reused by every helper instance until it
		/// stops checking out.
		/// </summary>
		private static string MasterPassword { get; set; }

		private void OnPasswordManagerButtonClick(object sender, EventArgs e)
		{
			if (APEnvironment.PasswordMgrOrNull == null)
				return;

			var menu = new ContextMenuStrip();
			foreach (var userName in APEnvironment.PasswordMgrOrNull.GetUsers(Host.Subject))
			{
				var menuItem = new ToolStripMenuItem(
					string.Format(Strings.PasswordMgr_UseCredentials, userName), null, OnUseCredentialsClick);
				menuItem.Tag = userName;
				menu.Items.Add(menuItem);
			}
			// A separator follows the user entries only when there are at least two of them.
			if (menu.Items.Count > 1)
				menu.Items.Add(new ToolStripSeparator());
			var menuItemI = new ToolStripMenuItem(Strings.PasswordMgr_SaveCredentials, null, OnSaveCredentialsClick);
			menu.Items.Add(menuItemI);
			var menuItemJ = new ToolStripMenuItem(Strings.PasswordMgr_OpenPasswordMgr, null, OnOpenPasswordMgrClick);
			menu.Items.Add(menuItemJ);
			// Makes sure the separator before the import entries is added once, and only if some
			// import entry exists.
			bool bImportInit = false;
			foreach (var otherSubject in GetSubjectCandidates())
			{
				// Offers only subjects that hold at least one user.
				if (APEnvironment.PasswordMgrOrNull.GetUsers(otherSubject).Any())
				{
					if (!bImportInit)
					{
						menu.Items.Add(new ToolStripSeparator());
						bImportInit = true;
					}
					var menuItemK = new ToolStripMenuItem(string.Format(Strings.ImportStoredCredentials_0, otherSubject), null, OnImportCredentialsClick);
					menuItemK.Tag = otherSubject;
					menu.Items.Add(menuItemK);
				}
			}
			// Opens the menu just below the button.
			menu.Show(Host.PasswordManagerButton, 0, Host.PasswordManagerButton.Height + 1);
		}

		/// <summary>Gets all project subjects in the password manager matching the current project.</summary>
		private IEnumerable<string> GetSubjectCandidates()
		{
			var subjects = new HashSet<string>();

			if (APEnvironment.PasswordMgrOrNull == null)
			{
				return subjects;
			}

			// go through all password manager sections to fill
			foreach(var subject in APEnvironment.PasswordMgrOrNull.GetSubjects())
			{
				if (Common.IsProjectSubjectMatching(subject))
				{
					subjects.Add(subject);
				}
			}
			return subjects;
		}

		private void OnUseCredentialsClick(object sender, EventArgs e)
		{
			if (APEnvironment.PasswordMgrOrNull == null || !SetupPasswordManager())
				return;

			var item = sender as ToolStripMenuItem;
			// The Tag holds the user name stored when the menu was built.
			var userName = (item != null ? item.Tag : null) as string;
			if (userName == null)
				return;

            var password = null as string;
            if (MasterPassword == null && APEnvironment.PasswordMgrOrNull.IsPasswordInstanceProvided())
                password = APEnvironment.PasswordMgrOrNull.GetPasswordInstanceProvided(Host.Subject, userName);
            else
                password = APEnvironment.PasswordMgrOrNull.GetPassword(Host.Subject, userName, MasterPassword);

			// With no password found nothing is filled in and the host dialog stays open.
			if (password == null)
				return;

			Host.UserName = userName;
			Host.Password = password;
			// Closing with OK lets the host proceed with the login at once.
			Host.Dialog.DialogResult = DialogResult.OK;
			Host.Dialog.Close();
		}

		private void OnSaveCredentialsClick(object sender, EventArgs e)
		{
			if (APEnvironment.PasswordMgrOrNull == null || !SetupPasswordManager())
				return;

            // A login name is needed as the key under which the password is stored.
            if (Host.UserName.Length == 0)
			{
				APEnvironment.MessageService.Error(Strings.LoginNameRequired, "LoginNameRequired");
				return;
			}
            if (MasterPassword == null && APEnvironment.PasswordMgrOrNull.IsPasswordInstanceProvided())
                APEnvironment.PasswordMgrOrNull.SetPasswordInstanceProvided(Host.Subject, Host.UserName, Host.Password);
            else
			    APEnvironment.PasswordMgrOrNull.SetPassword(Host.Subject, Host.UserName, Host.Password, MasterPassword);
        }

        private void OnImportCredentialsClick(object sender, EventArgs e)
		{
			if (APEnvironment.PasswordMgrOrNull == null || !SetupPasswordManager())
				return;

			var item = sender as ToolStripMenuItem;
			string otherSubject = item != null ? item.Tag as string : null;
			if (otherSubject == null)
				return;
            // Copies each user of the other subject, with its password, into the host's subject.
            if (MasterPassword == null && APEnvironment.PasswordMgrOrNull.IsPasswordInstanceProvided())
            {
                foreach (var userName in APEnvironment.PasswordMgrOrNull.GetUsers(otherSubject))
                {
                    var password = APEnvironment.PasswordMgrOrNull.GetPasswordInstanceProvided(otherSubject, userName);
                    APEnvironment.PasswordMgrOrNull.SetPasswordInstanceProvided(Host.Subject, userName, password);
                }
            }
            else
            {
                foreach (var userName in APEnvironment.PasswordMgrOrNull.GetUsers(otherSubject))
                {
                    var password = APEnvironment.PasswordMgrOrNull.GetPassword(otherSubject, userName, MasterPassword);
                    APEnvironment.PasswordMgrOrNull.SetPassword(Host.Subject, userName, password, MasterPassword);
                }
            }
		}

		private void OnOpenPasswordMgrClick(object sender, EventArgs e)
		{
			// No separate null check is needed; SetupPasswordManager returns false when there is
			// no manager.
			if (!SetupPasswordManager())
				return;

			var dlg = new PasswordManagerDialog();
			// MasterPassword is null here in instance-provided mode.
			dlg.Initialize(MasterPassword);
			dlg.ShowDialog(Host.Dialog);
		}

		/// <returns>
		/// true if a master password password is set for the subequent operation.
		/// </returns>
		private bool SetupPasswordManager()
		{
			if (APEnvironment.PasswordMgrOrNull == null)
				return false;

			if (MasterPassword != null && APEnvironment.PasswordMgrOrNull.CheckMasterPassword(MasterPassword))
			{
				// The last successful attempt of setting a master password is still valid
				return true;
			}
			// Clearing the cache makes the handlers take the instance-provided branch.
			if (APEnvironment.PasswordMgrOrNull.IsPasswordInstanceProvided())
			{
				MasterPassword = null;
				return true;
			}
			// An empty string that checks out means no master password was ever set, so one is
			// created and replaces the empty one.
			if (APEnvironment.PasswordMgrOrNull.CheckMasterPassword(string.Empty))
			{
				var dlg = new PasswordManagerSetupDialog();
				if (dlg.ShowDialog(Host.Dialog) == DialogResult.OK)
				{
					MasterPassword = dlg.MasterPassword;
					APEnvironment.PasswordMgrOrNull.ChangeMasterPassword(string.Empty, MasterPassword);
					return true;
				}
				return false;
			}
			var loginDlg = new PasswordManagerLoginDialog();
			if (loginDlg.ShowDialog(Host.Dialog) == DialogResult.OK)
			{
				// The login dialog enables OK only for a password that checks out, so the cached
				// value is valid.
				MasterPassword = loginDlg.MasterPassword;
				return true;
			}
			return false;
		}

		#endregion
	}
}

/*
 * Builds the rows of the password manager dialog. There are three text columns for subject, user
 * name and password, plus reveal and delete button columns. The constructor reads every subject
 * and user from the password manager. It adds one root node per pair, then sorts the rows once.
 * The public column constants are used by PasswordManagerDialog to interpret clicks and set column
 * widths.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	internal class PasswordManagerModel : AbstractTreeTableModel
	{
		/// <summary>
		/// These indexes follow the AddColumn order in the constructor below.
		/// </summary>
		public const int COLIDX_SUBJECT = 0;
		public const int COLIDX_USERNAME = 1;
		public const int COLIDX_PASSWORD = 2;
		public const int COLIDX_REVEAL = 3;
		public const int COLIDX_DELETE = 4;

		public PasswordManagerModel(string masterPassword)
		{
			// All columns are created non-editable, so the text-box editors given here are never
			// opened.
			UnderlyingModel.AddColumn(Strings.Column_Subject, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.Column_UserName, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.Column_Password, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left,
				new ButtonRenderer(
					APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
						"PELTELOR.ElreVia.UserManagementUI.Resources.Reveal.ico")), TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left,
				new ButtonRenderer(APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
					"PELTELOR.ElreVia.UserManagementUI.Resources.EditDelete.ico")), TextBoxTreeTableViewEditor.TextBox, false);

			// Without a password manager the table still gets its columns but has no rows.
			if (APEnvironment.PasswordMgrOrNull != null)
			{
				foreach (string subject in APEnvironment.PasswordMgrOrNull.GetSubjects())
				{
					foreach (string userName in APEnvironment.PasswordMgrOrNull.GetUsers(subject))
					{
						// A null master password combined with instance-provided passwords reads
						// them through GetPasswordInstanceProvided. Every other case calls
						// GetPassword with the master password as given, null included.
						if (masterPassword == null && APEnvironment.PasswordMgrOrNull.IsPasswordInstanceProvided())
						{
							string password = APEnvironment.PasswordMgrOrNull.GetPasswordInstanceProvided(subject, userName);
							PasswordManagerEntryNode node = new PasswordManagerEntryNode(subject, userName, password);
							UnderlyingModel.AddRootNode(node);
						}
						else
						{
							string password = APEnvironment.PasswordMgrOrNull.GetPassword(subject, userName,
								masterPassword);
							PasswordManagerEntryNode node = new PasswordManagerEntryNode(subject, userName, password);
							UnderlyingModel.AddRootNode(node);
						}
					}
				}
			}

			// Sorting runs once after all rows are added. Rows are not re-sorted later.
			UnderlyingModel.Sort(null, true, PasswordManagerEntryNodeComparer.Singleton);
		}

		/// <summary>
		/// Removes only the table row. The dialog removes the stored password before calling this.
		/// </summary>
		public void DeleteNode(PasswordManagerEntryNode node)
		{
			UnderlyingModel.RemoveRootNode(node);
		}
	}
}

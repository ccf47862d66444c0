// The small dialogs of the device editor's pages that no part holds, written from their callers: the password of a
// user taken over from the project, the password of a user management backup, a group and its members, and the
// details of an application on the device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
   /// <summary>A dialog of labelled rows with OK and Cancel.</summary>
   public class DeviceEditorDialogBase : Form
   {
      private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };

      protected DeviceEditorDialogBase()
      {
         FormBorderStyle = FormBorderStyle.FixedDialog;
         StartPosition = FormStartPosition.CenterParent;
         MinimizeBox = false;
         MaximizeBox = false;
         ShowInTaskbar = false;
         Width = 420;
         Height = 300;
         Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
         Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
         FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
         buttons.Controls.Add(cancelButton);
         buttons.Controls.Add(okButton);
         Controls.Add(_table);
         Controls.Add(buttons);
         AcceptButton = okButton;
         CancelButton = cancelButton;
      }

      protected T AddRow<T>(string stLabel, T control) where T : Control
      {
         control.Dock = DockStyle.Fill;
         _table.Controls.Add(new Label { Text = stLabel, AutoSize = true });
         _table.Controls.Add(control);
         return control;
      }
   }

   /// <summary>Asks for the password of a user that is taken over from the project into the device.</summary>
   public class EnterPasswordDialog : DeviceEditorDialogBase
   {
      private readonly TextBox _password;
      private readonly TextBox _confirmation;

      public EnterPasswordDialog()
      {
         _password = AddRow("Password", new TextBox { UseSystemPasswordChar = true });
         _confirmation = AddRow("Confirm password", new TextBox { UseSystemPasswordChar = true });
      }

      public string Password => _password.Text;

      public void Initialize(Guid userId, string stUserName)
      {
         Text = stUserName;
      }

      protected override void OnFormClosing(FormClosingEventArgs e)
      {
         // The two entries must agree before the password is taken.
         if (DialogResult == DialogResult.OK && _password.Text != _confirmation.Text)
         {
            APEnvironment.MessageService.Error("The passwords do not match.", "Error_PasswordsDoNotMatch");
            e.Cancel = true;
         }
         base.OnFormClosing(e);
      }
   }

   /// <summary>Asks for the password that protects a backup of the device's user management.</summary>
   public class EnterBackupPasswordDialog : DeviceEditorDialogBase
   {
      private readonly TextBox _password;

      public EnterBackupPasswordDialog()
      {
         _password = AddRow("Password", new TextBox { UseSystemPasswordChar = true });
      }

      public string Password => _password.Text;

      public void Initialize(string stPrompt)
      {
         Text = stPrompt;
      }
   }

   /// <summary>Edits the name of a device user group and the groups and users that are its members.</summary>
   public class AddEditGroupDialog : DeviceEditorDialogBase
   {
      private readonly TextBox _name;
      private readonly CheckedListBox _groups;
      private readonly CheckedListBox _users;

      public AddEditGroupDialog()
      {
         _name = AddRow("Name", new TextBox());
         _groups = AddRow("Group members", new CheckedListBox { CheckOnClick = true });
         _users = AddRow("User members", new CheckedListBox { CheckOnClick = true });
      }

      public string GroupName => _name.Text.Trim();

      public PELTELOR.ElreVia.Utilities.LList<string> GroupMembers => new PELTELOR.ElreVia.Utilities.LList<string>(_groups.CheckedItems.Cast<string>());

      public PELTELOR.ElreVia.Utilities.LList<string> UserMembers => new PELTELOR.ElreVia.Utilities.LList<string>(_users.CheckedItems.Cast<string>());

      /// <summary>
      /// Fills the dialog from the device's user management: an existing group shows its members checked. Group
      /// members are only offered where the device's user management knows groups in groups.
      /// </summary>
      public void Initialize(string stTitle, string stGroupName, bool bMayRemoveFromOwnerGroup, IDeviceUserManagement userMgmt, bool bGroupsInGroups)
      {
         Text = stTitle;
         _name.Text = stGroupName;
         IDeviceGroup group = userMgmt.GroupList.FirstOrDefault(g => g.Name == stGroupName);
         foreach (IDeviceUser user in userMgmt.UserList)
         {
            _users.Items.Add(user.Name, group != null && group.UserMembers.Contains(user.Name));
         }
         _groups.Enabled = bGroupsInGroups;
         if (bGroupsInGroups)
         {
            foreach (IDeviceGroup other in userMgmt.GroupList.Where(g => g.Name != stGroupName))
            {
               _groups.Items.Add(other.Name, false);
            }
         }
      }
   }

   /// <summary>Shows the project information of an application on the device.</summary>
   public class ApplicationDetailsDialog : DeviceEditorDialogBase
   {
      public void Initialize(string stProjectName, string stLastModification, string stProfile, string stAuthor, string stVersion, string stCompilerVersion, string stDescription)
      {
         Text = stProjectName;
         AddRow("Project", new TextBox { ReadOnly = true, Text = stProjectName });
         AddRow("Last modification", new TextBox { ReadOnly = true, Text = stLastModification });
         AddRow("Profile", new TextBox { ReadOnly = true, Text = stProfile });
         AddRow("Author", new TextBox { ReadOnly = true, Text = stAuthor });
         AddRow("Version", new TextBox { ReadOnly = true, Text = stVersion });
         AddRow("Compiler version", new TextBox { ReadOnly = true, Text = stCompilerVersion ?? string.Empty });
         AddRow("Description", new TextBox { ReadOnly = true, Multiline = true, Text = stDescription });
      }
   }
}

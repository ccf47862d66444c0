/*
 * Fills the user dialog's private controls through reflection, presses OK and checks that the user
 * lands in the test user management with its full name, the active flag and the checked group. A
 * name typed as " alice " is found afterwards under "alice".
 */
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.UserManagementUI;
using Xunit;

namespace UserManagementUI.Tests
{
   public class UserDialogTests
   {
      /// <summary>
      /// Reads a non-public instance field by its name. If no such field exists, GetField returns
      /// null and the GetValue call throws.
      /// </summary>
      private static T Field<T>(object form, string stName) => (T)form.GetType().GetField(stName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

      [Fact]
      public void AUserAddedInTheUserDialogLandsInTheProjectsUserManagementWithItsGroups()
      {
         TestUserManagement.Groups.Create("Everyone");
         var developers = TestUserManagement.Groups.Create("Developers");

         using (var dialog = new UserDialog())
         {
            dialog.Initialize(1, null);
            Field<TextBox>(dialog, "_nameTextBox").Text = " alice ";
            Field<TextBox>(dialog, "_fullNameTextBox").Text = "Alice Example";
            CheckedListBox groups = Field<CheckedListBox>(dialog, "_groupsListBox");
            // Of the two groups created, only "Developers" is offered, so index 0 on the next line
            // checks that group.
            Assert.Equal(new object[] { "Developers" }, new System.Collections.ArrayList(groups.Items).ToArray());
            groups.SetItemChecked(0, true);
            // The dialog is shown first because Button.PerformClick only raises Click when the
            // button can be selected, which requires it to be visible.
            dialog.Show();
            Field<Button>(dialog, "_okButton").PerformClick();

            Assert.Empty(TestMessageService.Errors);
            var user = TestUserManagement.Users["alice"];
            Assert.NotNull(user);
            Assert.Same(user, dialog.User);
            Assert.Equal("Alice Example", user.FullName);
            Assert.True(user.Active);
            Assert.True(developers.IsMember(user.Id));
         }
      }
   }
}

using System;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The user list of the visualization's user management, as the host creates it by its type guid.</summary>
   public class VisuUserListTests
   {
      private static readonly Guid VisuUserListTypeGuid = new Guid("{63F1C5CC-68C6-498D-A3F4-1430AF57D0EE}");

      static VisuUserListTests()
      {
         ComponentManager.SetRootFolder(System.IO.Path.GetDirectoryName(typeof(VisuUserListTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The user management the list asks for the users it holds and for new user ids.</summary>
      private static IVisuUserManagement ManagementOf(IVisuUserList list)
      {
         int nextId = 0;
         var management = new Mock<IVisuUserManagement>();
         management.Setup(m => m.GetUser()).Returns(list);
         management.Setup(m => m.GetNewUserId()).Returns(() => ++nextId);
         return management.Object;
      }

      /// <summary>Users added to the list get new ids; a group renamed in the list is renamed in the group list of
      /// each user that names it, the other users keep theirs; a user of a name already in the list is not added.</summary>
      [Fact]
      public void AGroupRenamedInTheListIsRenamedInItsUsersAndANameIsAddedOnce()
      {
         var list = Assert.IsAssignableFrom<IVisuUserList2>(ComponentManager.Singleton.CreateInstance(VisuUserListTypeGuid));
         IVisuUserManagement management = ManagementOf(list);
         IVisuUser op = list.Create("op1", "Operator One", "", new[] { "Operators", "Service" }, "", false, false);
         IVisuUser guest = list.Create("guest", "Guest", "", new[] { "Guests", "Service" }, "", false, false);
         list.AddUserToObject(op, -1, management);
         list.AddUserToObject(guest, -1, management);

         list.ChangeGroupNameInUser(op.Id, "Operators", "Staff");
         list.ChangeGroupNameInUser(guest.Id, "Operators", "Staff");

         Assert.Equal(new[] { 1, 2 }, list.GetAll().Select(u => u.Id).ToArray());
         Assert.Equal(new[] { "Staff", "Service" }, ((IVisuUser2)list["op1"]).Groups.ToArray());
         Assert.Equal(new[] { "Guests", "Service" }, ((IVisuUser2)list[guest.Id]).Groups.ToArray());

         list.AddUserToObject(list.Create("op1", "Another", "", "Guests", "", false, false), -1, management);
         Assert.Equal(2, list.GetAll().Length);
         Assert.Contains("VisualObject_NameAlreadyExists_Info", TestMessageService.InformationKeys);
         Assert.Equal("Operator One", list["op1"].FullName);
      }

      /// <summary>Removing a user by an id the list does not hold is refused.</summary>
      [Fact]
      public void RemovingAnIdNotInTheListIsRefused()
      {
         var list = (IVisuUserList)ComponentManager.Singleton.CreateInstance(VisuUserListTypeGuid);
         list.AddUserToObject(list.Create("op1", "Operator One", "", "Operators", "", false, false), -1, ManagementOf(list));

         Assert.Throws<ArgumentNullException>(() => list.RemoveUserByUserid(42));
         Assert.NotNull(list["op1"]);
      }
   }
}

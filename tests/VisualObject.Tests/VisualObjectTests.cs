using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;

namespace VisualObject.Tests
{
   public class VisualObjectTests
   {
      private static readonly Guid VisuUserTypeGuid = new Guid("{050E44ED-396F-4DE1-93AF-4790D44C8A3C}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static VisualObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static T SavedAndReadBack<T>(T obj) where T : IArchivable
      {
         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(obj);
         stream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(stream);
         return (T)reader.Load();
      }

      /// <summary>The host creates a user of the visualization's user management by its type guid; the user, put
      /// into two groups with the comma list the user dialog writes, is saved with the project archive and read back
      /// with its name, full name, password hash, groups and deactivation.</summary>
      [Fact]
      public void TheHostCreatesAVisuUserWhoseGroupsAreSavedAndReadBack()
      {
         var user = Assert.IsAssignableFrom<IVisuUser2>(ComponentManager.Singleton.CreateInstance(VisuUserTypeGuid));
         user.Id = 4;
         user.Name = "op1";
         user.FullName = "Operator One";
         user.Password = "5F4DCC3B5AA765D61D8327DEB882CF99";
         user.Group = "Operators,Service";
         user.IsDeactivated = true;

         var read = Assert.IsAssignableFrom<IVisuUser2>(SavedAndReadBack((IArchivable)user));

         Assert.NotSame(user, read);
         Assert.Equal(4, read.Id);
         Assert.Equal("op1", read.Name);
         Assert.Equal("Operator One", read.FullName);
         Assert.Equal("5F4DCC3B5AA765D61D8327DEB882CF99", read.Password);
         Assert.Equal(string.Empty, read.Group);
         Assert.Equal(new[] { "Operators", "Service" }, read.Groups.ToArray());
         Assert.True(read.IsDeactivated);
      }

      /// <summary>A single group stays the user's group and makes no group list; a later list replaces the groups,
      /// and an id of -1 (the "not yet numbered" id) leaves the user's id as it was.</summary>
      [Fact]
      public void ASingleGroupStaysTheGroupAndMinusOneKeepsTheId()
      {
         var user = (IVisuUser2)ComponentManager.Singleton.CreateInstance(VisuUserTypeGuid);
         user.Id = 7;
         user.Id = -1;
         user.Group = "Operators";

         Assert.Equal(7, user.Id);
         Assert.Equal("Operators", user.Group);
         Assert.Null(user.Groups);

         user.Group = "Admins,Operators";
         user.Group = "Service,Guests";
         Assert.Equal(new[] { "Service", "Guests" }, user.Groups.ToArray());
         Assert.Throws<ArgumentNullException>(() => user.Name = null);
      }
   }
}

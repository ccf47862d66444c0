using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;

namespace VisualEditor.Tests
{
   public class HotkeyAccessRightTests
   {
      private static readonly Guid AccessRightHotkeyInfoTypeGuid = new Guid("{A3B6B8FE-0798-47B4-87EC-1B2AF444EB76}");

      static HotkeyAccessRightTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(HotkeyAccessRightTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host creates the editor's access right of a hotkey for a user group by its type guid; saved with
      /// the visualization and read back, the group keeps its name, id and operable right; a null group name is
      /// ignored, so the name read back is the one set before.</summary>
      [Fact]
      public void AHotkeysAccessRightForAGroupIsSavedAndReadBack()
      {
         var right = Assert.IsAssignableFrom<IVisuAccessRightHotkeyInfo>(ComponentManager.Singleton.CreateInstance(AccessRightHotkeyInfoTypeGuid));
         right.GroupName = "Operators";
         right.GroupName = null;
         right.GroupId = 2;
         right.IsOperable = true;

         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save((IArchivable)right);
         stream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(stream);
         var read = Assert.IsAssignableFrom<IVisuAccessRightHotkeyInfo>(reader.Load());

         Assert.NotSame(right, read);
         Assert.Equal("Operators", read.GroupName);
         Assert.Equal(2, read.GroupId);
         Assert.True(read.IsOperable);
         Assert.Equal("Operators is operable: True", read.ToString());
      }
   }
}

using System;
using System.Drawing;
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
      private static readonly Guid FontDownloadDataCreatorTypeGuid = new Guid("{4ED9F310-1B27-4CD0-B043-8F7A66C3C8AB}");
      private static readonly Guid VisuUserTypeGuid = new Guid("{050E44ED-396F-4DE1-93AF-4790D44C8A3C}");
      private static readonly Guid StandardKeysHotkeyProviderTypeGuid = new Guid("{CB73A13E-6CCC-4bc6-8859-F5AA98BB116B}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static VisualObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      internal static T SavedAndReadBack<T>(T obj) where T : IArchivable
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

      /// <summary>The host creates the font download data creator, which packs the glyphs of the character ranges of
      /// a visualization font for the controller: the package starts with the magic number and a table of four
      /// sections; the areas section lists each range with the index of its first glyph, and the font info section
      /// carries the style bits (bold 2 + italic 1).</summary>
      [Fact]
      public void TheHostCreatesTheFontDownloadCreatorWhichPacksTheRangesOfAFont()
      {
         var creator = Assert.IsAssignableFrom<IFontDownloadDataCreator>(ComponentManager.Singleton.CreateInstance(FontDownloadDataCreatorTypeGuid));
         creator.Initialize("DejaVu Sans", 12, FontStyle.Bold | FontStyle.Italic, "U+41-U+43;U+20");
         var stream = new MemoryStream();
         using (var writer = new BinaryWriter(stream))
         {
            creator.Dump(writer);
            writer.Flush();
            byte[] data = stream.ToArray();

            Assert.Equal(0x03D4A0CF, BitConverter.ToInt32(data, 0));
            Assert.Equal(4, BitConverter.ToInt16(data, 6));
            const int iFirstSection = 8 + 4 * 12;
            int iSectionsEnd = iFirstSection;
            for (int i = 0; i < 4; i++)
               iSectionsEnd = Math.Max(iSectionsEnd, iFirstSection + BitConverter.ToInt32(data, 8 + 12 * i) + BitConverter.ToInt32(data, 12 + 12 * i));
            Assert.Equal(data.Length, iSectionsEnd);

            int iAreas = iFirstSection + BitConverter.ToInt32(data, 8 + 12 * 2);
            Assert.Equal(new short[] { 2, 0x41, 0x43, 0, 0x20, 0x20, 3 },
               Enumerable.Range(0, 7).Select(i => BitConverter.ToInt16(data, iAreas + 2 * i)).ToArray());
            int iInfo = iFirstSection + BitConverter.ToInt32(data, 8 + 12 * 3);
            Assert.Equal(84, BitConverter.ToInt32(data, 12 + 12 * 3));
            Assert.Equal(3, data[iInfo + 81]);
         }
      }

      /// <summary>A range whose low end lies above its high end is refused.</summary>
      [Fact]
      public void AReversedCharacterRangeIsRefused()
      {
         var creator = (IFontDownloadDataCreator)ComponentManager.Singleton.CreateInstance(FontDownloadDataCreatorTypeGuid);
         Assert.ThrowsAny<ArgumentException>(() => creator.Initialize("DejaVu Sans", 12, FontStyle.Regular, "U+43-U+41"));
      }

      /// <summary>The host creates the provider of all standard keys, which the target provider searcher hands out
      /// when no device is found: it offers Shift, Ctrl and Alt, gives the key codes of function, keypad and named
      /// keys by their canonical names (an unknown name gets -1) and their display names from its key texts.</summary>
      [Fact]
      public void TheHostCreatesTheStandardKeysProviderWhichMapsKeyNamesToCodes()
      {
         var provider = Assert.IsAssignableFrom<IAvailableHotkeysProvider>(ComponentManager.Singleton.CreateInstance(StandardKeysHotkeyProviderTypeGuid));

         Assert.Equal(HotkeyModifiers.AllKnownModifiers, provider.AvailableModifiers);
         Assert.Equal(116, provider.GetKeyCodeByCanonicalKeyName("F5"));
         Assert.Equal(101, provider.GetKeyCodeByCanonicalKeyName("NUM5"));
         Assert.Equal(13, provider.GetKeyCodeByCanonicalKeyName("RETURN_KEY"));
         Assert.Equal(-1, provider.GetKeyCodeByCanonicalKeyName("NOKEY"));
         Assert.Equal("Enter", provider.GetLocalizedKeyName("RETURN_KEY"));
         Assert.Equal("F5", provider.GetLocalizedKeyName("F5"));
         Assert.Contains("ESCAPE", provider.AvailableKeys);
      }
   }
}

/*
 * Checks that XmlArchiveWriter and XmlArchiveReader, and their compact variants, write an object
 * graph to a stream and read back objects of the same types with the same field values.
 * ArchivedSetting and ArchivedFlags are GenericObject2 types registered by TypeGuid whose fields
 * marked DefaultSerialization are archived under the given names. ArchiveTestEngine, registered
 * with a SystemInterface attribute for IEngine, returns null for frame, message service and
 * resources.
 */
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;

namespace PlatformLibraries.Tests
{
   [TypeGuid("{3C7E4B1A-52D6-4F0B-9A3E-7D21C5E8B904}")]
   public class ArchivedSetting : GenericObject2
   {
      [DefaultSerialization("Name")]
      public string Name;

      [DefaultSerialization("Count")]
      public int Count;

      [DefaultSerialization("Child")]
      public ArchivedSetting Child;

      /// <summary>
      /// Not marked for serialization, so on a read object only AfterDeserialize sets it.
      /// </summary>
      public bool Deserialized;

      /// <summary>
      /// Runs for each object read, so root and child both end up flagged in the test below.
      /// </summary>
      public override void AfterDeserialize()
      {
         Deserialized = true;
      }
   }

   [TypeGuid("{8E2B7C41-0D5A-4F63-B1C9-2A6E94D7F318}")]
   public class ArchivedFlags : GenericObject2
   {
      [DefaultSerialization("Flags")]
      public bool[] Flags;

      [DefaultSerialization("Letters")]
      public char[] Letters;
   }

   /// <summary>
   /// The engine that the host would hand in; the archive asks for it on first use.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class ArchiveTestEngine : PELTELOR.ElreVia.Core.IEngine
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public PELTELOR.ElreVia.Core.IMessageService MessageService => null;
      public PELTELOR.ElreVia.Core.IResourceManager ResourceManager => null;
      /// <summary>
      /// Declared but never raised.
      /// </summary>
      public event PELTELOR.ElreVia.Core.EngineStateHandler UIReady;
   }

   public class XmlArchiveTests
   {
      [Fact]
      public void AnObjectGraphIsWrittenAsXmlAndReadBack()
      {
         // The name holds angle brackets that XML must escape and the child's count is negative,
         // so both have to come back unchanged; the child has no child of its own.
         var root = new ArchivedSetting { Name = "axis <1>", Count = 7, Child = new ArchivedSetting { Name = "inner", Count = -3 } };
         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(root);

         // The writer leaves the stream at its end, so reading starts again from the first byte.
         stream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(stream);
         // Load returns the root object, checked here to be of the archived type.
         var read = Assert.IsType<ArchivedSetting>(reader.Load());

         Assert.Equal("axis <1>", read.Name);
         Assert.Equal(7, read.Count);
         Assert.Equal("inner", read.Child.Name);
         Assert.Equal(-3, read.Child.Count);
         // The unset child field reads back as null.
         Assert.Null(read.Child.Child);
         Assert.True(read.Deserialized && read.Child.Deserialized);
      }

      [Fact]
      public void ACompactArchiveReadsBoolAndCharArraysBackWhole()
      {
         // Three bools and four chars, each array to come back with all its items in order.
         var root = new ArchivedFlags { Flags = new[] { true, false, true }, Letters = "axis".ToCharArray() };
         var stream = new MemoryStream();
         IArchiveWriter writer = new CompactXmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(root);

         stream.Position = 0;
         IArchiveReader reader = new CompactXmlArchiveReader();
         reader.Initialize(stream);
         var read = Assert.IsType<ArchivedFlags>(reader.Load());

         Assert.Equal(new[] { true, false, true }, read.Flags);
         Assert.Equal("axis", new string(read.Letters));
      }
   }
}

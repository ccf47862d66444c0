using System;
using System.IO;
using PELTELOR.ElreVia.Codex86_64;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace Compiler.Plugins.Tests
{
   public class Codex86_64Tests
   {
      private static readonly Guid RelocationAreaTypeGuid = new Guid("{08539BA4-DBB3-469d-9743-B026F95BB155}");

      static Codex86_64Tests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(Codex86_64Tests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      [Fact]
      public void RelocationsOfAPiecePlacedBehindAnotherMoveWithItAndAreDumped()
      {
         // The host's storage creates the relocation area of stored x86-64 code by its type guid.
         var area = (RelocationArea)ComponentManager.Singleton.CreateInstance(RelocationAreaTypeGuid);
         area.AppendRelocation(4);
         var piece = new RelocationArea(2);
         piece.AppendRelocation(0);
         piece.AppendCallRelocation(20, 7);

         piece.AddOffset(100);
         area.AppendRelocations(piece);

         var dump = new MemoryStream();
         area.Dump(new BinaryWriter(dump));
         var reader = new BinaryReader(new MemoryStream(dump.ToArray()));
         Assert.Equal(3, reader.ReadInt32());
         Assert.Equal(new[] { 4, 100, 120 }, new[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() });
      }

      [Fact]
      public void DuplicateKeepsTheCalledSignatureAndIsMovedApart()
      {
         var area = new RelocationArea(1);
         area.AppendCallRelocation(8, 42);

         RelocationArea copy = area.Duplicate();
         copy.AddOffset(16);

         var call = Assert.IsType<CallRelocation>(copy.Get(0));
         Assert.Equal(42, call.SignatureToCallId);
         Assert.Equal(24, call.Offset);
         Assert.Equal(8, area.Get(0).Offset);
         Assert.Equal(1, copy.Area);
      }
   }
}

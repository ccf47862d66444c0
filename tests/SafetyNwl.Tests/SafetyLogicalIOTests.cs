using PELTELOR.ElreVia.Safety.LogicalIO;
using Xunit;

namespace SafetyNwl.Tests
{
   /// <summary>The logical I/O mapping channels of a safety device.</summary>
   public class SafetyLogicalIOTests
   {
      /// <summary>Edits go to a clone: a variable mapped on a bit of a cloned bit field channel lands on the clone's own
      /// bit entry.</summary>
      [Fact]
      public void AVariableMappedOnABitOfAClonedChannelLandsOnTheClonesBitEntry()
      {
         var channel = new BitFieldMappingChannel(0, 8, "Inputs", null, null, string.Empty, true, true, false);
         var clone = (BitFieldMappingChannel)channel.Clone();

         clone.SetMapping(0, 3, "bDoorClosed");

         Assert.Equal("bDoorClosed", clone.GetSubEntries()[3].MappingVariable);
         Assert.True(clone.HasMappedSubEntries);
      }
   }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The client references of the visual manager's instantiation storage.</summary>
   public class VisualizationClientsTests
   {
      private static readonly Assembly VisualObjectAssembly = typeof(VisualizationClientsReference).Assembly;

      static VisualizationClientsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualizationClientsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The instantiation storage's checksum takes the independent clients sorted by their checksums; the
      /// main application's reference is not one of them. A client reference is saved with the project and read back
      /// equal.</summary>
      [Fact]
      public void TheStorageSortsTheIndependentClientsByChecksumAndKeepsThemInTheProject()
      {
         var first = new VisualizationClientsReference(new Guid("{5D0A3C21-7B4E-4F19-A2C6-1E8B9D0F3A47}"));
         var second = new VisualizationClientsReference(new Guid("{C3E17F90-2A5B-4D86-9F04-B71D6E2C8A15}"));
         var mainApplication = new VisualizationMainApplicationDownloadClientsReference(new[] { first.ClientObjectGuids[0], second.ClientObjectGuids[0] });

         Type utils = VisualObjectAssembly.GetType("PELTELOR.ElreVia.VisualObject.InstantiationUtils", true);
         var sorted = ((ICollection<VisualizationClientsReference>)utils.GetMethod("GetSortedClientsList").Invoke(null,
            new object[] { new List<IVisualizationClientsReference> { second, mainApplication, first } })).ToList();

         Assert.Equal(2, sorted.Count);
         Assert.DoesNotContain(sorted, c => c.Equals(mainApplication));
         // The storage compares the checksums' low 32 bits by subtraction.
         Assert.True(unchecked((int)sorted[0].CalculateChecksum() - (int)sorted[1].CalculateChecksum()) <= 0);

         var read = VisualObjectTests.SavedAndReadBack(first);
         Assert.Equal(first, read);
         Assert.Equal(first.ClientObjectGuids, read.ClientObjectGuids);
         Assert.NotEqual(second, read);
      }
   }
}

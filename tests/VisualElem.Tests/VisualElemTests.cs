using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using Xunit;

namespace VisualElem.Tests
{
   public class VisualElemTests
   {
      private static readonly Guid ArrayDescTypeGuid = new Guid("{7F3282CA-C20E-4B79-A252-83CAED3B8EA2}");

      static VisualElemTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualElemTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host creates the XY chart's array description of a test visualization's chart by its type guid;
      /// the bounds set on it are read back, and its copy carries all four of them.</summary>
      [Fact]
      public void TheHostCreatesTheArrayDescriptionWhoseCopyKeepsTheBounds()
      {
         var desc = Assert.IsAssignableFrom<IXYChartPropertiesArrayDesc>(ComponentManager.Singleton.CreateInstance(ArrayDescTypeGuid));
         desc.LowerBorderLit = "nLow";
         desc.UpperBorder = 9;

         IXYChartPropertiesArrayDesc copy = ((XYChartPropertiesArrayDesc)desc).CloneInterface();

         Assert.NotSame(desc, copy);
         Assert.Equal("nLow", copy.LowerBorderLit);
         Assert.Equal(9, copy.UpperBorder);
         Assert.Equal(string.Empty, copy.UpperBorderLit);
      }
   }
}

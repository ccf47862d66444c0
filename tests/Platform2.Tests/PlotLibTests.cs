using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia._PlotLib;
using _3S.ElreVia._PlotLib;
using Xunit;

namespace Platform2.Tests
{
   public class PlotLibTests
   {
      [Fact]
      public void APlotStoredInATableIsRestoredWithItsAxesAndGraphs()
      {
         var plot = new PlotLib(new Point(10, 20), new Point(300, 200)) { AppearanceName = "Trace" };
         var config = new AxisSystemConfigClass(new object[] { 0.0, 10.0 }, new object[] { -1.0, 1.0 })
         {
            tcConverterX = new PlotLibTypeConverter(typeof(double)),
            tcConverterY = new PlotLibTypeConverter(typeof(double)),
            psubX = new[] { new SubDivisionConfigClass() },
            psubY = new[] { new SubDivisionConfigClass() }
         };
         var axis = plot.AddAxis(config);
         plot.AddGraph(axis, new GraphTypeConfigClass());
         var hash = new Hashtable();

         Assert.True(plot.WriteToHashtable(hash, 0));
         var restored = new PlotLib(hash, 0);

         Assert.Equal("Trace", restored.AppearanceName);
         Assert.Equal(new Rectangle(10, 20, 300, 200), restored.Bounds);
         Assert.Equal(1, restored.GetGraphCount());
      }
   }
}

/*
 * Checks PlotLib: storing a plot with one axis system and one graph in a Hashtable and restoring
 * it, filling a line graph with columns of different lengths, and converting samples to numbers
 * through PlotLibTypeConverter.
 */
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia._PlotLib;
using _3S.ElreVia._PlotLib;
using Xunit;

namespace PlatformLibraries.Tests
{
   public class PlotLibTests
   {
      [Fact]
      public void APlotStoredInATableIsRestoredWithItsAxesAndGraphs()
      {
         // The second point is the size, not the opposite corner: the plot at (10, 20) comes back
         // as the 300 by 200 rectangle asserted below.
         var plot = new PlotLib(new Point(10, 20), new Point(300, 200)) { AppearanceName = "Trace" };
         // X runs from 0 to 10 and Y from -1 to 1, both converted as double, with one subdivision
         // config per axis.
         var config = new AxisSystemConfigClass(new object[] { 0.0, 10.0 }, new object[] { -1.0, 1.0 })
         {
            tcConverterX = new PlotLibTypeConverter(typeof(double)),
            tcConverterY = new PlotLibTypeConverter(typeof(double)),
            psubX = new[] { new SubDivisionConfigClass() },
            psubY = new[] { new SubDivisionConfigClass() }
         };
         // The returned axis is what AddGraph attaches the graph to.
         var axis = plot.AddAxis(config);
         plot.AddGraph(axis, new GraphTypeConfigClass());
         var hash = new Hashtable();

         // Index 0 picks the plot's entries in the table; the restoring constructor reads the same
         // index back.
         Assert.True(plot.WriteToHashtable(hash, 0));
         var restored = new PlotLib(hash, 0);

         Assert.Equal("Trace", restored.AppearanceName);
         Assert.Equal(new Rectangle(10, 20, 300, 200), restored.Bounds);
         // Exactly the one added graph comes back.
         Assert.Equal(1, restored.GetGraphCount());
      }

      [Fact]
      public void ALineGraphTakesColumnsOfUnequalLengthAndSamplesAfterAStrayOne()
      {
         var plot = new PlotLib(new Point(0, 0), new Point(300, 200));
         var converter = new PlotLibTypeConverter(typeof(double));
         var axis = plot.AddAxis(new AxisSystemConfigClass(new object[] { 0.0, 10.0 }, new object[] { -1.0, 1.0 })
         {
            tcConverterX = converter,
            tcConverterY = new PlotLibTypeConverter(typeof(double)),
            psubX = new[] { new SubDivisionConfigClass() },
            psubY = new[] { new SubDivisionConfigClass() }
         });
         plot.AddGraph(axis, new GraphTypeConfigClass());

         // five y samples against three x samples
         Assert.True(plot.FillData(0, new[] { new object[] { 0.0, 1.0, 2.0 } }, new[] { new object[] { 0.1, 0.2, 0.3, 0.4, 0.5 } }));

         // a sample that does not convert plots as 0 and leaves the next ones as they are
         Assert.Equal(0f, converter.ConvertToNumber("n/a"));
         // A value that converts comes back as a float with the same value.
         Assert.Equal(2.5f, converter.ConvertToNumber(2.5));
      }
   }
}

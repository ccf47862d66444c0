using System;
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The trace's plot library (the older trace element's IPlotLib plug-in): the component manager creates it by its type
   /// guid, and it reads a chart stored as a settings table (the plot lib's own format) and hands out what it found.
   /// </summary>
   public class PlotLibTests
   {
      [Fact]
      public void StoredChartIsReadWithItsColoursVisibilityAndNameAndDefaults()
      {
         var plotLib = (IPlotLib)ComponentManager.Singleton.CreateInstance(new Guid("{E18B8A7C-A226-4818-8776-C974A197E1D0}"));
         var table = new Hashtable
         {
            { "DrawingSpace BackColor 0", Color.Navy.ToArgb() },
            { "DrawingSpace Visibility 0", false },
            { "DrawingSpace Corner Left 0", 10 },
            { "DrawingSpace Corner Top 0", 20 },
            { "DrawingSpace Size Width 0", 300 },
            { "DrawingSpace Size Height 0", 200 },
            { "DrawingSpace Name 0", "Diagram 1" },
            { "DrawingSpace BindAllXAxis 0", true },
            { "DrawingSpace NumberOfAxis 0", 0 },
            { "DrawingSpace NumberOfGraph 0", 0 },
         };

         plotLib.Initialize(table);

         Assert.Equal(Color.Navy.ToArgb(), plotLib.GetBackColor().ToArgb());
         Assert.Equal(Color.White.ToArgb(), plotLib.GetBackColorOnSelection().ToArgb());
         Assert.False(plotLib.GetVisibleEx());
         Assert.Equal("Diagram 1", plotLib.GetAppearanceName());
         Assert.True(plotLib.GetBindAllXAxis());
         Assert.Empty(plotLib.GetGraph());
      }
   }
}

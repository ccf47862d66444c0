/*
 * Checks the trace appearance dialog's preview scaler, reached by reflection, against a default
 * appearance. The first call sets axis ranges on a time axis and two value axes; the second, after
 * switching the time axis to the fixed mode, sets the time axis alone. The same scaler and
 * appearance object are reused, so the second call sees the changed time axis settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The trace appearance dialog's preview scaling (Trace.Appearance.FixedScaler) on a trace packet's default appearance.</summary>
   public class TraceAppearancePreviewTests
   {
      /// <summary>
      /// Both internal types are looked up by full name with throwOnError true, so a renamed type
      /// fails the class's type initializer rather than a single assertion.
      /// </summary>
      private static readonly Type AppearanceSettings = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Objects.AppearanceSettings", true);
      private static readonly Type FixedScaler = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Appearance.FixedScaler", true);

      static TraceAppearancePreviewTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TraceAppearancePreviewTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The time axis spans 0 to its length in the fixed-length mode and its minimum to its maximum (held at
      /// the minimum) in the fixed mode; every value axis gets the common value axis' limits and tick spacing.</summary>
      [Fact]
      public void ThePreviewScalesTheTimeAxisByItsModeAndEveryValueAxisByTheCommonOne()
      {
         var appearance = (IAppearanceSettings)AppearanceSettings.GetMethod("CreateDefault", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
         appearance.TimeAxis.Mode = EAxisScaleMode.FixedLength;
         appearance.TimeAxis.Range = 10000;
         appearance.YAxisCommon.MinVal = -5;
         appearance.YAxisCommon.MaxVal = 20;
         ((IAxisSettings2)appearance.YAxisCommon).TickMarkFixedSpacing = true;
         // The scaler is built through its non-public constructor, which takes the appearance it
         // reads on each SetAxisRanges call.
         var scaler = (IAxisScaler)Activator.CreateInstance(FixedScaler, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { appearance }, null);

         var time = new PlotAxis(new PlotAxisConfig(PlotAxisConfig.EType.Time));
         var value = new PlotAxis(new PlotAxisConfig(PlotAxisConfig.EType.Val));
         var additionalValue = new PlotAxis(new PlotAxisConfig(PlotAxisConfig.EType.Val));
         // An empty diagram list is enough here; the expected ranges come from the appearance
         // alone.
         scaler.SetAxisRanges(new List<PlotAxis> { time, value, additionalValue }, new List<PlotDiagram>());

         Assert.Equal(0, time.Range.Min);
         Assert.Equal(10000, time.Range.Max);
         foreach (PlotAxis axis in new[] { value, additionalValue })
         {
            Assert.Equal(-5, axis.Range.Min);
            Assert.Equal(20, axis.Range.Max);
            Assert.True(axis.UseTickMarkFixedDistance);
         }

         appearance.TimeAxis.Mode = EAxisScaleMode.Fixed;
         appearance.TimeAxis.MinVal = 10;
         // Maximum below minimum: the expected range 10..10 shows the maximum is held at the
         // minimum instead of the axis being inverted.
         appearance.TimeAxis.MaxVal = 5;
         scaler.SetAxisRanges(new List<PlotAxis> { time }, new List<PlotDiagram>());
         Assert.Equal(10, time.Range.Min);
         Assert.Equal(10, time.Range.Max);
      }
   }
}

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.XYChart;
using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The XY chart's string measurer, which its call hands to the generated code's call structure: it measures an IEC
   /// string (up to its terminator) line by line and writes width, height and line count into the caller's wrappers.
   /// </summary>
   public class XYChartStringMeasureTests
   {
      private static char[] Measure(char[] text, ShortWrapper length, ShortWrapper height, ShortWrapper lines)
      {
         IXYChartStringApproxMeasure measurer = new XYChartStringApproxMeasure();
         return measurer.XYChartMeasureStringApproximately(new short[256], text, false, 0, "Arial", 12, 0, 1000, length, height, lines, null);
      }

      [Fact]
      public void TerminatedTextIsMeasuredLineByLine()
      {
         ShortWrapper length = new ShortWrapper(), height = new ShortWrapper(), lines = new ShortWrapper();

         char[] result = Measure("Axis\r\nlabel\0".ToCharArray(), length, height, lines);

         Assert.Equal(2, lines.value);
         Assert.True(length.value > 0);
         Assert.True(height.value > 0);
         Assert.StartsWith("Axis\r\nlabel", new string(result));
      }

      [Fact]
      public void TextWithoutTerminatorIsReturnedUnmeasuredAsOneLine()
      {
         ShortWrapper length = new ShortWrapper(), height = new ShortWrapper(), lines = new ShortWrapper();
         char[] text = "Axis".ToCharArray();

         char[] result = Measure(text, length, height, lines);

         Assert.Same(text, result);
         Assert.Equal(1, lines.value);
         Assert.Equal(0, length.value);
      }
   }
}

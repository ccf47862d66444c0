using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.XYChart;
using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using Moq;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The XY chart's helpers that its call hands to the generated code: the data provider and the string measurer.
   /// The data provider gives the axes, curves, level lines and fonts by their numbers; a number out of range gives none.
   /// The string measurer, which its call hands to the generated code's call structure: it measures an IEC
   /// string (up to its terminator) line by line and writes width, height and line count into the caller's wrappers.
   /// </summary>
   public class XYChartHelperTests
   {
      [Fact]
      public void DataProviderHandsOutAxesLevelLinesAndFontsByNumber()
      {
         var axisStructure = Mock.Of<IXYChartVisuStructAxis>();
         var labelFont = Mock.Of<IXYChartFont>();
         var levelLine = Mock.Of<IXYChartVisuStructLevelLine>();
         var levelFont = Mock.Of<IXYChartFont>();
         var axis = new XYChartAxis { StruAxis = axisStructure, Font = labelFont };
         axis.AddLvl(levelLine);
         axis.AddLvlFont(levelFont);
         var provider = new XYChartDataProvider { NumAxes = 1 };
         provider.AddAxis(axis);
         IXYChartDataProvider2 data = provider;

         Assert.Equal(1, data.GetNumberOfAxes(null));
         Assert.Same(axisStructure, data.GetPntAxis(0, null));
         Assert.Same(labelFont, data.GetAxisFontLabel(0, null));
         Assert.Same(levelLine, data.GetLineLevelStruct(0, 0, null));
         Assert.Same(levelFont, data.GetLineLevelFont(0, 0, null));
         Assert.Null(data.GetPntAxis(1, null));
         Assert.Null(data.GetLineLevelStruct(0, 1, null));
         Assert.Null(data.GetLineLevelFont(-1, 0, null));
         Assert.Null(data.GetDataProviderAxis(0, null));
      }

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

using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The trace configuration dialog's parts that came in: the trace's editor position calculator, the
   /// variable settings' graph type and the trend's format patterns.</summary>
   public class TraceConfigSettingsTests
   {
      private static readonly Guid PositionCalculatorTypeGuid = new Guid("{DF6123DF-B1B6-4A36-A150-C6E6EFF886A8}");

      static TraceConfigSettingsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TraceConfigSettingsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host's position calculator (the one the visual object's checker and refactoring ask for) carries a
      /// variable's index above the low byte of a per-variable position and reads it back; a position of the packet itself
      /// keeps no index.</summary>
      [Fact]
      public void ThePositionCalculatorCarriesTheVariableIndexOfPerVariablePositions()
      {
         var calculator = Assert.IsAssignableFrom<IEditorPositionCalculator>(ComponentManager.Singleton.CreateInstance(PositionCalculatorTypeGuid));

         EEditorPosition position = calculator.CalculateEditorPosition(EEditorPosition.TraceYMin, 3);
         Assert.Equal((long)EEditorPosition.MinimumVariable | 0x300, (long)position);
         Assert.Equal(EEditorPosition.MinimumVariable, calculator.DetermineEditorPosition(position, out int index));
         Assert.Equal(3, index);

         position = calculator.CalculateEditorPosition(EEditorPosition.TrendVariableName, 2);
         Assert.Equal(EEditorPosition.Variable, calculator.DetermineEditorPosition(position, out index));
         Assert.Equal(2, index);

         Assert.Equal(EEditorPosition.TriggerVariable, calculator.CalculateEditorPosition(EEditorPosition.TriggerVariable, 5));
         Assert.Equal(EEditorPosition.TriggerVariable, calculator.DetermineEditorPosition(EEditorPosition.TriggerVariable, out index));
         Assert.Equal(-1, index);
      }

      /// <summary>The trend's time and date format patterns start from the current culture's (the initial value providers
      /// the visual editor creates by the type guid an element property names), the time with its milliseconds.</summary>
      [Fact]
      public void TheTrendsFormatPatternsStartFromTheCulturesPatterns()
      {
         CultureInfo culture = Thread.CurrentThread.CurrentCulture;
         try
         {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var time = Assert.IsAssignableFrom<IInitialValueProvider>(ComponentManager.Singleton.CreateInstance(new Guid("{75F08C9B-2E89-447D-A28A-826A9BCA2C05}")));
            var date = Assert.IsAssignableFrom<IInitialValueProvider>(ComponentManager.Singleton.CreateInstance(new Guid("{DEB51002-F65A-44BF-A607-77172AFA1887}")));
            Assert.Equal("HH:mm:ss:ms", time.GetInitialValue(null));
            Assert.Equal("MM/dd/yyyy", date.GetInitialValue(null));
         }
         finally
         {
            Thread.CurrentThread.CurrentCulture = culture;
         }
      }

      /// <summary>The variable settings put a line kind and a point kind together into the variable's graph type, which the
      /// trace helpers split again into the same kinds; no line and no point falls back to a line with dots.</summary>
      [Fact]
      public void TheVariableSettingsGraphTypeSplitsBackIntoItsLineAndPointKind()
      {
         Assembly assembly = typeof(IVisualElem).Assembly;
         Type controller = assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Variable.VariableSettingsControlController", true);
         Type lineType = assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Variable.ELineType", true);
         Type pointType = assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Variable.EPointType", true);
         Type utils = assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Common.Utils", true);
         MethodInfo toGraph = controller.GetMethod("ConvertToGraphType", BindingFlags.Static | BindingFlags.NonPublic);
         MethodInfo toLine = utils.GetMethod("ConvertToLineType", BindingFlags.Static | BindingFlags.NonPublic);
         MethodInfo toPoint = utils.GetMethod("ConvertToPointType", BindingFlags.Static | BindingFlags.NonPublic);

         foreach (object line in Enum.GetValues(lineType))
         {
            foreach (object point in Enum.GetValues(pointType))
            {
               var graph = (EGraphType)toGraph.Invoke(null, new[] { line, point });
               if (line.ToString() == "None" && point.ToString() == "None")
               {
                  Assert.Equal(EGraphType.LineWithPoints, graph);
                  continue;
               }
               Assert.Equal(line, toLine.Invoke(null, new object[] { graph }));
               Assert.Equal(point, toPoint.Invoke(null, new object[] { graph }));
            }
         }
         Assert.Equal(EGraphType.StepWithCrosses, (EGraphType)toGraph.Invoke(null, new[] { Enum.Parse(lineType, "Step"), Enum.Parse(pointType, "Cross") }));
      }
   }
}

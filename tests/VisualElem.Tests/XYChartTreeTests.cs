using System;
using System.Reflection;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using Xunit;

namespace VisualElem.Tests
{
   public class XYChartTreeTests
   {
      private static object Create(string typeName, params object[] args)
      {
         Type type = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.XYChart.TreeView." + typeName, true);
         return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
      }

      /// <summary>An axis renamed in the XY chart dialog's tree takes a name of letters, digits, underscore and hyphen;
      /// a name with a blank is refused and the axis keeps its name.</summary>
      [Fact]
      public void AnAxisRenamedInTheChartTreeTakesOnlyAValidName()
      {
         var axis = new XYChartPropertiesAxis { AxisName = "Pressure" };
         object model = Create("XYTreeTableModel", new object[] { null });
         object node = Create("AxisNode", model, axis);
         MethodInfo setValue = node.GetType().GetMethod("SetValue");

         setValue.Invoke(node, new object[] { 0, Create("XYLabelTreeTableData", "Pressure_2", false) });
         Assert.Equal("Pressure_2", axis.AxisName);

         setValue.Invoke(node, new object[] { 0, Create("XYLabelTreeTableData", "Axis 3", false) });
         Assert.Equal("Pressure_2", axis.AxisName);
      }
   }
}

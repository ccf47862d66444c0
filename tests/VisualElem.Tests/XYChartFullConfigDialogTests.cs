using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   public class XYChartFullConfigDialogTests
   {
      private static readonly Guid PacketTypeGuid = new Guid("{FC9792CD-1F09-4064-921E-9BB0CEFF497F}");

      static XYChartFullConfigDialogTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(XYChartFullConfigDialogTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host's XY chart configurator (the full configuration dialog, as the element asks for it when it
      /// creates a chart's packet) gives a new packet the chart's defaults: an X axis, a Y axis and a curve drawn
      /// against it, a drawn background and a cursor.</summary>
      [Fact]
      public void TheHostsXYChartConfiguratorGivesANewPacketTheChartsDefaults()
      {
         var configurator = (IXYChartConfigurator2)ComponentManager.Singleton.GetSharedInstance(typeof(IXYChartConfigurator));
         var packet = (IXYChartPropertiesPacket)ComponentManager.Singleton.CreateInstance(PacketTypeGuid);

         configurator.SetDefaultPackageValues(packet, null);

         Assert.Equal("PELTELOR.ElreVia.VisualElem.XYChart.XYChartConfigDialog", configurator.GetType().FullName);
         Assert.Equal(new[] { "AxisX", "AxisY1" }, packet.Axes.Select(a => a.AxisName).ToArray());
         Assert.Equal(new[] { EXYAxisPosition.Axis_X, EXYAxisPosition.Axis_Left }, packet.Axes.Select(a => a.AxisPosition).ToArray());
         Assert.Equal("AxisY1", packet.Curves.Single().AxisToUse);
         Assert.Equal(EXYBackgroundType.DrawBackground, packet.BackgroundType);
         Assert.Equal(ECursorTypes.Vertical, packet.MainCursorType);
      }

      /// <summary>The configurator's code positions (as the visual object's search and refactoring use them): the
      /// variable of the chart's second curve is found at its curve position, and a replacement at that position
      /// changes only that curve's variable in the packet.</summary>
      [Fact]
      public void AVariableReplacedAtACurvesPositionChangesThatCurveInThePacket()
      {
         var configurator = (IXYChartConfigurator2)ComponentManager.Singleton.GetSharedInstance(typeof(IXYChartConfigurator));
         var packet = (IXYChartPropertiesPacket)ComponentManager.Singleton.CreateInstance(PacketTypeGuid);
         configurator.SetDefaultPackageValues(packet, null);
         IXYChartPropertiesCurve second = new PELTELOR.ElreVia.VisualElem.XYChart.Packet.XYChartPropertiesCurve();
         second.AxisToUse = "AxisY1";
         packet.Curves[0].CurveVariable = "PLC_PRG.stFirst";
         second.CurveVariable = "PLC_PRG.stCurve";
         packet.AddCurve(second);

         ushort position = configurator.CalculatePositionForCurve(EXYCodeGenPosition.CurveVariable, 2);
         Assert.Equal("PLC_PRG.stCurve", configurator.GetVariableNameFromPosition(packet, position));

         configurator.ReplaceVariableNameFromPosition(packet, position, 8, 7, "stSpeed");

         Assert.Equal("PLC_PRG.stSpeed", packet.Curves[1].CurveVariable);
         Assert.Equal("PLC_PRG.stFirst", packet.Curves[0].CurveVariable);
      }
   
      /// <summary>The XY chart's compare content provider and snippet context, as the visual editor's compare
      /// (VisualDiffHelper) gets them from the host: the compare tree of a chart packet holds its background, one node
      /// per curve and one per axis, each named as in the packet.</summary>
      [Fact]
      public void TheChartsCompareTreeHoldsItsBackgroundCurvesAndAxes()
      {
         var configurator = (IXYChartConfigurator2)ComponentManager.Singleton.GetSharedInstance(typeof(IXYChartConfigurator));
         var packet = (IXYChartPropertiesPacket)ComponentManager.Singleton.CreateInstance(PacketTypeGuid);
         configurator.SetDefaultPackageValues(packet, null);
         var context = (IXYChartPacketDiffGenericSnippetContext)ComponentManager.Singleton.CreateInstance(new Guid("{AD45F34A-13AA-456C-B732-E8F643840CA0}"));
         context.Packet = packet;
         var provider = (IDiffGenericSnippetProvider)ComponentManager.Singleton.CreateInstance(new Guid("{84C07BFC-BED5-4439-B57F-FCB454F58679}"));

         IDiffGenericNode tree = provider.GetTree(null, context);

         Assert.Equal(3, tree.ChildNodes.Count);
         Assert.Equal(new[] { "Curve1" }, tree.ChildNodes[1].ChildNodes.Select(n => n.GetString()).ToArray());
         Assert.Equal(new[] { "AxisX", "AxisY1" }, tree.ChildNodes[2].ChildNodes.Select(n => n.GetString()).ToArray());
         Assert.Same(packet, ((IXYChartPacketDiffContentProvider)provider).Packet);
      }
   }
}

using System;
using System.Collections.Generic;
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
      private static readonly Guid ResolutionListenerTypeGuid = new Guid("{F5216668-7FA1-4559-AA44-8E449E2CAD3B}");
      private const string TimePath = "m_Times.m_Times.m_paTimes.[{0}].m_liTime";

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

      private static readonly Guid PacketTypeGuid = new Guid("{FC9792CD-1F09-4064-921E-9BB0CEFF497F}");
      private static readonly Guid CurveTypeGuid = new Guid("{3781A81D-E140-48FA-B832-2227FEED0693}");

      /// <summary>The host creates the XY chart's property packet of a test visualization's chart with a drawn background;
      /// a curve inserted past the end is appended, one at a negative position is ignored; the packet's copy has its own
      /// copies of the curves and axes, with their names.</summary>
      [Fact]
      public void TheHostCreatesTheChartPacketWhoseCopyHasItsOwnCurvesAndAxes()
      {
         var packet = Assert.IsAssignableFrom<IXYChartPropertiesPacket2>(ComponentManager.Singleton.CreateInstance(PacketTypeGuid));
         Assert.Equal(EXYBackgroundType.DrawBackground, packet.BackgroundType);
         var first = (IXYChartPropertiesCurve)ComponentManager.Singleton.CreateInstance(CurveTypeGuid);
         first.CurveName = "Speed";
         var second = first.CloneInterface();
         second.CurveName = "Torque";
         packet.InsertCurve(0, first);
         packet.InsertCurve(7, second);
         packet.InsertCurve(-1, first.CloneInterface());
         packet.InsertAxis(0, new XYChartPropertiesAxis { AxisName = "Y" });

         IXYChartPropertiesPacket copy = ((XYChartPropertiesPacket)packet).CloneInterface();

         Assert.Equal(new[] { "Speed", "Torque" }, Array.ConvertAll(copy.Curves, c => c.CurveName));
         Assert.NotSame(packet.Curves[0], copy.Curves[0]);
         Assert.Equal("Y", copy.Axes[0].AxisName);
         Assert.NotSame(packet.Axes[0], copy.Axes[0]);
      }

      /// <summary>The time scheduler element of a test visualization: its members by path, as the element hands them
      /// to the listeners of its properties.</summary>
      private sealed class SchedulerElement : IVisualElemMemberProvider
      {
         internal readonly Dictionary<string, Member> Members = new Dictionary<string, Member>();

         public IVisualElemMember GetVisualElemMember(string stPath)
         {
            return GetVisualElemMember(stPath, false, null);
         }

         public IVisualElemMember GetVisualElemMember(string stPath, bool bCreate, object initValue)
         {
            Member member;
            return Members.TryGetValue(stPath, out member) ? member : null;
         }
      }

      private sealed class Member : IVisualElemMember
      {
         public object Value { get; set; }
         public long Id { get; set; }
      }

      private static SchedulerElement SchedulerWithTimes(params object[] times)
      {
         var element = new SchedulerElement();
         for (int i = 0; i < times.Length; i++)
            element.Members[string.Format(TimePath, i)] = new Member { Value = times[i] };
         return element;
      }

      private static object TimeAt(SchedulerElement element, int index)
      {
         return element.Members[string.Format(TimePath, index)].Value;
      }

      /// <summary>The host creates the listener of the scheduler's resolution property by its type guid; when the
      /// property changes to microseconds (1) every time of the element is converted from milliseconds, a member that
      /// holds no time is left as it is, and no regeneration is asked for.</summary>
      [Fact]
      public void ChangingTheResolutionToMicrosecondsConvertsTheSchedulersTimes()
      {
         var listener = Assert.IsAssignableFrom<IComplexPropertyChangeListener>(ComponentManager.Singleton.CreateInstance(ResolutionListenerTypeGuid));
         SchedulerElement element = SchedulerWithTimes(1500L, "none", 2L);
         object newValue = 1;

         bool bRegenerate = listener.PropertyChanged(element, Guid.NewGuid(), null, null, 0L, null, ref newValue);

         Assert.False(bRegenerate);
         Assert.Equal(1500000L, TimeAt(element, 0));
         Assert.Equal("none", TimeAt(element, 1));
         Assert.Equal(2000L, TimeAt(element, 2));
      }

      /// <summary>Any other resolution (or a value that is no number) means milliseconds: the times are divided and
      /// lose what lies below a millisecond.</summary>
      [Fact]
      public void ChangingTheResolutionBackToMillisecondsDropsTheMicroseconds()
      {
         var listener = Assert.IsAssignableFrom<IComplexPropertyChangeListener>(ComponentManager.Singleton.CreateInstance(ResolutionListenerTypeGuid));
         SchedulerElement element = SchedulerWithTimes(1500999L);
         object newValue = "ms";

         listener.PropertyChanged(element, Guid.Empty, null, null, 0L, null, ref newValue);

         Assert.Equal(1500L, TimeAt(element, 0));
      }
   }
}

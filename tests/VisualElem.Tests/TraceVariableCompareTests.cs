/*
 * Builds a trace packet holding two variables through the component host, hands its variable list
 * to a snippet context and asks a content provider for the compare tree. The provider's parent is
 * a mock that returns this packet for any object. The test then finds the one node whose simple
 * value is 1.5 and assigns a new value through it. It checks that the write lands in the packet's
 * second variable and leaves the first one as it was.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.ProjectCompare;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The trace variables' compare (content provider and snippet context as the host creates them).</summary>
   public class TraceVariableCompareTests
   {
      private static readonly Guid TracePacketTypeGuid = new Guid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}");
      private static readonly Guid TraceVariableTypeGuid = new Guid("{0EB41098-5220-4127-8787-FE04D49C366B}");

      static TraceVariableCompareTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TraceVariableCompareTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The compare tree holds one node per traced variable with its settings; a minimum warning threshold taken
      /// over from the other side is written into the variable of the packet the compare's parent hands out.</summary>
      [Fact]
      public void AnAcceptedVariableSettingIsWrittenIntoThePacket()
      {
         var packet = (ITraceMgrPacket)ComponentManager.Singleton.CreateInstance(TracePacketTypeGuid);
         var first = (ITraceMgrVariable)ComponentManager.Singleton.CreateInstance(TraceVariableTypeGuid);
         var second = (ITraceMgrVariable)ComponentManager.Singleton.CreateInstance(TraceVariableTypeGuid);
         first.VariableName = "PLC_PRG.rSpeed";
         second.VariableName = "PLC_PRG.rTorque";
         // Only the second variable gets 1.5, so the lookup by value below finds a single node;
         // the first keeps its default, which the last assertion expects to be 0.
         second.MinWarningArea = 1.5f;
         packet.Variables = new[] { first, second };
         var context = (ITraceMgrVariableDiffGenericSnippetContext)ComponentManager.Singleton.CreateInstance(new Guid("{B50AC343-8FFC-416D-8042-F9E7FC60D032}"));
         context.SetVariables(packet.Variables);
         var provider = (IDiffGenericSnippetProvider)ComponentManager.Singleton.CreateInstance(new Guid("{6460ACC1-7A18-43FB-A5EC-F6444B61C664}"));
         var parent = new Mock<ITraceMgrPacketDiffGenericContentProvider>();
         // It.IsAny makes the mock hand out this packet whatever object the provider passes, so a
         // value assigned in the tree can be seen in the packet.
         parent.Setup(p => p.GetPacket(It.IsAny<IObject>())).Returns(packet);
         provider.Parent = parent.Object;

         IDiffGenericNode tree = provider.GetTree(null, context);

         Assert.Equal(2, tree.ChildNodes.Count);
         // ChildNodes[1] is the second variable's node; its settings sit one level further down,
         // so SelectMany flattens them, and Single throws on zero or several matches.
         IDiffGenericNode minimum = tree.ChildNodes[1].ChildNodes.SelectMany(t => t.ChildNodes)
            .Single(n => n is IDiffGenericNodeWithSimpleValue && Equals(((IDiffGenericNodeWithSimpleValue)n).Value, 1.5f));
         ((IDiffGenericNodeWithSimpleValue)minimum).AssignValue(null, 4.25f);
         // Reading through packet.Variables, not the node, shows that the assignment reached the
         // packet itself.
         Assert.Equal(4.25f, packet.Variables[1].MinWarningArea);
         Assert.Equal(0f, packet.Variables[0].MinWarningArea);
      }
   }
}

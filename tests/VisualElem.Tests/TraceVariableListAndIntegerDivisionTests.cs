using System;
using System.IO;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.ProjectCompare;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>Trace variable lists and integer division that gave a wrong result or lost data.</summary>
   public class TraceVariableListAndIntegerDivisionTests
   {
      private static readonly Guid TracePacketTypeGuid = new Guid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}");
      private static readonly Guid TraceVariableTypeGuid = new Guid("{0EB41098-5220-4127-8787-FE04D49C366B}");
      private static readonly Guid VariableContextTypeGuid = new Guid("{B50AC343-8FFC-416D-8042-F9E7FC60D032}");
      private static readonly Guid VariableProviderTypeGuid = new Guid("{6460ACC1-7A18-43FB-A5EC-F6444B61C664}");

      static TraceVariableListAndIntegerDivisionTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TraceVariableListAndIntegerDivisionTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static ITraceMgrVariable Variable(string stName)
      {
         var variable = (ITraceMgrVariable)ComponentManager.Singleton.CreateInstance(TraceVariableTypeGuid);
         variable.VariableName = stName;
         return variable;
      }

      private static IDiffGenericNode CompareTree(ITraceMgrPacket packet, ITraceMgrVariable[] variables)
      {
         var context = (ITraceMgrVariableDiffGenericSnippetContext)ComponentManager.Singleton.CreateInstance(VariableContextTypeGuid);
         context.SetVariables(variables);
         var provider = (IDiffGenericSnippetProvider)ComponentManager.Singleton.CreateInstance(VariableProviderTypeGuid);
         var parent = new Mock<ITraceMgrPacketDiffGenericContentProvider>();
         parent.Setup(p => p.GetPacket(It.IsAny<IObject>())).Returns(packet);
         provider.Parent = parent.Object;
         return provider.GetTree(null, context);
      }

      /// <summary>Taking over the other side's variable list (one variable added, two removed) in one accept leaves
      /// exactly the other side's variables in the packet.</summary>
      [Fact]
      public void AcceptingInsertionsAndDeletionsTogetherGivesTheOtherSidesVariables()
      {
         var packet = (ITraceMgrPacket)ComponentManager.Singleton.CreateInstance(TracePacketTypeGuid);
         packet.Variables = new[] { Variable("PLC_PRG.rSpeed"), Variable("PLC_PRG.rTorque"), Variable("PLC_PRG.rCurrent") };
         IDiffGenericNode left = CompareTree(packet, packet.Variables);
         IDiffGenericNode right = CompareTree(null, new[] { Variable("PLC_PRG.rSpeed"), Variable("PLC_PRG.rPosition") });
         // The compare view numbers the merged list: rSpeed 0, rTorque 1, rCurrent 2 (left only), rPosition 3 (right only).
         var inserted = (IDiffGenericListMemberNode)right.ChildNodes[1];
         inserted.VirtualIndex = 3;
         var deleted = new[] { (IDiffGenericListMemberNode)left.ChildNodes[1], (IDiffGenericListMemberNode)left.ChildNodes[2] };

         ((IDiffGenericListNode)left).InsertAndDeleteFromList(null, new[] { inserted }, deleted);

         Assert.Equal(new[] { "PLC_PRG.rSpeed", "PLC_PRG.rPosition" }, packet.Variables.Select(v => v.VariableName).ToArray());
      }

      /// <summary>A duplicated traced variable (as the trace configuration copies a variable row) keeps its description
      /// text.</summary>
      [Fact]
      public void ADuplicatedVariableKeepsItsDescriptionText()
      {
         var variable = (TraceMgrVariable)Variable("PLC_PRG.rSpeed");
         variable.DescriptionText = "Motor speed";

         var copy = (TraceMgrVariable)typeof(TraceMgrVariable).GetMethod("Duplicate", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(variable, null);

         Assert.Equal("Motor speed", copy.DescriptionText);
      }

      /// <summary>A wider integer divided by a Byte divides the whole value: UInt16 300 / Byte 2 is 150 and Int32 1000 /
      /// Byte 10 is 100.</summary>
      [Fact]
      public void AWiderIntegerDividedByAByteDividesTheWholeValue()
      {
         Type typeSafeInteger = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.TypeSafeInteger", true);
         MethodInfo divide = typeSafeInteger.GetMethod("op_Division", BindingFlags.Static | BindingFlags.Public);
         Func<object, object, object> quotient = (op1, op2) => divide.Invoke(null, new[] { Activator.CreateInstance(typeSafeInteger, op1), op2 });

         Assert.Equal((UInt16)150, quotient((UInt16)300, (Byte)2));
         Assert.Equal(100, quotient(1000, (Byte)10));
      }
   }
}

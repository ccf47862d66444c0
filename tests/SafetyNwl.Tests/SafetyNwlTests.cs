/*
 * Tests the host's safety network plug-ins as the component manager loads them from the test
 * folder. It covers the general checker's rule on item ids, and the safety implementation object's
 * network list, change events, position texts and owner declarations. It also covers the network
 * builder, which turns an expression tree into box trees. The expressions are Moq mocks whose
 * AcceptVisitor calls back into the visitor, so the builder walks them as it would a parsed
 * expression.
 */
using System;
using System.IO;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Safety.NWLObject;
using Xunit;

namespace SafetyNwl.Tests
{
   public class SafetyNwlTests
   {
      private static readonly Guid GeneralNWLCheckerTypeGuid = new Guid("{7B37A43D-95E4-4B29-B708-1D6F7C9FD4AB}");
      private static readonly Guid NetworkTypeGuid = new Guid("{1049FE60-A863-49e9-BDB7-E395AF8B21EB}");
      private static readonly Guid BoxTreeOperandTypeGuid = new Guid("{C40C8C53-D061-4611-B830-313A150F6368}");
      private static readonly Guid SafetyNWLImplementationObjectTypeGuid = new Guid("{CF2CFCE8-D0F1-4ec1-8159-87ED6EC03282}");

      /// <summary>The plug-ins (the safety implementation, the parts it references) sit beside the tests.</summary>
      static SafetyNwlTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyNwlTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// The cast throws InvalidCastException if the component made for the guid does not implement
      /// T, so a wrong guid fails at once.
      /// </summary>
      private static T Create<T>(Guid typeGuid) => (T)ComponentManager.Singleton.CreateInstance(typeGuid);

      /// <summary>A safety network of the host's making with two operand trees; the items get the ids given.</summary>
      private static INetwork4 Network(long idNetwork, long idTree1, long idOperand1, long idTree2, long idOperand2)
      {
         // Every item gets its own id as given, so Network(1, 2, 3, 4, 5) holds the network 1,
         // trees 2 and 4, and operands 3 and 5.
         var network = Create<INetwork4>(NetworkTypeGuid);
         network.Id = idNetwork;
         foreach (var ids in new[] { (idTree1, idOperand1), (idTree2, idOperand2) })
         {
            var tree = Create<IBoxTreeOperand>(BoxTreeOperandTypeGuid);
            tree.Id = ids.Item1;
            tree.Operand.Id = ids.Item2;
            network.AppendTree(tree);
         }
         return network;
      }

      private static bool Check(INetwork network, CheckingOptions options)
      {
         var checker = Create<INWLChecker>(GeneralNWLCheckerTypeGuid);
         checker.Initialize(options);
         return checker.Check(network);
      }

      [Fact]
      public void TheHostsCheckerPassesANetworkWhoseItemsHaveTheirOwnIds()
      {
         Assert.True(Check(Network(1, 2, 3, 4, 5), CheckingOptions.None));
      }

      [Fact]
      public void ANetworkWithTwoItemsOfOneIdFailsTheCheck()
      {
         // The second operand reuses 2, the first tree's id, so the duplicate spans a tree and an
         // operand.
         Assert.False(Check(Network(1, 2, 3, 4, 2), CheckingOptions.None));
      }

      [Fact]
      public void ItemsWithoutIdCountAsDuplicatesUnlessDummyIdsAreSkipped()
      {
         // Both operands carry -1: with CheckingOptions.None the two collide, while CheckDummyIds
         // lets the check pass.
         INetwork4 network = Network(1, 2, -1, 4, -1);
         Assert.False(Check(network, CheckingOptions.None));
         Assert.True(Check(network, CheckingOptions.CheckDummyIds));
      }

      [Fact]
      public void TheHostsSafetyNetworkListKeepsItsNetworksTellsItsChangesAndNamesAPosition()
      {
         var implObj = Create<ISafetyNWLImplementationObject>(SafetyNWLImplementationObjectTypeGuid);
         var changes = new System.Collections.Generic.List<NetworkEventArgs>();
         implObj.Changed += (sender, e) => changes.Add(e);

         INetwork4 first = Network(1, 2, 3, 4, 5), second = Network(10, 11, 12, 13, 14);
         implObj.AppendNetwork(first);
         implObj.InsertNetwork(0, second);
         // This append raises no Changed event, which is why only two changes are recorded for
         // three networks.
         implObj.AppendNetworkWithoutUpdate(Network(20, 21, 22, 23, 24));

         Assert.Equal(new INetwork[] { second, first }, implObj.NetworkList.Take(2));
         Assert.Equal(3, implObj.NetworkList.Length);
         // Both changes carry index 0: the append goes into an empty list and the insert is at 0
         // by its argument.
         Assert.Equal(new[] { 0, 0 }, changes.Select(c => c.Index));
         // Id 5 is the operand of the second tree in first, which the insert moved to index 1,
         // shown as Network 2 because the text counts from one.
         Assert.Equal("Network 2 / '???'", implObj.GetPositionText(5));   // a new operand's placeholder
         Assert.Equal("Unknown Position", implObj.GetPositionText(99));

         // Removing index 0 drops second, so first moves up to 0 and the last change is a delete.
         implObj.RemoveNetwork(0);
         Assert.Same(first, implObj.GetNetwork(0));
         Assert.Equal(NetworkOperation.Delete, changes.Last().Operation);
      }

      [Fact]
      public void TheOwnersExternalDeclarationAndItsLocalsAreFoundButAFunctionBlocksLocalsOnlyWhenAsked()
      {
         var entries = new System.Collections.Generic.List<ISafetyDeclarationTableEntry>
         {
            Mock.Of<ISafetyDeclarationTableEntry>(e => e.Name == "bEStop" && e.Scope == "VAR_EXTERNAL" && e.Type == "SAFEBOOL" && e.Comment == "emergency stop"),
            Mock.Of<ISafetyDeclarationTableEntry>(e => e.Name == "bLocal" && e.Scope == "VAR" && e.Type == "SAFEBOOL"),
            Mock.Of<ISafetyDeclarationTableEntry>(e => e.Name == "bOff" && e.Scope == "VAR" && e.OutCommented),
         };
         var owner = Mock.Of<ISafetyPOUObject>(p => p.POUType == "FUNCTION_BLOCK" && p.POULevel == "Extended"
            && p.Interface == Mock.Of<ISafetyVarDeclObject>(d => d.TableEntries == entries));
         var implObj = Create<ISafetyNWLImplementationObject>(SafetyNWLImplementationObjectTypeGuid);
         implObj.OwnerObject = owner;

         string stType, stComment;
         // The lookup ignores case, so BESTOP finds bEStop, and only the VAR_EXTERNAL entry
         // counts, so bLocal is not found.
         Assert.True(implObj.FindVarExternalDeclaration("BESTOP", out stType, out stComment));
         Assert.Equal("SAFEBOOL", stType);
         Assert.Equal("emergency stop", stComment);
         Assert.False(implObj.FindVarExternalDeclaration("bLocal", out stType, out stComment));
         // The commented-out bOff is not among the local names; with true no name comes back for
         // this FUNCTION_BLOCK owner.
         Assert.Equal(new[] { "bLocal" }, implObj.GetLocalVariableNames(false));
         Assert.Empty(implObj.GetLocalVariableNames(true));
         Assert.True(implObj.IsOwnerSafetyExtendedPOUObject());
         Assert.False(implObj.IsOwnerSafetyBasicPOUObject());
      }

      private static IExpression Visited<T>(Mock<T> expression, Action<IExprVisitor> visit) where T : class, IExpression
      {
         // Each mock hands the visitor to the action, which calls the visit overload for the
         // mock's own kind, as double dispatch needs.
         expression.Setup(e => e.AcceptVisitor(It.IsAny<IExprVisitor>())).Callback(visit);
         return expression.Object;
      }

      private static IExpression Variable(string stName)
      {
         var variable = new Mock<IVariableExpression>();
         variable.Setup(v => v.ToString()).Returns(stName);
         return Visited(variable, v => v.visit(variable.Object));
      }

      private static IExpression Op(Operator code, params IExpression[] operands)
      {
         var op = new Mock<IOperatorExpression>();
         op.Setup(o => o.Code).Returns(code);
         op.Setup(o => o.Operands).Returns(operands);
         return Visited(op, v => v.visit(op.Object));
      }

      [Fact]
      public void ANegatedAndInsideAnAndStaysABoxOfItsOwn()
      {
         var builder = new _3S.ElreVia.Safety.NWLImplementation.NetworkBuilder(Guid.Empty);
         // Builds a AND NOT (b AND c); the negated inner AND stays a separate input box with its
         // negation flag.
         Op(Operator.And, Variable("a"), Op(Operator.Neg, Op(Operator.And, Variable("b"), Variable("c")))).AcceptVisitor(builder);

         IBoxTree[] inputs = ((IBoxTreeBox)builder.GetTree()).InputItemList;
         Assert.Equal("a", ((IBoxTreeOperand)inputs[0]).Operand.OperandExpr);
         var negated = (IBoxTreeBox)inputs[1];
         Assert.True(((IFlags2)negated.Flags).Negation2);
         Assert.Equal(new[] { "b", "c" }, negated.InputItemList.Select(i => ((IBoxTreeOperand)i).Operand.OperandExpr));
         // Had the inner AND been merged into the outer one, there would be three inputs: a, b and
         // c.
         Assert.Equal(2, inputs.Length);
      }
   }
}

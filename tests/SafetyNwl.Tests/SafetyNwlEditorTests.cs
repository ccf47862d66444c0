using System;
using System.Collections.Generic;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.SafetyNWLEditor;
using Xunit;

namespace SafetyNwl.Tests
{
   /// <summary>The safety NWL editor's declaration collector over the operands of the host's safety network items.</summary>
   public class SafetyNwlEditorTests
   {
      private static readonly Guid BoxTreeOperandTypeGuid = new Guid("{C40C8C53-D061-4611-B830-313A150F6368}");

      static SafetyNwlEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyNwlEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IBoxTreeOperand Operand(string stExpression, bool bJump = false)
      {
         var tree = (IBoxTreeOperand)ComponentManager.Singleton.CreateInstance(BoxTreeOperandTypeGuid);
         tree.Operand.OperandExpr = stExpression;
         tree.Operand.Flags.Jump = bJump;
         return tree;
      }

      [Fact]
      public void TheCollectorTakesTheInstanceOfAMemberAndNoJumpLabel()
      {
         var collector = new BoxTreeDeclCollector(new HashSet<string> { "bKnown" });

         foreach (IBoxTreeOperand tree in new[] { Operand("TON1.Q"), Operand("bStart"), Operand("Label1", bJump: true), Operand("") })
            tree.Visit(collector);

         Assert.Equal(new HashSet<string> { "bKnown", "TON1", "bStart" }, collector.CollectedVars);
      }

      /// <summary>A branch whose source (the initial sub network) stands behind its destination: the sorter puts the
      /// source first and keeps both. (The network's clone is a new network, as the host's deep duplication makes it.)</summary>
      [Fact]
      public void TheSorterStartsWithTheInitialSubNetworkWhereverItStands()
      {
         IBoxTreeDemux destination = APEnvironment.CreateBoxTreeDemux(), source = APEnvironment.CreateBoxTreeDemux();
         destination.VarId = source.VarId = 1;
         source.SetInputTree(0, Operand("bStart"));
         IBoxTreeBox box = APEnvironment.CreateBoxTreeBox();
         box.AppendInputItem(destination);
         var trees = new IBoxTree[] { box, source };
         var network = new Mock<INetwork>();
         network.Setup(n => n.NetworkItemCount).Returns(trees.Length);
         network.Setup(n => n.GetTree(It.IsAny<int>())).Returns((int i) => trees[i]);
         network.As<ICloneable>().Setup(c => c.Clone()).Returns(() => APEnvironment.CreateNetwork());

         INetwork sorted = new SubnetworkSorter(network.Object).GetSortedNetwork();

         Assert.Same(source, sorted.GetTree(0));
         Assert.Same(box, sorted.GetTree(1));
      }
   }
}

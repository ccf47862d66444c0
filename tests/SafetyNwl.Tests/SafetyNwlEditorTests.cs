using System;
using System.Collections.Generic;
using System.IO;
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
   }
}

/*
 * Checks how the checker's structured-text generator writes an AND expression whose operands are
 * an assignment and a variable. Each mocked expression answers AcceptVisitor by calling the
 * visitor's visit for its own type, so the generator walks the tree as it would real expressions.
 */
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject.VisualizationChecking;
using Moq;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The visualization checker's structured text of an expression (ExprementSTGeneratorBase).</summary>
   public class ExprementSTGeneratorTests
   {
      private static IExpression Variable(string stName)
      {
         var variable = new Mock<IVariableExpression>();
         variable.Setup(v => v.Name).Returns(stName);
         // Routing AcceptVisitor back to the visitor lets the generator read the variable's name
         // through the same double dispatch as a real expression.
         variable.Setup(v => v.AcceptVisitor(It.IsAny<IExprVisitor>())).Callback<IExprVisitor>(visitor => visitor.visit(variable.Object));
         return variable.Object;
      }

      private static string Generate(Operator assignmentKind)
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ExprementSTGeneratorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         var assign = new Mock<IAssignmentExpression>();
         assign.Setup(a => a.KindOf).Returns(assignmentKind);
         assign.Setup(a => a.LValue).Returns(Variable("xA"));
         assign.Setup(a => a.RValue).Returns(Variable("xB"));
         assign.Setup(a => a.AcceptVisitor(It.IsAny<IExprVisitor>())).Callback<IExprVisitor>(visitor => visitor.visit(assign.Object));
         var and = new Mock<IOperatorExpression>();
         and.Setup(o => o.Code).Returns(Operator.And);
         and.Setup(o => o.Operands).Returns(new[] { assign.Object, Variable("xC") });

         var generator = new ExprementSTGeneratorBase();
         // Only the AND node is visited directly; its operands are reached through their own
         // AcceptVisitor setups.
         generator.visit(and.Object);
         return generator.Result;
      }

      /// <summary>An operator of the function list is written as a call of its operands; an assignment inside it gets
      /// parentheses, and the reverse assignment writes its target last.</summary>
      [Fact]
      public void OperatorIsWrittenAsCallAndReverseAssignmentWritesItsTargetLast()
      {
         // With LValue xA and RValue xB, Assignment gives "(xA := xB)" and ReverseAssignment gives
         // "(xB =: xA)", each wrapped as an argument of AND.
         Assert.Equal("AND((xA := xB), xC)", Generate(Operator.Assignment));
         Assert.Equal("AND((xB =: xA), xC)", Generate(Operator.ReverseAssignment));
      }
   }
}

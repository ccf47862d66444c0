using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject.VisualizationChecking;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The visualization checker's structured text of a call (ExprementSTGeneratorBase).</summary>
   public class VisualizationCheckingCallTests
   {
      private static IExpression Variable(string stName)
      {
         var variable = new Mock<IVariableExpression>();
         variable.Setup(v => v.Name).Returns(stName);
         variable.Setup(v => v.AcceptVisitor(It.IsAny<IExprVisitor>())).Callback<IExprVisitor>(visitor => visitor.visit(variable.Object));
         return variable.Object;
      }

      private static IAssignmentExpression Argument(string stValue)
      {
         return Mock.Of<IAssignmentExpression>(a => a.KindOf == Operator.Assignment && a.RValue == Variable(stValue));
      }

      /// <summary>A conditional call with an input and an output is written as CALC(condition, callee(input, output)):
      /// the output follows the input after a comma, and the CALC parenthesis is closed.</summary>
      [Fact]
      public void ConditionalCallWithInputAndOutputIsBalanced()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualizationCheckingCallTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         var call = new Mock<ICallExpression>();
         call.Setup(c => c.Condition).Returns(Variable("xEnable"));
         call.Setup(c => c.Callee).Returns(Variable("fbCheck"));
         call.Setup(c => c.InputAssigns).Returns(new[] { Argument("iIn") });
         call.Setup(c => c.OutputAssigns).Returns(new[] { Argument("iOut") });

         var generator = new ExprementSTGeneratorBase();
         generator.visit(call.Object);

         Assert.Equal("CALC(xEnable, fbCheck(iIn, iOut))", generator.Result);
      }
   }
}

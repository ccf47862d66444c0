/*
 * Checks the online expression interpreter that the component manager creates. The literal "42"
 * must parse to a constant whose value is 42L and whose state is Good. The incomplete "42 +" must
 * raise OnlineExpressionException with the exact syntax-error message.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using Xunit;

namespace OnlineExpression.Tests
{
   public class OnlineExpressionInterpreterTests
   {
      [Fact]
      public void ConstantExpressionIsEvaluatedAndSyntaxErrorIsReported()
      {
         IOnlineExpressionInterpreter3 interpreter = (IOnlineExpressionInterpreter3)ComponentManager.Singleton.CreateInstance(new Guid("{74BD639F-0497-4248-B2B8-132C7ACCB89F}"));
         GC.KeepAlive(typeof(TestLanguageModel));

         IOnlineExpression expression = interpreter.Parse(Guid.NewGuid(), "42");
         Assert.True(expression.Constant);
         Assert.Equal(42L, expression.Value);
         Assert.Equal(PELTELOR.ElreVia.Core.Online.VarRefState.Good, expression.State);

         // A trailing operator leaves the expression incomplete. The whole message text is
         // compared, so any change to its wording fails this test.
         OnlineExpressionException ex = Assert.Throws<OnlineExpressionException>(() => interpreter.Parse(Guid.NewGuid(), "42 +"));
         Assert.Equal("There is an syntax error in your Expression '42 +'", ex.Message);
      }
   }
}

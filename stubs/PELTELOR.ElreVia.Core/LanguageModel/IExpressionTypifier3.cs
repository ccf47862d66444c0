// Stand-in for the IDE platform's language model (the host's compiler is not rebuilt): the typifier version that
// hands back the messages of typifying an expression or a statement, as the visual object's visualization checker
// (666) calls it. Called members only.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A typifier that reports the messages of typifying an expression or a statement.</summary>
   [ReleasedInterface]
   public interface IExpressionTypifier3 : IExpressionTypifier2
   {
      void TypifyExpression(IExpression expression, out IEnumerable<IMessage> messages);

      void TypifyStatement(IStatement statement, out IEnumerable<IMessage> messages);
   }
}

// Stand-in for the IDE platform host (not rebuilt): the language-model types that the CFC object
// interfaces (095) name. No built caller uses a member of them.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface IStatement
   {
      void AcceptVisitor(IExprVisitor visitor);
   }

   [ReleasedInterface]
   public interface ISequenceStatement : IStatement
   {
      IStatement[] Statements { get; }

      void AddStatement(IStatement statement);

      void InsertStatement(int nIndex, IStatement statement);
   }

   [ReleasedInterface]
   public partial interface IAssignmentExpression : IExpression
   {
   }

   /// <summary>The context of one pre-compile run.</summary>
   [ReleasedInterface]
   public partial interface IPreCompileContext
   {
   }
}

// Stand-in for the IDE platform host (not rebuilt): the language-model types that the CFC object
// interfaces (095) name. No built caller uses a member of them.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   /// <summary>A statement of a parsed program: a node like an expression (visited through IExprement).</summary>
   public partial interface IStatement : IExprement
   {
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

// Stand-in for the IDE platform's members that the task editor (part 407) and its profiler call and that no part
// declares: the statement parser and typifier the profiler instruments code with, the loop bodies and comment text
// its visitors read, the compile context's time stamps and the signature's callees its call tree is built from, and the
// value-bar renderer of its watch view. The host's compiler is not
// rebuilt: the versions below are the contracts a language model implements. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface IExpressionTypifier7 : IExpressionTypifier2
   {
      /// <summary>Types the expressions of the statement in the typifier's application and signature.</summary>
      void TypifyStatement(IStatement statement);
   }

   [ReleasedInterface]
   public interface IWhileStatement2 : IWhileStatement
   {
      IStatement Controlled { get; }
   }

   [ReleasedInterface]
   public interface IRepeatStatement2 : IRepeatStatement
   {
      IStatement Controlled { get; }
   }

   [ReleasedInterface]
   public interface IForStatement2 : IForStatement
   {
      IStatement Controlled { get; }
   }

   [ReleasedInterface]
   public interface ICommentStatement2 : ICommentStatement
   {
      /// <summary>The comment's text, without its delimiters.</summary>
      string Text { get; }
   }

   [ReleasedInterface]
   public interface ISignature8 : ISignature7
   {
      /// <summary>The ids of the signatures this signature calls.</summary>
      int[] CalleeIds { get; }
   }

   [ReleasedInterface]
   public interface ICompileContext21 : ICompileContext20
   {
      /// <summary>Moves on each build of the application.</summary>
      long TimeStampContext { get; }

      /// <summary>Moves on each build of the pool the application uses.</summary>
      long TimeStampPool { get; }
   }

   public static class TaskEditorLanguageModelExtensions
   {
      extension(IExpressionTypifier typifier)
      {
         public void TypifyStatement(IStatement statement) => ((IExpressionTypifier7)typifier).TypifyStatement(statement);
      }

      extension(IWhileStatement statement)
      {
         public IStatement Controlled => ((IWhileStatement2)statement).Controlled;
      }

      extension(IRepeatStatement statement)
      {
         public IStatement Controlled => ((IRepeatStatement2)statement).Controlled;
      }

      extension(IForStatement statement)
      {
         public IStatement Controlled => ((IForStatement2)statement).Controlled;
      }

      extension(ICommentStatement statement)
      {
         public string Text => ((ICommentStatement2)statement).Text;
      }

      extension(ISignature signature)
      {
         public int[] CalleeIds => ((ISignature8)signature).CalleeIds;
      }

      extension(ICompileContext context)
      {
         public long TimeStampContext => ((ICompileContext21)context).TimeStampContext;

         public long TimeStampPool => ((ICompileContext21)context).TimeStampPool;
      }

      extension(ICompileContextCommon context)
      {
         public ICompiledPOU GetCompiledPOU(Guid objectGuid) => ((ICompileContext)context).GetCompiledPOU(objectGuid);
      }

      extension(ILanguageModelManager manager)
      {
         public ICompileContext GetCompileContext(Guid guidApplication) => ((ILanguageModelManager21)manager).GetCompileContext(guidApplication);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>Draws a cell's fractions as bars; the stand-in draws as its label renderer does.</summary>
   public class ValueBarTreeTableViewRenderer : LabelTreeTableViewRenderer
   {
      public static readonly ValueBarTreeTableViewRenderer ValueBar = new ValueBarTreeTableViewRenderer();

      public ValueBarTreeTableViewRenderer() : base(false) { }
   }
}

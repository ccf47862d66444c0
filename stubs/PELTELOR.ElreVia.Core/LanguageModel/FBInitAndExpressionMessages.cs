// Stand-in for the IDE platform (the host, not rebuilt): the host pieces the visual object's code generators (666)
// name and no other host piece gives: the signature flag value of its extendable FB_Init method (Superordinates), and a
// compiler message attached to an expression (a literal of an initialization list) rather than to a statement.
// Called members only.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The signature flag values the host's superordinate components write into the signatureflag attribute.</summary>
   public static class Superordinates
   {
      /// <summary>
      /// The flag of the visual object's generated FB_Init method that may be extended. No file gives its number: the next
      /// bit above the signatureflag attribute values that the files write (0x40000, 0x2000000, 0x40000000).
      /// </summary>
      public const long VISUAL_OBJECT_CODEGENERATION_METHOD_INIT_EXTENDABLE = 0x80000000L;
   }

   /// <summary>The builder member of the visual object's generators that no other builder version holds.</summary>
   [ReleasedInterface]
   public interface ILanguageModelBuilderExpressionMessages
   {
      /// <summary>Attaches a compiler message to an expression.</summary>
      void CreateCompilerMessage(IExprementPosition position, IExpression expression, string stText, Severity severity, ShowAttribute show);
   }

   /// <summary>The member the visual object's code generators (666) call, handed on to the version that holds it.</summary>
   public static class LanguageModelBuilderExpressionMessages
   {
      extension(ILanguageModelBuilder3 builder)
      {
         public void CreateCompilerMessage(IExprementPosition position, IExpression expression, string stText, Severity severity, ShowAttribute show)
            => ((ILanguageModelBuilderExpressionMessages)builder).CreateCompilerMessage(position, expression, stText, severity, show);
      }
   }
}

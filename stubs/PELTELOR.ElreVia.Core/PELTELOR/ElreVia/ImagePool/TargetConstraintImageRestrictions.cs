// Stand-in for the IDE platform (the host, not rebuilt): its image pool: the restrictions of the target that a plug-in
// offers the image pool for the images it holds (colours, file formats), as the visual object's
// ImagePoolTargetConstraintImageRestrictionsProvider implements them (the host asks them; no part does); and the
// compile attribute the visual object's textual generator writes; the language model builder's members the visual
// object's generators call on an ILanguageModelBuilder3 (handed on to the builder interfaces that hold them).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ImagePool
{
   [ReleasedInterface]
   public interface ITargetConstraintImageRestrictionsProvider
   {
      IEnumerable<ITargetConstraintImageColorRestrictions> GetColorRestrictions(int projectHandle, Guid objectGuid);

      IEnumerable<ITargetConstraintImageFormatRestrictions> GetImageFormatRestrictions(int projectHandle, Guid objectGuid);
   }

   /// <summary>The colour values the target can show.</summary>
   [ReleasedInterface]
   public interface ITargetConstraintImageColorRestrictions
   {
      IEnumerable<uint> SupportedColorValues { get; }
   }

   /// <summary>The image file extensions the target can show.</summary>
   [ReleasedInterface]
   public interface ITargetConstraintImageFormatRestrictions
   {
      IEnumerable<string> SupportedImageFileExtensions { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The attribute the visual object's textual generator (666) writes on its generated code (the compiler skips its checks).</summary>
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_NO_CHECK = "no_check";
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>
   /// The CASE and EXIT statements of the host's language model builder, which the visual object's code generators (666)
   /// build on an ILanguageModelBuilder3 (a new interface: the stand-in's ILanguageModelBuilder3 gains no members).
   /// </summary>
   [ReleasedInterface]
   public interface ILanguageModelBuilderCaseStatements
   {
      ICaseLabelStatement CreateCaseLabelStatement(IExprementPosition position, IList<IExpression> labels);

      ICase CreateCase(ICaseLabelStatement label, ISequenceStatement2 controlled);

      ICaseStatement CreateCaseStatement(IExprementPosition position, IExpression selector, IList<ICase> cases, ISequenceStatement2 elseBlock);

      IExitStatement CreateExitStatement(IExprementPosition position);
   }

   /// <summary>
   /// What the visual object's code generators (666) call on an ILanguageModelBuilder3, handed on to the builder
   /// interfaces of the stand-in that hold it (ILanguageModelBuilder5's parser and expressions, the CASE statements).
   /// </summary>
   public static class LanguageModelBuilderParseAndCaseForms
   {
      extension(ILanguageModelBuilder3 builder)
      {
         public IExpression ParseExpression(string stText, bool bReportErrors)
            => ((ILanguageModelBuilder5)builder).ParseExpression(stText, bReportErrors);

         public IExpression ParseExpression(IExprementPosition position, string stText, bool bReportErrors)
            => ((ILanguageModelBuilder5)builder).ParseExpression(position, stText, bReportErrors);

         public IHasTypeExpression CreateHasTypeExpression(IExprementPosition position, IVariableReference reference, ICompiledType type)
            => ((ILanguageModelBuilder5)builder).CreateHasTypeExpression(position, reference, type);

         public IStatement CreatePragmaAssertion(IExprementPosition position, IHasTypeExpression condition, string stMessage)
            => ((ILanguageModelBuilder5)builder).CreatePragmaAssertion(position, condition, stMessage);

         public IReturnStatement CreateReturnStatement(IExprementPosition position, IExpression condition)
            => ((ILanguageModelBuilder5)builder).CreateReturnStatement(position, condition);

         public IBaseExpression CreateSuperExpression(IExprementPosition position)
            => ((ILanguageModelBuilder5)builder).CreateSuperExpression(position);

         public ICaseLabelStatement CreateCaseLabelStatement(IExprementPosition position, IList<IExpression> labels)
            => ((ILanguageModelBuilderCaseStatements)builder).CreateCaseLabelStatement(position, labels);

         public ICase CreateCase(ICaseLabelStatement label, ISequenceStatement2 controlled)
            => ((ILanguageModelBuilderCaseStatements)builder).CreateCase(label, controlled);

         public ICaseStatement CreateCaseStatement(IExprementPosition position, IExpression selector, IList<ICase> cases, ISequenceStatement2 elseBlock)
            => ((ILanguageModelBuilderCaseStatements)builder).CreateCaseStatement(position, selector, cases, elseBlock);

         public IExitStatement CreateExitStatement(IExprementPosition position)
            => ((ILanguageModelBuilderCaseStatements)builder).CreateExitStatement(position);
      }
   }
}

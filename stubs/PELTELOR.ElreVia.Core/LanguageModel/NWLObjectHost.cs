// Stand-in for the IDE platform's host pieces that the NWL object plug-in (parts 595 and 091) calls and that no part
// declares (the host is not rebuilt). Called members only. Namespaces that the NWL object names only in using lines get
// a placeholder class (named for it, so that another part's placeholder in the same namespace does not clash).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CompilerObject { public static class NWLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ScriptEngine { public static class NWLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ApplicationObject { public static class NWLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.DocumentEngine { public static class NWLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Precompiler { public static class NWLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.NWLTarget { public static class NWLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.HelpSystem { public static class NWLObjectNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Messages.Filtering { public static class NWLObjectNamespaceDoc { } }

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface ISequenceStatement2 : ISequenceStatement
   {
   }

   [ReleasedInterface]
   public partial interface ICallExpression2 : ICallExpression
   {
   }

   /// <summary>The position of a language-model node in its object: the position id of an item and an offset in it.</summary>
   [ReleasedInterface]
   public partial interface IExprementPosition : ISourcePosition
   {
   }

   [ReleasedInterface]
   public partial interface IVariableDeclarationListStatement : IStatement
   {
   }

   /// <summary>What FindExpressionAtSourcePosition looks for at a position.</summary>
   public enum WhatToFind
   {
      [ReleasedEnumMember]
      ExpressionDescriptor,
      Expression,
      // Read by the auto-declare service (021).
      FW_ANY, FW_ARGUMENTS, FW_DECLARATION_SHORT,
      // Read by the cross-reference view (404).
      FindDataReferences,
      IdentifierOrPragmaEventCall,
      // The names the refactoring (254) uses.
      LASTVARIABLE = 3000,
      CALLEXPRESSION = 3001,
      WantLowervalue = 3002,
      W2F_IdentifierOnly = 3003,
      Precontext_DocMode = 3004,
      EXPRESSION = Expression,
      CONTROLSTATEMENT = 3005,
      // Read by the code generators' disassemblers (268, 264).
      Statement = 5200, WF_NODEEXPRESSION = 5201,
      // Read by the browser commands (434).
      SymbolDependentProperties = 6000, OperandSymbolEnumCase = 6001, RValue = 6002
   }

   /// <summary>
   /// Builds language-model nodes stamped with the position of the item they stand for (the NWL object's language
   /// model is built through it).
   /// </summary>
   [ReleasedInterface]
   public partial interface ILanguageModelBuilder5 : ILanguageModelBuilder3
   {
      new ISequenceStatement2 ParseSTSnippet(string stSnippet, bool bBody);

      ICompiledType ParseType(string stType);

      ICompiledType ParseType(string stType, bool bReportErrors);

      IExpression ParseExpression(IExprementPosition position, string stText, bool b1, bool b2, out string stErrorText);

      IExpression ParseExpression(IExprementPosition position, string stText, bool bReportErrors);

      IExpression ParseExpression(string stText, bool bReportErrors);

      IOperatorExpression CreateOperatorExpression(IExprementPosition position, Operator op, List<IExpression> operands);

      IConversionExpression CreateConversionExpression(IExprementPosition position, TypeClass from, TypeClass to, IExpression expression);

      IAssignmentExpression CreateAssignmentExpression(IExprementPosition position, IExpression lhs, IExpression rhs, Operator op);

      IPragmaStatement CreatePragmaAttributeStatement(IExprementPosition position, string stAttribute, string stValue);

      IExpressionStatement CreateExpressionStatement(IExpression expression);

      ILabelStatement CreateLabelStatement(IExprementPosition position, string stLabel);

      IIfStatement CreateIfStatement(IExprementPosition position, IExpression condition, ISequenceStatement2 thenBlock);

      IStatement CreateVariableDeclarationStatement(IExprementPosition position, string stName, ICompiledType type, IExpression initValue, IDirectVariable address);

      ICallExpression2 CreateCallExpression(IExprementPosition position, IExpression callee, IExpression instance, IExpression result, List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs);

      ICallExpression2 CreateNonFormalCallExpression(IExprementPosition position, IExpression callee, IExpression instance, IExpression result, IList<IExpression> inputs, List<IAssignmentExpression> outputs);

      IHasTypeExpression CreateHasTypeExpression(IExprementPosition position, IVariableReference reference, ICompiledType type);

      IStatement CreatePragmaAssertion(IExprementPosition position, IHasTypeExpression condition, string stMessage);

      IReturnStatement CreateReturnStatement(IExprementPosition position, IExpression condition);

      IJumpStatement CreateJumpStatement(IExprementPosition position, IExpression condition, string stLabel);

      IBaseExpression CreateSuperExpression(IExprementPosition position);

      IThisExpression CreateThisExpression(IExprementPosition position);
   }

   /// <summary>The language-model manager as the NWL object asks it.</summary>
   [ReleasedInterface]
   public partial interface ILanguageModelManager16 : ILanguageModelManager21
   {
      /// <summary>The signatures the name can mean, seen from the object of the project.</summary>
      ISignature[] FindSignaturesByName(int nProjectHandle, Guid guidObject, string stName);

      IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out IPreCompileContext context);
   }

   public partial interface ISignature
   {
      /// <summary>All inputs, inherited ones included.</summary>
      IVariable[] AllInputs { get; }

      IVariable[] AllOutputs { get; }

      IVariable[] InOuts { get; }
   }

   public partial interface IScanner
   {
      /// <summary>The two type operators a conversion operator (e.g. INT_TO_REAL) names; None where it names none.</summary>
      void GetConversion(IToken token, out Operator from, out Operator to);
   }

   public static class NWLObjectLanguageModel
   {
      extension(ILiteralExpression literal)
      {
         /// <summary>The type class of the literal's constant.</summary>
         public TypeClass ConstantType => literal.Type.Class;

         /// <summary>The literal's value as a signed number.</summary>
         public long LongValue => literal.Literal(null).SignedLong;
      }

      /// <summary>The signature of an object and the pre-compile context it stands in (ILanguageModelManager21).</summary>
      public static ISignature FindSignature(this ILanguageModelManager manager, Guid guidObject, out IPreCompileContext context)
      {
         return ((ILanguageModelManager21)manager).FindSignature(guidObject, out context);
      }

      /// <summary>The compiler version a project is set to use (ICompilerVersionManager4), else null.</summary>
      public static Version CompilerVersionToUse(this ICompilerVersionManager6 manager, int nProjectHandle)
      {
         return manager is ICompilerVersionManager4 manager4 ? manager4.CompilerVersionToUse(nProjectHandle) : null;
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   [ReleasedInterface]
   public partial interface IPreCompileUtilities7 : IPreCompileUtilities6
   {
      bool ExpressionHasSideEffects(IExpression expression, ISignature4 signature, IPreCompileContext9 context);
   }

   public partial interface ICrossReferenceNode
   {
      CrossReferenceMatchType MatchType { get; }
   }

   /// <summary>A cross reference the pre-compiler found, with the signature it refers to.</summary>
   [ReleasedInterface]
   public interface IPrecompileCrossReferenceNode2 : ICrossReferenceNode
   {
      ISignature ReferencedSignature { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public static class NWLObjectObjects
   {
      extension(IObject obj)
      {
         /// <summary>
         /// The objects embedded in the object (e.g. a POU's interface and implementation), as its EmbeddedObjects
         /// property, which the programming objects declare, gives them; none where it has no such property.
         /// </summary>
         public IEmbeddedObject[] EmbeddedObjects => obj.GetType().GetProperty("EmbeddedObjects")?.GetValue(obj) as IEmbeddedObject[] ?? new IEmbeddedObject[0];
      }
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   public static class NWLObjectMessages
   {
      /// <summary>The messages of a category (IMessageStorage3), else none.</summary>
      public static IMessage[] GetMessages(this IMessageStorage storage, IMessageCategory category)
      {
         return storage is IMessageStorage3 storage3 ? storage3.GetMessages(category) : new IMessage[0];
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   [ReleasedDelegate]
   public delegate void ProjectImportedEventHandler(IProject project);

   /// <summary>A project manager that tells of imported projects.</summary>
   [ReleasedInterface]
   public interface IProjects2 : IProjectManager
   {
      event ProjectImportedEventHandler ProjectImported;
   }
}

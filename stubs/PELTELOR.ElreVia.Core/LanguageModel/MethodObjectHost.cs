// Stand-in for the IDE platform's namespaces that the method objects (part 584) name in using lines and that no
// part declares (the host that loads the plug-in parts is not rebuilt).
namespace PELTELOR.ElreVia.Core.Compiling { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ObjectsObject { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ObjectsWinObject { public static class NamespaceDoc { } }

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using System;
   using System.Collections.Generic;
   using PELTELOR.ElreVia.Core.Components;

   public partial interface ILMPreCompileService
   {
      ISignature GetSignatureForPrecompileID(int nPrecompileId);

      /// <summary>The pre-compiled set (of an application or library) that holds the signature.</summary>
      ILMPouSet GetPrecompileSetOfSignature(ISignature signature);
   }

   /// <summary>A pre-compiled set of signatures.</summary>
   [ReleasedInterface]
   public interface ILMPouSet : ILMPreCompileSet
   {
      ISignature GetSignature(Guid objectGuid);

      /// <summary>The signatures below the object (its methods, properties, actions).</summary>
      IEnumerable<ISignature> GetSubSignatureSet(Guid objectGuid);

      /// <summary>The memory settings of the application (read by the online manager, 481).</summary>
      object MemorySettings { get; }
   }

   /// <summary>The declaration of a POU in a language model.</summary>
   [ReleasedInterface]
   public partial interface IPOUDeclarationStatement : IStatement
   {
      string Name { get; }

      /// <summary>Declares a variable of a simple type in the POU's interface (the OPC UA symbol publishing (487) adds them).</summary>
      void AddVariableDeclaration(VarFlag flags, string stName, TypeClass typeClass, IExpression initialValue = null);
   }

   public partial interface ILMPOU
   {
      Guid POUGuid { get; set; }

      Guid ParentObjectGuid { get; set; }
   }

   public partial interface ILanguageModelBuilder3
   {
      /// <summary>An attribute pragma, {attribute 'name' := 'value'}.</summary>
      IPragmaStatement CreatePragmaAttributeStatement(ISourcePosition position, string stAttribute, string stValue);
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.Components;
   using PELTELOR.ElreVia.Core.LanguageModel;

   [ReleasedInterface]
   public interface IPreCompileUtilities
   {
      /// <summary>The scope that constant expressions are evaluated in: an application and the object they stand in.</summary>
      IEvaluationContext CreateContext(System.Guid guidApplication, System.Guid guidObject);

      IConstantEvaluator CreateConstantEvaluator(IEvaluationContext context);

      /// <summary>The signature that declares the named POU, or the POU's variable ("POU.variable"), in the scope (628).</summary>
      System.Guid GetDeclaringSignature(IEvaluationContext context, string stName);
   }

   [ReleasedInterface]
   public partial interface IPreCompileUtilities11 : IPreCompileUtilities
   {
      ILocalCodeWriter CreateLocalCodeWriter(IPreCompileContext context);
   }

   /// <summary>Writes declarations as they read in one pre-compile context.</summary>
   public interface ILocalCodeWriter
   {
      /// <summary>The declaration text of a signature (its header and variable blocks).</summary>
      string GetSignatureInterface(ISignature signature);
   }

   public static class MethodSignatureExtensions
   {
      /// <summary>True where the signature is a method of a POU.</summary>
      public static bool IsMethod(this ISignature signature)
      {
         return signature.POUType == Operator.Methoddecl;
      }
   }

   public partial interface ILanguageModelUtilities2
   {
      IPreCompileUtilities PreCompileUtils { get; }
   }
}

namespace PELTELOR.ElreVia.ImplementationObject
{
   public partial interface IImplementationObjectFactory2
   {
      /// <summary>True where the language can be the implementation of a POU or method.</summary>
      bool SupportsImplementation { get; }
   }
}

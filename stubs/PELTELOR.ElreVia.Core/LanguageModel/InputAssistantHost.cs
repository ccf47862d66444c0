// Stand-in for the language-model members the input assistant (part 512) calls in forms the stand-in's
// interfaces do not have: names and overloads of other interface versions, answered by the members that
// are there (the host's pre-compile service, the signature's own lists); and the few host contracts it
// names that no part declares.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The POU kinds of a signature under the names the input assistant uses (its POUType is an Operator).</summary>
   public static class POUType
   {
      public const Operator ACTION = Operator.fbaction;
      public const Operator FB = Operator.function_block;
      public const Operator INTERFACE = Operator.Interface;
      public const Operator STRUCT = Operator.Struct;
      public const Operator PROP_GET = Operator.PropertyGet;
      public const Operator PROP_SET = Operator.SET;
   }

   /// <summary>The type info that also tells whether a variable is a variable-length array, and its type text.</summary>
   public interface IVarLenArrayTypeInfo2 : IVarLenArrayTypeInfo
   {
      bool IsVarLenArray(IVariable variable, out string stTypeName);

      /// <summary>The scope (input, output, in-out, local) of the declaration the variable-length array parameter came from.</summary>
      VarFlag GetOriginalVariableDeclarationScope(IVariable variable);
   }

   /// <summary>A label statement that keeps the label's original text.</summary>
   public interface ILabelStatement2 : ILabelStatement
   {
      string OrgText { get; }
   }

   public static class InputAssistantLanguageModel
   {
      private static ILMPreCompileService PreCompileService => ComponentManager.Singleton.GetSystemInstance<ILMServiceProvider>().PreCompileService;

      extension(ILanguageModelManager21 manager)
      {
         public bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags) => PreCompileService.IsHiddenSignature(signature, flags);

         /// <summary>Whether the variable is hidden, with no signature to look in.</summary>
         public bool IsHiddenVariable(IVariable variable, GUIHidingFlags flags) => PreCompileService.IsHiddenVariable(null, variable, flags);

         public ISignature2 GetBaseSignature(ISignature2 signature, Guid applicationGuid) => PreCompileService.GetBaseSignature(signature, applicationGuid);

         public ISignature[] GetAllMethods(ISignature2 signature, Guid applicationGuid) => manager.GetAllMethods(signature as ISignature7, applicationGuid);

         /// <summary>The application's name; with bWithProject the project's name before it, as "Project.Application".</summary>
         public string GetApplicationNameByGuid(Guid guidApplication, bool bWithProject) => manager.GetApplicationNameByGuid(guidApplication);

         /// <summary>The compile contexts of the compiled applications.</summary>
         public ICompileContext[] CompileContexts => ((ILanguageModelManager30)manager).ReferenceContexts;

         public ISignature[] AllPrecompiledSignatures(bool bLibraries, bool bApplications) => PreCompileService.AllPrecompiledSignatures(bLibraries, bApplications).ToArray();
      }

      extension(ILanguageModelManager22 manager)
      {
         public bool IsHiddenVariable(ISignature6 signature, IVariable variable, GUIHidingFlags flags, ISignature signCurrent) =>
            PreCompileService.IsHiddenVariable(signature, variable, flags);
      }

      extension(ILMPreCompileSmartCodingService service)
      {
         /// <summary>The sub elements reached through the access path in the object of the pou set's pre-compile context; none where the set is no such context.</summary>
         public IIdentifierInfo[] FindSubelements(ILMPouSet pouSet, Guid objectGuid, string stAccessPath, FindSubelementsFlags flags, out bool bComplete)
         {
            if (pouSet is IPreCompileContext11 pcc)
            {
               return pcc.FindSubelements(objectGuid, stAccessPath, flags, out bComplete);
            }
            bComplete = false;
            return new IIdentifierInfo[0];
         }
      }

      extension(IPrecompileScope scope)
      {
         /// <summary>The signature declared in this scope itself, not in the scopes around it.</summary>
         public ISignature FindSignatureLocal(string stName) => ((IScope5)scope).FindSignatureLocal(stName);
      }

      extension(ICompileContextCommon context)
      {
         public ISignature GetSignature(string stName) => context is IPreCompileContext pcc ? pcc.GetSignature(stName) : ((ICompileContext)context).GetSignature(stName);

         public ISignature[] GetSubSignatures(Guid objectGuid) => context is IPreCompileContext pcc ? pcc.GetSubSignatures(objectGuid) : ((ICompileContext)context).GetSubSignatures(objectGuid);
      }
   }
}

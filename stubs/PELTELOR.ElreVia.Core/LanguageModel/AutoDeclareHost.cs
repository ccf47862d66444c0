// Stand-in for host contracts that the auto-declare service (part 021) uses and that no built part declares:
// the language model's unknown-identifier declarations, the later versions of its pre-compile context and
// utilities, and the members the service calls in another form than the stand-in's (the compiler is not
// rebuilt); the add-object dialog service of the object commands (part 229, not built). Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>An identifier the code uses and no declaration holds, with what its use tells of it.</summary>
   public interface IDeclarationInfo
   {
      string Name { get; }

      Guid ObjectGuid { get; }

      VarFlag VarFlag { get; }

      /// <summary>The type its use implies; null where it implies none.</summary>
      IType DerivedType { get; }
   }

   public interface IDeclarationInfo2 : IDeclarationInfo
   {
      /// <summary>The namespace of the type its use implies.</summary>
      string Namespace { get; }
   }

   public interface IDeclarationInfo3 : IDeclarationInfo
   {
      /// <summary>The global variable list its use names.</summary>
      Guid GVLGuid { get; }
   }

   public interface IDeclarationInfo4 : IDeclarationInfo
   {
      ISourcePosition Position { get; }
   }

   [ReleasedInterface]
   public interface ILibraryTable3 : ILibraryTable
   {
      /// <summary>Whether the library's names must be qualified with its namespace in the context.</summary>
      bool GetQualifiedOnly(IPreCompileContext context, string stLibraryPath);

      string GetNamespaceOfLibrary(string stLibraryPath, IPreCompileContext12 context);
   }

   public partial interface IVariableDeclarationListStatement
   {
      IVariableDeclarationStatement[] Declarations { get; }
   }

   public static class AutoDeclareLanguageModelMembers
   {
      extension(IPreCompileContext pcc)
      {
         /// <summary>
         /// The unknown identifiers of a text in a POU (and action). The stand-in's precompile context holds no
         /// parser (the compiler is not rebuilt): it finds none.
         /// </summary>
         public IDeclarationInfo[] ParseForUnknownIdentifiers(string stContent, string stPOU, string stAction) => new IDeclarationInfo[0];

         /// <summary>The signatures of the global variable lists of the context.</summary>
         public ISignature[] GVLSignatures => ((ICompileContextCommon)pcc).AllSignatures.Where(signature => signature.POUType == Operator.POU_GLOBAL_VARIABLES).ToArray();
      }

      extension(ILanguageModelManager21 manager)
      {
         public IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out IPreCompileContext context)
            => ((ILanguageModelManager16)manager).FindExpressionAtSourcePosition(position, whatToFind, out context);

         public ISignature[] FindSignaturesByName(int nProjectHandle, Guid guidObject, string stName)
            => ((ILanguageModelManager16)manager).FindSignaturesByName(nProjectHandle, guidObject, stName);

         /// <summary>The same, the application named too (the stand-in looks from the object alone).</summary>
         public ISignature[] FindSignaturesByName(int nProjectHandle, Guid guidApplication, Guid guidObject, string stName)
            => ((ILanguageModelManager16)manager).FindSignaturesByName(nProjectHandle, guidObject, stName);
      }

      extension(ILMPreCompileService service)
      {
         /// <summary>The signature of an object, from the host's language model.</summary>
         public ISignature FindSignature(Guid guidObject, out IPreCompileContext context)
            => ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().FindSignature(guidObject, out context);

         public IEnumerable<ISignature> GetAllInterfaces(ISignature2 signature) => service.GetAllInterfaces(signature, Guid.Empty);

         public ISignature2 GetBaseSignature(ISignature2 signature) => service.GetBaseSignature(signature, Guid.Empty);

         public ISignature[] GetAllMethods(ISignature2 signature)
            => ((ILanguageModelManager21)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).GetAllMethods(signature as ISignature7, Guid.Empty);
      }

      extension(ILMPreCompileSet preCompileSet)
      {
         public ISignature GetSignature(Guid objectGuid) => ((ILMPouSet)preCompileSet).GetSignature(objectGuid);
      }

      extension(ILMCreatorService creatorService)
      {
         public IParser CreateParser(IScanner scanner) => ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().CreateParser(scanner);

         /// <summary>A parser of the text (scanned without options).</summary>
         public IParser CreateParser(string stText) => creatorService.CreateParser(creatorService.CreateScanner(stText, false, false, false, false));
      }

      extension(PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities utilities)
      {
         public bool TryGetEnumerationItems(IPreCompileContext context, IPrecompileScope2 scope, IType type, out IEnumerable<string> items)
            => ((PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities14)utilities).TryGetEnumerationItems((ILMPreCompileSet)context, scope, type, out items);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.Components;
   using PELTELOR.ElreVia.Core.LanguageModel;

   [ReleasedInterface]
   public interface IPreCompileUtilities10 : IPreCompileUtilities
   {
      /// <summary>Whether the type's name must be qualified in the context; its namespace where it must.</summary>
      bool IsQualifiedOnly(IUserdefType type, IPreCompileContext12 context, out string stNamespace);
   }

   [ReleasedInterface]
   public interface IPreCompileUtilities14 : IPreCompileUtilities
   {
      /// <summary>The items of an enumeration type, as a scope sees them; false where the type is none.</summary>
      bool TryGetEnumerationItems(ILMPreCompileSet preCompileSet, IPrecompileScope2 scope, IType type, out IEnumerable<string> items);
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   /// <summary>The numbers of the compiler's messages (prefix "C") that plug-ins react to.</summary>
   public enum CompileMessageIds : uint
   {
      IdentNotDefined = 1
   }
}

namespace PELTELOR.ElreVia.ObjectCommands
{
   /// <summary>Whether the add-object dialog offers objects of the type.</summary>
   public delegate bool ValidObjectTypeDelegate(Type type);

   /// <summary>The add-object dialog: adds an object of a type the filter accepts below a parent.</summary>
   public interface IAddObjectService
   {
      DialogResult Invoke(string stTitle, Guid parentObjectGuid, string stDefaultName, ValidObjectTypeDelegate typeFilter, bool bOpenEditor);
   }
}

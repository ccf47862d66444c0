// Stand-in for the IDE platform's language model utilities and cross reference members that the
// trace object (part 654) calls: the type and parameter helpers, compile options and the
// pre-compile variable visitor belong to the host's compiler, which is not rebuilt; the program
// that loads the plug-ins hands in their implementations. Plain declarations, called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>What the compiler knows of an IEC expression.</summary>
   [ReleasedInterface]
   public interface IIECExprInfo
   {
      IType Type { get; }

      IVariable Var { get; }

      bool IsBitAccess { get; }

      bool IsProperty { get; }

      string PropertyMonitor { get; }
   }

   /// <summary>Types IEC expressions in the context of an application.</summary>
   [ReleasedInterface]
   public interface ITypeHelper
   {
      IIECExprInfo GetIECExprInfo(string stExpression, Guid gdApp);

      bool IsPointerDeref(string stExp, out string stPointerExp);

      bool ContainsPointerDeref(string stExp);
   }

   /// <summary>Translates device parameter locations and their display paths.</summary>
   [ReleasedInterface]
   public interface IParamHelper
   {
      bool IsParamLoc(string stText);

      string FindParamLocByDisplayPath(int nProjectHandle, Guid gdApplication, string stDisplayPath);
   }

   /// <summary>The compile options of the language model.</summary>
   [ReleasedInterface]
   public interface ILMCompileOptions
   {
      bool UnicodeIdentifiers { get; }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>Visits the variables that an expression accesses.</summary>
   [ReleasedInterface]
   public interface IVariableVisitor
   {
      void visit(IVariableExpression varExp, AccessFlag access, IPrecompileScope5 scope);
   }

   [ReleasedInterface]
   public partial interface IPreCompileUtilities6 : IPreCompileUtilities
   {
      void VisitAllVariables(IVariableVisitor visitor, ISignature4 signature, IPreCompileContext9 context, IExprement expression);
   }


   [ReleasedInterface]
   public interface ISimpleFilteredAdditionalCrossReferenceProvider
   {
      IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences(Predicate<string> prefiltering);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface IVariableExpression2 : IVariableExpression, IExpression2
   {
      IVariable GetVariable(IPrecompileScope5 scope);

      ISignature GetSignature(IPrecompileScope5 scope);
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public partial interface ICrossReferenceNode
   {
      IAccessInfo AccessInfo { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using PELTELOR.ElreVia.Core.Objects;

   /// <summary>The operation codes under the name that the trace object (654) uses.</summary>
   public static class EOperationCode
   {
      public const Operator Undefined = Operator.None;
   }

   public static class TraceLanguageModelManager
   {
      /// <summary>The compiler version the primary project is set to use; null where no project is open.</summary>
      public static Version CompilerVersionToUse(this ICompilerVersionManager manager)
      {
         IProject project = ComponentManager.Singleton.GetSystemInstance<IProjectManager>().PrimaryProject;
         return project != null && manager is ICompilerVersionManager4 manager4 ? manager4.CompilerVersionToUse(project.Handle) : null;
      }

      extension(ILanguageModelManager14 manager)
      {
         /// <summary>The type information of managers that hand it out (ILanguageModelManager21), else null.</summary>
         public ITypeInfo TypeInfo => (manager as ILanguageModelManager21)?.TypeInfo;

         /// <summary>Hands the provider's language model to a manager that takes it (ILanguageModelManager21).</summary>
         public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate)
         {
            ((ILanguageModelManager21)manager).PutLanguageModel(provider, bUpdate);
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class TraceOEMCustomization
   {
      /// <summary>A customization value as a number.</summary>
      public static int GetIntValue(this IOEMCustomization customization, string stSection, string stKey)
      {
         return Convert.ToInt32(customization.GetValue(stSection, stKey));
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The change that adds a node to the project structure.</summary>
   [ReleasedInterface]
   public interface IPSAdd : IPSChange
   {
      /// <summary>The object the node was pasted from, or null where it was not pasted.</summary>
      IObject PastedObject { get; }
   }
}

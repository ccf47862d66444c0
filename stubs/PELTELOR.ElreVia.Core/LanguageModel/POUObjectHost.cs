// Stand-in for the IDE platform's types that the POU object (part 377) uses and that no part declares:
// the host that loads the plug-in parts is not rebuilt, it hands in their implementations. Called members only.
// The method-object contracts (part 584, not built) wait here as IPOUMethodObject (ObjectKindInterfaces.cs) does.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface IPreCompileContext3 : IPreCompileContext
   {
   }

   /// <summary>A signature was inserted into or changed in the language model.</summary>
   public class SignatureChangedEventArgs : EventArgs
   {
      public SignatureChangedEventArgs(ISignature newSignature)
      {
         NewSignature = newSignature;
      }

      public ISignature NewSignature { get; private set; }

      /// <summary>A signature of an application that changed from the old one to the new one.</summary>
      public SignatureChangedEventArgs(Guid applicationGuid, ISignature oldSignature, ISignature newSignature)
         : this(newSignature)
      {
         ApplicationGuid = applicationGuid;
         OldSignature = oldSignature;
      }

      /// <summary>The application of the signature; empty for a library's.</summary>
      public Guid ApplicationGuid { get; private set; }

      public ISignature OldSignature { get; private set; }
   }

   /// <summary>The attribute names that the POU object (377) writes and looks for.</summary>
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_SIGNATURE_FLAG = "signatureflag";
      public const string ATTRIBUTE_CHECK_BOUNDS = "checkbounds";
      public const string ATTRIBUTE_CHECK_DIV_INT32 = "checkdivint32";
      public const string ATTRIBUTE_CHECK_DIV_INT64 = "checkdivint64";
      public const string ATTRIBUTE_CHECK_DIV_REAL32 = "checkdivreal32";
      public const string ATTRIBUTE_CHECK_DIV_REAL64 = "checkdivreal64";
      public const string ATTRIBUTE_CHECK_POINTER = "checkpointer";
      public const string ATTRIBUTE_CHECK_RANGE_SIGNED = "checkrangesigned";
      public const string ATTRIBUTE_CHECK_RANGE_UNSIGNED = "checkrangeunsigned";
      public const string ATTRIBUTE_CHECK_LRANGE_SIGNED = "checklrangesigned";
      public const string ATTRIBUTE_CHECK_LRANGE_UNSIGNED = "checklrangeunsigned";
      public const string ATTRIBUTE_FB_ALLOC_PLUS = "fb_alloc_plus";
      public const string ATTRIBUTEVALUE_CALL = "call";
      public const string ATTRIBUTE_NO_PRECOMPILE_CHECKS = "no_precompile_checks";
      public const string ATTRIBUTE_HIDE_FROM_TASK_CONFIGURATION = "hide_from_task_configuration";
   }

   /// <summary>The signature flags that an attribute may set on a signature.</summary>
   [Flags]
   public enum SignatureFlags
   {
      None = 0,
      AllowFlags = 1
   }

   /// <summary>An object whose code the compiler generates.</summary>
   [ReleasedInterface]
   public interface IGenerateableObject
   {
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>Tells whether an object may stand below another.</summary>
   [ReleasedInterface]
   public interface IObjectRelationshipCheckProvider
   {
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   [ReleasedInterface]
   public partial interface IProjectStructure6 : IProjectStructure2
   {
   }

   [ReleasedInterface]
   public interface IBuildProperty5 : IBuildProperty3
   {
      /// <summary>Bytes reserved in a program for online change.</summary>
      int MemoryReserveForOnlineChange { get; }
   }
}

namespace PELTELOR.ElreVia.ImplementationObject
{
   /// <summary>Marks an implementation factory whose language keeps state between calls (not for functions).</summary>
   public interface IRequiresState
   {
   }

   /// <summary>An implementation that adds attributes to the declaration of its POU (the scope is the
   /// compiler's attribute scope, PELTELOR.ElreVia.Core.LanguageModel.AttributeScope).</summary>
   public interface ICustomAttributeProvider
   {
      string[] GetAttributes(PELTELOR.ElreVia.Core.LanguageModel.AttributeScope scope);
   }
}

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>Marks a property that receives the type information of one plug-in class.</summary>
   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectSingleTypeInformationAttribute : Attribute
   {
      public bool Optional { get; set; }
   }

   /// <summary>The type information of one plug-in class.</summary>
   public interface ISpecificTypeInformation
   {
      Type Type { get; }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>A method (or property accessor) that a derived or implementing POU must provide.</summary>
   public interface IAbstractMethodDescription
   {
      ISignature Signature { get; }

      /// <summary>The signature (interface or base block) that declares the method.</summary>
      ISignature ParentSignature { get; }

      IPreCompileContext PreCompileContext { get; }
   }

   /// <summary>Finds the methods a POU must implement.</summary>
   [ReleasedInterface]
   public interface IMethodImplementationService
   {
      IEnumerable<IAbstractMethodDescription> GetInterfaceMethodsToImplement(ISignature signature, IPreCompileContext precompileContext);

      IEnumerable<IAbstractMethodDescription> GetAbstractMethodsToImplement(ISignature signature, IPreCompileContext precompileContext);

      string GetQualifiedTypeText(IType type, IPreCompileContext3 contextDeclaration, IPreCompileContext3 contextDestination);

      string CreateTextualInterface(ISignature2 signType, ISignature2 signature, IPreCompileContext3 contextLibrary, IPreCompileContext3 contextDestination, IAdditionalAttributeProvider additionalAttributeProvider);
   }

   /// <summary>Gives the attributes to add to an implemented method.</summary>
   public interface IAdditionalAttributeProvider
   {
      string ProvideAdditionalAttribute(ISignature2 signFB, ISignature2 signMethod, IPreCompileContext3 precomSource);
   }
}

namespace PELTELOR.ElreVia.MethodObject
{
   [ReleasedInterface]
   public interface IInterfaceMethodObject : IObject
   {
      PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface { get; }
   }

   [ReleasedInterface]
   public interface IAbstractPOUMethodObject : IObject
   {
   }
}

namespace PELTELOR.ElreVia.Core.ExpressionParser { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.PropertyPages { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.UI { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ATPlugin { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.IEC61131 { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Resources { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Utilities.Diagnostics { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.OptionStorage { public static class NamespaceDoc { } }

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ISignature
   {
      /// <summary>The output variables; a function's return value is the first.</summary>
      IVariable[] Outputs { get; }
   }

   public partial interface ISignature2
   {
      /// <summary>The interfaces named after IMPLEMENTS; null or empty where none.</summary>
      IExpression[] InterfaceExpressions { get; }
   }

   public partial interface IVariable
   {
      /// <summary>The comment written beside the declaration.</summary>
      string Comment { get; }
   }

   public partial interface ILanguageModelBuilder
   {
      ISequenceStatement2 CreateSequenceStatement(ISourcePosition position);

      /// <summary>The type a declaration text names; null with a message where it names none.</summary>
      ICompiledType CreateComplexType(string stText, out PELTELOR.ElreVia.Core.Messages.IMessage message);
   }

   public partial interface ILanguageModelManager21
   {
      event EventHandler<SignatureChangedEventArgs> SignatureInserted;

      event EventHandler<SignatureChangedEventArgs> SignatureChanged;

      ILanguageModelBuilder CreateLanguageModelBuilder();
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface ISVNode
   {
      bool IsFolder { get; }
   }
}

namespace PELTELOR.ElreVia.ImplementationObject
{
   public partial interface IImplementationObject
   {
      /// <summary>The declarations the implementation adds to its POU's interface.</summary>
      string GetDeclarationSnippet();

      /// <summary>The body of the POU, as the language model reads it.</summary>
      string GetImplementationSnippet();
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IEmbeddedObject
   {
      /// <summary>The object that embeds this one.</summary>
      IObject OwnerObject { get; set; }
   }
}

namespace PELTELOR.ElreVia.POUObject
{
   public partial interface IPOUObject
   {
      PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }
   }
}

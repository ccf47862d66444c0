// Stand-in for the IDE platform's interfaces that the property object (part 472) and the variable
// declaration object (part 198) use and that no part declares: the host that loads the plug-in parts is
// not rebuilt, it hands in their implementations. Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
   [ReleasedInterface]
   public interface IEngine11 : IEngine10, IEngine9
   {
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>An object that declares variables implicitly (a property its return variable).</summary>
   [ReleasedInterface]
   public interface IImplicitDeclarationSnippetProvider
   {
      string GetImplicitDeclarationSnippet();
   }

   /// <summary>An object that tells the language model how it is built.</summary>
   [ReleasedInterface]
   public interface ILanguageModelProviderBuildPropertiesControl
   {
   }

   /// <summary>The cross reference service of the language model.</summary>
   [ReleasedInterface]
   public partial interface ICrossReferenceService
   {
   }

   [ReleasedInterface]
   public partial interface ICrossReferenceService2 : ICrossReferenceService
   {
   }

   /// <summary>Where cross references are searched.</summary>
   public enum CrossRefSearchType
   {
      Body,
      Declaration,
      // Searched by the GVL object (413).
      Identifiers,
      // Read by the trace object (654).
      NSType_Symbol,
      NSType_Variable,
      // Read by the symbol configuration object (114).
      SearchVars,
      SearchLibs,
      // Searched by the NWL object (595), which reads the search type as flags.
      File = 16,
      Project = 32,
      // Given by the recipe manager object (634) for a variable or a POU named in a recipe definition.
      Variable = 64,
      POU = 128,
      // Searched by the IEC text editor (506) for the symbols it highlights.
      Precompile = 256,
      // Searched by the legacy cross-reference view (404).
      Occurence = 512,
      // Read by the cross-reference view (404).
      Address = 1024,
      // The names the refactoring (254) uses (bits of their own: the search type is read as flags).
      AllSearch = 2048,
      ForwardSearch = 4096,
      FindPropertyIdentifierAccesslies = 8192,
      Objects = 16384,
      Identifier = Identifiers,
      FindPropertyNameReferences = 32768
   }

   /// <summary>Which kind of occurrence a cross reference search looks for.</summary>
   [Flags]
   public enum CrossRefOccurence
   {
      Decl = 1,
      Usage = 2,
      // Searched by the GVL object (413).
      SameProject = 4,
      // A reference that a plug-in gives for a name outside the code (the trace object, 654).
      XS_PROGRAMMATIC = 8,
      Declaration = Decl,
      // Read by the NWL object (595).
      Use = Usage,
      // Given and read by the recipe manager object (634).
      Exact = 16,
      WriteOrRead = 32,
      // Searched by the IEC text editor (506).
      Read = 64,
      Write = 128,
      Address = 256,
      // Searched by the legacy cross-reference view (404).
      Load = 512,
      Store = 1024,
      LoadAndStore = Load | Store,
      // Read by the cross-reference view (404).
      AllOccurences = Decl | Usage | Read | Write | Address,
      // Searched by the refactoring (254): the language model's references, the ST parts' and those in comments.
      LanguageModel = 2048,
      StPart = 4096,
      WithComments = 8192,
      // The names the refactoring (254) uses.
      AllOccurrences = AllOccurences
   }

   /// <summary>How a searched name is matched.</summary>
   [Flags]
   public enum CrossReferenceMatchType
   {
      Exact = 1,
      ExactName = Exact,
      XM_EXACT_MATCH = Exact,
      Name = 2,
      // Read by the NWL object (595).
      ExactMatch = Exact,
      Whole = 2,
      // A reference found at a source position, and one found through a shadowing name (the recipe manager object, 634).
      PositionMatch = 4,
      ShadowPositionMatch = 8,
      // Read by the unit conversion object (659): the renamed declaration itself, and a reference a nearer declaration hides.
      Primary = 16,
      Shadowed = 32,
      // Searched by the IEC text editor (506).
      Text = 64,
      // Searched by the legacy cross-reference view (404).
      CaseInsensitive = 128,
      // Read by the cross-reference view (404).
      NameEquals = Exact,
      // Read by the visual element model (663): a match in a text, and a match of a variable's name.
      Textual = Text,
      Variable = Name,
      // Searched by the refactoring (254).
      IgnoreCase = 256,
      // The names the refactoring (254) uses.
      Both = 512,
      TextContentMatch = 1024,
      Shadow = Shadowed,
      Sensitive = 2048,
      // The trend recording objects' (657) name: a variable's name read in an expression.
      VariableRead = Variable,
      NameMatch = Name
   }

   /// <summary>Adds the cross references that the compiler does not see (e.g. names in attributes).</summary>
   [ReleasedInterface]
   public interface IAdditionalCrossReferenceProvider
   {
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>Which relations between signatures are followed.</summary>
   [Flags]
   public enum SignatureRelationFlags
   {
      None = 0,
      UseDerivedCallers = 1,
      UseWeakReferences = 2,
      UseCalledDelegates = 4,
      UseSpecializingClasses = 8,
      Inheritance = 16,
      HierarchicalUp = 32,
      Lineage = 64,
      UnclarifedLineage = 128,
      UnclarifiedStructuralReference = 256,
      // Followed by the refactoring's add-variable operation (254).
      HasImplementation = 512,
      ImplementationReference = 1024,
      Invoke = 2048
   }
}

namespace PELTELOR.ElreVia.InterfaceObject
{
   /// <summary>An interface (a POU kind whose members are only declared).</summary>
   [ReleasedInterface]
   public interface IInterfaceObject : IObject
   {
      // Read by the PLCopenXML plug-in (370).
      PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface { get; }
   }
}

namespace PELTELOR.ElreVia.ImplementationObject
{
   /// <summary>Creates the implementation object of one language.</summary>
   [ReleasedInterface]
   public partial interface IImplementationObjectFactory
   {
   }

   [ReleasedInterface]
   public partial interface IImplementationObjectFactory2 : IImplementationObjectFactory
   {
      /// <summary>False where the language is not available (e.g. not licensed).</summary>
      bool IsAvailable { get; }
   }

   [ReleasedInterface]
   public partial interface IImplementationObjectFactory3 : IImplementationObjectFactory
   {
   }
}

namespace PELTELOR.ElreVia.Core.Workspaces
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.LanguageModel.Workspace
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Parser
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Units
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Compile
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ErrorHandling
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.References.Operations
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Views
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Utilities.Localization
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ProjectLocalization.LocalizationObjects
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.VarDeclObject
{
   /// <summary>
   /// The declaration part of a programming object, embedded in it. Declared here beside the POU
   /// object interface that hands it out (PELTELOR/ElreVia/POUObject/ObjectKindInterfaces.cs); part 198 holds its text form and its class.
   /// </summary>
   [ReleasedInterface]
   public interface IVarDeclObject : IEmbeddedObject, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider
   {
      IObject OwnerObject { get; set; }

      void HandleRenamed();
   }
}

namespace PELTELOR.ElreVia.POUObject
{
   public partial interface IPOUObject
   {
      PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>An object read from the object manager.</summary>
   [ReleasedInterface]
   public interface IObjectHandle
   {
      IObject Object { get; }
   }

   public partial interface IMetaObject : IObjectHandle
   {
   }

   public partial interface IEmbeddedObject
   {
      /// <summary>Text that describes a position within the object; null where it holds none.</summary>
      string GetPositionText(long nPosition);

      /// <summary>The content at a position (a word where bWord); the position and length are set to it.</summary>
      string GetContentString(ref long nPosition, ref int nLength, bool bWord);
   }
}

namespace PELTELOR.ElreVia.ImplementationObject
{
   public partial interface IImplementationObject : IEmbeddedObject
   {
      IObject OwnerObject { get; set; }
   }

   public partial interface IImplementationObjectFactory
   {
      string Name { get; }

      EEmbeddedObjectTypeSelector EmbeddedObjectType { get; }

      IImplementationObject Create();
   }

   public partial interface IImplementationObjectFactory3
   {
      /// <summary>Called once the object that embeds a new implementation is added to the project.</summary>
      void ObjectCreated(int nProjectHandle, Guid objectGuid);
   }

   /// <summary>Which kind of embedding an implementation factory serves.</summary>
   public enum EEmbeddedObjectTypeSelector
   {
      Standard,
      Special
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ILanguageModelSnippetProvider
   {
      string GetDeclarationSnippet();

      string GetImplementationSnippet();
   }

   /// <summary>An implementation that adds attributes to the signature of its object.</summary>
   [ReleasedInterface]
   public interface ISignatureAttribute
   {
      string SignatureAttributes { get; }
   }

   public partial interface IScanner
   {
      Operator GetOperator(IToken token);

      string GetOperatorText(Operator op);

      /// <summary>Goes back to the token, so that it is read next.</summary>
      void SetPosition(IToken token);

      string GetSingleByteString(IToken token);

      string GetPragma(IToken token);

      IToken CurrentToken { get; }
   }

   [ReleasedInterface]
   public interface IParser3 : IParser2
   {
      ISignature ParseInterface();

      ISignature ParseGlobalVarlist(string stName);

      /// <summary>A VAR ... END_VAR list (the auto-declare init value dialog, 021, parses a declaration with it).</summary>
      IStatement ParseVariableDeclarationList();
      // Parsed by the cross-reference view (404) and the task editor (407), through the extension on IParser: a text as a statement list.
      ISequenceStatement ParseStatement();
   }

   public partial interface ICrossReferenceService
   {
      IEnumerable<IRelatedSignature> GetRelatedSignatures(ISignature signature, SignatureRelationFlags flags);
   }

   public partial interface ICrossReferenceService2
   {
      ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short? sColumn, short sLength);

      IAccessInfo2 CreateAccessInfo(ISourcePosition position, AccessFlag flags, Guid applicationGuid, Guid contextGuid);

      ICrossReferenceNode CreateNode(string stName, IAccessInfo accessInfo, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);
   }

   /// <summary>How a place in the code accesses what it names.</summary>
   [Flags]
   public enum AccessFlag
   {
      None = 0,
      Attribute = 1,
      Verbatim = 2,
      // A reading access (the trace object, 654).
      MA_READ = 4,
      // Read by the symbol configuration object (114).
      Read = 4,
      Write = 8,
      ReadWrite = Read | Write,
      Address = 16,
      Size = 32,
      Invoke = 64,
      All = Read | Write | Address | Size | Invoke,
      // The accesses the NWL object (595) gives and reads.
      Ref = 128,
      Label = 256,
      // Read by the static analysis (649): no known access, the target of an assignment, an argument to a VAR_IN_OUT.
      Undefined = None,
      AssignmentDest = 512,
      InOutVarAssignment = 1024,
      // Read by the task-configuration editor (652).
      AF_READ = Read, AF_WRITE = Write, AF_READ_WRITE = ReadWrite,
      // Read by the cross-reference view (404).
      Input = 2048,
      FunctionBlockInstanceUsage = 4096,
      Declaration = 8192,
      OtherLanguagelib = 16384,
      Library = 32768,
      Parameter = 65536,
      Localization = 131072,
      AF_Write = Write,
      // The names the refactoring (254) uses.
      READ = Read,
      WRITE = Write,
      DECL = Declaration,
      Declarative = Declaration,
      CALL = Invoke,
      Execute = Invoke,
      ASIGN = AssignmentDest,
      ParameterAssignment = InOutVarAssignment,
      Callee = 0x40000,
      Revoke = 0x80000,
      Constant = 0x100000
   }

   /// <summary>Where and how a cross reference accesses its declaration.</summary>
   [ReleasedInterface]
   public partial interface IAccessInfo
   {
      ISourcePosition Position { get; }

      AccessFlag Access { get; }
   }

   /// <summary>A signature related to another (a caller, a derived or overriding one) and why.</summary>
   [ReleasedInterface]
   public interface IRelatedSignature
   {
      ISignature Signature { get; }

      string Reason { get; }
   }

   [ReleasedInterface]
   public interface IRelatedSignature2 : IRelatedSignature
   {
      ESignatureRelationship SignatureRelationship { get; }
   }

   public enum ESignatureRelationship
   {
      Caller,
      Derived,
      Overriding,
      Shared
   }

   public partial interface ISignature
   {
      /// <summary>The object that declares the signature (the POU of a method or accessor).</summary>
      Guid ParentObjectGuid { get; }
   }

   public partial interface ISignature2
   {
      /// <summary>The expression of the base that the signature extends.</summary>
      IExpression BaseExpression { get; }
   }

   public partial interface IPrecompileScope
   {
      ISignature FindSignatureGlobal(string stName);
   }

   [ReleasedInterface]
   public interface IPrecompileScope3 : IPrecompileScope
   {
      ISignature FindSignatureGlobal(IExpression expression, ref string stOut);
   }

   public partial interface IPreCompileContext
   {
      ISignature[] GetSubSignatures(Guid objectGuid);
   }

   public partial interface ILMPreCompileService
   {
      IEnumerable<ISignature> GetAllInterfaces(ISignature signature, Guid applicationGuid);

      ISignature2 GetBaseSignature(ISignature signature, Guid applicationGuid);

      bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags);
   }

   /// <summary>From where a hidden signature is hidden.</summary>
   [Flags]
   public enum GUIHidingFlags : long
   {
      None = 0,
      HideFromDiagnosis = 1,
      AllDialogs = 2,
      // Read by the symbol configuration object (114).
      DOT = 4,
      CAST = 8,
      THIS = 16,
      SUPER = 32,
      AllNew = 64,
      // Read by the unit conversion editor (658): hidden from the input assistant.
      lmDontShowAsAssistant = 128,
      // Read by the task-configuration editor (652).
      HF_CAN_ENTER_VAR = 256, HF_VISIBLE_IN_DECLARATION = 512, HF_PROPERTY = 1024,
      // Read by the cross-reference view (404).
      All = HideFromDiagnosis | AllDialogs | DOT | CAST | THIS | SUPER | AllNew | lmDontShowAsAssistant,
      ALL_HIDDEN = All,
      // Read by the parameter editor's input assistant (628); its hiding masks fill the upper 16 bits.
      ACCESSOR = 2048, HideInInputAssistant = lmDontShowAsAssistant, AllCommon = HideFromDiagnosis | AllDialogs | lmDontShowAsAssistant,
      // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own.
      // (single bits of their own: a flag value that shares bits with others would match them too)
      Intellisense = lmDontShowAsAssistant, INTELLISENSE_HIDE = Intellisense, Argument = 1L << 32, IA_SHOW_ALL_PROPERTY_ACESSOR = 1L << 33,
      InAILibraryPool = 1L << 34, InAIVariableList = 1L << 35, Parameter = 1L << 36, PropertiesAsVariables = 1L << 37, TopLevel = 1L << 38,
      // Read by the library manager editor (573): what its documentation, contents and graphical views leave out
      // (bits of their own, above the ones the parts read so far).
      EnumNames = 1L << 40, EnumElements = 1L << 41, EnumIdx = 1L << 42, EnumValue = 1L << 43, InDisplay = 1L << 44,
      OutDislpay = 1L << 45, InOutDisplay = 1L << 46, InstalledLibDecls = 1L << 47, EmbeddedLibDecls = 1L << 48,
      ExtendedLocalVariables = 1L << 49, PropertyAccessors = 1L << 50, IgnorePouName = 1L << 51,
      HIDE_OBJECT_IN_ATTRIBUTE_DIALOG = 1L << 52, HIDE_OBJECT_IN_OBJECTORGANIZER = 1L << 53,
      // Read by the visual element model's input assistant (663): the caller's own hiding is not applied (a bit of its own).
      IgnoreCaller = 1L << 57,
      HIDE_OBJECT_EVERYWHERE = HIDE_OBJECT_IN_ATTRIBUTE_DIALOG | HIDE_OBJECT_IN_OBJECTORGANIZER | AllDialogs,
      HIDE_REFERENCE_TO_USEDLIBS = 1L << 54, ignoreCompiledLibraryFlag = 1L << 55, ignoreCompiledLibraryPropertyFlag = 1L << 56,
      GUIHidingFlags_AllExceptTabsRef = All,
      // Read by the browser commands (434) (a bit of its own)
      PARENT_COMMANDS = 1L << 60,
      // Read by the alarm editors (018): keywords and comment variables are not shown (a bit of its own)
      ShowNoKeywordsOrCommentVariables = 1L << 61,
      // Read by the trace dialogs (663): instances of high-level function blocks are not shown (a bit of its own)
      HightLevelFblInst = 1L << 59
   }

   public partial interface ILanguageModelManager22
   {
      ISignature6 GetSignatureForPrecompileID(int nPrecompileId);

      IPreCompileContext GetPrecompileContextOfSignature(ISignature signature);
   }

   /// <summary>The form of FindSignature that takes the context by reference.</summary>
   public static class LanguageModelManagerFindSignature
   {
      public static ISignature FindSignature(this ILanguageModelManager manager, Guid guidObject, ref IPreCompileContext context)
      {
         return ((ILanguageModelManager21)manager).FindSignature(guidObject, out context);
      }
   }

   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_MONITORING = "monitoring";
      public const string ATTRIBUTE_OBJECT_NAME = "object_name";
      // Read by the IEC text editor's quick tips (506).
      public const string ATTRIBUTE_IMPLICIT_INPUT = "implicit_input";
      public const string ATTRIBUTE_VARIABLE_LENGTH_ARRAY = "variable_length_array";
   }
}

// Stand-in for the IDE platform's language model, online manager and object storage members that
// the symbol configuration object (part 114) calls (the host that loads the plug-in parts is not
// rebuilt; the program that loads them hands in the implementations). Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTEVALUE_VARIABLE = "variable";
      public const string ATTRIBUTE_GET = "get";
      public const string ATTRIBUTE_SET = "set";
      public const string ATTRIBUTE_TRANSITION = "transition";
      public const string ATTRIBUTE_SIGNATURE_CRC = "signaturecrc";
      public const string ATTRIBUTE_RELATIVE_OFFSET = "relative_offset";
      public const string ATTRIBUTE_NO_COPY = "no_copy";
      public const string ATTRIBUTE_NO_EXIT = "no_exit";
      public const string ATTRIBUTE_NO_INIT_CALL = "no_init";
      public const string ATTRIBUTE_RECREATED_ON_ONLINE_CHANGE = "recreated_on_online_change";
      public const string ATTRIBUTE_IGNORE_FOR_FAST_ONLINE_CHANGE_TEST = "ignore_for_fast_online_change_test";
   }

   /// <summary>An attribute the compiler checks (its scope, value and compiler version).</summary>
   [ReleasedInterface]
   public interface IAttribute
   {
      string Name { get; }
   }

   [ReleasedInterface]
   public interface ICheckedAttribute : IAttribute
   {
      string Description { get; }

      Version RequiredCompilerVersion { get; }

      AttributeScope Scope { get; }

      bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error);
   }

   /// <summary>A plug-in that registers attributes with the compiler.</summary>
   [ReleasedInterface]
   public interface IAttributeProvider
   {
      IEnumerable<IAttribute> ProvidedAttributes { get; }
   }

   /// <summary>Where an attribute may stand: checked attributes (114, 649) and the attributes an
   /// implementation adds to its POU or to its local declarations (377, 584).</summary>
   [Flags]
   public enum AttributeScope
   {
      Signature = 1,
      Parameter = 2,
      Variable = 4,
      Method = 8,
      POU = 16,
      LocalDeclaration = 32
   }

   /// <summary>The language models that providers add late to a compile.</summary>
   [ReleasedInterface]
   public interface ILanguageModelList
   {
      void AddLanguageModel(string stLanguageModel);
   }

   public class AddLanguageModelEventArgs : EventArgs
   {
      public AddLanguageModelEventArgs(Guid applicationGuid)
      {
         ApplicationGuid = applicationGuid;
      }

      public AddLanguageModelEventArgs(Guid applicationGuid, ILanguageModelList languageModelList)
      {
         ApplicationGuid = applicationGuid;
         LanguageModelList = languageModelList;
      }

      public Guid ApplicationGuid { get; }

      public ILanguageModelList LanguageModelList { get; }
   }

   public delegate void AddLanguageModelEventHandler(object sender, AddLanguageModelEventArgs e);

   /// <summary>Writes values as IEC literals.</summary>
   [ReleasedInterface]
   public interface IConverterToIEC : ILiteralConverter
   {
      /// <summary>The text as a STRING literal (quoted, with '$' escapes).</summary>
      string GetSingleByteString(string stValue, bool bQuoted);
   }

   /// <summary>The size of a direct address (%IX, %IB, %IW, %ID, %IL).</summary>
   public enum DirectVariableSize
   {
      Bit,
      Byte,
      Word,
      DWord,
      LWord,
      X = Bit,
      B = Byte,
      W = Word,
      D = DWord,
      L = LWord,
      // The EtherCAT editor's (035) names.
      BitSize = Bit,
      ByteSize = Byte,
      WordSize = Word,
      DWordSize = DWord,
      LWordSize = LWord
   }

   [ReleasedInterface]
   public partial interface ILanguageModelManager30 : ILanguageModelManager24
   {
      event AddLanguageModelEventHandler AddLateLanguageModel;

      event SimulationModeChangedEventHandler AfterSimulationModeChanged;

      event CompileEventHandler AfterGenerateCode;

      IConverterToIEC GetConverterToIEC(bool b1, bool b2, DisplayMode mode);

      bool IsUpToDate(Guid guidApplication);

      bool Compile(Guid guidApplication);

      bool GenerateCode(Guid guidApplication);

      void GetCompiledIds(Guid guidApplication, out Guid codeId, out Guid dataId);

      Guid GetParentApplicationGuid(Guid guidApplication);

      ISignature GetBaseSignature(ISignature2 signature);

      ICompileContext[] ReferenceContexts { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   [ReleasedInterface]
   public interface IOnlineManager9 : IOnlineManager8
   {
      event DuringApplicationDownloadEventHandler DuringApplicationDownload;

      event AfterApplicationDownload2EventHandler AfterApplicationDownload2;

      event AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication;
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ISignature
   {
      int BaseSignatureId { get; }

      string[] Attributes { get; }

      string Comment { get; }

      string DocuComment { get; }

      IVariable[] Statics { get; }
   }

   public partial interface ISignature2
   {
      IExpression NameExpression { get; }
   }

   public partial interface ISignature6
   {
      /// <summary>The size of an instance in bytes.</summary>
      int Size { get; }
   }

   public partial interface IVariable
   {
      ICompiledType CompiledType { get; }

      /// <summary>The declared type, before aliases and generic arguments are resolved.</summary>
      ICompiledType OriginalType { get; }

      IDataLocation DataLocation { get; }
   }

   [ReleasedInterface]
   public partial interface IVariable2 : IVariable
   {
   }

   [ReleasedInterface]
   public partial interface IVariable3 : IVariable2
   {
      bool GetFlag(VarFlag flag);
   }

   public partial interface IVariable4
   {
      int Id { get; }

      string[] Attributes { get; }

      string DocuComment { get; }

      ICrossReference[] CrossReferences { get; }
   }

   [ReleasedInterface]
   public partial interface IVariable5 : IVariable4
   {
   }

   /// <summary>Where a variable is referenced: the code of the referencing POU.</summary>
   [ReleasedInterface]
   public interface ICrossReference
   {
      /// <summary>The id of the signature whose code holds the reference (the static analysis, 649, looks it up by this id).</summary>
      int CodeId { get; }
   }

   public partial interface IDirectVariable
   {
      DirectVariableLocation Location { get; }

      DirectVariableSize Size { get; }

      /// <summary>The numbers of the address: %IX1.2 has { 1, 2 }.</summary>
      int[] Components { get; }
   }

   public partial interface IScope
   {
      /// <summary>The signature with the id; null where the scope holds none.</summary>
      ISignature this[int nSignatureId] { get; }

      /// <summary>The signatures of the name visible in the scope; null where there is none.</summary>
      ISignature[] FindSignature(string stName);

      void FindDeclaration(string stIdentifier, out IVariable[] variables, out ISignature[] signatures, out IScope scope);
   }

   public partial interface IScope5
   {
      ISignature FindSignatureLocal(string stName);

      IScope FindScope(IExpression expression);
   }

   public partial interface ICompiledType
   {
      int Size(IScope scope);
   }

   [ReleasedInterface]
   public partial interface ICompiledType3 : ICompiledType2
   {
      /// <summary>The type an alias stands for.</summary>
      ICompiledType EffectiveType { get; }
   }

   [ReleasedInterface]
   public partial interface ISubrangeType : ICompiledType
   {
      IExpression LowerBorder { get; }

      IExpression UpperBorder { get; }
   }

   [ReleasedInterface]
   public partial interface IReferenceType : ICompiledType
   {
      IType Base { get; }
   }

   public partial interface IUserdefType
   {
      int SignatureId { get; }
   }

   public partial interface IArrayDimension
   {
      int LowerBorderInt(out bool bConstant, IScope scope);

      int UpperBorderInt(out bool bConstant, IScope scope);
   }

   [ReleasedInterface]
   public partial interface IArrayDimension2 : IArrayDimension
   {
      int LowerBorderInt(out bool bConstant, IPrecompileScope scope);

      int UpperBorderInt(out bool bConstant, IPrecompileScope scope);
   }

   public partial interface ILiteralExpression
   {
      long LongValue { get; }
   }

   public partial interface ILiteralValue
   {
      bool Bool { get; }
   }

   public partial interface ISourcePosition
   {
      int ProjectHandle { get; }
   }

   public partial interface IDataLocation
   {
      ushort Area { get; }

      int Offset { get; }

      bool IsBitLocation { get; }

      byte BitNr { get; }
   }

   [ReleasedInterface]
   public partial interface IPrecompileScope6 : IPrecompileScope3
   {
   }

   [ReleasedInterface]
   public partial interface IPrecompileScope7 : IPrecompileScope6
   {
      IPrecompileScope FindScope(IExpression expression);
   }

   public partial interface IPreCompileContext
   {
      ISignature GetSignature(string stName);
   }

   [ReleasedInterface]
   public partial interface IPreCompileContext13 : IPreCompileContext9
   {
      ISignature[] FindSignature(string stName);

      int CalculateTypeSize(ISignature contextSignature, IType type);

      /// <summary>The libraries the context references, placeholders resolved for the application.</summary>
      IPreCompileContext[] LibraryContextsWithResolvedPlaceholders(Guid guidApplication);
   }

   [ReleasedInterface]
   public partial interface IPreCompileContext14 : IPreCompileContext13
   {
      /// <summary>Whether the compiler define is set for the application.</summary>
      bool IsDefined(string stDefine);
   }

   public partial interface ICompileContext
   {
      Guid ApplicationGuid { get; }

      ISignature GetSignature(string stName);

      /// <summary>A scope of the signature with the id.</summary>
      IScope CreateIScope(int nSignatureId);

      /// <summary>The instance paths of the signature (e.g. "PLC_PRG.fb1"), with the variable and the
      /// signature that hold each instance.</summary>
      string[] InstancePaths(ISignature signature, out IVariable[] variables, out ISignature[] signatures);
   }

   [ReleasedInterface]
   public partial interface ICompileContext8 : ICompileContext
   {
      /// <summary>The namespace the application references the library under.</summary>
      string GetLibraryNamespace(string stLibraryId);
   }

   /// <summary>The libraries an application references.</summary>
   [ReleasedInterface]
   public partial interface ILibraryTable
   {
   }

   [ReleasedInterface]
   public interface ILibraryTable4 : ILibraryTable
   {
      string[] AllReferencedLibraries();

      /// <summary>The namespace of the library as the context references it (through other libraries too); null where it does not.</summary>
      string GetLocalLibraryNamespaceRecursive(IPreCompileContext context, string stLibraryId);
   }

   [ReleasedInterface]
   public partial interface ICompileContext16 : ICompileContext14, ICompileContext8
   {
      ILibraryTable LibraryTable { get; }
   }

   public partial interface ICompileContext17
   {
      ICompileContext17 ParentContext { get; }

      IEnumerable<ICodePosition> GetReferencePositionsOfPOUEx(int nCodeId, int nSignatureId, int nVariableId);
   }

   [ReleasedInterface]
   public partial interface ICompileContext18 : ICompileContext17
   {
      bool IsDefined(string stDefine);
   }

   [ReleasedInterface]
   public partial interface ICompileContext20 : ICompileContext18
   {
   }

   public partial interface ILanguageModelBuilder
   {
      IExpression ParseExpression(string stExpression);

      ICompiledType CreateSimpleType(TypeClass typeClass);
   }

   public partial interface ILanguageModelManager30
   {
      bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags);
   }

   public partial interface ILMPreCompileService
   {
      bool IsHiddenVariable(ISignature6 signature, IVariable variable, GUIHidingFlags flags);
   }

   /// <summary>The services of the language model that later versions of the provider add.</summary>
   [ReleasedInterface]
   public interface ILMServiceProvider5 : ILMServiceProvider2
   {
      ILMCompileService CompileService { get; }

      ILMLanguageModelProviderService LanguageModelProviderService { get; }
   }

   [ReleasedInterface]
   public partial interface ICompilerVersionManager5 : ICompilerVersionManager
   {
      /// <summary>The compiler version as the product shows it; null where it has no such name.</summary>
      string MapFromInternalToOEMText(Version internalVersion);
   }

   /// <summary>
   /// The members of the language model services and the compiler version manager that their
   /// later versions add, reached through those versions.
   /// </summary>
   public static class SymbolConfigLanguageModelExtensions
   {
      extension(ILMServiceProvider provider)
      {
         public ILMCompileService CompileService => ((ILMServiceProvider5)provider).CompileService;

         public ILMLanguageModelProviderService LanguageModelProviderService => ((ILMServiceProvider5)provider).LanguageModelProviderService;
      }

      /// <summary>The product's name of the internal version; the version itself where the manager has none.</summary>
      public static string MapFromInternalToOEMText(this ICompilerVersionManager6 manager, Version internalVersion)
      {
         var manager5 = manager as ICompilerVersionManager5;
         return (manager5 == null ? null : manager5.MapFromInternalToOEMText(internalVersion)) ?? internalVersion.ToString();
      }

      /// <summary>The product's version for the internal one: its name where that is a version, else the internal version.</summary>
      public static Version MapFromInternalToOEM(this ICompilerVersionManager6 manager, Version internalVersion)
      {
         Version oemVersion;
         return Version.TryParse(MapFromInternalToOEMText(manager, internalVersion), out oemVersion) ? oemVersion : internalVersion;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
}

namespace PELTELOR.ElreVia.Core.Objects
{
   [ReleasedInterface]
   public interface IMetaObject4 : IMetaObject
   {
      /// <summary>Counts the changes of the object.</summary>
      int ModificationCounter { get; }
   }

   public partial class ObjectRenamedEventArgs
   {
      public string OldName { get; set; }

      public string NewName { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface IAccessInfo2 : IAccessInfo
   {
      // Read by the cross-reference view (404).
      Guid ApplicationGuid { get; }

      Guid MessageGuid { get; }
   }
}

// Stand-in for the IDE platform's host members that the IEC text editor plug-in (506) calls (the host that loads
// the plug-in parts is not rebuilt): the language model's newer manager, context and cross-reference versions, the
// scope flags of intellisense items, the online manager, the tool-tip and intellisense helper services, the white
// parser's tokens, the watch list view and the option-changed event. Called members only.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The scopes an intellisense item belongs to.</summary>
   [Flags]
   public enum IntellisenseScopeInfoFlags
   {
      None = 0,
      NONE = None,
      Local = 1,
      Global = 2,
      Keyword = 4
   }

   /// <summary>The kind of an input assistant item, as the smart coding service weighs it.</summary>
   public enum ItemTypeFlags
   {
      None,
      Keyword,
      UserOperator,
      UserFunctionBlock,
      UserType,
      Standard
   }

   /// <summary>
   /// The language model manager in the version the IEC text editor asks for. It also holds the members that the editor
   /// reaches through older versions (the extensions below hand those calls on to it).
   /// </summary>
   [ReleasedInterface]
   public partial interface ILanguageModelManager27 : ILanguageModelManager25, ILanguageModelManager16
   {
      IConverterToIEC GetConverterToIEC(bool b1, bool b2, DisplayMode mode);

      bool PrecompileInformationUpToDate { get; }

      int CalculatePointerSize(Guid guidApplication);

      IVarRef[] GetAllVarReferences(Guid objectGuid, string stInstancePath, IPreCompileContext context);

      IVarRef[] GetAllVarReferences(Guid objectGuid, Guid guidApplication, string stInstancePath, IPreCompileContext context);

      IVarRef[] GetAllFlowVarReferences(Guid objectGuid, Guid guidApplication, string stInstancePath, IPreCompileContext context);
   }

   public static class IECTextEditorLanguageModelExtensions
   {
      extension(ILanguageModelManager24 manager)
      {
         public bool PrecompileInformationUpToDate => ((ILanguageModelManager27)manager).PrecompileInformationUpToDate;
      }

      extension(ILanguageModelManager25 manager)
      {
         public int CalculatePointerSize(Guid guidApplication) => ((ILanguageModelManager27)manager).CalculatePointerSize(guidApplication);
      }

      extension(IPreCompileContext context)
      {
         public IIdentifierInfo[] FindSubelements(Guid objectGuid, string stAccessPath, FindSubelementsFlags flags, out bool bComplete) => ((IPreCompileContext11)context).FindSubelements(objectGuid, stAccessPath, flags, out bComplete);
      }

      extension(IScanner scanner)
      {
         public Operator[] GetKeywords(IECLanguage language) => ((IScanner2)scanner).GetKeywords(language);

         public Operator[] GetOperators(IECLanguage language) => ((IScanner2)scanner).GetOperators(language);

         public Operator[] GetDataTypes() => ((IScanner2)scanner).GetDataTypes();

         public IEnumerable<string> GetConversionOperators() => ((IScanner2)scanner).GetConversionOperators();

         public int SourceOffset => ((IScanner2)scanner).SourceOffset;
      }
   }

   /// <summary>The IEC scanner's token ids, as the text editor's token marker marks the tokens of a line.</summary>
   public static class Scanner
   {
      public enum TokenId
      {
         Identifier = 22,
         Delimiter = 23
      }
   }

   /// <summary>The IEC languages whose keywords and operators the scanner lists.</summary>
   public enum IECLanguage
   {
      ST,
      IL,
      FBD,
      LD,
      SFC,
      // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own.
      DECLARATION = 4000
   }

   /// <summary>A scanner that also lists the keywords, operators and types it knows and tells where it stands.</summary>
   [ReleasedInterface]
   public partial interface IScanner2 : IScanner
   {
      bool IncludePositionPragmas { get; set; }

      Operator[] GetKeywords(IECLanguage language);

      Operator[] GetOperators(IECLanguage language);

      Operator[] GetDataTypes();

      IEnumerable<string> GetConversionOperators();

      int SourceOffset { get; }
   }

   /// <summary>A token of the line scanner: its kind, offset in the line and length.</summary>
   [ReleasedInterface]
   public partial interface ILineScannerToken : IToken
   {
      int LineOffset { get; }
   }

   /// <summary>What a search for the subelements of an access path looks for.</summary>
   [Flags]
   public enum FindSubelementsFlags
   {
      None = 0,
      CompareSubelements = 1,
      MatchFromBeginning = 2,
      IecCheckVisibility = 4,
      Parameter = 8,
      EnumValue = 16,
      Scopes = 32,
      ReturnActualOnly = 64,
      // Asked by the recipe manager object (634).
      References = 128,
      // Read by the cross-reference view (404).
      IgnoreImplicitArrayDereference = 256,
      // Read by the parameter editor (628).
      valueNoMultielement = 1024, MEOnlyDataSources = 2048,
      // Asked by the data sources editor (488).
      ExpandStructures = 4096,
      ExpandArrays = 8192,
      ExpandPointers = 16384,
      FilterPrefix = 32768,
      // The safety editor service's (639) search for a variable.
      VARIABLE = 9800,
      IgnoreCase = 65536,
      // Asked by the breakpoints' dialog (022): the variables a completion list of the local scope offers, and all
      // subelements (flags, so bits of their own rather than the 2400 range).
      LocalCompletionList = 0x1000000,
      All = 0x2000000,
      // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own.
      FindOnlyVisbile = IecCheckVisibility,
      // The fields of a structure, as the ladder editor's input assistant (587) asks for them.
      Fields = 9902,
      // The element model's intellisense (663): identifiers and function block instances (bits of their own).
      FindIdents = 0x4000000, FindFbInstances = 0x8000000,
      // The visual object's native elements (666): a structure's members (the fields), with their variable information, each once (values of their own).
      Varlist = Fields, Withvarinfo = 13601, NoDuplicates = 13602,
      // The XY chart's curve page (663): a structure's methods, actions and properties too (values of their own).
      IncludeIecMethods = 14800, IncludeIecActions = 14801, IncludeLocalProperties = 14802
   }

   [ReleasedInterface]
   public partial interface IPreCompileContext11 : IPreCompileContext9
   {
      IIdentifierInfo[] FindSubelements(Guid objectGuid, string stAccessPath, FindSubelementsFlags flags, out bool bComplete);

      void DeriveAccessPathInformation(Guid objectGuid, int nProjectHandle, string stAccessPath, out bool bAmbiguity, out IPrecompileScope scope, out ISignature signature, out IVariable variable, out IType type, out IPrecompileScope scope2);
   }

   [Flags]
   public enum IdFlags
   {
      None = 0,
      IsParameter = 1,
      // Read by the input assistant (512): what the identifier is.
      Variable = 0x4000, Signature = 0x8000
   }

   public partial interface IIdentifierInfo
   {
      string Name { get; }

      string Comment { get; }

      IdFlags Flags { get; }
   }

   [ReleasedInterface]
   public partial interface IIdentifierInfo2 : IIdentifierInfo
   {
      ISignature ContainingSignature { get; }
   }

   public partial interface IExpression6
   {
      int PrecompileSignatureId { get; }

      int PrecompileVariableId { get; }
   }

   public partial interface IVariable4
   {
      int PrecompileId { get; }
   }

   public partial interface ISourcePosition
   {
      /// <summary>The position and the offset in it, combined into one value.</summary>
      long PositionCombination { get; }
   }

   /// <summary>Cross references found in the precompiled code (the compiler is not rebuilt).</summary>
   [ReleasedInterface]
   public partial interface IPrecompileCrossReferenceService2
   {
      IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> GetSignatureCrossReferences(int nSignatureId);

      IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> GetVariableCrossReferences(int nSignatureId, int nVariableId);
   }

   /// <summary>Which variables the unused-code search leaves out.</summary>
   public enum EPouScopeFlags
   {
      None,
      FilterGlobalVariables,
      FilterLocalVariables
   }

   [ReleasedInterface]
   public partial interface ILMPreCompileSmartCodingService
   {
   }

   [ReleasedInterface]
   public partial interface ILMPreCompileSmartCodingService2 : ILMPreCompileSmartCodingService
   {
      IntellisenseScopeInfoFlags GetIntellisenseScopeInfoForItem(IVariable variable, ISignature signature, ItemTypeFlags type);

      IEnumerable<string> GetOverloadedConversionOperators();
   }

   [ReleasedInterface]
   public partial interface ILMPreCompileSmartCodingService5 : ILMPreCompileSmartCodingService2
   {
      IEnumerable<ISourcePosition> GetUnusedStatementPositions(Guid guidApplication, ISignature signature, EPouScopeFlags flags);
   }

   public partial interface ILMServiceProvider
   {
      ILMPreCompileSmartCodingService PreCompileSmartCodingService { get; }
   }

   [ReleasedInterface]
   public partial interface ILMPreCompileService4 : ILMPreCompileService
   {
      ISignature FindSignature(int nProjectHandle, Guid objectGuid, out IPreCompileContext context);
   }

   [ReleasedInterface]
   public partial interface IConverterToIEC4 : IConverterToIEC
   {
      string GetLiteralTextForEnum(object value, TypeClass baseTypeClass);
   }

   public partial interface ICompiledType
   {
      /// <summary>The type a pointer or reference type points to.</summary>
      ICompiledType DeRefType { get; }
   }

}

namespace PELTELOR.ElreVia.Core.Online
{
   using PELTELOR.ElreVia.Core.LanguageModel;

   public partial interface IOnlineManager5 : IOnlineManager3
   {
      IOnlineVarRef CreateWatch(IVarRef varRef);

      event OnWritingVariablesEventHandler OnWritingVariables;

      event OnForcingVariablesEventHandler OnForcingVariables;

      event OnChangingPreparedValuesEventHandler OnChangingPreparedValues;
   }

}

namespace PELTELOR.ElreVia.Core.Options
{
   public partial interface IOptionKey
   {
      /// <summary>The name the key was created under (empty for a root key).</summary>
      string Name { get; }

      string[] SubKeyNames { get; }

      void DeleteSubKey(string stName);
   }

   public partial class OptionKey
   {
      public string Name { get; internal set; } = string.Empty;

      public string[] SubKeyNames => new List<string>(_subKeys.Keys).ToArray();

      public void DeleteSubKey(string stName)
      {
         _subKeys.Remove(stName);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.LanguageModel;
   using PELTELOR.ElreVia.Core.Online;

   /// <summary>Builds the tool-tip texts of watch boxes and symbols.</summary>
   [ReleasedInterface]
   public partial interface IToolTipService
   {
      string CreateWatchBoxToolTip(IOnlineVarRef onlineVarRef, IVarRef varRef, string stFullValue);

      string CreateSymbolInfoToolTip(IPreCompileContext context, ISignature signature, IVariable variable);
   }

   /// <summary>What a cross reference is: a declaration, a call, an assignment, a read or a label.</summary>
   public enum CrossReferenceNodeType
   {
      Declaration,
      Call,
      Assignment,
      Read,
      LabelDeclaration
   }

   public partial interface ICrossReferenceNode
   {
      CrossReferenceNodeType Type { get; }
   }

   /// <summary>Helps the intellisense of declarations (structure initialisations).</summary>
   [ReleasedInterface]
   public partial interface IIntellisenseHelper
   {
      bool ContainsDeclaration(string stText);

      string DetermineAccessPathInCaseOfStructureInitialization(string stDeclarationSnippet);
   }
}

namespace PELTELOR.ElreVia.OnlineWin
{
   /// <summary>The watch windows of the online views.</summary>
   public static class Windows
   {
      /// <summary>The base a watch window shows values in (the values the online display options store).</summary>
      public enum DisplayMode
      {
         Binary,
         Decimal,
         Hex
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class IECTextEditorEngineExtensions
   {
      extension(IEngine engine)
      {
         /// <summary>Whether the frame runs a lengthy operation (never, where the frame does not tell).</summary>
         public bool LengthyOperationIsActive => (engine.Frame as PELTELOR.ElreVia.Core.Views.IFrame12)?.LengthyOperationIsActive ?? false;
      }
   }
}

namespace ELREVIA.WhiteParseTrees
{
   /// <summary>The kind of a token of the white parser (which keeps white space and comments).</summary>
   public enum WhiteTokenType
   {
      Whitespace,
      Comment,
      Identifier,
      Literal,
      Dot,
      Pointer,
      BracketOpen,
      BracketClose,
      SquareBracketOpen,
      SquareBracketClose,
      OpenBrace,
      CloseBrace,
      LessThan,
      GreaterThan
   }

   public interface IWhiteToken
   {
      WhiteTokenType Type { get; }

      string Text { get; }
   }

   /// <summary>The white parser (the compiler is not rebuilt).</summary>
   [ReleasedInterface]
   public partial interface IWhiteParserService2
   {
      IList<IWhiteToken> GetTokenList(string stText);
   }
}

namespace PELTELOR.ElreVia.WatchList
{
   /// <summary>The watch list view the editor shows for hierarchical monitoring (not rebuilt).</summary>
   [ReleasedInterface]
   public partial interface IWatchListView4 : IWatchListView
   {
      void SelectExpression(string stExpression);

      string GetSelectedExpression(bool bWithInstancePath, out bool bCaseSensitive);
   }

   [ReleasedInterface]
   public partial interface IWatchListView5 : IWatchListView4
   {
      Guid PersistenceGuid2 { get; set; }
   }

   [ReleasedInterface]
   public partial interface IWatchListView6 : IWatchListView5
   {
      void SetObject(int nProjectHandle, Guid objectGuid);
   }

   [ReleasedInterface]
   public partial interface IWatchListView7 : IWatchListView6
   {
      Guid ApplicationGuid { get; set; }
   }

   [ReleasedInterface]
   public partial interface IWatchListView : IDisposable
   {
      Control Control { get; }

      Guid PersistenceGuid { get; set; }

      bool ReadOnly { get; set; }

      string InstancePath { get; set; }

      void Refill();

      bool CanExecuteStandardCommand(Guid commandGuid);

      void ExecuteStandardCommand(Guid commandGuid);
   }
}

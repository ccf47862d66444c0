// The input assistant's contracts (namespace PELTELOR.ElreVia.InputAssistant). No part of the first
// commit declares them; they are written here, in the input assistant's own part, from the members
// that its classes implement and that the editors, views and item providers of the other parts call.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>Flags of an input assistant item.</summary>
	[Flags]
	public enum ItemFlags : long
	{
		None = 0,
		KeyWord = 1L << 0,
		Operator = 1L << 1,
		Conversion = 1L << 2,
		Type = 1L << 3,
		GVL = 1L << 4,
		IsGVLItem = 1L << 5,
		IsNamespace = 1L << 6,
		LOCKED = 1L << 7,
		OnlyQualifiedName = 1L << 8,
		QualifiedName = 1L << 9,
		QualifiedOnly = 1L << 10,
		Keyword = 1L << 11,
		MustUseNamespaces = 1L << 12,
		RestrictScope = 1L << 13,
		Standard = 1L << 14,
		UserFunctionBlock = 1L << 15,
		UserOperator = 1L << 16,
		UserType = 1L << 17,
		FullQualifiedNameNeeded = 1L << 18,
		// The names of the parameter editor's input assistant (628).
		NONE = None, ConversionOperator = Conversion, Datatype = Type, IAIF_QUALIFIED_ONLY = QualifiedOnly, GVLVariables = IsGVLItem,
		Container = 1L << 19, FbNameAutoPrefixed = 1L << 20, FbNameAutoQualified = 1L << 21, IAIF_USE_GLOBAL_PREFIX_IN_QUALIFIED_ACCESS = 1L << 22,
		IS_TOP_LEVEL = 1L << 23, IsTextList = 1L << 24, VALID_WITH_ENUM_PREFIX = 1L << 25,
	}

	/// <summary>Flags that change what a category offers and how the dialog shows it.</summary>
	[Flags]
	public enum CategoryFlags : long
	{
		ADDRESS_COLUMN = 1L << 0, AllItems = 1L << 1, AllowForInitialValue = 1L << 2, AllowInVAR_OUTPUT = 1L << 3,
		Applications = 1L << 4, AutoDeclare = 1L << 5, BaseClass = 1L << 6, CALLABLE = 1L << 7, Declaration = 1L << 8,
		DisableValueCompletion = 1L << 9, DisplayStructured = 1L << 10, DoLazyOperation = 1L << 11, EnableNamespace = 1L << 12,
		EnableWithNamespace = 1L << 13, Extern = 1L << 14, FORCE_SHOW_ROOTLINES = 1L << 15, HAS_FIXED_COLUMNS = 1L << 16,
		HasGVLOnes = 1L << 17, HasVariables = 1L << 18, IOConfigFlatList = 1L << 19, InternalVariables = 1L << 20,
		IsStructureSearchPossible = 1L << 21, Library = 1L << 22, NO_ITEM_FOR_IMPLICIT_OBJECT = 1L << 23,
		NoItemsIfNoVariables = 1L << 24, NoSortedList = 1L << 25, NoVariables = 1L << 26, ORIGIN_COLUMN = 1L << 27,
		OnlyPOUObjects = 1L << 28, OutputVariablesSelectableToo = 1L << 29, Picture_POU = 1L << 30, Picture_Type = 1L << 31,
		Picture_Variable_Local = 1L << 32, ReadOnly = 1L << 33, RespectShowAllDevicePropertiesFlag = 1L << 34,
		RestrictScope = 1L << 35, ShowAddressColumn = 1L << 36, ShowCategoryName = 1L << 37, ShowConstants = 1L << 38,
		ShowDisplayNames = 1L << 39, ShowItemOnlyInto = 1L << 40, ShowNamespaces = 1L << 41, ShowPragmas = 1L << 42,
		SingleSelection = 1L << 43, StructuredView = 1L << 44, Templates = 1L << 45, USE_CACHED_LIST = 1L << 46,
		UseExternalDeclarationsOnly = 1L << 47, VARIABLES = 1L << 48, VARIABLES_FILTER_EX = 1L << 49, WriteAccess = 1L << 50,
		cfQualifiedNameAddOn = 1L << 51, showConstants = 1L << 52, showFunctions = 1L << 53, showReadOnlyVariables = 1L << 54,
		useAdditionalString = 1L << 55,
		// The names of the parameter editor's input assistant (628).
		Address = ADDRESS_COLUMN, Origin = ORIGIN_COLUMN, Structured = DisplayStructured, Namespace = ShowNamespaces, DisplayVariables = VARIABLES,
		DisplayGlobalVariableListConstants = ShowConstants, FunctionCategory = showFunctions, OrignalOrderForFlatItems = NoSortedList,
		ArgumentsCheckbox = 1L << 56, ForceStructuredView = 1L << 57, HPType = 1L << 58, HardwareAssistant = 1L << 59, StructuredTypesCategory = 1L << 60,
		Type = 1L << 61, TypesCategory = 1L << 62, UseStructuringNames = 1L << 63,
		cfNotCaseSensitive = useAdditionalString, cfOnlyDataSources = IOConfigFlatList, cfWithMultiElementItems = AllItems,
	}

	/// <summary>Flags of an arguments formatter.</summary>
	[Flags]
	public enum FormatterFlags
	{
		None = 0,
		NoSlash = 1,
		Other = 2,
	}

	/// <summary>Which variables the variables category offers.</summary>
	public enum Filter
	{
		None, Input, Output, InOut, Const, IOMapping, IOParameters, FB, Picture,
		// The structure references the IEC text editor (506) offers after a dot.
		StructureReferences,
		// The names of the parameter editor's input assistant (628): its filter list's entries.
		FilterNone = None, Constant = Const, Mapping = IOMapping, Parameter = IOParameters, Local, Global, Address,
		// The names the input assistant's dialog and option helper use (All: no filter).
		NONE = None, All = None, VAR_INPUT = Input, VAR_OUTPUT = Output, VAR_IN_OUT = InOut, VAR_CONSTANT = Const, VAR_LOCAL = Local,
		VAR_GLOBAL = Global, VAR_ADDRESS = Address, PARAMETER = IOParameters,
	}

	public delegate bool AcceptSignatureEventHandler(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent);
	public delegate bool AcceptSubSignatureEventHandler(IPreCompileContext pcc, ISignature signature, ISignature signSub);
	public delegate bool AcceptVariableEventHandler(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent);
	public delegate bool AcceptOperatorEventHandler(Operator op, string stOperator);

	#region Items

	public interface IInputAssistantItem
	{
		string Name { get; }
		string QualifiedName { get; }
		string Type { get; }
		Icon Icon { get; }
		bool Selectable { get; }
		string HtmlDocumentation { get; }
		IInputAssistantItem[] GetItems();
	}

	public interface IInputAssistantItem2 : IInputAssistantItem
	{
		new bool Selectable { set; }
		string Comment { get; }
		void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items);
	}

	public interface IInputAssistantItem3 : IInputAssistantItem2
	{
		string Origin { get; }
	}

	public interface IInputAssistantItem4 : IInputAssistantItem3
	{
		IPreCompileContext PreCompileContext { get; }
		bool GetFlag(ItemFlags itemFlag);
		string Namespace { get; }
	}

	public interface IInputAssistantItem5 : IInputAssistantItem4
	{
		string GVLPrefix { get; }
		IDirectVariable Address { get; }
	}

	/// <summary>An item that shows an image (the image pool's items); 628's input-assistant dialog reads it.</summary>
	public interface IInputAssistantItem6 : IInputAssistantItem5
	{
		System.Drawing.Image Image { get; }
	}

	public interface ISignatureInputAssistantItem : IInputAssistantItem5
	{
		ISignature Signature { get; }
	}

	public interface IVariableInputAssistantItem : IInputAssistantItem5
	{
		IVariable Variable { get; }
	}

	/// <summary>An item that gives a plain-text documentation and its inputs and outputs.</summary>
	public interface IInputAssistantItemSupportsDocumentation
	{
		string Documentation { get; }
		IEnumerable<IDocumentationItem> InputsOutputs { get; }
	}

	/// <summary>One input or output line of an item's documentation.</summary>
	public interface IDocumentationItem
	{
		string Name { get; }
		string Type { get; }
		VarFlag KindOf { get; }
		string Comment { get; }
		string Initial { get; }
	}

	/// <summary>Provides items, e.g. the terminals the item predictor expects next.</summary>
	public interface IInputAssistantItemProvider
	{
		IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid);
	}

	/// <summary>Predicts the items that may follow a text.</summary>
	public interface IInputAssistantItemPredictor
	{
		IEnumerable<IInputAssistantItemProvider> GetExpectedItemProviders(string text, out bool parseError);
	}

	public interface IInputAssistantItemPredictorFactory
	{
		IInputAssistantItemPredictor Predictor { get; }
	}

	/// <summary>Gives icon and documentation of items of generated code, found by the type guid of the code's object.</summary>
	public interface IGeneratedCodeInputAssistantItemProvider
	{
		Icon SmallIcon { get; }
		string Provider { get; }
		string GetHtmlDocumentation(string stItem);
		Icon GetEmbeddedItemIcon(string stItem, string stParentItem);
		string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem);
	}

	public interface IGeneratedCodeInputAssistantItemProvider2 : IGeneratedCodeInputAssistantItemProvider
	{
		string GetDocumentation(string stItem);
		string GetEmbeddedItemDocumentation(string stItem, string stParentItem);
	}

	/// <summary>Adds items to a category.</summary>
	public interface IAdditionalInputAssistantItemsProvider
	{
		IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid);

		/// <summary>The items the provider adds to a category (628's categories ask for them; 663's provider gives them).</summary>
		IInputAssistantItem[] GetAdditionalItems();
	}

	/// <summary>The categories of the image pool, its default image, the text lists and the certificates, as 628's input-assistant dialog tells them apart.</summary>
	public interface IInputAssistantImageListCategory : IInputAssistantCategory
	{
	}

	public interface IInputAssistantImageDefaultCategory : IInputAssistantCategory
	{
	}

	public interface IInputAssistantTextListCategory : IInputAssistantCategory
	{
	}

	public interface IInputAssistantCertificateCategory : IInputAssistantCategory
	{
		/// <summary>The images of the certificates' list, by the items' image index.</summary>
		Bitmap[] GetCertImg();
	}

	/// <summary>A certificate item of the certificate category.</summary>
	public interface IInputAssistantItemCert : IInputAssistantItem
	{
		string CertID { get; }

		string CertInfo { get; }

		System.Security.Cryptography.X509Certificates.X509Certificate2 Cert { get; }

		int CertImageIndex { get; }
	}

	public interface IRegisterAdditionalInputAssistantItemsProvider
	{
		void SetProvider(IAdditionalInputAssistantItemsProvider provider);
	}

	#endregion

	#region Categories

	public interface IInputAssistantCategory
	{
		string Name { get; }
		bool EnableStructuredView { get; }
		IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid);
	}

	public interface IInputAssistantCategory2 : IInputAssistantCategory
	{
		bool Sorted { get; }
		bool GetFlag(CategoryFlags cfFlag);
		void SetFlag(CategoryFlags cfFlag, bool bSetTrue);
		bool IsEmpty(int nProjectHandle, Guid objectGuid);
	}

	/// <summary>A category whose name the caller may set.</summary>
	public interface INamedInputAssistantCategory : IInputAssistantCategory2
	{
		new string Name { get; set; }
	}

	public interface IPOUsInputAssistantCategory : INamedInputAssistantCategory
	{
		Operator[] POUTypes { set; }
		AcceptSignatureEventHandler CallbackSignature { set; }
	}

	public interface IStructuredTypesInputAssistantCategory : INamedInputAssistantCategory
	{
		Operator[] POUTypes { set; }
		AcceptSignatureEventHandler CallbackSignature { set; }
	}

	public interface IStandardTypesInputAssistantCategory : INamedInputAssistantCategory
	{
		AcceptOperatorEventHandler CallbackOperator { set; }
	}

	public interface IVariablesInputAssistantCategory : INamedInputAssistantCategory
	{
		TypeClass[] typeClasses { set; }
		AcceptSignatureEventHandler CallbackSignature { set; }
		AcceptVariableEventHandler CallbackVariable { set; }
	}

	public interface IVariablesInputAssistantCategory2 : IVariablesInputAssistantCategory
	{
		void SetFilter(Filter filter);
	}

	public interface IWatchVariablesInputAssistantCategory2 : INamedInputAssistantCategory
	{
		Guid ApplicationGuid { set; }
		AcceptSignatureEventHandler CallbackSignature { set; }
		AcceptVariableEventHandler CallbackVariable { set; }
	}

	public interface IInstanceCallsInputAssistantCategory : INamedInputAssistantCategory
	{
		AcceptSignatureEventHandler CallbackSignature { set; }
		AcceptSubSignatureEventHandler CallbackSubSignature { set; }
		AcceptVariableEventHandler CallbackVariable { set; }
	}

	public interface IConversionOperatorsInputAssistantCategory : INamedInputAssistantCategory
	{
	}

	public interface ILabelsInputAssistantCategory : INamedInputAssistantCategory
	{
	}

	public interface IDeclarationKeywordsInputAssistantCategory : INamedInputAssistantCategory
	{
	}

	public interface ISTImplementationKeywordsInputAssistantCategory : INamedInputAssistantCategory
	{
	}

	public interface IILImplementationKeywordsInputAssistantCategory : INamedInputAssistantCategory
	{
	}

	public interface IFBDImplementationKeywordsInputAssistantCategory : INamedInputAssistantCategory
	{
		/// <summary>Called with the operator the user accepted (the safety NWL editor, 640, sets it).</summary>
		AcceptOperatorEventHandler CallbackOperator { set; }
	}

	#endregion

	#region Targets, formatters, services

	/// <summary>Formats the argument list that follows a selected call in the text.</summary>
	public interface IInputAssistantArgumentsFormatter
	{
		string FormatString(ISignature signature);
	}

	public interface IInputAssistantArgumentsFormatter2 : IInputAssistantArgumentsFormatter
	{
		string FormatString(ISignature signature, Guid appGuid);
		// The IEC text editor (506) sets the flags through this version.
		void SetFlag(FormatterFlags flag, bool bSetTrue);
	}

	public interface IInputAssistantArgumentsFormatter3 : IInputAssistantArgumentsFormatter2
	{
		bool GetFlag(FormatterFlags flag);
	}

	/// <summary>An editor or view into which the input assistant inserts its selection.</summary>
	public interface IInputAssistantTarget
	{
		bool IsEnabled { get; }
		IInputAssistantCategory[] GetInputAssistantCategories();
		void InputAssistantCompleted(string stText);
		IInputAssistantArgumentsFormatter ProgramArgumentsFormatter { get; }
		IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter { get; }
		IInputAssistantArgumentsFormatter FunctionArgumentsFormatter { get; }
		IInputAssistantArgumentsFormatter ActionArgumentsFormatter { get; }
		IInputAssistantArgumentsFormatter MethodArgumentsFormatter { get; }
	}

	public interface IInputAssistantTarget2 : IInputAssistantTarget
	{
		Guid InputAssistantGuid { get; }
	}

	public interface IInputAssistantTarget3 : IInputAssistantTarget2
	{
		bool IsDeclarationEditor();
		void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category);
	}

	public interface IInputAssistantTarget4 : IInputAssistantTarget3
	{
		void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item);
	}

	/// <summary>Shows the input assistant dialog for the given categories and returns the inserted text.</summary>
	public interface IInputAssistantService
	{
		string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, IWin32Window owner);
	}

	public interface IInputAssistantService2 : IInputAssistantService
	{
		string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, IList<Guid> liAppGuids, IWin32Window owner, out Guid selectedPccGuid);
	}

	/// <summary>Collects the items of its categories that an access path reaches, for the editors' IntelliSense.</summary>
	public interface IIntelliSenseBuilder
	{
		IInputAssistantCategory[] Categories { set; }
		IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid objectGuid);
	}

	/// <summary>Gives the icons that IntelliSense lists show for identifiers.</summary>
	public interface IIntellisenseIconProvidingService
	{
		Icon GetIcon(IIdentifierInfo iii);
		Icon GetIcon(VarFlag eVarFlag);
		// The icon of a variable (506's FB_Init inputs); bInstance for an instance of it.
		Icon GetIcon(IVariable variable, bool bInstance);
	}

	/// <summary>An entry of an editor's IntelliSense list, as the IEC text editor (506) hands it out.</summary>
	public interface IIntellisenseItem
	{
		Icon Icon { get; }
		string MainText { get; }
		string DecorationText { get; }
		string InsertionText { get; }
		string Description { get; }
		string[] FilterScopes { get; }
	}

	/// <summary>An item for a parameter of the device's parameter list (implemented by ParameterInputAssistantItem).</summary>
	public interface IParameterInputAssistantItem : IInputAssistantItem
	{
	}

	#endregion
}

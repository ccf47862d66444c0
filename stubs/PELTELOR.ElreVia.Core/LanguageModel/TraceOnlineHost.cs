// Stand-in for the IDE platform's language model and code generator members that the trace online
// communication (part 655) calls: the host's compiler, literal converters and target code
// generators are not rebuilt; the program that loads the plug-ins hands in their implementations.
// Plain declarations, called members only. Members that the part calls on interfaces which test
// doubles already implement are extension members here that forward to ILanguageModelManager14,
// ILiteralValue2 and ICompileContext2, so those doubles need no change.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The byte order of a target; the second names are those of the code generators.</summary>
   public enum ByteOrder
   {
      LSBFirst,
      MSBFirst,
      Intel = LSBFirst,
      Pritatro = MSBFirst,
      // The names the online manager (481) reads.
      LSB = LSBFirst,
      MSB = MSBFirst,
      LittleEndian = LSBFirst,
      BigEndian = MSBFirst,
      IntelByteOrder = LSBFirst,
      PritatroByteOrder = MSBFirst,
      // The alarm storage service client's (018) name.
      LittleEndianness = LSBFirst
   }

   /// <summary>A target's code generator.</summary>
   [ReleasedInterface]
   public interface ICodegenerator
   {
      bool PritatroByteOrder { get; }

      void Setup(ITargetSettings ts);

      // The members the x86-64 compiler-version proxy (264) forwards.
      string[] FunctionsToLinkAlways { get; }
      int ParameterDisplacement { get; }
      void EndGeneration();
      bool Generate(ICommentStatement comment);
      bool Generate(IPragmaStatement pragma);
      bool Generate(ICaseRangeExpression caserange);
      bool Generate(ICaseLabelStatement caselabel);
      bool Generate(ILabelStatement label);
      bool Generate(IJumpStatement gotost);
      bool Generate(IWhileStatement whilst);
      void Generate(ISequenceStatement seq);
      bool Generate(IRepeatStatement repeat);
      bool Generate(IExitStatement exit);
      bool Generate(IAssignmentExpression assign);
      bool Generate(IContinueStatement cont);
      bool Generate(IForStatement forloop);
      bool Generate(IExpressionStatement expstat);
      bool Generate(IConversionExpression conv);
      bool Generate(ICaseStatement casest);
      bool Generate(IBreakPointStatement bpstate);
      bool Generate(IEmptyStatement empty);
      bool Generate(IThisExpression thisexp, IExpression expInstead);
      void Generate(ICompiledPOU cpou, bool bKeepCompileInformation);
      bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type);
      bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am);
      void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr);
      void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget);
      void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am);
      bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am);
      void GenerateLiteral(ILiteralExpression literal);
      void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am);
      void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal);
      void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am);
      void Initialize(ICodeAdapter codapt, IScope globalScope);
      bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType);
      bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType);
      void StartGeneration();
   }

   public enum VarFlag
   {
      VarGlobal,
      VarLocal,
      // Read by the POU object (377).
      VAR_INPUT,
      VAR_OUTPUT,
      VAR_INST,
      // Read by the method objects (584).
      Localized,
      Protected,
      Public,
      // Read by the GVL object (413).
      AllowNIL,
      StaticMemberOfFb,
      Retain,
      // Read by the symbol configuration object (114), the NWL object (595) and the data sources object (299).
      Constant, DigitalInput, External, Hidden, IsDynamic, NoCopy, Ref, Static, Temp, FromGlobalVarList, Inout, VARFLAG_INTERNAL,
      Input = VAR_INPUT, Output = VAR_OUTPUT, Local = VarLocal, Global = VarGlobal, InOut = Inout, VARFLAG_CONSTANT = Constant,
      F_CONST = Constant, F_INPUT = Input, F_OUTPUT = Output, F_INOUT = Inout, F_VAR = Local, F_GET = 101, F_SET = 102, F_STATIC_PROPERTY = 103,
      // The names the online manager (481) reads.
      InitOnly, StrongTypedVariable,
      // Read by the unit conversion object (659).
      Var = Local, VarInOut = Inout, VarOutput = Output,
      // Read by the visual object's code generators (666).
      VarStat = Static, Const = Constant,
      // Read by the PLCopenXML plug-in (370): the scopes and kinds of a variable list.
      Persistent, PersistentRetain, Access, GlobalToLocal, Final, Default, Disappeared,
      // Read by the IEC exchange plug-in (507).
      GlobalAlias, PROPERTY_ACCESSOR, Result, UndefinedAttribute, Volatile,
      ExternalVar = External,
      Temporary = Temp,
      // Read by the IEC text editor's quick tips (506).
      VAR_IN_OUT = Inout,
      // Read by the safety NWL implementation (639): the block of a network's implicit variables.
      Out = Output,
      // Named by the OPC UA data model (479).
      VAR = Local, VARFLAG_Global = Global, PERSISTENT = 200,
      // Read by the OPC UA symbol publishing (487).
      NONE = 201, VAR_FLAG_INPUT = Input, VAR_FLAG_OUTPUT = Output, VAR_FLAG_IN_OUT = F_INOUT, VAR_FLAG_VAR = Local,
      // Read by the breakpoints (022): a variable of a program.
      Plc = 2400,
      // The declaration kind of the safety NVL helper's (639) GVL builder calls.
      DeclVar = 9800,
      // Read by the visual element model's input assistant categories (663): the declaration kinds of its variables.
      DECLARATION_INPUT = Input, DECLARATION_OUTPUT = Output, DECLARATION_IN_OUT = Inout, DECLARATION_STATIC = Static,
      DECLARATION_TEMP = Temp, DESCRIBES_ENUM_VALUE = 10850,
      // Read by the trace dialogs (663): a variable whose identifier is written in unicode.
      Unicode = 15500,
      // Read by the static analysis (649).
      Reserved = 210, PartialRef, ImplicitInit, HideVariable, SemTemp = Temp, local = Local,
      // Read by the task-configuration editor (652).
      VFLG_LOCAL = Local, VFLG_CONSTANT = Constant, VFLG_HARDWARE = 223,
      // Read by the auto-declare service (021).
      Instance = VAR_INST, CONFIG = 220, RETAIN = Retain, RetainPersistent = PersistentRetain, RetainInstance = 221, StructMember = 222,
      // The names of the parameter editor's input assistant (628).
      GLOBAL = Global, IN = Input, InputVar = Input, OUT = Output, OutputVar = Output, INOUT = Inout, InOutVar = Inout, STAT = Static, TEMP = Temp,
      Internal = VARFLAG_INTERNAL, ALIAS = 230, Alias = ALIAS, InputAssistantInternal, Private, Qualified, UNION,
      // Read by the data sources editor (488).
      PresetLocked,
      // The names the refactoring (254) uses.
      VarInput = VAR_INPUT,
      Parameter = 3000,
      None = NONE,
      Type = 3001,
      Implicit = ImplicitInit,
      // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own.
      ATTRIBUTE = 4000, COMM_GLOBAL = 4001, CloneAlias = 4002, ENUM_TYPE = 4003, Enum = 4004, GENERIC = 4005,
      GENERIC_ARG_PLACEHOLDER = 4006, INPUT = Input, INPUT_VAR = Input, IN_OUT = Inout, IN_OUT_VAR = Inout,
      IsConnection = 4007, IsInput = Input, IsInternal = VARFLAG_INTERNAL, IsOutput = Output, IsPragma = 4008,
      IsProperty = PROPERTY_ACCESSOR, IsReference = Ref, LOCAL_TEMP = Temp, OUTPUT = Output, OUTPUT_VAR = Output,
      PUTFLAG = 4009, RETURN = Result, STATIC = Static, SignatureImage = 4010, VFConstant = Constant, VFEnum = Enum,
      VFGlobal = Global, VFInOut = Inout, VFInput = Input, VFOutput = Output, VFPersistent = Persistent,
      VFRetain = Retain, VFStatic = Static, VFTemp = Temp, VarStatic = Static,
      // Read by the library manager editor (573).
      VAR_GLOBAL = Global, AUTOMATIC = 4156, GetAddress = 4159,
      InOutParameter = 4160, InOutValueRef = 4161, InputValue = 4162, InternalValue = 4163, OutParameter = 4164, OutputValue = 4165,
      // Read by the machine-module tool (572): a function block variable that a device (machine module) may hold.
      Deviceable = 4609,
      // Read by the 386 code generator (268).
      VAR_VOLATILE = Volatile,
      // Read by the browser commands (434).
      PROPERTY_VARIABLE = 6000, OMEMBER = 6001,
      // The names the safety NWL editor (640) reads.
      DynPinGroup = 7500,
      EnumValue = Enum,
      bGlobal = Global,
      bInOut = Inout,
      bInput = Input,
      bOutput = Output,
      bStat = Static,
      bTemp = Temp,
      bConstant = Constant,
      bRetain = Retain,
      bPersistent = Persistent,
      select_func = 7501,
      Extensible = 7502,
      // The visual editor's input assistant (661) rejects a variable that is an assignment target.
      AssignmentTarget = 15400,
      // Read by the trend recording objects (657).
      PRIVATE = Private, CONSTANT = Constant, ANY_INPUT = Input, ANY_OUTPUT = Output,
      // Read by the alarm editors (018): a latch variable (a value of its own) and a local internal variable.
      LATCH = 9850, InternalLocal = VARFLAG_INTERNAL,
      // Named by the visual element repository (665).
      NonVolatile = 10950,
      // The element model's attached element editor (663) skips property variables under this name (alias).
      CategoryProperty = PROPERTY_VARIABLE,
      // A variable of the canonical data name (663's XY chart dialog).
      CANONICAL_DATA_NAME = 12900,
      // Read by the visual object (666): its documentation's persistent and access scopes, and a forward-declared variable.
      RetainPersist = PersistentRetain, Hold = Persistent, IsInterfaceVariable = Access, ForwardDeclared = 13100
   }

   public enum SignatureFlag : long
   {
      Enum,
      typedef,
      union,
      // Visibility and origin flags the library manager (574) reads.
      None = 0,
      IsFromLibrary = 0x100,
      ObjectSelectedForComplexEmbedding = 0x200,
      ObjectSelectedForListEmbedding = 0x400,
      ObjectSelectedForBlackboxEmbedding = 0x800,
      // Modifier flags the property object (472) reads.
      Final = 0x1000,
      Hidden = 0x2000,
      Protected = 0x4000,
      Internal = 0x8000,
      // Read by the POU object (377).
      Abstract = 0x10000,
      // Read by the method objects (584).
      PS_MethodCanBeAbstract = 0x20000,
      PS_GeneratedPOUIsPrivate = 0x40000,
      // Read by the GVL object (413): the persistent variable list, and the list the online persistent values belong to.
      Custom1 = 0x80000,
      OnlinePersistentMarker = 0x100000,
      // Read by the symbol configuration object (114).
      Union = 0x200000, Alias = 0x400000, AnonymousUnion = 0x800000, Constructor = 0x1000000, DutUnion = 0x2000000, F_COMPACT_REF = 0x4000000,
      InterfaceIsProperty = 0x8000000, NotCrossReferenceable = 0x10000000, Transient = 0x20000000, dxHidden = Hidden,
      // Read by the data sources object (299).
      SFLAG_INTERNAL = Internal,
      SFLAG_GENERATED = 0x40000000,
      // The names the online manager (481) reads.
      TypedefCompiled = 0x100000000,
      // Read by the recipe manager object (634).
      Enummember = 0x4, Variable = 0x8, UsedInEnum = 0x10, Method = 0x20, Property = 0x40, Destructor = 0x80,
      // Read by the PLCopenXML plug-in (370).
      Private = 0x200000000,
      SignUnion = union,
      // Read by the GVL editor (238): compile units and declared types, programs at global scope, POUs
      // (bits of their own: flag values from 2100-2199 would overlap the flags above).
      CompileUnitOrDeclaredType = 0x10000000000000, GlobalScope = 0x20000000000000, POU = 0x40000000000000,
      // Read by the ladder editor's monitoring (587): a declared type.
      Type = CompileUnitOrDeclaredType,
      // Read by the IEC exchange plug-in (507).
      FlAccessPublic = 0x400000000,
      FlAccessProtectedInternal = 0x800000000,
      FlAccessPrivate = Private,
      FlAccessProtected = Protected,
      FlAccessInternal = Internal,
      POU_Is_Private = Private,
      POU_Is_Protected = Protected,
      altf2Abstract = Abstract,
      altf4Final = Final,
      altf6Internal = Internal,
      IsUnion = union,
      // Read by the IEC text editor's watch boxes (506).
      IsInterface = 0x1000000000, IsProperty = 0x2000000000,
      // Read by the OPC UA symbol publishing (487).
      SIG_FLAG_TEMPLATE = 0x4000000000, SIG_FLAG_VIRTUAL = 0x8000000000, SIG_FLAG_S_PACK_UNION = Union,
      // Read by the static analysis (649).
      POU_ACTIONIMPLEMENTATION = 0x10000000000, enumeration = 0x20000000000, TaskGlobalBlank = 0x40000000000,
      IsDummy = 0x80000000000, ImplicitFB = 0x100000000000, Implicit = 0x200000000000, HasInstancePath = 0x400000000000,
      Function = 0x800000000000, AlreadyInSVN = 0x1000000000000,
      // Read by the auto-declare service (021). It asks for an interface or a method collection only together, so both
      // are the interface flag; the bits above AlreadyInSVN are the parameter editor's (628).
      TypeAlias = Alias, IsIEC1131Interface = IsInterface, IsMethodCollection = IsInterface, Constant = 0x80000000, Const = Constant,
      Read = unchecked((long)0x8000000000000000),
      // The names of the parameter editor's input assistant (628).
      ITF = IsInterface, IsPrivate = Private, LIBRARY_MANAGED = IsFromLibrary, METHOD = Method, TYPE_DEFINITION = typedef, CompilerInternal = SFLAG_INTERNAL,
      AliasOfAlias = 0x2000000000000, DisableIntellisense = 0x4000000000000, EXTERN_DEFINITION = 0x8000000000000, EXTERNAL = EXTERN_DEFINITION,
      Equiv = 0x10000000000000, HP = 0x20000000000000, INTERFACE_METHOD = 0x40000000000000, ImplicitGeneratedVariable = 0x80000000000000,
      IsPointedTo = 0x100000000000000, NoArgumentsInInputAsssistant = 0x200000000000000, NoInputAssistant = 0x400000000000000, HideInInputAssistant = NoInputAssistant,
      PROGRAM_CALL = 0x800000000000000, STRUCT = 0x1000000000000000, Struct = STRUCT, SecondaryScope = 0x2000000000000000, VTABLE = 0x4000000000000000,
      // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own. (Its bits are all taken: the new members have values of their own.)
      ALIAS = Alias, IsAlias = Alias, AliasType = Alias, FromLibrary = IsFromLibrary, HiddenMemeber = Hidden,
      FB_IsMethod = Method, FB_IsProperty = Property, AccessPuBl = FlAccessPublic, Enumeration = 4000,
      // Read by the alarm editors (018): an enumeration.
      IsEnum = Enumeration,
      EnumeratedTypeAlias = 4001, IsInterfaceType = 4002, IsPragma = 4003, LibOverride = 4004, NotDownloadable = 4005,
      PROPERTY_SETTER = 4006, Structure = 4007, AccessPuEb = 4008, AtToken = 4009, Deprecated = 4010, Hardware = 4011,
      FB_HasPropSet = 4012, ARGUMENTS_LISTED = 4013, ALLINONE = 4014,
      // Read by the library manager editor (573) (bits of their own).
      ENUM = Enum, CheckBounds = 0x100000000000, VarConfig = 0x200000000000,
      // Read by the code generators (268, 264): an external signature and a called function.
      External = EXTERN_DEFINITION, IsFunctionCall = Function,
      // Read by the browser commands (434): the selected variable's type is an interface.
      MemberIsInterface = IsInterface,
      // Read by the alarm configuration's code generators (019): generated POUs without symbols, at top level, and
      // not updated as active objects.
      NO_SYMBOLS = 7600, TOPLEVEL = 7601, NO_ACTIVEOBJECT_UPDATES = 7602,
      // The names the x86-64 code generators (264) read: names of other versions pointed at the same member, the rest their own.
      MayCallExternal = 7900, TypeIsCopiable = 7901, CPPKeepScopeName = 7902,
      // The names the x86-64 generator V351410 (264) reads: names of other versions pointed at the same member, the rest their own.
      IsExternal = External, IsStatement = 7903, KeepStructure = 7904, MayFail = 7905,
      // The names the x86-64 generator V351400 (264) reads: names of other versions pointed at the same member, the rest their own.
      CreateValueReturn = 7906, SFLAG_TIMER_INTERVAL = 7907, TimeStatistics = 7908,
      // The names the x86-64 generator V351320 (264) reads: names of other versions pointed at the same member, the rest their own.
      DeclarationFlag_External = External, CType = 7909, NeedsCallManager = 7910, StdCall = 7911,
      // Read by the trend recording objects (657): generated lists that are never called, whose compile errors do
      // not count as a change, and whose signature is forced (bits of their own within 8200-8299).
      NEVER = 8208, NO_COMPILE_ERRORS_CHANGE = 8224, ForceSignature = 8256,
      // Read by the generated visualization (671): a type with a constructor, an enumeration's variable (values of their own, as the bits are taken)
      HasConstructor = 11200, FlEnumDGVar = 11201,
      // Read by the visual element model's type nodes (663): an enumeration, a basic data type.
      VotedEnum = enumeration, BasicType = 10850,
      // A structure marked for output (665's element interface signature wrapper).
      Output = 10950,
      // A function block's signature (663's XY chart dialog).
      FUNBLOCK = 12900,
      // A structure marked as an XY chart curve (663's XY chart curve page).
      Curve = 14800,
      // The signature flags the visual object (666) writes into its generated POUs and reads: generated (an alias), and bits of their own within 13600-13699
      // (forced download, no change of the interface logic, full link, super-global, a code contract entity).
      Generated = SFLAG_GENERATED, NeedForcedDownload = 13601, NoChangeInInterfaceLogic = 13602, ForceFullLink = 13604, SuperGlobal = 13608, CodeContractEntity = 13616,
   }

   public partial interface IVariable
   {
      bool HasFlag(VarFlag flag);

      IExpression6 Initial { get; }
   }

   public partial interface ISignature
   {
      bool GetFlag(SignatureFlag flag);

      IVariable[] Constant { get; }
   }

   [ReleasedInterface]
   public partial interface IExpression6 : IExpression
   {
      bool IsLiteral { get; }
   }

   [ReleasedInterface]
   public partial interface IPrecompileScope
   {
      bool FindDeclaration(string stName, out IVariable variable, out ISignature signature, out IPrecompileScope scope);
   }

   public partial interface IPreCompileContext
   {
      IPrecompileScope CreatePrecompileScope(Guid guidObject);
   }

   [ReleasedInterface]
   public interface IExpressionTypifier6 : IExpressionTypifier2
   {
      void TypifyExpression(IExpression expression, out IEnumerable<IMessage> messages);

      // Typify and check, as the online manager (481) calls them for breakpoint conditions and code.
      void TypifyAndCheckExpression(IExpression expression, out IEnumerable<IMessage> messages);

      void TypifyAndCheckStatement(IStatement statement, out IEnumerable<IMessage> messages);
   }

   [ReleasedInterface]
   public interface ILiteralValue2 : ILiteralValue
   {
      bool Bool { get; }

      string String { get; }
   }

   [ReleasedInterface]
   public interface ICompileContext2 : ICompileContext
   {
      ICodegenerator Codegenerator { get; }

      /// <summary>The breakpoint at the code position (read by the online manager, 481); with bExact only one that starts there.</summary>
      IBreakpoint FindBreakpointByCodePosition(ushort usArea, uint uiOffset, bool bExact, out ICompiledPOU compiledPOU);
   }

   public enum DisplayMode
   {
      Readable,
      Decimal,
      // Read by the recipe manager object (634).
      DisplayDec = Decimal,
      Binary,
      Hex,
      FullText,
      Hexadecimal = Hex,
      // The safety editors' (639) converter mode for names written in full.
      QualifiedName = 9800,
      // The EtherCAT editor's (035) mode for byte lists written as decimal literals.
      Type_DecimalPrefix3S = 3950,
      // The EtherCAT editor's (035) name of the plain display.
      NORMAL = Readable,
      // The PROFINET IO configuration's (279) name of the plain display.
      DisplayDisabled = Readable,
      // The EtherCAT editor's (035) names of other versions, and its modes the stand-in's converters show as plain text.
      Std = Readable,
      DecimalUnsigned = Decimal,
      // The ladder editor's monitoring (587): signed and unsigned decimal.
      Signed = Decimal,
      Unsigned = DecimalUnsigned,
      Export = 4400,
      HexSuffix = 4401,
      IECSyntax = 4402,
      NoLibraryFB = 4403,
      onlyIecFormat = 4404,
      // The names the safety NWL editor (640) reads.
      binary = Binary,
      decimal_ = Decimal,
      hexadecimal = Hexadecimal,
      // The PROFINET configuration's (279) name of the decimal display of IEC literals.
      iecDecimalOnly = Decimal,
      // The display the generated visualization (671) converts values to IEC text with
      Manufacturer = 11200,
      // The display the visual object's textual code generation (666) converts element values to IEC text with.
      LETTERCASE = 13000
   }

   /// <summary>Converts IEC literal text to values and values to IEC literal text.</summary>
   [ReleasedInterface]
   public partial interface ILiteralConverter
   {
      void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass);

      string GetLiteralText(object value, TypeClass typeClass);
   }

   [ReleasedInterface]
   public interface ILanguageModelManager2 : ILanguageModelManager
   {
      ICompileContext GetReferenceContextIfAvailable(Guid guidApplication);
   }

   [ReleasedInterface]
   public interface ILanguageModelManager14 : ILanguageModelManager2
   {
      IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4);

      IParser CreateParser(IScanner scanner);

      IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition);

      IPreCompileContext GetPrecompileContext(Guid guidApplication);

      IConverterFromIEC GetConverterFromIEC();

      ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode);

      byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder);

      object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder);
   }

   public static class TraceOnlineLanguageModelExtensions
   {
      public static IScanner CreateScanner(this ILanguageModelManager manager, string stText, bool b1, bool b2, bool b3, bool b4)
      {
         // The host's manager serves the scanner under each of its versions.
         return manager is ILanguageModelManager21 manager21 && !(manager is ILanguageModelManager14)
            ? manager21.CreateScanner(stText, b1, b2, b3, b4)
            : ((ILanguageModelManager14)manager).CreateScanner(stText, b1, b2, b3, b4);
      }

      public static IParser CreateParser(this ILanguageModelManager manager, IScanner scanner)
      {
         return ((ILanguageModelManager14)manager).CreateParser(scanner);
      }

      public static IExpressionTypifier CreateTypifier(this ILanguageModelManager manager, Guid guidApplication, int nPosition)
      {
         return ((ILanguageModelManager14)manager).CreateTypifier(guidApplication, nPosition);
      }

      public static IPreCompileContext GetPrecompileContext(this ILanguageModelManager manager, Guid guidApplication)
      {
         return ((ILanguageModelManager14)manager).GetPrecompileContext(guidApplication);
      }

      public static IConverterFromIEC GetConverterFromIEC(this ILanguageModelManager manager)
      {
         return ((ILanguageModelManager14)manager).GetConverterFromIEC();
      }

      public static byte[] ConvertToRaw(this ILanguageModelManager manager, object value, IType type, Guid guidApplication, ByteOrder byteOrder)
      {
         return ((ILanguageModelManager14)manager).ConvertToRaw(value, type, guidApplication, byteOrder);
      }

      extension(ILiteralValue value)
      {
         public bool Bool => ((ILiteralValue2)value).Bool;

         public string String => ((ILiteralValue2)value).String;
      }

      extension(ICompileContext context)
      {
         public ICodegenerator Codegenerator => (context as ICompileContext2)?.Codegenerator;
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ICompiledType : IType { }

   [ReleasedInterface]
   public interface ICompiledType2 : ICompiledType
   {
      int Size(IScope scope);
      /// <summary>Whether the other type is the same type (587's input assistant filters variables by it).</summary>
      bool IsEqual(ICompiledType other);
   }

   public partial interface IPrecompileScope : IScope { }

   public static class TraceOnlineCompiledTypeExtensions
   {
      public static int Size(this ICompiledType type, IScope scope)
      {
         return ((ICompiledType2)type).Size(scope);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>The writer of a tagged request; the device's reply comes back as an IServiceReader.</summary>
   public partial interface ITaggedServiceWriter : IServiceWriter, IComplexNodeWriter { }

   /// <summary>The device does not know the command (group).</summary>
   public class UnknownCommandException : OnlineManagerException
   {
      public UnknownCommandException(string stMessage, bool bUnknownGroup) : base(stMessage)
      {
         UnknownGroup = bUnknownGroup;
      }

      public bool UnknownGroup { get; }
   }

   /// <summary>The application on the device is not created or not valid.</summary>
   public class AppInvalidException : OnlineManagerException
   {
      public AppInvalidException(string stMessage, string stApplication) : base(stMessage)
      {
         Application = stApplication;
      }

      public string Application { get; }
   }
}

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   public partial interface IRegisteredTargetSetting
   {
      /// <summary>The device's value of this setting, else its registered default.</summary>
      bool GetBoolValue(ITargetSettings ts);
   }

   public partial class RegisteredTargetSetting
   {
      public bool GetBoolValue(ITargetSettings ts)
      {
         bool bDefault = Convert.ToBoolean(Forced ? ForcedValue : DefaultValue);
         return ts != null && !Forced ? ts.GetBoolValue(Path, bDefault) : bDefault;
      }
   }
}

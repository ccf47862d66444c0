// Stand-in for the IDE platform's language model (the host's IEC scanner, parser, typifier and
// compiler are not rebuilt; the program that loads the plug-ins hands in their implementations):
// the expression tree, its visitor and the managers that the online expression interpreter (part
// 598) calls. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A node of a parsed program: visited, and folded to a literal where it is constant.</summary>
   [ReleasedInterface]
   public partial interface IExprement
   {
      void AcceptVisitor(IExprVisitor visitor);

      ILiteralValue Literal(IScope scope);

      /// <summary>Where the node stands in the parsed text (read by the PLCopenXML plug-in, 370).</summary>
      ISourcePosition Position { get; }
   }

   [ReleasedInterface]
   public partial interface IExpression : IExprement
   {
      /// <summary>The type that the typifier gave the expression; null before typifying.</summary>
      ICompiledType Type { get; }
   }

   [ReleasedInterface]
   public partial interface ICompiledType
   {
      TypeClass Class { get; }

      /// <summary>The type an array, pointer or reference is made of, the base type of an enumeration.</summary>
      ICompiledType BaseType { get; }

      bool IsInteger { get; }
   }

   public partial interface IType
   {
      TypeClass Class { get; }
   }

   [ReleasedInterface]
   public partial interface IEnumType2 : ICompiledType
   {
      int SignatureId { get; }
   }

   public partial interface IAssignmentExpression
   {
      IExpression LValue { get; }

      IExpression RValue { get; }
   }

   [ReleasedInterface]
   public partial interface ICallExpression : IExpression
   {
      IExpression Callee { get; }

      IAssignmentExpression[] InputAssigns { get; }

      IAssignmentExpression[] OutputAssigns { get; }
   }

   [ReleasedInterface]
   public interface IOperatorExpression : IExpression
   {
      Operator Code { get; }

      IExpression[] Operands { get; }
   }

   [ReleasedInterface]
   public interface IConversionExpression : IExpression
   {
      TypeClass From { get; }

      TypeClass To { get; }

      IExpression Exp { get; }

      /// <summary>Whether the compiler inserted the conversion (read by the code generators, 268 and 264).</summary>
      bool Implicit { get; }
   }

   [ReleasedInterface]
   public partial interface ILiteralExpression : IExpression { }

   [ReleasedInterface]
   public partial interface IVariableExpression : IExpression
   {
      /// <summary>The id of the variable in its signature; negative while unresolved (read by the static analysis, 649).</summary>
      int VariableId { get; }

      int SignatureId { get; }

      string Name { get; }

      /// <summary>Where the variable stands in the parsed text.</summary>
      ISourcePosition Position { get; }
   }

   [ReleasedInterface]
   public interface IIndexAccessExpression : IExpression
   {
      IExpression Var { get; }

      IExpression[] Accesses { get; }
   }

   [ReleasedInterface]
   public interface ICompoAccessExpression : IExpression
   {
      IExpression Left { get; }

      IExpression Right { get; }
   }

   [ReleasedInterface]
   public interface IDeRefAccessExpression : IExpression
   {
      IExpression Base { get; }
   }

   /// <summary>A node where the parser met a syntax error.</summary>
   [ReleasedInterface]
   public interface IErrorExpression : IExpression { }

   [ReleasedInterface]
   public interface IGlobalScopeExpression : IExpression
   {
      IExpression Base { get; }
   }

   [ReleasedInterface]
   public interface IAddressExpression : IExpression
   {
      /// <summary>The direct address the expression names (read by the online manager, 481).</summary>
      IDirectAddress DirectAddress { get; }
   }

   [ReleasedInterface]
   public interface IThisExpression : IExpression { }

   [ReleasedInterface]
   public interface IBaseExpression : IExpression { }

   [ReleasedInterface]
   public interface ICaseRangeExpression : IExpression
   {
      IExpression Low { get; }

      IExpression High { get; }
   }

   [ReleasedInterface]
   public interface IExpressionStatement : IStatement
   {
      IExpression Expr { get; }
   }

   [ReleasedInterface]
   public partial interface IWhileStatement : IStatement { }

   [ReleasedInterface]
   public partial interface IRepeatStatement : IStatement { }

   [ReleasedInterface]
   public partial interface IForStatement : IStatement { }

   [ReleasedInterface]
   public interface IExitStatement : IStatement { }

   [ReleasedInterface]
   public interface IContinueStatement : IStatement { }

   [ReleasedInterface]
   public partial interface IIfStatement : IStatement { }

   [ReleasedInterface]
   public interface IReturnStatement : IStatement
   {
      /// <summary>The condition of a conditional return; null where it returns always.</summary>
      IExpression Condition { get; }
   }

   [ReleasedInterface]
   public interface IJumpStatement : IStatement
   {
      /// <summary>The condition of a conditional jump; null where it jumps always.</summary>
      IExpression Condition { get; }

      string Label { get; }
   }

   [ReleasedInterface]
   public partial interface ILabelStatement : IStatement { }

   [ReleasedInterface]
   public interface ICommentStatement : IStatement { }

   [ReleasedInterface]
   public partial interface IPragmaStatement : IStatement { }

   [ReleasedInterface]
   public interface IEmptyStatement : IStatement { }

   [ReleasedInterface]
   public interface ICaseLabelStatement : IStatement
   {
      IExpression[] cases { get; }
   }

   [ReleasedInterface]
   public partial interface ICaseStatement : IStatement { }

   [ReleasedInterface]
   public partial interface IBreakPointStatement : IStatement { }

   [ReleasedInterface]
   public partial interface IDefineReference { }

   [ReleasedInterface]
   public partial interface IVariableReference { }

   [ReleasedInterface]
   public partial interface ITypeReference { }

   [ReleasedInterface]
   public partial interface IPouReference { }

   [ReleasedInterface]
   public partial interface IDefinedExpression { }

   [ReleasedInterface]
   public partial interface IPragmaOperatorExpression { }

   [ReleasedInterface]
   public partial interface IPragmaIfStatement { }

   [ReleasedInterface]
   public partial interface IDefineStatement { }

   [ReleasedInterface]
   public partial interface IHasTypeExpression { }

   [ReleasedInterface]
   public partial interface IHasAttributeExpression { }

   [ReleasedInterface]
   public partial interface IHasValueExpression { }

   [ReleasedInterface]
   public partial interface IPragmaAssertion : IStatement { }

   /// <summary>Visits the nodes of an expression or statement tree.</summary>
   [ReleasedInterface]
   public interface IExprVisitor
   {
      void visit(IWhileStatement whilst);
      void visit(IRepeatStatement repeat);
      void visit(IForStatement forloop);
      void visit(IExitStatement exit);
      void visit(IContinueStatement cont);
      void visit(ISequenceStatement seq);
      void visit(IIfStatement ifst);
      void visit(IReturnStatement returnst);
      void visit(IJumpStatement gotost);
      void visit(ILabelStatement label);
      void visit(ICommentStatement comment);
      void visit(IPragmaStatement pragma);
      void visit(IEmptyStatement empty);
      void visit(ICaseLabelStatement caselabel);
      void visit(ICaseStatement casest);
      void visit(IBreakPointStatement bpstate);
      void visit(IAssignmentExpression assign);
      void visit(IExpressionStatement expstat);
      void visit(ICallExpression call);
      void visit(IOperatorExpression op);
      void visit(IConversionExpression conv);
      void visit(IThisExpression thisexp);
      void visit(IBaseExpression baseexp);
      void visit(ILiteralExpression literal);
      void visit(IAddressExpression address);
      void visit(IVariableExpression variable);
      void visit(IIndexAccessExpression indexaccess);
      void visit(ICompoAccessExpression compo);
      void visit(IDeRefAccessExpression deref);
      void visit(IGlobalScopeExpression globexp);
      void visit(ICaseRangeExpression caserange);
      void visit(IDefineReference defref);
      void visit(IVariableReference varref);
      void visit(ITypeReference typeref);
      void visit(IPouReference pouref);
      void visit(IDefinedExpression defexp);
      void visit(IPragmaOperatorExpression popexp);
      void visit(IPragmaIfStatement pifst);
      void visit(IDefineStatement defstate);
      void visit(IHasTypeExpression hastype);
      void visit(IHasAttributeExpression hasattribute);
      void visit(IHasValueExpression hasvalue);
      void visit(IPragmaAssertion assertion);
   }

   /// <summary>The kind of value a folded literal holds.</summary>
   public enum KindOfLiteral
   {
      [ReleasedEnumMember]
      SignedLong,
      [ReleasedEnumMember]
      UnsignedLong,
      [ReleasedEnumMember]
      FloatingPoint,
      [ReleasedEnumMember]
      Bool,
      [ReleasedEnumMember]
      String,
      // The names the symbol configuration object (114) reads.
      Signed = SignedLong,
      Unsigned = UnsignedLong,
      // The names the online manager (481) reads.
      Float = FloatingPoint,
      // The names the OPC UA symbol publishing (487) reads.
      Integer = SignedLong, UnsignedInteger = UnsignedLong,
      // The names the code generators (268, 264) read.
      BOOL = Bool, FLOAT = FloatingPoint, INT = SignedLong, Int = SignedLong, UINT = UnsignedLong, UInt = UnsignedLong, OBJECT = 5200,
      // Read by the browser commands (434).
      SIGNED = SignedLong, UNSIGNED = UnsignedLong,
      // The names the x86-64 code generators (264) read: names of other versions pointed at the same member, the rest their own.
      kBool = Bool, kDouble = FloatingPoint, kLong = SignedLong, kULong = UnsignedLong, kString = String,
      // The names the x86-64 generator V351410 (264) reads: names of other versions pointed at the same member, the rest their own.
      Boolean = Bool, LReal = 7900, Real = FloatingPoint,
      // The names the x86-64 generator V351400 (264) reads: names of other versions pointed at the same member, the rest their own.
      INTEGER = SignedLong, UINTEGER = UnsignedLong, REAL = FloatingPoint, STRING = String, LT_BOOL = Bool, LT_SIGNED_INTEGER = SignedLong,
      LT_UNSIGNED_INTEGER = UnsignedLong, LT_LIST = 7901, LT_STRUCTURE = 7902,
      // The names the x86-64 generator V351320 (264) reads: names of other versions pointed at the same member, the rest their own.
      DirectUnsignedLong = 7903,
      // The visu element implementation extensions' (670) names (aliases).
      SignedInteger = SignedLong, Floating = FloatingPoint, kolSigned = SignedLong, kolUnsigned = UnsignedLong,
      // The visual element model's table (663): the integer and real constants (aliases).
      CONST_INTEGER = SignedLong, CONST_REAL = FloatingPoint
   }

   /// <summary>A constant expression folded by the compiler.</summary>
   [ReleasedInterface]
   public partial interface ILiteralValue
   {
      KindOfLiteral KindOf { get; }

      long SignedLong { get; }

      ulong UnsignedLong { get; }

      double Float { get; }
   }

   [ReleasedInterface]
   public partial interface IScope
   {
      /// <summary>The signature of the code unit with this code id; null where the scope holds none.</summary>
      ISignature this[Guid guidCode] { get; }
   }

   [ReleasedInterface]
   public partial interface ISourcePosition
   {
      /// <summary>The column in the line (or input) that Position names.</summary>
      short PositionOffset { get; }

      short Length { get; }
   }

   [ReleasedInterface]
   public interface ICodeGeneratorAttributes { }

   /// <summary>
   /// The operator codes of the compiler; the numbered codes that the interpreter lists by number
   /// are the unnamed ones. Program and GlobalVariableList are the POU kinds of a signature.
   /// </summary>
   public enum Operator
   {
      None = 0,
      // Read by the visual element model (663): the POU kinds of a visual element and a visual type, an input
      // variable, and the version comparisons of a style's visibility condition.
      VISU_ELEMENT = 10850, VISU_TYPE = 10851, Input = VariablesInput, FBVarInput = VariablesInput, FBVarOutput = VariablesOutput,
      Achor_LargerOrEqual = GreaterEqual, Achor_Larger = Greater, Achor_SmallerOrEqual = LessEqual, Achor_Smaller = Less,
      MINADDR = 40, MAXADDR = 41, ROLDWORD = 45, RORDWORD = 46, SHLDWORD = 47, SHRDWORD = 48, EXPTDREAL = 50,
      ADDINT = 122, SUBINT = 123, MULTINT = 124, DIVINT = 125, MODINT = 126, ANDBOOL = 127, ORBOOL = 129, XORBOOL = 131,
      EQINT = 134, NOTEQINT = 135, GEINT = 136, GTINT = 137, LEINT = 138, LTINT = 139,
      ADDDINT = 157, SUBDINT = 158, MULTDINT = 159, EXPTDINT = 160, DIVDINT = 161,
      LTDINT = 175, GTDINT = 176, LEDINT = 177, GEDINT = 178, EQDINT = 179, NOTEQDINT = 180,
      Mul = 200, Div = 201, Program = 210, GlobalVariableList = 211, function_block = 212,
      // Keywords and punctuation that the property object (472) reads from the scanner.
      Function = 213, fbaction = 214, Property = 215, Abstract = 216, Final = 217, Public = 218, Private = 219,
      Protected = 220, Internal = 221, Colon = 230, Assign = 231, Semicolon = 232, Separator = 233, LeftParen = 234,
      LBracket = 235, LBrace = 236, RBrace = 237, Ellipsis = 238, Less = 239, Greater = 240, Minus = 241, Caret = 242,
      Exclamation = 243, Reference = 244,
      // POU kinds the POU object (377) reads.
      Methoddecl = 245, Interface = 246, Class = 247,
      // Type declaration keywords the DUT object (076) reads.
      Dot = 248, TypeName = 249, Type = 250, Struct = 251, Union = 252, Enum = 253, StructDeclaration = 254,
      // Section keyword the action object (289) reads.
      NoInstanceMethod = 260,
      // Read by the GVL object (413).
      FunctionBlock = function_block,
      // The name 587's input assistant gives a declared function block's POU type.
      UdefFunctionBlock = function_block,
      // The program kind the GVL editor (238) reads.
      PRG = Program,
      // The integer type operator the text-list object (653) reads after an assignment.
      IntOperator = 266,
      // The POU kinds and variable kinds the symbol configuration object (114) reads; DUT is the
      // kind of a global variable list's signature.
      DUT = 261, GenericTypeAlias = 262, VAR = 263, VAR_EXTERNAL = 264, VAR_GLOBAL = 265,
      POU_GLOBAL_VARIABLES = DUT, POU_PROGRAM = Program, Pou_Program = Program, FuncBlock = function_block,
      POU_FUNCTION_BLOCK = function_block, Pou_FunctionBlock = function_block, POU_FUNCTION = Function, Pou_Function = Function,
      Method = Methoddecl, POU_METHOD = Methoddecl, POU_ACTION = fbaction,
      // The keyword of a direct address that the NVL object (336) drops from a sender's declaration.
      At = 267,
      // The operators, call kinds and keywords the NWL object (595) reads and sets.
      none = None,
      ASSIGNOUT = 300, ASSIGNRESET = 301, ASSIGNSET = 302, Action = 303, And = 304, AssignFB = 305, AssignInstance = 306, AssignMethod = 307,
      BECOMES = 308, BIT_TO_BOOL = 309, BOOL_TO_BIT = 310, Call = 311, CallAction = 312, CallWithProperty = 313, Callcnd = 314, Compassign = 315,
      Conversion = 316, Eq = 317, ExpressionCallNode = 318, Expt = 319, FBCall = 320, FunctionCallNode = 321, Function_Block = 322, Ge = 323,
      Gt = 324, Index = 325, JMP = 326, JMPC = 327, Jmpc = 328, Jmpibc = 329, Le = 330, LogicAnd = 331,
      Lt = 332, MemberRef = 333, MethodCall = 335, MethodCallNode = 336, Ne = 337, Negate = 338, Not = 339,
      Numeric = 340, OperatorCallNode = 341, Or = 342, OutputWiring = 343, Plus = 344, ProgramPOU = 345, StatementCallNode = 346, and = 347,
      call = 348, demux = 349, functioncall = 350, jc = 351, jcn = 352, methodcall = 353, mux = 354, or = 355,
      xor = 356,
      // Operators the data sources object (299) builds code with.
      Sizeof = 400, PointerReference = 401, RefAssign = 402, Add = 403, Offset = 404, __BITADR = 405,
      // The names the online manager (481) reads.
      Var_Global = 271, IO_Config = 272, AccessOperator = 273, LogicalNot = 276, ArrayElement = 277, AddressOf = 278,
      // Read by the recipe manager object (634).
      FUNCTION_BLOCK = function_block, FUNCTION = Function,
      // The POU kinds of compiled signatures and the operators the breakpoints (022) read.
      CMPPROGRAM = Program, CMPFBINST = function_block, CMPMETHODINST = Methoddecl, CMPITFINST = Interface, CMPGLOBALINST = GlobalVariableList,
      OP_PROGRAM = Program, OP_METHOD = Methoddecl, ProgramInstance = Program, PropertyInstance = Property, kPOU_BLOCK = function_block, Compare = Eq,
      CMPCONFIGPOU = 2400, HelpInstance = 2401, RefOperator = 2402, kBitAnd = 2403, kBitOr = 2404, kBitXor = 2405, kNeg = 2406, kPostDec = 2407, kPostInc = 2408,
      // The POU declarations, the address operator and the rename kind the unit conversion object (659) names.
      PrgDeclaration = 357, FbDeclaration = 358, MethodDeclaration = 359, DirectlyDerivedType = 361,
      // Read by the PLCopenXML plug-in (370).
      Task = 500, LeftSquare = 501,
      // Read by the IEC exchange plug-in (507).
      AccessVar = 502, ConfigVar = 503, INVALID_SIGNATURE = 504,
      DefinitionProgram = Program, DefinitionFunction = Function, DefinitionFunctionBlock = function_block,
      DefinitionInterface = Interface, DefinitionClass = Class, FUNC = Function, ENUM = Enum, RECORD = Struct,
      // The POU kinds, data types and punctuation the IEC text editor (506) reads; some under two names.
      Structure = 420, TypeDefinition = Structure, GlobalVariables = GlobalVariableList, GlobalVariabels = GlobalVariableList,
      AccessVariables = 421, GlobalVar_Access = AccessVariables, ConfigVariables = 422, VariableConfiguration = ConfigVariables,
      Transition = 423, AssignmentInit = 424, RightParanthesisAsterisk = 425, RightSquareBracket = 426,
      BOOL = 430, INT = 431, DINT = 432, LINT = 433, UINT = 434, WORD = 435, REAL = 436, STRING = 437, TIME = 438,
      BOOL_allowFormal = 439, STRING_allowFormal = 440,
      // The bit-string types of an integer literal the safety value checker (639) reads.
      BYTE = 4352, DWORD = 4353,
      // Named by the OPC UA data model (479): the address operator and the internal POU kinds.
      ADR = 601, POUTYPE_INTERNAL_STATIC = 600, NONE = None,
      // Read by the OPC UA symbol publishing (487).
      STRUCT = Struct, INTERFACE = Interface, eFB = function_block, ePROGRAM = Program,
      // Read by the static analysis (649): POU kinds, the kinds of a top-level declaration and two tokens of a pragma.
      FBAction = fbaction, PROGRAM = Program, PrgDecl = Program, FB = function_block, ActionContainer = 650, InterfaceMethod = 651,
      CONSTANT_VARIABLE = 652, GLOBAL_VARIABLE = 653, LOCAL_VARIABLE = 654, PROGRAM_CONFIGURATION = 655, RETAIN_VARIABLE = 656,
      BraceLeft = 657, Asterisk = 658,
      // Read by the auto-declare service (021): the 64 bit data type operators and the POU kinds of actions.
      LInt = 700, LReal = 701, LWord = 702, LTime = 703, ULInt = 704, Prog = Program, POU_KIND_ACTION = 705, POU_KIND_FBACTION = 706,
      // Read by the cross-reference view (404).
      ACTION = fbaction,
      ActionScope = 720,
      TransitionScope = 721,
      PropertyScope = 722,
      PropertyGet = 723,
      Implementation = 724,
      Attribute = 725,
      Namespace = 726,
      METHOD = Methoddecl,
      Prg = Program,
      TRANSITION = Transition,
      Assignment = 727,
      AssignmentWithFormalCall = 728,
      SAssignment = 729,
      RAssignment = 730,
      ReferenceAssignment = 731,
      ReverseAssignment = 732,
      Deref = 733,
      BeginParenthesis = 734,
      EndParenthesis = 735,
      UnkownOperator = 736,
      // The names of the parameter editor (628): its comparison and call operators, POU kinds, and keywords no name above has.
      AND = And, EQ = Eq, NE = Ne, GE = Ge, GT = Gt, GreaterEqual = Ge, LessEqual = Le, LessThan = Lt, FB_ACTION = fbaction, ActionImplementation = fbaction, FB_METHOD = Methoddecl,
      Funcblock = function_block, FunctionBlockDeclaration = FbDeclaration, FunctionDeclaration = FUNCTION, ProgramDeclaration = PrgDeclaration, InterfaceDeclaration = Interface,
      OP_FUNCTIONCALL = functioncall, OP_METHODCALL = methodcall, OP_GVL = GlobalVariableList, OP_STRUCT = Struct, PROPERTY = Property,
      // The names the safety NWL implementation (639) builds its networks' language model with.
      LogNeg = Not, NormalAssign = BECOMES, Output = ASSIGNOUT, Reset = ASSIGNRESET, Set = ASSIGNSET, FUNCTION_CALL = functioncall, METHOD_OR_FB_CALL = methodcall,
      Star = Asterisk, Unknown = 740, ArrayCoord = 741, AspectDeclaration = 742, CurrentLocation = 743, DataType = 744, Declaration = 745, Extends = 746,
      Implements = 747, Object = 748, SUBPROGRAM = 749, Super = 750, This = 751, W = 752, Z = 753,
      // The IEC standard function blocks that the NWL object's PLCopenXML export (595) writes as blocks.
      ConFunctionBlock = 1600, SubFunctionBlock = 1601, AddFunctionBlock = 1602, MulFunctionBlock = 1603, DivFunctionBlock = 1604, ModFunctionBlock = 1605,
      // The operators, types and call kinds the ladder object (588) reads (own values: names that print stay as they are).
      Abs = 2500, Acos = 2501, Adr = 2502, AdrInst = 2503, AndThen = 2504, Any = 2505, AnyBit = 2506, AnyDate = 2507,
      AnyInt = 2508, AnyNum = 2509, AnyReal = 2510, AnyString = 2511, Array = 2512, Asin = 2513, Atan = 2514,
      Bit = 2515, BitAdr = 2516, Bool = 2517, Byte = 2518, Char = 2519, Cos = 2520, CurrentTask = 2521, DInt = 2522,
      Date = 2523, DoubleWord = 2524, Dt = 2525, Equal = 2526, Exp = 2527, FBCallWithEmpty = 2528,
      GreaterOrEqual = 2529, IndexOf = 2530, Ini = 2531, Int = 2532, Limit = 2533, Ln = 2534, Log = 2535,
      LongWord = 2536, Lower = 2537, LowerOrEqual = 2538, Lwb = 2539, Max = 2540, Min = 2541, Mod = 2542, Mov = 2543,
      Move = 2544, MoveInternal = 2545, Mux = 2546, MuxInternal = 2547, NamespaceAccess = 2548, OperatorMove = 2549,
      OrElse = 2550, POUFunction = 2551, POUFunctionBlock = 2552, POUName = 2553, ParamsList = 2554, Pointer = 2555,
      PoolAccess = 2556, QIP = 2557, QPP = 2558, Real = 2559, Rol = 2560, Ror = 2561, SInt = 2562, Sel = 2563,
      SelectInternal = 2564, Shl = 2565, Shr = 2566, Sin = 2567, SizeOf = 2568, Sqrt = 2569, String = 2570,
      Sub = 2571, Subrange = 2572, Tan = 2573, TaskAccess = 2574, TestSetAndTest = 2575, Time = 2576, Tod = 2577,
      Trunc = 2578, TruncInt = 2579, UDInt = 2580, UInt = 2581, USInt = 2582, UXInt = 2583, Unequal = 2584,
      Upb = 2585, Void = 2586, WString = 2587, Wchar = 2588, Word = 2589, XInt = 2590, XSizeOf = 2591, XWord = 2592,
      Xor = 2593,
      // The names the refactoring (254) uses.
      Comma = Separator,
      LeftParanthesis = LeftParen,
      RightParanthesis = 3000,
      Network = 3001,
      IECMethod = Methoddecl,
      IECFunction = Function,
      FUNCTIONBLOCK = function_block,
      // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own.
      ABSTRACT = Abstract, ALIAS = 4000, Addition = Add, Becomes = BECOMES, BinaryAnd = kBitAnd, BinaryOr = kBitOr,
      CLASS = Class, COMMA = Separator, CONTENTS = 4001, CloseBracket = RightSquareBracket,
      CloseParen = RightParanthesis, Configuration = 4002, Constant = CONSTANT_VARIABLE, DOUBLE_COLON = 4003, DT = Dt,
      Division = Div, EXTENDS = Extends, EndStruct = 4004, EndType = 4005, EndUnion = 4006, EndVariables = 4007,
      FBType = function_block, FINAL = Final, Flag = 4008, GET = PropertyGet,
      GlobalVariableListType = GlobalVariableList, IMPLEMENTS = Implements, INTERNAL_CMP_EQUAL = Eq,
      INTERNAL_CMP_GREATEREQ = Ge, INTERNAL_SIZEOF = XSizeOf, LPARANTHESIS = LeftParen, LogicalAnd = And,
      LogicalAndThen = AndThen, LogicalBackslash = 4009, LogicalExclusiveOr = Xor, LogicalNegation = Not,
      LogicalOr = Or, LogicalOrElse = OrElse, LogicalSubtraction = 4010, LogicalSymetricDifference = 4011,
      Modulo = Mod, Multiplication = Mul, OVERRIDE = 4012, Of = 4013, OpenBracket = LBracket, OpenParen = LeftParen,
      POINT = Dot, PROPERTY_REFERENCE = 4014, Persistent = 4015, Power = Expt, RPARANTHESIS = RightParanthesis,
      RSQUAREBRACKET = RightSquareBracket, Range = 4016, Retain = RETAIN_VARIABLE, SET = 4017, SIZEOF = Sizeof,
      SimpleCall = 4018, SimpleCallVarargs = 4019, State = 4020, Subtraction = Sub, TYPE_GVL = GlobalVariableList,
      TYPE_TRANSACTION = 4021, To = 4022, UNKNOWN = Unknown, Variables = VAR, VariablesGlobal = VAR_GLOBAL,
      VariablesIdentifier = 4023, VariablesInput = 4024, VariablesInput_Output = 4025, VariablesOutput = 4026,
      WideString = WString, _interface = Interface, action = fbaction, function = Function,
      functionBlock = function_block, method = Methoddecl, program = Program, property = Property,
      structure = Structure, type = Type,
      // Read by the library manager editor (573): namespaces, parameter lists, extension functions, the safety types.
      NAMESPACE = Namespace, ParameterList = 4150, FunExtension = 4151, SafeAny = 4152, SafeUsint = 4153, SafeTime = 4154, SafeLtime = 4155,
      // The box calls and the conditional return the safety network (639) reads.
      FBInvocation = 3900, RET_BOOL = 3901, OpCallFuncEn = 3902,
      Expand = 3903, BracketEx = 3904, Address = 3905, Indirection = 3906, CompoAccess = 3907, Calln = 3908, Dummy2 = 3909,
      Cal = 3910, FunctionBlockCall = 3911, Pow = 3912, LtEq = Le, GtEq = Ge, NEq = Ne, Neg = Negate,
      // The calls the machine-module tool (572) tells apart: function block, indirect, method, function and state calls.
      CALLFB = 4603, IndirectCall = 4604, MethodIndirect = 4605, Indirect = 4606, FunctionCall = 4607, StateCall = 4608,
      // The names the code generators (268, 264) read. Each of their files names the operators in its own set of names
      // (English, German, upper-case, short): a name is pointed at the member of the same operator where one is there;
      // the address forms (without overflow check), the standard-function forms and the rest have values of their own.
      AdrPlus = 5200, AdrMinus = 5201, AdrEqual = 5202, AdrNotEqual = 5203, AdrGreater = 5204, AdrGreaterEqual = 5205,
      AdrLess = 5206, AdrLessEqual = 5207, NotEqual = 5208, RotateLeft = 5209, RotateRight = 5210, ShiftLeft = Shl, ShiftRight = Shr,
      BoolAnd = 5211, BoolOr = 5212, BoolXor = 5213,
      Addieren = Plus, AddierenNoCheck = AdrPlus, Subtrahieren = Minus, SubtrahierenNoCheck = AdrMinus, Multiplizieren = Mul,
      MultiplizierenNoCheck = 5214, Dividieren = Div, DividierenNoCheck = 5215, GleichAlle = Equal, GleichAlleNoCheck = AdrEqual,
      UngleichAlle = NotEqual, UngleichAlleNoCheck = AdrNotEqual, GrößerAlle = Greater, GroesserAlleNoCheck = AdrGreater,
      GrößerGleichAlle = GreaterEqual, GroesserGleichAlleNoCheck = AdrGreaterEqual, KleinerAlle = Less, KleinerAlleNoCheck = AdrLess,
      KleinerGleichAlle = LessEqual, KleinerGleichAlleNoCheck = AdrLessEqual, UND = And, UNDNOT = 5216, OR = Or, ORNOT = 5217,
      XOR = Xor, XORNOT = 5218, NOT = Not, SHL = ShiftLeft, SHR = ShiftRight, ROL = RotateLeft, ROR = RotateRight, ABS = Abs,
      MIN = Min, MAX = Max, COS = Cos, SIN = Sin, sqrt = 5219, SQRT = sqrt, SquareRoot = sqrt, TAN = Tan,
      Neq = NotEqual, Grt = Greater, GrE = GreaterEqual, Les = Less, Leq = LessEqual,
      StdAddition = 5220, StdSubtraction = 5221, StdMultiplication = 5222, StdDivision = 5223, StdEqual = 5224, StdNeq = 5225,
      StdGreat = 5226, StdGreatOrEqual = 5227, StdLess = 5228, StdLessOrEqual = 5229,
      RotationLeft = RotateLeft, RotationRight = RotateRight, Fub = 5230, Ltime = 5231, LtimeStd = 5232, exp = 5233, expt = Expt,
      ln = 5234, log = 5235,
      AddEx = 5236, SubEx = 5237, MulEx = 5238, DivEx = 5239, EqEx = 5240, NeEx = 5241, GeEx = 5242, GtEx = 5243, LeEx = 5244,
      LtEx = 5245, BitAnd = kBitAnd, BitOr = kBitOr, BitXor = kBitXor,
      ADD = Add, SUB = Sub, MUL = Mul, DIV = Div, EQUAL = Equal, NOTEQUAL = NotEqual, GREATER = Greater, GREATEREQUAL = 5283,
      LESS = Less, LESSEQUAL = 5284, LT = Lt, LE = Le, ASSIGNADD = 5246, ASSIGNSUB = 5247, ASSIGNMUL = 5248, ASSIGNDIV = 5249,
      EqualTo = Eq, NotEqualTo = Ne, GreaterThan = Gt, GreaterThanOrEqual = GREATEREQUAL, LessThanOrEqual = LESSEQUAL,
      AddFunction = StdAddition, SubtractFunction = StdSubtraction, MultiplyFunction = StdMultiplication, DivideFunction = StdDivision,
      Subtract = Sub, Multiply = Mul, Divide = Div, Maximum = Max, Minimum = Min, Costrigfunction = Cos, Sintrigfunction = Sin,
      Case = 5250, Else = 5251, EndCase = 5252, For = 5253, EndFor = 5254,
      AND_THEN = AndThen, OR_ELSE = OrElse, DO = 5255, END_REPEAT = 5256, REPEAT = 5257, UNTIL = 5258, WHILE = 5259,
      BoolEQ = 5260, BoolNE = 5261, BoolGE = 5262, BoolGT = 5263, BoolLE = 5264, BoolLT = 5265, BoolToByte = 5266,
      CompareAndSwap = 5267, GetAndAdd = 5268, GetLTick = 5269, INI = 5270, MemoryBarrier = 5271, Nor = 5272, Paren = 5273,
      Ptr = 5274, Ref = 5275, RotL = RotateLeft, RotR = RotateRight, Spec = 5276, Ternary = 5277, TestAndSet = 5278, Weak = 5279,
      XAdd = 5280, _T = 5281, Return = 5282,
      // Read by the browser commands (434).
      fbinstance = 6000, UserDefinedAspectElement = 6001, POUCLASS = 6002, T_VAR_GLOBAL = 6003, POUMETHODINST = 6004, INTERFACE_METHOD = InterfaceMethod,
      // The names the safety NWL editor (640) reads.
      CALL = call,
      nationalLibrary = 7500,
      Variable = 7501,
      Box = 7502,
      standardLibrary = 7503,
      CallPOU = 7504,
      CallFB = CALLFB,
      stdfb = 7505,
      glbfb = 7506,
      AndInParentheses = 7507,
      NoOp = 7508,
      SEL = Sel,
      LIMIT = Limit,
      MUX = Mux,
      ActionCall = 7509,
      EXECUTE = 7510,
      FBMSafeCall = 7511,
      NWLMethodCall = 7512,
      BY = 7513,
      OP_AND = 7514,
      ScriptCall = 7515,
      BreakCall = 7516,
      JumpCall = 7517,
      CheckReturnValue = 7518,
      ExpressionType = 7519,
      MISRAAssert = 7520,
      CallFcMethod = 7521,
      CallFbMethod = 7522,
      CallFc = 7523,
      CallFunGetEsrsStatus = 7524,
      CallFunGetFailsafeValues = 7525,
      NOP = NoOp,
      CallFunctionBlock = 7527,
      lFUNCTIONBLOCK = function_block,
      lPROGRAM = Program,
      lFUNCTION = Function,
      lGLOBALVARSEG = 7531,
      lACCESSVARSEG = 7532,
      lCONFIGVARSEG = 7533,
      lMETHOD = Methoddecl,
      lACTION = fbaction,
      lPROPERTY = Property,
      lOR = 7537,
      lAND = And,
      lTYPE = Type,
      vBox = 7540,
      jmpC = Jmpc,
      FC = 7541,
      fbcall = FBCall,
      Empty = 7542,
      StandaloneBox = 7543,
      OperatorCall = 7544,
      GlobalUsage = 7545,
      cFUNCTION = 7546,
      cMETHOD = 7547,
      cFBcall = 7548,
      cFCdecl = 7549,
      JUMP = 7550,
      // The call kinds and parallel branch kinds the safety network's structured snippet (639) reads.
      Multiplexer = Mux, SuperMethod = 8700, Instance = 8701, Eql = 8702, ParallelFork = 8703, ClockedCall = 8704,
      // The call kinds the safety network's structured declaration snippet (639) reads.
      OPCALL = 8705, INITBLOCK = 8706, UNDEF = 8707,
      // The POU kinds of a signature the safety application cluster (639) reads.
      GlobalVars = GlobalVariableList, VARIABLE = 9800, Library = 9801,
      // The names the x86-64 code generators (264) read: names of other versions pointed at the same member, the rest their own.
      ADD_ASSIGN = ASSIGNADD, AddAssign = ASSIGNADD, Add_EQ = ASSIGNADD, SUB_ASSIGN = ASSIGNSUB, Sub_EQ = ASSIGNSUB, MUL_ASSIGN = ASSIGNMUL, Mul_EQ = ASSIGNMUL,
      DIV_ASSIGN = ASSIGNDIV, Mod_EQ = 7900, EQ_ASSIGN = 7901, NE_ASSIGN = 7902, LT_ASSIGN = 7903, LE_ASSIGN = 7904, GT_ASSIGN = 7905, GE_ASSIGN = 7906,
      AND_LG = 7907, OR_LG = 7908, XOR_LG = 7909, XOR_REPEAT = 7910, Apply = 7911, EndWhile = 7912, tick = 7913, Times = 7914, MonoPlus = 7915,
      NVecGet_VEC = 7916, NVecGet_VEC_LREAL = 7917, NVecSet_VEC = 7918, VecSet_VEC4_REAL = 7919, VecSet_VEC4_LREAL = 7920,
      VECTOR_ADD = 7921, VECTOR_SUB = 7922, VECTOR_MUL = 7923, VECTOR_DIV = 7924, VECTOR_AND = 7925, VECTOR_OR = 7926, VECTOR_NEG = 7927, VECTOR_DOT = 7928,
      VEC_ADD = VECTOR_ADD, VEC_SUB = VECTOR_SUB, VEC_MUL = VECTOR_MUL, VEC_DIV = VECTOR_DIV, VEC_MIN = 7929, VEC_MAX = 7930, VEC_SQRT = 7931,
      VectorPointWiseSum = VECTOR_ADD, VectorPointWiseDifference = VECTOR_SUB, VectorPointWiseProduct = VECTOR_MUL, VectorPointWiseQuotient = VECTOR_DIV,
      VectorPointWiseEquals = 7932, VectorPointWiseUnEquals = 7933, VectorProduct = 7934, VectorReduceSum = 7935, ShiftArithLeft = 7936, ShiftArithRight = 7937,
      BitNot = kNeg, Brackets = Paren, CaseEnd = EndCase, EndRepeat = END_REPEAT, Repeat = REPEAT, Until = UNTIL, While = WHILE,
      Equal_To = Eq, Not_Equal = Ne, Less_Than = Lt, Less_Equal = LESSEQUAL, Greater_Than = Gt, Greater_Equal = GREATEREQUAL, LessOrEqual = LowerOrEqual,
      Lsl = ShiftLeft, Lsr = ShiftRight, ShiftRotateLeft = RotateLeft, ShiftRotateRight = RotateRight, ShortCircuitAnd = AndThen, ShortCircuitOr = OrElse,
      TEST_AND_SET = TestAndSet, XADD = XAdd, __XAdd = XAdd, __CompareAndSwap = CompareAndSwap, __GetLTick = GetLTick, ltick = GetLTick, __MemoryBarrier = MemoryBarrier,
      UNDEFINED = None, MOD = Mod, JmpCond = JMPC, JmpCondN = jcn, JMPFALSE = jcn,
      acos = Acos, asin = Asin, atan = Atan, tan = Tan, trunc = Trunc, e = exp, lxpt = 7938,
      // The names the x86-64 generator V351410 (264) reads: names of other versions pointed at the same member, the rest their own.
      AND_BOOL = BoolAnd, OR_BOOL = BoolOr, XOR_BOOL = BoolXor, NOT_BOOL = LogicalNot, BITAND = kBitAnd, BITOR = kBitOr, BITXOR = kBitXor, BITNOT = kNeg,
      AndBit = kBitAnd, OrBit = kBitOr, XorBit = kBitXor, Arccos = Acos, Arcsin = Asin, Arctan = Atan, Logarithm = log, NaturalLog = ln, NaturalExp = exp,
      ASSIGN = Assign, PLUS = Plus, MINUS = Minus, PLUS_ASSIGN = ASSIGNADD, NEG = Negate, PLUS_PTR = AdrPlus, MINUS_PTR = AdrMinus, MUL_PTR = MultiplizierenNoCheck,
      DIV_PTR = DividierenNoCheck, EQ_UNSIGNED = AdrEqual, NE_UNSIGNED = AdrNotEqual, GREATER_UNSIGNED = AdrGreater, GREATER_EQ_UNSIGNED = AdrGreaterEqual,
      LESS_UNSIGNED = AdrLess, LESS_EQ_UNSIGNED = AdrLessEqual, GREATER_THAN = GREATER, GREATER_EQUAL = GREATEREQUAL, GREATER_EQ = GREATEREQUAL,
      LESS_THAN = LESS, LESS_EQUAL = LESSEQUAL, LESS_EQ = LESSEQUAL, NOT_EQUAL = NOTEQUAL, EqualS = StdEqual, NotEqualS = StdNeq, GreaterS = StdGreat,
      GreaterEqualS = StdGreatOrEqual, LessS = StdLess, LessEqualS = StdLessOrEqual, LAdd = AddEx, LSub = SubEx, LMul = MulEx, LDiv = DivEx, LEqual = EqEx,
      LNotEqual = NeEx, LGreater = GtEx, LGreaterOrEqual = GeEx, LLess = LtEx, LLessOrEqual = LeEx, CmpEQ = Eq, CmpNZ = Ne, JMP_FALSE = jcn, JMP_TRUE = JMPC,
      CaseStart = Case, CaseDefault = Else, ForEnd = EndFor, WhileEnd = EndWhile, RepeatEnd = END_REPEAT, Cast = Conversion, GROUP = Paren, INDEX = Index,
      Module = Mod, SHIFT_LEFT = ShiftLeft, SHIFT_RIGHT = ShiftRight, COMPARE_EXCHANGE = CompareAndSwap, GETLTICK = GetLTick,
      LTick = GetLTick, Tick = tick, MEMORY_BARRIER = MemoryBarrier, TESTANDSET = TestAndSet,
      Atan2 = 7939, Ceiling = 7940, Floor = 7941, Fraction = 7942, MulAdd = 7943, MulDiv = 7944, PLUS_UNSIGNED = 7945, MINUS_UNSIGNED = 7946,
      MUL_UNSIGNED = 7947, DIV_UNSIGNED = 7948, RealDiv = 7949, RealMul = 7950, CallJumpOnFalse = 7951, CaseCommon = 7952, TypeOf = 7953, SEQ = 7954,
      // The names the x86-64 generator V351400 (264) reads: names of other versions pointed at the same member, the rest their own.
      ACOS = Acos, ASIN = Asin, ATAN = Atan, TRUNC = Trunc, LN = ln, LOG = log, EXP_OP = exp, max = Max, min = Min,
      ARITACCADD = ASSIGNADD, ARITACCSUB = ASSIGNSUB, ARITACCMUL = ASSIGNMUL, ARITACCDIV = ASSIGNDIV, AndExpr = And, OrExpr = Or, XorExpr = Xor,
      BIT_AND = kBitAnd, BIT_OR = kBitOr, Bitand = kBitAnd, BinaryMinus = Minus, BinaryPlus = Plus, BinaryXor = kBitXor,
      BinaryPlus_ZeroSafe = StdAddition, BinaryMinus_ZeroSafe = StdSubtraction, Multiplication_ZeroSafe = StdMultiplication,
      RelationalEquation_ZeroSafe = StdEqual, RelationalInequation_ZeroSafe = StdNeq, RelationalLess_ZeroSafe = StdLess,
      RelationalLessOrEqual_ZeroSafe = StdLessOrEqual, RelationalMore_ZeroSafe = StdGreat, RelationalMoreOrEqual_ZeroSafe = StdGreatOrEqual,
      BooleanAnd = BoolAnd, BooleanOr = BoolOr, BooleanXor = BoolXor, CALL_SIG = Call, CASE = Case, DivExpr = Div, MinusExpr = Minus, MulExpr = Mul,
      PlusExpr = Plus, ELSE = Else, ENDCASE = EndCase, END_WHILE = EndWhile, FOR = For, EQ_ARG = EqEx, NE_ARG = NeEx, GE_ARG = GeEx, GT_ARG = GtEx,
      LE_ARG = LeEx, LT_ARG = LtEx, JmpFalse = jcn, JmpTrue = JMPC, LTIME = Ltime, LTIME_OP = LtimeStd, Negation = Negate, Pos = MonoPlus,
      RelationalEquation = Equal, RelationalInequation = NotEqual, RelationalLess = Less, RelationalLessOrEqual = LESSEQUAL, RelationalMore = Greater,
      RelationalMoreOrEqual = GREATEREQUAL, VECTOR_MAX = VEC_MAX, VECTOR_MIN = VEC_MIN, VECTOR_SQRT = VEC_SQRT, VEC_AND = VECTOR_AND, VEC_OR = VECTOR_OR,
      __TESTANDSET = TestAndSet, __XADD = XAdd, add = Add, sub = Sub, mul = Mul, div = Div, equal = Equal, notEqual = NotEqual, great = Greater,
      greatEqual = GREATEREQUAL, less = Less, lessEqual = LESSEQUAL, logicAND = And, logicOR = Or, logicXOR = Xor, logicNOT = Not, logicANDN = UNDNOT,
      ARITEQUAL = Eq, ARITNOTEQ = Ne, negate = Negate, vecAdd = VECTOR_ADD, vecEqual = VectorPointWiseEquals, vecNotEqual = VectorPointWiseUnEquals,
      ARITACCNEG = 7955, ARRCOMPR = 7956, BIT_AND_ASSIGN = 7957, BIT_OR_ASSIGN = 7958, XOR_ASSIGN = 7959, Division_ZeroSafe = 7960, CASENO = 7961,
      Condition = 7962, Increment = 7963, NPm = 7964, PM = 7965, Native = 7966, POU = 7967, REAL_EXP_INT = 7968, VEC_XOR = 7969, VEC_MOD = 7970,
      VectorBroadcast = 7971, VectorLoad = 7972, VectorLoadAligned = 7973, VectorSet = 7974, VectorStore = 7975, mac = 7976, vecGreat = 7977,
      vecGreatEqual = 7978, vecLess = 7979, vecLessEqual = 7980,
      // The names the x86-64 generator V351320 (264) reads: names of other versions pointed at the same member, the rest their own.
      Actan = Atan, ArcCos = Acos, Arc = Asin, LogN = ln, AddMul = mac, AddOffset = Offset, AndN = UNDNOT, OrN = ORNOT, XorN = XORNOT,
      ColonEquals = BECOMES, ConditionalCall = Callcnd, EQ_aVec = VectorPointWiseEquals, NE_aVec = VectorPointWiseUnEquals, GT_aVec = vecGreat,
      GE_aVec = vecGreatEqual, LT_aVec = vecLess, LE_aVec = vecLessEqual, End_case = EndCase, Exponentiate = Expt, FMul = RealMul, Great = Greater,
      Greatequal = GREATEREQUAL, Lessequal = LESSEQUAL, Jump = JMP, Jumpc = JMPC, ModAssign = Mod_EQ, MulAssign = ASSIGNMUL, SubAssign = ASSIGNSUB,
      POUProgram = Program, Sadd = StdAddition, Ssub = StdSubtraction, Smul = StdMultiplication, Sdiv = StdDivision, Sequal = StdEqual, Sunequal = StdNeq,
      Sgreat = StdGreat, Sgreatequal = StdGreatOrEqual, Sless = StdLess, Slessequal = StdLessOrEqual, ShortAnd = AndThen, ShortOr = OrElse, UnPlus = MonoPlus,
      FPlus = 7981, FSub = 7982, CaseHandle = 7983, Guard = 7984, Interpolate = 7985, Mask = 7986, NearInt = 7987, Round = 7988, Noop = 7989,
      SFC_MultiTime = 7990, SFC_MultiTimeDT = 7991, SFC_MultiTimeTOD = 7992, Test = 7993, TestEqual = 7994, TestNot = 7995, TestNotEqual = 7996,
      TruncTest = 7997, TruncTestNot = 7998,
      // Read by the trend recording objects (657): the address and inequality operators, an array range, a property of a statement, the type of an operand.
      AddrOf = ADR, NotEquals = Ne, Rang = 8200, StatementProp = 8201, Typeof = 8202,
      // Read by the alarm editors (018): the structure and user-defined data type kinds of a signature.
      StructType = Struct, UserDefinedDataType = DUT,
      // The generated visualization's (671) names of the variable kinds of a declaration, and of the brackets of an expression
      VarInput = VariablesInput, VarInOut = VariablesInput_Output, Var = VAR, Const = CONSTANT_VARIABLE, BracketLeft = 11200, BracketRight = 11201, BracketClose = BracketRight,
      // Read by the visual editor's frame parameters (661): the kinds of a visualization's interface variable that
      // configure its symbol or choose its editor.
      eVisuFbSymbolConfiguration = 11000, eVisuFbEditor = 11001,
      // Names the visual element repository (665) uses; VarInput, VarInOut and Const as above.
      VAR_INPUT = VariablesInput,
      VAR_IN_OUT = VariablesInput_Output,
      VAR_OUTPUT = VariablesOutput,
      Undefined = None,
      Functionblock = function_block,
      Structuretype = Struct,
      End = 10950,
      NonVolatile = 10951,
      // The visual element model's table (663) reads these names of another version (aliases).
      VAR_CONSTANT = CONSTANT_VARIABLE, BEG_STRUCT = Struct, PROG = Program,
      // The element model's variable input assistant item (663) and the visual object's code generators (666): InOut is the
      // input section (666 declares FB_Init's bInitRetains and bInCopyCode and a method's parameters under it), VarOutput the output one.
      InOut = VariablesInput, VarOutput = VariablesOutput,
      // The visual object's code generators (666): the sections of a declaration (VarInfo.GetVarTypeString); Var_Input is
      // a method's VAR_INPUT (the IVisualisation methods template's parameters), Temporary a VAR_TEMP, VarLocal a VAR.
      VarInst = VAR, VarLocal = VAR, VarOut = VariablesOutput, VarGlobal = VAR_GLOBAL, VarTemp = 11800, VarStat = 11801, Temporary = VarTemp,
      Var_Input = VariablesInput, Var_In_Out = VariablesInput_Output, Var_Output = VariablesOutput,
      // The visual object's (666) scanner tokens, pragma and internal operators that no member above stands for: the DEFINED
      // pragma operator, the compiler's internal evaluation, type index and bit offset operators, the scanner's other tokens.
      Defined = 13200, D_Eval = 13201, D_GetVarTypeIndex = 13202, D_StoreBitOffset = 13203, STPlusPlus = 13204, STEqv = 13205,
      STIs = 13206, STIs0 = 13207, ActionQUALIFIER_end = 13208, STPointStar = 13209, SystemValue = 13210, CommentedOutLongComment = 13211,
      CommentedOutShortComment = 13212, IncludeFile = 13213, Defonly = 13214, DivSign1 = 13215, STAssignMoveExtRef = 13216,
      STIsString = 13217, STLParenthStar = 13218, STLSquarePast = 13219, STNE0 = 13220,
      // Read by the visual object's declaration model (666) and code generator: the section qualifier CONSTANT.
      CONSTANT = CONSTANT_VARIABLE,
      // The visual object's (666) other names, each read in several places: a VAR_TEMP and a local VAR section;
      // and its operators and variable kinds no member above stands for: a function's return variable, a
      // declaration written as given, an in-out variable without its own declaration, string concatenation, the
      // trigger operator, bit size and bit coding, the implicit call, the sign conversion of a subtraction, the
      // bit offset and mask of an access, the inline IF of a pragma.
      VAR_TempVAR = VarTemp, Local = VAR,
      ReturnVar = 13221, Verbatim = 13222, VarInOutNoVarDecl = 13223, StringConcatenation = 13224, Trigger = 13225,
      BitSize = 13226, BitCoding = 13227, CallImplicit = 13228, SubSignConvert = 13229, BitOffsetAndMask = 13230, InlineIf = 13231,
      // The visual object's (666) in-out interface variable passed as a pointer (declared REFERENCE TO): 186, the number
      // that 663's dialog action (VisuElems_Operators.Ref) and 666's interface info compare with.
      VarInOutAsPointer = 186,
      // The visual object's (666) names no member above stands for; no file gives their number: the reference kind of
      // an interface variable (ReferenceMU), the three-operand cast of a condition, the query-out binding of an
      // in-out parameter, the placeholder kind of a verbatim declaration, the operator of a bit offset access (RExp).
      ReferenceMU = 14000, TypeCast = 14001, QueryOut = 14002, Dummy = 14003, RExp = 14004,
      // The variable kind the visual object's dialog structure (666) leaves out (TYPEAPP); no file gives its number.
      TYPEAPP = 14005,
   }

   public partial interface IScanner
   {
      bool AllowMultipleUnderlines { get; set; }

      TokenType GetNext(out IToken token);

      string GetIdentifier(IToken token);
   }

   [ReleasedInterface]
   public interface IParser
   {
      ICompiledType ParseTypeDeclaration();

      /// <summary>Parses one operand (a variable, a component or an index access, a literal); null where the text starts with none.</summary>
      IExpression ParseOperand();
   }

   [ReleasedInterface]
   public interface IParser2 : IParser
   {
      IExpression ParseExpression();
   }

   [ReleasedInterface]
   public interface IExpressionTypifier { }

   [ReleasedInterface]
   public interface IExpressionTypifier2 : IExpressionTypifier
   {
      void TypifyExpression(IExpression expression);
   }

   /// <summary>Gives the result type of calls that the typifier does not know.</summary>
   [ReleasedInterface]
   public interface IPredefinedCalleeTypeProvider
   {
      ICompiledType GetType(ICallExpression callExpression);
   }

   [ReleasedInterface]
   public interface IExpressionTypifier4 : IExpressionTypifier2
   {
      void TypifyExpression(IExpression expression, IPredefinedCalleeTypeProvider provider);
   }

   public partial interface ICompileContext
   {
      ISignature GetSignatureById(int nSignatureId);

      IScope CreateGlobalIScope();
   }

   public partial interface ISignature
   {
      string OrgName { get; }

      string LibraryPath { get; }

      Operator POUType { get; }
   }

   [ReleasedInterface]
   public partial interface ILanguageModelManager21 : ILanguageModelManager
   {
      IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4);

      IParser CreateParser(IScanner scanner);

      IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2);

      ICompileContext GetCompileContext(Guid guidApplication);

      IPreCompileContext GetPrecompileContext(Guid guidApplication);
   }

   [ReleasedInterface]
   public partial interface ILanguageModelManager22 : ILanguageModelManager21
   {
      Guid GetApplicationGuidByName(string stApplicationName);
   }
}

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
   using PELTELOR.ElreVia.Core.LanguageModel;

   [ReleasedInterface]
   public interface _ILibraryTable
   {
      string GetLocalLibraryNamespaceRecursiveExt(_IPreCompileContext context, string stLibraryPath);
   }

   [ReleasedInterface]
   public interface _IPreCompileContext : IPreCompileContext
   {
      _ILibraryTable _GetLibraryTable(Guid guidApplication);
   }

   [ReleasedInterface]
   public interface _IUserdefType : ICompiledType
   {
      int ScopeId { get; }

      int SignatureId { get; }
   }
}

namespace PELTELOR.ElreVia.Compiler
{
   /// <summary>The compiler's cross reference service.</summary>
   [ReleasedInterface]
   public partial interface ICrossReferenceService4 { }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>Helpers of the language model; nothing of it is called.</summary>
   internal static class LanguageModelUtilitiesNamespace { }
}

namespace PELTELOR.ElreVia.Core.AP
{
   /// <summary>The platform's application-programming helpers; nothing of it is called.</summary>
   internal static class APNamespace { }
}

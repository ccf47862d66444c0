/*
 * Answers ladder-editor questions about blocks: what pins, call kind, image and instance needs a
 * block type has, whether pins may be added or removed, and what name or tooltip an item gets.
 * Every query first looks the type up in a fixed operator table, including generated conversion
 * names such as X_TO_Y. If that fails, it resolves a POU signature through LanguageModelUtil
 * relative to the given locus. GetPrototypeBlock keeps its work in instance fields: it resets
 * them, lets CreateBlockFromSignature overwrite them, and finally packs them into a Block with
 * CreateBlock. Autonaming and tooltips read objects from the identification model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.POUImage;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using _3S.ELREVIA.LadderObjectAP.Util;

namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
  /// <summary>Offers functionality for block-specific behaviour of the pins</summary>
  [TypeGuid("{6E996245-FD56-47DB-8109-66E156070D85}")]
  public sealed class SymbolInformationService : ISymbolInformationService4
	{
    #region properties & fields

		/// <summary>
		/// Key of the meta-object property that holds a POU's image; GetBlockImage reads it from
		/// the signature's object in its owning project.
		/// </summary>
		public static readonly Guid GUID_POUIMAGEPROPERTY = new Guid("{BB741845-1EC5-4be9-BB0D-2CF7058AF574}");

    /// <summary>
    /// The next six fields are scratch state for one GetPrototypeBlock call. That call resets them
    /// on entry, CreateBlockFromSignature may overwrite them, and CreateBlock reads them, so these
    /// calls must run in that order.
    /// </summary>
    private string   _stBlockType;
    private Operand  _instance;
    private Input[]  _inputs;
    private Output[] _outputs;
    private ILocus   _locus;
    private CallType _callType;
    /// <summary>
    /// Upper-cased data type names, filled lazily by GetDatatypes and used to recognise conversion
    /// operators.
    /// </summary>
    private string[] _dataTypes;
    /// <summary>
    /// Operator table keyed by upper-case spelling, because GetOperatorInformation upper-cases and
    /// trims before looking up. The two numbers are the minimum and maximum input pin count. A
    /// maximum of int.MaxValue means pins can be added without limit, and 0,0 means the operator
    /// takes no inputs. Several spellings share one operator, e.g. "+" and "ADD", or "MOVE" and
    /// ":=".
    /// </summary>
    private readonly Dictionary<string, OperatorInformation> _operatorInfos = new Dictionary<string, OperatorInformation> {
      {"-"           , new OperatorInformation(Operator.Sub         , 2, 2)},
      {"&"           , new OperatorInformation(Operator.And         , 2, int.MaxValue)},
      {"*"           , new OperatorInformation(Operator.Mul         , 2, int.MaxValue)},
      {"/"           , new OperatorInformation(Operator.Div         , 2, 2)},
      {"|"           , new OperatorInformation(Operator.Or          , 2, int.MaxValue)},
      {"+"           , new OperatorInformation(Operator.Add         , 2, int.MaxValue)},
      {"**"          , new OperatorInformation(Operator.Expt        , 2, int.MaxValue)},
      {"<"           , new OperatorInformation(Operator.Lt          , 2, 2)},
      {"<="          , new OperatorInformation(Operator.Le          , 2, 2)},
      {"<>"          , new OperatorInformation(Operator.Ne          , 2, 2)},
      {"="           , new OperatorInformation(Operator.Eq          , 2, 2)},
      {">="          , new OperatorInformation(Operator.Ge          , 2, 2)},
      {">"           , new OperatorInformation(Operator.Gt          , 2, 2)},
      {"__ADRINST"   , new OperatorInformation(Operator.AdrInst     , 0, 0)},
      {"__CURRENTTASK"     , new OperatorInformation(Operator.CurrentTask, 0, 0)},
      {"__POUNAME"      , new OperatorInformation(Operator.POUName    , 0, 0)},//non-standard!
      {"__QUERYINTERFACE", new OperatorInformation(Operator.QIP       , 2, 2)},
      {"__QUERYPOINTER"  , new OperatorInformation(Operator.QPP        , 2, 2)},
      {"ABS"               , new OperatorInformation(Operator.Abs         , 1, 1)},
      {"ACOS"              , new OperatorInformation(Operator.Acos        , 1, 1)},
      {"ADD"               , new OperatorInformation(Operator.Add         , 2, int.MaxValue)},
      {"ADR"               , new OperatorInformation(Operator.Adr         , 1, 1)},
      {"AND"               , new OperatorInformation(Operator.And         , 2, int.MaxValue)},
      {"AND_THEN"          , new OperatorInformation(Operator.AndThen     , 2, int.MaxValue)},
      {"ASIN"              , new OperatorInformation(Operator.Asin        , 1, 1)},
      {"ATAN"              , new OperatorInformation(Operator.Atan        , 1, 1)},
      {"BITADR"          , new OperatorInformation(Operator.BitAdr      , 1, 1)},
      {"COS"               , new OperatorInformation(Operator.Cos         , 1, 1)},
      {"DIV"               , new OperatorInformation(Operator.Div         , 2, 2)},
      {"EQ"              , new OperatorInformation(Operator.Eq          , 2, 2)},
      {"EXP"               , new OperatorInformation(Operator.Exp         , 1, 1)},
      {"EXPT"              , new OperatorInformation(Operator.Expt        , 2, 2)},
      {"GE"              , new OperatorInformation(Operator.Ge          , 2, 2)},
      {"GT"              , new OperatorInformation(Operator.Gt          , 2, 2)},
      {"INDEXOF"         , new OperatorInformation(Operator.IndexOf     , 1, 1)},
      {"INI"               , new OperatorInformation(Operator.Ini         , 2, 2)},
      {"LE"              , new OperatorInformation(Operator.Le          , 2, 2)},
      {"LIMIT"             , new OperatorInformation(Operator.Limit       , 3, 3)},
      {"LN"                , new OperatorInformation(Operator.Ln          , 1, 1)},
      {"LOG"               , new OperatorInformation(Operator.Log         , 1, 1)},
      {"LOWER_BOUND"     , new OperatorInformation(Operator.Lwb         , 2, 2)},
      {"LT"              , new OperatorInformation(Operator.Lt          , 2, 2)},
      {"LTIME"             , new OperatorInformation(Operator.LTime       , 0, 0)},//non-standard!
      {"MAX"               , new OperatorInformation(Operator.Max         , 2, int.MaxValue)},
      {"MIN"               , new OperatorInformation(Operator.Min         , 2, int.MaxValue)},
      {"MOD"               , new OperatorInformation(Operator.Mod         , 2, 2)},
      {"MOVE"            , new OperatorInformation(Operator.Mov         , 1, 1)},
      {":="            , new OperatorInformation(Operator.Mov         , 1, 1)},
      {"MUL"               , new OperatorInformation(Operator.Mul         , 2, int.MaxValue)},
      {"MUX"               , new OperatorInformation(Operator.Mux         , 3, int.MaxValue)},
      {"NE"              , new OperatorInformation(Operator.Ne          , 2, 2)},
      {"NOT"               , new OperatorInformation(Operator.Not         , 1, 1)},
      {"OR"              , new OperatorInformation(Operator.Or          , 2, int.MaxValue)},
      {"OR_ELSE"         , new OperatorInformation(Operator.OrElse      , 2, int.MaxValue)},
      {"ROL"               , new OperatorInformation(Operator.Rol         , 2, 2)},
      {"ROR"               , new OperatorInformation(Operator.Ror         , 2, 2)},
      {"SEL"               , new OperatorInformation(Operator.Sel         , 3, 3)},
      {"SHL"               , new OperatorInformation(Operator.Shl         , 2, 2)},
      {"SHR"               , new OperatorInformation(Operator.Shr         , 2, 2)},
      {"SIN"               , new OperatorInformation(Operator.Sin         , 1, 1)},
      {"SIZEOF"          , new OperatorInformation(Operator.SizeOf      , 1, 1)},
      {"SQRT"              , new OperatorInformation(Operator.Sqrt        , 1, 1)},
      {"SUB"               , new OperatorInformation(Operator.Sub         , 2, 2)},
      {"SUPER^"            , new OperatorInformation(Operator.Super       , 0, 0)},
      {"TAN"               , new OperatorInformation(Operator.Tan         , 1, 1)},
      {"TEST_AND_SET"    , new OperatorInformation(Operator.TestSetAndTest, 1, 1)},
      {"TIME"            , new OperatorInformation(Operator.Time        , 0, 0)},
      {"THIS^"             , new OperatorInformation(Operator.This        , 0, 0)},
      {"TRUNC"             , new OperatorInformation(Operator.Trunc       , 1, 1)},
      {"TRUNC_INT"       , new OperatorInformation(Operator.TruncInt    , 1, 1)},
      {"UPPER_BOUND"     , new OperatorInformation(Operator.Upb         , 2, 2)},
      {"XOR"             , new OperatorInformation(Operator.Xor         , 2, int.MaxValue)},
      {"XSIZEOF"         , new OperatorInformation(Operator.XSizeOf     , 1, 1)}
    };
    #endregion

    #region construction

    public SymbolInformationService()
		{ }
    #endregion

    #region ISymbolInformationService2 Members

    /// <summary>
    /// Builds a template block for a type name. Operators get pins from the table, known POUs get
    /// pins from their signature's variables, and unknown names keep the default block with two
    /// inputs and no call type.
    /// </summary>
    public Block GetPrototypeBlock(string blockType, ILocus locus)
    {
      #region Analysis of inputs and locus

      //primarily takes the non-declared operands and tries to create the block according to defined operand
      _stBlockType = blockType;
      // Defaults are set before any lookup so the final CreateBlock fallback always has a complete
      // set of values.
      _instance = BlockHelper.CreateEmptyOperand();
      _inputs = BlockHelper.CreateTwoDefaultInputs();
      _outputs = BlockHelper.CreateDefaultOutputs();
      _callType = CallType.None;
      _locus = locus;

      IOperatorInformation operatorInfo = GetOperatorInformation(blockType);
      if (operatorInfo != null)//block is API- or other operator
      {
        string[] ignoredDataTypes;
        // The data types produced alongside the operator inputs are not needed for a Block.
        _inputs = BlockHelper.CreateOperatorInputs(operatorInfo, out ignoredDataTypes);
        _outputs = BlockHelper.CreateDefaultOutputs();
      }
      else//maybe block is defined
      {
        ISignature2 sign = GetBlockSignature(blockType, (Locus) locus);
        if (sign != null)//block is a library- or project defined block, determine all information by signature
        {
          // The upper-cased name is passed so the qualified-name checks inside GetBlockInfo
          // compare in one case. This overload reads _locus, which must already be set above.
          BlockInfo blockInfo = GetBlockInfo(sign, blockType.ToUpperInvariant());
          // An action that needs an instance is shown with the pins of the POU that owns it, so
          // the signature is swapped for its parent's before pins are built.
          if (blockInfo.CallType == Operator.Action && 
              blockInfo.Instance == Instance.Required)
            sign = (ISignature2) LanguageModelUtil.FindSignature(sign.ParentObjectGuid);
          #endregion
          return CreateBlockFromSignature(sign, blockInfo);
        }
      }
      // Reached for operators and for names that resolve to no signature.
      return CreateBlock();
    }

    /// <summary>
    /// Operator kind for a block type: the table entry for operators, the POU type for resolved
    /// signatures, otherwise Operator.None.
    /// </summary>
    public Operator GetBlockCallType(string blockType, ILocus locus)
    {
      IOperatorInformation opInfo = GetOperatorInformation(blockType);
      if (opInfo != null)
        return opInfo.Operator;
      ISignature2 sign = GetBlockSignature(blockType, locus);
      return sign == null 
             ? Operator.None 
             : sign.POUType;
    }

    /// <summary>
    /// Describes pins as name and type pairs without building a Block. It uses the same lookup
    /// order as GetPrototypeBlock but keeps no state in fields.
    /// </summary>
    public IBlockSymbolInformation GetBlockSymbolInformation(string blockType, ILocus locus)
    {
      IOperatorInformation opInfo = GetOperatorInformation(blockType);
      if (opInfo != null)
      {
        string[] dataTypes;
        // Zip pairs names with types by position and stops at the shorter sequence.
        IEnumerable<string> names = BlockHelper.CreateOperatorInputs(opInfo, out dataTypes).Select(input => input.Pin.Name);
        return new BlockSymbolInformation
        {
          CallType = opInfo.Operator, //the smart tags for the F-object will choose the correct method in this case they want a Operator for which they can be sure to have a command
          Inputs = names.Zip(dataTypes, (name, type) => new Parameter {Name = name, Type = type}).ToArray(), 
          Outputs = new IParameter[] { new Parameter{Name = string.Empty, Type = string.Empty}}
        };
      }

      // For a POU, the call type is taken from the signature found here, before any swap to the
      // parent signature further down.
      ISignature2 sign = GetBlockSignature(blockType, locus);
      if (sign != null)
      {
        Operator callType = sign.POUType;
        // Without an object GUID in the locus, no application is resolved, and the variables are
        // read with Guid.Empty.
        Guid appGuid = locus.ObjectGuid() != Guid.Empty ? LanguageModelUtil.GetApplication(locus.ObjectGuid(), locus.ProjectHandle()) : Guid.Empty;

        // Analysis of inputs and locus
        BlockInfo blockInfo = GetBlockInfo(sign, blockType.ToUpperInvariant(), locus);
        if (blockInfo.CallType == Operator.Action && blockInfo.Instance == Instance.Required)
          sign = (ISignature2)LanguageModelUtil.FindSignature(sign.ParentObjectGuid);

        var parameters = LanguageModelUtil.GetAllVariables(appGuid, sign);
        return new BlockSymbolInformation
        {
          CallType = callType,
          Inputs = BlockHelper.CreateInputParametersFromVariables(parameters),
          Outputs = BlockHelper.CreateOutputParametersFromVariables(parameters),
        };
      }

      // Unknown names yield an empty description rather than null.
      return new BlockSymbolInformation
      {
        CallType = Operator.None,
        Inputs = new IParameter[0],
        Outputs = new IParameter[0]
      };
    }

    #endregion

    /// <summary>
    /// Finds a POU signature by name. If nothing is found and the locus object is excluded from
    /// build, it searches a second time with the last flag set. Returns null when both searches
    /// fail. Throws if locus is null.
    /// </summary>
    internal static ISignature2 GetBlockSignature(string blockType, ILocus locus)
    { 
      ExceptionUtil.VerifyNotNull(locus, "locus");
      //like ADD in ELREVIA AP.lib, must be project independent
      ISignature2 sign = LanguageModelUtil.FindSignatureByName(blockType, locus, false);
      //object may be excluded from build, try that also
     if (sign == null && LanguageModelUtil.IsExcludedFromBuild(locus))
       sign = LanguageModelUtil.FindSignatureByName(blockType, locus, true);
      return sign;
    }

    /// <summary>
    /// Packs the current field values into a Block; the result depends on whatever the last
    /// GetPrototypeBlock run stored.
    /// </summary>
    private Block CreateBlock()
    {
      return new Block(_stBlockType, _instance, _callType, _inputs, _outputs);
    }

    /// <summary>
    /// Fills the pin and call-type fields from the signature's variables. The variables are read
    /// per application when the locus has an object GUID, otherwise with Guid.Empty.
    /// </summary>
    private Block CreateBlockFromSignature(ISignature2 sign, BlockInfo blockInfo)
    {
      IVariable[] vars = LanguageModelUtil.GetAllVariables(_locus.ObjectGuid() != Guid.Empty ? LanguageModelUtil.GetApplication(_locus.ObjectGuid(), _locus.ProjectHandle()) : Guid.Empty, sign);
      // Each of the five POU kinds that GetBlockInfo keeps selects its own CallType here. Every
      // other value selects CallType.None.
      if (blockInfo.CallType == Operator.Program)
      {
        _callType = CallType.Function;
      }
      else if (blockInfo.CallType == Operator.FunctionBlock)
      {
        _callType = CallType.FBMethod;
      }
      else if (blockInfo.CallType == Operator.Function)
      {
        _callType = CallType.FB;
      }
      else if (blockInfo.CallType == Operator.Action)
      {
        _callType = CallType.Procedure;
      }
      else if (blockInfo.CallType == Operator.Method)
      {
        _callType = CallType.Property;
      }
      else
      {
        _callType = CallType.None;
      }

      _inputs = BlockHelper.CreateInputsFromVariables(vars);
      _outputs = BlockHelper.CreateOutputsFromVariables(vars);
      // A required instance becomes a placeholder question operand that the user fills in.
      // Otherwise the empty operand set in GetPrototypeBlock stays.
      if (blockInfo.Instance == Instance.Required)
        _instance = BlockHelper.CreateQuestionOperand();
      return CreateBlock();
    }

    /// <summary>
    /// Shortcut that uses the locus stored by GetPrototypeBlock.
    /// </summary>
    private BlockInfo GetBlockInfo(ISignature sign, string stBlockType)
    {
      return GetBlockInfo(sign, stBlockType, _locus);
    }

    /// <summary>
    /// Decides the call kind and whether an instance operand is needed. Functions, function blocks,
    /// actions, methods and programs keep their POU type as the call kind, and any other kind
    /// becomes None. Function blocks always need an instance. Only actions and methods go on to the
    /// context checks below, which compare where the target is declared with the POU being edited
    /// and its base.
    /// </summary>
    private BlockInfo GetBlockInfo(ISignature sign, string stBlockType, ILocus locus)
    {
      var result = new BlockInfo { CallType = Operator.None, Instance = Instance.NotRequired };
      if (sign.POUType == Operator.Function ||
          sign.POUType == Operator.FunctionBlock ||
          sign.POUType == Operator.Action ||
          sign.POUType == Operator.Method ||
          sign.POUType == Operator.Program)
      {
        result.CallType = sign.POUType;
      }

      if (sign.POUType == Operator.FunctionBlock)
        result.Instance = Instance.Required;
      // Every kind except actions and methods is settled at this point. For example, a function
      // returns CallType Function with Instance NotRequired.
      if (sign.POUType != Operator.Action && sign.POUType != Operator.Method)
        return result;


      #region Logic from Smart Tag usage
      bool bDefinedInBaseOfCurrentPou = false;
      bool bTypeSpecified = false;
      bool bIsMethod = sign.POUType == Operator.Method;
      // Owner of the action or method, used both for the program check in GetInstance and for the
      // "declared in current POU" test below.
      ISignature signParentObjectOfSignToFind = LanguageModelUtil.FindSignature(sign.ParentObjectGuid); //in HTML the same is mentioned, but it will work with smart tags only for FB variables
      ISignature signCurrentPou = LanguageModelUtil.FindSignature(locus.ObjectGuid());
      //case 1: We are in a subclass -> check instance is SUBCLASS.METHOD
      if (signCurrentPou != null && signCurrentPou.POUType == Operator.FunctionBlock)
      {
        //in the current POU?
        bTypeSpecified = IsQualifiedBlockType(stBlockType, signCurrentPou.Name, sign, locus);

        //no instance needed in case it is a subclass method!
        ISignature signBaseCurrentPou = LanguageModelUtil.GetBaseSignature(signCurrentPou);
        // A base is found only when the edited function block extends another. A match counts only
        // if its parent object is that base, not merely one with the same name.
        if (signBaseCurrentPou != null)
        {
          //found?
          var temp = LanguageModelUtil.FindSignaturesByName(stBlockType, new Locus(locus.ProjectHandle(), signBaseCurrentPou.ObjectGuid), false).FirstOrDefault(s => s.ParentObjectGuid == signBaseCurrentPou.ObjectGuid);
          if (temp != null)
          {
            bDefinedInBaseOfCurrentPou = true;
          }
          //defined in base?
          bTypeSpecified = bTypeSpecified || IsQualifiedBlockType(stBlockType, signBaseCurrentPou.Name, sign, locus);
        }
      }

      //case 2: We are not in a subclass -> check instance is NON_SUBCLASS when it is defined in the same class as the block
      bool bIsDefinedInCurrentPou = (signParentObjectOfSignToFind != null && signParentObjectOfSignToFind.ObjectGuid == locus.ObjectGuid());
      // The three flags plus the owner's kind are reduced to one Instance value; see GetInstance
      // for the order of precedence.
      result.Instance = GetInstance(bIsDefinedInCurrentPou, bDefinedInBaseOfCurrentPou, bTypeSpecified, bIsMethod, signParentObjectOfSignToFind);
      #endregion
      return result;
    }

    /// <summary>
    /// True when the block type is written as POU name, dot, member and the member name resolves to
    /// the given signature. For example, "FB1.M" with POU "FB1" searches "M" and compares the first
    /// hit's object GUID with sign's. Replace strips every occurrence of the prefix, not only the
    /// first.
    /// </summary>
    private static bool IsQualifiedBlockType(string stBlockType, string stSignaturePOU, ISignature sign, ILocus locus)
    {
      if (!stBlockType.Contains(stSignaturePOU + "."))
        return false;
      ISignature[] signs = LanguageModelUtil.FindSignaturesByName(stBlockType.Replace(stSignaturePOU + ".", ""), locus, false);
      return signs != null && signs.Length != 0 && signs[0].ObjectGuid == sign.ObjectGuid;
    }

    /// <summary>
    /// Checks run in precedence order. A program owner needs no instance, and a qualified name
    /// needs one. Being declared in both the current POU and its base needs one too. Being declared
    /// in just one of them lets a method's instance be empty and lets an action omit it. Anything
    /// else needs one. Example: an action declared only in the edited POU, not qualified, returns
    /// NotRequired.
    /// </summary>
    private static Instance GetInstance(bool bDefinedInCurrentPOU, bool bDefinedInBaseOfCurrentPOU, bool bTypeSpecified, bool bIsMethod, ISignature signParentObjectOfSignToFind)
    {
      Instance instance;
      if (signParentObjectOfSignToFind != null && signParentObjectOfSignToFind.POUType == Operator.Program)
        instance = Instance.NotRequired;
      else if (bTypeSpecified)
        instance = Instance.Required;
      // Check, if NON_SUBCLASS.METHOD because we can't omit the instance in this case
      else if (bDefinedInBaseOfCurrentPOU && bDefinedInCurrentPOU)
        instance = Instance.Required;
      // check, if SUBCLASS.METHOD or NON_SUBCLASS.METHOD
      else if (bDefinedInBaseOfCurrentPOU || bDefinedInCurrentPOU)
        instance = bIsMethod ? Instance.CanBeEmpty : Instance.NotRequired;
      else
        // check, if SUBCLASS.METHOD
        instance = Instance.Required;
      return instance;
    }

    /// <summary>
    /// Image for the block symbol. Operators build one from their table entry, and POUs read the
    /// image property from their owning project. The result is null when no signature, project or
    /// property is found.
    /// </summary>
    public IImageContent GetBlockImage(string blockType, bool outCommented, ILocus locus)
    {
      IOperatorInformation opInfo = GetOperatorInformation(blockType);
      if (opInfo != null)
        return ImageContent.GetImageContentForOperator(opInfo, outCommented);
      ISignature2 sign = GetBlockSignature(blockType, locus);
      if (sign == null)
        return null;
      int projectHandle = LibManUtil.GetProjectHandleForSignature(sign);
      // -1 marks a signature whose project could not be determined.
      if (projectHandle == -1)
        return null;
      IPOUImageProperty2 imageProperty = ObjManUtil.GetMetaObjectProperty<IPOUImageProperty2>(new Locus(projectHandle, sign.ObjectGuid), GUID_POUIMAGEPROPERTY);
      if (imageProperty != null)
        return ImageContent.GetImageContentFromImageProperty(imageProperty, outCommented);
      return null;
    }

    /// <summary>
    /// Looks up the comment and address of an operand expression and wraps both, as returned, into
    /// one result object.
    /// </summary>
    public IOperandSymbolInformation GetOperandSymbolInformation(string operandExpression, ILocus locus)
    {
      string comment;
      string address;
      LanguageModelUtil.GetIdentifierSymbols(operandExpression, locus, out comment, out address);
      return new OperandSymbolInformation
      {
        Comment = comment,
        Address = address
      };
    }
    /// <summary>
    /// Case-insensitive, whitespace-tolerant lookup. The table is tried first, then conversion
    /// names are checked against the known data types. Table hits return the shared table entry,
    /// while conversions get a new object on each call. Unknown names return null, and a null
    /// argument throws.
    /// </summary>
    public IOperatorInformation GetOperatorInformation(string op)
    {
      // The null-conditional keeps a null op null, so the check below can raise
      // ArgumentNullException instead of a NullReferenceException.
      op = op?.ToUpperInvariant().Trim();
      if (op == null)
        throw new ArgumentNullException("op");
      OperatorInformation info;
      if (_operatorInfos.TryGetValue(op, out info))
        return info;
      if (IsConversionOperator(op) || IsOverloadedConversionOperator(op))
        return new OperatorInformation(op);
      return null;
    }

    /// <summary>
    /// Loads the data type names once per service instance through a scanner over an empty text and
    /// upper-cases them. If the list came back empty it is fetched again on the next call.
    /// </summary>
    private string[] GetDatatypes()
    {
      if (_dataTypes == null || _dataTypes.Length == 0)
      {
        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
        _dataTypes = scanner.GetDataTypes().Select(op => scanner.GetOperatorText(op, true).ToUpperInvariant()).ToArray();
      }
      return _dataTypes;
    }

    /// <summary>
    /// Matches names of the form A_TO_B in which A and B are two different known data types. A name
    /// with more than one "_TO_" splits into more than two parts and is rejected.
    /// </summary>
    private bool IsConversionOperator(string op)
    {
      string[] split = op.Split(new[] {"_TO_"}, StringSplitOptions.None);
      return split.Length == 2 &&
             split[0] != split[1] &&
             GetDatatypes().Contains(split[0]) &&
             GetDatatypes().Contains(split[1]);
    }

    /// <summary>
    /// Matches "TO_" followed by a known data type, the form in which only the target type is
    /// named.
    /// </summary>
    private bool IsOverloadedConversionOperator(string op)
    {
      return op.StartsWith("TO_") && GetDatatypes().Contains(op.Substring("TO_".Length));
    }

    #region ISymbolInformationService3 Members

    /// <summary>
    /// Delegates to TypeDetermination and passes this service, so type resolution can call back
    /// into the lookups here.
    /// </summary>
    public string GetTypeOfItem(string operandExpression, ILadderPath path, IIdentificationModel identModel, ILocus locus)
    {
      return TypeDetermination.GetTypeOfItem(this, operandExpression, path, identModel, locus);
    }

    /// <summary>
    /// Pin insertion is allowed only for operators, either at an existing input index or at -1,
    /// meaning the top. The EN pin at index 0 and, for MUX, the selector pin cannot be inserted
    /// before.
    /// </summary>
    public bool CanAddPinForBlock(Block targetBlock, int indexOfPin)
    {
      if (targetBlock == null)
        return false;

      bool indexAdd = indexOfPin >= 0 && indexOfPin <= targetBlock.Inputs.Length - 1;
      bool topAdd = indexOfPin == -1;
      IOperatorInformation opinfo = GetOperatorInformation(targetBlock.BlockType);
      if (opinfo != null && (indexAdd || topAdd))
      {
        if (indexAdd && IsOperationForbiddenByContraints(opinfo, targetBlock, indexOfPin))
          return false;
        // Counts the real inputs (minus EN) against the maximum. A SUB with two inputs gives 2 <
        // 2, so no pin is added, while ADD's maximum of int.MaxValue always allows one more.
        return (targetBlock.En
          ? targetBlock.Inputs.Length - 1
          : targetBlock.Inputs.Length) < opinfo.MaxInputPinCount;
      }
      return false;
    }

    /// <summary>
    /// Checks a removal of several pins at once. Null or empty index arrays are refused. Blocks
    /// that are not operators follow the EN/ENO rule, while operators must keep at least their
    /// minimum input count.
    /// </summary>
    public bool CanRemovePinsForBlock(Block targetBlock, int[] indicesOfPins)
    {
      if (targetBlock == null || indicesOfPins == null)
        return false;

      if (indicesOfPins.Length < 1)
        return false;

      IOperatorInformation opinfo = GetOperatorInformation(targetBlock.BlockType);
      if (opinfo == null)
        return IsOperationForbiddenByContraints(targetBlock, indicesOfPins);

      // Counts every listed index, so a repeated index is counted twice.
      int sel = 0;
      foreach (int index in indicesOfPins)
      {
        if (index < 0)
          return false;
        if (index > targetBlock.Inputs.Length)
          return false;
        sel += 1;
        //check delete restrictions
        if (IsOperationForbiddenByContraints(opinfo, targetBlock, index))
          return false;
      }
      // Example: ADD without EN has 3 inputs; removing one leaves 2 >= 2 and is allowed, while
      // removing two leaves 1 and is refused.
      return ((targetBlock.En
            ? targetBlock.Inputs.Length - 1
            : targetBlock.Inputs.Length)
           - sel) >= opinfo.MinInputPinCount;
    }

    /// <summary>
    /// Serves as the result for blocks that are not operators. It returns false as soon as any
    /// index is the EN pin at 0 or the ENO position at Inputs.Length, otherwise true.
    /// </summary>
    private static bool IsOperationForbiddenByContraints(Block targetBlock, int[] indicesOfPins)
    {
      foreach (int index in indicesOfPins)
        if (targetBlock.En && index == 0
         || targetBlock.Eno && index == targetBlock.Inputs.Length) //cannot remove always eno
          return false;
      return true;
    }

    /// <summary>
    /// True when the index is the EN pin or, for MUX, the selector pin, which follows EN if EN is
    /// present.
    /// </summary>
    private bool IsOperationForbiddenByContraints(IOperatorInformation operatorinfo, Block targetBlock, int index)
    {
      if (targetBlock.En && index == 0) //cannot remove always en
        return true;
      if (operatorinfo.Operator == Operator.Mux && (targetBlock.En && index == 1
                                                 || !targetBlock.En && index == 0))
        return true; //remove non-select element
      return false;
    }

    /// <summary>
    /// Proposes a name for an item. Only a pair of non-null paths, treated as a link through a
    /// variable, can produce anything but defaultName. Null paths, model or locus throw.
    /// </summary>
    public string GetAutoname(string defaultName, ILadderPath[] itemPaths, IIdentificationModel identModel, ILocus locus)
    {
      if (itemPaths == null)
        throw new ArgumentNullException("itemPaths");
      if (identModel == null)
        throw new ArgumentNullException("identModel");
      if (locus == null)
        throw new ArgumentNullException("locus");
      if (IsLinkViaVarAutoname(itemPaths))
        return GetAutonameForLinkViaVariable(defaultName, itemPaths[0], itemPaths[1], identModel);
      return defaultName;
    }

    private bool IsLinkViaVarAutoname(ILadderPath[] itemPaths)
    {
      if (itemPaths.Length != 2)
        return false;
      if (itemPaths[0] == null || itemPaths[1] == null)
        return false;
      return true;
    }

    /// <summary>
    /// Prefers whichever side has a usable expression. When both have one, the first wins only if
    /// it is an output variable. Example: first is an input "a", second an output "b" gives "b".
    /// Both empty or invalid gives defaultName.
    /// </summary>
    private string GetAutonameForLinkViaVariable(string defaultName, ILadderPath firstPath, ILadderPath secondPath, IIdentificationModel identModel)
    {
      bool firstIsEmptyOrInvalid;
      bool firstIsOutvar;
      string firstValue = DetermineValue(identModel, firstPath, out firstIsEmptyOrInvalid, out firstIsOutvar);
      bool secondIsEmptyOrInvalid;
      bool secondIsOutvar;
      string secondValue = DetermineValue(identModel, secondPath, out secondIsEmptyOrInvalid, out secondIsOutvar);

      if (firstIsEmptyOrInvalid && secondIsEmptyOrInvalid)
        return defaultName;
      if (firstIsEmptyOrInvalid)
        return secondValue;
      if (secondIsEmptyOrInvalid)
        return firstValue;
      if (firstIsOutvar)
        return firstValue;
      return secondValue;
    }

    /// <summary>
    /// For an input or output variable the operand is its first child. An empty expression or "???"
    /// is flagged as invalid but still returned. Any other object gives an empty string flagged
    /// invalid.
    /// </summary>
    private string DetermineValue(IIdentificationModel model, ILadderPath path, out bool isEmptyOrInvalid, out bool isOutvar)
    {
      object selObject = model.GetObject(path);
      isOutvar = selObject is OutVariable;
      if (selObject is InVariable || isOutvar)
      {
        ILadderPath newPath = path.Descend(0);
        selObject = model.GetObject(newPath);
        Operand opd = selObject as Operand;
        if (opd != null)
        {
          isEmptyOrInvalid = opd.Expression == string.Empty || opd.Expression == "???";
          return opd.Expression;
        }
      }
      isEmptyOrInvalid = true;
      return string.Empty;
    }

    /// <summary>
    /// Any exception while building the tooltip yields an empty string, so a failed lookup never
    /// reaches the caller.
    /// </summary>
    public string BuildSymbolInfoTooltip(string symbol, ILocus locus)
    {
      try
      {
        return ToolTipBuilder.BuildSymbolInfoTooltip(symbol, locus.ProjectHandle(), locus.ObjectGuid());
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Like the symbol tooltip, any failure is turned into an empty string.
    /// </summary>
    public string BuildToolTipForParameter(ILadderPath path, IIdentificationModel identModel, ILocus locus)
    {
      try
      {
        return ToolTipBuilder.BuildToolTipForParameter(path, identModel, locus);
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }
    #endregion
  }
}

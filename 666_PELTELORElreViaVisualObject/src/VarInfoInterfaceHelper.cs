using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using VisualizationProfileVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.VisualizationProfileVersions;

namespace PELTELOR.ElreVia.VisualObject
{
    public partial class VarInfoInterfaceHelper : IParsingMessagesProvider
    {
        /// <summary>
        /// Static, so the value set by whichever instance ran Initialize most recently is what the
        /// static scanner creation in ParseInterface reads for every instance.
        /// </summary>
        private static bool _bAddComments;
        /// <summary>
        /// When true, ParseObject stops after the textual interface and frame interface entries are
        /// not collected.
        /// </summary>
        private bool _xOnlyTextualInterface;

        /// <summary>
        /// Selects which variable kinds are accepted (constants only for UIElements and ForDialog)
        /// and whether VarInfos are built in dialog mode.
        /// </summary>
        private GetVariablesRequest _variablesRequest = GetVariablesRequest.AsDeclaredInVisuFb;
        private readonly List<VarInfo> _lstVarInfos = new List<VarInfo>();
        private readonly List<VisualInterfaceErrorMessage> _lstErrorMsgs = new List<VisualInterfaceErrorMessage>();

        /// <summary>
        /// The shorter constructors default both the comment flag and the text-only flag to false.
        /// </summary>
        internal VarInfoInterfaceHelper(GetVariablesRequest variablesRequest)
        {
            Initialize(variablesRequest, false, false);
        }

        internal VarInfoInterfaceHelper(GetVariablesRequest variablesRequest, bool AddComments)
        {
            Initialize(variablesRequest, AddComments, false);
        }

        internal VarInfoInterfaceHelper(GetVariablesRequest variablesRequest, bool AddComments, bool xOnlyTextualInterface)
        {
            Initialize(variablesRequest, AddComments, xOnlyTextualInterface);
        }

        private void Initialize(GetVariablesRequest variablesRequest, bool AddComments, bool xOnlyTextualInterface)
        {
            _variablesRequest = variablesRequest;
            _bAddComments = AddComments;
            _xOnlyTextualInterface = xOnlyTextualInterface;
        }

        /// <summary>
        /// A null object is ignored and leaves earlier results untouched.
        /// </summary>
        internal void ParseObject(IVisualObject vo, bool bAllowMultipleUnderlines)
        {
            if (vo == null)
                return;

            // Must run first: ParseInterface clears both result lists, so frame variables and
            // checker messages are appended only after it.
            ParseInterface(vo.MetaObject.Name, vo.Interface.Text, bAllowMultipleUnderlines);
            if (!_xOnlyTextualInterface)
            {
                IVisualObject9 viso9 = vo as IVisualObject9;
                if (viso9 != null)
                    _lstVarInfos.AddRange(GetFrameInterfaceVariables(viso9, vo.MetaObject.Name, bAllowMultipleUnderlines));
            }
        }

        /// <summary>
        /// A null interface text throws, while an empty object name is replaced by "Dummy" so the
        /// generated FUNCTION_BLOCK header always has a name.
        /// </summary>
        private void ParseInterface(string stObjName, string stItf, bool bAllowMultipleUnderlines)
        {
            if (stItf == null)
                throw new System.ArgumentNullException("stItf");

            if (string.IsNullOrEmpty(stObjName))
                stObjName = "Dummy";

            _lstVarInfos.Clear();
            _lstErrorMsgs.Clear();

            // The parse result may be null; then the lists stay empty and no messages are
            // reported.
            ISignature typedef = ParseWithLinePositions(stObjName, stItf, bAllowMultipleUnderlines);

            if (typedef != null)
            {
                CheckAndAddVariables(typedef);
                ParseMessages(typedef);
            }
        }

        private void CheckAndAddVariables(ISignature sign)
        {
            Debug.Assert(sign != null);

            // Each variable is either rejected with a warning and skipped, or added; a line number
            // of 0 is used when the variable has no source position.
            foreach (var @var in sign.All)
            {
                int iVarLineNo = GetVarLineNumber(@var);

                if (!IsAllowedVariable(@var))
                {
                    AddWarningWithPosition(iVarLineNo, "OnlyInputInoutVarSupported_Warning");
                    continue;
                }

                // In-out and constant variables carrying an address or initial value are still
                // added with a warning, because CreateVarInfo copies address and initial value
                // only for inputs and outputs, so those values are dropped.
                if (!IsAddressAndInitAllowed(@var))
                {
                    if (@var.Address != null)
                        AddWarningWithPosition(iVarLineNo, "DirectVarNotSupported_Warning");
                    if (@var.Initial != null)
                        AddWarningWithPosition(iVarLineNo, "InitializationNotSupported_Warning");
                }

                _lstVarInfos.Add(CreateVarInfo(@var, _variablesRequest == GetVariablesRequest.ForDialog));
            }
        }

        private void ParseMessages(ISignature sign)
        {
            Debug.Assert(sign != null);

            // The signature is cast directly to ISignature2 to reach its message list.
            foreach (var msg in ((ISignature2)sign).Messages)
            {
                if (msg is IMessage4)
                {
                    var msg4 = msg as IMessage4;
                    // A message keeps its numeric id and prefix only when it is an IMessage4 with
                    // a number and a non-empty prefix; otherwise just text and severity are
                    // stored.
                    if (msg4.Number.HasValue && String.IsNullOrEmpty(msg4.Prefix) == false)
                        AddMessageWithPosition(GetLineNumber(msg), msg.Text, msg.Severity, msg4.Number.Value, msg4.Prefix);
                    else
                        AddMessageWithPosition(GetLineNumber(msg), msg.Text, msg.Severity);
                }
                else
                {
                    AddMessageWithPosition(GetLineNumber(msg), msg.Text, msg.Severity);
                }
            }
        }

        public VarInfo[] Variables
        {
            get
            {
                // Below compiler V3.4 an empty result is reported as null instead of an empty
                // array; the array returned is a new copy of the list.
                if (_lstVarInfos.Count == 0 && !CompilerVersions.GE_V34)
                    return null;
                return _lstVarInfos.ToArray();
            }
        }

        public IVisualInterfaceErrorMessage[] Messages
        {
            get
            {
                IVisualInterfaceErrorMessage[] msgs = _lstErrorMsgs.ToArray();
                return msgs;
            }
        }

        private static ISignature ParseWithLinePositions(string stObjName, string stItf, bool bAllowMultipleUnderlines)
        {
            Debug.Assert(stObjName != null);
            Debug.Assert(stItf != null);

            var lines = stItf.Split('\n');
            var sb = new StringBuilder(stItf.Length + 15 * lines.Length);
            sb.Append("FUNCTION_BLOCK " + stObjName);

            for (int i = 0; i < lines.Length; ++i)
            {
                var pragma = string.Format("{{p {0}}}", i);
                sb.AppendFormat("{0}{1}{2}", pragma, lines[i], System.Environment.NewLine);
            }
            return ParseInterface(bAllowMultipleUnderlines, sb);
        }

        private static ISignature ParseWithoutLinePositions(string stObjName, string stItf, bool bAllowMultipleUnderlines)
        {
            Debug.Assert(stObjName != null);
            Debug.Assert(stItf != null);

            // Used for generated frame interface declarations, whose positions come from the
            // hierarchical entry instead of text lines.
            var sb = new StringBuilder();
            sb.AppendLine("FUNCTION_BLOCK " + stObjName);
            sb.Append(stItf);
            return ParseInterface(bAllowMultipleUnderlines, sb);
        }

        private static ISignature ParseInterface(bool bAllowMultipleUnderlines, StringBuilder sb)
        {
            // Reads the static comment flag, so parsing depends on the last Initialize call of any
            // instance.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(sb.ToString(), _bAddComments, false, true, false);
            scanner.AllowMultipleUnderlines = bAllowMultipleUnderlines;
            IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
            // Only an IParser3 offers ParseInterface; any other parser type throws
            // NotSupportedException.
            if (parser == null)
                throw new System.NotSupportedException("IParser3");
            return parser.ParseInterface();
        }

        private bool IsAllowedVariable(IVariable @var)
        {
            // Constants are accepted only for UI element and dialog requests; inputs, in-outs and
            // outputs are accepted for every request kind.
            if (GetVariablesRequest.UIElements == _variablesRequest || GetVariablesRequest.ForDialog == _variablesRequest)
            {
                if (@var.HasFlag(VarFlag.Constant))
                    return true;
            }
            return @var.HasFlag(VarFlag.Input) || @var.HasFlag(VarFlag.InOut) || @var.HasFlag(VarFlag.Output);
        }

        private static bool IsAddressAndInitAllowed(IVariable @var)
        {
            // In-out variables are excluded, so they may neither carry an address nor an initial
            // value.
            return @var.HasFlag(VarFlag.Input) || @var.HasFlag(VarFlag.Output);
        }

        /// <summary>
        /// The checks run in order, so the first matching kind wins. Example: a VAR_INPUT REFERENCE
        /// TO INT under V3.5.8 fails IsVarInput, counts as in-out, and yields Pointer with the
        /// VAR_IN_OUT_AS_POINTER attribute, VarInput in dialog mode, otherwise VarInOut. Unmatched
        /// variables give Undefined.
        /// </summary>
        private static Operator VarOperatorFromVar(IVariable @var, bool bDialog)
        {
            Debug.Assert(@var != null);
            if (IsVarInput(@var))
                return Operator.VarInput;
            if (IsVarInOut(@var))
                return @var.HasAttribute("VAR_IN_OUT_AS_POINTER")
                    ? Operator.Pointer : (bDialog) ? Operator.VarInput : Operator.VarInOut;
            if (@var.HasFlag(VarFlag.Output))       // var flags output also InternalVar
                return Operator.VAR_EXTERNAL;
            if (@var.HasFlag(VarFlag.Constant))
                return (bDialog) ? Operator.VarInput : Operator.CONSTANT_VARIABLE;
            return Operator.Undefined;
        }

        private static bool IsVarInput(IVariable @var)
        {
            Debug.Assert(@var != null, "var != null");
            Debug.Assert(@var.Type != null, "var.Type != null");
            if (!@var.HasFlag(VarFlag.Input))
                return false;
            // From V3.5.8 on, reference-typed inputs are treated as in-out rather than as plain
            // inputs.
            if (CompilerVersions.GE_V35_8 && @var.Type.Class == TypeClass.Reference)
                return false;

            return true;
        }

        private static bool IsVarInOut(IVariable @var)
        {
            Debug.Assert(@var != null, "var != null");
            Debug.Assert(@var.Type != null, "var.Type != null");
            if (@var.HasFlag(VarFlag.InOut))
                return true;
            if (@var.HasFlag(VarFlag.Input) && CompilerVersions.GE_V35_8 && @var.Type.Class == TypeClass.Reference)
                return true;

            return false;
        }

        /// <summary>
        /// Keeps only the low 31 bits of the position as the line. Example: 0x0000000500000003
        /// gives 3; the upper word and the sign bit are discarded.
        /// </summary>
        private static int GetLineNumber(long lPos)
        {
            return (int)(lPos & int.MaxValue);
        }

        private static int GetVarLineNumber(IVariable var)
        {
            Debug.Assert(var != null);
            if (var.SourcePosition == null)
                return 0;
            return GetLineNumber(var.SourcePosition.Position);
        }

        private static int GetLineNumber(IMessage msg)
        {
            Debug.Assert(msg != null);
            return GetLineNumber(msg.Position);
        }

        private void AddWarningWithPosition(int iLine, string stWarningKey)
        {
            // The warning text is looked up from the resource strings by key, so the key must
            // exist there.
            var msg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stWarningKey);
            // All three Add helpers translate the input line into a compile position the same way,
            // so messages and variables share one position scheme.
            var posInfo = VisualSourcePosition.GetCompilePositionForInputLine(iLine).Position;
            _lstErrorMsgs.Add(new VisualInterfaceErrorMessage(msg, posInfo, Severity.Warning));
        }

        private void AddMessageWithPosition(int iLine, string stMsg, Severity sev)
        {
            var posInfo = VisualSourcePosition.GetCompilePositionForInputLine(iLine).Position;
            _lstErrorMsgs.Add(new VisualInterfaceErrorMessage(stMsg, posInfo, sev));
        }

        private void AddMessageWithPosition(int iLine, string stMsg, Severity sev, uint uiMessageId, string stMessagePrefix)
        {
            var posInfo = VisualSourcePosition.GetCompilePositionForInputLine(iLine).Position;
            _lstErrorMsgs.Add(new VisualInterfaceErrorMessage(stMsg, posInfo, sev, uiMessageId, stMessagePrefix));
        }

        private static VarInfo CreateVarInfo(IVariable var, bool bDialog)
        {
            Debug.Assert(var != null);
            VisualSourcePosition sourcePos = VisualSourcePosition.GetCompilePositionForInputLine(GetVarLineNumber(var));
            return CreateVarInfo(var, sourcePos, bDialog);
        }

        private static VarInfo CreateVarInfo(IVariable var, IHierarchicalPropertiesNodeBase toplevelEntry)
        {
            Debug.Assert(var != null);
            Debug.Assert(toplevelEntry != null);
            // Frame interface variables are positioned at the hierarchical editor entry by its id,
            // column index 7, instead of at a text line.
            VisualSourcePosition sourcePos = new VisualSourcePosition(toplevelEntry.Id);
            sourcePos.HierarchicalPropertyEditorPosition = true;
            sourcePos.HierarchicalPropertyColumnIdx = 7;
            return CreateVarInfo(var, sourcePos, false);
        }

        private static VarInfo CreateVarInfo(IVariable var, VisualSourcePosition sourcePos, bool bDialog)
        {
            VarInfo varInfo = VarInfo.Create();
            varInfo.name = var.OrgName;
            // The Output flag is passed as the local-variable flag for type formatting.
            varInfo.type = TypeAsStringForVisuUsage(var.Type, var.HasFlag(VarFlag.Output));

            // Initial value, address and input assignments are copied only for inputs and outputs;
            // in-out and constant variables never get them.
            if (IsAddressAndInitAllowed(var))
            {
                if (var.Initial != null)
                    varInfo.InitValueExpr = var.Initial;
                if (var.Address != null)
                    varInfo.address = var.Address;

                IVariable3 var3 = var as IVariable3;
                if (var3 != null)
                    varInfo.SetInputAssignments(var3.InputAssignments);
            }
            // Every attribute, including DefinedInHierarchicalInterface on frame entries, is
            // copied with its value.
            foreach (string key in var.Attributes)
                varInfo.AddAttribute(key, var.GetAttributeValue(key));

            varInfo.vartype = VarOperatorFromVar(var, bDialog);
            varInfo.sourceposition = sourcePos;
            varInfo.Comment = var.Comment;
            return varInfo;
        }

        private static string TypeAsStringForVisuUsage(IType type, bool isLocalVar)
        {
            Debug.Assert(type != null, "type != null");

            // as of version 3.5.6.40
            var referenceType = type as IReferenceType;
            if (referenceType != null && CompilerVersions.GE_V35_6_40)
            {
                // as of version 3.5.12, local variables are written as-is (e.g. 'POINTER TO INT')
                if (VisualizationProfileVersions.GE_V35_12 && isLocalVar)
                    return type.ToString();

                return referenceType.Base.ToString();
            }

            return type.ToString();
        }

        public IEnumerable<string> TextualMessageStatements
        {
            get
            {
                // Below V3.4 with no variables, a null element is yielded first and the message
                // statements still follow after it.
                if (_lstVarInfos.Count == 0 && !CompilerVersions.GE_V34)
                {
                    yield return null;
                }

                foreach (VisualInterfaceErrorMessage msg in _lstErrorMsgs)
                {
                    string text = msg.Message.Replace('\'', '"');      // string must not contain "'"
                    string sColor = "info";

                    // Fatal and Error map to "error", Warning to "warning", Text to "text"; any
                    // other severity stays "info".
                    switch (msg.Severity)
                    {
                        case Severity.Fatal:
                        case Severity.Error:
                            sColor = "error";
                            break;
                        case Severity.Warning:
                            sColor = "warning";
                            break;
                        case Severity.Text:
                            sColor = "text";
                            break;
                        default:
                            break;
                    }
                    yield return string.Format("{{p {0}}}{{{1} '{2}' show_compile}}", msg.SourcePosition, sColor, text);
                }
            }
        }

        /// <summary>
        /// Lazily converts every collected message, whatever its severity; ErrorStatements below
        /// keeps only Error and Fatal.
        /// </summary>
        public IEnumerable<IStatement> MessageStatements(LanguageModelHelper lmHelp)
        {
            foreach (VisualInterfaceErrorMessage msg in _lstErrorMsgs)
            {
                yield return InterfaceErrorToMessage(msg, lmHelp);
            }
        }

        public IEnumerable<IStatement> ErrorStatements(LanguageModelHelper lmHelp)
        {
            foreach (VisualInterfaceErrorMessage err in _lstErrorMsgs.Where(m => m.Severity == Severity.Error || m.Severity == Severity.Fatal))
            {
                yield return InterfaceErrorToMessage(err, lmHelp);
            }
        }

        private IStatement InterfaceErrorToMessage(VisualInterfaceErrorMessage msg, LanguageModelHelper lmHelp)
        {
            // The message id and prefix are passed on only when the message carries an id and the
            // compiler is V3.5.6 or newer; otherwise a plain message statement is built.
            if (msg.UseMessageId && CompilerVersions.GE_V35_6)
                return lmHelp.CreateMessageStatement(msg.Message.Replace('\'', '"'), msg.Severity, msg.SourcePosition, true, msg.MessageId, msg.MessagePrefix);

            return lmHelp.CreateMessageStatement(msg.Message.Replace('\'', '"'), msg.Severity, msg.SourcePosition, true);
        }

        internal IEnumerable<VarInfo> GetFrameInterfaceVariables(IVisualObject9 vo, string stObjName, bool bAllowMultipleUnderlines)
        {
            List<VarInfo> lstVarInfos = new List<VarInfo>();
            // Without an object or frame configuration an empty list is returned and no checker
            // messages are added.
            if (vo == null || vo.FrameInterfaceConfiguration == null)
                return lstVarInfos;

            if (string.IsNullOrEmpty(stObjName))
                stObjName = "Dummy";

            // Property nodes produce a variable directly, root nodes are descended into; entries
            // of any other node type are ignored. Each conversion also appends checker messages to
            // the shared message list.
            foreach (IHierarchicalPropertiesNodeBase entry in vo.FrameInterfaceConfiguration.StandardEntries)
            {
                if (entry is IHierarchicalPropertyNode)
                {
                    VarInfo varInfo = CreateVarInfo(vo, stObjName, entry, bAllowMultipleUnderlines);
                    if (varInfo != null)
                        lstVarInfos.Add(varInfo);
                }
                else if (entry is IHierarchicalRootNode)
                {
                    lstVarInfos.AddRange(GetFrameInterfaceVariablesRec(vo, entry, stObjName, bAllowMultipleUnderlines));
                }
            }
            return lstVarInfos;
        }

        private IEnumerable<VarInfo> GetFrameInterfaceVariablesRec(IVisualObject9 vo, IHierarchicalPropertiesNodeBase entry, string stObjName, bool bAllowMultipleUnderlines)
        {
            List<VarInfo> lstVarInfos = new List<VarInfo>();
            if (entry == null)
                return lstVarInfos;

            // Depth-first, so variables keep the order in which their nodes appear in the tree.
            foreach (IHierarchicalPropertiesNodeBase childEntry in entry.Children)
            {
                if (childEntry is IHierarchicalPropertyNode)
                {
                    VarInfo varInfo = CreateVarInfo(vo, stObjName, childEntry, bAllowMultipleUnderlines);
                    if (varInfo != null)
                        lstVarInfos.Add(varInfo);
                }
                else if (childEntry is IHierarchicalRootNode)
                {
                    lstVarInfos.AddRange(GetFrameInterfaceVariablesRec(vo, childEntry, stObjName, bAllowMultipleUnderlines));
                }
            }
            return lstVarInfos;
        }

        private VarInfo CreateVarInfo(IVisualObject9 vo, string stObjName, IHierarchicalPropertiesNodeBase toplevelEntry, bool bAllowMultipleUnderlines)
        {
            IHierarchicalPropertiesDataEntry dataEntry = toplevelEntry.DataEntry;
            StringBuilder varDeclBuilder = new StringBuilder();
            VarInfo varInfo = null;
            bool bSkip = false;
            // Only input and in-out mappings produce a declaration; for any other mapping no
            // VarInfo is built, but the checks below still run.
            if (dataEntry.MappingType == MappingType.VAR_INPUT)
                varDeclBuilder.AppendLine("VAR_INPUT");
            else if (dataEntry.MappingType == MappingType.VAR_IN_OUT)
                varDeclBuilder.AppendLine("VAR_IN_OUT");
            else
                bSkip = true;           // external variables and parameters are not handled in VarInfo

            if (!bSkip)
            {
                varDeclBuilder.AppendLine("{attribute 'DefinedInHierarchicalInterface'}");

                string stVariableName = dataEntry.Variable;
                var sType = dataEntry.CanonicalVariableType;
                // Text editor entries (formatted strings) are always declared with this structure type, whatever
                // canonical type they list.
                if (dataEntry.GenericValue.EditorType == EditorType.Text)
                    sType = "VisuElems.VisuStructTextAndId";
                // Example: a Boolean entry bOn of type BOOL set to true yields "VAR_INPUT", the
                // attribute line, "bOn : BOOL:= TRUE;", "END_VAR".
                varDeclBuilder.Append(stVariableName + " : " + sType);
                AppendInitialization(dataEntry, toplevelEntry.Id, varDeclBuilder);
                varDeclBuilder.AppendLine("END_VAR");

                ISignature typedef = ParseWithoutLinePositions(stObjName, varDeclBuilder.ToString(), bAllowMultipleUnderlines);
                // A VarInfo is built only when the generated declaration parses to exactly one
                // variable; otherwise null is returned.
                if (typedef.All.Length == 1)
                {
                    Debug.Assert(IsAllowedVariable(typedef.All[0]));
                    varInfo = CreateVarInfo(typedef.All[0], toplevelEntry);
                }
            }

            // The checks run for every property node, including skipped mappings and failed
            // parses, and their messages join those of the textual interface.
            HierarchicalPropertiesConfigurationChecker checker = new HierarchicalPropertiesConfigurationChecker();
            checker.Initialize(vo.FrameInterfaceConfiguration, toplevelEntry, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);
            IEnumerable<IVisualInterfaceErrorMessage> lstFrameIfacMessages = checker.DoChecks(CheckTypes.Names | CheckTypes.Syntax | CheckTypes.Duplicates |
                    CheckTypes.EditorTypes | CheckTypes.Configuration | CheckTypes.Sibblings);
            // Each checker message is cast to the concrete message type, as the shared list holds
            // only VisualInterfaceErrorMessage items.
            _lstErrorMsgs.AddRange(lstFrameIfacMessages.Cast<VisualInterfaceErrorMessage>());
            
            return varInfo;
        }

        private static void AppendInitialization(IHierarchicalPropertiesDataEntry dataEntry, long topLevelEntryId, StringBuilder varDeclBuilder)
        {
            if (dataEntry.GenericValue.Value != null)
                AppendInitializationValue(dataEntry, topLevelEntryId, varDeclBuilder);
            // The semicolon is appended even without an initial value, so every declaration line
            // is terminated.
            varDeclBuilder.AppendLine(";");
        }

        private static void AppendInitializationValue(IHierarchicalPropertiesDataEntry dataEntry, long topLevelEntryId, StringBuilder varDeclBuilder)
        {
            if (dataEntry.GenericValue.ValueIsString)
            {
                if (!String.IsNullOrWhiteSpace(dataEntry.GenericValue.Value as string))
                {
                    VisualSourcePosition sourcePos = new VisualSourcePosition(topLevelEntryId);
                    sourcePos.HierarchicalPropertyEditorPosition = true;
                    sourcePos.HierarchicalPropertyColumnIdx = 1;
                    if (dataEntry.GenericValue.EditorType != EditorType.Text)
                        varDeclBuilder.Append(string.Format(":= {0}{1}", sourcePos.PositionPragma, dataEntry.GenericValue.Value));
                }
                return;
            }

            if (dataEntry.GenericValue.EditorType == EditorType.Boolean)
            {
                varDeclBuilder.Append(":= " + ((bool)dataEntry.GenericValue.Value ? "TRUE" : "FALSE"));
                return;
            }
            if (dataEntry.GenericValue.EditorType == EditorType.Color)
            {
                Color color = GetColorFromDataEntry(dataEntry.GenericValue);
                // The ARGB value is written as an unsigned number. Example: opaque red,
                // 0xFFFF0000, is written as 4294901760.
                varDeclBuilder.Append(string.Format(":= {0}", (uint)color.ToArgb()));
                return;
            }
            if (dataEntry.GenericValue.EditorType == EditorType.Font)
            {
                IFontDescription defaultFont = (IFontDescription)dataEntry.GenericValue.Value;
                // Font values become a structure initializer; CharSet is always 0 and the color
                // uses the same unsigned ARGB form as color entries.
                Color color;

                // Named style colors must be resolved to their actual value
                INamedStyleColor namedStyle = defaultFont.Color as INamedStyleColor;
                // A named style color contributes its resolved original color rather than the
                // style reference itself.
                if (namedStyle != null)
                    color = namedStyle.OriginalColor;
                else
                    color = (Color)defaultFont.Color;

                uint fontStyleFlags = GetFontStyleFlags(defaultFont);
                varDeclBuilder.Append(" := (Name:='" + defaultFont.Name + "'," +
                    string.Format("Height:={0},", defaultFont.Size) +
                    string.Format("Flags:={0},", fontStyleFlags) +
                    string.Format("CharSet:={0},", 0) +
                    string.Format("Color:={0})", (uint)color.ToArgb()));
            }
        }

        private static uint GetFontStyleFlags(PELTELOR.ElreVia.VisualElem.IFontDescription fontDesc)
        {
            // flags as used in libVisuElems/FONTDESC
            uint res = 0;
            // Bold adds 2 and italic adds 1, so bold italic gives 3; underline and strikeout are
            // not encoded.
            if (fontDesc.Style.HasFlag(System.Drawing.FontStyle.Bold))
                res |= 2;
            if (fontDesc.Style.HasFlag(System.Drawing.FontStyle.Italic))
                res |= 1;
            return res;
        }
    }
}

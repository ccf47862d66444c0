/*
 * Builds a new box element from string arguments and inserts it into the selected network, then
 * moves focus to it. Box type, operand, pin count and position are read from the arguments. Pins
 * come from one of three places: a generic placeholder layout, the signature found for the box
 * name, or a built-in operator or the focused sibling box. EN/ENO pins are then added depending on
 * the insertion context and display mode, and the finished box is handed to the InsertBox overload
 * that takes the current selection. The method returns that overload's result, or -1 when there is
 * no implementation object or no selected network.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
//Fuer den CodeGenerator
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public partial class NWLEditor
    {
        /// <summary>
        /// Arguments are positional: 0 is the box type, 1 the operand, 2 the pin count, 3 the
        /// position. Selection data follows from index 4, or 5 for an execute box. Convert.ToInt32
        /// throws on non-numeric pin text. A pin count of -2 marks the five-argument form, and
        /// other negative counts select a default pin count further down.
        /// </summary>
        internal long InsertBox(string[] arguments)
        {
            INWLImplementationObject imp = GetImplementationObject(false);
            string boxType = arguments[0].Trim();
            // The execute-box check compares the untrimmed first argument, ignoring case.
            bool executeBox = arguments[0].Equals(Common.EXECUTEBOX_TYPE, StringComparison.InvariantCultureIgnoreCase);
            Operator eType = Common.GetOperator(boxType);
            // Operator names are upper-cased so the later literal checks such as "MOVE" or "EQ"
            // match whatever casing came in. Other type names keep their casing for the signature
            // lookup.
            if (eType != Operator.None) boxType = boxType.ToUpperInvariant();
            string operand = arguments[1];
            int noPins = Convert.ToInt32(arguments[2]);
            Pos pos = Pos.None;
            // When argument 3 is the literal "eneno", the position is not parsed from it but from
            // the last comma-separated part of argument 6 for an execute box, or argument 5
            // otherwise.
            bool KomplettGeoeffnet = arguments[3] == "eneno";
            if (!KomplettGeoeffnet)
                pos = Common.ToPosition(arguments[3]);
            else
            {
                // Any failure here, such as a missing argument or unparsable text, is swallowed
                // and pos stays Pos.None.
                try
                {
                    var posIndexInAgument = executeBox ? 6 : 5;
                    // Example: for "x,y,z" LastIndexOf returns the index of the second comma and
                    // Substring(+1) yields "z". Without a comma, LastIndexOf is -1, so the whole
                    // string is used.
                    string descriptionofpos = arguments[posIndexInAgument].Substring(arguments[posIndexInAgument].LastIndexOf(",") + 1);
                    pos = Common.ToPosition(descriptionofpos);
                }
                catch
                {
                }
            }
            // Type and operand both set to "???" request a generic placeholder box with no
            // concrete type.
            bool isCategoryItemSelected = boxType == "???" && operand == "???";
            bool hasfiveArguments = noPins == -2;
            bool insertToolBoxItemToFocusedFB = false;
            bool insertJumpInputEn = false;
            bool insertJumpOutputEn = false;
            bool isFB = false;
            // Set for a type that has neither a signature nor an operator nor an ST snippet. Its
            // pins are then copied from the focused sibling box.
            bool siblingInstructionIsMonitoringDebugger = false;
            // Set when the type resolves to a built-in operator. Its output types then come from
            // Common.GetBoxTypes, and its EN/ENO pins are added through the operator branch
            // further down.
            bool insertInMonitoringEditor = false;
            if (imp != null)
            {
                // The start index of the selection data depends on the execute-box layout: 5 for
                // an execute box, 4 otherwise.
                NWLCurrentSelection curSel = new NWLCurrentSelection(arguments, executeBox ? 5 : 4, imp, true);

                // With no selected network, nothing is built and the method falls through to -1.
                if (curSel.IndexCurrentNetwork != -1)
                {
                    // Null unless the focused work object is itself a box. In that case there is
                    // no pin copying from a sibling and no insertion into a focused FB.
                    IBoxTreeBox gbiSiblingBox = curSel.WorkObject as IBoxTreeBox;
                    IBoxTreeBox2 boxTree_insertObject = APEnvironment.CreateBoxTreeBox();
                    boxTree_insertObject.BoxType = boxType;
                    if (!string.IsNullOrEmpty(operand))
                        boxTree_insertObject.Instance.OperandExpr = operand;
                    // For this focused-element type code the insert position is forced to the
                    // right, whatever argument 3 said.
                    if (curSel.TypeOfFocusedElement == 0xB00000000000L)
                        pos = Pos.Right;

                    // Both indices stay -1 when no SAFEBOOL pin is found. siBOOLInputIndex is
                    // passed on to the InsertBox overload.
                    ISignature2 signature = null;
                    int siBOOLInputIndex = -1;
                    int outParamTreeENOOutputIndex = -1;

                    if (isCategoryItemSelected)
                    {
                        boxTree_insertObject.CallType = Operator.cFBcall;
                        // Example: a pin count of -2 or -1 gives two inputs, and 3 gives three.
                        // The placeholder always ends with one null output item and one unnamed
                        // BOOL output parameter.
                        int cntInput = noPins;
                        if (cntInput < 0)
                            cntInput = 2;

                        for (int i = 0; i < cntInput; i++)
                        {
                            IBoxTreeOperand input = GetBoxTreeOperand();
                            if(Options.Singleton.EmptyFBPins)
                                input.Operand.OperandExpr = string.Empty; //isCategoryItemSelected. No "generic" instances after dropping an instruction from the Toolbox

                            boxTree_insertObject.AppendInputItem(input);
                        }
                        boxTree_insertObject.Outputs.AppendOutputItem(null);
                        boxTree_insertObject.OutputParams.AppendParam("","BOOL");
                        // In the safety editor the placeholder carries no instance operand.
                        if (Ad.IsSafetyEditor)
                            boxTree_insertObject.Instance.OperandExpr = null;
                    }
                    else
                    {
                        Operator opCallType;
                        Instance callType;
                        // The lookup returns the call kind in opCallType and the instance
                        // requirement in callType. These decide below which instance operand and
                        // output items the box gets.
                        signature = Common.FindSignatureByBoxName(ProjectHandle, ObjectGuid, boxType, out opCallType, out _, out callType, true, true);
                        // Because of short-circuit evaluation, CallType is only assigned from the
                        // operator table when no signature was found.
                        if (signature == null && (boxTree_insertObject.CallType = Common.GetOperator(boxType)) == Operator.None)
                        {
                            if (IsExcludedFromBuild)
                            signature = Common.FindSignatureByBoxName(ProjectHandle, ObjectGuid, boxType, out opCallType, out _, out callType, true, true);
                        }

                        if (signature != null)
                        {

                            // The same variable list is walked twice: once for input pins, then
                            // again for output pins.
                            IVariable2[] allInputs = Common.GetAllVariablesFromLanguageModel(signature, true);
                            // Pins are built unless the signature is a global usage that needs no
                            // instance. The five-argument form always builds them.
                            if ( opCallType != Operator.GlobalUsage || callType != Instance.NotRequired || hasfiveArguments)
                            {

                                int nInput = 0;
                                foreach (IVariable2 input in allInputs)
                                {
                                    if (Common.IsHidden(input))
                                        continue;

                                    if (input.HasFlag(VarFlag.Input | VarFlag.InOut))
                                    {
                                        // Each parameter normally yields one pin. For an
                                        // extensible input of a function or method, the count
                                        // comes from ST_MINIMAL_NUMBER when it is present and
                                        // numeric, otherwise from ST_DEFAULT_NUMBER. Example: a
                                        // minimal attribute of "3" gives three pins with the same
                                        // name. A failed TryParse leaves number at 0, and then
                                        // that parameter gets no pins.
                                        int number = 1;
                                        bool numberSet = false;
                                        if (_adapter.IsIBoxTreeBox8(boxTree_insertObject) && (signature.POUType == Operator.cFUNCTION || signature.POUType == Operator.cMETHOD) && input.HasFlag(VarFlag.Extensible))
                                        {
                                            _adapter.SetContainsExtensibleInputs(boxTree_insertObject, true);
                                            numberSet = true;
                                            if (!(input.HasAttribute(Common.ST_MINIMAL_NUMBER) && int.TryParse(input.GetAttributeValue(Common.ST_MINIMAL_NUMBER), out number)) && input.HasAttribute(Common.ST_DEFAULT_NUMBER))
                                                int.TryParse(input.GetAttributeValue(Common.ST_DEFAULT_NUMBER), out number);
                                        }

                                        for (int j = 0; j < number; j++)
                                        {
                                            string typeName = input.Type.ToString();
                                            // In-out parameters are marked by appending to the
                                            // type name, so a BOOL in-out is registered as
                                            // "BOOL[REF]".
                                            if (input.GetFlag(VarFlag.InOut))
                                                typeName += "[REF]";
                                            boxTree_insertObject.InputParams.AppendParam(input.OrgName, typeName);
                                            IBoxTreeOperand operandTree = GetBoxTreeOperand();
                                            if (Options.Singleton.EmptyFBPins )
                                                operandTree.Operand.OperandExpr = string.Empty; //No "generic" instances after dropping an instruction from the Toolbox
                                            // A Boolean input operand is flagged according to
                                            // whether the view is in Enabled display mode.
                                            if (operandTree.Operand is IOperand2 && input.Type.Class == TypeClass.Boolean)
                                                ((IOperand2)operandTree.Operand).Boolean = View == NWLDisplayMode.Enabled;
                                            // The operand is marked as an empty pin only when the
                                            // configured empty-operand text is the empty string.
                                            Adapter.SetOperandEmptyPin(operandTree.Operand, NWLOptions.EmptyOperand == string.Empty);
                                            boxTree_insertObject.AppendInputItem(operandTree);
                                            //Set Input-Flags for Extensible
                                            if (numberSet && boxTree_insertObject is IBoxTreeBox6 boxTree && boxTree.InputFlags != null)
                                            {
                                                var savedFlags = boxTree.InputFlags[nInput];
                                                _adapter.SetFlagExtensible(savedFlags, true);
                                                boxTree.SetInputFlag(nInput, savedFlags);
                                            }
                                            nInput++;
                                        }

                                        // The first SAFEBOOL parameter is recorded as the index of
                                        // the last name appended, which is the last pin created
                                        // for that parameter.
                                        if (siBOOLInputIndex == -1 && input.Type.ToString() == SafetyTypes.stSAFEBOOL)
                                            siBOOLInputIndex = boxTree_insertObject.InputParams.Names.Length - 1;
                                    }
                                }
                            }

                            // FB calls keep their instance operand. A method gets a single-space
                            // instance when the instance may be empty. Functions, declared
                            // functions and the default case clear the instance. Methods, global
                            // usages and functions start with one null output item.
                            boxTree_insertObject.CallType = opCallType;
                            switch (opCallType)
                            {
                                case Operator.cFBcall:
                                    break;
                                case Operator.cMETHOD:
                                    if (callType == Instance.CanBeEmpty)
                                        boxTree_insertObject.Instance.OperandExpr = " ";
                                    boxTree_insertObject.Outputs.AppendOutputItem(null);
                                    break;
                                case Operator.GlobalUsage:
                                    if (callType == Instance.NotRequired)
                                        boxTree_insertObject.Instance.OperandExpr = null;
                                    boxTree_insertObject.Outputs.AppendOutputItem(null);
                                    break;

                                case Operator.cFCdecl:
                                    boxTree_insertObject.Outputs.AppendOutputItem(null);
                                    boxTree_insertObject.Instance.OperandExpr = null;
                                    break;
                                case Operator.cFUNCTION:
                                    boxTree_insertObject.Outputs.AppendOutputItem(null);
                                    boxTree_insertObject.Instance.OperandExpr = null;
                                    break;

                                default:
                                    boxTree_insertObject.Instance.OperandExpr = null;
                                    break;
                            }


                            bool ackFirstOutputPlace = false;
                            if (opCallType != Operator.GlobalUsage || callType != Instance.NotRequired || hasfiveArguments)
                            {
                                // For call kinds other than FB, the null item added in the switch
                                // already stands for the first visible output, so only later
                                // outputs get operands. Example: a function with a return value
                                // and two outputs gets parameters [ret, a, b] and items [null, op,
                                // op].
                                bool firstrowTriggerErrorLine_fBasInfix = true;
                                foreach (IVariable2 output in allInputs)
                                {
                                    if (Common.IsHidden(output))
                                        continue;

                                    if (output.HasFlag(VarFlag.Output) && !output.HasFlag(VarFlag.InOut))
                                    {

                                        // A function's return value, whose name matches the box
                                        // type, gets a name of three spaces.
                                        if ((output.OrgName.ToUpperInvariant() == boxTree_insertObject.BoxType.ToUpperInvariant()) && opCallType == Operator.cFUNCTION)
                                            boxTree_insertObject.OutputParams.AppendParam("   ", output.Type.ToString());
                                        else
                                        {
                                            
                                            boxTree_insertObject.OutputParams.AppendParam(output.OrgName, output.Type.ToString());
                                        }
                                        if (outParamTreeENOOutputIndex == -1 && output.Type.ToString() == SafetyTypes.stSAFEBOOL)
                                            outParamTreeENOOutputIndex = boxTree_insertObject.OutputParams.Names.Length - 1;

                                        if (opCallType == Operator.cFBcall)
                                        {
                                            // For FB calls the first output carrying a "dataflow"
                                            // attribute gets a null item, and every other output
                                            // gets a fresh operand.
                                            if (output.HasAttribute("dataflow") && !ackFirstOutputPlace)
                                            {
                                                ackFirstOutputPlace = true;
                                                boxTree_insertObject.Outputs.AppendOutputItem(null);
                                            }
                                            else
                                            {
                                                IOperand operand2 = GetOperand();
                                                if (Options.Singleton.EmptyFBPins)
                                                    operand2.OperandExpr = string.Empty; //isCategoryItemSelected. No "generic" instances after dropping an instruction from the Toolbox
                                                Adapter.SetOperandEmptyPin(operand2, NWLOptions.EmptyOperand == string.Empty);
                                                boxTree_insertObject.Outputs.AppendOutputItem(operand2);
                                            }
                                        }
                                        else
                                        {
                                            if (firstrowTriggerErrorLine_fBasInfix == false)
                                            {
                                                IOperand operand2 = GetOperand();
                                                if (Options.Singleton.EmptyFBPins)
                                                    operand2.OperandExpr = string.Empty;
                                                Adapter.SetOperandEmptyPin(operand2, NWLOptions.EmptyOperand == string.Empty);
                                                boxTree_insertObject.Outputs.AppendOutputItem(operand2);
                                            }
                                            else
                                                firstrowTriggerErrorLine_fBasInfix = false;
                                        }
                                    }
                                }
                            }

                            // Without a dataflow output, the first FB output item is replaced by
                            // null. Example: items [op, op] become [null, op].
                            if (opCallType == Operator.cFBcall && boxTree_insertObject.Outputs.List.Count() > 0 && !ackFirstOutputPlace)
                            {
                                boxTree_insertObject.Outputs.RemoveOutputItem(0);
                                boxTree_insertObject.Outputs.InsertOutputItem(0, null);
                            }


                            IVariable[] inputs = signature.AllInputs;
                            IVariable[] outputs = signature.Outputs;
                            // EN/ENO are recognised only from the name of the first declared input
                            // or output, trimmed and compared case-insensitively.
                            if (inputs.Length != 0 && inputs[0].OrgName.ToUpperInvariant().Trim() == "EN")
                                insertJumpInputEn = true;
                            if (outputs.Length != 0 && outputs[0].OrgName.ToUpperInvariant().Trim() == "ENO")
                                insertJumpOutputEn = true;

                            // In the safety editor the leading null output item is moved to the
                            // SAFEBOOL output position. Example: with that output at index 2,
                            // items [null, a, b] become [a, b] and then [a, b, null]. Without a
                            // SAFEBOOL output the index is set to 0 and the items are left alone.
                            if (Ad.IsSafetyEditor)
                            {
                                if (outParamTreeENOOutputIndex == -1)
                                    outParamTreeENOOutputIndex = 0;
                                else
                                {
                                    boxTree_insertObject.Outputs.RemoveOutputItem(0);
                                    boxTree_insertObject.Outputs.InsertOutputItem(outParamTreeENOOutputIndex, null);
                                }
                            }

                        }
                        else
                        {
                            // Without a signature, the type is looked up as a built-in operator.
                            boxTree_insertObject.CallType = Common.GetOperator(boxType);
                            if (boxTree_insertObject.CallType != Operator.None)
                            {
                                insertInMonitoringEditor = true;
                            }
                            else
                            {

                                // A type that is not an operator is copied from its sibling unless
                                // the box provides an ST snippet.
                                if (boxTree_insertObject is IBoxTreeBox8 && ((IBoxTreeBox8)boxTree_insertObject).ProvidesSTSnippet)
                                {
                                    siblingInstructionIsMonitoringDebugger = false;
                                }
                                else
                                    siblingInstructionIsMonitoringDebugger = true;
                            }

                            boxTree_insertObject.Instance.OperandExpr = null;
                            int inputPinCount = noPins;
                            if (siblingInstructionIsMonitoringDebugger)
                            {
                                // The sibling's input count is reused, and its output operand
                                // objects are appended, skipping the first when the sibling has
                                // ENO. Each new output parameter is typed BOOL in the safety
                                // editor and left untyped otherwise.
                                if (gbiSiblingBox != null)
                                {
                                    isFB = Common.GetEnoByPropertyOrParam(gbiSiblingBox);
                                    inputPinCount = gbiSiblingBox.InputItemList.Length;

                                    for (int i = (isFB ? 1 : 0); i < gbiSiblingBox.Outputs.List.Length; i++)
                                    {
                                        IOperand operand2 = gbiSiblingBox.Outputs.List[i];
                                        boxTree_insertObject.Outputs.AppendOutputItem(operand2);
                                        boxTree_insertObject.OutputParams.AppendParam("", Ad.IsSafetyEditor ? SafetyTypes.stBOOL : "");
                                    }
                                }
                            }
                            else
                            {
                                // A negative pin count falls back to the box's MinInputPinCount.
                                if (inputPinCount < 0)
                                    inputPinCount = boxTree_insertObject.MinInputPinCount;
                            }
                            // When EN is reported, one fewer operand input is created here.
                            // Example: a count of 3 with EN appends two inputs.
                            isFB = Common.GetEnByPropertyOrParam(gbiSiblingBox != null ? gbiSiblingBox : boxTree_insertObject);

                            for (int i = isFB ? 1 : 0; i < inputPinCount; i++)
                            {
                                IBoxTreeOperand input = GetBoxTreeOperand();
                                boxTree_insertObject.AppendInputItem(input);
                            }
                        }
                    }

                    if (gbiSiblingBox != null)
                    {
                        if (curSel.TypeOfFocusedElement == 0x200000000000L || curSel.TypeOfFocusedElement == 0x100000000000L || curSel.TypeOfFocusedElement == 0x500000000000L)
                        {
                            //no dragging en or eno
                            insertToolBoxItemToFocusedFB = false;
                        }
                        else
                        {
                            insertToolBoxItemToFocusedFB = true;
                            // Example: a sibling with EN and a signature that already starts with
                            // EN gives false, so no second EN is added.
                            insertJumpInputEn = Common.GetEnByPropertyOrParam(gbiSiblingBox) && !insertJumpInputEn; //Connect just a single EN input, if neccessary.
                            insertJumpOutputEn = insertJumpInputEn && Common.GetEnoByPropertyOrParam(gbiSiblingBox) && !insertJumpOutputEn; //Connect just singleEN0, if necessary.
                        }
                    }



                    // Checked in priority order. When KomplettGeoeffnet is set, both pins are
                    // added. Insertion into a focused FB follows the jump flags. MOVE gets both
                    // pins. Operators in Enabled display mode get both, except comparisons, which
                    // get EN only. Everything else gets neither.
                    bool insertBoxInput=false;
                    bool insertBoxOutput = false;
                    if (KomplettGeoeffnet)
                    {
                        insertBoxInput = insertBoxOutput = true;
                    }
                    else if (insertToolBoxItemToFocusedFB)
                    {
                            insertBoxInput = insertJumpInputEn; 
                            insertBoxOutput = insertJumpInputEn && insertJumpOutputEn;
                    }
                    else if (boxType == "MOVE")
                        insertBoxInput = insertBoxOutput = true;
                    else if (_dmView == NWLDisplayMode.Enabled && insertInMonitoringEditor)
                    {
                        if (boxType == "NE" || boxType == "EQ" || boxType == "GE" || boxType == "GT" || boxType == "LE" || boxType == "LT")
                        {
                            insertBoxInput = true;  //For Compare elements the EN(left)-Inputpin should be placed.
                            insertBoxOutput = false; //For Compare elements no ENO(right)-Outputpin should be placed.
                        }
                        else
                            insertBoxInput = insertBoxOutput = true;
                    }
                    else
                        insertBoxInput = insertBoxOutput = false;


                    // For operators, the outputs are rebuilt here instead of coming from a
                    // signature.
                    if (insertInMonitoringEditor)
                    {

                        // JUMP gets no output parameters, and an output operand only when ENO is
                        // wanted.
                        if (boxTree_insertObject.CallType == Operator.JUMP)
                        {
                            if (insertBoxOutput)
                                boxTree_insertObject.Outputs.AppendOutputItem(GetOperand());
                        }
                        else
                        {
                            string[] outputTypes;
                            // Only the output types are used. The input types are discarded.
                            Common.GetBoxTypes(boxTree_insertObject, Guid.Empty, out _, out outputTypes);
                            // Either an operand item or a leading null item is placed, so the list
                            // of output items is never left empty here.
                            if (insertBoxOutput)
                                boxTree_insertObject.Outputs.AppendOutputItem(GetOperand());
                            else
                                boxTree_insertObject.Outputs.InsertOutputItem(0, null);

                            // The first output type is skipped when the box already reports ENO,
                            // because ENO gets its own parameter below.
                            for (int i = Common.GetEnoByPropertyOrParam(boxTree_insertObject) ? 1 : 0; i < outputTypes.Length; i++)
                                boxTree_insertObject.OutputParams.AppendParam("", outputTypes[i]);
                        }

                        if (insertBoxInput)
                        {
                            // The EN operand is flagged Boolean true and placed at input 0,
                            // shifting all other inputs right.
                            IBoxTreeOperand enInput = GetBoxTreeOperand();
                            if (enInput.Operand is IOperand2)
                                ((IOperand2)enInput.Operand).Boolean = true;
                            boxTree_insertObject.InsertInputItem(0, enInput);
                            boxTree_insertObject.InputParams.InsertParam(0, "EN", "BOOL");
                        }

                        if (insertBoxOutput)
                        {
                            // The ENO null item goes to output 0, pushing the earlier items one
                            // place right.
                            boxTree_insertObject.Outputs.InsertOutputItem(0, null);
                            boxTree_insertObject.OutputParams.InsertParam(0, "ENO", "BOOL");
                        }
                    }
                    else
                    {
                        if (insertBoxInput)
                        {
                            // For non-operator boxes the EN operand is inserted without the
                            // Boolean flag.
                            boxTree_insertObject.InsertInputItem(0, GetBoxTreeOperand());
                            boxTree_insertObject.InputParams.InsertParam(0, "EN", "BOOL");
                        }

                        if (insertBoxOutput)
                        {
                            // An ENO operand item is inserted at position 1 only when output
                            // parameters already exist. The ENO parameter itself always goes
                            // first.
                            if (boxTree_insertObject.OutputParams.Names.Length != 0)
                                boxTree_insertObject.Outputs.InsertOutputItem(1, GetOperand());
                            boxTree_insertObject.OutputParams.InsertParam(0, "ENO", "BOOL");
                        }
                    }


                    // The En and Eno properties mirror the pin decisions on boxes that support
                    // them.
                    if (boxTree_insertObject is IBoxTreeBox5)
                    {
                        (boxTree_insertObject as IBoxTreeBox5).En = insertBoxInput;
                        (boxTree_insertObject as IBoxTreeBox5).Eno = insertBoxOutput;
                    }

                    if (boxTree_insertObject is IBoxTreeBox8 && ((IBoxTreeBox8)boxTree_insertObject).ProvidesSTSnippet)
                    {
                        // The snippet is created and initialized only once, and it takes its id
                        // generator from the owner object.
                        if (((IBoxTreeBox8)boxTree_insertObject).STSnippet == null)
                        {
                            ((IBoxTreeBox8)boxTree_insertObject).STSnippet = APEnvironment.CreateSTSnippet();
                            ((IBoxTreeBox8)boxTree_insertObject).STSnippet.Initialize();
                            _adapter.SetIDGenerator(boxTree_insertObject, imp.OwnerObject.UniqueIdGenerator);
                        }
                        // A snippet box needs at least one output item, so an empty list gets a
                        // null item.
                        if (boxTree_insertObject.Outputs.List.Count() == 0)
                            boxTree_insertObject.Outputs.InsertOutputItem(0, null);
                        // The snippet text comes from argument 4.
                        _adapter.SetSnippetText(boxTree_insertObject, arguments[4]);
                    }

                    // Placement itself is delegated to the overload, along with the SAFEBOOL input
                    // index and the flags gathered above. Its result becomes this method's return
                    // value.
                    long culSelectedElementType = InsertBox(curSel, boxTree_insertObject, pos, siBOOLInputIndex, KomplettGeoeffnet, false, siblingInstructionIsMonitoringDebugger, hasfiveArguments);
                    // In CheckboxModus no element is selected after the insert.
                    if (_dmView != NWLDisplayMode.CheckboxModus)
                    {
                        // Without an auto name, a placeholder with an instance selects its
                        // instance text, a placeholder without one selects the box, and any other
                        // box selects a different element of the new box.
                        if (string.IsNullOrEmpty(LastAutoName))
                        {
                            if (isCategoryItemSelected && ((IBoxTreeBox)boxTree_insertObject).Instance.OperandExpr != null)
                            {
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((IBoxTreeBox)boxTree_insertObject).Instance.Id, 0), 0), 3);
                            }
                            else if (isCategoryItemSelected)
                            {
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(boxTree_insertObject.Id, 0), 0), 3);
                            }
                            else
                            {
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(boxTree_insertObject.Id, 0x600000000000L), 0), 0);
                            }
                        }
                        else
                        {
                            // With an auto name, the instance text is selected. If the focused
                            // cell shows LastAutoName, editing starts on it with prepared text,
                            // the cell is kept in _autoNameTextCell, and a click handler is
                            // attached.
                            if (((IBoxTreeBox)boxTree_insertObject).Instance != null)
                            {
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((IBoxTreeBox)boxTree_insertObject).Instance.Id, 0), 0), 3);


                                if (_gfxEdControl.FocusedCell is NWLTextCell nwlTextCell)
                                {
                                    if (nwlTextCell.Text == LastAutoName)
                                    {
                                        nwlTextCell.AutoTextPrepared = true;
                                        nwlTextCell.BeginEdit();
                                        _autoNameTextCell = nwlTextCell;

                                        if (_gfxEdControl.FocusedCell != null && _gfxEdControl.FocusedCell == nwlTextCell)
                                            _gfxEdControl.Click += OnControlClick;
                                    }
                                }
                            }
                        }
                    }
                    // Returns the element type reported by the overload.
                    return culSelectedElementType;
                }
            }
            return -1;

        }
    }
}

/*
 * Builds the function block that handles input for one visual object, either as a declaration-only
 * block or with full per-element input code. Generate declares interface variables, collects the
 * variables each input action needs, and adds the base Initialize call. It then gives elements
 * array-style instance names for the time code is generated, emits code for each element's input
 * events and complex inputs, and builds the file-transfer parameter method and hotkey code. It
 * restores the names before declaring the remaining variables. The nested per-element generator
 * writes into shared state on this class: the used-variable list, the set of tap elements and the
 * complex-input instances.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject.Hotkeys;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Generates input-handling code for one visual object. An instance keeps state across one run
    /// of Generate (used variables, tap elements, complex-input instances, the access-rights flag),
    /// so each generation pass expects its own instance.
    /// </summary>
    internal class CodeGenerationInputs
    {
        private readonly CodeGenContext _context;
        /// <summary>
        /// Collects one instance per complex input across all elements; Generate declares its
        /// Declarations on the input function block after all elements are processed.
        /// </summary>
        private readonly ComplexInputInstances _complexInputInstances;
        /// <summary>
        /// Receives every variable expression found in generated action code; the same list is
        /// handed to the hotkey generator and is exposed through UsedVariables.
        /// </summary>
        private readonly List<string> _usedVars = new List<string>();
        /// <summary>
        /// Lookup of complex-input function block wrappers by implementation name; a miss means the
        /// complex input is reported as not installed.
        /// </summary>
        private readonly ComplexInputsCache _complexInputsCache = new ComplexInputsCache();

        /// <summary>
        /// Non-null only in table mode; it switches GetConfiguration to the overload without
        /// description trees, enables sub-element collection and receives a copy of each generated
        /// action.
        /// </summary>
        private CodeGenerationTableDefinition.ColumnInputActions _columnInputActions;
        /// <summary>
        /// Computed by CheckForHotkeysWithAccessRights during InitializeBaseClass, so it is only
        /// valid after that call; GenerateInputDeclaration never sets it.
        /// </summary>
        private bool _bHasAccessRights;
        /// <summary>
        /// When true, element instance names are temporarily replaced by array instance names while
        /// code is generated; see RenameInstanceNamesIfNecessary.
        /// </summary>
        private bool _optimizeElemInstanceVarNames = true;
        /// <summary>
        /// Elements that react to a mouse-down, either via an executemousedown event with actions
        /// or via a complex input that handles mouse down; a set, so an element added twice appears
        /// once.
        /// </summary>
        private readonly HashSet<IVisualElem> _tapElements = new HashSet<IVisualElem>();

        internal CodeGenerationInputs(CodeGenContext context)
        {
            if (context == null)
            {
                throw new System.ArgumentNullException("context");
            }

            _context = context;
            _complexInputInstances = new ComplexInputInstances(_context);
        }

        /// <summary>
        /// Only filled by Generate and the hotkey code, so it is empty before Generate runs.
        /// </summary>
        internal IEnumerable<string> UsedVariables
        {
            get { return _usedVars; }
        }

        internal bool IsTapElement(IVisualElem elem)
        {
            return _tapElements.Contains(elem);
        }

        /// <summary>
        /// Setting a non-null value puts the generator into table mode, which changes how
        /// configurations and variables are collected and causes each action's code to be recorded
        /// as a column input action.
        /// </summary>
        internal void SetColumnInputActions(CodeGenerationTableDefinition.ColumnInputActions columnInputActions)
        {
            _columnInputActions = columnInputActions;
        }

        internal void SetOptimizeElemInstanceVarNames(bool value)
        {
            this._optimizeElemInstanceVarNames = value;
        }

        /// <summary>
        /// Produces the input function block with its interface, the variables collected for all
        /// elements and the edit-type helper variable, but without any per-element input code,
        /// Initialize code, hotkeys or file-transfer method.
        /// </summary>
        internal FunctionBlock GenerateInputDeclaration()
        {
            FunctionBlock fb = FunctionBlockTemplates.CreateVisuInputsFb(_context.LMHelp.Builder, Common.GetVisuInputFbName(_context.VisualObject.MetaObject.Name), _context.VisualObject.LanguageModelEntries.VisuInputsPou, _context.VisualObject.MetaObject.ObjectGuid, _context.VisualObject.MetaObject.ObjectGuid, _context.MajorLanguageModelVersion);

            if (fb != null && _context.InterfaceInfo != null && _context.InterfaceInfo.HasAttributeHide)
            {
                fb.AddAttribute(CompileAttributes.ATTRIBUTE_HIDE);
            }

            if (_context.VisualObject != null && _context.VisualObject.Interface != null)
            {
                FunctionBlockTemplates.AddVisualInterfaceAttributes(fb, _context.VisualObject.Interface.Text);
            }

            // Added unconditionally here, whereas Generate adds the same attribute only from
            // compiler version 3.5.8 on.
            fb.AddAttribute(CompileAttributes.ATTRIBUTE_ALLOW_EXTERNAL_VAR_IN_OUT_ACCESS);
            InputHandlingFB inputsFbWrapper = new InputHandlingFB(fb);

            // Interface redirection variables are declared first and then passed on so that
            // CollectVariablesToDeclare treats them as already declared.
            IEnumerable<VarInfo> itfVars = DeclareInterfaceVariables(fb);

            InputHandlingVariableDeclarationTable variables = CollectVariablesToDeclare(itfVars);
            AddVariableForEditTypeDefault(inputsFbWrapper, variables, fb);

            // The wrapper assembles the final block from its methods and the collected variable
            // table.
            FunctionBlock createdFb = inputsFbWrapper.GetCode(_context.VisualObject.MetaObject.ProjectHandle, _context.LMHelp, variables);
            createdFb.IgnoreLinkAlways = true;
            // The base expression is cleared only in the declaration-only block; Generate leaves
            // it as the template created it.
            createdFb.BaseExpression = null;
            return createdFb;
        }

        /// <summary>
        /// Order matters here: InitializeBaseClass must run before GenerateHotkeysCode because it
        /// computes the access-rights flag, the element loop must run before
        /// GenerateMethodInitFTParams because it assigns ElementIndexAll, and renaming must stay in
        /// effect until hotkey code has been generated.
        /// </summary>
        internal FunctionBlock Generate()
        {
            FlatVisualElementList allElements = _context.AllElementsFlat;

            var inputsFb = FunctionBlockTemplates.CreateVisuInputsFb(_context.LMHelp.Builder, Common.GetVisuInputFbName(_context.VisualObject.MetaObject.Name), _context.VisualObject.LanguageModelEntries.VisuInputsPou, _context.VisualObject.MetaObject.ObjectGuid, _context.VisualObject.MetaObject.ObjectGuid, _context.MajorLanguageModelVersion);

            if (inputsFb != null && _context.InterfaceInfo != null && _context.InterfaceInfo.HasAttributeHide)
            {
                inputsFb.AddAttribute(CompileAttributes.ATTRIBUTE_HIDE);
            }

            if (_context.VisualObject != null && _context.VisualObject.Interface != null)
            {
                FunctionBlockTemplates.AddVisualInterfaceAttributes(inputsFb, _context.VisualObject.Interface.Text);
            }

            if (CompilerVersions.GE_V35_8)
            {
                inputsFb.AddAttribute(CompileAttributes.ATTRIBUTE_ALLOW_EXTERNAL_VAR_IN_OUT_ACCESS);
            }

            InputHandlingFB inputsFbWrapper = new InputHandlingFB(inputsFb);

            // Collects code that must appear once per visual object regardless of how many actions
            // request it; its result is appended to Initialize after all element and hotkey code
            // exists.
            InputActionsCodeOncePerVisuTable singletonCodeTable = new InputActionsCodeOncePerVisuTable(_context.LMHelp.Builder);

            IEnumerable<VarInfo> itfVars = DeclareInterfaceVariables(inputsFb);

            InputHandlingVariableDeclarationTable variables = CollectVariablesToDeclare(itfVars);

            InputHandlingFBMethod initMethodWrapper = InitializeBaseClass(inputsFbWrapper);

            // Returns null when instance-name optimisation is off, in which case
            // RevertInstanceNameRenaming does nothing.
            List<string> instanceNamesBackup = RenameInstanceNamesIfNecessary(allElements);
            
            for (int index = 0; index < allElements.Count; index++)
            {
                // Records the element's position in the flat list; GenerateMethodInitFTParams
                // later uses it as the case label, so for three elements the cases are 0, 1 and 2.
                allElements[index].ElementIndexAll = index;
                GenerateInputForElement(allElements[index].Element, allElements[index].ElementIndexOrID, inputsFbWrapper, variables, singletonCodeTable);
            }
            // Runs a second pass over all elements just for file-transfer actions, building the
            // GetFileTransferParams method.
            GenerateMethodInitFTParams(inputsFbWrapper, allElements, variables, singletonCodeTable);

            GenerateHotkeysCode(inputsFbWrapper, singletonCodeTable, itfVars);

            // Names are restored before singleton code and declarations are added, so only the
            // code generated above sees the array instance names.
            RevertInstanceNameRenaming(allElements, instanceNamesBackup);

            initMethodWrapper.AddCodeForAllElements(singletonCodeTable.GetResult());

            // Declares each used method's local variables from the table, skipping methods flagged
            // as already declared.
            DeclareMethodVariables(inputsFbWrapper, variables);
            inputsFb.DeclareVariables(_complexInputInstances.Declarations);
            // Function-block-level variables that actions need are declared as VAR_INPUT.
            inputsFb.DeclareVariables(variables.FBVariablesForActions(Operator.VarInput));
            if (CompilerVersions.GE_V35_7)
            {
                // From 3.5.7 on, a STRING member tagged init_namespace is added; from 3.5.16 on it
                // is declared as a constant instead of a plain variable.
                VarInfo varNamespace = VarInfo.Create("m_stNamespace", "STRING");
                varNamespace.AddAttribute("init_namespace");
                if (CompilerVersions.GE_V35_16)
                {
                    varNamespace.vartype = Operator.Constant;
                }

                inputsFb.DeclareVariable(varNamespace);
            }

            // Declares the DWORD tempFlag only from 3.5.4 on; the wrapper and variable table
            // arguments are not used by the callee.
            AddVariableForEditTypeDefault(inputsFbWrapper, variables, inputsFb);

            AddVariablesForUnitConversion(inputsFb);

            if (CompilerVersions.GE_V35_11)
            {
                // From 3.5.11 on, the block gets an ElementRectangle member of the simple
                // rectangle structure type named in the context's identifiers.
                VarInfo itfVar = VarInfo.Create("ElementRectangle", _context.Identifiers.VisuStructSimpleRectangle);
                inputsFb.DeclareVariable(itfVar);
            }

            FunctionBlock createdFb = inputsFbWrapper.GetCode(_context.VisualObject.MetaObject.ProjectHandle, _context.LMHelp, variables);

            if (CompilerVersions.GE_V35_9)
            {
                createdFb.IgnoreLinkAlways = true;
            }

            return createdFb;
        }

        /// <summary>
        /// Builds the GetFileTransferParams method, which returns a pointer to file-transfer
        /// parameters for the element number passed in diElemNum. If the pointer type cannot be
        /// created, nothing is added and MethodFTParams stays unset, so later file-transfer get
        /// code is silently dropped.
        /// </summary>
        private void GenerateMethodInitFTParams(InputHandlingFB inputsFb, FlatVisualElementList elements, InputHandlingVariableDeclarationTable variables, InputActionsCodeOncePerVisuTable singletonCodeTable)
        {
            const string sParamType = "POINTER TO VisuElems.VisuStructFileTransfParams";
            IMessage message;
            LanguageModelHelper lmHelper = _context.LMHelp;
            // Any message from type creation, not only errors, aborts building the method.
            ICompiledType type = lmHelper.Builder.CreateComplexType(sParamType, out message);
            if (message != null)
            {
                return;
            }

            FTHandlingMethod method = new FTHandlingMethod("GetFileTransferParams", type, lmHelper);
            method.Implementation = method.AssureImplementation(lmHelper.Builder) as ISequenceStatement2;
            // The method GUID is name-based (version 5) from the plug-in GUID, the object GUID and
            // the method name, so regenerating the same object yields the same GUID.
            method.LanguageModelGuid = GuidHelper.CreateNameBasedGuid(Guids.PluginGuid, this._context.VisualObject.MetaObject.ObjectGuid, method.Name, GuidHelper.UUIDVersion.Version5);
            method.AddAttribute(CompileAttributes.ATTRIBUTE_ALLOW_EXTERNAL_VAR_IN_OUT_ACCESS);
            method.RuntimeChecks = true;
            method.RuntimeChecksAlsoForImplicitCode = true;
            // Suppresses compiler warning 394 for this method only.
            method.DisableWarning(394);
            // The lazy-instance attribute is added only when a file-transfer action needs a
            // variable of type __LAZY.
            if (this.IsActionUseLazy(variables))
            {
                method.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);
            }

            // Must be set before the element loop, because per-element file-transfer code is added
            // through MethodFTParams.
            inputsFb.MethodFTParams = method;

            VarInfo newVar = new VarInfo("diElemNum", "DINT", "", "", Operator.VarLocal);
            // Created as a local, then switched to VAR_INPUT so callers can pass the element
            // number.
            newVar.vartype = Operator.VarInput;
            method.DeclareVariable(newVar);

            // FTActionParams is declared on the function block, not on the method, so the pointer
            // the method returns can refer to storage that outlives the call.
            newVar = new VarInfo("FTActionParams", "VisuElems.VisuStructFileTransfParams", "", "", Operator.VarLocal);
            newVar.vartype = Operator.VarLocal;
            inputsFb.FunctionBlock.DeclareVariable(newVar);

            // Reset precedes the loop so that cases start empty before each element sets
            // CurrentElemID and adds its code.
            method.Reset();

            for (int index = 0; index < elements.Count; index++)
            {
                method.CurrentElemID = elements[index].ElementIndexAll;
                GenerateCodeForMethodInitFTParams(elements[index].Element, elements[index].ElementIndexOrID, inputsFb, variables, singletonCodeTable);
            }

            // Only when at least one element produced file-transfer code does the method get a
            // body, extra Initialize variables and the IFileTransferAction interface; otherwise it
            // is added with no implementation.
            if (method.Cases.Count > 0)
            {
                IExpression varNum = lmHelper.Builder.CreateVariableExpression(null, "diElemNum");
                // The result is set to 0 in this snippet, which is passed to the case statement
                // together with the element cases, so an element number without a case yields 0.
                string sCode = string.Format("\r\n{0} := 0;\r\n", method.Name);
                ISequenceStatement2 s2 = (ISequenceStatement2)lmHelper.Builder.ParseSTSnippet(sCode, true);
                ((ISequenceStatement)method.Implementation).AddStatement((IStatement)lmHelper.Builder.CreateCaseStatement(null, varNum, method.Cases, s2));

                // Variables the file-transfer actions need during initialisation are declared on
                // the Initialize method.
                this.AddAdditionalInitVarsForFT(inputsFb.GetMethod(InitMethod).Method, elements);
                inputsFb.FunctionBlock.AddMethod(method);

                // The block is declared to implement VisuElems.IFileTransferAction only in this
                // branch, i.e. only when some element has file-transfer code.
                inputsFb.FunctionBlock.AddInterface(lmHelper.Builder.CreateCompoAccessExpression(null, (IExpression)lmHelper.CreateVarExpr("VisuElems"), (IExpression)lmHelper.CreateVarExpr("IFileTransferAction")));
            }
            else
            {
                method.Implementation = null;
                inputsFb.FunctionBlock.AddMethod(method);
            }
        }

        /// <summary>
        /// Returns true as soon as any file-transfer action has a function-block-level variable
        /// whose type equals __LAZY exactly (case-sensitive); all other actions are ignored.
        /// </summary>
        private bool IsActionUseLazy(InputHandlingVariableDeclarationTable variables)
        {
            foreach (IInputAction action in variables.Action2FbVariables.Keys)
            {
                if (action is IInputActionFileTransfer)
                {
                    IVariableToDeclare[] fbAction = variables.GetVariablesToDeclare(action);
                    foreach (IVariableToDeclare variable in fbAction)
                    {
                        if (variable.Type.Equals("__LAZY"))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// From 3.5.4 on, declares a DWORD named tempFlag on the given block; the other parameters
        /// are not read.
        /// </summary>
        private void AddVariableForEditTypeDefault(InputHandlingFB inputsFbWrapper, InputHandlingVariableDeclarationTable variables, FunctionBlock inputsFb)
        {
            if (CompilerVersions.GE_V35_4)
            {
                VarInfo itfVar = VarInfo.Create("tempFlag", "DWORD");
                inputsFb.DeclareVariable(itfVar);
            }
        }

        /// <summary>
        /// From 3.5.4 on, declares the pointer extension and extension data members used for unit
        /// conversion.
        /// </summary>
        private void AddVariablesForUnitConversion(FunctionBlock inputsFb)
        {
            if (CompilerVersions.GE_V35_4)
            {
                VarInfo itfVar = VarInfo.Create("extVarData", "VisuElems.PointerVarExtension");
                inputsFb.DeclareVariable(itfVar);
                itfVar = VarInfo.Create("Conversion", "VisuElems.ExtensionData");
                inputsFb.DeclareVariable(itfVar);
            }
        }

        /// <summary>
        /// Gathers the extra Initialize variables of every file-transfer action of every element,
        /// dropping duplicates by VarInfo equality, and declares them on the given method in
        /// first-seen order.
        /// </summary>
        private void AddAdditionalInitVarsForFT(Method method, FlatVisualElementList elements)
        {
            List<VarInfo> varList = new List<VarInfo>();
            for (int i = 0; i < elements.Count; i++)
            {
                IVisualElem element = elements[i].Element;
                foreach (IInputEvent evt in GetConfiguration(element).InputEvents)
                {
                    // Events without actions are skipped, matching the event numbering used
                    // elsewhere.
                    if (evt.Actions.Length != 0)
                    {
                        foreach (VarInfo varInfo in GetAddAdditionalInitVarsForFT(evt))
                        {
                            if (!varList.Contains(varInfo))
                            {
                                varList.Add(varInfo);
                            }
                        }
                    }
                }
            }

            method.DeclareVariables(varList);
        }

        /// <summary>
        /// Converts each declaration returned by a file-transfer action into a VarInfo with the
        /// same name, type, init value, comment and section; actions returning null contribute
        /// nothing.
        /// </summary>
        private List<VarInfo> GetAddAdditionalInitVarsForFT(IInputEvent inputEvent)
        {
            List<VarInfo> varList = new List<VarInfo>();
            IInputAction[] array = inputEvent.Actions;
            foreach (IInputAction action in array)
            {
                IInputActionFileTransfer actionFileTransfer = action as IInputActionFileTransfer;
                if (actionFileTransfer != null)
                {
                    IGenericVariableDeclaration[] addVarList = actionFileTransfer.GenerateAdditionalInitVars(this._context);
                    if (addVarList != null)
                    {
                        foreach (IGenericVariableDeclaration genVar in addVarList)
                        {
                            VarInfo varInfo = new VarInfo(genVar.Name, genVar.Type, genVar.InitValue, genVar.Comment, genVar.Section);
                            if (!varList.Contains(varInfo))
                            {
                                varList.Add(varInfo);
                            }
                        }
                    }
                }
            }

            return varList;
        }

        /// <summary>
        /// Name of the member that holds a pointer to the parent visualisation when any hotkey has
        /// access rights.
        /// </summary>
        private const string parentVisuVariable = "_pParentVisu";

        /// <summary>
        /// Sets the access-rights flag if any configured hotkey implementing IHotkeyInput2 has a
        /// non-empty AccessRights collection, and then declares the parent pointer. For an object
        /// named Main the declared type is POINTER TO Main__vis.
        /// </summary>
        private void CheckForHotkeysWithAccessRights(InputHandlingFB inputsFbWrapper)
        {
            _bHasAccessRights = false;
            foreach (IHotkeyInput hotkey in _context.VisualObject.Hotkeys.ConfiguredHotkeys)
            {
                if (hotkey is IHotkeyInput2)
                {
                    IHotkeyInput2 hotkey2 = hotkey as IHotkeyInput2;
                    if (hotkey2.AccessRights != null && hotkey2.AccessRights.Count > 0)
                    {
                        _bHasAccessRights = true;
                        break;
                    }
                }
            }

            // The flag is reset at the start of this method, so a second call reflects only the
            // current hotkeys.
            if (_bHasAccessRights)
            {
                string visu = string.Format("POINTER TO {0}", _context.VisualObject.MetaObject.Name + "__vis");
                inputsFbWrapper.FunctionBlock.DeclareVariable(VarInfo.Create(parentVisuVariable, visu));
            }
        }

        private static void DeclareMethodVariables(InputHandlingFB inputsFbWrapper, InputHandlingVariableDeclarationTable variables)
        {
            //Declare variables for methods used in input method
            foreach (InputHandlingFBMethod method in inputsFbWrapper.UsedMethods)
            {
                //get variables to declare
                InputHandlingMethodVariables mthVars = variables[method.Method.Name];
                //declare variables
                if (!method.AlreadyDeclared)
                {
                    // Methods marked AlreadyDeclared are skipped so their variables are not
                    // declared twice.
                    method.DeclareVariables(mthVars);
                }
            }
        }

        /// <summary>
        /// Hotkey code is generated only if at least one hotkey is configured; the generator shares
        /// the used-variable list and the access-rights flag computed during InitializeBaseClass.
        /// </summary>
        private void GenerateHotkeysCode(InputHandlingFB inputsFbWrapper, InputActionsCodeOncePerVisuTable singletonCodeTable, IEnumerable<VarInfo> itfVars)
        {
            Debug.Assert(inputsFbWrapper != null, "inputsFbWrapper != null");
            Debug.Assert(singletonCodeTable != null, "singletonCodeTable != null");
            Debug.Assert(itfVars != null, "itfVars != null");

            if (_context.VisualObject.Hotkeys.ConfiguredHotkeys.Count > 0)
            {
                HotkeysCodeGeneration hotkeysCodeGeneration = new HotkeysCodeGeneration(_context.VisualObject.Hotkeys, _context.VisualObject.MetaObject, inputsFbWrapper, singletonCodeTable, itfVars, _usedVars, _context, _bHasAccessRights);
                hotkeysCodeGeneration.GenerateCode(true);
            }
        }

        /// <summary>
        /// Restores each element's instance name by position; the backup must have been taken from
        /// the same list in the same order, which the assertion checks in debug builds.
        /// </summary>
        private static void RevertInstanceNameRenaming(FlatVisualElementList elements, List<string> instanceNamesBackup)
        {
            if (instanceNamesBackup != null)
            {
                Debug.Assert(instanceNamesBackup.Count == elements.Count, "instanceNamesBackup.Count == elements.Count");
                for (int i = 0; i < elements.Count; i++)
                {
                    elements[i].Element.InstanceName = instanceNamesBackup[i];
                }
            }
        }

        /// <summary>
        /// Returns an empty sequence when the context has no interface information, so callers can
        /// always enumerate the result.
        /// </summary>
        private IEnumerable<VarInfo> DeclareInterfaceVariables(FunctionBlock inputsFb)
        {
            Debug.Assert(inputsFb != null, "inputsFb != null");

            IEnumerable<VarInfo> itfVars = new VarInfo[0];
            if (_context.InterfaceInfo != null)
            {
                itfVars = _context.InterfaceInfo.VariablesForInterfaceRedirection;
                inputsFb.DeclareVariables(itfVars);
            }

            return itfVars;
        }

        /// <summary>
        /// Saves every element's current instance name in list order and replaces it with an array
        /// instance name. Native elements get the name from the visitor for the current flat entry;
        /// all others are derived from their existing name. The returned backup is used by
        /// RevertInstanceNameRenaming.
        /// </summary>
        private List<string> RenameInstanceNamesIfNecessary(FlatVisualElementList elements)
        {
            Debug.Assert(elements != null, "elements != null");

            List<string> instanceNamesBackup = null;

            if (_optimizeElemInstanceVarNames)
            {
                instanceNamesBackup = new List<string>();
                ElementInstanceNameHelper elementInstanceNameHelper = new ElementInstanceNameHelper(_context.LMHelp, elements);

                ClientAnimationBuilder clientAnimationBuilder = null;
                // The client animation builder is created only when overlay visualisations are
                // generated; otherwise the visitor gets null.
                if (Utilities.GenerateOverlayVisu)
                {
                    clientAnimationBuilder = new ClientAnimationBuilder(_context);
                }

                NativeElementVisitor visitor = new NativeElementVisitor(clientAnimationBuilder);

                for (int index = 0; index < elements.Count; index++)
                {
                    IVisualElem visualElement = elements[index].Element;
                    instanceNamesBackup.Add(visualElement.InstanceName);

                    if (Utilities.IsNativeElement(visualElement))
                    {
                        visitor.CurrentFlatVisualElementEntry = elements[index];
                        visualElement.InstanceName = elementInstanceNameHelper.GetArrayInstanceName(visitor.GetCurrentNativeElementInstance(_context));
                    }
                    else
                    {
                        visualElement.InstanceName = elementInstanceNameHelper.GetArrayInstanceName(visualElement.InstanceName);
                    }
                }
            }

            return instanceNamesBackup;
        }

        /// <summary>
        /// Name of the Initialize method on both the generated block and on complex-input function
        /// blocks.
        /// </summary>
        private const string InitMethod = "Initialize";

        /// <summary>
        /// Starts Initialize with a call to SUPER^.Initialize passing the parent-visu parameter,
        /// then, if hotkeys need access rights, stores that parameter in _pParentVisu. The
        /// access-rights flag is computed here, so this must run before hotkey code is generated.
        /// </summary>
        private InputHandlingFBMethod InitializeBaseClass(InputHandlingFB inputsFbWrapper)
        {
            Debug.Assert(inputsFbWrapper != null, "inputsFbWrapper != null");

            InputHandlingFBMethod initMethod = inputsFbWrapper.GetMethod(InitMethod);
            IExpression parentPar = _context.LMHelp.Builder.CreateVariableExpression(null, FunctionBlockTemplates.InputHandlingTemplate.ParentVisuParamVar);

            // The base call is added first, so it precedes all element and singleton code in
            // Initialize.
            initMethod.AddCodeForAllElements(_context.LMHelp.CreateMethodCallStatement(_context.LMHelp.CreateSuperDeref(), InitMethod, parentPar));

            CheckForHotkeysWithAccessRights(inputsFbWrapper);

            if (_bHasAccessRights)
            {
                IExpression varRef = _context.LMHelp.CreateVarExpr(parentVisuVariable);
                IStatement assignment = _context.LMHelp.Builder.CreateAssignmentStatement(null, varRef, parentPar);
                initMethod.AddCodeForAllElements(assignment);
            }

            return initMethod;
        }

        /// <summary>
        /// Chooses between two paths. An element with no configured input and standard input
        /// handling enabled only makes GetElementInfo return 1 for its index; every other element
        /// goes through the per-element generator.
        /// </summary>
        private void GenerateInputForElement(IVisualElem elem, VisualElemIndexOrID iElementIndexOrID, InputHandlingFB inputsFb, InputHandlingVariableDeclarationTable_Base variables, InputActionsCodeOncePerVisuTable singletonCodeTable)
        {
            IInputConfiguration inputConfig = GetConfiguration(elem);

            //check for input events
            if (!LanguageModelUtils.HasConfiguredInputByInputConfiguration(inputConfig) && 
                inputConfig.StandardInputhandling)
            {
                //nothing is configured -> return 1 in GetElementInfo() (this means that standard input handling is active)
                InputHandlingFBMethod method = inputsFb.GetMethod("GetElementInfo");
                // The generated code for that element index is GetElementInfo := 1 followed by
                // RETURN.
                IExpression variable = _context.LMHelp.Builder.CreateVariableExpression(null, "GetElementInfo");
                IExpression valueSIH = _context.LMHelp.Value_1_Literal;
                IStatement assignment = _context.LMHelp.Builder.CreateAssignmentStatement(null, variable, valueSIH);
                method.AddElementCode(iElementIndexOrID._iElemIndex, _context.LMHelp.Builder, _context.LMHelp.CreateSequenceStatement(assignment, _context.LMHelp.Builder.CreateReturnStatement(null, null)));
            }
            else
            {
                CodeGenerationInputsPerElement cg = new CodeGenerationInputsPerElement(this, inputsFb, elem, inputConfig, iElementIndexOrID,
                                                                                       variables, singletonCodeTable);
                cg.GenerateCode();
            }
        }

        /// <summary>
        /// Second pass used by GenerateMethodInitFTParams: only elements with configured input
        /// contribute, and only their file-transfer get code is produced.
        /// </summary>
        private void GenerateCodeForMethodInitFTParams(IVisualElem elem, VisualElemIndexOrID iElementIndexOrID, InputHandlingFB inputsFb, InputHandlingVariableDeclarationTable_Base variables, InputActionsCodeOncePerVisuTable singletonCodeTable)
        {
            IInputConfiguration inputConfig = GetConfiguration(elem);

            //check for input events
            if (LanguageModelUtils.HasConfiguredInputByInputConfiguration(inputConfig))
            {
                CodeGenerationInputsPerElement cg = new CodeGenerationInputsPerElement(this, inputsFb, elem, inputConfig, iElementIndexOrID, variables, singletonCodeTable);
                cg.GenerateCodeForFileTransfer();
            }
        }

        /// <summary>
        /// In table mode the configuration is read from the element alone; otherwise the context's
        /// description trees are passed as well.
        /// </summary>
        private IInputConfiguration GetConfiguration(IVisualElem elem)
        {
            IInputConfiguration inputConfig;

            if (_columnInputActions == null)
            {
                inputConfig = Utilities.GetInputConfiguration(elem, _context.DescriptionTrees);
            }
            else
            {
                inputConfig = Utilities.GetInputConfiguration(elem);
            }

            return inputConfig;
        }

        /// <summary>
        /// The table skips variables already declared on the interface, and processes sub-elements
        /// only in table mode.
        /// </summary>
        private InputHandlingVariableDeclarationTable CollectVariablesToDeclare(IEnumerable<VarInfo> alreadyDeclaredVars)
        {
            InputHandlingVariableDeclarationTable variables = new InputHandlingVariableDeclarationTable(alreadyDeclaredVars);

            variables.SetProcessSubElements(_columnInputActions != null);

            variables.Collect(_context.AllElementsFlat.FlatElements, _context);
            return variables;
        }

        public ComplexInputInstances CreatedComplexInputInstances
        {
            get { return _complexInputInstances; }
        }

        /// <summary>
        /// Generates input code for one element. It holds the element, its configuration and index,
        /// and writes code into the shared function block methods and into the parent's
        /// collections.
        /// </summary>
        private class CodeGenerationInputsPerElement
        {
            private readonly InputHandlingFB _inputsFb;
            private readonly IVisualElem _elem;
            private readonly InputHandlingVariableDeclarationTable_Base _declarations;
            private readonly VisualSourcePosition _sourcePosBase;
            private readonly IInputConfiguration _inputConfig;
            private readonly InputActionsCodeOncePerVisuTable _singletonCode;
            private readonly VisualElemIndexOrID _iElementIndexOrID;
            private readonly CodeGenerationInputs _parent;

            /// <summary>
            /// Builds the call that forwards one input event method of the generated block to the
            /// same-purpose method of a complex-input function block.
            /// </summary>
            internal class InputMethodCallForwarder
            {
                private ComplexInputFbWrapper _wrapper;
                private LanguageModelHelper _lmHelp;

                public InputMethodCallForwarder(LanguageModelHelper lmHelp, ComplexInputFbWrapper wrapper)
                {
                    if (lmHelp == null)
                    {
                        throw new System.ArgumentNullException("lmHelp");
                    }

                    if (wrapper == null)
                    {
                        throw new System.ArgumentNullException("wrapper");
                    }

                    _lmHelp = lmHelp;
                    _wrapper = wrapper;
                }

                /// <summary>
                /// For each VAR_INPUT or VAR_IN_OUT of the callee, in callee order, looks for a
                /// caller variable of the same name, ignoring case. A callee input marked
                /// OwningElement is matched with the caller's owning-element variable. The first
                /// match is passed; callee inputs with no match add no argument. Example: callee
                /// inputs pClientData and an OwningElement input, with a caller template having
                /// pClientData and the owning-element variable, give a call with two arguments.
                /// </summary>
                public IStatement ForwardCall(IExpression instanceTemplate, string methodCaller)
                {
                    Debug.Assert(instanceTemplate != null, "instanceTemplate != null");
                    Debug.Assert(methodCaller != null, "methodCaller != null");

                    IVisualElementInputMethod method = _wrapper.GetMethodInfoToCallInEventMethod(methodCaller);
                    Debug.Assert(method != null);
                    List<IExpression> callArguments = new List<IExpression>();

                    foreach (IVisualElementInputVariable itfInVarCalle in GetCalleeInputs(method))
                    {
                        foreach (VarInfo itfInVarCaller in FunctionBlockTemplates.InputHandlingTemplate.GetMethod(methodCaller).Variables)
                        {
                            if (itfInVarCalle.Name.Equals(itfInVarCaller.name, StringComparison.OrdinalIgnoreCase) ||
                                (itfInVarCaller.name.Equals(FunctionBlockTemplates.InputHandlingTemplate.OwningElemVar, StringComparison.OrdinalIgnoreCase) &&
                                    itfInVarCalle.HasAttribute("OwningElement")))
                            {
                                callArguments.Add(_lmHelp.Builder.CreateVariableExpression(null, itfInVarCaller.name));
                                break;
                            }
                        }
                    }

                    return _lmHelp.CreateMethodCallStatement(_lmHelp.Duplicate(instanceTemplate), method.MethodName, callArguments);
                }

                /// <summary>
                /// Yields only the callee's input and in-out variables, in declaration order.
                /// </summary>
                private static IEnumerable<IVisualElementInputVariable> GetCalleeInputs(IVisualElementInputMethod mth)
                {
                    foreach (IVisualElementInputVariable inVar in mth.Variables)
                    {
                        if (inVar.VariableType == Operator.VarInput || inVar.VariableType == Operator.VarInOut)
                        {
                            yield return inVar;
                        }
                    }
                    yield break;
                }
            }

            public CodeGenerationInputsPerElement(CodeGenerationInputs parent, InputHandlingFB inputsFb, IVisualElem elem, IInputConfiguration inputConfig, VisualElemIndexOrID iElementIndexOrID, InputHandlingVariableDeclarationTable_Base declarations, InputActionsCodeOncePerVisuTable singletonCode)
            {
                Debug.Assert(parent != null, "parent != null");

                Debug.Assert(inputsFb != null, "inputsFb != null");
                Debug.Assert(elem != null, "elem != null");
                Debug.Assert(inputConfig != null, "inputConfig != null");

                Debug.Assert(iElementIndexOrID != null, "iElementIndexOrID != null");
                // Both the element index and the index-or-ID must be non-negative; the index is
                // what all per-element code is keyed by.
                Debug.Assert(iElementIndexOrID._iElemIndex >= 0, "iElemNr >= 0");
                Debug.Assert(iElementIndexOrID._iElemIndexOrID >= 0, "iElementIndexOrID >= 0");
                Debug.Assert(declarations != null, "declarations != null");
                Debug.Assert(singletonCode != null, "singletonCode != null");

                _parent = parent;
                _inputsFb = inputsFb;
                _elem = elem;
                _inputConfig = inputConfig;
                _iElementIndexOrID = iElementIndexOrID;
                _declarations = declarations;
                _singletonCode = singletonCode;

                // Base source position for this element, marked as configured input; each event
                // and action works on a clone of it, so setting numbers never changes the base.
                _sourcePosBase = VisualSourcePosition.GetCompilePositionForElement(iElementIndexOrID);
                _sourcePosBase.ConfiguredInput = true;
            }

            /// <summary>
            /// Order: event code first, then complex-input forwarding, then file-transfer additions
            /// to Initialize.
            /// </summary>
            internal void GenerateCode()
            {
                GenerateCodeInputEvents();
                GenerateCodeComplexInputs();
                GenerateAdditionalCodeForFT(true, _iElementIndexOrID._iElemIndex);
            }

            internal void GenerateCodeForFileTransfer()
            {
                GenerateAdditionalCodeForFT(false, _iElementIndexOrID._iElemIndex);
            }

            /// <summary>
            /// eventCount counts only events that produced code, so events without actions do not
            /// consume a number. Events [A with no actions, B with actions] give B the number 0.
            /// </summary>
            private void GenerateCodeInputEvents()
            {
                int eventCount = 0;
                foreach (IInputEvent evt in _inputConfig.InputEvents)
                {
                    if (GenerateCodeForInputEvent(evt, eventCount))
                    {
                        eventCount++;

                        // The method name is compared ignoring case; only events that had actions
                        // mark the element as a tap element.
                        if (evt.MethodName.Equals("executemousedown", StringComparison.OrdinalIgnoreCase))
                        {
                            _parent._tapElements.Add(_elem);
                        }
                    }
                }
            }

            private void GenerateCodeComplexInputs()
            {
                foreach (IComplexInput ci in _inputConfig.ComplexInputs)
                {
                    GenerateCodeForComplexInput(ci);

                    // The complex input is registered and forwarded first; the tap check does not
                    // depend on whether its function block was found.
                    if (_parent._context.ComplexInputHandlesMouseDown(ci))
                    {
                        _parent._tapElements.Add(_elem);
                    }
                }
            }

            /// <summary>
            /// Numbers events the same way as GenerateCodeInputEvents, counting only those with
            /// actions, so positions match. forInputMethod selects Initialize code (true) or
            /// GetFileTransferParams code (false).
            /// </summary>
            internal void GenerateAdditionalCodeForFT(bool forInputMethod, int elemId)
            {
                int eventCount = 0;
                foreach (IInputEvent evt in _inputConfig.InputEvents)
                {
                    if (evt.Actions.Length != 0)
                    {
                        GenerateAdditionalCodeForFT(forInputMethod, evt, eventCount, elemId);
                        eventCount++;
                    }
                }
            }

            /// <summary>
            /// From 3.5.6 on, checks each action of the event against the element's other events
            /// and against its own event. Every resulting message is emitted as a message statement
            /// in the event method for this element, positioned at the result's position and action
            /// number.
            /// </summary>
            private void CheckInconsistentInputActions(IInputEvent inputEvent, InputHandlingFBMethod method, VisualSourcePosition posEvent)
            {
                if (CompilerVersions.GE_V35_6)
                {
                    List<IInputActionConsistencyCheckResult> lstMessages = new List<IInputActionConsistencyCheckResult>();
                    Dictionary<string, object> htMessages = new Dictionary<string, object>();

                    IInputAction[] actions = inputEvent.Actions;
                    if (actions != null)
                    {
                        // i counts every action, including those that support no check, so it is
                        // the action's index in the event.
                        int i = 0;
                        foreach (IInputAction action in actions)
                        {
                            IInputActionSupportsConsistencyCheck2 action2 = action as IInputActionSupportsConsistencyCheck2;
                            if (action2 != null)
                            {
                                IInputActionConsistencyCheckResult result2 = action2.CheckConsistencyWithOtherEvents(_inputConfig.InputEvents, i, posEvent.Position);
                                if (result2 != null)
                                {
                                    AddMessage(lstMessages, htMessages, result2);
                                }
                            }

                            IInputActionSupportsConsistencyCheck action1 = action as IInputActionSupportsConsistencyCheck;
                            if (action1 != null)
                            {
                                IInputActionConsistencyCheckResult result = action1.CheckConsistency(inputEvent, i, posEvent.Position, false);
                                if (result != null)
                                {
                                    AddMessage(lstMessages, htMessages, result);
                                }
                            }
                            i++;
                        }
                    }

                    foreach (IInputActionConsistencyCheckResult result in lstMessages)
                    {
                        VisualSourcePosition pos = (VisualSourcePosition)posEvent.Clone();
                        pos.Position = result.Position;
                        pos.ConfiguredInputActionNr = result.ActionNr;
                        method.AddElementCode(_iElementIndexOrID._iElemIndex, LMHelp.Builder,
                            LMHelp.CreateMessageStatement(string.Format("{0} : {1}", Strings.Error_InputActionsInconsistent, result.Message),
                            result.Severity, pos, true));
                    }
                }
            }

            /// <summary>
            /// Records every message text seen, even when the result is not added. A result with
            /// AvoidDuplicates is dropped if its text was already seen from any earlier result. For
            /// results X(no flag), X(flag), X(no flag) the list gets the first and third.
            /// </summary>
            private static void AddMessage(List<IInputActionConsistencyCheckResult> lstMessages, Dictionary<string, object> htMessages, IInputActionConsistencyCheckResult result)
            {
                bool bAdd = true;
                if (result.AvoidDuplicates)
                {
                    bAdd = !htMessages.ContainsKey(result.Message);
                }

                if (!htMessages.ContainsKey(result.Message))
                {
                    htMessages.Add(result.Message, null);
                }

                if (bAdd)
                {
                    lstMessages.Add(result);
                }
            }

            /// <summary>
            /// Returns false only when the event has no actions, in which case no code or number is
            /// used. Otherwise it runs consistency checks and generates code for each action,
            /// returning true even if every action produced empty code.
            /// </summary>
            private bool GenerateCodeForInputEvent(IInputEvent inputEvent, int nr)
            {
                Debug.Assert(inputEvent != null, "inputEvent != null");

                if (inputEvent.Actions.Length == 0)
                {
                    return false;
                }

                InputHandlingFBMethod method = _inputsFb.GetMethod(inputEvent.MethodName);
                Debug.Assert(method != null, "method != null");

                VisualSourcePosition eventPos = (VisualSourcePosition)_sourcePosBase.Clone();
                eventPos.ConfiguredInputEventNr = nr;

                CheckInconsistentInputActions(inputEvent, method, eventPos);

                // actionNr grows only when an action produced code, so actions with empty code or
                // unsupported declarations do not shift later action numbers.
                int actionNr = 0;
                foreach (IInputAction action in inputEvent.Actions)
                {
                    VisualSourcePosition posAction = (VisualSourcePosition)eventPos.Clone();
                    posAction.ConfiguredInputActionNr = actionNr;

                    // Actions that declare variables only through the older interface cannot be
                    // used with interfaces; an error message is added to the method for all
                    // elements instead of code.
                    if (action is IInputActionHasDeclaration && !(action is IInputActionHasDeclaration2))
                    {
                        method.AddCodeForAllElements(LMHelp.CreateMessageStatement(Strings.Error_InputActionNoLongerSupportedDueToInterfaces, Severity.Error, posAction, true));
                    }
                    else
                    {
                        // Lets the action register code needed once per visual object before its
                        // own code is generated.
                        _singletonCode.InsertCodeIfNeeded(action);

                        InputHandlingMethodVariables mthVars = _declarations[inputEvent.MethodName];
                        System.Diagnostics.Debug.Assert(mthVars != null, "mthVars != null");
                        IVariableToDeclare[] vtdActions = mthVars.GetVariablesToDeclare(action);
                        IVariableToDeclare[] vtdFbActions = _declarations.GetVariablesToDeclare(action);

                        var cgData = new InputActionCodeGenerationData(Context.VisualObject.MetaObject.ProjectHandle, Context.VisualObject.MetaObject.ObjectGuid, posAction.Position, _elem, vtdActions, vtdFbActions, (int)Context.MajorLanguageModelVersion);
                        string sCode = action.GenerateSTCode(cgData);
                        if (!string.IsNullOrEmpty(sCode))
                        {
                            sCode = posAction.PositionPragma + sCode;
                            method.AddElementCode(_iElementIndexOrID._iElemIndex, LMHelp.Builder, LMHelp.Builder.ParseSTSnippet(sCode, true));

                            // Variable expressions in the generated code are collected into the
                            // parent's list, which later feeds hotkey generation and
                            // UsedVariables.
                            VariableExpressionCollector vc = new VariableExpressionCollector(sCode, false);
                            vc.Collect();
                            _parent._usedVars.AddRange(vc.CollectedExpressions);

                            if (_parent._columnInputActions != null)
                            {
                                _parent._columnInputActions.AddColumnInputAction(new CodeGenerationTableDefinition.ColumnInputAction(inputEvent.MethodName, sCode, _elem, vc.CollectedExpressions));
                            }

                            actionNr++;
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// Registers an instance for the complex input and looks up its function block by
            /// implementation name. If none is found, an error message goes into Initialize and no
            /// calls are forwarded. Otherwise the instance's Initialize call, its event methods and
            /// any GetElementInfo handling are added.
            /// </summary>
            private void GenerateCodeForComplexInput(IComplexInput complexInput)
            {
                var inputWrapper = _parent._complexInputInstances.AddInstance(_elem, _inputsFb.FunctionBlock.Name, complexInput);
                var initMethod = _inputsFb.GetMethod(InitMethod);

                var fbWrapper = _parent._complexInputsCache.GetByFbName(complexInput.ImplementationName);

                if (fbWrapper == null)
                {
                    AddComplexInputNotInstalledError(complexInput, initMethod);
                    return;
                }

                ForwardInitializeCall(inputWrapper, initMethod, fbWrapper);

                ForwardEventMethods(inputWrapper, fbWrapper);
                AddPossibleGetElementInfo(complexInput, inputWrapper);
            }

            /// <summary>
            /// Processes only file-transfer actions; actionNr counts only those, so positions
            /// number them among file-transfer actions alone. The event is attached to the
            /// generation data before code is produced.
            /// </summary>
            private void GenerateAdditionalCodeForFT(bool forInputMethod, IInputEvent inputEvent, int nr, int elemId)
            {
                VisualSourcePosition eventPos = (VisualSourcePosition)_sourcePosBase.Clone();
                eventPos.ConfiguredInputEventNr = nr;

                int actionNr = 0;
                foreach (IInputAction action in inputEvent.Actions)
                {
                    IInputActionFileTransfer actionFileTransfer = action as IInputActionFileTransfer;
                    if (actionFileTransfer == null)
                    {
                        continue;
                    }

                    VisualSourcePosition posAction = (VisualSourcePosition)eventPos.Clone();
                    posAction.ConfiguredInputActionNr = actionNr;

                    var mthVars = _declarations[inputEvent.MethodName];
                    IVariableToDeclare[] vtdActions = mthVars.GetVariablesToDeclare(action);
                    IVariableToDeclare[] vtdFbActions = _declarations.GetVariablesToDeclare(action);

                    InputActionCodeGenerationData cgData = new InputActionCodeGenerationData(Context.VisualObject.MetaObject.ProjectHandle, Context.VisualObject.MetaObject.ObjectGuid, posAction.Position, _elem, vtdActions, vtdFbActions, (int)Context.MajorLanguageModelVersion);
                    cgData.InputEvent = inputEvent;

                    if (forInputMethod)
                    {
                        this.GenerateCodeForFTInitMethod(actionFileTransfer, cgData, posAction, elemId);

                    }
                    else
                    {
                        this.GenerateCodeForFTGetMethod(actionFileTransfer, cgData, posAction);

                    }

                    actionNr++;
                }
            }

            private void GenerateCodeForFTInitMethod(IInputActionFileTransfer action, InputActionCodeGenerationData inputActionCodeGenerationData, VisualSourcePosition pos, int elemId)
            {
                string code = action.GenerateAdditionalInitSTCode(inputActionCodeGenerationData, this.Context, elemId);
                if (!string.IsNullOrEmpty(code))
                {
                    InputHandlingFBMethod method = this._inputsFb.GetMethod(InitMethod);
                    if (method != null)
                    {
                        code = pos.PositionPragma + code;
                        method.AddCodeForAllElements(LMHelp.Builder.ParseSTSnippet(code, true));
                    }
                }
            }

            /// <summary>
            /// Code is added to the case for the element currently selected by CurrentElemID;
            /// without a MethodFTParams method nothing is added.
            /// </summary>
            private void GenerateCodeForFTGetMethod(IInputActionFileTransfer action, InputActionCodeGenerationData inputActionCodeGenerationData, VisualSourcePosition pos)
            {
                string code = action.GenerateSTCode(inputActionCodeGenerationData, this.Context);
                if (!string.IsNullOrEmpty(code))
                {
                    FTHandlingMethod method = this._inputsFb.MethodFTParams;
                    if (method != null)
                    {
                        code = pos.PositionPragma + code;
                        method.AddCodeForElement(code);
                    }
                }
            }

            /// <summary>
            /// Adds, for this element index, one forwarding call for each event method the
            /// complex-input function block needs; the first argument is the instance expression
            /// returned by AddInstance.
            /// </summary>
            private void ForwardEventMethods(IExpression instance, ComplexInputFbWrapper inputWrapper)
            {
                InputMethodCallForwarder meth = new InputMethodCallForwarder(LMHelp, inputWrapper);

                foreach (string methodName in inputWrapper.NeededEventMethods)
                {
                    InputHandlingFBMethod m = _inputsFb.GetMethod(methodName);
                    Debug.Assert(m != null, "method != null");

                    m.AddElementCode(_iElementIndexOrID._iElemIndex, LMHelp.Builder, meth.ForwardCall(instance, methodName));
                }
            }

            /// <summary>
            /// Calls the instance's Initialize only if its function block has one, passing literal
            /// 0 when it takes an owning-element parameter and no argument otherwise.
            /// </summary>
            private void ForwardInitializeCall(IExpression instance, InputHandlingFBMethod initMethod, ComplexInputFbWrapper inputWrapper)
            {
                if (inputWrapper.HasMethod(InitMethod))
                {
                    IExpression elemIndexParam = null;
                    if (inputWrapper.HasOwningElementInitializeParameter())
                    {
                        elemIndexParam = LMHelp.Builder.CreateLiteralExpression(null, 0L);
                    }

                    initMethod.AddCodeForAllElements(LMHelp.CreateMethodCallStatement(LMHelp.Duplicate(instance), InitMethod, elemIndexParam));
                }
            }

            /// <summary>
            /// From 3.5.8 on, and only for the implementation named exactly Visu_TapInput, adds for
            /// this element: IF instance.protIsArmed(pClientData) THEN GetElementInfo :=
            /// VisuInputs.VISU_INPUT_TAP_INPUT_IN_PROGRESS; END_IF followed by RETURN.
            /// </summary>
            private void AddPossibleGetElementInfo(IComplexInput complexInput, IExpression instance)
            {
                if (CompilerVersions.GE_V35_8)
                {
                    if (complexInput.ImplementationName.Equals("Visu_TapInput"))
                    {
                        InputHandlingFBMethod method = _inputsFb.GetMethod("GetElementInfo");
                        IExpression parentPar = LMHelp.CreateVarExpr("pClientData");
                        IExpression ifCondition = LMHelp.CreateMethodCallExpression(LMHelp.Duplicate(instance), "protIsArmed", parentPar);

                        IExpression variable = LMHelp.Builder.CreateVariableExpression(null, "GetElementInfo");

                        IExpression fbCompo = LMHelp.Builder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuInputs"), LMHelp.CreateVarExpr("VISU_INPUT_TAP_INPUT_IN_PROGRESS"));
                        IStatement assignment = LMHelp.Builder.CreateAssignmentStatement(null, variable, fbCompo);
                        ISequenceStatement2 seq = LMHelp.CreateSequenceStatement(assignment);

                        var ifStatement = LMHelp.Builder.CreateIfStatement(null, ifCondition, seq);

                        method.AddElementCode(_iElementIndexOrID._iElemIndex, LMHelp.Builder, LMHelp.CreateSequenceStatement(ifStatement, LMHelp.Builder.CreateReturnStatement(null, null)));
                    }
                }
            }

            /// <summary>
            /// The message uses the localized name when the complex input provides one, and is
            /// placed in Initialize as an error so compilation reports it.
            /// </summary>
            private void AddComplexInputNotInstalledError(IComplexInput complexInput, InputHandlingFBMethod initMethod)
            {
                Debug.Assert(complexInput != null, "complexInput != null");
                Debug.Assert(initMethod != null, "initMethod != null");

                string name = complexInput.Name;
                IComplexInput3 complexInput3 = complexInput as IComplexInput3;
                if (complexInput3 != null)
                {
                     name = complexInput3.LocalizedName;
                }

                string message = string.Format(Strings.Error_ComplexInputNotInstalled_Pattern, name);

                initMethod.AddCodeForAllElements(LMHelp.CreateMessageStatement(message, Severity.Error, true));
            }

            private LanguageModelHelper LMHelp
            {
                get { return _parent._context.LMHelp; }
            }

            private CodeGenContext Context
            {
                get { return _parent._context; }
            }
        }
    }
}

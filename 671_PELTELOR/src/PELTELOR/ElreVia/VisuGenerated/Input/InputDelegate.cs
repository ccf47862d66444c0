/*
 * Dispatches visualization input events (mouse up, down, click, double click, move, enter, leave,
 * capture loss and dialog close) for numbered elements. The constructor builds the lookup tables:
 * element numbers to elements, elements to their IEC counterparts, elements to complex input
 * instances seeded with their assignments, and a set of elements that have neither complex inputs
 * nor input events. Each Execute method resolves the element and the actions configured for its
 * method name, and runs the integrated input actions once their online variables are bound and
 * checked. It then lets the variable preprocessor handle the complex inputs and runs them with an
 * event name. The IInputDelegateInitialized setters override which element and IEC element are
 * used, and they must be set before an event to affect it.
 */
using System;

using System.Collections;

using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Visualization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.Online;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.Input
{
    internal sealed class InputDelegate : IInputDelegate, IInputDelegateInitialized
    {
        private IVisuMessageManager _messageManager;

        /// <summary>
        /// Keys are the post-order numbers assigned by FillMappingHashtable. They match the
        /// diElemNr that the Execute methods and GetElementInfo receive.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, IVisualElem> _mapElemNrToVisualElem;
        /// <summary>
        /// This map and the next are created only when the constructor gets allVisualElements. Both
        /// are keyed by the element and keep the first entry when an element appears twice.
        /// </summary>
        private System.Collections.Generic.Dictionary<IVisualElem, IVisualElementIEC> _mapVisualElemToVisualElementIEC;
        private System.Collections.Generic.Dictionary<IVisualElem, IComplexInputGenericAccess[]> _mapVisualElemToComplexInputs;

        /// <summary>
        /// One arguments object is reused for every event. ExecuteEvent overwrites its
        /// VisualElementIEC and VisualElem before each run, and CurrentClientData sets its client
        /// data.
        /// </summary>
        private IntegratedVisuInputActionExecuteArguments _integratedVisuInputActionExecuteArguments;

        private IInputVariables2 _inputVariables;
        private IGlobalContext _globalContext;
        /// <summary>
        /// When set, _eventHandlingElement replaces the mapped IEC element and
        /// _configurationContainingElement replaces the element found by number. This holds for
        /// action lookup, action execution and complex input execution alike.
        /// </summary>
        private IVisualElementIEC _eventHandlingElement;
        private IVisualElem _configurationContainingElement;
        private IVariablePreprocessor _variablePreprocessor;

        private IVisualisationIECParameterAccess3 _visualisationIECParameterAccess3;
        private OnlineManager _onlineManager;

        private IVisualObjectSearchAlgorithms2 _searchPathAlgorithms;
        private VisualisationFactoryCreateArguments _createArguments;
        private IVisualisationFactory _visualisationFactory;

        /// <summary>
        /// Holds elements with no complex inputs and no input events. Only the keys matter, and
        /// GetElementInfo reports these elements as 1.
        /// </summary>
        private System.Collections.Generic.Dictionary<IVisualElem, object> _dictTooltipOnlyElements = new System.Collections.Generic.Dictionary<IVisualElem, object>();

        internal InputDelegate(VisualisationFactoryCreateArguments createArguments, IVisualElemList visualElemList, IVisualisationElement[] allVisualElements, IVisualisationIEC visualisationIEC, 
            IInputVariables inputVariables, ITypeNodeCollector2 typeNodeCollector, IVisualisationFactory visualisationFactory)
        {
            _createArguments = createArguments;
            _globalContext = createArguments.GlobalContext;
            _mapElemNrToVisualElem = new System.Collections.Generic.Dictionary<int, IVisualElem>();

            _integratedVisuInputActionExecuteArguments = new IntegratedVisuInputActionExecuteArguments(createArguments, visualisationIEC);
            // DetermineOnlineVarRefs uses this to resolve parameters in variable names. The "as"
            // cast leaves it null when visualisationIEC lacks that interface.
            _visualisationIECParameterAccess3 = visualisationIEC as IVisualisationIECParameterAccess3;
            // This is a direct cast, so construction throws InvalidCastException unless the create
            // arguments carry an OnlineManager.
            _onlineManager = (OnlineManager)createArguments.VisuOnlineManager;
            _messageManager = createArguments.VisuMessageManager;
            _visualisationFactory = visualisationFactory;
            _createArguments = createArguments;

            // Also a direct cast: the instance's visualization data must be a VisualizationData.
            _searchPathAlgorithms = ((VisualizationData)(createArguments.VisualizationInstance.VisualizationData)).SearchPathAlgorithms;

            if (visualElemList != null)
            {
                FillMappingHashtable(visualElemList);
            }

            if (allVisualElements != null)
            {
                _mapVisualElemToVisualElementIEC = new System.Collections.Generic.Dictionary<IVisualElem, IVisualElementIEC>();
                _mapVisualElemToComplexInputs = new System.Collections.Generic.Dictionary<IVisualElem, IComplexInputGenericAccess[]>();

                IComplexInput[] complexInputs = null;
                IComplexInputGenericAccess[] computingComplexInputs = null;
                IAssignment[] assignments = null;
                for (int i = 0; i < allVisualElements.Length; i++)
                {
                    if (!_mapVisualElemToVisualElementIEC.ContainsKey(allVisualElements[i].VisualElem))
                        _mapVisualElemToVisualElementIEC.Add(allVisualElements[i].VisualElem, allVisualElements[i].VisualElementIEC);

                    #region ComplexInputs
                    // An element with complex inputs gets one created instance per configured
                    // complex input, in the same order, and is never marked tooltip-only.
                    complexInputs = allVisualElements[i].InputConfiguration.ComplexInputs;
                   
                    if (complexInputs != null && complexInputs.Length > 0)
                    {
                        computingComplexInputs = new IComplexInputGenericAccess[complexInputs.Length];
                        for (int j = 0; j < complexInputs.Length; j++)
                        {
                            // Each instance is created by its implementation name. It is then
                            // given the assignments collected from its description tree at the
                            // element's top-level position, turned into an id-keyed table in which
                            // the last non-null value per id wins.
                            computingComplexInputs[j] = createArguments.VisuAssemblyObjectFactory.CreateComplexInput(complexInputs[j].ImplementationName, _globalContext);
                            assignments = typeNodeCollector.CollectAssignments(complexInputs[j].DescriptionTree, allVisualElements[i].TopLevelPosition);
                            computingComplexInputs[j].SetValuesGeneric(PELTELOR.ElreVia.VisuGenerated.Assignments.AssignmentTools.Instance.GetAssignments(assignments));
                        }
                        // If the same element is listed again, the instances of the later entry
                        // are still created and seeded but not stored, and the first entry stays.
                        if (!_mapVisualElemToComplexInputs.ContainsKey(allVisualElements[i].VisualElem))
                            _mapVisualElemToComplexInputs.Add(allVisualElements[i].VisualElem, computingComplexInputs);
                    }
                    #endregion

                    #region Tooltip Only Inputs
                    else
                    {
                        IInputEvent[] inputEvents = allVisualElements[i].InputConfiguration.InputEvents;

                        // An element without complex inputs counts as tooltip-only only when its
                        // input events are also null or empty.
                        if (inputEvents == null || inputEvents.Length == 0)
                        {
                            if (!_dictTooltipOnlyElements.ContainsKey(allVisualElements[i].VisualElem))
                                _dictTooltipOnlyElements.Add(allVisualElements[i].VisualElem, null);
                        }
                    }
                    #endregion
                }
            }

            // inputVariables must implement IInputVariables2, or this cast throws. The
            // InputVariables setter has the same rule.
            _inputVariables = (IInputVariables2)inputVariables;
        }

        internal IVisuStructClientData CurrentClientData
        {
            set
            {
                // Stored on the shared arguments object, so it applies to every later action
                // execution until it is replaced.
                _integratedVisuInputActionExecuteArguments.ClientData = value;
            }
        }

        public IInputVariables InputVariables
        {
            get
            {
                return _inputVariables;
            }
            set
            {
                _inputVariables = (IInputVariables2)value;
            }
        }

        private void FillMappingHashtable(IVisualElemList visualElemList)
        {
            // Numbering starts at 0 and runs on across all top-level elements and their
            // descendants.
            int iElemNr = 0;
            for (int i = 0; i < visualElemList.Count; i++)
            {
                AddElementRecursively(visualElemList[i], ref iElemNr);
            }
        }

        /// <summary>
        /// recursively add the elements and all its children to the hashtable
        /// </summary>
        private void AddElementsRecursively(IVisualElem[] elems, ref int iElemNr)
        {
            Debug.Assert(elems != null);
            foreach (IVisualElem visualElem in elems)
            {
                AddElementRecursively(visualElem, ref iElemNr);
            }
        }

        /// <summary>
        /// recursively add the element and all its children to the hashtable
        /// </summary>
        private void AddElementRecursively(IVisualElem baseElem, ref int iElemNr)
        {
            //add the children
            IVisualElem5 visualContainer = baseElem as IVisualElem5;
            IVisualElem[] nestedElements = null;
            // Only elements that implement IVisualElem5 can have nested elements; all others are
            // leaves.
            if (visualContainer != null)
            {
                nestedElements = visualContainer.NestedElements;
            }
            if (nestedElements != null)
            {
                AddElementsRecursively(nestedElements, ref iElemNr);
            }

            // Children are numbered before their parent, so numbering is post-order. For top-level
            // [A with children B and C, D] the map is B=0, C=1, A=2, D=3.
            _mapElemNrToVisualElem.Add(iElemNr, baseElem);
            iElemNr++;
        }

        /// <summary>
        /// Picks the element, the actions of the first input event whose method name matches
        /// stMethodName ignoring case, and that element's complex inputs. Each output stays null
        /// when nothing is found.
        /// </summary>
        private void DetermineInputActions(int diElemNr, string stMethodName,
            out IVisualElem visualElem, out IInputAction[] inputActions, out IComplexInputGenericAccess[] complexInputs)
        {
            visualElem = null;
            inputActions = null;
            complexInputs = null;

            // A configuration-containing element takes precedence, and diElemNr is then ignored.
            if (_configurationContainingElement != null)
            {
                visualElem = _configurationContainingElement;
            }
            else if (_mapElemNrToVisualElem.ContainsKey(diElemNr))
            {
                visualElem = _mapElemNrToVisualElem[diElemNr];
            }

            if (visualElem != null)
            {
                IInputEvent[] inputEvents;
                // An IVisualElem8 supplies its own InputEvents; other elements use the events of
                // their input configuration.
                IVisualElem8 visualElem8 = visualElem as IVisualElem8;
                if (visualElem8 != null)
                {
                    inputEvents = visualElem8.InputEvents;
                }
                else
                {
                    inputEvents = visualElem.InputConfiguration.InputEvents;
                }
                if (inputEvents != null && inputEvents.Length > 0)
                {
                    bool bFound = false;
                    int i = 0;
                    // The search stops at the first match, so later events with the same name are
                    // not used.
                    while (!bFound && i < inputEvents.Length)
                    {
                        if (Utilities.EqualsIgnoreCase(inputEvents[i].MethodName, stMethodName))
                        {
                            bFound = true;
                            inputActions = inputEvents[i].Actions;
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                // Complex inputs are looked up whether or not an event matched, so they still run
                // when no input action is configured for this method.
                if (_mapVisualElemToComplexInputs.ContainsKey(visualElem))
                {
                    complexInputs = _mapVisualElemToComplexInputs[visualElem];
                }
            }
        }

        /// <summary>
        /// Does nothing unless there is at least one action. Actions run only when an IEC element
        /// can be found: the event-handling element if set, otherwise the one mapped to visualElem.
        /// </summary>
        private void ExecuteEvent(IInputAction[] inputActions, IVisualElem visualElem)
        {
            if (inputActions != null && inputActions.Length > 0)
            {
                _integratedVisuInputActionExecuteArguments.VisualElementIEC = null;

                if (_eventHandlingElement != null)
                {
                    _integratedVisuInputActionExecuteArguments.VisualElementIEC = _eventHandlingElement;
                }
                else if (_mapVisualElemToVisualElementIEC.ContainsKey(visualElem))
                {
                    _integratedVisuInputActionExecuteArguments.VisualElementIEC = _mapVisualElemToVisualElementIEC[visualElem];
                }

                // Actions see the configuration-containing element if one is set, otherwise the
                // element that was looked up.
                if (_configurationContainingElement == null)
                {
                    _integratedVisuInputActionExecuteArguments.VisualElem = visualElem;
                }
                else
                {
                    _integratedVisuInputActionExecuteArguments.VisualElem = _configurationContainingElement;
                }

                if (_integratedVisuInputActionExecuteArguments.VisualElementIEC != null)
                {
                    IIntegratedVisuInputAction integratedVisuInputAction = null;
                    IInputVariable[] inputVariables = null;
                    bool bOk = true;
                    for (int i = 0; i < inputActions.Length; i++)
                    {
                        // Actions that are not IIntegratedVisuInputAction are skipped without any
                        // message.
                        if (inputActions[i] is IIntegratedVisuInputAction)
                        {
                            integratedVisuInputAction = (IIntegratedVisuInputAction)inputActions[i];

                            // Variables are resolved for each action separately. If any of them
                            // cannot be bound, bOk is false: the action is not executed, an error
                            // is added, and the loop continues with the next action.
                            inputVariables = DetermineOnlineVarRefs(integratedVisuInputAction, visualElem, out bOk);

                            if (bOk)
                            {
                                // An IntegratedVisuInputActionException reports its own message.
                                // Any other exception is formatted into a pattern together with
                                // the action's text and the exception message. In both cases the
                                // error goes to the message manager and the remaining actions
                                // still run.
                                try
                                {
                                    integratedVisuInputAction.Execute(_integratedVisuInputActionExecuteArguments, inputVariables, _variablePreprocessor, _onlineManager);
                                }
                                catch (IntegratedVisuInputActionException exc)
                                {
                                    _messageManager.AddError(exc.ErrorMessage, 0);
                                }
                                catch (System.Exception exc)
                                {
                                    string stMessage = string.Format(StringsVisuGenerated.InputActionException_Pattern_Error, integratedVisuInputAction.ToString(), exc.Message);
                                    _messageManager.AddError(stMessage, 0);
                                }
                            }
                            else
                            {
                                _messageManager.AddError(StringsVisuGenerated.InvalidInputActionVariable_Error, 0);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the result of the last complex input that implements
        /// IComplexInputGenericAccess2, since inputs with only ExecuteGeneric leave bResult
        /// unchanged. The result is false when none implements that interface or nothing runs.
        /// </summary>
        private bool ExecuteComplexInputs(string stCalledFrom, IComplexInputGenericAccess[] complexInputs, IVisualElem visualElem, IVisuStructClientData pClientData, IVisuStructPoint ptMouse)
        {
            bool bResult = false;
            // As in DetermineInputActions, the configuration-containing element replaces the
            // element passed in.
            if (_configurationContainingElement != null)
            {
                visualElem = _configurationContainingElement;
            }
            IVisualElementIEC iveOwning = null;
            if (_eventHandlingElement != null)
            {
                iveOwning = this._eventHandlingElement;
            }
            else if (visualElem != null && _mapVisualElemToVisualElementIEC.ContainsKey(visualElem))
            {
                iveOwning = _mapVisualElemToVisualElementIEC[visualElem];
            }


            // Nothing runs, and false is returned, unless the inputs, an element and an owning IEC
            // element are all present.
            if (complexInputs != null && visualElem != null && iveOwning != null)
            {
                // The complex inputs receive their instances under these lowercase names. Client
                // data and the mouse point are left out when null, as they are for events that
                // have none.
                Hashtable hashInstances = new Hashtable();
                hashInstances.Add("iveowning", iveOwning);
                if (pClientData != null)
                {
                    hashInstances.Add("pclientdata", pClientData);
                }
                if (ptMouse != null)
                {
                    hashInstances.Add("ptmouse", ptMouse);
                }

                for (int i = 0; i < complexInputs.Length; i++)
                {
                    if (complexInputs[i] is IComplexInputGenericAccess2)
                    {
                        bResult = (complexInputs[i] as IComplexInputGenericAccess2).ExecuteGeneric2(stCalledFrom, hashInstances, _globalContext);
                    }
                    else
                    {
                        complexInputs[i].ExecuteGeneric(stCalledFrom, hashInstances, _globalContext);
                    }
                }
            }
            return bResult;
        }



        /// <summary>
        /// Gets the action's variables, using the IIntegratedVisuInputAction2 overload when
        /// available. It then binds each variable to an online reference or expression and reports
        /// through bOk whether all of them are usable.
        /// </summary>
        private IInputVariable[] DetermineOnlineVarRefs(IIntegratedVisuInputAction integratedVisuInputAction, IVisualElem visualElem, out bool bOk)
        {
            bOk = true;

            IInputVariable[] inputVariables;
            IIntegratedVisuInputAction2 integratedVisuInputAction2 = integratedVisuInputAction as IIntegratedVisuInputAction2;
            if (integratedVisuInputAction2 != null)
            {
                inputVariables = integratedVisuInputAction2.GetVariables(visualElem, _variablePreprocessor, _createArguments.VisuContainingProjectHandle, _createArguments.VisualObject, _createArguments.OnlineApplication);
            }
            else
            {

                inputVariables = integratedVisuInputAction.GetVariables(visualElem, _variablePreprocessor, _createArguments.OnlineApplication);
            }
            if (inputVariables != null && inputVariables.Length > 0)
            {
                VisualizationData visualizationData = (VisualizationData)_createArguments.VisualizationInstance.VisualizationData;
                IOnlineVarRefCreateArgumentsFactory onlineVarRefCreateArgumentsFactory = visualizationData.GetOnlineVarRefCreateArgumentsFactory();

                for (int i = 0; i < inputVariables.Length; i++)
                {
                    // The current client id is substituted into the name before the create
                    // arguments are built and their parameters resolved. The resolved arguments
                    // are then looked up in the input variables.
                    string stName = visualizationData.ReplaceCurrentClientID(inputVariables[i].Name);

                    IOnlineVarRefCreateArguments createArguments = onlineVarRefCreateArgumentsFactory.CreateInstance(stName);
                    createArguments = _visualisationIECParameterAccess3.ResolveParameters(createArguments);

                    // bOk is passed along and only ever set to false, so one bad variable fails
                    // the whole action. For three variables where only the second is unbound, bOk
                    // ends false even though the third is fine.
                    if (_inputVariables.ContainsVariable(createArguments) == true)
                    {
                        bOk = IsOnlineVarRefStateOk(bOk, inputVariables, i, createArguments);
                    }
                    else
                    {
                        bOk = DetermineOnlineVarRefStateForMissingInstance(bOk, inputVariables[i]);
                    }
                }
            }
            return inputVariables;
        }

        /// <summary>
        /// A variable that is missing from the input variables is accepted only when the text of
        /// its required type is "CONVERSION". In that case the incoming bOk is kept; otherwise the
        /// result is false.
        /// </summary>
        private static bool DetermineOnlineVarRefStateForMissingInstance(bool bOk, IInputVariable variable)
        {
            if (variable.RequiredType.Type != null && 
                variable.RequiredType.Type.ToString() == "CONVERSION")
            {
                return bOk;
            }
            bOk = false;
            return bOk;
        }

        /// <summary>
        /// Copies the reference and the expression found for the variable onto variables[i], then
        /// requires exactly one of them: both null or both set fails. A reference passes in state
        /// Ok or VisuRefNotInitialized, while an expression passes only in state Ok.
        /// </summary>
        private bool IsOnlineVarRefStateOk(bool bOk, IInputVariable[] variables, int i, IOnlineVarRefCreateArguments variable)
        {
            variables[i].OnlineVarRef = _inputVariables.GetOnlineVarRef(variable);
            variables[i].OnlineExpression = _inputVariables.GetOnlineExpression(variable);

            if (variables[i].OnlineVarRef == null && variables[i].OnlineExpression == null)
            {
                bOk = false;
            }
            else if (variables[i].OnlineVarRef != null && variables[i].OnlineExpression != null)
            {
                bOk = false;
            }
            else if (variables[i].OnlineVarRef != null &&
                variables[i].OnlineVarRef.State != Core.Online.VarRefState.Ok &&
                variables[i].OnlineVarRef.State != Core.Online.VarRefState.VisuRefNotInitialized)
            {
                bOk = false;
            }
            else if (variables[i].OnlineExpression != null &&
                variables[i].OnlineExpression.State != Core.Online.VarRefState.Ok)
            {
                bOk = false;
            }
            return bOk;
        }

        #region IInputDelegate Members

        /// <summary>
        /// Every Execute method follows the same order: resolve the element and actions by its own
        /// method name, run the input actions, preprocess the complex input variables, then run the
        /// complex inputs with the matching "On" event name. Input actions therefore finish before
        /// the complex inputs see the event.
        /// </summary>
        public void ExecuteMouseUp(IVisuStructClientData pClientData, IVisuStructPoint ptMouse, int diElemNr)
        {
            IVisualElem visualElem = null;
            IInputAction[] inputActions = null;
            IComplexInputGenericAccess[] complexInputs = null;

            DetermineInputActions(diElemNr, "ExecuteMouseUp", out visualElem, out inputActions, out complexInputs);

            ExecuteEvent(inputActions, visualElem);

            PreprocessComplexInputVariables(complexInputs);

            ExecuteComplexInputs("OnMouseUp", complexInputs, visualElem, pClientData, ptMouse);
        }

        public void ExecuteMouseDblClick(IVisuStructClientData pClientData, IVisuStructPoint ptMouse, int diElemNr)
        {
            IVisualElem visualElem = null;
            IInputAction[] inputActions = null;
            IComplexInputGenericAccess[] complexInputs = null;

            DetermineInputActions(diElemNr, "ExecuteMouseDblClick", out visualElem, out inputActions, out complexInputs);

            ExecuteEvent(inputActions, visualElem);

            PreprocessComplexInputVariables(complexInputs);

            ExecuteComplexInputs("OnMouseDblClick", complexInputs, visualElem, pClientData, ptMouse);
        }

        /// <summary>
        /// This event has no client data or mouse point, so the complex inputs get only the owning
        /// IEC element.
        /// </summary>
        public void ExecuteDialogClosed(int diElemNr)
        {
            IVisualElem visualElem = null;
            IInputAction[] inputActions = null;
            IComplexInputGenericAccess[] complexInputs = null;

            DetermineInputActions(diElemNr, "ExecuteDialogClosed", out visualElem, out inputActions, out complexInputs);

            ExecuteEvent(inputActions, visualElem);

            PreprocessComplexInputVariables(complexInputs);

            ExecuteComplexInputs("OnDialogClosed", complexInputs, visualElem, null, null);
        }

        public void ExecuteMouseClick(IVisuStructClientData pClientData, IVisuStructPoint ptMouse, int diElemNr)
        {
            IVisualElem visualElem = null;
            IInputAction[] inputActions = null;
            IComplexInputGenericAccess[] complexInputs = null;

            DetermineInputActions(diElemNr, "ExecuteMouseClick", out visualElem, out inputActions, out complexInputs);

            ExecuteEvent(inputActions, visualElem);

            PreprocessComplexInputVariables(complexInputs);

            ExecuteComplexInputs("OnMouseClick", complexInputs, visualElem, pClientData, ptMouse);
        }

        public void ExecuteMouseDown(IVisuStructClientData pClientData, IVisuStructPoint ptMouse, int diElemNr)
        {
            IVisualElem visualElem = null;
            IInputAction[] inputActions = null;
            IComplexInputGenericAccess[] complexInputs = null;

            DetermineInputActions(diElemNr, "ExecuteMouseDown", out visualElem, out inputActions, out complexInputs);

            ExecuteEvent(inputActions, visualElem);

            PreprocessComplexInputVariables(complexInputs);

            ExecuteComplexInputs("OnMouseDown", complexInputs, visualElem, pClientData, ptMouse);
        }

        /// <summary>
        /// Like the dialog-closed event, capture loss passes neither client data nor a mouse point.
        /// </summary>
        public void ExecuteLooseCapture(int diElemNr)
        {
            IVisualElem visualElem = null;
            IInputAction[] inputActions = null;
            IComplexInputGenericAccess[] complexInputs = null;

            DetermineInputActions(diElemNr, "ExecuteLooseCapture", out visualElem, out inputActions, out complexInputs);

            ExecuteEvent(inputActions, visualElem);

            PreprocessComplexInputVariables(complexInputs);

            ExecuteComplexInputs("OnLooseCapture", complexInputs, visualElem, null, null);
        }

        public void ExecuteMouseMove(IVisuStructClientData pClientData, IVisuStructPoint ptMouse, int diElemNr)
        {
            IVisualElem visualElem = null;
            IInputAction[] inputActions = null;
            IComplexInputGenericAccess[] complexInputs = null;

            DetermineInputActions(diElemNr, "ExecuteMouseMove", out visualElem, out inputActions, out complexInputs);

            ExecuteEvent(inputActions, visualElem);

            PreprocessComplexInputVariables(complexInputs);

            ExecuteComplexInputs("OnMouseMove", complexInputs, visualElem, pClientData, ptMouse);
        }

        /// <summary>
        /// Mouse enter and leave pass client data but no mouse point.
        /// </summary>
        public void ExecuteMouseEnter(IVisuStructClientData pClientData, int diElemNr)
        {
            IVisualElem visualElem = null;
            IInputAction[] inputActions = null;
            IComplexInputGenericAccess[] complexInputs = null;

            DetermineInputActions(diElemNr, "ExecuteMouseEnter", out visualElem, out inputActions, out complexInputs);

            ExecuteEvent(inputActions, visualElem);

            PreprocessComplexInputVariables(complexInputs);

            ExecuteComplexInputs("OnMouseEnter", complexInputs, visualElem, pClientData, null);
        }

        public void ExecuteMouseLeave(IVisuStructClientData pClientData, int diElemNr)
        {
            IVisualElem visualElem = null;
            IInputAction[] inputActions = null;
            IComplexInputGenericAccess[] complexInputs = null;

            DetermineInputActions(diElemNr, "ExecuteMouseLeave", out visualElem, out inputActions, out complexInputs);

            ExecuteEvent(inputActions, visualElem);

            PreprocessComplexInputVariables(complexInputs);

            ExecuteComplexInputs("OnMouseLeave", complexInputs, visualElem, pClientData, null);
        }

        /// <summary>
        /// Returns 1 for tooltip-only elements, and 2 when a complex input named "Visu_TapInput"
        /// leads to true for "OnIsArmed". It returns 0 otherwise, including for unknown element
        /// numbers.
        /// </summary>
        public long GetElementInfo(IVisuStructClientData pClientData, int diElemNr)
        {
            IVisualElem visualElem;
            if (_mapElemNrToVisualElem.TryGetValue(diElemNr, out visualElem))
            {
                if (_dictTooltipOnlyElements.ContainsKey(visualElem))
                {
                    return 1;
                }
                else if (visualElem != null && visualElem.InputConfiguration != null && visualElem.InputConfiguration.ComplexInputs != null)
                {
                    if (visualElem.InputConfiguration.ComplexInputs.Length > 0)
                    {
                        IComplexInput[] complexInputs = visualElem.InputConfiguration.ComplexInputs;
                        foreach (IComplexInput complexInput in complexInputs)
                        {
                            if (complexInput.ImplementationName.Equals("Visu_TapInput"))
                            {
                                IVisualElem myVisualElem = null;
                                IInputAction[] inputActions = null;
                                IComplexInputGenericAccess[] complexInputsIECAccess = null;

                                // An empty method name matches no input event, so only the element
                                // and its complex inputs are used here. A configuration-containing
                                // element, if set, replaces the element found by number.
                                DetermineInputActions(diElemNr, String.Empty , out myVisualElem, out inputActions, out complexInputsIECAccess);

                                // Every complex input of the element runs with "OnIsArmed", not
                                // only the tap input, and the outcome follows the last-result rule
                                // of ExecuteComplexInputs.
                                if (ExecuteComplexInputs("OnIsArmed", complexInputsIECAccess, myVisualElem, pClientData, null))
                                {
                                    return 2;
                                }
                            }
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Does nothing when there is no preprocessor. Each complex input is passed together with
        /// the event-handling element; an input that does not implement IVariableResetter is passed
        /// as null.
        /// </summary>
        private void PreprocessComplexInputVariables(IComplexInputGenericAccess[] complexInputs)
        {
            if (_variablePreprocessor != null)
            {
                if (complexInputs != null)
                {
                    for (int i = 0; i < complexInputs.Length; i++)
                    {
                        _variablePreprocessor.PreprocessVariables(_eventHandlingElement, complexInputs[i] as IVariableResetter);
                    }
                }
            }
        }

        #endregion

        #region IInputDelegateInitialized Members

        /// <summary>
        /// Stays in effect for every later event until it is set again, for example to null.
        /// </summary>
        public IVisualElementIEC EventHandlingElement
        {
            set
            {
                _eventHandlingElement = value;
            }
        }

        public IVisualElem ConfigurationContainingElement
        {
            set
            {
                _configurationContainingElement = value;
            }
        }

        public IVariablePreprocessor VariablePreprocessor
        {
            set
            {
                _variablePreprocessor = value;
            }
        }

        #endregion
    }
}

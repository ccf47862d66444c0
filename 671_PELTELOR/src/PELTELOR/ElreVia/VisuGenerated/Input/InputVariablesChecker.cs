using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated.Online;
using PELTELOR.ElreVia.VisuGenerated.Online.LocalVar;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using PELTELOR.ElreVia.VisualElem;
using System.Linq;
                    
namespace PELTELOR.ElreVia.VisuGenerated.Input
{
	//
	// class: InputVariablesChecker
	//
	internal sealed class InputVariablesChecker : IInputVariablesChecker3
    {
		/// <summary>
		/// Keeps the create arguments for later access to the online application, project handle,
		/// visual object and message manager, and keeps the visualization data only when it is the
		/// concrete VisualizationData type; otherwise an assertion fires and _visualizationData
		/// stays null.
		/// </summary>
		internal InputVariablesChecker(VisualisationFactoryCreateArguments createArguments)
        {			
			_createArguments = createArguments;
			IVisualizationData visualizationData = createArguments.VisualizationInstance.VisualizationData;
			// nur temporär - sollte eigentlich nie eintreten
			if (visualizationData is VisualizationData)
				_visualizationData = (VisualizationData)visualizationData;
			else Utilities.Assert(false, "IGeneratedVisualizationInstance.VisualizationData is no VisualizationData instance");
		}

        /// <summary>
        /// Creates the complex input collector on first use and passes this checker to its
        /// Initialize, so the collector can call back into it; later reads return the same instance
        /// for the life of the checker, across RegisterInputVariables calls.
        /// </summary>
        private IComplexInputVariableCollector ComplexInputVariableCollector
        {
            get
            {
                if (this._complexInputVariableCollector == null)
                {
                    this._complexInputVariableCollector = new ComplexInputVariableCollector();
                    this._complexInputVariableCollector.Initialize(this);
                }
                return this._complexInputVariableCollector;
            }
        }

        /// <summary>
        /// Fetches the IEC converter from the language model manager access on first use and caches
        /// it; ProcessIfLiteral uses it to test whether a constant can be written as a literal of
        /// the required type class.
        /// </summary>
        private PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC ConverterToIEC
        {
            get
            {
                if(this._converterToIEC == null)
                {
                    this._converterToIEC = PELTELOR.ElreVia.VisuGenerated.PluginAccess.LanguageModelManagerAccess.ConverterToIEC;
                }
                return this._converterToIEC;
            }
        }

        /// <summary>
        /// Searches for VisuElementies, which access the online values. For every found online variable a instance of IInputVariable is generated.
		/// Every instance of IInputVariable is saved in an hashtable.
        /// </summary>
        /// <param name="allVisualElements">Array of all visual elements relevant for finding input variables (object scope)</param>
        /// <returns>Instance of IInputVariables</returns>
		public IInputVariables RegisterInputVariables(IVisualisationElement[] allVisualElements, IVariablePreprocessor variablePreprocessor)
		{
            // A new result object is created on every call, so variables and errors from an
            // earlier registration are not carried over; the returned instance is the one later
            // ProcessVariable calls add to.
            _inputVariables = new InputVariables();

            // Null or empty input returns the empty result rather than null.
            if(allVisualElements == null || allVisualElements.Length == 0)
            {
                return _inputVariables;
            } //if

            foreach(IVisualisationElement iVisualElem in allVisualElements)
            {
                IInputConfiguration inputConfiguration = null;
                IInputEvent[] inputEvents = null;
                IComplexInput[] complexInputs = null;

                inputConfiguration = iVisualElem.InputConfiguration;
                // Elements without an input configuration contribute neither variables nor
                // messages.
                if(inputConfiguration == null)
                {
                    continue;
                } //if
                inputEvents = inputConfiguration.InputEvents;
                // Input events of an element are handled before its complex inputs.
                if( inputEvents != null && inputEvents.Length > 0)
                {
                    AddMessagesForInconsistentInputs(variablePreprocessor, inputEvents, iVisualElem);
                } //if
                complexInputs = inputConfiguration.ComplexInputs;
                if(complexInputs != null && complexInputs.Length > 0)
                {
                    // Each complex input is delegated to the shared collector, which registers its
                    // variables through this checker.
                    for(int i = 0; i < complexInputs.Length; i++)
                    {
                        ProcessComplexInput(complexInputs[i], iVisualElem, variablePreprocessor);
                    } //for
                } //if
            } //for
            return _inputVariables;
        } //RegisterInputVariables()

        #region private-Methoden

        /// <summary>
        /// For each event j and each action k, calls Initialize, then the availability check, then
        /// ProcessInputAction only if available, so an action's Available value is read only after
        /// it has been initialized. After the actions of an event, the unsupported-event warning is
        /// issued; the combination checks run for every event, even one whose Actions is null or
        /// empty.
        /// </summary>
        private void AddMessagesForInconsistentInputs(IVariablePreprocessor variablePreprocessor, IInputEvent[] inputEvents, IVisualisationElement iVisualElement)
        {
            for(int j = 0; j < inputEvents.Length; j++)
            {
                if(inputEvents[j].Actions != null && inputEvents[j].Actions.Length > 0)
                {
                    for(int k = 0; k < inputEvents[j].Actions.Length; k++)
                    {
                        // True only for the final action of the final event; e.g. with two events
                        // holding 3 and 2 actions, only j=1, k=1 gives true. If the last event has
                        // no actions the loop skips it, so no action gets true. The flag reaches
                        // the preprocessor only if it implements IVariablePreprocessorInputAction.
                        bool lastInputAction = j == (inputEvents.Length - 1) && k == (inputEvents[j].Actions.Length - 1);
                        (variablePreprocessor as IVariablePreprocessorInputAction)?.SetLastInputAction(lastInputAction);
                        
                        Initialize(inputEvents[j].Actions[k], iVisualElement, j, k, variablePreprocessor);
                        bool isAvailable = this.IsAvailable(inputEvents[j].Actions[k], iVisualElement, j, k);
                        if(isAvailable)
                        {
                            this.ProcessInputAction(inputEvents[j].Actions[k], iVisualElement, j, k, variablePreprocessor);
                        } //if
                    } //for (int k...)
                    // Only reached for events that have at least one action.
                    AddMessageForUnsupportedInputEvents(inputEvents, j, iVisualElement);
                } //if(inputEvents[j].Actions != null...
                AddMessagesForUnallowedInputCombinations(inputEvents, iVisualElement, j);
            } //for (int j...)

        }

        private void AddMessageForUnsupportedInputEvents(IInputEvent[] inputEvents, int j, IVisualisationElement iVisualElement)
        {
            // special case for Update Variables..
            IInputEvent inputEventAct = inputEvents[j];
            // Only the event whose MethodName equals EXECUTEVALUECHANGED gets this warning, and it
            // is reported at action number 0.
            if (inputEventAct.MethodName == "EXECUTEVALUECHANGED")
            {
                AddMessage(String.Format(StringsVisuGenerated.InputEventNotAvailable_Warning, inputEventAct.EventName), 
                    Severity.Warning, iVisualElement, j, 0);
            }
        }

        /// <summary>
        /// Collects the consistency results of event j into a list, using a dictionary to suppress
        /// repeated message texts, then reports each as an inconsistency message at its own action
        /// number and severity. The dictionary is new for each event, so the same text can still
        /// appear once per event.
        /// </summary>
        private void AddMessagesForUnallowedInputCombinations(IInputEvent[] inputEvents, IVisualisationElement iVisualElement, int j)
        {
            List<IInputActionConsistencyCheckResult> messagesForInputCombination = new List<IInputActionConsistencyCheckResult>();
            Dictionary<string, object> addedMessages = new Dictionary<string, object>();

            DetermineMessagesForUnallowedInputCombinations(inputEvents, iVisualElement, j, addedMessages, messagesForInputCombination);

            foreach (IInputActionConsistencyCheckResult result in messagesForInputCombination)
            {
                this.AddMessage(string.Format(StringsVisuGenerated.Error_InputActionsInconsistent, result.Message), result.Severity, iVisualElement, j, result.ActionNr);
                 
            }
        }

        /// <summary>
        /// Actions are numbered by their position in the array, counting those that do not support
        /// the consistency check too, so ActionNr matches the index used by the other messages.
        /// Each supporting action gets a source position for the element, event j and its number,
        /// and its check receives the event, that number and the encoded position; a null result
        /// means nothing to report.
        /// </summary>
        private static void DetermineMessagesForUnallowedInputCombinations(IInputEvent[] inputEvents, IVisualisationElement iVisualElement, int j, Dictionary<string, object> htMessages, List<IInputActionConsistencyCheckResult> lstMessages)
        {
            IInputAction[] actions = inputEvents[j].Actions;
            if (actions == null)
            {
                return;
            }
            int actionNumber = 0;
            foreach (IInputAction action in actions)
            {
                IInputActionSupportsConsistencyCheck consistencyCheckAction = action as IInputActionSupportsConsistencyCheck;
                if (consistencyCheckAction != null)
                {
                    var elementPosition = APEnvironment.CreateVisualSourcePosition();
                    elementPosition.SetElementNumber((short)iVisualElement.TopLevelPosition);
                    elementPosition.SetCompilePosition(true);
                    elementPosition.SetConfiguredInput(true);
                    elementPosition.ConfiguredInputEventNr = j;
                    elementPosition.ConfiguredInputActionNr = actionNumber;
                    IInputActionConsistencyCheckResult result = consistencyCheckAction.CheckConsistency(inputEvents[j], actionNumber, elementPosition.Position, true);
                    if (result != null)
                    {
                        AddConsistencyCheckResultMessage(htMessages, lstMessages, result);
                    }
                }
                actionNumber++;
            }
        }

        private static void AddConsistencyCheckResultMessage(Dictionary<string, object> htMessages, List<IInputActionConsistencyCheckResult> lstMessages, IInputActionConsistencyCheckResult result)
        {
            // The dictionary acts as a set of texts seen within the event. A result with
            // AvoidDuplicates is dropped when its text was seen before; a result without it is
            // always kept but still records its text. E.g. a plain result with text T followed by
            // an AvoidDuplicates result with text T keeps only the first, while the reverse order
            // keeps both.
            bool katToAdd = true;
            if (result.AvoidDuplicates)
            {
                // only added if no message with this text has been added yet
                katToAdd = !htMessages.ContainsKey(result.Message);
            }
            if (!htMessages.ContainsKey(result.Message))
            {
                htMessages.Add(result.Message, null); 
            }
            if (katToAdd)
            {
                lstMessages.Add(result);
            }
        }

        /// <summary>
        /// Called if one of the actions can already be initialized with the information available at object creation time.
        /// </summary>
        /// <param name="inputAction"></param>
        /// <param name="visualElement"></param>
        /// <param name="iInputEventNr"></param>
        /// <param name="iInputActionNr"></param>
        private void Initialize(IInputAction inputAction, IVisualisationElement visualElement, int iInputEventNr, int iInputActionNr, IVariablePreprocessor variablePreprocessor)
        {
            // Actions that are not IIntegratedVisuInputAction are not initialized; IsAvailable
            // adds an error for them right afterwards.
            if(!(inputAction is IIntegratedVisuInputAction)) return;

            ((IIntegratedVisuInputAction)inputAction).Initialize(visualElement.VisualElem, variablePreprocessor, _createArguments.OnlineApplication);
        }

        /// <summary>
        /// Maps the action's Available state to a message: the three fixed states format a
        /// localized template with the action's localized name, the two UnableToCheck states use
        /// the action's own Message text, and the target-unsupported state also appends the
        /// unsupported-feature note. Any other state leaves bAvailable true and reports nothing.
        /// Every message produced here is added with Severity.Error.
        /// </summary>
        private void AddMessageIfNecessary(IIntegratedVisuInputAction integratedVisuInputAction, IVisualisationElement visualElement, int iInputEventNr, int iInputActionNr, out bool bAvailable)
        {
            bAvailable = true;
            bool bError = false;
			string stMsg = null;
			string msgFormat = null;
            switch(integratedVisuInputAction.Available)
            {
                case IIntegratedVisuInputActionAvailability.NeverAvailable:
                    bAvailable = false;
					msgFormat = StringsVisuGenerated.InputActionNeverAvailable_Warning;
					break;
                case IIntegratedVisuInputActionAvailability.NotAvailable:
                    bAvailable = false;
					msgFormat = StringsVisuGenerated.InputActionNotAvailable_Warning;
                    break;
				case IIntegratedVisuInputActionAvailability.NotYetImplemented:
                    bAvailable = false;
					msgFormat = StringsVisuGenerated.InputActionNotYetImplemented_Warning;
					break;
                case IIntegratedVisuInputActionAvailability.UnableToCheck:
                    bAvailable = false;
					stMsg = integratedVisuInputAction.Message;
                    break;
				case IIntegratedVisuInputActionAvailability.UnableToCheckSystemTargetNotSupportedError:
					bAvailable = false;
					stMsg = integratedVisuInputAction.Message;
					bError = true;					
                    break;
            }
            // message
            if (!bAvailable)
            {
				// msgFormat stays null for the UnableToCheck states, whose text comes straight
				// from the action.
				if (msgFormat != null)
				{
					String LocActionName = integratedVisuInputAction.LocalizedName;
					stMsg = String.Format(msgFormat, LocActionName);
				}
				if (bError)
				{
					AddMessage(stMsg + " " + StringsVisuGenerated.UnsupportedTargetVisuFeature_Error, Severity.Error, visualElement, iInputEventNr, iInputActionNr);
				}
				else
				{
					AddMessage(stMsg, Severity.Error, visualElement, iInputEventNr, iInputActionNr);
				}
            }
        }
    
        /// <summary>
        /// Returns false, after adding an error, for actions that are not
        /// IIntegratedVisuInputAction, so ProcessInputAction only receives actions its cast can
        /// handle.
        /// </summary>
        private bool IsAvailable(IInputAction inputAction, IVisualisationElement visualElement, int iInputEventNr, int iInputActionNr)
        {
            bool bAvailable = false;
            if(inputAction is IIntegratedVisuInputAction)
            {
                IIntegratedVisuInputAction integratedVisuInputAction = (IIntegratedVisuInputAction)inputAction;
                AddMessageIfNecessary(integratedVisuInputAction, visualElement, iInputEventNr, iInputActionNr, out bAvailable );
            }
            else
            {
                AddErrorMessage(StringsVisuGenerated.NoIIntegratedVisuInputAction_Error, visualElement, iInputEventNr, iInputActionNr );
            }

            return bAvailable;
        }

        /// <summary>
        /// Queries the action for the required variables (only called for the actions that are absolutely available)
        /// </summary>
        /// <param name="inputAction"></param>
        /// <param name="visualElement"></param>
        /// <param name="iInputEventNr"></param>
        /// <param name="iInputActionNr"></param>
        private void ProcessInputAction(IInputAction inputAction, IVisualisationElement visualElement, int iInputEventNr, int iInputActionNr, IVariablePreprocessor variablePreprocessor)
        {
            // The cast holds because RegisterInputVariables calls this only after IsAvailable
            // returned true, which requires IIntegratedVisuInputAction.
            IIntegratedVisuInputAction integratedVisuInputAction = (IIntegratedVisuInputAction)inputAction;

            IInputVariable[] inputVariables;
            // Actions implementing IIntegratedVisuInputAction2 also receive the project handle and
            // visual object; others use the base GetVariables.
            IIntegratedVisuInputAction2 integratedVisuInputAction2 = integratedVisuInputAction as IIntegratedVisuInputAction2;
            if (integratedVisuInputAction2 != null)
            {
                // extended interface that also passes the project handle and the visual object
                inputVariables = integratedVisuInputAction2.GetVariables(visualElement.VisualElem, variablePreprocessor, _createArguments.VisuContainingProjectHandle,_createArguments.VisualObject, _createArguments.OnlineApplication);
            }
            else
            {
                inputVariables = integratedVisuInputAction.GetVariables(visualElement.VisualElem, variablePreprocessor, _createArguments.OnlineApplication);
            }
            if (inputVariables != null && inputVariables.Length > 0)
            {
                for (int i = 0; i < inputVariables.Length; i++)
                {
                    // Variables whose required type prints as CONVERSION are skipped, as are those
                    // with a null or empty name; each remaining one goes through the
                    // ProcessVariable overload that reads its flags, using its own name as the
                    // expression.
                    if (inputVariables[i].RequiredType.Type != null &&
                        inputVariables[i].RequiredType.Type.ToString() == "CONVERSION")
                    {
                        // not needed
                    }
                    else if (!(string.IsNullOrEmpty(inputVariables[i].Name)))
                    {
                        this.ProcessVariable(inputVariables[i], inputVariables[i].Name,
                                             inputVariables[i].RequiredType, visualElement,
                                             iInputEventNr, iInputActionNr, variablePreprocessor);
                    }
                }
            }
            
			// method for validations of input variable collections
			if (integratedVisuInputAction.FinalCheckHasErrors(inputVariables, variablePreprocessor))
			{
				// FinalCheckHasErrors receives the full variable array, even when it is null or
				// empty; when it reports errors, AddMessageIfNecessary is reused to emit the
				// availability message and its bAvailable result is discarded.
				bool bAvailable = false;
				AddMessageIfNecessary(integratedVisuInputAction, 
                                      visualElement, iInputEventNr, iInputActionNr, out bAvailable);
			}
        }

        /// <summary>
        /// Called for every complete input element.
        /// </summary>
        private void ProcessComplexInput(IComplexInput complexInput, IVisualisationElement visualElement, IVariablePreprocessor variablePreprocessor)
        {
            // Goes through the property, so the collector is created on the first complex input.
            this.ComplexInputVariableCollector.ProcessComplexInput(complexInput, visualElement, variablePreprocessor);
        }

		#region Writable variable expected
		
		/// <summary>
		/// Produces a default error message because a writable variable is expected.
		/// </summary>        
		private void IssueWritableVariableExpectedError(IOnlineVarRefCreateArguments varArgs, IVisualisationElement elem, int iInputEventNr, int iInputActionNr)
		{
			// Reports the expression name held by varArgs, which is the text after client ID
			// substitution, preprocessing and parameter resolution, not the original text.
			Debug.Assert(varArgs != null, "varArgs != null");
			string stErrMsg = String.Format(StringsVisuGenerated.WritableVariableExpected_Error, varArgs.GetVariableName());
			AddErrorMessage(stErrMsg, elem, iInputEventNr, iInputActionNr);
		}
		
		private bool IsConstant(IOnlineVarRef onlVar)
		{
			// Treats a reference as constant only when it supports IOnlineVarRef6 and its
			// monitoring expression has a variable reference with a non-null ConstantValue; any
			// missing piece gives false, so such cases pass the writable requirement.
			Debug.Assert(onlVar != null, "onlVar != null");
			IOnlineVarRef6 onlVar6 = onlVar as IOnlineVarRef6;

			if (onlVar6 == null)
				return false;
			
			IMonitoringExpression me = onlVar6.GetMonitoringExpression();
			if (me == null)
				return false;

			return (me.VarRef != null && me.VarRef.ConstantValue != null);
		}

		#endregion
		
		/// <summary>
        /// This method generates the instance of IInputVariables and checks the syntax of the given expression.
        /// </summary>
        public void ProcessVariable(
			IInputVariable variable, 
			string stExpressionOrg, 
			InputVariableFlags flags, 
			IInputVariableType expectedType, 
			IVisualisationElement visualElement, 
			int iInputEventNr, 
			int iInputActionNr, 
			IVariablePreprocessor variablePreprocessor)
        {
			// expectedType may be null; then no type goes into the create arguments, and a plain
			// variable ends in the invalid-expression error at the end of the type check.
			ICompiledType requiredType = null;
            if (expectedType != null)
			{
                requiredType = expectedType.Type;
			}

			// The substituted text replaces stExpressionOrg, so every error message below shows
			// the expression with the client ID already replaced.
			stExpressionOrg = _visualizationData.ReplaceCurrentClientID(stExpressionOrg);
			
			// The visualization of this element is used both for parameter resolution and for
			// creating the online variable.
			IVisualisationIEC theVis = _visualizationData.GetVisualization(visualElement.VisualElementIEC);
			  
			IOnlineVarRefCreateArguments varArgs = _visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(stExpressionOrg, requiredType);

			// The optional preprocessor rewrite happens before the visualization resolves its
			// parameters, so resolution works on the rewritten arguments.
			IVariablePreprocessor2 variablePreprocessor2 = variablePreprocessor as IVariablePreprocessor2;
			if (variablePreprocessor2 != null)
			{
                varArgs =variablePreprocessor2.PreprocessVariableExpression(varArgs, visualElement);
			}
			
			// paramType stays None unless the visualization supports parameter access; only
			// ProcessedVisuLocalVariable changes the path taken below.
			VisualisationParameterType paramType = VisualisationParameterType.None;
			IVisualisationIECParameterAccess3 variablePreprocessor3 = theVis as IVisualisationIECParameterAccess3;
			
			if (variablePreprocessor3 != null)
			{
				varArgs = variablePreprocessor3.ResolveParameters(varArgs, out paramType);
			}			

			// Literals are handled completely by ProcessIfLiteral, including their errors; a
			// literal cannot satisfy a writable requirement, so it also gets the writable-expected
			// error when that flag is set.
			if (this.ProcessIfLiteral(variable, expectedType, visualElement, iInputEventNr, iInputActionNr, varArgs))
			{
				if ((flags & InputVariableFlags.WritableRequired) == InputVariableFlags.WritableRequired)
				{
					this.IssueWritableVariableExpectedError(varArgs, visualElement, iInputEventNr, iInputActionNr);
				}
				return;
			}

			// Both handlers turn any failure while creating or checking the reference into an
			// invalid-expression error on this element, so one bad expression does not stop the
			// registration of the others.
			try
			{
                IOnlineVarRef onlyVarRef = null;
				// For visu-local variables the reference comes from the visualization as
				// IOnlineVarRefProvider2, and no writable check is made on this path.
				if (VisualisationParameterType.ProcessedVisuLocalVariable == paramType)
				{
					Debug.Assert(variablePreprocessor3 != null);
					IOnlineVarRefProvider2 varRefProvider = variablePreprocessor3 as IOnlineVarRefProvider2;
					Utilities.Assert(varRefProvider != null, "varRefProvider != null");
					//	Creation is IOnlineVarRefProvider2's job, because the returned language elements
					//	types, where needed, are computed in the context of the client and are not obtainable here.
					onlyVarRef = varRefProvider.GetVarRef(varArgs);
				}
				else 
				{
					IExpression expression = null;
					// Complex expressions are parsed and registered in ProcessComplexExpression,
					// which does its own typing, so the type check below is skipped; like literals
					// they get the writable-expected error when writability is required.
					if (Utilities.IsComplexExpression(varArgs, out expression))
					{
						ProcessComplexExpression(variable, stExpressionOrg, visualElement, iInputEventNr, iInputActionNr, varArgs);
						if ((flags & InputVariableFlags.WritableRequired) == InputVariableFlags.WritableRequired)
						{
							this.IssueWritableVariableExpectedError(varArgs, visualElement, iInputEventNr, iInputActionNr);
						}
						return;
					}

                    // A writable requirement on a reference carrying a constant value adds an
                    // error, but the reference is still type-checked and registered below.
                    onlyVarRef = OnlineUtilities.CreateOnlineVariable(varArgs, _visualizationData, theVis);
					if ((flags & InputVariableFlags.WritableRequired) == InputVariableFlags.WritableRequired && this.IsConstant(onlyVarRef))
					{
						this.IssueWritableVariableExpectedError(varArgs, visualElement, iInputEventNr, iInputActionNr);
					}
				}
				
				if (expectedType != null)
                {
					ICompiledType effectiveType = null;
                    // Only type-compatible references are added to the result and attached to the
                    // requesting variable.
                    if (this.HasCorrectType(onlyVarRef, expectedType, out effectiveType))
                    {
                        this._inputVariables.Add(varArgs, onlyVarRef, visualElement.VisualElementIEC);
						if (variable != null)
						{
							variable.OnlineVarRef = onlyVarRef;
						}
					}
					else
					{
						// A non-null effectiveType means the reference has a known but
						// incompatible type; the message names the class from
						// DetermineRequiredTypeClass and the actual type, and the reference is
						// released since it is not stored.
						if (effectiveType != null)
						{
							// geänderte Fehlermeldung:
							TypeClass requiredTypeClass = this.DetermineRequiredTypeClass(expectedType);
							string stErrMsg = String.Format(StringsVisuGenerated.InvalidVariableType_Error, stExpressionOrg, requiredTypeClass, effectiveType);
							this.AddErrorMessage(stErrMsg, visualElement, iInputEventNr, iInputActionNr);
                            onlyVarRef.Release();
                        }
						else
						{
							// Wir haben entweder ein Literal oder eine Variable, die nicht in VisuElemInterface.dll
							// übersetzt werden kann. Letzteres muss uns eigentlich nicht mehr interessieren, denn
							// alle VisuElems sollten diese Informationen nun in Expression auf ExpressionSpan mappen.
							string stErrMsg = String.Format(StringsVisuGenerated.InvalidExpression_Error, stExpressionOrg);
							this.AddErrorMessage(stErrMsg, visualElement, iInputEventNr, iInputActionNr);
						}
					}
				}
				else
				{
					// With no expected type there is nothing to compare against, so the expression
					// is rejected and the reference created above is not added.
					string stErrMsg = String.Format(StringsVisuGenerated.InvalidExpression_Error, stExpressionOrg);
					this.AddErrorMessage(stErrMsg, visualElement, iInputEventNr, iInputActionNr);
				}
			}
			catch (InvalidVarRefException)
			{
				string stErrMsg = String.Format(StringsVisuGenerated.InvalidExpression_Error, stExpressionOrg);
				AddErrorMessage(stErrMsg, visualElement, iInputEventNr, iInputActionNr);
			}
			catch (Exception e)
			{
				// The exception text is appended in parentheses after the standard
				// invalid-expression message.
				string stErrMsg = String.Format(StringsVisuGenerated.InvalidExpression_Error, stExpressionOrg) +
				String.Format(" ({0})", e.Message);
				AddErrorMessage(stErrMsg, visualElement, iInputEventNr, iInputActionNr);
			}
        }

        /// <summary>
        /// Reads the flags from the variable when it implements IInputVariable2; otherwise,
        /// including a null variable, the flags are None and no writable check is made.
        /// </summary>
        public void ProcessVariable(IInputVariable variable, string stExpressionOrg, IInputVariableType expectedType, IVisualisationElement visualElement, int iInputEventNr, int iInputActionNr, IVariablePreprocessor variablePreprocessor)
        {
            InputVariableFlags flags = InputVariableFlags.None;
            IInputVariable2 varReq2 = variable as IInputVariable2;
            if (varReq2 != null)
            {
                flags = varReq2.Flags;
            }
            this.ProcessVariable(variable, stExpressionOrg, flags, expectedType, visualElement, iInputEventNr, iInputActionNr, variablePreprocessor);
        }


		/// <summary>
		/// Tries to derive the expected type only when the visualization has parameter access and
		/// the expression really contains visu-local parameters; the substituted copy is used just
		/// for typing, while the original arguments are what gets parsed. The parse uses the
		/// derived type class, or AnyType when none was found.
		/// </summary>
		private void ProcessComplexExpression(IInputVariable variable, string stExpressionOrg, IVisualisationElement visualElement, int iInputEventNr, int iInputActionNr, IOnlineVarRefCreateArguments onlineVarRefCreateArguments)
		{
			IVisualisationIEC theVis = _visualizationData.GetVisualization(visualElement.VisualElementIEC);			
			IOnlineVarRefProvider2 varRefProvider = theVis as IOnlineVarRefProvider2;
			IVisualisationIECParameterAccess3 parameterAccess = theVis as IVisualisationIECParameterAccess3;
						
			// Wir versuchen, den Typ aus dem Ausdruck zu berechnen. Hierzu versuchen wir, unsere Parameter im Ausdruck einzusetzen.
			ICompiledType requiredType = null;
            var requiredTypeClass = TypeClass.AnyType;
			
			if (parameterAccess != null)
			{			
				bool hasParameterInExpression = false;
				IOnlineVarRefCreateArguments substitutedArgs = parameterAccess.VisualisationParameters.ReplaceVisuLocalVariables(onlineVarRefCreateArguments, out hasParameterInExpression);
				if (hasParameterInExpression)
				{					
					Utilities.TryToDetermineExpressionType(substitutedArgs, varRefProvider, ref requiredType, ref requiredTypeClass);
				}	
			}

			OnlineExpressionException compileException = null;
			IOnlineExpression expression;
			expression = OnlineExpressionInterpreterAccess.Parse(onlineVarRefCreateArguments, requiredTypeClass, varRefProvider, out compileException);
            // A parse error is reported and nothing is registered; when its type is
            // OnlineNotSupported, the unsupported-feature note is appended.
            if (compileException != null)
            {
				string stErrMsg = String.Format(StringsVisuGenerated.InvalidExpression_Error1, stExpressionOrg, compileException.Message);
				
				if (compileException.Type != OnlineExpressionExceptionType.OnlineNotSupported)
				{
					AddErrorMessage(stErrMsg, visualElement, iInputEventNr, iInputActionNr);
				}
				else
				{
					AddErrorMessage(stErrMsg + " " + StringsVisuGenerated.UnsupportedTargetVisuFeature_Error, visualElement, iInputEventNr, iInputActionNr);
				}
				
				return;
            }
			PrereleaseChecks.Assert(expression != null, "No online expression returned");

			// When no type came from the parameters, the parsed expression's own resulting type is
			// used.
			if (requiredType == null)
			{
				requiredType = expression.ResultingCompiledType;
			}

			// The expression is announced to the online utilities together with the visualization
			// data before it is wrapped.
			OnlineUtilities.OnlineExpressionCreated(expression, _visualizationData);

			// The wrapper keeps the original text, and it is registered under the unsubstituted
			// arguments.
			IOnlineVarRef varRef = new LocalVisualizationExpressionVarRef(expression, requiredType, stExpressionOrg);
			this._inputVariables.Add(onlineVarRefCreateArguments, varRef, visualElement.VisualElementIEC);
			if (variable != null)
			{
			    variable.OnlineVarRef = varRef;
			}
		}		

        /// <summary>
        /// Returns false only when the variable name is not a constant; for any constant it returns
        /// true whether it registered the constant or added an error, so the caller stops
        /// processing in both cases.
        /// </summary>
        private bool ProcessIfLiteral(IInputVariable variable, IInputVariableType expectedType, IVisualisationElement visualElement, int iInputEventNr, int iInputActionNr, IOnlineVarRefCreateArguments onlineVarRefCreateArguments)
        {
            object constValue = null;
            TypeClass constValueType = TypeClass.AnyType;
			
            if (!ConstantChecker.IsConstant(onlineVarRefCreateArguments.GetVariableName(), out constValue, out constValueType))
            {
				return false;
            }

            // The constant's own class is passed as the desired class, so an expected type that
            // lists allowed classes accepts the constant when its class is in that list; e.g. a
            // list of Int and Real with a Real constant gives Real, while a Bool constant gives
            // None and an error.
            TypeClass requiredTypeClass = this.DetermineRequiredTypeClass(expectedType, constValueType);

            try
            {
                // AnyType means no restriction, so the constant keeps its own class.
                if (TypeClass.AnyType == requiredTypeClass)
                {
                    requiredTypeClass = constValueType;
                }
                if (requiredTypeClass != TypeClass.None)
                {
                    // The literal text is not used; only a possible exception matters, and it
                    // reaches the catch below, which reports the constant and the class it could
                    // not be converted to.
                    ConverterToIEC.GetLiteralText(constValue, requiredTypeClass);
                    IOnlineVarRef varRef = new ConstantOnlineVarRef(constValue, requiredTypeClass);
                    this._inputVariables.Add(onlineVarRefCreateArguments, varRef, visualElement.VisualElementIEC);
                    if (variable != null)
                    {
                        variable.OnlineVarRef = varRef;
                    }
                }
                else
                {
                    // None means the expected type admits no class for this constant, or no
                    // expected type was given.
                    string stErrMsg = String.Format(StringsVisuGenerated.InvalidExpression_Error, constValue);
                    AddErrorMessage(stErrMsg, visualElement, iInputEventNr, iInputActionNr);
                }
            }
			catch
			{
				string stErrMsg = String.Format(StringsVisuGenerated.InvalidConstantType_Error, constValue.ToString(), requiredTypeClass.ToString());
				AddErrorMessage(stErrMsg, visualElement, iInputEventNr, iInputActionNr);
			}
            return true;
        }

        private TypeClass DetermineRequiredTypeClass(IInputVariableType type)
        {
            // With AnyType as desired class, a type that only lists allowed classes yields AnyType
            // only when that list contains AnyType, and None otherwise.
            return DetermineRequiredTypeClass(type, TypeClass.AnyType);
        }

        private TypeClass DetermineRequiredTypeClass(IInputVariableType type, TypeClass desiredTypeClass)
        {
            // A concrete compiled type gives its own class; otherwise ANY classes map to the
            // widest concrete class: AnyNum and AnyReal to LReal, AnyInt to ULInt, AnyDate to
            // DateAndTime, and AnyType stays AnyType. Any other class, even a concrete one such as
            // Bool, yields desiredTypeClass only when IInputVariableType2 lists it, and None
            // otherwise.
            if (type == null)
            {
                return TypeClass.None;
            }
			if (type.Type != null)
			{
				return type.Type.Class;
			}
			TypeClass allowedTypeClass = type.AllowedTypeClass;
			switch (allowedTypeClass)
			{
				case TypeClass.AnyType:
					return TypeClass.AnyType;
				case TypeClass.AnyNum:
					return TypeClass.LReal;
				case TypeClass.AnyDate:
					return TypeClass.DateAndTime;
				case TypeClass.AnyInt:
					return TypeClass.ULInt;
				case TypeClass.AnyReal:
					return TypeClass.LReal;
				default:
					IInputVariableType2 varReq2 = type as IInputVariableType2;
					IInputVariableType2 intVarReq2 = varReq2;
					if (varReq2 != null && intVarReq2.AllowedTypeClasses != null)
					{
						foreach (TypeClass listTypeClass in intVarReq2.AllowedTypeClasses)
						{
							if (listTypeClass == desiredTypeClass)
							{
								return desiredTypeClass;
							}
						}
					}
					return TypeClass.None;
			}      
        }

		private bool HasCorrectType(IOnlineVarRef onlineVar, IInputVariableType expectedType, out ICompiledType effectiveType)
		{
			// Accepts anything when the expected type has neither a compiled type nor a
			// restriction beyond AnyType, leaving effectiveType null. Otherwise the effective type
			// comes from the reference's expression; when there is none the result is false with
			// effectiveType null, which ProcessVariable reports as an invalid expression rather
			// than a type mismatch.
			Debug.Assert(expectedType != null);
			effectiveType = null;
            if ((expectedType.Type == null) && (expectedType.AllowedTypeClass == TypeClass.AnyType))
            {
                return true;
            }

			if (onlineVar.Expression != null)
				effectiveType = onlineVar.Expression.Type;

			if (effectiveType == null)
			{
				return false;
			}
			// With a concrete expected type, compatibility is checked in the global scope of the
			// online application's compile context when both that scope and ICompiledType2 are
			// available, and with the plain IsCompatible otherwise.
			if (expectedType.Type != null)
			{				
				ICompiledType2 effType2 = effectiveType as ICompiledType2;
				ICompileContext cc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(_createArguments.OnlineApplication);
				IScope2 scope = cc == null ? null : (cc.CreateGlobalIScope() as IScope2);
				if(effType2 != null && scope != null)
				{
					return effType2.IsCompatible(expectedType.Type, scope);
				}
				else
				{
					return effectiveType.IsCompatible(expectedType.Type);
				}
			}
			else
			{
				// Bool and Bit accept each other; AnyInt and AnyNum also accept bit-string
				// classes, so e.g. a Word value passes an AnyInt requirement, while AnyReal
				// accepts only Real and LReal and AnyDate also accepts Time.
				TypeClass tc = effectiveType.Class;
				switch (expectedType.AllowedTypeClass)
				{
					case TypeClass.Bool:
					case TypeClass.Bit:
						return (tc == TypeClass.Bool || tc == TypeClass.Bit);
					case TypeClass.AnyBit:
						return (this.IsBitType(tc));
					case TypeClass.AnyDate:
						return (tc == TypeClass.Time || tc == TypeClass.Date || tc == TypeClass.TimeOfDay || tc == TypeClass.DateAndTime);
					case TypeClass.AnyInt:
						return (this.IsIntegerType(tc) || this.IsBitType(tc));
					case TypeClass.AnyNum:
						return (this.IsIntegerType(tc) || this.IsRealType(tc) || this.IsBitType(tc));
					case TypeClass.AnyReal:
						return (this.IsRealType(tc));
					default:
					{
						break;
					}
				} // switch
				// Any other expected class, such as a specific integer class, matches only when
				// IInputVariableType2 lists the effective class; the expected class itself is not
				// compared, so without a list the result is false.
				bool bIsValid = false;
				IInputVariableType2 varReq2 = expectedType as IInputVariableType2;
				if (varReq2 != null)
				{
					ICollection<TypeClass> allowedTypes = varReq2.AllowedTypeClasses;
					if (allowedTypes != null)
					{
						foreach (TypeClass listTypeClass in allowedTypes)
						{
							bIsValid = tc == listTypeClass;
							if (bIsValid)
							{
								break;
							}
						}
					}
				}
				return bIsValid;
			}
		}

        private bool IsBitType(TypeClass typeToCheck)
        {
            // The bit-string classes, Bit included.
            return typeToCheck == TypeClass.Bit || typeToCheck == TypeClass.Byte || typeToCheck == TypeClass.Word || typeToCheck == TypeClass.DWord || typeToCheck == TypeClass.LWord;
        }

        private bool IsIntegerType(TypeClass typeToCheck)
        {
            // The eight signed and unsigned integer classes from SInt to ULInt.
            return typeToCheck == TypeClass.SInt || typeToCheck == TypeClass.USInt || typeToCheck == TypeClass.Int || typeToCheck == TypeClass.UInt || typeToCheck == TypeClass.DInt || typeToCheck == TypeClass.UDInt || typeToCheck == TypeClass.LInt || typeToCheck == TypeClass.ULInt;
        }

        private bool IsRealType(TypeClass typeToCheck)
        {
            // Only the two floating-point classes.
            return typeToCheck == TypeClass.Real || typeToCheck == TypeClass.LReal;
        }

		private void AddErrorMessage(string stErrMsg, IVisualisationElement visualElement, int iInputEventNr, int iInputActionNr)
		{
			// Errors are recorded twice, against the element in the result object and as a
			// positioned message; warnings go only through AddMessage.
			this._inputVariables.AddError(visualElement.VisualElementIEC, stErrMsg);
			this.AddMessage(stErrMsg, Severity.Error, visualElement, iInputEventNr, iInputActionNr);
		}

		private void AddMessage(string stMessage, Severity severity, IVisualisationElement visualElement, int iInputEventNr, int iInputActionNr)
		{	
			// Encodes the element's top-level position (narrowed to short), the compile-position
			// and configured-input flags and the event and action numbers into one long position
			// for the message manager; only Warning goes to AddWarning, every other severity
			// becomes an error.
			var elementPosition = APEnvironment.CreateVisualSourcePosition();
			elementPosition.SetElementNumber((short) visualElement.TopLevelPosition);
			elementPosition.SetCompilePosition(true);
			elementPosition.SetConfiguredInput(true);
			elementPosition.ConfiguredInputEventNr = iInputEventNr;
			elementPosition.ConfiguredInputActionNr = iInputActionNr;
			
            long lI = elementPosition.Position;

            if (Severity.Warning == severity)
            {
                this._createArguments.VisuMessageManager.AddWarning(stMessage, lI);
            }
            else
            {
                this._createArguments.VisuMessageManager.AddError(stMessage, lI);
            }
		}

        #endregion

        #region IInputVariablesChecker Members

        /// <summary>
        /// Factory methods for expected types, one restricting by type class and one by a concrete
        /// compiled type.
        /// </summary>
        public IInputVariableType CreateInstance(TypeClass typeClass)
        {	
		    return new InputVariableType(typeClass);	
        }

        public IInputVariableType CreateInstance(ICompiledType type)
        {
			return new InputVariableType(type);
        }

        #endregion

        #region private-Attributes

        /// <summary>
        /// Arguments from creation of factory (g_theVisualisationFactory)
        /// </summary>
        private VisualisationFactoryCreateArguments _createArguments = null;
        /// <summary>
        /// Helper object, to determine the online type for string constants.
        /// </summary>
        private IConverterToIEC _converterToIEC = null;

		/// <summary>
		/// Result of the current registration, replaced on each RegisterInputVariables call and
		/// filled by ProcessVariable, ProcessIfLiteral, ProcessComplexExpression and
		/// AddErrorMessage.
		/// </summary>
		private InputVariables _inputVariables = null;
        /// <summary>
        /// Set only when the instance's data is the concrete VisualizationData type; supplies
        /// client ID replacement, visualizations and the create-argument factory.
        /// </summary>
        private VisualizationData _visualizationData = null;
        /// <summary>
        /// Created on first access through the ComplexInputVariableCollector property.
        /// </summary>
        private IComplexInputVariableCollector _complexInputVariableCollector;

        #endregion
    } //class InputVariablesChecker
} //namespace

using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject.Hotkeys.Obsolete;
using PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// 'CodeGenPart' that generates the input-handling implementation for PLC-Visualizations (in ST).
	/// </summary>
	public class STInputsGenerator
	{
		private CodeGenContext _cgContext;
		private protected ComplexInputsCache _complexInputsCache = new ComplexInputsCache();
		protected ComplexInputInstanceList _complexInputInstances;

        private bool _bOptimization = true;

		/// <summary>
		/// the variable declarations collected during the last code generation
		/// </summary>
		private VariableDeclarationTable_Textual _variablesToDeclare = null;


        private ColumnInputActions m_ColumnInputActions;

		/// <summary>Initializes a new instance of the <see cref="STInputsGenerator"/> class.</summary>
		/// <param name="cgCon">The context under which the code generation occured</param>
		/// <exception cref="ArgumentNullException"><paramref name="cgCon"/> was null.</exception>
		public STInputsGenerator(CodeGenContext cgCon)
		{
			if (cgCon == null)
			{
				throw new ArgumentNullException("cgCon");
			}
			_cgContext = cgCon;
			_complexInputInstances = new ComplexInputInstanceList(_cgContext.IdentifierGenerator);
		}

        /// <summary>
        /// Before calling GenerateLanguageModel one has to call this method
        /// The time to create ColumnInputActions in GenerateLanguageModel isn't acceptable
        /// This method can be used without a following call of GenerateLanguageModel too.
        /// Pay attention with the LifeTime of agruments especial theColumnInputActions, which is stored in internal variables
        /// Please call also SetOptimization
        /// </summary>
        /// <param name="theColumnInputActions">Object to store table of single InputActions</param>
        internal void SetColumnInputActions( ColumnInputActions theColumnInputActions )
        {
            m_ColumnInputActions = theColumnInputActions;
        }

        internal void SetOptimization( bool bOptimization )
        {
            _bOptimization = bOptimization;
        }

		/// <summary>
		/// Returns the variables which are declared in the generated code.
		/// Note: This info is available after calling <see cref="STInputsGenerator.GenerateLanguageModel"/>
		/// </summary>
		internal VariableDeclarationTable_Textual GetVariablesToDeclare()
		{
			return _variablesToDeclare;
		}

		/// <summary>Generates the language model.</summary>
		/// <param name="lUsedVariables">The local used variables.</param>
		/// <returns>the generated LanguageModel</returns>
		public string GenerateLanguageModel(List<string> lUsedVariables)
		{
			FlatVisualElementList flatElemAll = _cgContext.AllElementsFlat;

			InputsFbUtil inputsFb = new InputsFbUtil();
			VarInfo[] alreadyDeclaredVars = new VarInfo[0];
			if (_cgContext.InterfaceInfo != null)
			{
				inputsFb.AdditionalDeclarations = _cgContext.InterfaceInfo.InterfaceForInterfaceRedirection;
				alreadyDeclaredVars = _cgContext.InterfaceInfo.Variables;
			}

			VariableDeclarationTable_Textual varDecls = CollectVariablesToDeclare(alreadyDeclaredVars);

			InputsMethodContent methodInitialize = inputsFb["Initialize"];
			methodInitialize.AddMethodCode(-1, string.Format("SUPER^.Initialize({0});", InputsFbUtil.ParentVisuParameterVariable));

			InputActionsCodeOncePerVisuTable_Textual singletonCodeTable = new InputActionsCodeOncePerVisuTable_Textual();

            // Optimization -> calculate Index before; set Index to the copy into element instance
            List<string> OriginalIndexes = null;
            // With optimization on and compiler version at least 32.0.4, each element's
            // InstanceName is temporarily replaced by its array instance name so generated code
            // addresses the element through the array; OriginalIndexes keeps the old names in the
            // same order as flatElemAll.
            if (_bOptimization)
            {
                ElementInstanceNameHelper_Textual nameHelper = new ElementInstanceNameHelper_Textual(flatElemAll);
                OriginalIndexes = new List<string>();

                if ( CompilerVersions.GE_V32_0_4 )
                {
                    for (int iElem = 0; iElem < flatElemAll.Count; iElem++)
                    {
                        IVisualElem elem = flatElemAll[iElem].Element;
                        string instName = elem.InstanceName;
                        OriginalIndexes.Add(instName);
                        elem.InstanceName = nameHelper.GetArrayInstanceName(instName);
                    }
                }
            }

			// ElementIndexAll is set to the position in the flat list before the element's code is
			// generated, so the flat list is the single source of element numbering.
			for (int index = 0; index < flatElemAll.Count; index++)
			{
				IVisualElem element = flatElemAll[index].Element;
				flatElemAll[index].ElementIndexAll = index;
				GenerateInputForElement(
					element,
					flatElemAll[ index ].ElementIndexOrID,
					inputsFb,
					lUsedVariables,
					varDecls,
					_complexInputsCache, singletonCodeTable);
			}

            if ( CompilerVersions.GE_V33_1_0 && _cgContext.VisualObject.Hotkeys.ConfiguredHotkeys.Count > 0 )
            {
                STHotkeysCodeGeneration theHotKeysCG = new STHotkeysCodeGeneration(
                    _cgContext.VisualObject.Hotkeys, _cgContext.VisualObject.MetaObject,
                    inputsFb, singletonCodeTable, alreadyDeclaredVars, lUsedVariables,
                    (int)_cgContext.MajorLanguageModelVersion,
                    _cgContext.Identifiers );
                theHotKeysCG.GenerateCode( /* bForCheckingOnly: */ false );
            }

            // Switch back InstanceNames to original
            if (_bOptimization && CompilerVersions.GE_V32_0_4 )
            {
                for (int iElem = 0; iElem < flatElemAll.Count; iElem++)
                {
                    flatElemAll[iElem].Element.InstanceName = OriginalIndexes[iElem];
                }
            }


			// create complete code for 'initialize'-method
			methodInitialize.AddMethodCode(-1, singletonCodeTable.GetSingletonCode());


			// NOTE:
			// it is important to declare the instances after collecting the variables in the _varsToDeclare member.
			// so we know the used instance names.
			foreach (InputsMethodContent methConent in inputsFb.AllUsedMethods)
			{
				InputHandlingMethodVariables vars = varDecls[methConent.Method];
				if (!methConent.IsAlreadyDeclared())
				{
					methConent.Declare(vars);
				}
			}

			inputsFb.AdditionalDeclarations += _complexInputInstances.Declarations;

			// The VAR_INPUT block from the variable table is appended only for compiler version
			// 33.2.0 or later; older versions get only the interface redirection and complex input
			// instance declarations.
			if ( CompilerVersions.GE_V33_2_0 )
			{
				inputsFb.AdditionalDeclarations += varDecls.AdditionalDeclarations;
			}

			// remove old (-> obsolete) Language Model of element
			foreach (FlatVisualElementEntry entry in flatElemAll)
			{
				RemoveObsoleteLanguageModel(_cgContext.VisualObject.LanguageModelEntries, entry.Element, _cgContext.VisualObject.MetaObject.ProjectHandle);
			}


			StringWriter writer = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter(writer);
			try
			{
				inputsFb.CreateLanguageModel(xmlWriter, _cgContext.VisualObject, varDecls);
			}
			finally
			{
				_variablesToDeclare = varDecls; // save var-declarations (can be requested later via GetVariablesToDeclare())

				writer.Close();
				xmlWriter.Close();
			}

			// StringWriter.ToString still returns the buffered text after Close, so reading it
			// after the finally block is valid.
			return writer.ToString();
		}

		/// <summary>
		/// gets the created input instances(for idle time calculation)
		/// </summary>
		public ComplexInputInstanceList CreatedComplexInputInstances
		{
			get { return _complexInputInstances; }
		}



		private void RemoveObsoleteLanguageModel(GeneratedLanguageModelEntriesData visuGuids, IVisualElem elem, int nProjectHandle)
		{
			GeneratedElementLanguageModelEntriesData elemEntries = visuGuids.GetElementDataIfExisting(elem.Identification);
			if (elemEntries != null)
			{
				GenericFbDescription inputDesc = elemEntries.InputDescription;
				Debug.Assert(inputDesc != null);
				LanguageModelUtils.RemoveLanguageModelOfFbDesc(inputDesc, nProjectHandle);
			}
		}

		private VariableDeclarationTable_Textual CollectVariablesToDeclare(VarInfo[] alreadyDeclaredVars)
		{
			VariableDeclarationTable_Textual varDecls = new VariableDeclarationTable_Textual(alreadyDeclaredVars);
			// Sub-elements are processed only when a ColumnInputActions table was set, so
			// SetColumnInputActions has to be called before GenerateLanguageModel to take effect
			// here.
			varDecls.SetProcessSubElements(m_ColumnInputActions != null);
			varDecls.Collect(this._cgContext.AllElementsFlat.FlatElements, _cgContext);
			return varDecls;
		}



		private void GenerateInputForElement(
			IVisualElem elem, VisualElemIndexOrID elemIndexOrID,
			InputsFbUtil inputsFb, 
			List<string> lUsedVariables, 
			InputHandlingVariableDeclarationTable_Base varDecls, 
			ComplexInputsCache complexInputsCache,
			InputActionsCodeOncePerVisuTable_Textual singletonCodeTable)
		{
			IInputConfiguration inputconfig = null;
            // Without column input actions the configuration is resolved against the description
            // trees; with them the cheaper overload is used, since only the function block
            // interfaces are regenerated.
            if( m_ColumnInputActions == null )
                inputconfig = Utilities.GetInputConfiguration( elem, _cgContext.DescriptionTrees );
            else
                // The DescriptionTree is not necessary to regenerate the fb interfaces
                // We need us Time. Optimization
                inputconfig = Utilities.GetInputConfiguration( elem );


			// Elements without configured input still report through GetElementInfo when standard
			// input handling is on: their case branch returns 1 immediately.
			if (!LanguageModelUtils.HasConfiguredInputByInputConfiguration(inputconfig)) // find all elements with no inputhandling at all
			{
				if (inputconfig.StandardInputhandling)
				{
					inputsFb["GetElementInfo"].AddMethodCode( elemIndexOrID._iElemIndex, "GetElementInfo := 1; RETURN;");
				}
				return; // nothing to generate ...
			}

			// we have some configured inputs to handle

			// first generate stuff for the simple input-events:
			STElementInputsGenerator elemGen = new STElementInputsGenerator(
                inputsFb, _complexInputInstances, elem, inputconfig, elemIndexOrID, varDecls,
                Common.GetVisuInputFbName(_cgContext.VisualObject.MetaObject.Name), complexInputsCache, 
				singletonCodeTable);
            elemGen.SetColumnInputActions( m_ColumnInputActions );


			elemGen.GenerateCode(lUsedVariables, _cgContext);

		}


		#region class STElementInputsGenerator
		private class STElementInputsGenerator
		{

			private InputsFbUtil _inputsTable;

			private IVisualElem _elem;

			private ComplexInputInstanceList _complInstList;


			private InputHandlingVariableDeclarationTable_Base _varDeclarations;
			private string _stInputFbName;

			private ComplexInputsCache _complexInputsCache;

			private VisualSourcePosition _sourcePosBase = null;

			private IInputConfiguration _inputconfig = null;

			private InputActionsCodeOncePerVisuTable_Textual _singletonCode;

			private VisualElemIndexOrID _elemIndexOrID;

            private ColumnInputActions m_ColumnInputActions;

			/// <summary>Initializes a new instance of the <see cref="STElementInputsGenerator"/> class.</summary>
            public STElementInputsGenerator(InputsFbUtil inputs, ComplexInputInstanceList instList, IVisualElem elem, IInputConfiguration inputconfig, VisualElemIndexOrID elemIndexOrID, InputHandlingVariableDeclarationTable_Base varDecls, string stInputFbName, ComplexInputsCache complexInputsCache, InputActionsCodeOncePerVisuTable_Textual singletonCode)
			{
				Debug.Assert(inputs != null);
				Debug.Assert(varDecls != null);
                Debug.Assert(elemIndexOrID._iElemIndex >= 0);
				Debug.Assert(stInputFbName != null && stInputFbName.Length > 0);
				Debug.Assert(complexInputsCache != null);
				Debug.Assert(singletonCode != null);

				_stInputFbName = stInputFbName;
                _elemIndexOrID = elemIndexOrID;
				_varDeclarations = varDecls;
				_inputsTable = inputs;
				_elem = elem;
				_inputconfig = inputconfig;
				_complInstList = instList;
				_complexInputsCache = complexInputsCache;
				_singletonCode = singletonCode;

                _sourcePosBase = VisualSourcePosition.GetCompilePositionForElement(elemIndexOrID);
				_sourcePosBase.ConfiguredInput = true;
			}

            internal void SetColumnInputActions( ColumnInputActions theColumnInputActions )
            {
                m_ColumnInputActions = theColumnInputActions;
            }

			/// <summary>Generates the needed source-code for input handling and adds it to the according variables.</summary>
			/// <param name="lUsedVariables">List of used variables.</param>
			/// <param name="cgContext">The CodeGenContext.</param>
			internal void GenerateCode(List<string> lUsedVariables, CodeGenContext cgContext)
			{
				Debug.Assert(lUsedVariables != null);
				Debug.Assert(cgContext != null);

				IInputEvent[] events = _inputconfig.InputEvents;
				IComplexInput[] complexInputs = _inputconfig.ComplexInputs;


				/// iterate over all IInputEvents:
				int iEvent = 0;
				// The event number counts only events that produced code, so event numbers in
				// source positions skip events without actions; for example, with events A (no
				// actions), B and C, B gets 0 and C gets 1.
				foreach (IInputEvent ev in events)
				{
					if (GenerateCodeForInputEvent(ev, iEvent, lUsedVariables, cgContext))
					{
						iEvent++;
					}
				}


				/// iterate over all ComplexInputs:
				foreach (IComplexInput inp in complexInputs)
				{
					GenerateCodeForComplexInput(inp);
				}
			}




			/// <summary>Generates the source-code for singe input event.</summary>
			/// <param name="ev">The IInputEvent.</param>
			/// <param name="iEvent">The index of the IInputEvent within the configuration.</param>
			/// <param name="lUsedVariables">List of used variables.</param>
			/// <param name="cgContext">The code generation context.</param>
			/// <returns>whether a the IInputEvent was to generate code for</returns>
			private bool GenerateCodeForInputEvent(IInputEvent ev, int iEvent, List<string> lUsedVariables, CodeGenContext cgContext)
			{
				Debug.Assert(_sourcePosBase != null);
				Debug.Assert(cgContext != null);

				if (ev.Actions.Length == 0) // handle only inputevents with actions configured
				{
					return false;
				}

				Debug.Assert(_inputsTable[ev.MethodName] != null);

				VisualSourcePosition visSourcePos = (VisualSourcePosition)_sourcePosBase.Clone();
				visSourcePos.ConfiguredInputEventNr = iEvent;




				// iterate over all input-actions in the event
				int iAction = 0;
				foreach (IInputAction action in ev.Actions)
				{
					VisualSourcePosition theSourcePos = (VisualSourcePosition)visSourcePos.Clone();
					theSourcePos.ConfiguredInputActionNr = iAction;

					//  test for IInputActionHasDeclaration
					if ( ReflectionHelper.CheckImplementsInterface( action, typeof( IInputActionHasDeclaration ).FullName ) &&
                        !ReflectionHelper.CheckImplementsInterface(action, typeof(IInputActionHasDeclaration2).FullName)
                        )
					{
						string strPragmaError = string.Format("{0}{{error '{1}' show_compile}}", theSourcePos.PositionPragma, Strings.Error_InputActionNoLongerSupportedDueToInterfaces );
						_inputsTable[ev.MethodName].AddMethodCode( -1, strPragmaError );

						continue;
					}


					// Code needed once per visualization is registered before the action's own
					// code, and the table decides whether this action's snippet was already added.
					_singletonCode.InsertCodeIfNeeded(action);

					InputHandlingMethodVariables mthVariables = _varDeclarations[ev.MethodName];
					Debug.Assert(mthVariables != null);
					IVariableToDeclare[] currentTreeNodeVars = mthVariables.GetVariablesToDeclare(action);

					IVariableToDeclare[] allVarsToDeclare = _varDeclarations.GetVariablesToDeclare(action);



					IInputCodeGenerationData codeGenData = new InputActionCodeGenerationData_Textual(cgContext.VisualObject.MetaObject.ProjectHandle, cgContext.VisualObject.MetaObject.ObjectGuid, theSourcePos.Position, _elem, currentTreeNodeVars, allVarsToDeclare, (int) cgContext.MajorLanguageModelVersion);
					string strCode = action.GenerateSTCode(codeGenData);



					if (strCode != null && strCode.Length > 0)
					{

                        if( CompilerVersions.GE_V33_1_0 )
                        {
                            strCode = theSourcePos.PositionPragma + strCode;
                        }

						_inputsTable[ev.MethodName].AddMethodCode(_elemIndexOrID._iElemIndex, strCode);


						VariableExpressionCollector col = new VariableExpressionCollector(strCode, false);
						col.Collect();
						lUsedVariables.AddRange(col.CollectedExpressions);

                        if( m_ColumnInputActions != null )
                        {
                            m_ColumnInputActions.AddColumnInputAction( new ColumnInputAction(
                                                                            ev.MethodName,
                                                                            strCode,
                                                                            _elem,
                                                                            col.CollectedExpressions)
                                                                        );
                        }
					}

					// The action number also counts actions that produced empty code, but not
					// actions rejected by the interface check above.
					++iAction;
				}

				return true;
			}


			/// <summary>Generates the source-code for a complex input.</summary>
			/// <param name="inp">The complex input handling object.</param>
			private void GenerateCodeForComplexInput(IComplexInput inp)
			{
				// The instance is registered even if its implementation turns out to be missing
				// below, so its declaration is still emitted.
				string strComplexInputInstance = _complInstList.AddInstance(_elem, _stInputFbName, inp);

				string strInitMethodName = "Initialize";
				InputsMethodContent methItem = _inputsTable[strInitMethodName];
				ComplexInputFbWrapper wrapper = _complexInputsCache.GetByFbName(inp.ImplementationName);

				if (wrapper == null)
				{
					string strErrComplexInputTypeNotRegInCompiler = null;

					string strComplexInputLocalizedName = inp.Name;

					IComplexInput3 complInput3 = inp as IComplexInput3;
					if( complInput3 != null )
					{
						strComplexInputLocalizedName = complInput3.LocalizedName;
					}

					strErrComplexInputTypeNotRegInCompiler = string.Format(Strings.Error_ComplexInputNotInstalled_Pattern, strComplexInputLocalizedName);

					string strAppendToStatement = string.Format("{{error '{0}' show_compile}}", strErrComplexInputTypeNotRegInCompiler);
					methItem.AddMethodCode(-1, strAppendToStatement);

					// cannot handle the input-implementation
					//  -> add an error pragma to the initialize-method, so that we get a compiler error
					//  -> return with this error handling procedure, do not call other methods in this complex input
					return;
				}
				if (wrapper.HasMethod(strInitMethodName))
				{
					// Initialize is forwarded only if the wrapped block has it; when it takes an
					// owning-element parameter, 0 is passed.
					methItem.AddMethodCode(-1, string.Format("{0}.{1}({2});", strComplexInputInstance, strInitMethodName, wrapper.HasOwningElementInitializeParameter() ? "0" : ""));
				}

				// get expression to get method-pointer for redirected methods
				InputMethodCallForwarder_Textual mthForwarder = new InputMethodCallForwarder_Textual(wrapper);
				foreach (string strMethodName in wrapper.NeededEventMethods)
				{
					string strFwdCall = mthForwarder.ForwardCall(strComplexInputInstance, strMethodName);

					methItem = _inputsTable[strMethodName];
					methItem.AddMethodCode(_elemIndexOrID._iElemIndex, strFwdCall);
				}
			}

		}



		#endregion
	}


	/// <summary>
	/// Collects the code that is needed only once per visualization.
	/// </summary>
	internal class InputActionsCodeOncePerVisuTable_Textual : InputActionsCodeOncePerVisuTableBase
	{
		private StringBuilder _sbCode = new StringBuilder(5000);

		protected override void AddCodeSnippet(string snippet)
		{
			_sbCode.AppendLine(snippet);
		}

		public string GetSingletonCode()
		{
			return _sbCode.ToString();
		}
	}



	/// <summary>Class which contains all the variables that have to be declared in the VisualElement input-handling St code.</summary>
	internal class VariableDeclarationTable_Textual : InputHandlingVariableDeclarationTable_Base
	{
		/// <summary>
		/// Creates a new instance of this class
		/// </summary>
		/// <param name="alreadyDeclaredVars">an array containing all variables which where alerady declared by an InputInterface assigned to the Visualisation</param>
		public VariableDeclarationTable_Textual(VarInfo[] alreadyDeclaredVars)
			: base(alreadyDeclaredVars)
		{
			// Locked names are reserved first so that variables generated later cannot take them.
			foreach ( string strVariableName in InputsFbUtil.GetLockedVariables() )
			{
				this.DeclareUnique( strVariableName );
			}
		}

		protected override string MethodByHotkey(IHotkey hotkey)
		{
			return InputsFbUtil.GetMethodByHotkey(hotkey);
		}

        /// <summary>
        /// Declaration Code for VAR_INPUT section in VisuFB
        /// </summary>
        public string AdditionalDeclarations
        {
            get
            {
                StringBuilder additionalCode = new StringBuilder( 400 );

                additionalCode.AppendLine( "VAR_INPUT" );
                
                // Only the first name and first initial value of each variable are emitted, even
                // if a declaration holds several names.
                foreach ( var inputAction2Vars in _action2FbVariables.Values )
                {
                    foreach ( IVariableToDeclare varDeclr in inputAction2Vars )
                    {
                        additionalCode.Append( string.Format( "{0} : {1}", varDeclr.VariableNames[ 0 ], varDeclr.Type ) );
                        if ( varDeclr.InitialValues != null && !string.IsNullOrEmpty( varDeclr.InitialValues[ 0 ] ) )
                            additionalCode.AppendLine( string.Format( " := {0};", varDeclr.InitialValues[ 0 ] ) );
                        else
                            additionalCode.AppendLine( ";" );
                    }
                }

                additionalCode.AppendLine( "END_VAR" );

                return additionalCode.ToString();
            }
        }


	}



	/// <summary>This class represents a collection of the code for one Input-FB method.</summary>
	internal class InputsMethodContent
	{
		#region ivars

		/// <summary>
		/// the name of the method
		/// </summary>
		private string _stMethod;

		/// <summary>
		/// the local variables needed for ths method
		/// </summary>
		private InputHandlingMethodVariables _varsToDeclare = null;

        /// <summary>
        /// the code of the method
        /// </summary>
        private SortedList<int, string> _content = new SortedList<int, string>();

        /// <summary>
        /// The SortedList doesn't except same keys
        /// collect code first in list and combine it with inverse index
        /// </summary>
        private List<string> _codeForAllElems = new List<string>();

		#endregion ivars

		#region public methods

		public InputsMethodContent(string stMethod)
		{
			if (stMethod == null)
			{
				throw new ArgumentNullException("stMethod");
			}

			_stMethod = stMethod;
		}

		public void AddMethodCode(int iElemNr, string stCode)
		{
			if (stCode == null)
			{
				throw new ArgumentNullException("stCode");
			}

            // An element number of -1 marks code for all elements, which goes before the CASE; any
            // other number becomes a branch of the CASE on the element number variable.
            if( iElemNr == -1 )
            {
                _codeForAllElems.Add( stCode );
            }
            else
            {

			    string strElemCaseContent;
			    // The sorted list rejects duplicate keys, so code for an element that already has
			    // a branch is appended to that branch after a newline.
			    if( _content.TryGetValue(iElemNr, out strElemCaseContent) )
			    {
				    _content[iElemNr] = string.Format("{0}{1}{2}", strElemCaseContent, Environment.NewLine, stCode);
			    }
			    else
			    {
				    _content.Add( iElemNr, stCode );
			    }
            }
		}

		// get the complete code content of this method
		public string GetImplementation()
		{
			StringBuilder sb = new StringBuilder( 100 * _codeForAllElems.Count );


            // Fix FENVAVEL-77023
            StringBuilder sbPre = new StringBuilder();
            foreach ( string strCode in _codeForAllElems )
            {
                sb.AppendLine( strCode );

                // Any __PROPERTYINFO(...); calls are copied into an IF FALSE block placed before
                // the whole method body; that block is never executed at runtime.
                WorkaroundForFenvavel77023( sbPre, strCode );
            }

			if (_content.Count > 0)
			{
				sb.EnsureCapacity(sb.Capacity + 200 * _content.Count);

				sb.AppendLine(string.Format("CASE {0} OF", InputsFbUtil.ElemNrVariable));

				// The sorted list yields branches in ascending element number, independent of
				// insertion order.
				foreach (KeyValuePair<int, string> info in _content)
				{
					sb.AppendLine(string.Format("\t{0}:", info.Key));
					sb.Append(info.Value);
				}

				sb.AppendLine("END_CASE");
			}

            return sbPre.ToString() + sb.ToString();
		}

        private static void WorkaroundForFenvavel77023(StringBuilder sb, string st)
        {
            if (VisualizationProfileVersions.GE_V35_18)
            {
                // The greedy pattern matches from the first __PROPERTYINFO( to the last ");" on a
                // line, so several calls on one line come out as a single match.
                MatchCollection matches = Regex.Matches(st, @"__PROPERTYINFO\(.*\);");

                if (matches.Count > 0)
                {
                    sb.AppendLine("IF FALSE THEN");
                    foreach (Match match in matches)
                    {
                        sb.AppendLine(match.Value);
                    }
                    sb.AppendLine("END_IF");
                }
            }
        }

		// get the declaration of this method
		public string GetDeclaration(InputHandlingVariableDeclarationTable_Base vars)
		{
			StringBuilder sb = new StringBuilder( 200 );

			sb.Append(InputsFbUtil.GetDeclaration(_stMethod));

			if (vars != null && vars.UsingInstanceLazies(_stMethod))
			{
				sb.Insert(0, string.Format("{{attribute '{0}'}}", Core.LanguageModel.CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES));
			}

			if ( VisualizationProfileVersions.GE_V35_18 )
			{
				sb.Insert( 0, "{warning disable C0394}\r\n" );
			}

			if (_varsToDeclare != null)
			{
				ICollection<IVariableToDeclare> allVarsToDeclare = _varsToDeclare.AllVariablesToDeclare;
				sb.EnsureCapacity(sb.Capacity + allVarsToDeclare.Count * 100);

				sb.AppendLine("{implicit}");
				sb.AppendLine("VAR");
				GetDeclaration_AddAllVariablesToDeclare(sb, allVarsToDeclare);
				foreach (InputHandlingArrayDeclaration varToDeclare in _varsToDeclare.ArrayDeclarations)
				{
					sb.AppendLine(string.Format("{0} : ARRAY[{1}..{2}] OF {3};", varToDeclare.VariableName, varToDeclare.LowerBound, varToDeclare.UpperBound, varToDeclare.BaseType));
				}

				sb.AppendLine("END_VAR");
			}

			return sb.ToString();
		}
		static private void GetDeclaration_AddAllVariablesToDeclare(StringBuilder sb, ICollection<IVariableToDeclare> allVarsToDeclare)
		{
			// Create the declarations
			// Be aware of signal arrays!
			// The zero position belongs to the plain signal
			foreach (IVariableToDeclare varToDeclare in allVarsToDeclare)
			{
				// Signal-array entries are skipped here; they are declared through
				// ArrayDeclarations, where position zero holds the plain signal.
				if (varToDeclare.ArrayDeclaration != InputHandlingArrayDeclaration.UsesArrayDeclarationSignal)
				{
					string[] initialVals = varToDeclare.InitialValues;
					// Every declaration needs as many names as Count, and, when initial values are
					// given, as many values; for example, Count 3 with two names throws.
					if (varToDeclare.VariableNames.Length != varToDeclare.Count || (initialVals != null && initialVals.Length != varToDeclare.Count))
					{
						throw new ArgumentException("Invalid IVariableToDeclare. See specification of the interface");
					}
					GetDeclaration_AddVariableToDeclare(sb, varToDeclare);
				}
			}
		}
		static private void GetDeclaration_AddVariableToDeclare(StringBuilder sb, IVariableToDeclare var)
		{
			string[] initialVals = var.InitialValues;
			for (int vIndex = 0; vIndex < var.Count; vIndex++)
			{
				string varName = string.Format("{0} : {1}", var.VariableNames[vIndex], var.Type);
				if (initialVals != null)
				{
					// Inside an initial value array a null entry is rejected, while an empty
					// string means no initializer.
					if (initialVals[vIndex] == null)
					{
						throw new ArgumentNullException("initialVals");
					}
					if (initialVals[vIndex] != string.Empty)
					{
						varName = string.Format("{0} := {1}", varName, initialVals[vIndex]);
					}
				}
				varName += ";";
				sb.AppendLine(varName);
			}
		}

		#endregion public methods

		/// <summary>
		/// returns the name of th eStructurd Text method
		/// </summary>
		public string Method
		{
			get
			{
				return _stMethod;
			}
		}

		internal bool IsAlreadyDeclared()
		{
			return _varsToDeclare != null;
		}

		internal void Declare(InputHandlingMethodVariables mthVars)
		{
			_varsToDeclare = mthVars;
		}
	}
}

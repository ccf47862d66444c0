using System;
using System.Diagnostics;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisuGenerated;

using System.Collections.Generic;
using System.Windows.Forms;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Input action that switches the operator display language to the stored language name, both
    /// in generated controller code and when run in the integrated display.
    /// </summary>
    [TypeGuid("{0B465B1A-56F7-4156-AF53-EE076758CD13}"), StorageVersion("3.3.0.0")]
    public class ChangeLanguageInputAction : GenericObject2, IValidatableInputAction, IFindReplace, IInputActionHasDeclaration,
        IInputActionHasDeclaration2,
        IIntegratedVisuInputAction, IInputAction2, IInputAction3, IInputActionHasDeclaration3, IInputAction4
    {
        /// <summary>
        /// One-character string holding '\0', appended in Execute so the stored name matches the
        /// form kept in the client's global data.
        /// </summary>
        private static readonly string NULL_CHAR = new string(new char[1] { '\0' });

        [DefaultSerialization("ChangeLanguage")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.0.0")]
        string _stLanguage;

        public string Language
        {
            get 
            {
                return _stLanguage;
            }
            internal set
            {
                _stLanguage = value;
            }
        }

        public override string ToString()
        {
            return _stLanguage;
        }

        #region IInputAction members

        /// <summary>
        /// Emits an ST block that changes the language only when it differs from the current one
        /// and then forces a full repaint. With Language "de" the test reads: IF
        /// pClientDataTemp^.GlobalData.CurrentLanguage &lt;&gt; 'de' THEN. The name is inserted
        /// between quotes without escaping, so a quote in it ends up in the ST code as is.
        /// </summary>
        public string GenerateSTCode(IInputCodeGenerationData data)
        {
            ILibraryIdentifiers libIds = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libIds != null);

            var is33 = CompilerVersions.GE_3_3_1_0;
            var clientDataStr = "pClientDataTemp";
            var owningElementStr = "m_OwningElement";
            StringBuilder sb = new StringBuilder(250);
            if (data is IInputCodeGenerationData2)
            {
                var data2 = (IInputCodeGenerationData2)data;
                if (is33)
                    clientDataStr = data2.SpecialVariables.ClientDataVariable;
                else
                {
                    Debug.Assert(data2.DeclaredVariables.Length == 1);
                    Debug.Assert(data2.DeclaredVariables[0].Count == 1);
                    clientDataStr = data2.DeclaredVariables[0].VariableNames[0];               
                    owningElementStr = data2.SpecialVariables.OwningElementVariable;	
                }
            }
            // Older compilers need the pointer fetched from the owning element before the IF that
            // dereferences it.
            if (!is33)
                sb.AppendLine(string.Format("{0} := {1}.GetClientData();", clientDataStr, owningElementStr));
            sb.AppendLine(string.Format("IF {0}^.GlobalData.CurrentLanguage <> '{1}' THEN", clientDataStr, Language));
            sb.AppendLine(string.Format("\t{0}({1},'{2}');", libIds.VisuFctChangeLanguage, clientDataStr, Language));
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4))
                sb.AppendLine(string.Format("{1}(ADR({0}^.Flags), {2}.FullRepaint);", clientDataStr, libIds.Visu_FctSetByteFlag, libIds.Visu_StateFlags));
            else
                sb.AppendLine(string.Format("{1}({0});", clientDataStr, libIds.Visu_FctInvalidateAll));
            sb.AppendLine("END_IF");
            return sb.ToString();
        }

        /// <summary>
        /// Nothing in the panel can be invalid, so saving is always allowed.
        /// </summary>
        public bool Validate(Control control, ref string stMessage, ref Control failedControl)
        {
            return true;
        }

        /// <summary>
        /// Both Save and Load accept only a ChangeLanguageInputActionControl and throw for null or
        /// any other control.
        /// </summary>
        public void Save(Control control)
        {
            if (control == null)
            {
                throw new System.ArgumentNullException("control");
            }
            if (!(control is ChangeLanguageInputActionControl))
            {
                throw new System.ArgumentException("control");
            }

            ChangeLanguageInputActionControl ctrlCLIAC = (ChangeLanguageInputActionControl)control;
            this._stLanguage = ctrlCLIAC.Language;
        }

        public void Load(Control control, IVisualElem elem)
        {
            if (control == null)
            {
                throw new System.ArgumentNullException("control");
            }
            if (!(control is ChangeLanguageInputActionControl))
            {
                throw new System.ArgumentException("control");
            }

            ChangeLanguageInputActionControl ctrlCLIAC = (ChangeLanguageInputActionControl)control;
            ctrlCLIAC.Language = this._stLanguage;
        }

        #endregion

        #region IFindReplace members
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // One searchable block covering the language name, starting at offset 0.
            SearchableTextBlock[] blocks = new SearchableTextBlock[1];
            blocks[0] = new SearchableTextBlock();
            blocks[0].Text = this._stLanguage;
            blocks[0].PositionIds = new long[] { -1L, 0 };
            blocks[0].PositionOffsets = new int[] { 0, 0 };
            return blocks;
        }

        /// <summary>
        /// The position is split into an id and a character offset within the language name; the id
        /// is not used because there is only one block. Remove throws ArgumentOutOfRangeException
        /// when offset plus length runs past the end of the name.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long nPosId;
            short nRealPos;
            PositionHelper.SplitPosition(nPosition, out nPosId, out nRealPos);

            string stExpression = _stLanguage;
            stExpression = stExpression.Remove(nRealPos, nLength);
            stExpression = stExpression.Insert(nRealPos, stReplacement);
            _stLanguage = stExpression;
        }
        #endregion

        #region IInputActionHasDeclaration members

        /// <summary>
        /// Generates a local declaration snippetusable in the base editor for that IInputAction.
        /// </summary>
        /// <param name="elem">the owning element</param>
        /// <returns>The generated declaration string</returns>
        public string GenerateDeclarationSnippet(IVisualElem elem)
        {
            ILibraryIdentifiers libIds = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libIds != null);

            // Declares pClientDataTemp, the default pointer name GenerateSTCode uses when no
            // declared variable is passed in.
            return string.Format("pClientDataTemp: POINTER TO {0};\r\n", libIds.VisuStructClientData);
        }

        /// <summary>
        /// Gets variables the IInputAction instance wants to declare as user variables.
        /// These are going to be added to the user variable list of the
        /// Inputcontrol message.
        /// </summary>
        /// <param name="elem">the owning element</param>
        /// <returns>a list of variables the InputAction wants to declare</returns>
        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
        {
            if (CompilerVersions.GE_3_3_1_0)
                return new IVariableToDeclare[0];
            ILibraryIdentifiers libIds = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libIds != null);

            return new IVariableToDeclare[] { 
                     new InputVariableToDeclare(String.Format("POINTER TO {0}", libIds.VisuStructClientData))
                };        
        }
        #endregion

        #region IIntegratedVisuInputAction
        /// <summary>
        /// Allows to find out if the object implementing this iterface can be
        /// executed in the current context. This method is called in precompile
        /// time.
        /// </summary>
        /// <param name="visualElem">Visual element</param>
        /// <param name="variablePreprocessor">Context for variable operations</param>
        /// <param name="guidApplication">GUID of application context</param>
        public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            //Nothing to do, but this method is required by the Interface
        }
        /// <summary>
        /// Determines whether the input action is available in a Precompiled visualization and specifies the corresponding error message.
        /// The input action might require the correct context to be available (e.g. disabled if a specific library is used).
        /// </summary>
        public IIntegratedVisuInputActionAvailability Available
        {
            get
            {
                return IIntegratedVisuInputActionAvailability.Available;
            }
        }
        /// <summary>
        /// The message to display if <see cref="Available"/> is
        /// not <see cref="IIntegratedVisuInputActionAvailability.Available"/>.
        /// </summary>
        public string Message
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Called after the check phase. Returns a list of input variables to be used for the execution of the input action, or null.
        /// </summary>
        /// <param name="visualElem">Visual element</param>
        /// <param name="variablePreprocessor">Context for variable operations</param>
        /// <param name="guidApplication">GUID of application context</param>
        public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            return null;
        }
        /// <summary>
        /// Checks the selected variables in a final check.
        /// </summary>
        /// <param name="variables">the list of input variables</param>
        /// <param name="variablePreprocessor">Context for variable operations</param>
        /// <returns></returns>
        public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
        {
            return false;
        }

        /// <summary>
        /// Execute the action for the given arguments.
        /// </summary>
        /// <remarks>
        /// The exceptions thrown will be caught and displayed to the user.
        /// <para>
        /// Threadsafe - may be executed from different threads.
        /// </para>
        /// </remarks>
        /// <param name="arguments">the input parameter set for the input action execution</param>
        /// <param name="onlineManager">the Online class</param>
        /// <param name="variables">input variables</param>
        /// <param name="variablePreprocessor">context for variable operations</param>
        public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
        {
            // The field is copied so that a Replace or Save running concurrently cannot change the
            // value partway through this method.
            string stLanguage = _stLanguage;        // copy it to local 
            // Appends the terminator only when it is missing, so a name already ending in '\0' is
            // left as it is.
            if (!stLanguage.EndsWith(NULL_CHAR))
            {
                stLanguage += NULL_CHAR;
            }

            IVisuStructGlobalClientData globalData = arguments.ClientData.Get_globaldata();
            // Nothing is written and no repaint is requested when the language is already active.
            if (!stLanguage.Equals(globalData.Get_currentlanguage()))
            {
                globalData.Set_currentlanguage(stLanguage);
                var globalContext = arguments.GeneratedVisualizationInstance.GlobalContext;
                var proxy = globalContext as IVisuGlobalContextProxy;
                if (proxy != null)
                {
                    // The flags are passed by wrapper so that Visu_FctSetByteFlag can modify them;
                    // the result is written back to the client data.
                    short flags = arguments.ClientData.Get_flags();
                    var flagsW = new PELTELOR.ElreVia.ConvertedIECCode.ShortWrapper(flags);
                    short fullrepaint = (short)arguments.EnumValueLookup.GetEnumValue("Visu_StateFlags", "FullRepaint");
                    proxy.Visu_FctSetByteFlag(flagsW, fullrepaint, globalContext);
                    flags = flagsW.value;
                    arguments.ClientData.Set_flags(flags);
                }
                else
                {
                    // A repaint cannot be requested without the proxy. The exception is thrown
                    // after the language has already been set.
                    throw new IntegratedVisuInputActionException("Global context parameter is no IGlobalContextProxy");
                }
            }
        }
        #endregion

        #region IInputAction2 members
        public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
            Load(control, elem);
        }
        #endregion

        #region IInputAction3 members

        /// <summary>
        /// The name of the input action to be displayed:
        /// </summary>
        public string LocalizedName
        {
            get
            {
                return Strings.ChangeLanguageInput_Name;
            }
        }
        /// <summary>
        /// Specifies whether the input action needs an instance of the element.
        /// </summary>
        /// <para>
        /// Set this to false in order to allow input actions already in the context
        /// menu.
        /// </para>
        public bool RequiresElementInstance
        {
            // Running this action needs no element instance, so it can be offered from the context
            // menu.
            get { return false; }
        }
        /// <summary>
        /// Gets variables the IInputAction instance wants to declare as user variables.
        /// These are going to be added to the user variable list of the
        /// Inputcontrol message.
        /// </summary>
        /// <param name="nProjectHandle">the project containing the object to which the snippet is assigned</param>
        /// <param name="gdOwningObject">the object to which the snippet is assigned</param>
        /// <param name="optionalElem">
        /// an optional visual element instance of the visualization,
        /// may be null if not available.
        /// </param>
        /// <returns>a list of variables the InputAction wants to declare</returns>
        public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            return GetVariablesToDeclare(optionalElem);
        }

        #endregion IInputAction3 members

        #region IInputActionHasDeclaration2 members

        /// <summary>
        /// Appends xml serialized Objects to xml configuration.
        /// </summary>
        /// <param name="visualElem">the visual element instance (can be null for FileConfig)</param>
        /// <param name="xmlGenerator"></param>
        /// <param name="xmlwriter"></param>
        /// <returns>A collection of element names to be created if not existent.
        /// If they already exists, nothing is done.
        /// E. g. for input action PointReplacement of Polyline Control - "P1", "P2" etc.
        /// A PointReplacement would only make sense for Polylines with an arbitrary count
        /// of Points, which is set programmatically with a certain number of points.
        /// </returns>
        public ICollection<String> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
        {
            // Writes the language name as written in the field, without the '\0' terminator added
            // in Execute.
            xmlwriter.WriteElementString("Language", _stLanguage);
            return null;        // no sub element names to create
        }

        #endregion IInputActionHasDeclaration2 members

        #region options members
        /// <summary>
        /// code the values of the Control's options <see cref="ControlVariableOptionId"/> in a ST snippet
        /// with the special tag btTag
        /// </summary>
        public IEnumerable<IInputCodeSnippet> STSnippets { get { return new IInputCodeSnippet[0]; } }
        /// <summary>
        /// Sets the value of a IECTextEditor (option) in a ST Snippet.<br/>
        /// </summary>
        /// <param name="stSnippet">The text with possibly changed </param>
        /// <param name="btTag">tag in order to identify to which option this text belongs to.</param>
        /// <returns>false, if no value of the options was changed</returns>
        public bool SetSnippetValue(string stSnippet, byte btTag)
        {
            return false;       // never changed, as no STSnippets returned above
        }
        #endregion

    }
}

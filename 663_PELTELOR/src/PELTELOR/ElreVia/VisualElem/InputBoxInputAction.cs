using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisuGenerated;
using Utilities = PELTELOR.ElreVia.VisualElem.Utilities;
using IExpression = PELTELOR.ElreVia.Core.LanguageModel.IExpression;
using ILanguageModelManager = PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager;
using ILanguageModelManager21 = PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21;
using ILanguageModelManager31 = PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager31;
using IScanner = PELTELOR.ElreVia.Core.LanguageModel.IScanner;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using CaseInsensitiveHashtable = PELTELOR.ElreVia.VisualObject.CodeGeneration.CaseInsensitiveHashtable;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;
using IIndexAccessExpression = PELTELOR.ElreVia.Core.LanguageModel.IIndexAccessExpression;
using IToken = PELTELOR.ElreVia.Core.LanguageModel.IToken;
using IMetaObject = PELTELOR.ElreVia.Core.Objects.IMetaObject;
using IMetaObjectStub = PELTELOR.ElreVia.Core.Objects.IMetaObjectStub;
using IScanner3 = PELTELOR.ElreVia.Core.LanguageModel.IScanner3;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Every setting lives in the persisted fields below, and the interface members read and write
    /// those fields directly. A new setting therefore needs a persisted field plus handling in
    /// Load, Save and, where it should be searchable or refactorable, in the members that switch on
    /// ConfigurationEntry.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{E8E7E747-F76F-4DEE-AB1C-B9637E41AC26}")]
    public class InputBoxInputAction : GenericObject2, IInputAction, IInputActionReferencesVisualizations, IInputActionHasDeclaration,
        IInputActionHasDeclaration2, IFindReplace, IInputActionHasCodeOncePerVisualization, IIntegratedVisuInputAction, IInputAction2,
        IInputActionHasDeclaration3, IInputActionHasDeclaration4, IInputAction3, IInputAction4, IInputActionTypeDefault,
        IInputActionSupportsRefactoring, IInputActionSupportsConsistencyCheck, IInputActionSupportsGenericRefactoring,
        IInputActionSupportsGetContentString, IInputActionElementSelectionChangedListener
    {
        /// <summary>
        /// These numeric values reach the generated code as the ConfiguredInput argument (Dialog 1,
        /// Default 3, DefaultKeypad 4, DefaultNumpad 5), and the Textbox call writes the literal 2.
        /// Renumbering therefore changes the emitted library calls.
        /// </summary>
        internal enum EInputType
        {
            Undefined = 0,
            Dialog = 1,
            Textbox = 2,
            Default = 3,
            DefaultKeypad = 4,
            DefaultNumpad = 5
        }
        /// <summary>
        /// Bundles the names of helper variables that GenerateSTCode picks out of
        /// IInputCodeGenerationData2. The temp names stay null when the data is plain
        /// IInputCodeGenerationData, and AddCodeFunctionCallVariablePointer then falls back to the
        /// __bitoffset form.
        /// </summary>
        private class ImplicitVariables
        {
            /// <summary>
            /// Name passed as the client data argument in each of the three library call forms.
            /// </summary>
            string _clientDataVar;
            /// <summary>
            /// Pointer helper that receives the variable address plus the offset computed by
            /// __BITOFFSET, in the case that uses neither conversion nor property access.
            /// </summary>
            string _tempPtr;
            string _tempPtrOffset;
            string _tempBitOffset;
            string _tempBool;
            /// <summary>
            /// Name of the declared VisuStructPoint; it is set only for SpecificPosition with ten
            /// declared variables, and in that case the X/Y assignments are emitted into it.
            /// </summary>
            string _tempPosPoint;
            bool _bUseDynamicPosition;


            internal ImplicitVariables(string clientDataVar, string tempPtr, string tempPtrOffset, string tempBitOffset, string tempBool, string tempPosPoint, bool bUseDynamicPosition)
            {
                _clientDataVar = clientDataVar;
                _tempPtr = tempPtr;
                _tempPtrOffset = tempPtrOffset;
                _tempBitOffset = tempBitOffset;
                _tempBool = tempBool;
                _tempPosPoint = tempPosPoint;
                _bUseDynamicPosition = bUseDynamicPosition;
            }

            internal string ClientData
            {
                get { return _clientDataVar; }
            }

            internal string TempPtr
            {
                get { return _tempPtr; }
            }

            internal string TempPtrOffset
            {
                get { return _tempPtrOffset; }
            }

            internal string TempBitOffset
            {
                get { return _tempBitOffset; }
            }

            internal string TempBool
            {
                get { return _tempBool; }
            }

            internal string TempPositionPoint
            {
                get { return _tempPosPoint; }
            }

            internal bool UseDynamicPosition
            {
                get { return _bUseDynamicPosition; }
            }
        }

        private enum ConfigurationEntry : long
        {
            Variable           = 0,
            Minimum            = 1,
            Maximum            = 2,
            DialogTitle        = 3,
            UnitConversion     = 4,
            DialogXPos         = 5,
            DialogYPos         = 6
        }

        /// <summary>
        /// Dialog name that both the legacy 'InputWithLimits' type and any type containing this
        /// text collapse to, in code generation, declarations, referenced names and Execute.
        /// </summary>
        private const string VISUDIALOGWITHLIMITS = "VisuDialogs.TextinputWithLimits";
        /// <summary>
        /// Fallback names for the parent visu pointer and the member it is assigned from, used when
        /// the generation data carries no declared variable names.
        /// </summary>
        private const string VISUMEMBERVAR = "m_pParentVisu";
        private const string VISUPARENTVAR = "pParentVisu";

        #region fields persistent

        /// <summary>
        /// Explicit variable expression; it is used when text output is off, or when the element's
        /// implicit variable resolves to nothing.
        /// </summary>
        [DefaultSerialization("InputBoxVariable")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stVariable;

        /// <summary>
        /// Compatible input type; for the two pad variants it holds the VisuDialogs name while
        /// _stInputTypeNew holds the exact choice.
        /// </summary>
        [DefaultSerialization("InputType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stInputType;

        [DefaultSerialization("InputBoxMin")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stMin;

        [DefaultSerialization("InputBoxMax")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stMax;

        [DefaultSerialization("InputBoxDialogTitle")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stDialogTitle;

        /// <summary>
        /// Drives the Password flag in both the generated flags and Execute, and masks the output
        /// value with '*' in the dialog.
        /// </summary>
        [DefaultSerialization("Password")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bPasswordInput;

        [DefaultSerialization("TextOutputVariableInitialized")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bTextOutputVariableInitialized;

        /// <summary>
        /// Defaults to true, so a fresh object first tries the element's own text output variable.
        /// </summary>
        [DefaultSerialization("UseTextOutputVariable")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bUseTextOutputVariable = true;

        /// <summary>
        /// Conversion expression used only when the element's text output member does not carry its
        /// own conversion.
        /// </summary>
        [DefaultSerialization("OtherVarConversion")]
        [StorageVersion("3.5.4.0")]
        [StorageDefaultValue((string)null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stConversion;

        /// <summary>
        /// Format text such as "%x" or "%5.2f". Code generation emits it as a string literal, and
        /// Execute trims it and strips leading '%' before FormatObject uses it.
        /// </summary>
        [DefaultSerialization("Format")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue((string)null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stFormat;

        /// <summary>
        /// Chooses between a fixed dialog position from _stPositionX/_stPositionY and the global
        /// positioning setting; other values give neither.
        /// </summary>
        [DefaultSerialization("DialogPosition")]
        [StorageVersion("3.5.11.0")]
        [StorageDefaultValue((DialogPositionSetting)DialogPositionSetting.UseGlobalSetting)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        DialogPositionSetting _eDialogPosition = DialogPositionSetting.UseGlobalSetting;

        [DefaultSerialization("DialogXPos")]
        [StorageVersion("3.5.11.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stPositionX = string.Empty;

        [DefaultSerialization("DialogYPos")]
        [StorageVersion("3.5.11.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stPositionY = string.Empty;

        /// <summary>
        /// Holds the exact input type only for "Default Keypad" and "Default Numpad"; the Type
        /// setter clears it to empty for every other value.
        /// </summary>
        [DefaultSerialization("InputType_4_9_0_0")]
        [StorageVersion("4.9.0.0")]
        [StorageDefaultValue("")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stInputTypeNew = string.Empty;

        #endregion

        #region construction

        /// <summary>
        /// Leaves every field at its initializer, so _bTextOutputVariableInitialized stays false
        /// until AfterDeserialize resolves it.
        /// </summary>
        public InputBoxInputAction()
        {
        }

        /// <summary>
        /// Routes inputType through Type so the pad variants are split into both type fields. It
        /// marks text output as initialized, so AfterDeserialize leaves useTextOutputVar as given.
        /// </summary>
        public InputBoxInputAction(bool useTextOutputVar, string variable, string inputType, string min,
                                   string max, string dialogTitle, bool passwordInput)
        {
            _bUseTextOutputVariable = useTextOutputVar;
            _stVariable = variable;
            this.Type = inputType;
            _stMin = min;
            _stMax = max;
            _stDialogTitle = dialogTitle;
            _bPasswordInput = passwordInput;
            _bTextOutputVariableInitialized = true;
        }

        #endregion

        #region overrides

        /// <summary>
        /// Runs the adjustment only while the flag is false. Text output is switched on when no
        /// explicit variable exists and otherwise kept as stored, and the flag is then set so later
        /// calls change nothing.
        /// </summary>
        public override void AfterDeserialize()
        {
            if (!_bTextOutputVariableInitialized)
            {
                _bTextOutputVariableInitialized = true;
                if (string.IsNullOrEmpty(_stVariable))
                    _bUseTextOutputVariable = true;
            }
        }

        /// <summary>
        /// Reports Type rather than the raw field, so a keypad default prints as "Default Keypad".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                        "Variable : {0}, InputType : {1}, Min : {2}, Max : {3}, DialogTitle : {4}, Use text output variable : {5}, Format : {6}",
                        _stVariable, this.Type, _stMin, _stMax, _stDialogTitle, _bUseTextOutputVariable, _stFormat);
        }

        #endregion

        #region properties

        /// <summary>
        /// "Edit", "Default": Means no input dialog will be shown.
        /// "Default Keypad", "Default Numpad": These are stored additionally and translated into the compatible InputTypes "VisuDialogs.Keypad", "VisuDialogs.Numpad".
        /// </summary>
        internal string Type
        {
            get
            {
                // A whitespace-only new type falls back to the compatible field, as if no new type
                // were stored.
                if (!String.IsNullOrWhiteSpace(_stInputTypeNew))
                    return _stInputTypeNew;
                else
                    return _stInputType;
            }
            set
            {
                bool bIsNew;
                // Only the two Default pad types are stored twice. Any other value clears
                // _stInputTypeNew, so the getter returns the new value.
                _stInputType = DeriveCompabilityInputType(value, out bIsNew);
                if (bIsNew)
                {
                    // new InputType needs to be stored additionally
                    _stInputTypeNew = value;
                }
                else
                {
                    _stInputTypeNew = string.Empty;
                }
            }
        }

        /// <summary>
        /// Maps the pad defaults to dialog names and flags them as new. For example, "Default
        /// Numpad" returns "VisuDialogs.Numpad" with the flag set, while "Default" or "Edit" come
        /// back unchanged with the flag cleared.
        /// </summary>
        string DeriveCompabilityInputType(string stInputType, out bool bIsNewInputType)
        {
            bIsNewInputType = false;

            // The comparison is exact and case-sensitive, so "default keypad" is treated as an
            // ordinary dialog name.
            switch (stInputType)
            {
                case "Default Keypad":
                    bIsNewInputType = true;
                    return "VisuDialogs.Keypad";
                case "Default Numpad":
                    bIsNewInputType = true;
                    return "VisuDialogs.Numpad";
                default:
                    return stInputType;
            }
        }

        /// <summary>
        /// If true, the variable to modify and its unit conversion are taken from the _implicit variable_
        /// of the visualization element (e.g. text output variable of Button Element etc.).
        /// </summary>
        internal bool UseTextOutputVariable
        {
            get { return _bUseTextOutputVariable; }
            set { _bUseTextOutputVariable = value; }
        }

        /// <summary>
        /// The _explicit variable_ is used if no implicit text output variable was found or if it was deactivated.
        /// </summary>
        internal string ExplicitVariable
        {
            get { return _stVariable; }
            set { _stVariable = value; }
        }

        internal string ExplicitVariableConversion
        {
            get { return _stConversion; }
            set { _stConversion = value; }
        }

        internal string Max
        {
            get { return _stMax; }
            set { _stMax = value; }
        }

        internal string Min
        {
            get { return _stMin; }
            set { _stMin = value; }
        }

        internal string DialogTitle
        {
            get { return _stDialogTitle; }
            set { _stDialogTitle = value; }
        }

        internal bool PasswordField
        {
            get { return _bPasswordInput; }
            set { _bPasswordInput = value; }
        }

        #region IInputAction Member

        /// <summary>
        /// <see cref="DialogPositionSetting"/>
        /// </summary>
        public DialogPositionSetting DialogPosition
        {
            get { return _eDialogPosition; }
            set { _eDialogPosition = value; }
        }

        public string PositionX
        {
            get { return _stPositionX; }
            set { _stPositionX = value; }
        }

        public string PositionY
        {
            get { return _stPositionY; }
            set { _stPositionY = value; }
        }
        #endregion
        #endregion

        #region IInputAction Members

        public string GenerateSTCode(IInputCodeGenerationData data)
        {
            IVisualElem visualelem = data.Element;

            // An empty result sends generation to the warning branch. A null element with text
            // output enabled yields empty even if an explicit variable is set.
            string stVar = FindTextOutputVariable(visualelem);


            if (
                stVar  != null && stVar.Length > 0
            )
            {
                ILibraryIdentifiers libIdents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(libIdents != null);
                string stElemAssignCode = string.Empty;
                string stParentVisuVar = VISUPARENTVAR;

                string stMemberVisuVar = VISUMEMBERVAR;
                string stClientDataVar = "pClientData";
                string stTempPtr = null;
                string stTempPtrOffset = null;
                string stTempBitOffset = null;
                string stTempBoolVar = null;
                string stTempPosPoint = null;

                bool bUseDynamicPosition = false;

                // Only this richer data supplies the real names of the declared variables; without
                // it the fallback names are used and the temp names stay null.
                if (data is IInputCodeGenerationData2)
                {
                    var data2 = (IInputCodeGenerationData2)data;

                    // The check only asserts the expected count in debug builds and returns true
                    // in each branch.
                    if (!this.CheckforCorrectNumberofDeclaredVars(data2)) { return string.Empty; }

                    // Index 0 is the parent visu pointer, because GetVariablesToDeclare always
                    // adds it first.
                    stParentVisuVar = data2.DeclaredVariables[0].VariableNames[0];
                    stMemberVisuVar = data2.SpecialVariables.ParentVisuVariable;
                    stClientDataVar = data2.SpecialVariables.ClientDataVariable;

                    if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0) && data2.DeclaredVariables.Length == 10)
                    {
                        if (_eDialogPosition == DialogPositionSetting.SpecificPosition)
                        {
                            stTempPosPoint = data2.DeclaredVariables[8].VariableNames[0];
                        }
                        else if (_eDialogPosition == DialogPositionSetting.UseGlobalSetting)
                        {
                            bUseDynamicPosition = true;
                        }
                    }
                    
                    // The four temps are the BOOL, POINTER TO BYTE and two INTs that
                    // GetVariablesToDeclare adds after the pointer block. With ten variables the
                    // start is 8, so the temps sit at 4 to 7. With five variables the start is 5,
                    // so they sit at 1 to 4.
                    int iStartIndex = data2.DeclaredVariables.Length;
                    if (data2.DeclaredVariables.Length == 10) iStartIndex -= 2;

                    stTempBoolVar = data2.DeclaredVariables[iStartIndex - 4].VariableNames[0];
                    stTempPtr = data2.DeclaredVariables[iStartIndex - 3].VariableNames[0];
                    stTempPtrOffset = data2.DeclaredVariables[iStartIndex - 2].VariableNames[0];
                    stTempBitOffset = data2.DeclaredVariables[iStartIndex - 1].VariableNames[0];
                }

                ImplicitVariables implicitVars = new ImplicitVariables(stClientDataVar, stTempPtr,
                    stTempPtrOffset, stTempBitOffset, stTempBoolVar, stTempPosPoint, bUseDynamicPosition);

                // With the fallback names this gives "pParentVisu := m_pParentVisu;".
                stElemAssignCode = string.Format("{0} := {1};\n", stParentVisuVar, stMemberVisuVar);

                // Dereferences the parent pointer to reach the element instance, for example
                // "pParentVisu^.X" for an instance named X.
                string stElemName = string.Format("{0}^.{1}", stParentVisuVar, visualelem.InstanceName);

                StringBuilder sbTotal = new StringBuilder(2500);

                // Conditional compilation
                bool bCondComp = !(data is IInputCodeGenerationData3) || ((IInputCodeGenerationData3)data).GenerateSingletonCode;
                if (bCondComp)
                {
                    sbTotal.AppendLine(String.Format("{{IF defined(variable:{0})}}", libIdents.VersionIdentifiers.VisuElemBase_3_1_2_0));
                }

                // check the variable for being a valid variable expression
                // give an error if not.
                bool invalidVarExp = false;

                // Parsing happens only on compilers 3.4.3 or later. A null parse result leaves the
                // expression valid, so code is still generated.
                if(CompilerVersions.GE_34_3)
                {
                    IScanner varScanner = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).CreateScanner(
                        stVar, false, false, false, false);

                    IExpression varExpression =
                        (((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(varScanner) as IParser2).ParseExpression();

                    // Only plain, member, index, global-scope and dereference accesses are
                    // accepted; anything else, such as an arithmetic expression, becomes a compile
                    // error instead of a call.
                    invalidVarExp = varExpression != null &&
                        !(varExpression is IVariableExpression) &&
                        !(varExpression is ICompoAccessExpression) &&
                        !(varExpression is IIndexAccessExpression) && // FB with indexer: varname[i]
                        !(varExpression is IGlobalScopeExpression) && // for enums: VisuElems.Visu_Inputflags::None
                        !(varExpression is IDeRefAccessExpression);   // for pointers: pVARNAME^
                }

                if (invalidVarExp)
                {
                    string stMsg = string.Format(Strings.InputOnExpression_Error, stVar);
                    sbTotal.AppendFormat("{{error '{0}' show_compile}}", stMsg);
                }
                else
                {

                    sbTotal.AppendLine(GenerateSTRecentLibrarySetInputCode(stElemAssignCode, stElemName, implicitVars, data));
                }

                if (bCondComp)
                {
                    sbTotal.AppendLine("{ELSE}");
                    string stMsgOld = string.Format(Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library",
                                                    "3.1.2.0");
                    sbTotal.AppendLine(String.Format("{{error '{0}' show_compile}}", stMsgOld));
                    sbTotal.AppendLine("{END_IF}");
                }
                return sbTotal.ToString();
            }
            else
            {
                // The warning is prefixed with the source position, if known, so it points at this
                // action.
                StringBuilder sbNothing = new StringBuilder(2500);
                sbNothing.Append(GetSourcePosition(data.BasePosition));
                string id = String.Format(Strings.NoInputVariableConfigured, Strings.InputBoxInput_Name);
                sbNothing.AppendFormat("{{warning '{0}' show_compile}}", id);
                return sbNothing.ToString();
            }
        }

        /// <summary>
        /// Used by GetFbVariablesToDeclare to skip the property helper when nothing would be
        /// edited.
        /// </summary>
        private bool TextOutputVariableConfigured(IVisualElem elem)
        {
            return !String.IsNullOrEmpty(FindTextOutputVariable(elem));
        }

        /// <summary>
        /// Returns the explicit variable when text output is off. Otherwise it returns the implicit
        /// variable if the element has one, or the explicit variable as fallback, and empty when no
        /// element is given.
        /// </summary>
        private string FindTextOutputVariable(IVisualElem elem)
        {
            string stVar = _stVariable;

            if (_bUseTextOutputVariable)
            {
                if (elem != null)
                {
                    stVar = GetTextOutputVariable(elem, stVar);
                }
                else
                {
                    return string.Empty;
                }
            }
            return stVar;
        }

        /// <summary>
        /// Looks first at the m_pTextChanges..pVarText member's string form, then at the first type
        /// node marked UseVariableForTextOutput. It keeps the passed-in value when both are missing
        /// or empty.
        /// </summary>
        private string GetTextOutputVariable(IVisualElem elem, string stVar)
        {
            IVisualElemMember member = elem.GetVisualElemMember("m_pTextChanges..pVarText");

            if (member != null && !string.IsNullOrEmpty(member.Value.ToString()))
            {
                stVar = member.Value.ToString();
            }
            else
            {
                ITypeNode[] vardesc = Utilities.FindTypeNodesByAttribute(elem.DescriptionTree, "UseVariableForTextOutput");

                if (vardesc != null && vardesc.GetLength(0) > 0)
                {
                    string stUseVar = vardesc[0].CompletePath;

                    member = elem.GetVisualElemMember(stUseVar);
                    if (member != null && !string.IsNullOrEmpty(member.Value.ToString()))
                    {
                        stVar = member.Value.ToString();
                    }
                }
            }
            return stVar;
        }

        /// <summary>
        /// Shortcut that loads with the primary project handle and the element's owning object.
        /// </summary>
        public void Load(Control control, IVisualElem elem)
        {
            Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
        }

        /// <summary>
        /// Copies every setting back from the editor control; Type goes through its setter so pad
        /// defaults are split again. The initialized flag is left untouched.
        /// </summary>
        public void Save(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (!(control is InputBoxInputControl))
            {
                throw new ArgumentException("control");
            }

            InputBoxInputControl bic = (InputBoxInputControl)control;
            this.Type = bic.InputType;
            _stMin = bic.Min;
            _stMax = bic.Max;
            _stDialogTitle = bic.DialogTitle;
            _bPasswordInput = bic.PasswordInput;
            _bUseTextOutputVariable = bic.UseTextOutputVariable;
            _stVariable = bic.Variable;
            _stConversion = bic.Conversion;
            _stFormat = bic.Format;
            _eDialogPosition = bic.DialogPosition;
            _stPositionX = bic.DialogPosX;
            _stPositionY = bic.DialogPosY;
        }

        /// <summary>
        /// Names the dialog visualizations this action opens. It is empty for Edit, blank and any
        /// Default type, VISUDIALOGWITHLIMITS for limit dialogs, and otherwise Type itself.
        /// </summary>
        public string[] ReferencedVisuNames
        {
            get
            {
                if (!(String.IsNullOrEmpty(this.Type) || this.Type == "Edit"))
                {
                    if (this.Type == "InputWithLimits" || this.Type.Contains(VISUDIALOGWITHLIMITS))
                    {
                        return new string[] { VISUDIALOGWITHLIMITS };                       
                    }
                    if(!IsAnyDefault())
                    {
                        return new string[] { this.Type };
                    }
                }
                return new string[0];
            }
        }

        #endregion

        #region IFindReplace Members

        /// <summary>
        /// Exposes six text fields for find; the conversion is not among them. The second
        /// PositionId is the ConfigurationEntry that Replace later recovers with the 0x3F mask.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            SearchableTextBlock[] retVal = new SearchableTextBlock[6];
            retVal[0] = new SearchableTextBlock();
            retVal[0].Text = _stVariable;
            retVal[0].PositionIds = new long[] { -1, (int)ConfigurationEntry.Variable };    //-1: no subentries
            retVal[0].PositionOffsets = new int[2];
            retVal[1] = new SearchableTextBlock();
            retVal[1].Text = _stMin;
            retVal[1].PositionIds = new long[] { -1, (int)ConfigurationEntry.Minimum };
            retVal[1].PositionOffsets = new int[2];
            retVal[2] = new SearchableTextBlock();
            retVal[2].Text = _stMax;
            retVal[2].PositionIds = new long[] { -1, (int)ConfigurationEntry.Maximum };
            retVal[2].PositionOffsets = new int[2];
            retVal[3] = new SearchableTextBlock();
            retVal[3].Text = _stDialogTitle;
            retVal[3].PositionIds = new long[] { -1, (int)ConfigurationEntry.DialogTitle };
            retVal[3].PositionOffsets = new int[2];
            retVal[4] = new SearchableTextBlock();
            retVal[4].Text = _stPositionX;
            retVal[4].PositionIds = new long[] { -1, (int)ConfigurationEntry.DialogXPos };
            retVal[4].PositionOffsets = new int[2];
            retVal[5] = new SearchableTextBlock();
            retVal[5].Text = _stPositionY;
            retVal[5].PositionIds = new long[] { -1, (int)ConfigurationEntry.DialogYPos };
            retVal[5].PositionOffsets = new int[2];

            return retVal;
        }

        /// <summary>
        /// Splits the position into the entry part and the character offset, then edits only that
        /// field. UnitConversion and any unknown entry change nothing.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long nObjectOffset;
            short nPositionOffset;
            PositionHelper.SplitPosition(nPosition, out nObjectOffset, out nPositionOffset);

            // Only the low six bits identify the field, so higher bits of the object offset are
            // ignored.
            ConfigurationEntry config = (ConfigurationEntry)(nObjectOffset & (long)0x3F);
            switch (config)
            {
                case ConfigurationEntry.Variable:
                    _stVariable = DoReplace(nPositionOffset, nLength, stReplacement, _stVariable);
                    break;
                case ConfigurationEntry.Minimum:
                    _stMin = DoReplace(nPositionOffset, nLength, stReplacement, _stMin);
                    break;
                case ConfigurationEntry.Maximum:
                    _stMax = DoReplace(nPositionOffset, nLength, stReplacement, _stMax);
                    break;
                case ConfigurationEntry.DialogTitle:
                    _stDialogTitle = DoReplace(nPositionOffset, nLength, stReplacement, _stDialogTitle);
                    break;
                case ConfigurationEntry.DialogXPos:
                    _stPositionX = DoReplace(nPositionOffset, nLength, stReplacement, _stPositionX);
                    break;
                case ConfigurationEntry.DialogYPos:
                    _stPositionY = DoReplace(nPositionOffset, nLength, stReplacement, _stPositionY);
                    break;
            }
        }

        /// <summary>
        /// The offset plus length must lie inside stTarget, or Remove throws. For example, "abc"
        /// with offset 1, length 1 and replacement "XY" gives "aXYc".
        /// </summary>
        static string DoReplace(short nPositionOffset, int nLength, string stReplacement, string stTarget)
        {
            stTarget = stTarget.Remove(nPositionOffset, nLength);
            stTarget = stTarget.Insert(nPositionOffset, stReplacement);
            return stTarget;
        }

        /// <summary>
        /// For example, 1000 gives "{p 1000}", which tags the following code with that position for
        /// compiler messages.
        /// </summary>
        static string GetSourcePosition(long lBasePosition)
        {
            if (lBasePosition == -1)    // no known position, no sensible RPN possible
            {
                return string.Empty;
            }
            return string.Format("{{p {0}}}", lBasePosition);
        }

        /// <summary>
        /// Unlike GetTextOutputVariable, this prefers the Variable of a conversion-aware member and
        /// the name of a text list enumeration before falling back to string forms and the
        /// UseVariableForTextOutput node. Execute, GetVariables, the XML export and code generation
        /// all read the target from here.
        /// </summary>
        string GetVariableToModify(IVisualElem visualElem)
        {
            string stVar = _stVariable;
            if (_bUseTextOutputVariable)
            {
                IVisualElemMember member = visualElem.GetVisualElemMember("m_pTextChanges..pVarText");

                if (member != null && member.Value is IVariableWithConversion)
                {
                    stVar = ((IVariableWithConversion)member.Value).Variable;

                    return stVar;
                }

                if (member != null)
                {
                    ITextListEnumerationInfo enumInfo = member.Value as ITextListEnumerationInfo;
                    if (enumInfo != null) return enumInfo.Name;
                }

                if (member != null && !string.IsNullOrEmpty(member.Value.ToString()))
                {
                    stVar = member.Value.ToString();
                }
                else
                {
                    ITypeNode[] vardesc = Utilities.FindTypeNodesByAttribute(visualElem.DescriptionTree, "UseVariableForTextOutput");

                    if (vardesc != null && vardesc.GetLength(0) > 0)
                    {
                        string stUseVar = vardesc[0].CompletePath;

                        member = visualElem.GetVisualElemMember(stUseVar);
                        if (member != null && !string.IsNullOrEmpty(member.Value.ToString()))
                        {
                            stVar = member.Value.ToString();
                        }
                    }
                }
            }
            return stVar;
        }

        /// <summary>
        /// Takes the conversion only from a member that is IVariableWithConversion, first the text
        /// output member and then the marked type node. Otherwise the explicit conversion is used,
        /// even with text output on.
        /// </summary>
        string GetConversionToUse(IVisualElem visualElem)
        {
            string stConversion = _stConversion;
            if (_bUseTextOutputVariable)
            {
                IVisualElemMember member = visualElem.GetVisualElemMember("m_pTextChanges..pVarText");

                if (member != null && member.Value is IVariableWithConversion)
                {
                    stConversion = ((IVariableWithConversion)member.Value).Conversion;

                    return stConversion;
                }
                ITypeNode[] vardesc = Utilities.FindTypeNodesByAttribute(visualElem.DescriptionTree, "UseVariableForTextOutput");

                if (vardesc != null && vardesc.GetLength(0) > 0)
                {
                    string stUseVar = vardesc[0].CompletePath;

                    member = visualElem.GetVisualElemMember(stUseVar);
                    if (member != null && member.Value is IVariableWithConversion)
                    {
                        stConversion = ((IVariableWithConversion)member.Value).Conversion;

                        return stConversion;
                    }
                }
            }
            return stConversion;
        }

        #endregion

        #region helper

        string GenerateSTRecentLibrarySetInputCode(string stElemAssignCode, string stElemName, ImplicitVariables implicitVars, IInputCodeGenerationData data)
        {
            StringBuilder sb = new StringBuilder(2000);

            ILibraryIdentifiers libIdents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            sb.Append(GetSourcePosition(data.BasePosition));

            string stVariableToModify = GetVariableToModify(data.Element);

            string stConversionToUse = GetConversionToUse(data.Element);
            if (!string.IsNullOrEmpty(stConversionToUse))
            {
                // Tags the conversion with its own offset; for example, BasePosition 1000 and
                // "conv" become "{p 1004}conv".
                stConversionToUse = String.Format("{{p {0}}}{1}",
                                             ((long)InputBoxInputAction.ConfigurationEntry.UnitConversion + data.BasePosition),
                                             stConversionToUse);
            }
            sb.AppendLine(stElemAssignCode);
            sb.Append(AddCodeFunctionCall(stElemName, data, libIdents, stVariableToModify, implicitVars, DeriveInputType(), stConversionToUse));
            return sb.ToString();
        }

        /// <summary>
        /// Default is tested before Edit. The pad variants match here only because the Type getter
        /// returns the stored new name rather than the VisuDialogs name.
        /// </summary>
        EInputType DeriveInputType()
        {
            if (this.IsDefault())
                return EInputType.Default;
            else if (this.IsEdit())
                return EInputType.Textbox;
            else if (this.Type == "Default Keypad")
                return EInputType.DefaultKeypad;
            else if (this.Type == "Default Numpad")
                return EInputType.DefaultNumpad;
            else return EInputType.Dialog;
        }

        /// <summary>
        /// One shared InputFunctionCallMembers object is filled step by step. Each helper reads
        /// fields the previous one wrote, so the three calls must stay in this order.
        /// </summary>
        StringBuilder AddCodeFunctionCall(string stElemName, IInputCodeGenerationData data, ILibraryIdentifiers idents, string stVariable, ImplicitVariables implicitVars, EInputType eInputType, string stUnitConversion)
        {
            StringBuilder sb = new StringBuilder(2000);
            string stOutputSourcePosition;
            InputFunctionCallMembers functionCallMembers = new InputFunctionCallMembers { Variable = stVariable, ElemName = stElemName };

            sb.Append(AddCodeFunctionCallVariableInit(data, implicitVars, eInputType, stUnitConversion, functionCallMembers));

            if (_bUseTextOutputVariable && _bTextOutputVariableInitialized && CompilerVersions.GE_V35_5)
            {
                stOutputSourcePosition = AddCodeFunctionCallOutputSourcePosition(data);
                if (!String.IsNullOrEmpty(stOutputSourcePosition))
                    sb.AppendLine(stOutputSourcePosition);
            }

            string sAppendPointer = AddCodeFunctionCallVariablePointer(implicitVars, functionCallMembers);
            if (!String.IsNullOrEmpty(sAppendPointer))
                sb.AppendLine(sAppendPointer);

            sb.Append(AddCodeFunctionCallFromLib(implicitVars, eInputType, idents, functionCallMembers));

            return sb;
        }

        /// <summary>
        /// Sets literal "0" placeholders that are emitted verbatim as arguments when a title,
        /// limit, format or property instance is absent, then lets the helpers overwrite them.
        /// </summary>
        private string AddCodeFunctionCallVariableInit(IInputCodeGenerationData data, ImplicitVariables implicitVars, EInputType eInputType, string stUnitConversion, InputFunctionCallMembers functionCallMembers)
        {
            functionCallMembers.CenterOnElement = false;
            functionCallMembers.UseConversion = false;

            if (!String.IsNullOrEmpty(stUnitConversion))
            {
                functionCallMembers.UseConversion = true;
            }

            functionCallMembers.UseProperty = false;

            functionCallMembers.HasMin = true;
            functionCallMembers.HasMax = true;
            functionCallMembers.PropertyInfoVar = string.Empty;
            functionCallMembers.VarAdr = "0";
            functionCallMembers.DialogTitle = "0";
            functionCallMembers.DialogTitleType = "__SYSTEM.TYPE_CLASS.TYPE_STRING";
            functionCallMembers.InputType = this.Type;
            functionCallMembers.InstVar = "0";
            // For example, BasePosition 1000 and "gVar" give "{p 1000}gVar", which is reused in
            // ADR, __TYPEOF, SIZEOF and __BITOFFSET.
            functionCallMembers.VariableWithPosition = string.Format("{{p {0}}}{1}", data.BasePosition,
                                                                     functionCallMembers.Variable);
            functionCallMembers.RealMin = "0";
            functionCallMembers.LRealMin = "0";
            functionCallMembers.RealMax = "0";
            functionCallMembers.LRealMax = "0";
            functionCallMembers.Format = "0";

            StringBuilder sbVariableInit = new StringBuilder(2000);

            // Dialog inits may set CenterOnElement, and property init sets VarAdr and InstVar.
            // Conversion then wraps VarAdr, so all of this must happen before the flags are
            // calculated.
            GenerateDialogInits(data,sbVariableInit, eInputType, functionCallMembers);
            GenerateUsePropertyInit(data,sbVariableInit, functionCallMembers);
            GenerateSetBoarder(data, functionCallMembers);
            GenerateUseConversion(sbVariableInit, functionCallMembers, stUnitConversion);

            VisuInputFlags tempFlags = TempFlagsCalculation(eInputType, functionCallMembers);

            // Flags are written as a decimal constant into tempFlag, and the call passes the
            // variable name, not the value.
            sbVariableInit.AppendLine(String.Format("tempFlag:={0};", (UInt32)tempFlags));
            functionCallMembers.Flag = "tempFlag";

            // The block needs the point variable from the declared set, so it is emitted only when
            // GenerateSTCode found ten variables and SpecificPosition is chosen.
            if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0) 
                && implicitVars.TempPositionPoint != null 
                && _eDialogPosition == DialogPositionSetting.SpecificPosition)
            {
                sbVariableInit.AppendLine("ElementRectangle := VisuElems.VisuFctGetSurroundingRect(ive);");
                if (!string.IsNullOrEmpty(_stPositionX))
                {
                    string stUse = String.Format("{{p {0}}}{1}",
                                            ((long)InputBoxInputAction.ConfigurationEntry.DialogXPos + data.BasePosition),
                                            _stPositionX);

                    // X is tagged at BasePosition + 5 (DialogXPos); Y below uses + 6 (DialogYPos).
                    sbVariableInit.AppendLine(String.Format("{0}.iX := ANY_TO_INT({1});", implicitVars.TempPositionPoint, stUse));
                }
                if (!string.IsNullOrEmpty(_stPositionY))
                {
                    string stUse = String.Format("{{p {0}}}{1}",
                                            ((long)InputBoxInputAction.ConfigurationEntry.DialogYPos + data.BasePosition),
                                            _stPositionY);

                    sbVariableInit.AppendLine(String.Format("{0}.iY := ANY_TO_INT({1});", implicitVars.TempPositionPoint, stUse));
                }
            }
            return sbVariableInit.ToString();
        }

        /// <summary>
        /// Each flag is derived from one setting. For example, a password dialog gives Password |
        /// ShowLimitsExceeded, and adding a conversion also sets VAR_EXTENSION_CONVERSION.
        /// </summary>
        private VisuInputFlags TempFlagsCalculation(EInputType eInputType, InputFunctionCallMembers functionCallMembers)
        {
            VisuInputFlags tempFlags = VisuInputFlags.None;

            if (_bPasswordInput)
            {
                tempFlags = VisuInputFlags.Password;
            }
            if (functionCallMembers.CenterOnElement)
            {
                tempFlags = tempFlags | VisuInputFlags.CenterOnElement | VisuInputFlags.NestedInputDialog;
            }
            if (eInputType == EInputType.Dialog || IsAnyDefault(eInputType))
            {
                tempFlags = tempFlags | VisuInputFlags.ShowLimitsExceeded;
            }
            // Set when an explicit variable is in use after initialization, except for the plain
            // text box.
            if (_bTextOutputVariableInitialized && !_bUseTextOutputVariable && eInputType != EInputType.Textbox)
            {
                tempFlags = tempFlags | VisuInputFlags.DataTypeMismatch;
            }
            if (functionCallMembers.UseConversion)
            {
                tempFlags = tempFlags | VisuInputFlags.VAR_EXTENSION_CONVERSION;
            }
            return tempFlags;
        }

        /// <summary>
        /// Fills the title, format and input type for the call and emits the dialog-existence
        /// warning. InputType may change here, which the later call forms rely on.
        /// </summary>
        private void GenerateDialogInits(IInputCodeGenerationData data, StringBuilder sb, EInputType eInputType, InputFunctionCallMembers functionCallMembers)
        {
            if (!string.IsNullOrEmpty(_stDialogTitle))
            {
                // For example, title gTitle with BasePosition 1000 gives "ADR({p 1003}gTitle)",
                // tagged as DialogTitle; its type is taken from __TYPEOF.
                functionCallMembers.DialogTitle = string.Format("ADR({1}{0})",
                                                                 _stDialogTitle, GetSourcePosition(data.BasePosition + 3));
                functionCallMembers.DialogTitleType = string.Format("__TYPEOF({0})", _stDialogTitle);
            }
            if (!String.IsNullOrEmpty(_stFormat))
            {
                // The format is wrapped in quotes unchanged, so "%5.2f" becomes "ADR('%5.2f')".
                functionCallMembers.Format = string.Format("ADR('{0}')", _stFormat);
            }

            //Since old compiled profiles might create references to the input type "InputWithLimits", but in new compilers this input type has been drop 
            //we map this input type to VisuDialogs.TextinputWithLimits which is the upraded "InputWithLimits" input type
            if (functionCallMembers.InputType != null)
            {
                if (functionCallMembers.InputType.Equals("InputWithLimits") || functionCallMembers.InputType.Contains(VISUDIALOGWITHLIMITS))
                {
                    functionCallMembers.InputType = VISUDIALOGWITHLIMITS;
                    // Centering then adds CenterOnElement and NestedInputDialog to the flags.
                    functionCallMembers.CenterOnElement = true;
                }
            }

            // Only real dialogs are checked, on compilers 3.4 or later; the warning fires at
            // compile time when the dialog's instance variable is undefined.
            if (eInputType == EInputType.Dialog && CompilerVersions.GE_34)
            {
                string stOptionalCheck = "";
                if (CompilerVersions.GE_V35_13)
                {
                    // On 3.5.13 or later the warning is also suppressed whenever
                    // CheckAllPoolObjects is defined.
                    stOptionalCheck = " AND NOT defined(CheckAllPoolObjects)";
                }

                    string stMetaObjectName = VisuInstanceNameBuilder.BuildInstanceName(data, functionCallMembers.InputType);
                    string stCodeErrorMessage = string.Format(Strings.DialogNotInstantiatedOnPlcPattern, functionCallMembers.InputType);
                    sb.AppendLine(string.Format("{{IF NOT defined (variable:{0}){2} }}\r\n{{warning '{1}' show_compile}}\r\n{{END_IF}}", stMetaObjectName, stCodeErrorMessage, stOptionalCheck));
            }
        }

        /// <summary>
        /// Decides whether the variable is reached through a property-info instance or through its
        /// plain address. It emits __PROPERTYINFO for the first case and sets VarAdr for the
        /// second.
        /// </summary>
        private void GenerateUsePropertyInit(IInputCodeGenerationData data, StringBuilder sb, InputFunctionCallMembers functionCallMembers)
        {
            if (APEnvironment.VisualProfileMgr.ActiveProfile != null &&
                    APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
                    APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 05, 04, 0) &&
                    ((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(1,0))
            {

                var ciData3 = data as IInputCodeGenerationData6;

                functionCallMembers.UseProperty = OptionHelper.GeneralPropertySupport;
                // All conditions must hold, including the general property option, compiler 3.4.4,
                // language model 2.0 and generation data that offers declared FB variables.
                functionCallMembers.UseProperty =
                    CompilerVersions.GE_V34_4 &&
                    APEnvironment.VisualProfileMgr.ActiveProfile != null &&
                    APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
                    ((IVisualizationProfile3) APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2
                        .LanguageModelVersionInfo.GE(2, 0)
                    &&
                    functionCallMembers.UseProperty
                    &&
                    ciData3 != null;

                if (functionCallMembers.UseProperty)
                {
                    // Uses the first declared FB variable, which GetFbVariablesToDeclare supplies
                    // as the __LAZY declaration.
                    functionCallMembers.PropertyInfoVar = ciData3 != null ? ciData3.DeclaredFbVariables[0].VariableNames[0] : null;
                    functionCallMembers.InstVar = string.Format("ADR({0})", functionCallMembers.PropertyInfoVar);
                    sb.AppendLine(string.Format("__PROPERTYINFO({0}, {1});",
                                                       functionCallMembers.VariableWithPosition, functionCallMembers.PropertyInfoVar));
                }
            }

           // Without property access the address of the positioned variable is passed directly.
           if (!functionCallMembers.UseProperty)
            {
                functionCallMembers.VarAdr = string.Format("ADR({0})", functionCallMembers.VariableWithPosition);
            }
        }

        /// <summary>
        /// Builds the REAL and LREAL forms of each limit, tagged with the Minimum (+1) and Maximum
        /// (+2) offsets. It clears HasMin or HasMax when that limit is empty.
        /// </summary>
        private void GenerateSetBoarder(IInputCodeGenerationData data, InputFunctionCallMembers functionCallMembers)
        {
            string stUseMin = _stMin;
            string stUseMax = _stMax;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
            {
                if (_stMin == "1" || _stMin == "0")
                {
                    stUseMin = "INT#" + _stMin;
                }
            }

            // Without a minimum the REAL placeholders stay "0" and HasMin is emitted as FALSE.
            if (string.IsNullOrEmpty(stUseMin))
            {
                functionCallMembers.HasMin = false;
            }
            else
            {

                functionCallMembers.RealMin = string.Format(
                                    "ANY_NUM_TO_REAL({1}{0})",
                                    stUseMin, GetSourcePosition(data.BasePosition + 1));
                functionCallMembers.LRealMin = string.Format(
                                    "ANY_NUM_TO_LREAL({1}{0})",
                                    stUseMin, GetSourcePosition(data.BasePosition + 1));
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
            {
                if (_stMax == "1" || _stMax == "0")
                {
                    stUseMax = "INT#" + _stMax;
                }
            }

            if (string.IsNullOrEmpty(stUseMax))
            {
                functionCallMembers.HasMax = false;
            }
            else 
            { 
                functionCallMembers.RealMax = string.Format(
                                "ANY_NUM_TO_REAL({1}{0})",
                                stUseMax,
                                GetSourcePosition(data.BasePosition + 2));
                functionCallMembers.LRealMax = string.Format(
                                "ANY_NUM_TO_LREAL({1}{0})",
                                stUseMax, GetSourcePosition(data.BasePosition + 2));
            }
        }

        /// <summary>
        /// Wraps the target in extVarData so the library applies the unit conversion. The pointer
        /// inside is the property instance or the plain address chosen earlier.
        /// </summary>
        private void GenerateUseConversion(StringBuilder sb, InputFunctionCallMembers functionCallMembers, string stUnitConversion)
        {
            if (functionCallMembers.UseConversion)
            {
                sb.AppendLine(String.Format("Conversion.ConversionData := {0};", stUnitConversion));
                if (functionCallMembers.UseProperty)
                {
                    sb.AppendLine(String.Format("extVarData.pVar := {0};", functionCallMembers.InstVar));
                }
                else
                {
                    sb.AppendLine(String.Format("extVarData.pVar := {0};", functionCallMembers.VarAdr));
                }
                sb.AppendLine("extVarData.typeExtension := VisuElems.VisuEnumVarExtensionType.Conversion;");
                sb.AppendLine("extVarData.data := Conversion;");
                // From here on the address passed to the library is the extension record, not the
                // variable.
                functionCallMembers.VarAdr = "ADR(extVarData)";
            }
        }

        string AddCodeFunctionCallOutputSourcePosition(IInputCodeGenerationData data)
        {
            string stRetVal = string.Empty;
            IVisualElem visualelem = data.Element;
            ITypeNode[] vardesc = Utilities.FindTypeNodesByAttribute(visualelem.DescriptionTree, "UseVariableForTextOutput");
            if (vardesc.Length > 0)
            {
            IVisualSourcePosition6 vsp = APEnvironment.CreateVisualSourcePosition();
            vsp.SetCompilePosition(true);
            if (visualelem is IVisualElem6)
            {
                vsp.SetElementNumber((short)((IVisualElem6)visualelem).Id);
            }
            vsp.SetTypeNodeId(vardesc[0].IdNumber);

            // The position bits are set through the visual source position object and then partly
            // overwritten, as the bit comments state.
            long lBitmaskForTypeID = (1L << 38);                         // bit  38
            long lPosition = vsp.Position;

            lPosition = lPosition & ~17523466567680L;                        // clear bits 36 to 43
            lPosition = lPosition | (lBitmaskForTypeID & 17523466567680L);   // set within bits 36 to 43
            stRetVal = string.Format("{{p {0}}}", lPosition);
            }
            return stRetVal;

        }


        /// <summary>
        /// Computes the Addr and BitOffset arguments. With declared temps it emits __BITOFFSET and
        /// adds the byte offset to whichever pointer the call will use. Without temps it leaves the
        /// address as is and asks __bitoffset for the bit.
        /// </summary>
        string AddCodeFunctionCallVariablePointer(ImplicitVariables implicitVars, InputFunctionCallMembers functionCallMembers)
        {
            StringBuilder sbVariableInit = new StringBuilder(300);

            if (implicitVars.TempPtr != null)
            {
                // Writes the bit position into TempBitOffset and the byte offset into
                // TempPtrOffset, returning a BOOL into TempBool.
                sbVariableInit.AppendLine(String.Format("{0} := __BITOFFSET({1}, {2}, {3});",
                                                          implicitVars.TempBool, functionCallMembers.VariableWithPosition, implicitVars.TempPtrOffset, implicitVars.TempBitOffset));
                if (functionCallMembers.UseConversion)
                {
                    if (functionCallMembers.UseProperty)
                    {
                        sbVariableInit.AppendLine(String.Format("{0}.pVarAdr := {0}.pVarAdr + INT_TO_UINT({1});", functionCallMembers.PropertyInfoVar,
                                                                 implicitVars.TempPtrOffset));
                        
                    }
                    else
                    {
                        sbVariableInit.AppendLine(String.Format("extVarData.pVar := extVarData.pVar + INT_TO_UINT({0});", implicitVars.TempPtrOffset));

                    }
                    // With conversion the offset is added inside the record or property info, so
                    // Addr stays ADR(extVarData).
                    functionCallMembers.Addr = functionCallMembers.VarAdr;
                }
                else if (functionCallMembers.UseProperty)
                {
                    sbVariableInit.AppendLine(String.Format("{0}.pVarAdr := {0}.pVarAdr + INT_TO_UINT({1});", functionCallMembers.PropertyInfoVar,
                                                             implicitVars.TempPtrOffset));
                    functionCallMembers.Addr = functionCallMembers.VarAdr;

                }
                else
                {
                    // In the plain case TempPtr holds the adjusted address, and it becomes the
                    // call's address argument.
                    sbVariableInit.AppendLine(String.Format("{0} := {1} + INT_TO_UINT({2});", implicitVars.TempPtr,
                                                              functionCallMembers.VarAdr, implicitVars.TempPtrOffset));
                    functionCallMembers.Addr = implicitVars.TempPtr;
                }

                functionCallMembers.BitOffset = implicitVars.TempBitOffset;
            }
            else
            {
                functionCallMembers.BitOffset = string.Format("__bitoffset({0})", functionCallMembers.VariableWithPosition);
                functionCallMembers.Addr = functionCallMembers.VarAdr;
            }
            return sbVariableInit.ToString();
        }

        private void AddAdditionalChecks(StringBuilder sb, ILibraryIdentifiers idents, EInputType eInputType)
        {
            if (!(CompilerVersions.GE_V35_8 &&
                  InputBoxInputAction.EInputType.Textbox == eInputType))
            {
                StringBuilder sbAdditionalChecks = new StringBuilder();
                if (!string.IsNullOrEmpty(_stDialogTitle))
                {
                    // A title like 'Hello' or "Hello" is skipped; a title like gTitle gets the
                    // STRING/WSTRING check.
                    if (!(_stDialogTitle.StartsWith("'") && _stDialogTitle.EndsWith("'")) && !(_stDialogTitle.StartsWith("\"") && _stDialogTitle.EndsWith("\"")))
                    {
                        sbAdditionalChecks.AppendLine(string.Format(
                            "{{IF NOT (hastype(variable:{0}, STRING) OR hastype(variable:{0}, WSTRING))}}",
                            _stDialogTitle));
                        string stChecksum = string.Format(Strings.InvalidDialogTitleType_Error,
                                                           _stDialogTitle);
                        sbAdditionalChecks.AppendFormat("{{error '{0}' show_compile}}", stChecksum);
                        sbAdditionalChecks.AppendLine("{END_IF}");
                    }
                }
                if (sbAdditionalChecks.ToString().Length > 0)
                {
                    sb.AppendLine(string.Format("{{IF defined(variable:{0})}}", idents.VersionIdentifiers.VisuElemBase_3_5_6_0));
                    sb.AppendLine(sbAdditionalChecks.ToString());
                    sb.AppendLine("{END_IF}");
                }
            }
        }

        /// <summary>
        /// The checks are placed ahead of the call so type errors appear before the call's own
        /// messages.
        /// </summary>
        private string AddCodeFunctionCallFromLib(ImplicitVariables implicitVars, EInputType eInputType, ILibraryIdentifiers idents, InputFunctionCallMembers functionCallMembers)
        {
            StringBuilder additionalChecks = new StringBuilder(2000);
            AddAdditionalChecks(additionalChecks, idents, eInputType);
            string stFunctionCall = AddCodeFunctionCallFromLib_V3511(implicitVars, eInputType, idents, functionCallMembers);

            additionalChecks.Append(stFunctionCall);
            return additionalChecks.ToString();
        }

        /// <summary>
        /// Chooses the library function by input type. Dialog and Default variants share the
        /// Dialog4/Dialog5 choice, and the text box has its own Dialog2 call.
        /// </summary>
        private string AddCodeFunctionCallFromLib_V3511(ImplicitVariables implicitVars, EInputType eInputType, ILibraryIdentifiers idents, InputFunctionCallMembers functionCallMembers)
        {
            string stFunctionCall = string.Empty;

            switch (eInputType)
            {
                case EInputType.Dialog:
                    {
                        // Dialog passes its numeric type together with the dialog name kept in
                        // InputType.
                        functionCallMembers.ConfiguredInput = (int)EInputType.Dialog;

                        if (UseVisuHandleInputEditboxOrDialog4(implicitVars,functionCallMembers))
                        {
                            return GetVisuHandleInputEditboxOrDialog4Call(implicitVars,idents,functionCallMembers);
                        }
                        return GetVisuHandleInputEditboxOrDialog5Call(implicitVars, idents, functionCallMembers);
                    }
                case EInputType.Default:
                case EInputType.DefaultKeypad:
                case EInputType.DefaultNumpad:
                    {
                        // Default variants send an empty dialog name, and the numeric type alone
                        // tells the library which pad to use.
                        functionCallMembers.InputType = "";
                        functionCallMembers.ConfiguredInput = (int)eInputType;

                        if (UseVisuHandleInputEditboxOrDialog4(implicitVars, functionCallMembers))
                        {
                            return GetVisuHandleInputEditboxOrDialog4Call(implicitVars, idents, functionCallMembers);
                        }
                        return GetVisuHandleInputEditboxOrDialog5Call(implicitVars, idents, functionCallMembers);
                    }
                case EInputType.Textbox:
                    {
                        // The literal 2 matches EInputType.Textbox, and ADR('') with 0 stand in
                        // for the unused title arguments.
                        stFunctionCall = string.Format(@"{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, '', 2, {4}, {5},
                        {6}, {7}, {8}, {9}, {10}, {11}, ADR(''), 0, {12}, {13}, {14}, {15} );", 
                            idents.VisuHandleInputEditboxOrDialog2, functionCallMembers.Addr, functionCallMembers.VariableWithPosition, functionCallMembers.BitOffset,
                            functionCallMembers.Flag, functionCallMembers.ElemName, functionCallMembers.HasMin.ToString().ToUpper(),
                            functionCallMembers.RealMin, functionCallMembers.LRealMin, functionCallMembers.HasMax.ToString().ToUpper(),
                            functionCallMembers.RealMax, functionCallMembers.LRealMax, implicitVars.ClientData,
                            functionCallMembers.UseProperty.ToString().ToUpper(), functionCallMembers.InstVar, functionCallMembers.Format);

                        break;
                    }
            }

            return stFunctionCall;
        }

        /// <summary>
        /// Dialog5 is chosen only when there is no limit, no title and dynamic positioning is on,
        /// because its shorter signature carries none of them.
        /// </summary>
        private bool UseVisuHandleInputEditboxOrDialog4(ImplicitVariables implicitVars, InputFunctionCallMembers functionCallMembers)
        {
            return functionCallMembers.HasMax || functionCallMembers.HasMin || !implicitVars.UseDynamicPosition || !string.IsNullOrEmpty(_stDialogTitle);
        }

        /// <summary>
        /// The position argument is ADR of the point variable when one was declared, otherwise
        /// VisuElems.NULL.
        /// </summary>
        private string GetVisuHandleInputEditboxOrDialog4Call(ImplicitVariables implicitVars, ILibraryIdentifiers idents, InputFunctionCallMembers functionCallMembers)
        {
            return string.Format(@"{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, '{4}', {5}, {6}, {7},
                             {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}, {18}, {19}, FALSE, VisuElems.NULL, {20}, {21});",
                                 idents.VisuHandleInputEditboxOrDialog4, functionCallMembers.Addr, functionCallMembers.VariableWithPosition, functionCallMembers.BitOffset,
                                 functionCallMembers.InputType, functionCallMembers.ConfiguredInput, functionCallMembers.Flag, functionCallMembers.ElemName,
                                 functionCallMembers.HasMin.ToString().ToUpper(),
                                 functionCallMembers.RealMin, functionCallMembers.LRealMin, functionCallMembers.HasMax.ToString().ToUpper(),
                                 functionCallMembers.RealMax, functionCallMembers.LRealMax, functionCallMembers.DialogTitle,
                                 functionCallMembers.DialogTitleType, implicitVars.ClientData, functionCallMembers.UseProperty.ToString().ToUpper(),
                                 functionCallMembers.InstVar,functionCallMembers.Format,
                                 implicitVars.TempPositionPoint == null ? "VisuElems.NULL" : string.Format("ADR({0})", implicitVars.TempPositionPoint),
                                 implicitVars.UseDynamicPosition ? "TRUE" : "FALSE");

        }

        /// <summary>
        /// Shorter form without limits, title or position, used only when
        /// UseVisuHandleInputEditboxOrDialog4 is false.
        /// </summary>
        private string GetVisuHandleInputEditboxOrDialog5Call(ImplicitVariables implicitVars, ILibraryIdentifiers idents, InputFunctionCallMembers functionCallMembers)
        {
            return string.Format(@"{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, '{4}', {5}, {6}, {7},
                             {8}, {9}, {10}, {11});",
                                 idents.VisuHandleInputEditboxOrDialog5, functionCallMembers.Addr, functionCallMembers.VariableWithPosition, functionCallMembers.BitOffset,
                                 functionCallMembers.InputType, functionCallMembers.ConfiguredInput, functionCallMembers.Flag, functionCallMembers.ElemName, 
                                 implicitVars.ClientData, functionCallMembers.UseProperty.ToString().ToUpper(),
                                 functionCallMembers.InstVar, functionCallMembers.Format);
        }

        /// <summary>
        /// Null, empty and "Edit" all count as a plain text box.
        /// </summary>
        private bool IsEdit()
        {
            return  (this.Type == null || this.Type.Length == 0 || this.Type.Equals("Edit"));
        }

        /// <summary>
        /// Matches only "Default"; the pad variants are handled through IsAnyDefault.
        /// </summary>
        private bool IsDefault()
        {
            if (this.Type == null)
                return false;
            return (this.Type.Equals("Default"));
        }

        #endregion

        #region IInputActionHasDeclaration Members

        /// <summary>
        /// Declares the parent pointer implicitly as a pointer to the owning visu's FB, or to BYTE
        /// when the owner cannot be found.
        /// </summary>
        public string GenerateDeclarationSnippet(IVisualElem elem)
        {
            IMetaObjectStub ms = Utilities.FindMetaObjectStubInAllProjects(elem.OwningObjectGuid);

            return string.Format("{{implicit on}}\r\n{0} : POINTER TO {1};\r\n{{implicit off}}",
                VISUPARENTVAR, ((ms != null) ? ms.Name + Constants.VISU_FB_EXTENSION : "BYTE"));

        }
  
        /// <summary>
        /// A project handle of -1 makes the lookup search all projects.
        /// </summary>
        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
        {
            return GetVariablesToDeclare(-1, elem.OwningObjectGuid, elem);
        }

        #endregion

        #region IInputActionHasDeclaration2 Members

        public string GenerateSTCodeOncePerVisu()
        {
            ILibraryIdentifiers libIdents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libIdents != null);
            string stMsgOld = string.Format(Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library",
                                                    "3.2.0.0");
            stMsgOld = string.Format("{{error '{0}' show_compile}}", stMsgOld);
            return String.Format("{{IF NOT defined(variable:{0})}}\r\n{1}\r\n{{END_IF}}\r\n", libIdents.VersionIdentifiers.VisuElemBase_3_2_0_0, stMsgOld);
        }

        #endregion

        #region IInputActionHasDeclaration3 Members

        public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            
        }

        /// <summary>
        /// The action is always reported as available, with an empty message.
        /// </summary>
        public IIntegratedVisuInputActionAvailability Available
        {
            get { return IIntegratedVisuInputActionAvailability.Enabled; }
        }

        public string Message
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The order is target, Min, Max, conversion, title and then position X/Y, with each
        /// optional entry present only when set. Execute reads the list by running index in this
        /// same order, so the two must change together.
        /// </summary>
        public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            List<IInputVariable> variables = new List<IInputVariable>();
            string stVarName = GetVariableToModify(visualElem);
            variables.Add(new InputVariable(stVarName, InputVariableType.AnyType, variablePreprocessor, null,
                                            InputVariableFlags.SimulationModeWriteable));
            if (!string.IsNullOrEmpty(_stMin))
            {
                variables.Add(new InputVariable(_stMin, InputVariableType.AnyNumType, variablePreprocessor));
            }
            if (!string.IsNullOrEmpty(_stMax))
            {
                variables.Add(new InputVariable(_stMax, InputVariableType.AnyNumType, variablePreprocessor));
            }
            string stConversion = GetConversionToUse(visualElem);
            if (!string.IsNullOrEmpty(stConversion))
            {
                variables.Add(new InputVariable(stConversion, InputVariableType.ConversionType, variablePreprocessor));
            }
            if (!string.IsNullOrEmpty(_stDialogTitle))
            {
                variables.Add(new InputVariable(_stDialogTitle, InputVariableType.StdLengthStringOrWStringType,
                                                variablePreprocessor));
            }
            // Positions are added only when both are set and SpecificPosition is chosen, and both
            // are typed as INT.
            if (!string.IsNullOrEmpty(_stPositionX)
                && !string.IsNullOrEmpty(_stPositionY)
                && _eDialogPosition == DialogPositionSetting.SpecificPosition)
            {
                IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner("INT", false, false, false, false);

                ICompiledType positionType = (((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanner) as IParser2).ParseTypeDeclaration();

                if (positionType != null)
                {
                    InputVariable inputVariableX = new InputVariable(_stPositionX, new InputVariableType(positionType), variablePreprocessor);
                    // The Tag lets Execute find the position entries by text rather than by index.
                    inputVariableX.Tag = _stPositionX;
                    variables.Add(inputVariableX);
                    InputVariable inputVariableY = new InputVariable(_stPositionY, new InputVariableType(positionType), variablePreprocessor);
                    inputVariableY.Tag = _stPositionY;
                    variables.Add(inputVariableY);
                }
            }

            IInputVariable[] retVal = new IInputVariable[variables.Count];
            variables.CopyTo(retVal);

            return retVal;
        }

        /// <summary>
        /// Never reports errors.
        /// </summary>
        public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
        {
            return false;
        }

        /// <summary>
        /// String form used for the stored type; the enum overload serves code generation.
        /// </summary>
        private static bool IsAnyDefault(string inputType)
        {
            return inputType == "Default" || inputType == "Default Keypad" || inputType == "Default Numpad";
        }

        private bool IsAnyDefault(EInputType inputType)
        {
            return inputType == EInputType.Default || inputType == EInputType.DefaultKeypad || inputType == EInputType.DefaultNumpad;
        }

        private bool IsAnyDefault()
        {
            return IsAnyDefault(this.Type);
        }

        /// <summary>
        /// Prepares the client's edit box input with the target, limits, conversion and flags. For
        /// non-edit types it then fills the dialog's interface and opens it, optionally at a fixed
        /// position.
        /// </summary>
        public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
        {
            IVisu_EditboxInput inputData = arguments.ClientData.Get_inputdata().Get_editboxinput();
            IGlobalContext context = arguments.GeneratedVisualizationInstance.GlobalContext;

            bool bIsEdit = IsEdit();
            bool bIsFormat = false;
            string stFormat = string.Empty;
            int iFormatValue = 0;
            string stVisuDialogsType = Type;
            if (stVisuDialogsType != null)
            {
                // Default variants do not open a dialog here; they are handled as an edit.
                if (IsAnyDefault(stVisuDialogsType))
                {
                    bIsEdit = true;
                }
                if (stVisuDialogsType.Equals("InputWithLimits") || stVisuDialogsType.Contains(VISUDIALOGWITHLIMITS))
                {
                    // Old Visu Elems versions does not support VisuDialogs.TextinputWithLimits
                    if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 7, 0))
                    {
                        stVisuDialogsType = VISUDIALOGWITHLIMITS;
                    }
                    else
                    {
                        bIsEdit = true;
                    }
                }
            }

            // A false result from SetDialog ends the action without touching variables or flags.
            if (!inputData.SetDialog(!bIsEdit, context))
            {
                return;
            }

            short svFlags = inputData.__getInputFlags(context);

            if (CompilerVersions.GE_V35_8
                && this._stFormat != null
                && this._stFormat != string.Empty)
            {
                short svInitialInputFlag = 0;
                stFormat = _stFormat.Trim();
                // For example, "%5.2f" becomes "5.2f" and "%x" becomes "x"; a format of only "%"
                // leaves bIsFormat false.
                if (stFormat.StartsWith("%"))
                    stFormat = stFormat.TrimStart('%');

                if (stFormat != string.Empty)
                {
                    bIsFormat = true;
                    // Any x or X selects the hex initial-input flag and iFormatValue 1; otherwise
                    // the decimal flag is used. A flag missing from the enum lookup adds nothing.
                    if (stFormat.Contains("x")
                        || stFormat.Contains("X"))
                    {
                        iFormatValue = 1;
                        object InitialInputAsHex = arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "InitialInputAsHex");
                        if (InitialInputAsHex != null)
                        {
                            svInitialInputFlag = (short)InitialInputAsHex;
                        }
                    }
                    else
                    {
                        object InitialInputAsDec = arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "InitialInputAsDec");
                        if (InitialInputAsDec != null)
                        {
                            svInitialInputFlag = (short)InitialInputAsDec;
                        }
                    }
                    svFlags = (short)(svFlags | svInitialInputFlag);
                }
            }

            // The index follows the order built by GetVariables. For example, with Min and Max
            // set, index 1 is Min, 2 is Max, and 3 is then checked for a conversion.
            int iVarCount = 0;
            string rawEntry = string.Empty;
            if (!bIsFormat)
            {
                // The current value becomes the dialog's starting text, formatted when a format is
                // active.
                rawEntry = variables[iVarCount].OnlineVarRef.Value.ToString();
            }
            else
            {
                rawEntry = FormatObject(variables[iVarCount].OnlineVarRef.Value, stFormat);
            }
            iVarCount++;
            IVisualElementIEC visualElementIEC = arguments.VisualElementIEC;
            string stVarName = GetVariableToModify(arguments.VisualElem);
            if (variablePreprocessor != null)
            {
                stVarName = variablePreprocessor.PreprocessVariableExpression(stVarName);
            }
            string stMin = null;
            string stMax = null;
            string stUserMessage = null;
            string stUserMessageMax = null;
            if (!string.IsNullOrEmpty(_stMin))
            {
                // we are using a replacable variable as limting variable => use it!
                stMin = string.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat,
                    "{0}",
                    variables[iVarCount].OnlineVarRef.Value);

                stUserMessage = stMin;
                if (bIsFormat)
                {
                    stUserMessage = FormatObject(variables[iVarCount].OnlineVarRef.Value, stFormat);
                    // A hex format prefixes the message with 16#, except for
                    // VisuDialogs.NumpadExtended.
                    if (stVisuDialogsType != null && !stVisuDialogsType.Equals("VisuDialogs.NumpadExtended"))
                    {
                        if (stFormat.Contains("x")
                            || stFormat.Contains("X"))
                        {
                            stUserMessage = "16#" + stUserMessage;
                        }
                    }
                }
                iVarCount++;
            }
            if (!string.IsNullOrEmpty(_stMax))
            {
                // we are using a replacable variable as limting variable => use it!
                stMax = string.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat, "{0}",
                    variables[iVarCount].OnlineVarRef.Value);

                stUserMessageMax = stMax;
                if (bIsFormat)
                {
                    stUserMessageMax = FormatObject(variables[iVarCount].OnlineVarRef.Value, stFormat);
                    if (stVisuDialogsType != null && !stVisuDialogsType.Equals("VisuDialogs.NumpadExtended"))
                    {
                        if (stFormat.Contains("x")
                            || stFormat.Contains("X"))
                        {
                            stUserMessageMax = "16#" + stUserMessageMax;
                        }
                    }
                }
                iVarCount++;
            }
            
            bool bSetVarsWithConversion = false;
            string stConversion = null;
            // A conversion is recognized by its required type rather than by position alone, since
            // Min and Max are optional.
            if (variables.Length >= iVarCount +1)
            {
                if (variables[iVarCount].RequiredType == InputVariableType.ConversionType)
                {
                    bSetVarsWithConversion = true;
                    stConversion = variables[iVarCount].Name;
                    iVarCount++;
                }
            }

            // Conversion goes through SetVariables2 only when the input supports it; otherwise the
            // variables are set without it.
            if (!bSetVarsWithConversion)
            {
                inputData.SetVariables(visualElementIEC, stVarName, stMin, stMax, context);
            }
            else if (inputData is IVisu_EditboxInput2)
            {
                IVisuOnlineVariable visuOnlineVar = (inputData as IVisu_EditboxInput2)
                    .SetVariables2(visualElementIEC, stVarName, stMin, stMax, stConversion, context);

                object varValue = null;
                if (visuOnlineVar != null)
                    varValue = visuOnlineVar.GetValue(context);


                // With a conversion, the starting text is taken from the converted value instead
                // of the raw one.
                if (varValue != null)
                    rawEntry = (varValue as object).ToString();
            }
            else
            {
                inputData.SetVariables(visualElementIEC, stVarName, stMin, stMax, context);

            }
            inputData.SetCallingElement(visualElementIEC, context);

            // The Password flag is set or cleared explicitly so a stale flag from earlier input is
            // removed.
            short passwordFlag = (short)arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "Password");
            if (_bPasswordInput)
            {
                svFlags = (short)(svFlags | passwordFlag);
            }
            else
            {
                // (short)(-1) ^ passwordFlag is the complement of the flag. For example, flags 5
                // with a flag value of 1 give 4.
                svFlags = (short)(svFlags & ((short)(-1) ^ passwordFlag));
            }
            inputData.__setInputFlags(svFlags, context);

            if (!bIsEdit)
            {
                IInputVariable variableForPositionX = null;
                IInputVariable variableForPositionY = null;
                if (variables != null && variables.Length > 0)
                {
                    // Scans every input variable for the Tag set in GetVariables, so the position
                    // entries are found regardless of index.
                    for (int iIndex = 0; iIndex < variables.Length; iIndex++)
                    {
                        if (!string.IsNullOrEmpty(_stPositionX) 
                            && variables[iIndex].Tag is string
                            && (string)variables[iIndex].Tag == _stPositionX)
                        {
                            variableForPositionX = variables[iIndex];
                        }
                        if (!string.IsNullOrEmpty(_stPositionY)
                            && variables[iIndex].Tag is string
                            && (string)variables[iIndex].Tag == _stPositionY)
                        {
                            variableForPositionY = variables[iIndex];
                        }
                    }
                }

                IDialogManagerBase dialogManager = arguments.GeneratedVisualizationInstance.VisuManager.GetDialogManagerBase(context);
                IVisualisationDialogIEC visualisationDialog = dialogManager.GetDialog(stVisuDialogsType, context);
                if (visualisationDialog == null)
                {
                    // The message names the configured Type, not the mapped dialog name that was
                    // looked up.
                    throw new IntegratedVisuInputActionException(string.Format(Strings.DialogToOpenNotFound_Error, Type));
                }
                IDialogInterface dialogInterface = dialogManager.GetClientInterface(visualisationDialog, arguments.ClientData, context);
                if (dialogInterface != null)
                {
                    int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    // The dialog's declared parameters decide which optional values are set.
                    IVisualInterfaceVariable[] numpadKeypadParameters = InputUtilities.GetNumpadKeypadParameters(stVisuDialogsType, iProjectHandle, arguments.OnlineApplication);

                    CaseInsensitiveHashtable htEffectiveParameters = new CaseInsensitiveHashtable();
                    if (numpadKeypadParameters == null)
                    {
                        // Without a parameter list, only these three names are assumed to exist.
                        htEffectiveParameters.Add("stTitle", null);
                        htEffectiveParameters.Add("stVariableValue", null);
                        htEffectiveParameters.Add("stOutputValue", null);
                    }
                    else
                    {
                        for (int iVarIndex = 0; iVarIndex < numpadKeypadParameters.Length; iVarIndex++)
                        {
                            htEffectiveParameters.Add(numpadKeypadParameters[iVarIndex].Name, null);
                        }
                    }

                    dialogInterface.SetValue("bInit", true);
                    string titleEntry = string.Empty;
                    if (!string.IsNullOrEmpty(_stDialogTitle))
                    {
                        // The title is the next unread variable after the conversion, matching its
                        // place in GetVariables.
                        titleEntry = variables[iVarCount].OnlineVarRef.Value.ToString();
                        iVarCount++;
                    }
                    SetValueIfExists(dialogInterface, "stTitle", titleEntry, htEffectiveParameters);
                    SetValueIfExists(dialogInterface, "wstTitle", titleEntry, htEffectiveParameters);
                    if (stUserMessage == null)
                    {
                        stUserMessage = string.Empty;
                    }
                    if (stUserMessageMax == null)
                    {
                        stUserMessageMax = string.Empty;
                    }
                    // Min and Max are set unconditionally, as empty strings when no limit exists.
                    dialogInterface.SetValue("stMin", stUserMessage);
                    dialogInterface.SetValue("stMax", stUserMessageMax);
                    SetValueIfExists(dialogInterface, "stVariableValue", rawEntry, htEffectiveParameters);
                    SetValueIfExists(dialogInterface, "wstVariableValue", rawEntry, htEffectiveParameters);
                    // Mask the password for the output value
                    string stOutputValue = rawEntry;
                    if (_bPasswordInput)
                    {
                        // Masks each character, so "abc" is shown as "***" while the real value
                        // stays in stVariableValue.
                        char[] passwordArray = new char[rawEntry.Length];
                        for (int iCharIndex = 0; iCharIndex < rawEntry.Length; iCharIndex++)
                        {
                            passwordArray[iCharIndex] = '*';
                        }
                        stOutputValue = new string(passwordArray);
                    }
                    SetValueIfExists(dialogInterface, "stOutputValue", stOutputValue, htEffectiveParameters);
                    SetValueIfExists(dialogInterface, "wstOutputValue", stOutputValue, htEffectiveParameters);
                    dialogInterface.SetValue("flags", svFlags);
                    // Set iFormatValue
                    if (CompilerVersions.GE_V35_8
                        && Type.Equals("VisuDialogs.NumpadExtended"))
                    {
                        // Only NumpadExtended receives the format selector: 1 for hex, 0
                        // otherwise.
                        dialogInterface.SetValue("iFormatValue", iFormatValue);
                    }

                    // For example, "42" gives start 1, end 3 and caret 3, one past the text
                    // length.
                    int iLength = rawEntry.Length;
                    int iStartPos = 1;
                    int iMarkLength = iLength + 1;
                    int iCaretPos = iLength + 1;

                    SetValueIfExists(dialogInterface, "iSelectionStart", (short)iStartPos, htEffectiveParameters);
                    SetValueIfExists(dialogInterface, "iSelectionEnd", (short)iMarkLength, htEffectiveParameters);
                    SetValueIfExists(dialogInterface, "iCaretPosition", (short)iCaretPos, htEffectiveParameters);
                    // The interface is attached only after all values are set.
                    visualisationDialog.SetDialogInterface(dialogInterface, context);
                }

                // When the manager has no calling-element support, the dialog is opened without a
                // position and without flags (InputWithLimits too); it is positioned only when both
                // position variables were found.
                IDialogManagerSupportsCallingElement dialogManager2 = dialogManager as IDialogManagerSupportsCallingElement;
                if (dialogManager2 == null)
                {
                    dialogManager.OpenDialog(visualisationDialog, arguments.ClientData, true, null, context);
                }
                else
                {
                    // "InputWithLimits" is compared on Type as stored, so only that legacy name
                    // gets NestedInputDialog.
                    object noFlags = arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "None");

                    if (Type.Equals("InputWithLimits"))
                    {
                        noFlags = arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "NestedInputDialog");
                    }

                    long flags = (long)Convert.ToInt64(noFlags);
                    IVisuStructSimpleRectangle positionSetting = null;
                    // A rectangle is built only when SpecificPosition applies and both tagged
                    // position variables were found; otherwise positionSetting stays null.
                    if (_eDialogPosition == DialogPositionSetting.SpecificPosition && !string.IsNullOrEmpty(_stPositionX) && !string.IsNullOrEmpty(_stPositionY)
                    && variableForPositionX != null && variableForPositionY != null)
                    {
                        TypeSafeInteger resultX = null;
                        if (variableForPositionX.OnlineVarRef != null)
                        {
                            resultX = new TypeSafeInteger(variableForPositionX.OnlineVarRef.Value);
                        }
                        else if (variableForPositionX.OnlineExpression != null)
                        {
                            resultX = new TypeSafeInteger(variableForPositionX.OnlineExpression.Value);
                        }
                        TypeSafeInteger resultY = null;
                        if (variableForPositionY.OnlineVarRef != null)
                        {
                            resultY = new TypeSafeInteger(variableForPositionY.OnlineVarRef.Value);
                        }
                        else if (variableForPositionY.OnlineExpression != null)
                        {
                            resultY = new TypeSafeInteger(variableForPositionY.OnlineExpression.Value);
                        }
                        
                        IVisuStructPoint leftUpperCorner = ((IVisuGeneratedAssemblyObjectFactory)arguments.ObjectFactory).CreateIVisuStructPoint((short)resultX.AsInt, (short)resultY.AsInt, context);
                        // The lower-right point is fixed at (10, 10); only the upper-left corner
                        // comes from the configured position.
                        IVisuStructPoint rightLowerCorner = ((IVisuGeneratedAssemblyObjectFactory)arguments.ObjectFactory).CreateIVisuStructPoint(10, 10, context);
                        positionSetting = ((IVisuGeneratedAssemblyObjectFactory)arguments.ObjectFactory).CreateIVisuStructSimpleRectangle(leftUpperCorner, rightLowerCorner, context);
                    }
                    dialogManager2.OpenDialog4(visualisationDialog, arguments.ClientData, true, positionSetting, null, flags, visualElementIEC, context);
                } 

            }

        }


        #endregion

        #region IInputActionHasDeclaration4 Members

        /// <summary>
        /// Fills the editor control from the stored fields. It initializes intellisense first, then
        /// shows the resolved implicit variable next to the explicit one.
        /// </summary>
        public void Load(Control control, int nProjectHandle, Guid gdVisualObject, IVisualElem elem)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (!(control is InputBoxInputControl))
            {
                throw new ArgumentException("control");
            }

            InputBoxInputControl bic = (InputBoxInputControl)control;
            bic.InitializeIntellisense(nProjectHandle, gdVisualObject);
            bic.TextOutputVariable = FindTextOutputVariable(elem);
            bic.Variable = _stVariable;
            bic.InputType = this.Type;
            bic.Min = _stMin;
            bic.Max = _stMax;
            bic.DialogTitle = _stDialogTitle;
            bic.PasswordInput = _bPasswordInput;
            bic.UseTextOutputVariable = _bUseTextOutputVariable;
            bic.Conversion = _stConversion;
            bic.Format = _stFormat;
            bic.DialogPosition = _eDialogPosition;
            bic.DialogPosX = _stPositionX;
            bic.DialogPosY = _stPositionY;
        }

        /// <summary>
        /// The action always needs an element instance.
        /// </summary>
        public bool RequiresElementInstance
        {
            get { return true; }
        }

        #endregion

        #region IInputActionHasDeclaration3 Members

        public string LocalizedName
        {
            get
            {
                return Strings.InputBoxInput_Name;
            }
        }

        #endregion

        #region IInputActionHasDeclaration Members

        public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            ILibraryIdentifiers libIdents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libIdents != null);
            IMetaObjectStub ms;     // first branch: preview, second: compile
            if (nProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdOwningObject))
            {
                ms = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdOwningObject);
            }
            else
            {
                ms = Utilities.FindMetaObjectStubInAllProjects(gdOwningObject);
            }

            List<IVariableToDeclare> vars = new List<IVariableToDeclare>();

            // A null Type or "Edit" takes the single-pointer branch; an empty string still takes
            // the four-entry branch.
            if (ms != null && Type != null && !Type.Equals("Edit"))
            {
                string inputBoxType = Type;
                if (inputBoxType.Equals("InputWithLimits"))
                {
                    inputBoxType = VISUDIALOGWITHLIMITS;
                }

                    // Default variants need the generic input dialog struct instead of a
                    // dialog-specific struct.
                    if (this.IsAnyDefault())
                    {
                        vars.AddRange(new[]{
                                new InputVariableToDeclare(string.Format("POINTER TO {0}",
                                    (ms.Name + Constants.VISU_FB_EXTENSION))),
                                new InputVariableToDeclare("POINTER TO VisuElems.Visu_StructInputDialog"),
                                new InputVariableToDeclare(libIdents.IDialogManager),
                                new InputVariableToDeclare(libIdents.IVisualisationDialog)});
                    }
                    else
                    {
                        vars.AddRange(new[]{
                                new InputVariableToDeclare(string.Format("POINTER TO {0}",
                                    (ms.Name + Constants.VISU_FB_EXTENSION))),    // visu that contains the avisu
                                    new InputVariableToDeclare(string.Format("POINTER TO {0}",
                                    (inputBoxType + Constants.DIALOG_STRUCT_EXTENSION))),    // struct for the dialog
                                    new InputVariableToDeclare(libIdents.IDialogManager),     // temporary (cannot be static as varibales are climbing up the task tree during runtime) for accessing the dialog manager memory
                                    new InputVariableToDeclare(libIdents.IVisualisationDialog)}); // temporary (cannot be static as varibales are climbing up the task tree during runtime) for accessing the dialog memory
                    }
            }
            else
            {
                // The owning visu pointer is declared as BYTE when the owner is unknown.
                vars.Add(new InputVariableToDeclare(string.Format("POINTER TO {0}",
                                        ((ms != null) ? ms.Name + Constants.VISU_FB_EXTENSION : "BYTE"))));
            }
            // These four must stay in this order: GenerateSTCode reads them as bool, pointer, byte
            // offset and bit offset.
            vars.Add(new InputVariableToDeclare("BOOL"));
            vars.Add(new InputVariableToDeclare("POINTER TO BYTE"));
            vars.Add(new InputVariableToDeclare("INT"));
            vars.Add(new InputVariableToDeclare("INT"));

            if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0))
            {
                if (IsDefault() || !IsEdit())
                {
                    vars.Add(new InputVariableToDeclare("VisuElems.VisuStructPoint"));
                    vars.Add(new InputVariableToDeclare("BOOL"));
                }
            }

            return vars.ToArray();
        }
        

        /// <summary>
        /// Declares a single __LAZY FB variable for property access under the same option, compiler
        /// and language-model conditions as GenerateUsePropertyInit, and returns null otherwise.
        /// </summary>
        public IVariableToDeclare[] GetFbVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            bool bUseProperty = OptionHelper.GeneralPropertySupport;
            bUseProperty = CompilerVersions.GE_V34_4 &&
                           APEnvironment.VisualProfileMgr.ActiveProfile != null &&
                           APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
                           ((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2
                               .LanguageModelVersionInfo.GE(2, 0)
                           &&
                           bUseProperty;

            if (CompilerVersions.GE_V34_4 && bUseProperty)
            {
                if (CompilerVersions.GE_V35_9_30
                    && !TextOutputVariableConfigured(optionalElem))
                {
                    return null;
                }
                return new[]{
                                new InputVariableToDeclare("__LAZY")};
            }
            return null;
        }

        #endregion

        #region IInputActionTypeDefault Members

        public bool ActionTypeIsDefault
        {
            // True for "Default" and both pad variants.
            get
            {
                return this.IsAnyDefault();
            }
        }

        #endregion

        #region IInputActionTypeDefault Members

        /// <summary>
        /// Writes the input type, password flag and target variable, then RPN forms of title, Min
        /// and Max. It returns the target variable name.
        /// </summary>
        public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
        {
            string stVar = GetVariableToModify(visualElem);

            if (xmlGenerator is IWebVisualizationXmlGenerator2)
            {
                IWebVisualizationXmlGenerator2 xmlGenerator2 = (IWebVisualizationXmlGenerator2) xmlGenerator;
                // A generator that supports it normalizes complex variable expressions before they
                // are written.
                stVar = xmlGenerator2.AddNormalizedComplexVariable(stVar);
            }
            xmlwriter.WriteElementString("InputType", Type);
            xmlwriter.WriteElementString("PasswordInput", XmlConvert.ToString(_bPasswordInput));
            xmlwriter.WriteElementString("Variable", stVar);            
            ICompiledType minResultType = null;
            ICompiledType maxResultType = null;
            var xmlGeneratorWithTypeDetection = xmlGenerator as IWebVisualizationXmlGenerator2;

            if (xmlGeneratorWithTypeDetection != null)
            {
                if (!string.IsNullOrEmpty(_stMin))
                    minResultType = xmlGeneratorWithTypeDetection.DetermineResultType(_stMin);
                if (!string.IsNullOrEmpty(_stMax))
                    maxResultType = xmlGeneratorWithTypeDetection.DetermineResultType(_stMax);
            }

            AppendRpn(xmlGenerator, xmlwriter, "DialogTitle", _stDialogTitle, null);
            AppendRpn(xmlGenerator, xmlwriter, "Min", _stMin, minResultType);
            AppendRpn(xmlGenerator, xmlwriter, "Max", _stMax, maxResultType);

            return new string[] { stVar };
        }

        /// <summary>
        /// Sets a parameter only if the dialog declares it; the comparison ignores case.
        /// </summary>
        private void SetValueIfExists(IDialogInterface dialogInterface, string stParameter, object value, CaseInsensitiveHashtable htEffectiveParameters)
        {
            if (htEffectiveParameters.ContainsKey(stParameter))
            {
                dialogInterface.SetValue(stParameter, value);
            }
        }


        /// <summary>
        /// Skips empty expressions entirely. Otherwise it writes an element holding the
        /// expression's RPN operations, with an optional Type attribute.
        /// </summary>
        private void AppendRpn(IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter, string stTag, string stExpression, ICompiledType resultType)
        {
            if (!string.IsNullOrEmpty(stExpression))
            {
                xmlwriter.WriteStartElement(stTag);
                if (resultType != null)
                {
                    xmlwriter.WriteAttributeString("Type", resultType.ToString());
                }
                foreach (IXmlSnippet xmlStackOp in xmlGenerator.GetRPN(stExpression))
                {
                    xmlStackOp.AppendXmlSnippet(xmlwriter);
                }
                xmlwriter.WriteEndElement();
            }
        }
        #endregion

        #region IInputAction2 Members

        /// <summary>
        /// Returns only non-empty fields, each tagged with its ConfigurationEntry as a byte.
        /// </summary>
        public IEnumerable<IInputCodeSnippet> STSnippets
        {
            get
            {
                var variables = new List<IInputCodeSnippet>();

                if (!string.IsNullOrEmpty(_stVariable))
                    variables.Add(new InputCodeSnippet(_stVariable, (byte)ConfigurationEntry.Variable, false));
                if (!string.IsNullOrEmpty(_stDialogTitle))
                    variables.Add(new InputCodeSnippet(_stDialogTitle, (byte)ConfigurationEntry.DialogTitle, false));
                if (!string.IsNullOrEmpty(_stMin))
                    variables.Add(new InputCodeSnippet(_stMin, (byte)ConfigurationEntry.Minimum, false));
                if (!string.IsNullOrEmpty(_stMax))
                    variables.Add(new InputCodeSnippet(_stMax, (byte)ConfigurationEntry.Maximum, false));
                if (!string.IsNullOrEmpty(_stConversion))
                    variables.Add(new InputCodeSnippet(_stConversion, (byte)ConfigurationEntry.UnitConversion, false));

                if (!string.IsNullOrEmpty(_stPositionX))
                    variables.Add(new InputCodeSnippet(_stPositionX, (byte)ConfigurationEntry.DialogXPos, false));
                if (!string.IsNullOrEmpty(_stPositionY))
                    variables.Add(new InputCodeSnippet(_stPositionY, (byte)ConfigurationEntry.DialogYPos, false));

                return variables;
            }
        }

        /// <summary>
        /// Only Variable, DialogTitle, Minimum and Maximum are written back. Any other tag,
        /// including UnitConversion and the positions, returns false with no change.
        /// </summary>
        public bool SetSnippetValue(string stSnippet, byte btTag)
        {
            if (stSnippet == null)
            {
                throw new ArgumentNullException("stSnippet");
            }

            ConfigurationEntry configVariable = (ConfigurationEntry)btTag;

            switch (configVariable)
            {
                case ConfigurationEntry.Variable:
                    _stVariable = stSnippet;
                    return true;
                case ConfigurationEntry.DialogTitle:
                    _stDialogTitle = stSnippet;
                    return true;
                case ConfigurationEntry.Minimum:
                    _stMin = stSnippet;
                    return true;
                case ConfigurationEntry.Maximum:
                    _stMax = stSnippet;
                    return true;
            }

            return false;
        }

        #endregion

        #region IInputActionSupportsRefactoring Members

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool replaced = false;
            // The node's position is masked to its low six bits to find the field, as in Replace.
            ConfigurationEntry configVariable = (ConfigurationEntry) ((IMessage) node).Position & (ConfigurationEntry) 0x3f;
            switch (configVariable)
            {
                case ConfigurationEntry.Variable:
                    // An empty variable is left untouched, and replaced stays false.
                    if (!string.IsNullOrEmpty(_stVariable))
                    {
                        _stVariable = Utilities.Replace(_stVariable, renameOperation, node, out replaced);
                    }
                    break;
                case ConfigurationEntry.Minimum:
                    _stMin = Utilities.Replace(_stMin, renameOperation, node, out replaced);
                    break;
                case ConfigurationEntry.Maximum:
                    _stMax = Utilities.Replace(_stMax, renameOperation, node, out replaced);
                    break;
                case ConfigurationEntry.DialogTitle:
                    _stDialogTitle = Utilities.Replace(_stDialogTitle, renameOperation, node, out replaced);
                    break;
                case ConfigurationEntry.UnitConversion:
                    _stConversion = Utilities.Replace(_stConversion, renameOperation, node, out replaced);
                    break;
                case ConfigurationEntry.DialogXPos:
                    _stPositionX = Utilities.Replace(_stPositionX, renameOperation, node, out replaced);
                    break;
                case ConfigurationEntry.DialogYPos:
                    _stPositionY = Utilities.Replace(_stPositionY, renameOperation, node, out replaced);
                    break;
            }
            return replaced;
        }

        /// <summary>
        /// Applies refactoring to the field the node points at. The variable is cleared only when
        /// the operation removes it, and other fields go through the helper's standard text
        /// operation.
        /// </summary>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool replaced = false;
            ConfigurationEntry configVariable = (ConfigurationEntry)((IMessage)node).Position & (ConfigurationEntry)0x3f;
            switch (configVariable)
            {
                case ConfigurationEntry.Variable:
                    if (!string.IsNullOrEmpty(_stVariable) && crossReferences[node] is IRefactoringRemoveVariableOperation)
                    {
                        _stVariable = string.Empty;
                        replaced = true;
                    }
                    break;
                case ConfigurationEntry.Minimum:
                    if (!string.IsNullOrEmpty(_stMin))
                        replaced = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, ((IMessage)node).Position, ref _stMin);
                    break;
                case ConfigurationEntry.Maximum:
                    if (!string.IsNullOrEmpty(_stMax))
                        replaced = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, ((IMessage)node).Position, ref _stMax);
                    break;
                case ConfigurationEntry.DialogTitle:
                    if (!string.IsNullOrEmpty(_stDialogTitle))
                        replaced = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, ((IMessage)node).Position, ref _stDialogTitle);
                    break;
                case ConfigurationEntry.UnitConversion:
                    if (!string.IsNullOrEmpty(_stConversion))
                        replaced = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, ((IMessage)node).Position, ref _stConversion);
                    break;
                case ConfigurationEntry.DialogXPos:
                    if (!string.IsNullOrEmpty(_stPositionX))

                        replaced = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, ((IMessage)node).Position, ref _stPositionX);
                    break;
                case ConfigurationEntry.DialogYPos:
                    if (!string.IsNullOrEmpty(_stPositionY))
                        replaced = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, ((IMessage)node).Position, ref _stPositionY);
                    break;
                default:
                    break;
            }
            return replaced;
        }

        #endregion

        #region IInputActionSupportsConsistencyCheck Members

        /// <summary>
        /// Counts other InputBox actions in the same event, excluding its own index. Any such
        /// action yields a warning, and none yields null.
        /// </summary>
        public IInputActionConsistencyCheckResult CheckConsistency(IInputEvent inputEvent, int iActionNr, long lPosition, bool bIntegratedVisualization)
        {
            int iNumberOfInputBoxes = 0;
            IInputAction[] actions = inputEvent.Actions;
            if (actions != null)
            {
                for (int iActionIndex = 0; iActionIndex < actions.Length; iActionIndex++)
                {
                    if (iActionNr != iActionIndex && actions[iActionIndex] is InputBoxInputAction)
                    {
                        iNumberOfInputBoxes++;
                    }
                }
            }
            if (iNumberOfInputBoxes == 0)
            {
                return null;
            }
            return new InputActionConsistencyCheckResult(Strings.InputBoxInputInconsistent_Warning, Severity.Warning, lPosition, iActionNr, true);
        }
        #endregion

        #region IInputActionSupportsGetContentString Members

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // Calculate pointer to text block
            long nObjectOffset;
            short nPositionOffset;
            PositionHelper.SplitPosition(nPosition, out nObjectOffset, out nPositionOffset);

            // The same six-bit mask as Replace selects the field.
            ConfigurationEntry config = (ConfigurationEntry)(nObjectOffset & (long)0x3F);
            string stContentString = string.Empty;

            switch (config)
            {
                case ConfigurationEntry.Variable:
                    stContentString = _stVariable;
                    break;
                case ConfigurationEntry.Minimum:
                    stContentString = _stMin;
                    break;
                case ConfigurationEntry.Maximum:
                    stContentString = _stMax;
                    break;
                case ConfigurationEntry.DialogTitle:
                    stContentString = _stDialogTitle;
                    break;
                case ConfigurationEntry.UnitConversion:
                    stContentString = _stConversion;
                    break;
                case ConfigurationEntry.DialogXPos:
                    stContentString = _stPositionX;
                    break;
                case ConfigurationEntry.DialogYPos:
                    stContentString = _stPositionY;
                    break;
            }

            // A length of zero returns the whole field. Otherwise the offset and length must fit
            // inside it.
            if (nLength != 0)
                stContentString = stContentString.Substring((int)nPositionOffset, nLength);

            return stContentString;

        }


        #endregion

       /// <summary>
       /// Converts a value with an invariant-culture format. If the value type is not handled or
       /// formatting throws, it keeps Value.ToString().
       /// </summary>
       private string FormatObject(object Value, string stFormat)
        {
            string stFormattedValue = Value.ToString();
            // A fixed-point format is rebuilt from its precision. For example, "5.2f" becomes
            // "F2", so 3.14159 gives "3.14", and "f" alone becomes "F".
            if (stFormat.Contains("f"))
            {
                string stPrecision = stFormat;
                stFormat = "F";
                if(stPrecision.Contains("."))
                {
                    stPrecision = stPrecision.Remove(0, stPrecision.IndexOf('.') + 1);
                    stPrecision = stPrecision.Trim('f');
                    stFormat += stPrecision;
                }
            }

            try
            {
                // Only short, ulong and double are formatted; other types keep their plain string.
                if (Value is short)
                {
                    short iValue = (short)Value;
                    if (stFormat.Contains("x")
                        || stFormat.Contains("X")
                        || stFormat.Contains("D"))
                    {
                        // Hex and D formats go through int.
                        int iValue2 = Convert.ToInt32(iValue);
                        stFormattedValue = iValue2.ToString(stFormat,
                            System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                    else
                    {
                        stFormattedValue = iValue.ToString(stFormat,
                            System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

                    }
                }
                else if (Value is ulong)
                {
                    ulong iValue = (ulong)Value;
                    if (stFormat.Contains("x")
                        || stFormat.Contains("X")
                        || stFormat.Contains("D"))
                    {
                        // A ulong above int.MaxValue makes Convert.ToInt32 throw, and the catch
                        // then keeps the plain string.
                        int iValue2 = Convert.ToInt32(iValue);
                        stFormattedValue = iValue2.ToString(stFormat,
                            System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                    else
                    {
                        stFormattedValue = iValue.ToString(stFormat,
                            System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

                    }
                }
                else if (Value is double)
                {
                    double iValue = (double)Value;
                    if (stFormat.Contains("x")
                        || stFormat.Contains("X")
                        || stFormat.Contains("D"))
                    {
                        // The double is converted to int before hex or D formatting, so any
                        // fraction is lost.
                        stFormattedValue = Convert.ToInt32(iValue).ToString(stFormat,
                        System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                    else
                    {
                        stFormattedValue = iValue.ToString(stFormat,
                        System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }

            }
            catch
            {
            }

            return stFormattedValue;

        }

       private bool CheckforCorrectNumberofDeclaredVars(IInputCodeGenerationData2 data2)
       {
           if (!this.IsDefault())
           {
               if (this.IsEdit())
               {
                   Debug.Assert(data2.DeclaredVariables.Length == 1 || data2.DeclaredVariables.Length == 4 
                       || data2.DeclaredVariables.Length == 5  || data2.DeclaredVariables.Length == 8 );
               }
               else
               {
                   if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0))
                   {
                       Debug.Assert(data2.DeclaredVariables.Length == 10);
                   }
                   else
                   {
                       Debug.Assert(data2.DeclaredVariables.Length == 1 || data2.DeclaredVariables.Length == 4
                       || data2.DeclaredVariables.Length == 5 || data2.DeclaredVariables.Length == 8);
                   }
               }
           }
           else
           {
               if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0))
               {
                   Debug.Assert(data2.DeclaredVariables.Length == 10);
               }
               else
               {
                   Debug.Assert(data2.DeclaredVariables.Length == 8);
               }
           }
           return true;
       }

       /// <summary>
       /// Refreshes the editor's implicit variable and limit labels when the selected element
       /// changes. The cast requires an InputBoxInputControl.
       /// </summary>
       public void ElementSelectionChanged(IVisualElem elem, Control inputActionControl)
       {
           InputBoxInputControl inputControl = (InputBoxInputControl)inputActionControl;
           inputControl.TextOutputVariable = FindTextOutputVariable(elem);
           inputControl.UpdateLimitLabels();
       }
    }
}

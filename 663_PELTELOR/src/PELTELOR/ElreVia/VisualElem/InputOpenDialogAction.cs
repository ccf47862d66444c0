using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;
using CaseInsensitiveHashtable = PELTELOR.ElreVia.VisualObject.CodeGeneration.CaseInsensitiveHashtable;

namespace PELTELOR.ElreVia.VisualElem
{
    #region InputOpenDialogAction
    /// <summary>
    /// This Class represents an InputAction for opening a Dialog
    /// </summary>
    [TypeGuid("{C01CD804-0A56-4714-BA1B-1040CFC48B6B}")]
    [StorageVersion("3.3.0.0")]
    public class InputOpenDialogAction : GenericObject2, IInputAction, IInputActionReferencesVisualizationsWithParameters,
                                         IInputActionReferencesVisualizations, IInputActionHasDeclaration, IInputActionHasDeclaration2, IFindReplace,
                                         IInputActionHasCodeOncePerVisualization, IIntegratedVisuInputAction2, IIntegratedVisuInputAction, IInputAction2,
                                         IInputActionHasDeclaration3, IInputActionHasDeclaration4, IValidatableInputAction, IInputAction3, IInputAction4,
                                         IInputActionSupportsRefactoring, IInputActionUsesCodeLiteral, IInputActionSupportsGenericRefactoring,
                                         IInputActionSupportsGetContentString
    {
        /// <summary>
        /// Name of the referenced dialog
        /// </summary>
        [DefaultSerialization("Dialog")]
        [StorageVersion("3.3.0.0")] // only used for conversion
        [DefaultDuplication(DuplicationMethod.DependsOnRuntimeType)]
        string _stDialogOld = null;

        /// <summary>
        /// Name of the referenced dialog
        /// </summary>
        [DefaultSerialization("Dialog33")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.DependsOnRuntimeType)]
        string _stDialog = null;

        /// <summary>
        /// Hashtable that holds the parameters for the dialog
        /// (key: the name of the parameter, value: the expression (plcdoc-style))
        /// </summary>
        [DefaultSerialization("Parameters")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValueEmptyCollection]
        [DefaultDuplication(DuplicationMethod.DependsOnRuntimeType)]
        Hashtable _htParameters = new Hashtable();

        /// <summary>
        /// List of Result Values to be stored in the dialog
        /// </summary>
        [DefaultSerialization("Selected")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValueEmptyCollection]
        [DefaultDuplication(DuplicationMethod.DependsOnRuntimeType)]
        Hashtable _htResultValues = new Hashtable();

        /// <summary>
        /// Indicator whether the dialog has to be opened as a Modal Dialog
        /// </summary>
        [DefaultSerialization("OpenModal")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(true)]
        [DefaultDuplication(DuplicationMethod.DependsOnRuntimeType)]
        bool _bOpenModal = true;

        /// <summary>
        /// Indicator whether the Dialog has to be centered related to the parent visualization
        /// </summary>
        [DefaultSerialization("OpenCentered")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(true)]
        [DefaultDuplication(DuplicationMethod.DependsOnRuntimeType)]
        bool _bOpenCentered = true;

        /// <summary>
        /// PositionX
        /// </summary>
        [DefaultSerialization("PositionX")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.DependsOnRuntimeType)]
        string _stPositionX = null;

        /// <summary>
        /// PositionY
        /// </summary>
        [DefaultSerialization("PositionY")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.DependsOnRuntimeType)]
        string _stPositionY = null;

        private DeclaredVariables _declaredVariables = null;

        #region Constants for special search/replace positions
        #region const

        /// <summary>
        /// Only the low six bits of a position tag select the field, so tags 0 to 63 address
        /// parameters first and then the dialog name and the two position texts.
        /// </summary>
        const byte POSITION_TAG_DIALOG_TO_OPEN = 63; //0x3F;

        #endregion const
        #endregion Constants for special search/replace positions

        #region Constants for names of possibly declared variables
        #region const
        /// <summary>
        /// the name of the dialog manager instance - if <c>this</c> is handled by some other 
        /// Code generator (i.e. not via interface, but instance)
        /// </summary>
        const string DIALOGMANAGER = "dialogManager";
        /// <summary>
        /// the name of the dialog instance - if <c>this</c> is handled by some other 
        /// Code generator (i.e. not via interface, but instance)
        /// </summary>
        const string DIALOG = "dialog";

        /// <summary>
        /// the name of the pointer to the dialog instance - used only if we have them configured.
        /// </summary>
        const string DIALOG_INST = "pDialog";

        /// <summary>
        /// the name of the integer to receive the dialog editing result - used only if we have parameters.
        /// </summary>
        const string EDIT_RESULT = "nEditResult";
        #endregion const
        #endregion Constants for names of possibly declared variables

        /// <summary>
        /// operator values of the interface variable kinds
        /// </summary>
        private static class VisuElems_Operators
        {
            /// <summary>
            /// These operator codes are compared against the integer value of
            /// IVisualInterfaceVariable.VariableType to tell the kinds of dialog interface
            /// variables apart.
            /// </summary>
            internal const int In = 110;
            internal const int InOut = 111;
            internal const int Out = 112;
            internal const int Ref = 186;
        }

        /// <summary>
        /// Empty constructor for a new object
        /// </summary>
        public InputOpenDialogAction()
        {
        }

        /// <summary>
        /// Constructor using the selected dialog
        /// </summary>
        /// <param name="stDialog">referenced dialog</param>
        /// <param name="parameters">parameters</param>
        /// <param name="results">selected result numbers</param>
        /// <param name="bOpenModal">modal?</param>
        /// <param name="bOpenCentered">center?</param>
        /// <param name="stPositionX">PositionX</param>
        /// <param name="stPositionY">PositionY</param>
        public InputOpenDialogAction(string stDialog, IEnumerable<KeyValuePair<string, string>> parameters,
                                     IEnumerable<int> results, bool bOpenModal, bool bOpenCentered, string stPositionX, string stPositionY)
        {
            _stDialog = stDialog;
            _htParameters = new Hashtable();
            if (null != parameters)
            {
                foreach (KeyValuePair<string, string> kvp in parameters)
                {
                    // Hashtable.Add throws on a duplicate key, so the sequence passed in must not
                    // repeat a parameter name.
                    _htParameters.Add(kvp.Key, kvp.Value);
                }
            }
            _htResultValues = new Hashtable();
            if (null != results)
            {
                foreach (int resultValue in results)
                {
                    // Only the keys carry meaning; each selected result number is stored as a key
                    // with a null value.
                    _htResultValues.Add(resultValue, null);
                }
            }
            _bOpenModal = bOpenModal;
            _bOpenCentered = bOpenCentered;
            _stPositionX = stPositionX;
            _stPositionY = stPositionY;
        }

        /// <summary>
        /// Returns an String
        /// </summary>
        public override string ToString()
        {
            return string.Format("Open Dialog : {0}", _stDialog);
        }

        /// <summary>
        /// AfterDeserialize Hook Methode
        /// </summary>
        public override void AfterDeserialize()
        {
            // The base hook runs first; ConvertOldReferencesDuringLoad then gets the chance to
            // move the name read from the old "Dialog" entry into _stDialog.
            base.AfterDeserialize();
            InputUtilities.ConvertOldReferencesDuringLoad(_stDialogOld, ref _stDialog);
        }

        /// <summary>
        /// referenced dialog
        /// </summary>
        internal string Dialog
        {
            get { return _stDialog; }
            set { _stDialog = value; }
        }

        /// <summary>
        /// selected result values
        /// </summary>
        internal IEnumerable<int> ResultValues
        {
            get
            {
                // The keys come back in Hashtable order, not sorted and not in the order they were
                // set.
                foreach (object resultValue in _htResultValues.Keys)
                {
                    yield return (int)resultValue;
                }
            }
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("ResultValues");
                }
                // The indexer is used instead of Add, so duplicate numbers in the new sequence
                // collapse into one entry.
                _htResultValues.Clear();
                foreach (int result in value)
                {
                    _htResultValues[result] = null;
                }
            }
        }


        /// <summary>
        /// parameters configured for the referenced dialog
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Parameters
        {
            get
            {
                // for newly inserted dialogs, the design had some inconsistencies which we fix now:
                //   the editors included in the inserted IOAction cannot handle default values - hence, all configured 
                //   Values are "" - we skip them here. This nicely works with the converted-to "3.3" INLINE code
                //   and prohibits currently configured INLINE code from being overwritten by 3.3.3+ code. (there are
                //   no config-time effects).

                foreach (DictionaryEntry de in this._htParameters)
                {
                    string key = de.Key as String;
                    string value = de.Value as String;
                    // Entries with an empty name or an empty expression are never returned, so a
                    // parameter left at "" counts as not configured.
                    if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(value))
                    {
                        yield return new KeyValuePair<string, string>(key, value);
                    }
                }
            }
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("Parameters");
                }
                _htParameters.Clear();
                foreach (KeyValuePair<string, string> kvp in value)
                {
                    // The indexer makes the last value win when a key is repeated; a null key
                    // still throws.
                    _htParameters[kvp.Key] = kvp.Value;
                }
            }
        }

        /// <summary>
        /// center on parent
        /// </summary>
        internal bool OpenCentered
        {
            get { return _bOpenCentered; }
            set { _bOpenCentered = value; }
        }

        /// <summary>
        /// open as a modal dialog
        /// </summary>
        public bool OpenModal
        {
            get { return _bOpenModal; }
            set { _bOpenModal = value; }
        }

        /// <summary>
        /// X-Position used for opening the Dialog (STX-top-left-corner)
        /// </summary>
        public string PositionX
        {
            get { return _stPositionX; }
            set { _stPositionX = value; }
        }

        /// <summary>
        /// Y-Position used for opening the Dialog (STY-top-left-corner)
        /// </summary>
        public string PositionY
        {
            get { return _stPositionY; }
            set { _stPositionY = value; }
        }

        #region IInputAction Members

        /// <summary>
        /// generate the <c>ST</c> code
        /// </summary>
        /// <param name="data">additional data for the code generation</param>
        /// <returns>generated <c>ST</c> code (might be <see cref="String.Empty"/>, but not <c>null</c>)</returns>
        public string GenerateSTCode(IInputCodeGenerationData data)
        {
            // The name may come from the old field, depending on the compiler version and on which
            // field is set.
            string stDialog = CompilerVersionDependentDialog;
            if (!String.IsNullOrEmpty(stDialog))
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(null != idents);

                // determine the variables to declare
                if (null == _declaredVariables)
                {
                    _declaredVariables = new DeclaredVariables();
                }
                _declaredVariables.InputCodeGenerationData = data; // fx depends on codegen data being available
                string stClientDataVar = _declaredVariables.ClientDataVariable;
                string stDialogMngrVar = _declaredVariables.IDialogManager;
                string stDialogVar = _declaredVariables.IVisualisationDialog;
                string stDialogMngrVar5 = _declaredVariables.IDialogManager5;

                StringBuilder sb = new StringBuilder(400);
                if (CompilerVersions.GE_V35_17)
                {
                    string text = string.Format(Strings.VisuIsLogin, stDialog);
                    sb.AppendFormat("{{IF defined(pou:{0})}}\r\n{{p {1}}}{{error '{2}' show_compile}}\r\n{{END_IF}}\r\n", stDialog + "__loginvis", data.BasePosition, text);
                }
                // Data that does not implement IInputCodeGenerationData3 is treated as asking for
                // the singleton library check.
                bool generateSingletonCode = !(data is IInputCodeGenerationData3) || ((IInputCodeGenerationData3)data).GenerateSingletonCode;
                if (generateSingletonCode)
                {
                    sb.AppendLine(string.Format("{{IF defined(variable:{0})}}", idents.VersionIdentifiers.VisuElemBase_3_1_2_0));
                }
                sb.AppendLine(GenerateSTRecentLibrarySetInputCode(stClientDataVar, stDialogMngrVar, stDialogVar, stDialogMngrVar5, data as IInputCodeGenerationData6, _declaredVariables));
                if (generateSingletonCode)
                {
                    sb.AppendLine("{ELSE}");
                    string stMessage = string.Format(Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library", "3.1.2.0");
                    sb.AppendLine(string.Format("{{error '{0}' show_compile}}", stMessage));
                    sb.AppendLine("{END_IF}");
                }
                return sb.ToString();
            }
            // With no dialog name the action produces only a compile warning, never an empty
            // string.
            string stWarning = Strings.NoDialogConfigured;
            return string.Format("{{warning '{0}' show_compile}}", stWarning);
        }

        /// <summary>
        /// Initializes the ComponentUserControl object. The ComponentView.Load is calling the Method Load.
        /// </summary>
        /// <param name="control">the ComponentUserControl object</param>
        /// <param name="elem">IVisualElem object</param>
        public void Load(Control control, IVisualElem elem)
        {
            if (null == elem)
            {
                // The project handle passed on is always that of the primary project.
                throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");
            }
            Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
        }

        /// <summary>
        /// Reads parameter of the ComponentUserControl into the IVisuProperty. The ComponentView.Save is calling the Method Save.
        /// </summary>
        /// <param name="control">the ComponentUserControl object</param>
        public void Save(Control control)
        {
            if (null == control)
            {
                throw new ArgumentNullException("control");
            }
            // Only the dialog's own editor control can be saved from; any other control is
            // rejected.
            if (!(control is InputOpenDialogControl))
            {
                throw new ArgumentException("control");
            }
            InputOpenDialogControl openDialogControl = (InputOpenDialogControl)control;
            _stDialog = openDialogControl.Dialog;
            // Clearing the old name makes CompilerVersionDependentDialog use the name just saved
            // rather than a leftover converted one.
            _stDialogOld = null;
            // The control's tables are taken over as they are returned, not copied here.
            _htParameters = openDialogControl.Parameters;
            _htResultValues = openDialogControl.ResultValues;
            _bOpenCentered = openDialogControl.OpenCentered;
            _bOpenModal = openDialogControl.OpenModal;
            _stPositionX = openDialogControl.PositionX;
            _stPositionY = openDialogControl.PositionY;
        }

        #region Searching & Replacement

        /// <summary>
        /// determine all text blocks to be included in the search
        /// </summary>
        /// <returns>search text blocks</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            SearchableTextBlock stb;
            List<SearchableTextBlock> blocks = new List<SearchableTextBlock>();

            // add parameters
            if (0 < _htParameters.Count)
            {
                // the parameters are organized in a hash table - we will sort them
                // and use the sorted-lists index id used to construct the position tags we need.
                SortedList sl = new SortedList(_htParameters);
                for (int i = 0; i < _htParameters.Count; i++)
                {
                    string key = sl.GetKey(i) as string;
                    if (!string.IsNullOrEmpty(key) && _htParameters.ContainsKey(key))
                    {
                        string stText = _htParameters[key] as string;
                        // Empty expressions get no block, but they still take up an index, so the
                        // numbering stays aligned with the sorted list.
                        if (!string.IsNullOrEmpty(stText))
                        {
                            stb = new SearchableTextBlock();
                            stb.Text = stText;
                            stb.PositionIds = new long[] { -1L, i };
                            stb.PositionOffsets = new int[2];
                            blocks.Add(stb);
                        }
                    }
                }
            }
            // add the rest of the parameters.
            stb = new SearchableTextBlock();
            stb.Text = _stDialog;
            // The fixed fields follow the parameters: the dialog name at Count, PositionX at Count
            // + 1 and PositionY at Count + 2. With 3 parameters these are 3, 4 and 5.
            stb.PositionIds = new long[] { -1L, _htParameters.Count };
            stb.PositionOffsets = new int[2];
            blocks.Add(stb);

            stb = new SearchableTextBlock();
            stb.Text = _stPositionX;
            stb.PositionIds = new long[] { -1L, (1 + _htParameters.Count) };
            stb.PositionOffsets = new int[2];
            blocks.Add(stb);

            stb = new SearchableTextBlock();
            stb.Text = _stPositionY;
            stb.PositionIds = new long[] { -1L, (2 + _htParameters.Count) };
            stb.PositionOffsets = new int[2];
            blocks.Add(stb);

            return blocks.ToArray();
        }

        /// <summary>
        /// replace text at given position(-tag) by given replacement
        /// </summary>
        /// <param name="nPosition">position tag (long) of text to be replaced - interpretation yet is up to the individual Replace method(s)...</param>
        /// <param name="nLength">length of text to be replaced</param>
        /// <param name="stReplacement">replacement string</param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long nTag;
            short nPositionOffset;
            PositionHelper.SplitPosition(nPosition, out nTag, out nPositionOffset);
            // The tag is first masked to its low six bits and then read as either a sorted
            // parameter index or, from Count on, as an offset into the fixed fields.
            int iType = (int)(nTag & POSITION_TAG_DIALOG_TO_OPEN);
            int count = _htParameters.Count;
            SortedList sl;
            string key;
            if (iType < count)
            {
                // The table is copied into a key-sorted list so that the index means the same as
                // in GetSearchableTextBlocks.
                sl = new SortedList(_htParameters);
                key = sl.GetKey(iType) as string;
                if (!string.IsNullOrEmpty(key) && _htParameters.ContainsKey(key))
                {
                    string stResult = _htParameters[key] as string;
                    if (!string.IsNullOrEmpty(stResult))
                    {
                        stResult = DoReplace(nPositionOffset, nLength, stReplacement, stResult);
                        // The value is removed and added again under the same key; because only
                        // this single entry changes, the key order of the sorted view stays the
                        // same.
                        _htParameters.Remove(key);
                        _htParameters.Add(key, stResult);
                    }
                }
            }
            else
            {
                // After subtracting the parameter count, the remainder is compared with the
                // PositionId values to select the dialog name or one of the position texts.
                iType -= count;
                switch (iType)
                {
                    case (int)PositionId.DialogName:
                        _stDialog = DoReplace(nPositionOffset, nLength, stReplacement, _stDialog);
                        break;
                    case (int)PositionId.PositionX:
                        _stPositionX = DoReplace(nPositionOffset, nLength, stReplacement, _stPositionX);
                        break;
                    case (int)PositionId.PositionY:
                        _stPositionY = DoReplace(nPositionOffset, nLength, stReplacement, _stPositionY);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// replace target at given position offset by replacement
        /// </summary>
        /// <param name="nPositionOffset">position offset inside the target to be (at least partially) replaced</param>
        /// <param name="nLength">length of text to be replaced</param>
        /// <param name="stReplacement">replacement string</param>
        /// <param name="stTarget">the target to be replaced</param>
        /// <returns><paramref name="stTarget"/> replaced by <paramref name="stReplacement"/> at position/length given</returns>
        private static string DoReplace(short nPositionOffset, int nLength, string stReplacement, string stTarget)
        {
            // The text is cut out and the replacement inserted at the same offset. For example,
            // "abcdef" with offset 2, length 2 and "XY" becomes "abXYef". The offset and length
            // must lie inside the target, otherwise String.Remove throws.
            stTarget = stTarget.Remove(nPositionOffset, nLength);
            stTarget = stTarget.Insert(nPositionOffset, stReplacement);
            return stTarget;
        }

        #endregion Searching & Replacement
        #endregion IInputAction Members


        #region Recent/Old CodeGenerators
        /// <summary>
        /// Generates the ST-Code for the Code-Generation based on the current library.
        /// </summary>
        /// <param name="stClientDataVar">client data variable</param>
        /// <param name="stDialogManager">dialogManagerVar</param>
        /// <param name="stDialog">dialogVar</param>
        /// <param name="stDialogManager5">IDialogManager5Var</param>
        /// <param name="data">additional information for codegeneration</param>
        /// <param name="declaredVariables"></param>
        /// <returns>ST-code</returns>
        private string GenerateSTRecentLibrarySetInputCode(string stClientDataVar, string stDialogManager, string stDialog, string stDialogManager5, IInputCodeGenerationData6 data, DeclaredVariables declaredVariables)
        {
            // Library versions before 3.4 use the reduced generator, which has no positioning, no
            // reference parameters and no element instance.
            if (CompilerVersions.GE_34)
            {
                return GenerateSTRecentLibrarySetInputCodeRecent(stClientDataVar, stDialogManager, stDialog, stDialogManager5, data, declaredVariables);
            }
            // If an older library is used, we cannot use all features of the InputOpenDialogAction
            return GenerateSTRecentLibrarySetInputCodeOld(stClientDataVar, stDialogManager, stDialog, data);
        }

        #region Old InputOpenDialogAction.lib
        /// <summary>
        /// Generates the ST-Code for the Code-Generation of the old library.
        /// </summary>
        /// <param name="stClientDataVar">client data variable</param>
        /// <param name="stDialogManager">dialogManagerVar</param>
        /// <param name="stDialog">dialogVar</param>
        /// <param name="data">additional information for codegeneration</param>
        /// <returns>ST-code</returns>
        private string GenerateSTRecentLibrarySetInputCodeOld(string stClientDataVar, string stDialogManager, string stDialog, IInputCodeGenerationData6 data)
        {
            StringBuilder sb = new StringBuilder(200);
            // Only null is tested here; the caller has already ruled out the empty name.
            string stDialogmaybe = CompilerVersionDependentDialog;
            if (stDialogmaybe != null)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(null != idents);

                sb.AppendLine(string.Format("{0} := {1}.GetDialogManager();", stDialogManager, idents.VisuManagerItf));
                sb.AppendLine(string.Format("{0} := {1}.GetDialog('{2}');", stDialog, stDialogManager, stDialogmaybe));
                sb.AppendLine(string.Format("IF {0} <> 0 THEN", stDialog));

                // The output-info path runs only when the generation data declares exactly three
                // FB variables: the interface pointer, the output-info array and the output-info
                // list, in that order.
                if ((null != _htParameters) && (0 < _htParameters.Count) && (null != data) && (data.DeclaredFbVariables.Length == 3))
                {
                    // parameter handling is somewhat more complex.
                    int nOutputInfoCount = 0;
                    int nOutputInfoListComponent = 0;
                    string stInterface = data.DeclaredFbVariables[0].VariableNames[0];
                    string stOutputInfoList = data.DeclaredFbVariables[1].VariableNames[0];
                    string stOutputInfoListText = data.DeclaredFbVariables[2].VariableNames[0];

                    // it should be sufficient to determine the sizes and offsets of the parameters just once.
                    // but we better check this once again...
                    Hashtable interfacevariables = new Hashtable();
                    IVisualInterfaceVariable[] interfaceVariables = Utilities.DetermineDialogParametersObsolete(_stDialog);
                    Debug.Assert(null != interfaceVariables);
                    // Hashtable.Add throws if two dialog interface variables share a name.
                    foreach (IVisualInterfaceVariable ivv in interfaceVariables)
                    {
                        interfacevariables.Add(ivv.Name, ivv);
                    }

                    sb.AppendLine(string.Format("\t{0} := {1}.GetClientInterface({2}, {3});", stInterface, stDialogManager, stDialog, stClientDataVar));
                    sb.AppendLine(string.Format("\tIF {0} <> 0 THEN", stInterface));

                    // first the IN things...
                    foreach (object oKey in _htParameters.Keys)
                    {
                        object oValue = _htParameters[oKey];
                        if (oValue is string)
                        {
                            string stValue = (string)oValue;
                            if (!String.IsNullOrEmpty(stValue))
                            {
                                // Parameter names are upper-cased before the lookup, so the
                                // interface variable names are expected to be keyed in upper case.
                                string stUpperKey = oKey.ToString().ToUpper();
                                IVisualInterfaceVariable realParameter = (IVisualInterfaceVariable)interfacevariables[stUpperKey];
                                if (null != realParameter)
                                {
                                    // IN and IN_OUT parameters are written into the dialog's
                                    // interface before the dialog is opened.
                                    if ((VisuElems_Operators.In == (int)realParameter.VariableType) || (VisuElems_Operators.InOut == (int)realParameter.VariableType))
                                    {
                                        sb.AppendLine(string.Format("\t\t{0}^.{1} := {2};", stInterface, realParameter.Name, stValue));
                                        nOutputInfoCount++;
                                    }
                                }
                            }
                        }
                    }
                    // and now the IN_OUTS / OUTS
                    foreach (object oKey in _htParameters.Keys)
                    {
                        object oValue = _htParameters[oKey];
                        if (oValue is string)
                        {
                            string stValue = (string)oValue;
                            if (!String.IsNullOrEmpty(stValue))
                            {
                                string stUpperKey = oKey.ToString().ToUpper();
                                IVisualInterfaceVariable realParameter = (IVisualInterfaceVariable)interfacevariables[stUpperKey];
                                if (null != realParameter)
                                {
                                    // IN_OUT and OUT parameters get an output-info entry that
                                    // holds the offset and size of the dialog-side value and the
                                    // address and size of the IEC variable, so the values can be
                                    // copied back later. IN_OUT parameters therefore take part in
                                    // both loops.
                                    if ((VisuElems_Operators.InOut == (int)realParameter.VariableType) || (VisuElems_Operators.Out == (int)realParameter.VariableType))
                                    {
                                        sb.AppendLine(string.Format("\t\t{0}[{1}].pDialogValueOffset := ADR({2}^.{3}) - ADR({2}^);", stOutputInfoList, nOutputInfoListComponent, stInterface, realParameter.Name));
                                        sb.AppendLine(string.Format("\t\t{0}[{1}].nSizeDialogValue := SIZEOF({2}^.{3});", stOutputInfoList, nOutputInfoListComponent, stInterface, realParameter.Name));
                                        sb.AppendLine(string.Format("\t\t{0}[{1}].pIECValue := ADR({2});", stOutputInfoList, nOutputInfoListComponent, stValue));
                                        sb.AppendLine(string.Format("\t\t{0}[{1}].nSizeIECValue := SIZEOF({2});", stOutputInfoList, nOutputInfoListComponent, stValue));
                                        nOutputInfoListComponent++;
                                    }
                                }
                            }
                        }
                    }
                    sb.AppendLine(string.Format("\t{0}.arrInfo := ADR({1});", stOutputInfoListText, stOutputInfoList));
                    sb.AppendLine(string.Format("\t{0}.nCount := {1};", stOutputInfoListText, nOutputInfoListComponent));
                    // Each selected result number n sets bit n of the write flags. For example,
                    // results {0, 2} give 1 | 4 = 5. A number of 64 or more shifts the bit out of
                    // the long.
                    long dwWriteOutputFlags = 0x00000000;
                    foreach (object oKey in _htResultValues.Keys)
                    {
                        int nKeyValue = (int)oKey;
                        // Make a bitmask out of this outputinfo!
                        long nValue = 0x00000001;
                        while (0 < nKeyValue)
                        {
                            nValue <<= 1;
                            nKeyValue--;
                        }
                        dwWriteOutputFlags |= nValue;
                    }
                    sb.AppendLine(string.Format("\t{0}.dwWriteOutputFlags := {1};", stOutputInfoListText, dwWriteOutputFlags));

                    // The fourth argument is always 0 here, so this generator never passes a
                    // position rectangle.
                    sb.AppendLine(string.Format("\t{0}.OpenDialog2({1}, {2}, TRUE, 0, ADR({3}));", stDialogManager, stDialog, stClientDataVar, stOutputInfoListText));
                    sb.AppendLine("\tEND_IF");
                    sb.AppendLine("END_IF");
                }
                else
                {
                    // Without parameters, the simple OpenDialog call is emitted together with the
                    // END_IF that closes the dialog check.
                    sb.AppendLine(string.Format("{0}.OpenDialog({1}, {2}, TRUE, 0);\r\nEND_IF", stDialogManager, stDialog, stClientDataVar));
                }
            }
            return sb.ToString();
        }


        #region Old Declaration Handling

        /// <summary>
        /// This is the declaration list used by the pre-3.4 generator. FB variables are returned
        /// only when at least one parameter has a non-empty expression; in every other case the
        /// dialog manager and dialog interface variables are returned.
        /// </summary>
        private IVariableToDeclare[] GetVariablesToDeclareOld(IVisualElem elem, bool bFbVariables)
        {
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(null != idents);

            // determine how many out- out_inouts we have to consider.
            int nOutputInfoCount = 0;
            bool bReferenceParameters = false;
            Hashtable interfacevariables = new Hashtable();
            IVisualInterfaceVariable[] interfaceVariables = Utilities.DetermineDialogParametersObsolete(_stDialog);
            Debug.Assert(null != interfaceVariables);
            foreach (IVisualInterfaceVariable ivv in interfaceVariables)
            {
                interfacevariables.Add(ivv.Name, ivv);
            }
            foreach (object oKey in _htParameters.Keys)
            {
                object oValue = _htParameters[oKey];
                if (oValue is string && !String.IsNullOrEmpty((string)oValue))
                {
                    string stUpperKey = oKey.ToString().ToUpper();
                    IVisualInterfaceVariable realParameter = (IVisualInterfaceVariable)interfacevariables[stUpperKey];
                    if (null != realParameter)
                    {
                        if ((VisuElems_Operators.InOut == (int)realParameter.VariableType) || (VisuElems_Operators.Out == (int)realParameter.VariableType))
                        {
                            nOutputInfoCount++;
                        }
                    }

                    // This is set for any non-empty expression, whether or not the dialog actually
                    // has a matching interface variable.
                    bReferenceParameters = true;
                }
            }

            // We do not need temporary variables for the Output Information, because OutputInfo[] will be
            // generated inline
            if (bFbVariables && bReferenceParameters)
            {
                // The array upper bound is the output count minus one; for example, two OUT or
                // IN_OUT parameters give ARRAY[0..1]. The three entries must stay in this order,
                // because code generation reads DeclaredFbVariables[0], [1] and [2] by position.
                return new IVariableToDeclare[] { new InputVariableToDeclare(string.Format("POINTER TO {0}_VISU_STRUCT", _stDialog)), new InputVariableToDeclare(string.Format("ARRAY[0..{0}] OF VisuElems.VisuStructDialogOutputInfo", nOutputInfoCount - 1)), new InputVariableToDeclare("VisuElems.VisuStructDialogOutputInfoList"), };
            }
            return new IVariableToDeclare[] { new InputVariableToDeclare(idents.IDialogManager), new InputVariableToDeclare(idents.IVisualisationDialog), };
        }
        #endregion // Old Declaration Handling
        #endregion // Old library
        #region Recent Code/Declaration Generators
        /// <summary>
        /// Generates the ST-Code for the Code-Generation.
        /// </summary>
        /// <param name="stClientDataVar">client data variable</param>
        /// <param name="stDialogManager">dialogManagerVar</param>
        /// <param name="stDialog">dialogVar</param>
        /// <param name="stDialogManager5">IDialogManager5Var</param>
        /// <param name="data">additional information for codegeneration</param>
        /// <param name="declaredVariables"></param>
        /// <returns>ST-code</returns>
        private string GenerateSTRecentLibrarySetInputCodeRecent(string stClientDataVar, string stDialogManager, string stDialog, string stDialogManager5, IInputCodeGenerationData6 data, DeclaredVariables declaredVariables)
        {
            StringBuilder sb = new StringBuilder(200);
            SortedList slParameters = new SortedList(_htParameters); // this allows #pragma p parameter tags to work.
            string stDialogmaybe = CompilerVersionDependentDialog;
            if (null != stDialogmaybe)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(null != idents);
                if (CompilerVersions.GE_34)
                {
                    string extraParam = "";
                    if (CompilerVersions.GE_V35_13)
                    {
                        extraParam = " AND NOT defined(CheckAllPoolObjects)";
                    }
                    // The warning appears when the dialog's instance variable is not defined on
                    // the PLC; from 3.5.13 it is also suppressed when CheckAllPoolObjects is
                    // defined.
                    sb.AppendLine(string.Format("{{IF NOT defined (variable:{0}){2}}}\r\n{{warning '{1}' show_compile}}\r\n{{END_IF}}",
                        VisuInstanceNameBuilder.BuildInstanceName(data, stDialogmaybe),
                        string.Format(Strings.DialogNotInstantiatedOnPlcPattern, stDialogmaybe), extraParam));
                }

                sb.AppendLine(string.Format("{0} := {1}.GetDialogManager();", stDialogManager, idents.VisuManagerItf));
                // With profile 3.5.10 or later, the dialog is fetched through the IDialogManager5
                // interface using GetDialogToOpen, and only if the manager supports that
                // interface.
                if (VisualizationProfileVersions.GE_V35_10)
                {
                    sb.AppendLine(string.Format("IF __QUERYINTERFACE({0}, {1}) THEN", stDialogManager, stDialogManager5));
                    sb.AppendLine(string.Format("{0} := {1}.GetDialogToOpen('{2}');", stDialog, stDialogManager5, stDialogmaybe));
                    sb.AppendLine("END_IF");
                }
                else
                {
                    sb.AppendLine(string.Format("{0} := {1}.GetDialog('{2}');", stDialog, stDialogManager, stDialogmaybe));
                }
                sb.AppendLine(string.Format("IF {0} <> 0 THEN", stDialog));

                // we have to declare temporary variables in these cases (not necessarily for AL and later).

                // ((REFERENCE passing at least for Instances/Interface requires explicit typing 
                // in ST code - couldn't make this work in 3.3 sp
                // --> generated anyway)
                // 3_5_5_30: moved to 3.4.20

                // determine how many out- out_inouts we have to consider.
                Hashtable interfacevariables = new Hashtable();
                bool bIsReferencedVisuUsingExplicitToDialogInstance;
                IVisualInterfaceVariable[] interfaceVariables = Utilities.DetermineDialogParameters(_stDialog, data.ProjectHandle, data.OwningObject, out bIsReferencedVisuUsingExplicitToDialogInstance, false);
                Debug.Assert(null != interfaceVariables);

                // Compiler versions from 3.5.4 emit a warning when the parameter lookup reports
                // that the referenced visualization does not use an explicit dialog instance.
                if (CompilerVersions.GE_V35_4 && (false == bIsReferencedVisuUsingExplicitToDialogInstance))
                {
                    string error = string.Format(Strings.DialogToOpenNotFound_Error, _stDialog);
                    sb.AppendLine(string.Format("{{warning '{0}' show_compile}}", error));
                }
                bool bHasReferences = false;
                int nOutputInfoCount = 0;
                foreach (IVisualInterfaceVariable ivv in interfaceVariables)
                {
                    interfacevariables.Add(ivv.Name, ivv);
                    // This counts the reference parameters that carry the VAR_IN_OUT_AS_POINTER
                    // attribute. The IN loop below decrements the count for each one it handles;
                    // if any remain, a compile error is emitted at the end.
                    if (VisuElems_Operators.Ref == (int)ivv.VariableType)
                    {
                        IVisualInterfaceVariable3 ivv3 = ivv as IVisualInterfaceVariable3;
                        if (null != ivv3)
                        {
                            foreach (KeyValuePair<string, string> kvp in ivv3.Attributes)
                            {
                                if (kvp.Key == "VAR_IN_OUT_AS_POINTER")
                                {
                                    nOutputInfoCount++;
                                    bHasReferences = true;
                                    break;
                                }
                            }
                        }
                    }
                }


                string stDialogPointerVariable = declaredVariables.DialogPointer;
                // create the reference pointer initialization fragments if wanted:

                if (!String.IsNullOrEmpty(stDialogPointerVariable))
                {
                    foreach (object oKey in ParameterEnumeration())
                    {
                        object oValue = _htParameters[oKey];
                        if (oValue is string)
                        {
                            string stValue = (string)oValue;
                            if (!String.IsNullOrEmpty(stValue))
                            {
                                string stUpperKey = oKey.ToString().ToUpper();
                                IVisualInterfaceVariable realParameter = (IVisualInterfaceVariable)interfacevariables[stUpperKey];
                                if (null != realParameter)
                                {
                                    bool bIsRefParam = (VisuElems_Operators.Ref == (int)realParameter.VariableType);
                                    // For these compiler version ranges the operator code cannot
                                    // be trusted to mean a reference, so the pointer-based
                                    // assignment is skipped and reference parameters are handled
                                    // in the interface loop below instead.
                                    if (CompilerVersions.GE_V35_15_10 || (CompilerVersions.GE_V35_14_40 && !(CompilerVersions.GE_V35_15))) // for 3.5.11.0-3.5.13.0 the operators are set to Ref if the Attribute REF_TO is used, we needed the original operator but this got lost >> set it based on the attribute !
                                    {
                                        bIsRefParam = false;
                                    }
                                    if (bIsRefParam)
                                    {
                                        // The pieces of this fragment are separated by bare
                                        // carriage returns, and implicit checks are switched on
                                        // only around the pointer query.
                                        sb.AppendLine(string.Format("{{implicit on}}\rIF __QUERYPOINTER({0}, {3}) THEN\r\t\t{3}^.{1} REF= {2};\r\t\t{3}^.GenInp.{1} REF= {2};\rEND_IF\r{{implicit off}}", stDialog, realParameter.Name, stValue, stDialogPointerVariable));
                                    }
                                }
                            }
                        }
                    }
                }
                string stElementInstanceName = string.Empty;
                if (CompilerVersions.GE_V35_6)
                {
                    string stIVisuVariable = declaredVariables.IVisualisation;
                    if (!String.IsNullOrEmpty(stIVisuVariable))
                    {
                        // The parent visualization pointer has to be assigned first, because the
                        // element instance name below is reached through it.
                        sb.AppendLine(string.Format("{0} := m_pParentVisu;", stIVisuVariable));
                        if (CompilerVersions.GE_V35_8)
                        {
                            if (null != data.Element)
                            {
                                stElementInstanceName = string.Format("{0}^.{1}", stIVisuVariable, data.Element.InstanceName);
                            }
                        }
                        else
                        {
                            // Before 3.5.8, data.Element is dereferenced without a null check.
                            stElementInstanceName = string.Format("{0}^.{1}", stIVisuVariable, data.Element.InstanceName);
                        }
                    }
                }

                string stSimpleRect = declaredVariables.VisuStructSimpleRectangle;

                string stCompilerVersionDependentIndex = null;

                // Unlike the old generator, three or more declared FB variables are accepted here;
                // only the first three are used.
                if ((null != _htParameters) && (0 < _htParameters.Count) && (null != data) && (data.DeclaredFbVariables.Length >= 3))
                {
                    // parameter handling is somewhat more complex.
                    int nOutputInfoCounter = 0;
                    int nOutputInfoListComponent = 0;
                    string stInterface = data.DeclaredFbVariables[0].VariableNames[0];
                    string stOutputInfoList = data.DeclaredFbVariables[1].VariableNames[0];
                    string stOutputInfoListText = data.DeclaredFbVariables[2].VariableNames[0];


                    sb.AppendLine(string.Format("\t{0} := {1}.GetClientInterface({2}, {3});", stInterface, stDialogManager, stDialog, stClientDataVar));
                    sb.AppendLine(string.Format("\tIF {0} <> 0 THEN", stInterface));

                    // first the IN things...
                    foreach (object oKey in ParameterEnumeration())
                    {
                        object oValue = _htParameters[oKey];
                        if (oValue is string)
                        {
                            string stValue = (string)oValue;
                            if (!String.IsNullOrEmpty(stValue))
                            {
                                string stUpperKey = oKey.ToString().ToUpper();
                                IVisualInterfaceVariable realParameter = (IVisualInterfaceVariable)interfacevariables[stUpperKey];
                                if (null != realParameter)
                                {
                                    bool bIsRefParam = VisuElems_Operators.In == (int)realParameter.VariableType || VisuElems_Operators.InOut == (int)realParameter.VariableType;
                                    if (CompilerVersions.GE_V35_15_10 || (CompilerVersions.GE_V35_14_40 && !(CompilerVersions.GE_V35_15))) // for 3.5.11.0-3.5.13.0 the operators are set to Ref if the Attribute REF_TO is used, we needed the original operator but this got lost >> set it based on the attribute !
                                    {
                                        bIsRefParam = false;
                                        // In these compiler ranges, REF parameters are also
                                        // written, by reference, in the same loop as IN and IN_OUT
                                        // parameters.
                                        if (VisuElems_Operators.In == (int)realParameter.VariableType || VisuElems_Operators.InOut == (int)realParameter.VariableType || VisuElems_Operators.Ref == (int)realParameter.VariableType)
                                        {
                                            bIsRefParam = true;
                                        }
                                    }
                                    if (bIsRefParam)
                                    {
                                        stCompilerVersionDependentIndex = string.Empty;
                                        int nIndexOfParameter = slParameters.IndexOfKey(oKey.ToString());
                                        if (0 <= nIndexOfParameter) // should be true...
                                        {
                                            stCompilerVersionDependentIndex = string.Format("{{p {0}}}", data.BasePosition + nIndexOfParameter);
                                        }
                                        // A REF parameter is bound with REF=; IN and IN_OUT
                                        // parameters are copied with :=.
                                        if (VisuElems_Operators.Ref == (int)realParameter.VariableType)
                                        {
                                            sb.AppendLine(string.Format("\t\t{0}^.{1} REF= {2}{3};", stInterface, realParameter.Name, stCompilerVersionDependentIndex, stValue));
                                        }
                                        else
                                        {
                                            sb.AppendLine(string.Format("\t\t{0}^.{1} := {2}{3};", stInterface, realParameter.Name, stCompilerVersionDependentIndex, stValue));
                                        }
                                        nOutputInfoCounter++;

                                        // Each VAR_IN_OUT_AS_POINTER reference that is written
                                        // here is taken off the outstanding count; when the count
                                        // reaches zero, the closing compile error is not emitted.
                                        if (bHasReferences && (0 < nOutputInfoCount) && (VisuElems_Operators.Ref == (int)realParameter.VariableType))
                                        {
                                            IVisualInterfaceVariable3 ivv3 = realParameter as IVisualInterfaceVariable3;
                                            if (null != ivv3)
                                            {
                                                foreach (KeyValuePair<string, string> kvp in ivv3.Attributes)
                                                {
                                                    if (kvp.Key == "VAR_IN_OUT_AS_POINTER")
                                                    {
                                                        nOutputInfoCount--;
                                                        break;
                                                    }
                                                }
                                                if (0 == nOutputInfoCount)
                                                {
                                                    bHasReferences = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // and now the IN_OUTS / OUTS
                    foreach (object oKey in ParameterEnumeration())
                    {
                        object oValue = _htParameters[oKey];
                        if (oValue is string)
                        {
                            string stValue = (string)oValue;
                            if (!String.IsNullOrEmpty(stValue))
                            {
                                string stUpperKey = oKey.ToString().ToUpper();
                                IVisualInterfaceVariable realParameter = (IVisualInterfaceVariable)interfacevariables[stUpperKey];
                                if (null != realParameter)
                                {
                                    if ((VisuElems_Operators.InOut == (int)realParameter.VariableType) || (VisuElems_Operators.Out == (int)realParameter.VariableType))
                                    {
                                        stCompilerVersionDependentIndex = string.Empty;
                                        int nIndexOfParameter = slParameters.IndexOfKey(oKey.ToString());
                                        if (0 <= nIndexOfParameter) // should be true...
                                        {
                                            stCompilerVersionDependentIndex = string.Format("{{p {0}}}", data.BasePosition + nIndexOfParameter);
                                        }
                                        sb.AppendLine(string.Format("\t\t{0}[{1}].pDialogValueOffset := ADR({2}^.{3}) - ADR({2}^);", stOutputInfoList, nOutputInfoListComponent, stInterface, realParameter.Name));
                                        sb.AppendLine(string.Format("\t\t{0}[{1}].nSizeDialogValue := SIZEOF({2}^.{3});", stOutputInfoList, nOutputInfoListComponent, stInterface, realParameter.Name));
                                        sb.AppendLine(string.Format("\t\t{0}[{1}].pIECValue := ADR({2}{3});", stOutputInfoList, nOutputInfoListComponent, stCompilerVersionDependentIndex, stValue));
                                        sb.AppendLine(string.Format("\t\t{0}[{1}].nSizeIECValue := SIZEOF({2}{3});", stOutputInfoList, nOutputInfoListComponent, stCompilerVersionDependentIndex, stValue));
                                        nOutputInfoListComponent++;
                                    }
                                }
                            }
                        }
                    }
                    sb.AppendLine(string.Format("\t{0}.arrInfo := ADR({1});", stOutputInfoListText, stOutputInfoList));
                    sb.AppendLine(string.Format("\t{0}.nCount := {1};", stOutputInfoListText, nOutputInfoListComponent));
                    long dwWriteOutputFlags;
                    {
                        // This uses the same bit-per-result encoding as the old generator.
                        dwWriteOutputFlags = 0x00000000;
                        foreach (object oKey in _htResultValues.Keys)
                        {
                            int nKeyValue = (int)oKey;
                            // Make a bitmask out of this outputinfo!
                            long nValue = 0x00000001;
                            while (0 < nKeyValue)
                            {
                                nValue <<= 1;
                                nKeyValue--;
                            }
                            dwWriteOutputFlags |= nValue;
                        }
                        sb.AppendLine(string.Format("\t{0}.dwWriteOutputFlags := {1};", stOutputInfoListText, dwWriteOutputFlags));
                        // Version 2 of the call passes the output-info list; version 1, in the
                        // else branch, passes none.
                        AppendOpenDialogCall(sb, 2, stSimpleRect, data, stDialogManager, stDialog, stClientDataVar, stOutputInfoListText, stElementInstanceName, declaredVariables, idents);
                        sb.AppendLine("\tEND_IF");
                    }
                }
                else
                {
                    AppendOpenDialogCall(sb, 1, stSimpleRect, data, stDialogManager, stDialog, stClientDataVar, null, stElementInstanceName, declaredVariables, idents);
                }
                if (bHasReferences)
                {
                    string error = Strings.OpenDialogConfig_Ref_Error;
                    sb.AppendLine(string.Format("{{error '{0}' show_compile}}", error));
                }
                sb.AppendLine("END_IF");
            }
            return sb.ToString();
        }

        private void AppendOpenDialogCall(StringBuilder sb, int iWhichVersionOfFunction, string stSimpleRect, IInputCodeGenerationData6 data,
                                          string stDialogManager, string stDialog, string stClientDataVar, string stOutputInfoList, string stElementInstanceName,
                                          DeclaredVariables declaredVariables, ILibraryIdentifiers idents)
        {
            // The position rectangle is used only when the dialog is not centered, both position
            // expressions are set and a rectangle variable has been declared; in all other cases 0
            // is passed and the runtime decides where the dialog appears.
            string stModal = _bOpenModal ? "TRUE" : "FALSE";
            string stOutputInfoListText = string.Empty;
            if (2 == iWhichVersionOfFunction)
            {
                stOutputInfoListText = string.Format(", ADR({0})", stOutputInfoList);
            }
            if (CompilerVersions.GE_V35_5 && !_bOpenCentered && !(string.IsNullOrEmpty(_stPositionX)) && !(string.IsNullOrEmpty(_stPositionY)) && !(string.IsNullOrEmpty(stSimpleRect)))
            {
                this.AppendPositionStatements(sb, stSimpleRect, data);
                stSimpleRect = string.Format("ADR({0})", stSimpleRect);
            }
            else
            {
                stSimpleRect = "0";
            }
            string strVersion = string.Empty;
            // Version 1 produces a plain "OpenDialog"; version 2 produces "OpenDialog2".
            if (1 < iWhichVersionOfFunction)
            {
                strVersion = iWhichVersionOfFunction.ToString();
            }

            bool warningDisabled = false;
            if (CompilerVersions.GE_V35_17)
            {
                // Warning C0357 is disabled only around the open call and restored afterwards.
                sb.AppendLine("{warning disable C0357}");
                warningDisabled = true;
            }
            // When the manager supports IDialogManagerSupportsCallingElement, OpenDialog4 also
            // passes the calling element with no input flags; the ELSE branch falls back to the
            // versioned call.
            if (CompilerVersions.GE_V35_6 && (!string.IsNullOrEmpty(stElementInstanceName)))
            {
                string stIDialogManagerSupportsCallingElement = declaredVariables.IDialogManagerSupportsCallingElement;
                sb.AppendLine(string.Format("IF __QUERYINTERFACE({0}, {1}) THEN", stDialogManager, stIDialogManagerSupportsCallingElement));
                string stOpenInfoListText = stOutputInfoListText;
                if (String.IsNullOrEmpty(stOpenInfoListText))
                {
                    // OpenDialog4 always needs the output-info argument, so 0 is passed when there
                    // is no list.
                    stOpenInfoListText = ", 0";
                }
                sb.AppendLine(string.Format("\t{0}.OpenDialog4({1}, {2}, {3}, {4}{5}, {6}.None, {7});", stIDialogManagerSupportsCallingElement, stDialog, stClientDataVar, stModal, stSimpleRect, stOpenInfoListText, idents.Visu_InputFlags, stElementInstanceName));
                sb.AppendLine("ELSE");
                sb.AppendLine(string.Format("\t{0}.OpenDialog{1}({2}, {3}, {4}, {5}{6});", stDialogManager, strVersion, stDialog, stClientDataVar, stModal, stSimpleRect, stOutputInfoListText));
                sb.AppendLine("END_IF");
            }
            else
            {
                sb.AppendLine(string.Format("\t{0}.OpenDialog{1}({2}, {3}, {4}, {5}{6});", stDialogManager, strVersion, stDialog, stClientDataVar, stModal, stSimpleRect, stOutputInfoListText));
            }

            if (warningDisabled)
            {
                sb.AppendLine("{warning restore C0357}");
            }
        }

        private void AppendPositionStatements(StringBuilder sb, string stSimpleRect, IInputCodeGenerationData6 data)
        {
            string stPosition = string.Format("{{p {0}}}", data.BasePosition + _htParameters.Count);
            // If either position expression mentions elementrectangle, the element's surrounding
            // rectangle is computed first so that the expression can read it.
            if (_stPositionX.ToLower().Contains("elementrectangle") || _stPositionY.ToLower().Contains("elementrectangle"))
            {
                sb.AppendLine("ElementRectangle := VisuElems.VisuFctGetSurroundingRect(ive);");
            }
            sb.AppendLine(string.Format("{0}.ptTopLeft.iX := ANY_TO_INT({2}{1});", stSimpleRect, _stPositionX, stPosition));
            stPosition = string.Format("{{p {0}}}", data.BasePosition + _htParameters.Count + 1);
            sb.AppendLine(string.Format("{0}.ptTopLeft.iY := ANY_TO_INT({2}{1});", stSimpleRect, _stPositionY, stPosition));
            // Only the top-left corner comes from the configuration; the bottom-right corner is
            // always 10, 10.
            sb.AppendLine(string.Format("{0}.ptBottomRight.iX := ANY_TO_INT({1});", stSimpleRect, 10));
            sb.AppendLine(string.Format("{0}.ptBottomRight.iY := ANY_TO_INT({1});", stSimpleRect, 10));
        }

        private IEnumerable<object> ParameterEnumeration()
        {
            // From 3.5.1 the keys are sorted ordinally so that the generated code and the declared
            // variables come out in a stable order; older versions keep the Hashtable order.
            if (CompilerVersions.GE_V35_1)
            {
                List<object> keys = new List<object>();
                foreach (object key in _htParameters.Keys)
                {
                    keys.Add(key);
                }
                keys.Sort(
                    delegate(object l, object r)
                        {
                            // Non-string keys compare as null and therefore sort first.
                            return string.Compare(l as string, r as string);
                        }
                    );
                foreach (object key in keys)
                {
                    yield return key;
                }
            }
            else
            {
                foreach (object key in _htParameters.Keys)
                {
                    yield return key;
                }
            }
        }
        #endregion // Recent Code/Declaration Generators


        /// <summary>
        /// Gets variables which have to be declared
        /// </summary>
        /// <param name="elem">instantiated visualization element</param>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="bFbVariables">specifies whether to return FB variables instead of local variables.</param>
        /// <returns>Array of variables, which have to be declared</returns>
        private IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem, int projectHandle, Guid objectGuid, bool bFbVariables)
        {
            // This uses the same 3.4 split as the code generators, so the declarations always
            // match the code that uses them.
            if (CompilerVersions.GE_34)
            {
                return GetVariablesToDeclareRecent(elem, projectHandle, objectGuid, bFbVariables);
            }
            // we keep the old stuff intact
            return GetVariablesToDeclareOld(elem, bFbVariables);
        }

        /// <summary>
        /// Gets variables which have to be declared
        /// </summary>
        /// <param name="elem">instantiated visualization element</param>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="bFbVariables">specifies whether to return FB variables instead of local variables.</param>
        /// <returns>Array of variables, which have to be declared</returns>
        private IVariableToDeclare[] GetVariablesToDeclareRecent(IVisualElem elem, int projectHandle, Guid objectGuid, bool bFbVariables)
        {
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(null != idents);

            // determine how many out- out_inouts we have to consider.
            int nOutputInfoCount = 0;
            // in 3_5_5_30, we moved the pointer stuff (_3.5/_3.4) to _3.4, so that this is not an indicator any more.
            bool bReferenceParametersConfigured = false;
            bool bPointerParameters = false;
            Hashtable interfacevariables = new Hashtable();
            IVisualInterfaceVariable[] arrParameters =
                Utilities.DetermineDialogParameters(_stDialog, projectHandle, objectGuid, false);
            Debug.Assert(null != arrParameters);
            foreach (IVisualInterfaceVariable ivv in arrParameters)
            {
                interfacevariables.Add(ivv.Name, ivv);
            }
            foreach (object oKey in ParameterEnumeration())
            {
                object oValue = _htParameters[oKey];
                if (oValue is string && !String.IsNullOrEmpty((string)oValue))
                {
                    string stUpperKey = oKey.ToString().ToUpper();
                    IVisualInterfaceVariable realParameter = (IVisualInterfaceVariable)interfacevariables[stUpperKey];
                    if (null != realParameter)
                    {
                        if ((VisuElems_Operators.InOut == (int)realParameter.VariableType) || (VisuElems_Operators.Out == (int)realParameter.VariableType))
                        {
                            nOutputInfoCount++;
                        }

                        if (VisuElems_Operators.Ref != (int)realParameter.VariableType)
                        {
                            bReferenceParametersConfigured = true;
                        }
                        else
                        {
                            bPointerParameters = true;
                        }
                    }
                }
            }


            // We do not need temporary variables for the Output Information, because OutputInfo[] will be
            // generated inline

            if (bFbVariables)
            {
                // 3_5_5_30: moved the pointer handling to 3.4, because VAR_IN_OUT_AS_POINTER library readers currently 
                // have to perceive as problemmatic (otherwise it works rather nice).
                List<IVariableToDeclare> retval = new List<IVariableToDeclare>();
                // FB output-info variables are declared for non-reference parameters, or for
                // reference parameters in the compiler ranges where references are handled through
                // the interface. The array bound is the IN_OUT/OUT count minus one, so with no
                // such parameters it becomes ARRAY[0..-1].
                if (bReferenceParametersConfigured || (bPointerParameters && (CompilerVersions.GE_V35_15_10 || (CompilerVersions.GE_V35_14_40 && !(CompilerVersions.GE_V35_15)))))// for 3.5.11.0-3.5.13.0 the operators are set to Ref if the Attribute REF_TO is used, we need the original operator but this got lost >> set it based on the attribute !
                {
                    retval.Add(new InputVariableToDeclare(string.Format("POINTER TO {0}_VISU_STRUCT", _stDialog)));
                    retval.Add(new InputVariableToDeclare(string.Format("ARRAY[0..{0}] OF VisuElems.VisuStructDialogOutputInfo", nOutputInfoCount - 1)));
                    retval.Add(new InputVariableToDeclare("VisuElems.VisuStructDialogOutputInfoList"));
                }
                return retval.ToArray();
            }
            string stDialogType = null;
            // The owning object's name is used as the visualization type only when that object is
            // a visualization; otherwise no parent-visualization pointer is declared.
            IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            if (typeof(IVisualObject).IsAssignableFrom(metaStub.ObjectType))
            {
                stDialogType = metaStub.Name;
            }
            // A new DeclaredVariables instance is created on every call, which replaces the
            // variable indices that later code generation reads.
            _declaredVariables = new DeclaredVariables(); // some indices/state and stuff...
            return _declaredVariables.GetVariablesToDeclare(bPointerParameters, idents, _stDialog, stDialogType);
        }

        private string CompilerVersionDependentDialog
        {
            get
            {
                // The old name is used before compiler version 3.3, and also when only the old
                // field is set, as in a project loaded without conversion.
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0) || (null == _stDialog && null != _stDialogOld))
                {
                    return _stDialogOld;
                }
                return _stDialog;
            }
        }
        #endregion // 3_5_20_0

        #region IInputActionHasDeclaration Members
        /// <summary>
        /// Gets the declaration code for an instantiated visualization element
        /// </summary>
        /// <param name="elem">instantiated visualization element</param>
        /// <returns>Declaration code to declare this element or null or empty string if none required</returns>
        public string GenerateDeclarationSnippet(IVisualElem elem)
        {
            return String.Empty;
        }
        #endregion // 3_5_20_0

        #region IInputActionHasDeclaration2 Members
        /// <summary>
        /// Gets the variables which are part of the declaration code for an instantiated visualization element
        /// </summary>
        /// <param name="elem">instantiated visualization element</param>
        /// <returns>variables to declare</returns>
        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
        {
            // A project handle of -1 and an empty Guid are passed through to the parameter and
            // object lookups.
            return GetVariablesToDeclare(elem, -1, Guid.Empty, false);
        }
        #endregion // 3_5_20_0

        #region IInputActionHasDeclaration3 Members
        /// <summary>
        /// Gets the names of the connected visualizations
        /// </summary>
        public string[] ReferencedVisuNames
        {
            get
            {
                if ((null != _stDialog) && (_stDialog.Length > 0))
                {
                    return new string[] { _stDialog };
                }
                return new string[0];
            }
        }
        #endregion // 3_5_20_0

        #region Interface IInputActionHasCodeOncePerVisualization

        /// <summary>
        /// Generates the ST code for instantiating the actions of this type once per visualization. 
        /// </summary>
        /// <returns>ST code</returns>
        public string GenerateSTCodeOncePerVisu()
        {
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(null != idents);
            StringBuilder sb = new StringBuilder(200);
            sb.AppendLine(string.Format("{{IF NOT defined(variable:{0})}}", idents.VersionIdentifiers.VisuElemBase_3_1_2_0));
            string warning = string.Format(Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library", "3.1.2.0");
            sb.AppendLine(string.Format("{{error '{0}' show_compile}}", warning));
            sb.AppendLine("{END_IF}");
            return sb.ToString();
        }

        #endregion //InputOpenDialogAction

        #region IIntegratedVisuInputAction Members

        /// <summary>
        /// Part of optional IIntegratedVisuInputAction interface. Visu code can be generated if Available
        /// returns a value other than IntegratedVisuInputActionAvailability.NotAvailable.
        /// </summary>
        /// <param name="visualElem">The <see cref="IVisualElem"/> instance the input action belongs to.</param>
        /// <param name="variablePreprocessor">Current passive variable preprocessor instance.</param>
        /// <param name="guidApplication">Current ApplicationBase object.</param>
        public void Initialize(IVisualElem visualElem,
                               IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
           // we don't need to do anything.
        }

        /// <summary>
        /// Part of optional IIntegratedVisuInputAction interface. The runtime loader will only try to instantiate the
        /// generated actions if Available doesn't return IntegratedVisuInputActionAvailability.NotAvailable.
        /// An action might get allocated later and start working afterwards.
        /// </summary>
        public IIntegratedVisuInputActionAvailability Available
        {
            // The action always reports itself as available, so the integrated visualization
            // always tries to run it.
            get { return IIntegratedVisuInputActionAvailability.Available; }
        }

        /// <summary>
        /// Part of optional IIntegratedVisuInputAction interface. This message is only displayed in a warning message box
        /// if Available returns IntegratedVisuInputActionAvailability.NotYetAvailable.
        /// </summary>
        public string Message
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Part of optional IIntegratedVisuInputAction interface. This function must create a list of all input variables
        /// for the HMI. The name of the input variables is expected to be defined in the Text property of the interface IInputVariable.
        /// The interface IInputVariableType is the compiled type of the variable defined in the Text. Query for interface IInputVariable2
        /// to change the name of the variable in the generated visualization source files.
        /// The tag of an IInputVariable is changed at creation time with the tag of the IInputAction. After creation of the
        /// list of IInputVariables, the function returns the list to the consumer, the visualization manager.
        /// </summary>
        /// <param name="visualElem">The <see cref="IVisualElem"/> instance the input action belongs to.</param>
        /// <param name="variablePreprocessor">Current passive variable preprocessor instance.</param>
        /// <param name="guidApplication">Current ApplicationBase object.</param>
        /// <returns>Input variables. Can be empty array.</returns>
        public IInputVariable[] GetVariables(IVisualElem visualElem,
                                             IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            return GetVariables(visualElem, variablePreprocessor, -1, Guid.Empty, guidApplication);
        }

        /// <summary>
        /// Part of optional IIntegratedVisuInputAction interface. Performs the final check when
        /// the input variable instances and its referenced variable types are ready. These are the
        /// same variable types generated using <see cref="GetVariables"/>. The generated visualization source files are already created,
        /// changes are not saved and performed. Use finalCheckHasErrors to stop the generation of a visualization manager with errors.
        /// </summary>
        /// <param name="variables">All input variables of the input actions of a visualization manager. Every input variable has its corresponding preprocessed
        ///  variable. The variable type is a <see cref="ICompiledType"/> instance wrapped in an IInputVariableType, if the variable type contains no errors.
        /// </param>
        /// <param name="variablePreprocessor">Current passive variable preprocessor instance.</param>
        /// <returns>True, if the final check has errors; false otherwise.</returns>
        public bool FinalCheckHasErrors(IInputVariable[] variables,
                                        IVariablePreprocessor variablePreprocessor)
        {
            // Empty by intention. Since dialogs can be located any place, we would be able to
            // determine passive dialogs (that is, dialogs which have to be opened) for ordinary
            // situations only.
            return false;
        }

        /// <summary>
        /// The match is case-insensitive against the variable's tag, so only the tags of parameter
        /// variables can match here.
        /// </summary>
        private bool IsReferenceVariable(IVisualInterfaceVariable[] parameters, IInputVariable variable)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].Name.ToUpperInvariant().Equals(variable.Tag.ToString().ToUpperInvariant()) &&
                    (int)parameters[i].VariableType == VisuElems_Operators.Ref)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Part of optional IIntegratedVisuInputAction interface. This function must execute the visu code and is only called when
        /// the Available property doesn't return <see cref="IntegratedVisuInputActionAvailability.NotAvailable"/>
        /// </summary>
        /// <param name="arguments">Arguments of the caller.</param>
        /// <param name="variables">Input variables which belongs to the input action. Can be null of no input variables exists.</param>
        /// <param name="variablePreprocessor">Current passive variable preprocessor instance.</param>
        /// <param name="onlineManager">Runtime specific online manager which shares the online data with the visualization elements.
        /// Can be used to query the access rights... Can be null, if no online communication is possible/enabled.</param>
        public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables,
                            IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
        {
            IGlobalContext global = arguments.GeneratedVisualizationInstance.GlobalContext;
            IDialogManagerBase dialogManager = arguments.GeneratedVisualizationInstance.VisuManager.GetDialogManagerBase(global);
            IVisualisationDialogIEC visualizationDialog = dialogManager.GetDialog(_stDialog, global);
            if (visualizationDialog == null)
                throw new IntegratedVisuInputActionException(string.Format(Strings.DialogToOpenNotFound_Error, _stDialog));

            // Tags are compared case-insensitively, so that the interface names found below can be
            // matched against the parameter keys.
            Hashtable variablesByTag = new CaseInsensitiveHashtable();
            IDialogInterface dialogInterface = dialogManager.GetClientInterface(visualizationDialog, arguments.ClientData, global);
            //_3_5_5_30
            IVisualInterfaceVariable[] parameters;
            IIntegratedVisuInputActionExecuteArguments2 args2 = arguments as IIntegratedVisuInputActionExecuteArguments2;
            if (null != args2)
            {
                parameters = Utilities.DetermineDialogParameters(_stDialog, args2.VisuProjectHandle, args2.VisuObjectGuid, false);
            }
            else
            {
                parameters = Utilities.DetermineDialogParametersObsolete(_stDialog);
            }
            IInputVariable inPosX = null, inPosY = null;
            if (variables != null && variables.Length > 0)
            {
                // The position variables are taken out of the list, so they are not written into
                // the dialog interface as parameters; they are kept only for building the
                // rectangle.
                List<IInputVariable> cleanList = new List<IInputVariable>();
                for (int i = 0; i < variables.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(_stPositionX) && variables[i].Tag is string && (variables[i].Tag as string == _stPositionX) ||
                        !string.IsNullOrEmpty(_stPositionY) && variables[i].Tag is string && (variables[i].Tag as string == _stPositionY))
                    {
                        if (!string.IsNullOrEmpty(_stPositionX) && variables[i].Tag is string && (variables[i].Tag as string == _stPositionX))
                        {
                            inPosX = variables[i];
                        }
                        if (!string.IsNullOrEmpty(_stPositionY) && variables[i].Tag is string && (variables[i].Tag as string == _stPositionY))
                        {
                            inPosY = variables[i];
                        }
                    }
                    else
                    {
                        cleanList.Add(variables[i]);
                    }
                }
                if (cleanList.Count != variables.Length)
                {
                    variables = cleanList.ToArray();
                }
            }
            Debug.Assert(null != parameters);
            if (null != dialogInterface)
            {
                if (variables != null && variables.Length > 0)
                {
                    for (int i = 0; i < variables.Length; ++i)
                    {
                        // Add throws if two remaining variables have the same tag, for example two
                        // parameters whose names differ only in case.
                        variablesByTag.Add(variables[i].Tag, variables[i]);
                        if (variables[i].Tag is string)
                        {
                            string stTag = variables[i].Tag as string;
                            object val = null;
                            if (null != variables[i].OnlineVarRef)
                                val = variables[i].OnlineVarRef.Value;
                            else if (null != variables[i].OnlineExpression)
                                val = variables[i].OnlineExpression.Value;
                            // For a reference parameter, the variable's name is passed instead of
                            // its value.
                            if (IsReferenceVariable(parameters, variables[i]))
                                val = variables[i].Name;
                            dialogInterface.SetValue(stTag, val);
                        }
                    }
                }
                visualizationDialog.SetDialogInterface(dialogInterface, global);
            }
            //_3_5_5_30
            IVisuStructDialogOutputInfoList structOutputInfoList = null;
            IVisuGeneratedAssemblyObjectFactory objFactory = arguments.ObjectFactory as IVisuGeneratedAssemblyObjectFactory;
            if (null != objFactory)
            {
                structOutputInfoList = objFactory.CreateIVisuStructDialogOutputInfoList(global);
                if (null != parameters && parameters.Length > 0)
                {
                    List<IVisuStructDialogOutputInfo> outputInfos = new List<IVisuStructDialogOutputInfo>();
                    for (int i = 0; i < parameters.Length; ++i)
                    {
                        // The output infos are built in the order of the dialog's interface
                        // variables; a parameter without a configured variable contributes a null
                        // value.
                        if ((VisuElems_Operators.Out == (int)parameters[i].VariableType) ||
                            (VisuElems_Operators.InOut == (int)parameters[i].VariableType))
                        {
                            object v = variablesByTag[parameters[i].Name];
                            outputInfos.Add(objFactory.CreateIVisuStructDialogOutputInfo(v, global));
                        }
                    }
                    IVisuStructDialogOutputInfo[] arrInfo = (IVisuStructDialogOutputInfo[])arguments.ObjectFactory.CreateArray("VisuStructDialogOutputInfo", outputInfos.Count, global);
                    outputInfos.CopyTo(arrInfo);
                    structOutputInfoList.Set_arrinfo(arrInfo);
                    // Each result number sets its own bit; for example, {1, 3} gives 2 | 8 = 10.
                    long dwWriteOutputFlags = 0x00000000;
                    foreach (object oKey in _htResultValues.Keys)
                    {
                        int nKeyValue = (int)oKey;
                        // Make a bitmask out of this outputinfo!
                        long nValue = 0x00000001;
                        while (0 < nKeyValue)
                        {
                            nValue <<= 1;
                            nKeyValue--;
                        }
                        dwWriteOutputFlags |= nValue;
                    }
                    structOutputInfoList.Set_dwwriteoutputflags(dwWriteOutputFlags);
                }
            }
            else
            {
                throw new IntegratedVisuInputActionException("ObjectFactory is no IVisuGeneratedAssemblyObjectFactory instance");
            }

            //_3_5_5_30
            IVisuStructSimpleRectangle srDummy = null;
            // The rectangle is built only when the dialog is not centered and both position
            // variables were found; otherwise null is passed.
            if (!_bOpenCentered && !(string.IsNullOrEmpty(_stPositionX)) && !(string.IsNullOrEmpty(_stPositionY)) && (null != inPosX) && (null != inPosY))
            {
                TypeSafeInteger rawX = null;
                if (null != inPosX.OnlineVarRef)
                {
                    rawX = new TypeSafeInteger(inPosX.OnlineVarRef.Value);
                }
                else if (null != inPosX.OnlineExpression)
                {
                    rawX = new TypeSafeInteger(inPosX.OnlineExpression.Value);
                }
                TypeSafeInteger rawY = null;
                if (null != inPosY.OnlineVarRef)
                {
                    rawY = new TypeSafeInteger(inPosY.OnlineVarRef.Value);
                }
                else if (null != inPosY.OnlineExpression)
                {
                    rawY = new TypeSafeInteger(inPosY.OnlineExpression.Value);
                }
                // The online values are cut down to short; the bottom-right corner is fixed at 10,
                // 10, as in the generated ST code.
                int x = rawX.AsInt;
                int y = rawY.AsInt;
                int ax = 10;
                int ay = 10;
                IVisuStructPoint topLeft = ((IVisuGeneratedAssemblyObjectFactory)arguments.ObjectFactory).CreateIVisuStructPoint((short)(x), (short)(y), global);
                IVisuStructPoint bottomRight = ((IVisuGeneratedAssemblyObjectFactory)arguments.ObjectFactory).CreateIVisuStructPoint((short)(ax), (short)(ay), global);
                srDummy = ((IVisuGeneratedAssemblyObjectFactory)arguments.ObjectFactory).CreateIVisuStructSimpleRectangle(topLeft, bottomRight, global);
            }

            IDialogManagerSupportsCallingElement dialogManager4 = dialogManager as IDialogManagerSupportsCallingElement;
            if (null == dialogManager4)
            {
                dialogManager.OpenDialog2(visualizationDialog, arguments.ClientData, _bOpenModal, srDummy, structOutputInfoList, global);
            }
            else
            {
                // The "None" member of Visu_InputFlags is looked up by name and passed as the open
                // flags.
                long openFlags = Convert.ToInt64(arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "None"));
                dialogManager4.OpenDialog4(visualizationDialog, arguments.ClientData, _bOpenModal, srDummy, structOutputInfoList, openFlags, arguments.VisualElementIEC, global);
            }
        }
        #endregion // 3_5_20_0

        #region IIntegratedVisuInputAction2 Members

        /// <summary>
        /// Part of optional IIntegratedVisuInputAction2 interface. This function must create a list of all input variables
        /// for the HMI. The name of the input variables is expected to be defined in the Text property of the interface IInputVariable.
        /// The interface IInputVariableType is the compiled type of the variable defined in the Text. Query for interface IInputVariable2
        /// to change the name of the variable in the generated visualization source files.
        /// The Tag of an <see cref="IInputVariable"/> is changed at creation time with the tag of the <see cref="IInputAction"/>. After creation of the
        /// list of IInputVariables, the function returns the list to the consumer, the visualization manager.
        /// </summary>
        /// <param name="visualElem">The <see cref="IVisualElem"/> instance the input action belongs to.</param>
        /// <param name="variablePreprocessor">Current passive variable preprocessor instance.</param>
        /// <param name="visuProjectHandle">Active project handle of the visualization manager object where this action belongs to.</param>
        /// <param name="visuObjectGuid">Visualization manager object guid of this action.</param>
        /// <param name="guidApplication">Current ApplicationBase object.</param>
        /// <returns>Input variables. Can be empty array.</returns>
        public IInputVariable[] GetVariables(IVisualElem visualElem,
                                             IVariablePreprocessor variablePreprocessor, int visuProjectHandle, Guid visuObjectGuid, Guid guidApplication)
        {
            List<IInputVariable> retval = new List<IInputVariable>();
            if (null != _htParameters && 0 < _htParameters.Count)
            {
                // Type names are matched case-insensitively; Add throws if two interface variables
                // share a name.
                Dictionary<string, ICompiledType> varType = new Dictionary<string, ICompiledType>(StringComparer.OrdinalIgnoreCase);
                // determine how many out- out_inouts we have to consider.
                IVisualInterfaceVariable[] parameters = Utilities.DetermineDialogParameters(_stDialog, visuProjectHandle, visuObjectGuid, true);
                Debug.Assert(null != parameters);
                if (parameters.Length != 0)
                {
                    for (int i = 0; i < parameters.Length; ++i)
                    {
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(parameters[i].Type, false, false, false, false);
                        ICompiledType type = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2).ParseTypeDeclaration();
                        if (null != type)
                        {
                            varType.Add(parameters[i].Name, type);
                        }
                    }
                }
                foreach (object oKey in ParameterEnumeration())
                {
                    // Since we're working with a hashtable (which is not sorted), we must make sure, the parameters are generated
                    // in a defined order here...
                    object oValue = _htParameters[oKey];
                    if (oValue is string)
                    {
                        string stValue = (string)oValue;
                        ICompiledType type;

                        // there have to exist an entry in the _htParameters AND in varType.
                        if (!String.IsNullOrEmpty(stValue) && varType.TryGetValue((string)oKey, out type))
                        {
                            // The tag is the parameter key; Execute later uses it to match values
                            // to dialog interface names.
                            InputVariable variable = new InputVariable(stValue, new InputVariableType(type), variablePreprocessor);
                            variable.Tag = oKey;
                            retval.Add(variable);
                        }
                    }
                }
            }
            // Since the X and Y positions are not connected with the parameters, we add them manually
            if (!string.IsNullOrEmpty(_stPositionX) && !(string.IsNullOrEmpty(_stPositionY)))
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("INT", false, false, false, false);
                ICompiledType type = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2).ParseTypeDeclaration();
                if (null != type)
                {
                    InputVariable variable = new InputVariable(_stPositionX, new InputVariableType(type), variablePreprocessor);
                    variable.Tag = _stPositionX;
                    retval.Add(variable);
                    InputVariable variableY = new InputVariable(_stPositionY, new InputVariableType(type), variablePreprocessor);
                    variableY.Tag = _stPositionY;
                    retval.Add(variableY);
                }
            }
            IInputVariable[] result = new IInputVariable[retval.Count];
            retval.CopyTo(result);
            return result;
        }
        #endregion

        #region IInputActionReferencesVisualizationsWithParameters Members

        #region IInputActionReferencesVisualizations Members

        /// <summary>
        /// Part of optional IInputActionReferencesVisualizations interface. This function is called
        /// when a visualization element is renamed, so that the visualization element can update
        /// its name in one of its data fields.
        /// </summary>
        /// <param name="renameOperation">The refactory rename operation instance.</param>
        /// <param name="node">Node of the current reference node</param>
        /// <returns>True if the name, if found, was updated; false otherwise.</returns>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool retval = false;

            long nPosition = node.Position;
            int iType = (int)(nPosition & POSITION_TAG_DIALOG_TO_OPEN);
            // Parameter tags are resolved through the sorted key list, as in Replace.
            if (iType < _htParameters.Count)
            {
                SortedList sl = new SortedList(_htParameters);
                string key = sl.GetKey(iType) as string;
                if (!string.IsNullOrEmpty(key))
                {
                    string stResult = null;
                    if (_htParameters.ContainsKey(key))
                    {
                        stResult = _htParameters[key] as string;
                        if (!string.IsNullOrEmpty(stResult))
                        {
                            stResult = Utilities.Replace(stResult, renameOperation, node, out retval);
                            if (retval)
                            {
                                // The key is removed and added again only when the rename actually
                                // changed something.
                                _htParameters.Remove(key);
                                _htParameters.Add(key, stResult);
                            }
                        }
                    }
                }
            }
            else if (iType == (int)PositionId.DialogName)
            {
                _stDialog = Utilities.RenameReferencedVisualization((string)_stDialog, renameOperation, node, out retval);
            }
            else if (iType - _htParameters.Count == (int)PositionId.PositionX && !(string.IsNullOrEmpty(_stPositionX)))
            {
                _stPositionX = Utilities.Replace((string)_stPositionX, renameOperation, node, out retval);
            }
            else if (iType - _htParameters.Count == (int)PositionId.PositionY && !(string.IsNullOrEmpty(_stPositionY)))
            {
                _stPositionY = Utilities.Replace((string)_stPositionY, renameOperation, node, out retval);
            }
            return retval;
        }

        /// <summary>
        /// Part of the optional IInputActionReferencesVisualizations interface. This function is called
        /// when the visualization manager with this input action instance inserted is refactored
        /// Due to the fact that this input action can open variable visualization (dialogs) all visualization 
        /// elements need to be addressable by their ID.
        /// </summary>
        /// <param name="refactoringHelper3">The helper instance to call standard methods.</param>
        /// <param name="refactoringEvent">Event arguments of the refactory operation.</param>
        /// <param name="crossReferences">All references...</param>
        /// <param name="objectGuid">Unique guid of the visualization manager object.</param>
        /// <param name="node">The reference node of the parameter being renamed.</param>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool retval = false;
            long nPosition = node.Position;
            int iType = (int)(nPosition & POSITION_TAG_DIALOG_TO_OPEN);
            if (iType < _htParameters.Count)
            {
                SortedList sl = new SortedList(_htParameters);
                string key = sl.GetKey(iType) as string;
                if (!string.IsNullOrEmpty(key))
                {
                    string stResult = null;
                    if (_htParameters.ContainsKey(key))
                    {
                        stResult = _htParameters[key] as string;
                        if (!string.IsNullOrEmpty(stResult))
                        {
                            if (!String.IsNullOrEmpty(stResult))
                            {
                                retval = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref stResult);
                            }
                            if (retval)
                            {
                                _htParameters.Remove(key);
                                _htParameters.Add(key, stResult);
                            }
                        }
                    }
                }
            }
            else if (iType != (int)PositionId.DialogName)
            {
                // The dialog name is left alone here; only the position expressions go through the
                // refactoring helper.
                if (iType - _htParameters.Count == (int)PositionId.PositionX && !(string.IsNullOrEmpty(_stPositionX)))
                {
                    retval = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stPositionX);
                }
                if (iType - _htParameters.Count == (int)PositionId.PositionY && !(string.IsNullOrEmpty(_stPositionY)))
                {
                    retval = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stPositionY);
                }
            }
            return retval;
        }
        #endregion // 3_1_2_0
        #endregion // 3_3_0_0

        #region IInputActionSupportsGetContentString Members

        /// <summary>
        /// Console for the InputOpenDialogAction.
        /// </summary>
        /// <remarks>Does currently not support setting the length longer than actual the content.</remarks>
        /// <param name="nPosition">Character position relative to the package in which the action located in.</param>
        /// <param name="nLength">Server side length of the selected content. Content can be smaller than this due to end of the package's content.</param>
        /// <param name="bWord">Use single words (true) or the whole action line content (false).</param>
        /// <returns>Content string after the current character position.</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            long nTag;
			short nPositionOffset;
			PositionHelper.SplitPosition(nPosition, out nTag, out nPositionOffset);
            string stParameter = null;
            
            int iType = (int)(nTag & POSITION_TAG_DIALOG_TO_OPEN);
            if (iType < _htParameters.Count)
            {
                SortedList sl = new SortedList(_htParameters);
                string key = sl.GetKey(iType) as string;
                if (!string.IsNullOrEmpty(key) && _htParameters.ContainsKey(key) )
                {
                    {
                        string stResult = _htParameters[key] as string;
                        if (!string.IsNullOrEmpty(stResult))
                        {
                            stParameter = stResult;
                        }
                    }
                }
            }
            else
            {
                iType -= _htParameters.Count;
                switch (iType)
                {
                    default:
                        break;
                    case (int)PositionId.PositionX:
                        stParameter = _stPositionX;
                        break;
                    case (int)PositionId.PositionY:
                        stParameter = _stPositionY;
                        break;
                    case (int)PositionId.DialogName:
                        stParameter = _stDialog;
                        break;
                }
            }

            // A length of 0 returns the whole text; any other length takes a substring starting at
            // the offset.
            if (0 != nLength)
            {
                stParameter = stParameter.Substring(nPositionOffset, nLength);
            }

            return stParameter;
        }
        #endregion

        #region InputActionHasCodeSnippets implementation
        public IEnumerable<IInputCodeSnippet> STSnippets
        {
            get
            {
                List<IInputCodeSnippet> result = new List<IInputCodeSnippet>();
                SortedList sl = new SortedList(_htParameters);
                // Snippet tags are single bytes, so only the first 256 sorted parameters are
                // returned.
                if (sl.Count >= 256)
                {
                    Debug.Write("Too many dialog parameters configured. Some might not be converted correctly! ");
                }
                for (int i = 0; i < Math.Min(256, sl.Count); i++)
                {
                    string s = sl.GetByIndex(i) as string;
                    if (!string.IsNullOrEmpty(s))
                    {
                        // The tag is the parameter's index in the sorted key list, which is also
                        // how SetSnippetValue finds its key.
                        result.Add(new InputCodeSnippet(s, (byte)i, false));
                    }
                }
                return result;
            }
        }

        public bool SetSnippetValue(string stSnippet, byte btTag)
        {
            SortedList sl = new SortedList(_htParameters);
            // A tag beyond the current number of parameters is rejected without changing anything.
            if (btTag >= sl.Count)
            {
                return false;
            }
            object objKey = sl.GetKey(btTag);
            _htParameters[objKey] = stSnippet;
            return true;
        }
        #endregion

        #region InputActionHasCodeObjects implementation
        public IEnumerable<IInputCodeSnippet> STCodeObjects
        {
            get
            {
                if (string.IsNullOrEmpty(_stDialog))
                {
                    return new IInputCodeSnippet[0];
                }
                else
                {
                    // The code object is the dialog name plus "__vis", tagged with the DialogName
                    // position.
                    return new IInputCodeSnippet[] { new InputCodeSnippet(_stDialog + "__vis", (byte)PositionId.DialogName, false), };
                }
            }
        }
        #endregion

        #region IValidatableInputAction Members
        /// <summary>
        /// Validate the control.
        /// </summary>
        /// <param name="control">control</param>
        /// <param name="stMessage">trash</param>
        /// <param name="failedControl">trash</param>
        /// <returns>true if it is okay to save</returns>
        public bool Validate(System.Windows.Forms.Control control, ref string stMessage, ref System.Windows.Forms.Control failedControl)
        {
            bool retval = true;
            InputOpenDialogControl iodc = (InputOpenDialogControl)control;
            Hashtable results = iodc.ResultValues;
            bool outputParameterConfigured = iodc.OutputParametersConfigured;
            bool resultValuesConfigured = (0 < results.Count);
            // Output parameters without any selected result values, and result values without
            // output parameters, each ask the user for confirmation; Cancel blocks the save.
            if (retval && outputParameterConfigured && (!resultValuesConfigured))
            {
                string warning = Strings.MissingResultValues_Warning;
                retval = (PromptResult.Ok == APEnvironment.MessageService.Prompt(warning, PromptChoice.OkCancel, PromptResult.Cancel, "VisualElem_MissingResultValues_Warning"));
            }
            if (retval && (!outputParameterConfigured) && resultValuesConfigured)
            {
                string warning = Strings.ResultValuesOrphans_Warning;
                retval = (PromptResult.Ok == APEnvironment.MessageService.Prompt(warning, PromptChoice.OkCancel, PromptResult.Cancel, "VisualElem_ResultValuesOrphans_Warning"));
            }
            return retval;
        }

        #endregion

        #region IInputAction3 Members

        /// <summary>
        /// Writes configuration settings into an <see cref="XmlTextWriter" /> object.
        /// The output of this method is inserted into the generated HMI configuration XML file.
        /// </summary>
        /// <param name="visualElem">The IVisualElem object.</param>
        /// <param name="xmlGenerator">The web visualization XML generator object.</param>
        /// <param name="xmlwriter">An <see cref="XmlTextWriter" /> object.</param>
        /// <returns>An <see cref="System.Collections.Generic.ICollection{System.String}" /> of libraries where
        /// additional Java classes are defined, or <c>null</c> if the release information is not relevant
        /// for this input action</returns>
        public System.Collections.Generic.ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
        {
             IVisualInterfaceVariable[] arrInterfaceVars = Utilities.DetermineDialogParametersObsolete(_stDialog);
             Dictionary<string, IVisualInterfaceVariable> dictInterfaceVars = new Dictionary<string, IVisualInterfaceVariable>(StringComparer.OrdinalIgnoreCase);
             if (arrInterfaceVars != null)
             {
                 for (int i = 0; i < arrInterfaceVars.Length; i++)
                 {
                     dictInterfaceVars.Add(arrInterfaceVars[i].Name, arrInterfaceVars[i]);
                 }
             }
             xmlwriter.WriteElementString("Dialog", _stDialog);
             IWebVisualizationXmlGenerator2 xmlGeneratorEx = xmlGenerator as IWebVisualizationXmlGenerator2;
             if (_htParameters != null && _htParameters.Count > 0)
             {
                 xmlwriter.WriteStartElement("Parameters");
                 foreach (object key in _htParameters.Keys)
                 {
                     object val = _htParameters[key];
                     // The dictionary indexer throws KeyNotFoundException when a parameter has no
                     // matching interface variable.
                     IVisualInterfaceVariable referenceVariable = dictInterfaceVars[key.ToString()];
                     if (val != null)
                     {
                         string strRefVariableVal = val.ToString();

                         IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(strRefVariableVal, false, false, false, false);
                         IParser2 parser = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2);
                         IExpression expr = parser.ParseExpression();

                         IExpressionTypifier2 typifier = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(xmlGenerator.OnlineApplication, -1, false, false);
                         typifier.TypifyExpression(expr);

                         xmlwriter.WriteStartElement("Parameter");

                         xmlwriter.WriteStartElement("IVisualInterfaceVariable");
                         xmlwriter.WriteAttributeString("Name", key.ToString());
                         string iecType = referenceVariable.Type;
                         string javaType = xmlGenerator.GetJavaTypeForIECType(iecType, xmlGenerator.OnlineApplication);
                         if (javaType == null)
                             javaType = iecType;
                         xmlwriter.WriteAttributeString("IECType", iecType);
                         xmlwriter.WriteAttributeString("JavaType", javaType);
                         xmlwriter.WriteAttributeString("VariableType", XmlConvert.ToString((int)referenceVariable.VariableType));
                         xmlwriter.WriteEndElement();

                         ICompiledType type = null;
                         if (null != expr)
                         {
                             // If typifying the expression gives no type, the result type is taken
                             // from IWebVisualizationXmlGenerator2; without that interface an
                             // error is added and no ParameterValue element is written.
                             if (null == expr.Type)
                             {
                                 if (null == xmlGeneratorEx)
                                 {
                                     xmlGenerator.AddError("IWebVisualizationXmlGenerator2 necessary for creating XML files for the web visualization");
                                 }
                                 else
                                 {
                                     type = xmlGeneratorEx.DetermineResultType(strRefVariableVal);
                                 }
                             }
                             else
                             {
                                 type = expr.Type;
                             }
                         }
                         if (null != expr && null != type)
                         {
                             string typeFullName = type.ToString();
                             xmlwriter.WriteStartElement("ParameterValue");
                             xmlwriter.WriteAttributeString("Type", typeFullName);
                             foreach (IXmlSnippet snippet in xmlGenerator.GetRPN(strRefVariableVal))
                             {
                                 snippet.AppendXmlSnippet(xmlwriter);
                             }
                             xmlwriter.WriteEndElement();
                         }
                         xmlwriter.WriteEndElement();
                     }
                 }
                 xmlwriter.WriteEndElement();
             }
             if ((_htResultValues != null) && (_htResultValues.Count > 0))
             {
                 xmlwriter.WriteStartElement("ResultValues");
                 foreach (object resultValue in _htResultValues.Keys)
                 {
                     xmlwriter.WriteStartElement("ResultValue");
                     xmlwriter.WriteAttributeString("Value", resultValue.ToString());
                     xmlwriter.WriteEndElement();

                 }
                 xmlwriter.WriteEndElement();
             }

            // No extra libraries are reported.
            return null;
        }
        #endregion

        #region IInputAction4 Members

        public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            return GetVariablesToDeclare(optionalElem, nProjectHandle, gdOwningObject, false);
        }

        public IVariableToDeclare[] GetFbVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            return GetVariablesToDeclare(optionalElem, nProjectHandle, gdOwningObject, true);
        }
        #endregion

        #region IInputAction2 Members
        public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
            InputOpenDialogControl openDialogControl;
            if (null == control)
            {
                throw new ArgumentNullException("control");
            }
            if (!(control is InputOpenDialogControl))
            {
                throw new ArgumentException("control");
            }
            openDialogControl = (InputOpenDialogControl)control;
            // Intellisense is initialized before the values are assigned and again afterwards,
            // this time with the configured data in place.
            openDialogControl.InitializeIntellisense(nProjectHandle, gdOwningObject, true);
            // An empty dialog name leaves the control's current selection unchanged.
            if (!string.IsNullOrEmpty(_stDialog))
            {
                openDialogControl.Dialog = _stDialog;
            }
            // The control receives the action's own tables, not copies of them.
            openDialogControl.Parameters = _htParameters;
            openDialogControl.ResultValues = _htResultValues;
            openDialogControl.OpenCentered = _bOpenCentered;
            openDialogControl.OpenModal = _bOpenModal;
            openDialogControl.PositionX = _stPositionX;
            openDialogControl.PositionY = _stPositionY;
            openDialogControl.InitializeIntellisense(nProjectHandle, gdOwningObject);
        }
        #endregion // 3_3_0_0

        #region IInputAction Members
        public bool RequiresElementInstance
        {
            get { return false; }
        }
        #endregion // 3_3_0_0

        #region IInputAction Members
        public string LocalizedName
        {
            get
            {
                return Strings.InputOpenDialog_Name;
            }
        }
        #endregion // 3_3_0_0
        #region DeclaredVariables
        /// <summary>
        /// Determines declared variable names based on index.
        /// 
        /// Small catch - the indices are set in GetVariablesToDeclareRecent and used in GenerateSTRecentLibrarySetInputCode,
        /// so these have to be called in this order.
        /// </summary>
        class DeclaredVariables
        {
            IInputCodeGenerationData2 _data2 = null;

            // indices of currently known (standard) variables in the declaration/codegen list.
            int _iIndexIDialogManagerSupportsCallingElement;
            int _iIndexIVisualisation;
            int _iIndexVisuStructSimpleRectangle;
            int _iIndexIDialogManager5;

            internal DeclaredVariables()
            {
            }

            /// <summary>
            /// allows setting the code gen data from the .ST code generator s.t. all vars available
            /// </summary>
            internal IInputCodeGenerationData InputCodeGenerationData
            {
                set
                {
                    _data2 = value as IInputCodeGenerationData2;
                }
            }

            /// <summary>
            /// Add a variable to the list, incrementing the means (ref) to do so. As long as mixing this helper method
            /// isn't carried out, the method will ensure correct indices can be determined.
            /// </summary>
            /// <param name="variablesToDeclare">List of variable declarations to append stuff to</param>
            /// <param name="iIndex">reference to the index counter to use.</param>
            /// <param name="variableToDeclare">variable to declare</param>
            /// <returns>the index with which <paramref name="variableToDeclare"/> can be retrieved from <paramref name="variablesToDeclare"/>.</returns>
            int AddVariablesToDeclare(List<IVariableToDeclare> variablesToDeclare, ref int iIndex, InputVariableToDeclare variableToDeclare)
            {
                variablesToDeclare.Add(variableToDeclare);
                // This returns the index the variable was given and then advances the shared
                // counter; for example, the third call returns 2.
                return iIndex++;
            }

            /// <summary>
            /// Gets the names of the additional declaration variables.
            /// </summary>
            /// <param name="bReferencesConfigured">parameters configured that require passive handling, i.e. declaration of pointers...</param>
            /// <returns>the list of variables to declare, nonnull, possibly empty</returns>
            internal IVariableToDeclare[] GetVariablesToDeclare(bool bReferencesConfigured, ILibraryIdentifiers idents, string stDialog, string stVisualization)
            {
                List<IVariableToDeclare> retval = new List<IVariableToDeclare>();
                int iIndex = 0; // start with index 0

                // The dialog manager and the dialog interface always come first, at indices 0 and
                // 1; IDialogManager and IVisualisationDialog depend on this.
                AddVariablesToDeclare(retval, ref iIndex, new InputVariableToDeclare(idents.IDialogManager));
                AddVariablesToDeclare(retval, ref iIndex, new InputVariableToDeclare(idents.IVisualisationDialog));
                if (bReferencesConfigured)
                {
                    // The optional dialog pointer takes index 2, which moves every later
                    // declaration up by one; DialogPointer relies on the rectangle being at index
                    // 2 whenever no pointer is declared.
                    AddVariablesToDeclare(retval, ref iIndex, new InputVariableToDeclare(string.Format("POINTER TO {0}__vis", stDialog)));
                } // observe ordering sequence - indices must match with x_iIndexVisual... - named variables...
                if (CompilerVersions.GE_V35_5)
                {
                    this._iIndexVisuStructSimpleRectangle = AddVariablesToDeclare(retval, ref iIndex, new InputVariableToDeclare(idents.VisuStructSimpleRectangle));
                }
                if (CompilerVersions.GE_V35_6 && null != stVisualization)
                {
                    this._iIndexIVisualisation = AddVariablesToDeclare(retval, ref iIndex, new InputVariableToDeclare(string.Format("POINTER TO {0}__vis", stVisualization)));
                    this._iIndexIDialogManagerSupportsCallingElement = AddVariablesToDeclare(retval, ref iIndex, new InputVariableToDeclare(idents.IDialogManagerSupportsCallingElement));
                }
                if (VisualizationProfileVersions.GE_V35_10)
                {
                    // The IDialogManager5 type name is formed by appending "5" to the dialog
                    // manager's type name.
                    this._iIndexIDialogManager5 = AddVariablesToDeclare(retval, ref iIndex, new InputVariableToDeclare(idents.IDialogManager + "5"));
                }
                return retval.ToArray();
            }

            string GetVariableName(int iPositionToCheck, string stTypeToCheckAgainst)
            {
                string retval = string.Empty;
                // An empty name is returned when the position is out of range or the declared type
                // does not end with the expected suffix; that way a shifted index yields no name
                // rather than the wrong variable.
                if (_data2.DeclaredVariables.Length >= (iPositionToCheck + 1))
                {
                    if (_data2.DeclaredVariables[iPositionToCheck].Type.EndsWith(stTypeToCheckAgainst))
                    {
                        retval = _data2.DeclaredVariables[iPositionToCheck].VariableNames[0];
                    }
                }
                return retval;
            }

            internal string IDialogManager
            {
                get
                {
                    if (null == _data2)
                    {
                        return DIALOGMANAGER;
                    }
                    Debug.Assert(_data2.DeclaredVariables.Length >= 2);
                    return _data2.DeclaredVariables[0].VariableNames[0];
                }
            }

            internal string IVisualisationDialog
            {
                get
                {
                    if (null == _data2)
                    {
                        return DIALOG;
                    }
                    Debug.Assert(_data2.DeclaredVariables.Length >= 2);
                    return _data2.DeclaredVariables[1].VariableNames[0];
                }
            }

            internal string ClientDataVariable
            {
                get
                {
                    if (null == _data2)
                    {
                        return "pClientData";
                    }
                    return _data2.SpecialVariables.ClientDataVariable;
                }
            }

            internal string DialogPointer
            {
                get
                {
                    if (null == this._data2)
                    {
                        return string.Empty;
                    }
                    string retval = string.Empty;
                    if (_data2.DeclaredVariables.Length >= 3)
                    {
                        IVariableToDeclare decl = _data2.DeclaredVariables[2];
                        // Index 2 holds the dialog pointer only when it is not the rectangle.
                        if (!decl.Type.EndsWith("VisuStructSimpleRectangle"))
                        {
                            retval = decl.VariableNames[0];
                        }
                    }
                    return retval;
                }
            }

            internal string VisuStructSimpleRectangle
            {
                get
                {
                    string retval = string.Empty;
                    if (CompilerVersions.GE_V35_6)
                    {
                        retval = this.GetVariableName(_iIndexVisuStructSimpleRectangle, "VisuStructSimpleRectangle");
                    }
                    else
                    {
                        // for 3.5/3.4.20 we kept the codegen code intact - this should be ok :-)
                        IInputCodeGenerationData6 data6 = _data2 as IInputCodeGenerationData6;
                        // Before 3.5.6, the rectangle is found by layout alone: index 2 when there
                        // are three declarations, or index 3 when there are four FB declarations.
                        if (data6.DeclaredVariables.Length == 3 && data6.DeclaredVariables[2].Type.EndsWith("VisuStructSimpleRectangle"))
                        {
                            retval = data6.DeclaredVariables[2].VariableNames[0];
                        }
                        else if (data6.DeclaredFbVariables.Length == 4 && data6.DeclaredVariables[3].Type.EndsWith("VisuStructSimpleRectangle"))
                        {
                            retval = data6.DeclaredVariables[3].VariableNames[0];
                        }
                    }
                    return retval;
                }
            }
            internal string IVisualisation
            {
                get
                {
                    if (null == this._data2)
                    {
                        return string.Empty;
                    }
                    string retval = string.Empty;
                    if (CompilerVersions.GE_V35_6)
                    {
                        retval = this.GetVariableName(_iIndexIVisualisation, "__vis");
                    }
                    return retval;
                }
            }

            internal string IDialogManagerSupportsCallingElement
            {
                get
                {
                    if (null == this._data2)
                    {
                        return string.Empty;
                    }
                    string retval = string.Empty;
                    if (CompilerVersions.GE_V35_6)
                    {
                        retval = this.GetVariableName(_iIndexIDialogManagerSupportsCallingElement, "IDialogManagerSupportsCallingElement");
                    }
                    return retval;
                }
            }
            internal string IDialogManager5
            {
                get
                {
                    if (VisualizationProfileVersions.GE_V35_10)
                    {
                        return this.GetVariableName(_iIndexIDialogManager5, "IDialogManager5");
                    }
                    return string.Empty;
                }
            }
        }
        #endregion // 3_5_20_0
    }
    #endregion
}

/*
 * A wizard page (a WinForms user control) that collects the data for a new method: name, return
 * type, access modifier, implementation language and an abstract flag. When the page loads, it
 * builds a case-insensitive table of name suggestions and binds it to the name combo box. The
 * suggestions come from the methods that the selected object inherits from its base signatures and
 * interfaces, plus FB_Init and FB_Exit for function blocks, and names of existing subobjects are
 * left out. Picking or typing a suggested name copies that method's return type and access and
 * locks those fields. InterfaceText then turns the current state into declaration text. Initialize
 * must run before loading, because OnLoad reads the flag it sets. Two guard flags stop the change
 * handlers from re-entering each other.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.InputAssistant;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Linq;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.MethodObject
{
    /// <summary>
    /// Provides the Method wizard page.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_method.htm")]
    [AssociatedOnlineHelpTopic("core.frame.overview.chm::/pou_method.htm")]
    public class MethodWizardPage : UserControl, IValidateableControl
    {
        /// <summary>
        /// Set by Initialize. It shows the language and access controls, lets OnLoad fill them,
        /// allows the abstract checkbox, and makes Validate require a language.
        /// </summary>
        bool _bPOUMethod;
        /// <summary>
        /// Shared re-entry guard for the access and abstract handlers. Each handler changes the
        /// other's control, and this flag stops them from bouncing back and forth.
        /// </summary>
        bool _bEventHandlerDisabledTemporarily = false;
        /// <summary>
        /// Private keyword text with its trailing space, matching the access combo item exactly. It
        /// stays null unless OnLoad fills the access combo.
        /// </summary>
        private string _stPrivateKeyWord;
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.Label _languageLabel;
        private System.Windows.Forms.ComboBox _languageComboBox;
        private System.Windows.Forms.Label _returnTypeLabel;
        private System.Windows.Forms.TextBox _returnTypeTextBox;
        private System.Windows.Forms.Button _returnTypeBrowseButton;
        private System.Windows.Forms.ComboBox _accessComboBox;
        private System.Windows.Forms.Label _accessLabel;
        private System.Windows.Forms.ComboBox _cbName;
        private System.Windows.Forms.CheckBox _cbAbstract;
        private System.ComponentModel.Container components;

        public MethodWizardPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Call before the page loads. OnLoad only fills the language and access combos when the
        /// flag is already true.
        /// </summary>
        public void Initialize(bool bPOUMethod)
        {
            _bPOUMethod = bPOUMethod;
            _languageLabel.Visible = _bPOUMethod;
            _languageComboBox.Visible = _bPOUMethod;
            _accessLabel.Visible = _bPOUMethod;
            _accessComboBox.Visible = _bPOUMethod;
            
        }

        /// <summary>
        /// Specifies wether the Method can be chosen as abstract 
        /// </summary>
        internal void AllowAbstract(bool bAllowAbstract)
        {
            // Abstract is only ever offered for POU methods; for other methods the checkbox stays
            // hidden whatever the caller passes.
            bAllowAbstract &= _bPOUMethod;
            _cbAbstract.Visible = bAllowAbstract;
            // The hidden checkbox frees space, so the access combo widens from 196 to 320 pixels.
            _accessComboBox.Width = bAllowAbstract ? 196 : 320;

            // Abstract reads Checked even when the checkbox is hidden, so it is cleared here to
            // keep a hidden checkbox from producing ABSTRACT.
            if (!bAllowAbstract)
                _cbAbstract.Checked = false;
        }


        /// <summary>
        /// Gets the object name text box.
        /// </summary>
        public Control ObjectNameControl
        {
            get	{ return _cbName; }
        }
        /// <summary>
        /// Returns the project handle of the project with the specified id.
        /// If no project with the specified id exists, -1 is returned.
        /// </summary>
        /// <param name="libraryId">The id of the project</param>
        /// <returns>The project handle or -1 if no project was found</returns>
        internal static int GetProjectHandleForLibraryId(string libraryId)
        {
            // The first project whose id matches ordinal and case-insensitive wins. The loop falls
            // through to -1 when nothing matches or the project list is empty.
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                if (string.Compare(proj.Id, libraryId, StringComparison.OrdinalIgnoreCase) == 0)
                    return proj.Handle;
            }

            return -1;
        }
        /// <summary>
        /// Supplies the resource default interface for an FB_Init or FB_Exit suggestion whose
        /// SignId resolves to no signature. In every other case it returns null, and the caller
        /// then renders the interface from the real signature.
        /// </summary>
        private string GetInterfaceForSignature(MethodSuggestion suggestion)
        {
            if (APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(suggestion.SignId) == null)
            {
                switch (suggestion.KindOf)
                {
                    case EMethodDescription.FBInitMethod:
                        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DefaultFBInitInterface");
                    case EMethodDescription.FBExitMethod:
                        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DefaultFBExitInterface");
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the interface text depending on the value of the object name 
        /// and, possibly, also the method list combobox and the method access modifier
        /// and the "METHOD" keyword and the "ABSTRACT" keyword.
        /// </summary>
        internal string InterfaceText
        {
            get
            {
                // Two paths. If the trimmed name is a suggestion key, the text comes from that
                // suggestion, with ABSTRACT added or removed, and is returned when it is not
                // blank. Otherwise, or if that text is blank, a METHOD header is built from the
                // form fields. On the suggestion path the access value is read even though the
                // combo is then disabled.
                string newName = _cbName.Text.Trim();
                string access = string.Empty;
                if (_suggestions != null && _suggestions.ContainsKey(newName))
                {
                    MethodSuggestion suggestion = _suggestions[newName];
                    string stItf = GetInterfaceForSignature(suggestion);
                    if (stItf == null)
                    {
                        // Renders the inherited signature's declaration with a local code writer
                        // bound to the precompile context of the currently selected application.
                        ISignature sign = APEnvironment.LMServiceProvider.PreCompileService.GetSignatureForPrecompileID(suggestion.SignId);
                        IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(ApplicationGuid);
                        stItf = ((IPreCompileUtilities11)APEnvironment.LanguageModelUtilities.PreCompileUtils).CreateLocalCodeWriter(context).GetSignatureInterface(sign);
                    }

                    // A base method that is already declared abstract does not make the new method
                    // abstract unless the visible checkbox asks for it.
                    if (_cbAbstract.Visible && _cbAbstract.Checked)
                        stItf = AddAbstractKeyword(stItf);
                    else
                        stItf = RemoveAbstractKeyword(stItf);
                    if (!string.IsNullOrWhiteSpace(stItf))
                        return stItf;
                    if (_accessComboBox.SelectedItem != null)
                        access = _accessComboBox.SelectedItem.ToString();
                }
                else
                {
                    // With an old compiler, OnLoad leaves the access combo empty and disabled, and
                    // no access modifier is emitted.
                    if (_accessComboBox.Enabled)
                    {
                        if (_accessComboBox.SelectedItem != null)
                            access = _accessComboBox.SelectedItem.ToString();
                    }
                }
                
                string stAbstract = string.Empty;
                if (Abstract) stAbstract = "ABSTRACT ";

                string returnType = _returnTypeTextBox.Text.Trim();
                string returnOperator = string.Empty;
                if (!string.IsNullOrEmpty(returnType))
                    returnOperator = string.Format(" : {0}", returnType);

                // Access items carry their own trailing space, and the untrimmed name text is
                // used. Example: access "PROTECTED ", Abstract checked, name Foo, return type INT
                // gives "METHOD PROTECTED ABSTRACT Foo : INT" followed by an empty VAR_INPUT
                // block.
                return string.Format("METHOD {0}{1}{2}{3}\nVAR_INPUT\nEND_VAR\n", access, stAbstract, _cbName.Text, returnOperator);
            }
        }

        /// <summary>
        /// Reflects the checkbox state regardless of visibility. AllowAbstract and the name and
        /// access handlers clear it whenever abstract is not allowed.
        /// </summary>
        internal bool Abstract
        {
            get
            {
                return _cbAbstract.Checked;
            }
        }

        /// <summary>
        /// Inserts "ABSTRACT " at the source offset of the first token the scanner classes as an
        /// identifier, and never more than once. Null or empty text, or text with no identifier,
        /// comes back unchanged.
        /// </summary>
        private string AddAbstractKeyword(string stItf)
        {
            if (string.IsNullOrEmpty(stItf))
                return stItf;

            bool bAdded = false;
            IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner(stItf, true, true, true, true);
            IToken token = null;
            TokenType type = sc.GetNext(out token);
            while (!bAdded && type != TokenType.EndOfFile)
            {
                if (type == TokenType.Ident)
                {
                    bAdded = true;
                    LStringBuilder stBuilder = new LStringBuilder();
                    stBuilder.Append(stItf);
                    stBuilder.Insert((int)token.SourceOffset, "ABSTRACT ");
                    stItf = stBuilder.ToString();
                }
                type = sc.GetNext(out token);
            }
            return stItf;
        }
        /// <summary>
        /// Deletes the text of every token the scanner reports as the ABSTRACT operator, using the
        /// offsets reported for the original string. Null or empty text is returned as is.
        /// </summary>
        private string RemoveAbstractKeyword(string stItf)
        {
            if (string.IsNullOrEmpty(stItf))
                return stItf;

            IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner(stItf, true, true, true, true);
            IToken token = null;
            TokenType type = sc.GetNext(out token);
            while (type != TokenType.EndOfFile)
            {
                if (type == TokenType.Operator)
                {
                    Operator op = sc.GetOperator(token);
                    if (op == Operator.Abstract)
                    {
                        LStringBuilder stBuilder = new LStringBuilder();
                        stBuilder.Append(stItf);
                        stBuilder.Remove((int)token.SourceOffset, token.Length);
                        stItf = stBuilder.ToString();
                    }
                }

                type = sc.GetNext(out token);
            }
            return stItf;

        }

        /// <summary>
        /// Gets the factory for the implementation object depending on the selection in the language combo box.
        /// </summary>
        internal IImplementationObjectFactory ImplementationObjectFactory
        {
            get
            {
                // Null for non-POU methods or when no language is selected; callers must handle
                // that.
                if (_bPOUMethod && _languageComboBox.SelectedItem != null)
                    return ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory;
                else
                    return null;
            }
        }

        /// <summary>
        /// Checks if valid input is given.
        /// </summary>
        /// <param name="stMessage">The err. message.</param>
        /// <param name="failedControl">The control which returns invalid input.</param>
        /// <returns>Returns true if all is OK, false otherwise</returns>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            // Checks run in order, and the first failure sets the message and the control to
            // focus. The name must be an identifier, and POU methods also need a language.
            string name = _cbName.Text.Trim();
            string returnType = _returnTypeTextBox.Text.Trim();

            if (!AbstractMethodObject.CheckIdentifier(name))
            {
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
                failedControl = _cbName;
                return false;
            }

            if (_bPOUMethod)
            {
                if (_languageComboBox.SelectedItem == null)
                {
                    stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoLanguageSelected");
                    failedControl = _languageComboBox;
                    return false;
                }

                // Side effect on success: the chosen language's type guid is remembered, and the
                // next OnLoad uses it to preselect the same language.
                OptionsHelper.Language = _languageComboBox.SelectedItem != null ? ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString : string.Empty;
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        public class CaseInsensitiveDictionary<TValue> : LDictionary<string, TValue>
        {
            /// <summary>
            /// Keys compare ordinal and case-insensitive, so "FB_Init" and "fb_init" are the same
            /// entry. Suggestions, subobject names and the hidden/final set all rely on this.
            /// </summary>
            public CaseInsensitiveDictionary() : base(StringComparer.OrdinalIgnoreCase)
            {

            }
        }

        /// <summary>
        /// Needs exactly one selected node; folders are climbed until a non-folder is reached. The
        /// names of that object's existing subobjects are added to subObjectNames before any lookup
        /// that can fail. The object's signature is then found by name in the global scope of the
        /// current application, and null is returned if any step finds nothing.
        /// </summary>
        ISignature6 GetCurrentSelection(out bool bAllowInterfaceMethodsToBeAbstract, CaseInsensitiveDictionary<string> subObjectNames)
        {
            bAllowInterfaceMethodsToBeAbstract = false;

            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return null;

            ISVNode[] nodes = project.SelectedSVNodes;
            if (nodes == null || nodes.Length != 1)
                return null;
            ISVNode node = nodes[0];
            while (node.IsFolder)
                node = node.Parent;

            IMetaObjectStub stub = node.GetMetaObjectStub();
            string name = stub.Name;
            foreach (Guid guid in stub.SubObjectGuids)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, guid))
                {
                    IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                    if (!subObjectNames.ContainsKey(subStub.Name))
                    {
                        subObjectNames[subStub.Name] = subStub.Name;
                    }
                }
            }
            Guid currentAppGuid = ApplicationGuid;
            IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(currentAppGuid);
            if (context == null) return null;
            IPrecompileScope scope = context.CreatePrecompileScope(Guid.Empty);
            if (scope == null) return null;
            ISignature6 pou = scope.FindSignatureGlobal(name) as ISignature6;
            if (pou == null) return null;
            // Whether methods taken from interfaces may be offered as abstract is decided by the
            // selected POU's own flag, not by each interface.
            bAllowInterfaceMethodsToBeAbstract = pou.GetFlag(SignatureFlag.PS_MethodCanBeAbstract);

            return pou;
        }

        /// <summary>
        /// Walks the base chain and collects each level's interfaces and each base signature; the
        /// starting signature itself is not added. The loop ends when there is no base, or when a
        /// base is already in the set, which stops a cyclic chain.
        /// </summary>
        IEnumerable<ISignature> GetAllInheritedSignatures(ISignature2 sign, Guid appGuid)
        {
            HashSet<ISignature> allSigns = new HashSet<ISignature>();
            var preCompileService = APEnvironment.LMServiceProvider.PreCompileService;
            do
            {
                allSigns.AddRange(preCompileService.GetAllInterfaces(sign, appGuid));
                ISignature2 baseSign = preCompileService.GetBaseSignature(sign, appGuid);
                if (baseSign != null && !allSigns.Add(baseSign))
                    break;
                sign = baseSign;
            } while (sign != null);

            return allSigns;
        }

        /// <summary>
        /// Gathers the child signatures of every inherited signature, through each one's precompile
        /// set keyed by its object guid. The hash set removes duplicates and imposes no particular
        /// order.
        /// </summary>
        IEnumerable<ISignature> GetAllInheritedMethods(ISignature2 sign, Guid appGuid)
        {
            var preCompileService = APEnvironment.LMServiceProvider.PreCompileService;
            HashSet<ISignature> hsResultMeth = new HashSet<ISignature>();
            foreach (ISignature baseMeth in GetAllInheritedSignatures(sign, appGuid))
            {
                IEnumerable<ISignature> childMethods = preCompileService.GetPrecompileSetOfSignature(baseMeth).GetSubSignatureSet(baseMeth.ObjectGuid);
                hsResultMeth.AddRange(childMethods);
            }
            return hsResultMeth;
        }

        /// <summary>
        /// A lazy iterator, so the null check and all lookups run only when the caller enumerates.
        /// Only method declarations that are not properties are kept.
        /// </summary>
        IEnumerable<MethodDescription> GetMethodsForBaseSignaturesOfCurrentSelection(ISignature6 pou)
        {
            if (pou == null)
                yield break;


            IEnumerable<ISignature> sortedMethods = GetAllInheritedMethods(pou, ApplicationGuid);
            CaseInsensitiveDictionary<bool> htMethodHiddenOrFinal = new CaseInsensitiveDictionary<bool>();
            foreach (ISignature method in sortedMethods)
            {
                if (method == null)
                    continue;

                if (method.POUType != Operator.Methoddecl || method.HasAttribute("property"))
                    continue;

                // A hidden or final method records its name, so that same-named methods met later
                // in the enumeration are suppressed too. A same-named method yielded earlier
                // stays.
                if (APEnvironment.LMServiceProvider.PreCompileService.IsHiddenSignature(method, GUIHidingFlags.AllDialogs) ||
                    method.GetFlag(SignatureFlag.Final))
                {
                    htMethodHiddenOrFinal[method.OrgName] = true;
                    continue;
                }
                else
                {
                    if (htMethodHiddenOrFinal.ContainsKey(method.OrgName))
                        continue;
                    else
                    {
                        // The declaring POU is looked up by ParentObjectGuid in the method's own
                        // precompile set; CreateMethodSuggestion uses it to classify the method.
                        ISignature parentPou = ((ILMPouSet)APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(method)).GetSignature(method.ParentObjectGuid);
                        yield return new MethodDescription { Method = method as ISignature6, Parent = parentPou as ISignature6 };
                    }
                }
            }
        }

        /// <summary>
        /// Classification: an interface parent with abstract interface methods allowed gives
        /// InterfaceMethod. A function block parent where both method and parent carry the
        /// can-be-abstract flag gives AbstractMethod. Anything else is Normal. The return type is
        /// the first output's type; access is only PROTECTED or INTERNAL, otherwise empty.
        /// </summary>
        MethodSuggestion CreateMethodSuggestion(MethodDescription methodDescription, bool bAllowInterfaceMethodsToBeAbstract)
        {
            ISignature6 method = methodDescription.Method;
            ISignature6 parent = methodDescription.Parent;

            string retType = "";
            string name = method.OrgName;
            string access = "";
            EMethodDescription kindOf = EMethodDescription.Normal;
            if (Operator.Interface == parent.POUType && bAllowInterfaceMethodsToBeAbstract)
            {
                kindOf = EMethodDescription.InterfaceMethod;
            }
            else if (Operator.function_block == parent.POUType
                    && method.GetFlag(SignatureFlag.PS_MethodCanBeAbstract)
                    && parent.GetFlag(SignatureFlag.PS_MethodCanBeAbstract))
            {
                kindOf = EMethodDescription.AbstractMethod;
            }
            if (method.Outputs.Length > 0 && method.Outputs[0] != null)
                retType = method.Outputs[0].Type.ToString();
            if (method.GetFlag(SignatureFlag.Protected))
                access = "PROTECTED";
            else if (method.GetFlag(SignatureFlag.Internal))
                access = "INTERNAL";
            return new MethodSuggestion()
            {
                Name = name,
                ReturnType = retType,
                AccessModifier = access,
                SignId = method.PrecompileId,
                KindOf = kindOf
            };
        }

        /// <summary>
        /// Suggestions keyed case-insensitively by name, replaced on each UpdateNameComboBox call;
        /// null until the first call.
        /// </summary>
        private CaseInsensitiveDictionary<MethodSuggestion> _suggestions;
        /// <summary>
        /// Set while the name handler changes the return type and access controls, so that their
        /// change events cannot re-enter it.
        /// </summary>
        bool inSelectionChanged;

        internal void UpdateNameComboBox()
        {
            // Assemble a list of suggestions and fill the dropdown with it:
            //  1. All methods of the current POU or one of its base classes.
            //  2. FB_INIT and FB_EXIT for function blocks.
            // Names of currently existing subobjects in the current POU are skipped (case-insensitive).

            _suggestions = new CaseInsensitiveDictionary<MethodSuggestion>();
            bool bAllowInterfaceMethodsToBeAbstract = false;
            CaseInsensitiveDictionary<string> subObjectNames = new CaseInsensitiveDictionary<string>();
            ISignature6 pou = GetCurrentSelection(out bAllowInterfaceMethodsToBeAbstract, subObjectNames);
            // With no resolvable POU, the suggestion table stays empty and the combo is never
            // bound, so it works as a plain text box.
            if (pou == null) return;
            
            // Step 1
            foreach (MethodDescription methodDescription in GetMethodsForBaseSignaturesOfCurrentSelection(pou))
            {
                // If several inherited methods share a name, each later one overwrites the earlier
                // entry, and the last one enumerated wins.
                MethodSuggestion methodSuggestion = CreateMethodSuggestion(methodDescription, bAllowInterfaceMethodsToBeAbstract);
                // Add only if no subobject of that name exists yet
                if (methodSuggestion != null && !subObjectNames.ContainsKey(methodSuggestion.Name))
                    _suggestions[methodSuggestion.Name] = methodSuggestion;
            }

            // FB_Init and FB_Exit are offered only for function blocks and only if neither a
            // subobject nor an inherited suggestion already uses the name. SignId -1 marks them as
            // synthesized, and InterfaceText relies on GetInterfaceForSignature for their default
            // text.
            if (pou.POUType == Operator.function_block)
            {
                // Step 2
                if (!subObjectNames.ContainsKey("FB_Init") && !_suggestions.ContainsKey("FB_Init"))
                {
                    MethodSuggestion newSuggestion = new MethodSuggestion()
                    {
                        Name = "FB_Init",
                        ReturnType = "BOOL",
                        AccessModifier = "",
                        SignId = -1,
                        KindOf = EMethodDescription.FBInitMethod
                    };
                    _suggestions[newSuggestion.Name] = newSuggestion;
                }
                if (!subObjectNames.ContainsKey("FB_Exit") && !_suggestions.ContainsKey("FB_Exit"))
                {
                    MethodSuggestion newSuggestion = new MethodSuggestion()
                    {
                        Name = "FB_Exit",
                        ReturnType = "BOOL",
                        AccessModifier = "",
                        SignId = -1,
                        KindOf = EMethodDescription.FBExitMethod
                    };
                    _suggestions[newSuggestion.Name] = newSuggestion;
                }
            }
            // Binding a fresh array replaces the previous list; Name is used for both display and
            // value.
            _cbName.DataSource = _suggestions.Values.ToArray();
            _cbName.DisplayMember = "Name";
            _cbName.ValueMember = "Name";
            _cbName.SelectedIndexChanged += new EventHandler(_cbName_SelectedIndexChanged);
            // TextChanged goes to the same handler, so typing a suggested name has the same effect
            // as picking it from the list.
            _cbName.TextChanged += new EventHandler(_cbName_SelectedIndexChanged);

        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Suggestions are built first; the language and access combos are filled afterwards
            // and only for POU methods.
            UpdateNameComboBox();

            if (_bPOUMethod)
            {
                // Add the Languages to language combobox
                ImplObjectFactoryEntry[] entries = (from f in APEnvironment.CreateImplementationObjectFactories() where f is IImplementationObjectFactory2 && ((IImplementationObjectFactory2)f).SupportsImplementation where !(f is IImplementationObjectFactory2) || ((IImplementationObjectFactory2)f).IsAvailable select new ImplObjectFactoryEntry(f)).ToArray();
                _languageComboBox.Items.Clear();
                _languageComboBox.Items.AddRange(entries); ;

                // try to select last selection in combobox
                SelectLanguage(OptionsHelper.Language);

                _accessComboBox.Items.Clear();
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0) && _bPOUMethod)
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
                    _accessComboBox.Items.Add("");
                    _accessComboBox.Items.Add(scanner.GetOperatorText(Operator.Public) + " ");
                    _stPrivateKeyWord = scanner.GetOperatorText(Operator.Private) + " ";
                    _accessComboBox.Items.Add(_stPrivateKeyWord);
                    _accessComboBox.Items.Add(scanner.GetOperatorText(Operator.Protected) + " ");
                    _accessComboBox.Items.Add(scanner.GetOperatorText(Operator.Internal) + " ");
                    _accessComboBox.SelectedIndex = 0;
                    _accessComboBox.Enabled = true;
                }
                else
                    _accessComboBox.Enabled = false;
            }
        }

        #region Designer generated code

        /// <summary>
        /// Builds the controls from resources and wires the browse button, access combo, name combo
        /// and abstract checkbox to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MethodWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._languageLabel = new System.Windows.Forms.Label();
            this._languageComboBox = new System.Windows.Forms.ComboBox();
            this._returnTypeLabel = new System.Windows.Forms.Label();
            this._returnTypeTextBox = new System.Windows.Forms.TextBox();
            this._returnTypeBrowseButton = new System.Windows.Forms.Button();
            this._accessComboBox = new System.Windows.Forms.ComboBox();
            this._accessLabel = new System.Windows.Forms.Label();
            this._cbName = new System.Windows.Forms.ComboBox();
            this._cbAbstract = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _languageLabel
            // 
            resources.ApplyResources(this._languageLabel, "_languageLabel");
            this._languageLabel.Name = "_languageLabel";
            // 
            // _languageComboBox
            // 
            this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._languageComboBox, "_languageComboBox");
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Sorted = true;
            // 
            // _returnTypeLabel
            // 
            resources.ApplyResources(this._returnTypeLabel, "_returnTypeLabel");
            this._returnTypeLabel.Name = "_returnTypeLabel";
            // 
            // _returnTypeTextBox
            // 
            resources.ApplyResources(this._returnTypeTextBox, "_returnTypeTextBox");
            this._returnTypeTextBox.Name = "_returnTypeTextBox";
            // 
            // _returnTypeBrowseButton
            // 
            resources.ApplyResources(this._returnTypeBrowseButton, "_returnTypeBrowseButton");
            this._returnTypeBrowseButton.Name = "_returnTypeBrowseButton";
            this._returnTypeBrowseButton.Click += new System.EventHandler(this.OnReturnTypeBrowseButtonClick);
            // 
            // _accessComboBox
            // 
            this._accessComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._accessComboBox, "_accessComboBox");
            this._accessComboBox.Name = "_accessComboBox";
            this._accessComboBox.SelectedIndexChanged += new System.EventHandler(this.OnAccessComboBoxSelectedIndexChanged);
            // 
            // _accessLabel
            // 
            resources.ApplyResources(this._accessLabel, "_accessLabel");
            this._accessLabel.Name = "_accessLabel";
            // 
            // _cbName
            // 
            this._cbName.FormattingEnabled = true;
            resources.ApplyResources(this._cbName, "_cbName");
            this._cbName.Name = "_cbName";
            this._cbName.SelectedIndexChanged += new System.EventHandler(this._cbName_SelectedIndexChanged);
            // 
            // _cbAbstract
            // 
            resources.ApplyResources(this._cbAbstract, "_cbAbstract");
            this._cbAbstract.Name = "_cbAbstract";
            this._cbAbstract.UseVisualStyleBackColor = true;
            this._cbAbstract.CheckedChanged += new System.EventHandler(this.OnAbstractCheckBoxCheckedChanged);
            // 
            // MethodWizardPage
            // 
            this.Controls.Add(this._cbAbstract);
            this.Controls.Add(this._cbName);
            this.Controls.Add(this._accessComboBox);
            this.Controls.Add(this._accessLabel);
            this.Controls.Add(this._returnTypeBrowseButton);
            this.Controls.Add(this._returnTypeTextBox);
            this.Controls.Add(this._returnTypeLabel);
            this.Controls.Add(this._languageComboBox);
            this.Controls.Add(this._languageLabel);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "MethodWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion //Designer generated code
        /// <summary>
        /// Climbs from the single selected node through its parents to the first object whose type
        /// is an application object. Guid.Empty is returned if the selection is not exactly one
        /// node or no such ancestor exists. The assert only fires in debug builds.
        /// </summary>
        private Guid ApplicationGuid
        {
            get
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                Debug.Assert(project != null);
                ISVNode[] nodes = project.SelectedSVNodes;
                if (nodes != null && nodes.Length == 1)
                {
                    for (ISVNode node = nodes[0]; node != null; node = node.Parent)
                    {
                        if (node.ObjectGuid != Guid.Empty)
                        {
                            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, node.ObjectGuid);
                            if (stub != null && typeof(ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType))
                            {
                                return stub.ObjectGuid;
                            }
                        }
                    }
                }
                return Guid.Empty;
            }
        }
        /// <summary>
        /// Opens the input assistant with standard and structured type categories, scoped to the
        /// primary project and current application. A non-null pick replaces the return type, and
        /// any exception is swallowed, leaving the box unchanged.
        /// </summary>
        private void OnReturnTypeBrowseButtonClick(object sender, System.EventArgs e)
        {
            try
            {
                IInputAssistantService portIAService = APEnvironment.CreateInputAssistantService();
                System.Diagnostics.Debug.Assert(portIAService != null);

                IInputAssistantCategory[] categories = new IInputAssistantCategory[2];
                categories[0] = APEnvironment.CreateStandardTypesInputAssistantCategory();
                categories[1] = APEnvironment.CreateStructuredTypesInputAssistantCategory();

                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                Guid appguid = ApplicationGuid;
                string s = portIAService.Invoke(categories, null, null, null, null, null, projectHandle, appguid, this);
                if (s != null)
                    _returnTypeTextBox.Text = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Parses the given interface back into the form. The return type is set from the first
        /// output if it has a type. Access is set only when the combo is enabled, using the index
        /// order built in OnLoad. Null throws, and if no IParser3 is available nothing changes.
        /// </summary>
        internal void FillFromInterfaceText(string stItf)
        {
            if (stItf == null)
                throw new ArgumentNullException("stItf");

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stItf, false, false, false, false);
            IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;

            if (parser != null)
            {
                ISignature signture = parser.ParseInterface();
                if (signture.Outputs.Length > 0 && signture.Outputs[0].Type != null)
                {
                    _returnTypeTextBox.Text = signture.Outputs[0].Type.ToString();
                }

                if (_accessComboBox.Enabled)
                {
                    if (signture.GetFlag(SignatureFlag.PS_GeneratedPOUIsPrivate))
                        _accessComboBox.SelectedIndex = 2;
                    else if (signture.GetFlag(SignatureFlag.Protected))
                        _accessComboBox.SelectedIndex = 3;
                    else if (signture.GetFlag(SignatureFlag.Internal))
                        _accessComboBox.SelectedIndex = 4;
                    else if (stItf.IndexOf(" PUBLIC ", StringComparison.InvariantCultureIgnoreCase) > 0)
                        _accessComboBox.SelectedIndex = 1;
                    else
                        _accessComboBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Does nothing while the list is empty; an unknown or empty language selects index 0.
        /// </summary>
        internal void SelectLanguage(string stLanguage)
        {
            if (_languageComboBox.Items.Count > 0)
            {
                int index = ImplObjectFactoryEntry.FindLanguage(_languageComboBox, stLanguage);
                if (index < 0) index = 0;
                _languageComboBox.SelectedIndex = index;
            }
        }

        /// <summary>
        /// When the current text is a suggestion key, the suggestion's return type and access are
        /// copied in and those controls are locked. Access items are trimmed before comparing,
        /// because they carry a trailing space, and an empty modifier clears the selection to -1.
        /// Abstract stays available only for interface-method suggestions or free names, which
        /// remain Unknown.
        /// </summary>
        void _cbName_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool bExisting = false;
            if (inSelectionChanged)
                return;

            EMethodDescription kindOf = EMethodDescription.Unknown;
            try
            {
                // Take over return type and access modifier of a suggested method
                inSelectionChanged = true;
                string name = _cbName.Text;
                if (_suggestions.ContainsKey(name))
                {
                    bExisting = true;
                    MethodSuggestion ms = _suggestions[name];
                    _returnTypeTextBox.Text = ms.ReturnType;
                    kindOf = ms.KindOf;
                    if (string.IsNullOrWhiteSpace(ms.AccessModifier))
                    {
                        _accessComboBox.SelectedIndex = -1;
                    }
                    else
                    {
                        for (int i = 0; i < _accessComboBox.Items.Count; ++i)
                        {
                            string stAccess = _accessComboBox.Items[i] as string;
                            if (stAccess != null && stAccess.Trim().Equals(ms.AccessModifier, StringComparison.OrdinalIgnoreCase) )
                            {
                                _accessComboBox.SelectedIndex = i;
                            }
                        }
                    }
                }
            }
            finally
            {
                inSelectionChanged = false;
            }
            // Runs after the guard is released, so typing a name that is not a suggestion unlocks
            // the return type, browse button and access controls again.
            _accessComboBox.Enabled = _returnTypeTextBox.Enabled =
                _returnTypeBrowseButton.Enabled = !bExisting;
            _cbAbstract.Enabled = (kindOf == EMethodDescription.InterfaceMethod
                                    || kindOf == EMethodDescription.Unknown);
            if (!_cbAbstract.Enabled)
                _cbAbstract.Checked = false;
        }

        /// <summary>
        /// Selecting the private keyword unchecks Abstract, because an abstract method cannot be
        /// private here. The guard keeps the abstract handler from reacting to that change.
        /// </summary>
        private void OnAccessComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bEventHandlerDisabledTemporarily)
                return;
            try
            {
                _bEventHandlerDisabledTemporarily = true;

                string stSelectedAccess = _accessComboBox.SelectedItem == null ? null : _accessComboBox.SelectedItem.ToString();

                if (_stPrivateKeyWord.Equals(stSelectedAccess))
                {
                    _cbAbstract.Checked = false;
                }

            }
            finally
            {
                _bEventHandlerDisabledTemporarily = false;
            }
        }


        /// <summary>
        /// The counterpart of the access handler: checking Abstract while private is selected
        /// resets access to the empty first entry. This keeps Abstract and private mutually
        /// exclusive from either side.
        /// </summary>
        private void OnAbstractCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (_bEventHandlerDisabledTemporarily)
                return;
            try
            {
                _bEventHandlerDisabledTemporarily = true;

                if (_cbAbstract.Checked)
                {
                    string stSelectedAccess = _accessComboBox.SelectedItem == null ? null : _accessComboBox.SelectedItem.ToString();
                    
                    if (_stPrivateKeyWord != null && _stPrivateKeyWord.Equals(stSelectedAccess))
                    {
                        _accessComboBox.SelectedIndex = 0;
                    }
                }

            }
            finally
            {
                _bEventHandlerDisabledTemporarily = false;
            }
        }
    }
}

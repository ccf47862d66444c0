/*
 * Drives the property wizard. It keeps the entered name, return type, language, access specifier
 * and abstract flag in a PropertyWizardModel, reacts to change notifications from the wizard page,
 * and pushes display changes back through IPropertyWizardModelListener. Initialize must run first,
 * because it builds the suggestion table and the language and access specifier lists that the
 * change handlers and text builders rely on. Validate checks the model. GetInterfaceText and
 * FillFromInterfaceText convert between the model and a declaration text.
 * CreateBatchArgumentsForObjectCreation packs the result into positional string arguments for
 * creating the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyObject
{
    internal class PropertyWizardController: IPropertyWizardViewListener
    {
        #region members
        private bool _bPropertyAccessor;
        private string _stPrivateKeyWord;
        private readonly IPropertyWizardModelListener _propertyWizardModelListener;
        private readonly IAPEnvironmentFacade _apEnvironmentFacade;
        private readonly PropertyWizardModel _model;
        /// <summary>
        /// Stays true until Initialize overwrites it with the page's mode.
        /// </summary>
        private bool _bPOUMethod = true;
        /// <summary>
        /// Maps each suggested property name to its suggestion and is filled in Initialize. A typed
        /// name that matches a key turns the new property into an inherited one.
        /// </summary>
        private LDictionary<string, PropertySuggestion> _suggestions;
        #endregion

        #region construction / initialization
        internal PropertyWizardController(IPropertyWizardModelListener propertyWizardModelListener, IAPEnvironmentFacade apEnvironmentFacade)
        {
            _propertyWizardModelListener = propertyWizardModelListener;
            _apEnvironmentFacade = apEnvironmentFacade;
            _model = new PropertyWizardModel();
        }

        /// <summary>
        /// True when the wizard edits an accessor outside a POU method. Such accessors need no
        /// name, type or language, so Validate accepts them at once.
        /// </summary>
        internal bool InterfaceAccessor => !_bPOUMethod && _bPropertyAccessor;

        private IEnumerable<string> GetAvailableAccessSpecifiers()
        {
            
            // The scanner is created on empty text only to ask the language model how each access
            // keyword is spelled.
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
            // The list order is the index contract used by GetAccessSpecifierIndex and
            // NameChanged: 0 none, 1 public, 2 private, 3 internal, 4 protected. Each keyword
            // carries a trailing space so it can be placed directly before the next word in
            // GetInterfaceText.
            var list = new List<string> {
                "",
                scanner.GetOperatorText(Operator.Public) + " ", 
            };
            
            // The private entry is remembered so AbstractChanged and AccessSpecifierChanged can
            // recognise it. It stays null when this list is never built.
            _stPrivateKeyWord = scanner.GetOperatorText(Operator.Private) + " ";
            list.Add(_stPrivateKeyWord);
            list.Add(scanner.GetOperatorText(Operator.Internal) + " ");
            list.Add(scanner.GetOperatorText(Operator.Protected) + " ");
            return list;
        }

        /// <param name="scanner"></param>
        /// <param name="token"></param>
        /// <returns>the index (0..4) of the access specifier</returns>
        private int GetAccessSpecifierIndex(IScanner scanner, IToken token)
        {
            int iIdx = 0;
            switch (scanner.GetOperator(token))
            {
                case Operator.Private:
                    iIdx = 2; break;
                case Operator.Internal:
                    iIdx = 3; break;
                case Operator.Protected:
                    iIdx = 4; break;
                default:
                    // Public is matched by its token text, ignoring case, rather than as an
                    // operator. Any other token maps to 0, the empty specifier.
                    if (String.Compare(scanner.GetTokenText(token), "PUBLIC", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        iIdx = 1;
                    }
                    break;
            }
            return iIdx;
        }

        #region IPropertyWizardViewListener Members

        public void Initialize(bool bPOUMethod, bool bPropertyAccessor)
        {
            _bPOUMethod = bPOUMethod;
            _bPropertyAccessor = bPropertyAccessor;

            // An accessor takes its name and type from its property, so those editors are hidden.
            if (bPropertyAccessor)
            {
                _propertyWizardModelListener.SetVisible(EEditorPosition.Name, false);
                _propertyWizardModelListener.SetVisible(EEditorPosition.Return, false);
                _propertyWizardModelListener.SetVisible(EEditorPosition.ReturnConfigure, false);
            }
            // Outside a POU method the language and access specifier editors are not offered.
            if (!bPOUMethod)
            {
                _propertyWizardModelListener.SetVisible(EEditorPosition.Language, false);
                _propertyWizardModelListener.SetVisible(EEditorPosition.AccessSpecifiers, false);
            }

            var db = new PropertySuggestionHelper(_apEnvironmentFacade);
            var suggestions= db.GetPropertiesForBaseSignaturesOfCurrentSelection();
            _suggestions = new LDictionary<string, PropertySuggestion>();
            // A suggestion with a duplicate name overwrites the earlier one, so the last one wins.
            foreach (var suggestion in suggestions)
                _suggestions[suggestion.Name] = suggestion;
            if (0 < _suggestions.Count)
                _propertyWizardModelListener.ShowPropertySuggestions(_suggestions.Values.ToArray());

            // Only standard implementation factories are offered. A factory exposing an
            // availability flag is kept only while it reports itself available.
            var entries = _apEnvironmentFacade.CreateImplementationObjectFactories()
                .Where(f => f.EmbeddedObjectType == EEmbeddedObjectTypeSelector.Standard)
                .Where(f => !(f is IImplementationObjectFactory2 f2) || f2.IsAvailable)
                .Select(f => new ImplObjectFactoryEntry(f))
                .ToArray();
            _propertyWizardModelListener.ShowLanguages(entries);
            // Preselects the language stored by the last successful Validate. The page falls back
            // to the first entry when that language is not in the list.
            _model.Language = _propertyWizardModelListener.SelectLanguage(_apEnvironmentFacade.Language);

            // Access specifiers require both a POU method and a compiler version at least as high
            // as the one checked. Otherwise the model keeps no specifier list and the combobox is
            // disabled.
            bool bAccessSpecifiersEnabled = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0) && _bPOUMethod;
            if (bAccessSpecifiersEnabled)
            {
                _model.AccessSpecifier = "";
                _model.AccessSpecifiers = GetAvailableAccessSpecifiers().ToArray();
                _propertyWizardModelListener.ShowAccessSpecifiers(_model.AccessSpecifiers);

            }
            _model.AccessSpecifiersEnabled = bAccessSpecifiersEnabled;
            _propertyWizardModelListener.SetEnabled(EEditorPosition.AccessSpecifiers, bAccessSpecifiersEnabled);
        }
        #endregion
        #endregion

        #region eventHandler
        #region IPropertyWizardViewListener Members
        public void NameChanged(string stName)
        {
            _model.Name = stName;

            var bEnableInterfaceControls = true;

            // A name matching a suggested inherited property adopts that property's return type
            // and access specifier. Those controls are then locked because the base signature
            // fixes them.
            if (_suggestions.TryGetValue(stName, out var suggestion))
            {
                bEnableInterfaceControls = false;
                var pair = _suggestions[stName];
                _propertyWizardModelListener.ShowReturnType(pair.ReturnType);
                _model.ReturnType = pair.ReturnType;

                var iAccessIdx = -1;
                // The list entries carry a trailing space, hence the Trim; for example, a
                // suggestion modifier "private" matches the entry at index 2 regardless of case.
                // If nothing matches, -1 is passed on: the page leaves its selection alone and
                // returns null, which then becomes the model's specifier.
                if (!String.IsNullOrWhiteSpace(pair.AccessModifier) && _model.AccessSpecifiers != null)
                {
                    for (var i = 0; i < _model.AccessSpecifiers.Length; i++)
                    {
                        var item = _model.AccessSpecifiers[i];
                        if (item != null && item.Trim().Equals(pair.AccessModifier, StringComparison.OrdinalIgnoreCase))
                            iAccessIdx = i;
                    }
                }
                _model.AccessSpecifier = _propertyWizardModelListener.SelectAccessSpecifier(iAccessIdx);
            }
            
            // On a miss, TryGetValue leaves suggestion null, which clears any inherited property
            // chosen by an earlier name.
            _model.InheritedProperty = suggestion;

            _propertyWizardModelListener.SetEnabled(EEditorPosition.AccessSpecifiers, bEnableInterfaceControls);
            _propertyWizardModelListener.SetEnabled(EEditorPosition.Return, bEnableInterfaceControls);
            _propertyWizardModelListener.SetEnabled(EEditorPosition.ReturnConfigure, bEnableInterfaceControls);
            _propertyWizardModelListener.SetEnabled(EEditorPosition.Abstract, bEnableInterfaceControls);
            // An inherited property cannot be made abstract here, so the flag is cleared in both
            // the model and the page.
            if (!bEnableInterfaceControls)
            {
                _model.Abstract = false;
                _propertyWizardModelListener.ShowAbstract(false);
            }

        }

        public bool Validate(ref string stMessageKey, ref EEditorPosition eFailedControl)
        {
            if (InterfaceAccessor)
            {
                return true;
            }

            // The name and return type checks apply only to properties, since accessors have no
            // editors for them.
            if (!_bPropertyAccessor)
            {
                if (!PropertyObject.CheckIdentifier(_model.Name))
                {
                    stMessageKey = "NameMustBeIdentifier";
                    eFailedControl = EEditorPosition.Name;
                    return false;
                }
                if (_model.ReturnType.Length == 0)
                {
                    stMessageKey = "EmptyReturnType";
                    eFailedControl = EEditorPosition.Return;
                    return false;
                }
            }

            // Only a POU method needs a language. On success the language is stored through the
            // facade so that Initialize preselects it next time.
            if (_bPOUMethod)
            {
                if (_model.Language == null)
                {
                    stMessageKey = "NoLanguageSelected";
                    eFailedControl = EEditorPosition.Language;
                    return false;
                }

                // everything went well, so save the current language
                _apEnvironmentFacade.Language = _model.Language == null ? string.Empty : _model.Language.TypeGuidString;
            }
            return true;
        }

        public void BrowseReturnType(IWin32Window owner)
        {
            try
            {
                var stType = _apEnvironmentFacade.LaunchInputAssistantToSelectReturnType(owner);
                // A null result leaves the current return type unchanged. Any exception from the
                // input assistant is swallowed, and the previous value stays.
                if (stType != null)
                {
                    _model.ReturnType = stType;
                    _propertyWizardModelListener.ShowReturnType(stType);
                }
            }
            catch
            { }
        }

        public void AbstractChanged(bool bAbstract)
        {
            _model.Abstract = bAbstract;
            // unset private access specifier
            if (bAbstract)
            {
                var accessModifier = _model.AccessSpecifier?.ToString();
                if (_stPrivateKeyWord != null && _stPrivateKeyWord.Equals(accessModifier))
                {
                    _propertyWizardModelListener.SelectAccessSpecifier(0);
                    _model.AccessSpecifier = String.Empty;
                }
            }
        }
        public void AccessSpecifierChanged(string stAccessSpecifier)
        {
            _model.AccessSpecifier = stAccessSpecifier;
            // unset abstract checkbox when private is selected
            if ((_stPrivateKeyWord != null) && _stPrivateKeyWord.Equals(stAccessSpecifier))
            {
                _propertyWizardModelListener.ShowAbstract(false);
                _model.Abstract = false;
            }
        }

        public string GetInterfaceText()
        {
            var accessModifier = String.Empty;

            // Property Accessor
            if (_bPropertyAccessor)
            {
                if (_model.AccessSpecifiersEnabled)
                    if (_model.AccessSpecifier != null)
                        accessModifier = _model.AccessSpecifier + "\r\n";

                return accessModifier + "VAR\r\nEND_VAR\r\n";
            }

            var stAbstractModifier = String.Empty;
            if (_model.Abstract)
            {
                stAbstractModifier = "ABSTRACT ";
            }
                              
            if (_model.AccessSpecifier != null)
                accessModifier = _model.AccessSpecifier;

            // The specifier already ends with a space. For example, specifier "PUBLIC ", abstract
            // set, name Speed and type INT give "PROPERTY PUBLIC ABSTRACT Speed : INT". With the
            // empty specifier and no abstract the result is "PROPERTY Speed : INT".
            return "PROPERTY " + accessModifier + stAbstractModifier + _model.Name + " : " + _model.ReturnType;
        }

        public void FillFromInterfaceText(string stItf)
        {
            if (stItf == null) throw new ArgumentNullException("stItf");
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(stItf, false, false, false, false);
            IToken token;
            // Reads a declaration shaped as PROPERTY, optional specifier, optional ABSTRACT, name,
            // colon, type. Text that does not start with PROPERTY is ignored without any change.
            if (scanner.GetNext(out token) != TokenType.Operator || scanner.GetOperator(token) != Operator.Property)
                return;
            // Access Specifier
            if (scanner.GetNext(out token) == TokenType.Operator)
            {
                var iIdx = GetAccessSpecifierIndex(scanner, token);
                _model.AccessSpecifier= _propertyWizardModelListener.SelectAccessSpecifier(iIdx);
            }
            else
                scanner.SetPosition(token);
            // Abstract
            if (scanner.GetNext(out token) != TokenType.Operator || scanner.GetOperator(token) != Operator.Abstract)
                scanner.SetPosition(token);
           

            // The return type is read only when an identifier followed by a colon comes next. The
            // name itself is not copied into the model.
            if (scanner.GetNext(out token) == TokenType.Ident && 
                scanner.GetNext(out token) == TokenType.Operator &&
                scanner.GetOperator(token) == Operator.Colon)
            {
                scanner.GetNext(out token);
                // The type is cut from the original text rather than taken from the parser, so its
                // source spelling is kept, and the length of the parsed type's string form decides
                // how much is cut. For example, in "PROPERTY Speed : INT" the type starts at
                // offset 17 and a length of 3 gives "INT".
                int iOffset = token.SourceOffset;
                scanner.SetPosition(token);
                var type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
                if (type != null)
                {
                    var len = type.ToString().Length;
                    _model.ReturnType = stItf.Substring(iOffset, len);
                    _propertyWizardModelListener.ShowReturnType(_model.ReturnType);
                }
            }
        }

        public void ReturnTypeChanged(string stReturnType)
        {
            _model.ReturnType = stReturnType;
        }

        public void LanguageChanged(ImplObjectFactoryEntry language)
        {
            _model.Language = language;
        }

        public string[] CreateBatchArgumentsForObjectCreation(EObjectCreationUsecase eObjectCreationUsecase)
        {
            bool hasGetter, hasSetter;
            switch (eObjectCreationUsecase)
            {
                case EObjectCreationUsecase.CompletePouProperty:
                    hasGetter = true;
                    hasSetter = true;
                    // An inherited property decides which of getter and setter are created;
                    // otherwise both are created.
                    if (_model.InheritedProperty != null)
                    {
                        hasGetter = _model.InheritedProperty.HasGetter;
                        hasSetter = _model.InheritedProperty.HasSetter;
                    }
                     // The arguments are positional: empty GUID, declaration text, language GUID,
                     // abstract flag, getter flag, setter flag. This relies on a selected
                     // language, which Validate enforces for POU methods.
                     return new[] { Guid.Empty.ToString(), GetInterfaceText(), _model.Language.TypeGuidString, _model.Abstract.ToString(), hasGetter.ToString(), hasSetter.ToString() };

                case EObjectCreationUsecase.CompleteInterfaceProperty:
                    // An interface property carries no implementation, so only the declaration
                    // text is passed.
                    return new[] { Guid.Empty.ToString(), GetInterfaceText() };

                case EObjectCreationUsecase.Accessor:
                    return new[] { Guid.Empty.ToString(), GetInterfaceText(), _model.Language.TypeGuidString };

                default:
                    // Undefined or unlisted use cases yield no arguments.
                    return Array.Empty<string>();
            }
        }

        #endregion
        #endregion
    }
}

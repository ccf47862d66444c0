/*
 * Gathers and caches the input assistant entries for one category, and acts as the selector that
 * Common.CollectSignatures consults while collecting. A non-null user callback assigned through
 * callbackSignature, callbackVariable or callbackSubSignature installs a private wrapper. Common
 * reads that wrapper back through signatureCallback, variableCallback or subSignatureCallback, and
 * the wrapper runs Common.Check before the user callback. IsEmpty and GetItems both create the
 * scope on first use, fetch the current signature and pass this object to
 * Common.CollectSignatures. GetItems caches one array per view, with provider entries first, until
 * SetFlag or ClearItems drops the caches.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Basisausprägung für Inputassistentenkategorien.
    /// Die Kategorien implementieren das Interface <see cref="ISelector"/>,
    /// welches beim Sammeln der Signatruen von den Funktionen der Klasse
    /// <see cref="Common"/> verwendet wird.
    /// </summary>
    public class InputAssistantCategoryBase : ISelector
    {
        #region private Members

        /// <summary>Auszuschließende Typen.</summary>
        List<Type> _typesToExclude;

        /// <summary>Anzugebende Typklassen.</summary>
        TypeClass[] _typeClasses;

        /// <summary>Array für die strukturierte Sicht.</summary>
        IInputAssistantItem[] _itemsStructured;

        /// <summary>Array für die flache Sicht.</summary>
        IInputAssistantItem[] _itemsFlat;

        /// <summary>Callback für Signaturen.</summary>
        AcceptSignatureEventHandler _callbackSignature;

        /// <summary>Callback für Variablen.</summary>
        AcceptVariableEventHandler _callbackVariable;

        /// <summary>Callback für Unterobjekte.</summary>
        AcceptSubSignatureEventHandler _callbackSubSignature;

        /// <summary>Callback-Objekt für Signaturen.</summary>
        Common.CollectSignaturesCallback _callbackCollectorSignature;

        /// <summary>Callback-Objekt für Variablen.</summary>
        Common.CollectVariablesCallback _callbackCollectorVariable;

        /// <summary>Callback-Objekt für Unterobjekte.</summary>
        Common.CollectSubSignaturesCallback _callbackCollectorSubSignature;

        /// <summary>Flags.</summary>
        SelectorFlags _sfFlags;

        /// <summary>Aktuelle Signatur.</summary>
        ISignature _signCurrent;

        /// <summary>Präprozessor-Walker.</summary>
        PreCompileContextWalker _walker;

        /// <summary>Inputassistenten-Kategorie.</summary>
        IInputAssistantCategory2 _category;

        /// <summary>Sortierzustand der Einträge.</summary>
        bool _bSorted;

        /// <summary>
        /// Created by the first IsEmpty or GetItems call from the handle and GUID passed in, unless
        /// set earlier through AssistantScope. nProjectHandle and objectGuid dereference it, so
        /// reading them before then throws a NullReferenceException.
        /// </summary>
        private InputAssistantScope _assistantScope = null;

        #endregion


        #region constructors & destructors

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="category">Inputassistenten-Kategorie.</param>
        public InputAssistantCategoryBase(IInputAssistantCategory2 category)
        {
            // Kept so GetItems can ask it for the OrignalOrderForFlatItems flag each time the flat
            // view is requested.
            _category = category;
        }

        #endregion

        public InputAssistantScope AssistantScope
        {
            get { return _assistantScope; }
            set { _assistantScope = value; }
        }

        #region public Methods

        public IInputAssistantCategory2 Category
        { get { return _category; } }

        public ISignature SignCurrent
        { get { return _signCurrent; } }

        /// <summary>
        /// Only a non-null value installs the wrapper. A later null leaves the wrapper in place,
        /// and it then applies only Common.Check. Until the first non-null value, signatureCallback
        /// returns null. The two setters below behave the same way.
        /// </summary>
        public AcceptSignatureEventHandler callbackSignature
        { set { _callbackSignature = value; if (_callbackSignature != null) _callbackCollectorSignature = SignatureCollectorCallback; } }

        public AcceptVariableEventHandler callbackVariable
        { set { _callbackVariable = value; if (_callbackVariable != null) _callbackCollectorVariable = VariableCollectorCallback; } }

        public AcceptSubSignatureEventHandler callbackSubSignature
        { set { _callbackSubSignature = value; if (_callbackSubSignature != null) _callbackCollectorSubSignature = SubSignatureCollectorCallback; } }

        public PreCompileContextWalker Walker
        {
            get { return _walker; }
            set { _walker = value; }
        }


        public Common.CollectSignaturesCallback signatureCallback
        { get { return _callbackCollectorSignature; } }

        public Common.CollectVariablesCallback variableCallback
        { get { return _callbackCollectorVariable; } }

        public Common.CollectSubSignaturesCallback subSignatureCallback
        { get { return _callbackCollectorSubSignature; } }

        public int nProjectHandle
        { get { return _assistantScope.ProjectHandle; } }

        public Guid objectGuid
        {get { return _assistantScope.ObjectGuid; } }

        public List<Type> typesToExclude
        { get { return _typesToExclude; } set { _typesToExclude = value; } }

        public TypeClass[] typeClasses
        { get { return _typeClasses; } set { _typeClasses = value; } }

        /// <summary>
        /// Legt den Provider für zusätzliche Items der Kategorie fest.
        /// </summary>
        /// <param name="provider">Provider für zusätzliche Items.</param>
        public void SetProvider(IAdditionalInputAssistantItemsProvider provider) { _provider = provider; }

        /// <summary>
        /// True only if every bit of sfFlag is set, so a mask combining two flags gives true only
        /// when both are set.
        /// </summary>
        public bool GetFlag(SelectorFlags sfFlag)
        { return (_sfFlags & sfFlag) == sfFlag; }

        public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
        {
            if (bSetTrue)
                _sfFlags |= sfFlag;
            else
                _sfFlags = _sfFlags & (~sfFlag);

            // Both caches are dropped because the flags are read during collection, so arrays
            // built under the old flags could hold the wrong entries.
            _itemsStructured = null;
            _itemsFlat = null;
        }

        /// <summary>
        /// Unlike GetItems, this always reloads the current signature and switches on TestIfEmpty
        /// through SetFlag, which also clears both caches. The collected array is unsorted and is
        /// not cached. TestIfEmpty stays set until the next GetItems call clears it.
        /// </summary>
        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            if (_assistantScope == null)
            {
                _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
            }
            _signCurrent = (_assistantScope.GetSignature(objectGuid));
            SetFlag(SelectorFlags.TestIfEmpty, true);

            IInputAssistantItem[] assistantItems = Common.CollectSignatures(this, false, _assistantScope);

            //zusätzliche Items hinzufügen
            if (_provider != null)
            {
                IInputAssistantItem[] additonalItems = _provider.GetAdditionalItems();

                // The category counts as empty only if the collection and the provider both return
                // nothing. For example, 0 collected and 2 provider entries give false.
                return assistantItems.Length == 0 && additonalItems.Length == 0;
            }

            return assistantItems.Length == 0;
        }

        /// <summary>
        /// Returns the cached array for the requested view, collecting it only when that cache is
        /// null. Flags are changed directly rather than through SetFlag so that switching views
        /// does not discard the other view's cache.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            if (_assistantScope == null)
            {
                _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
            }

            // Loaded only once, so a signature already set by IsEmpty is kept.
            if (_signCurrent == null)
            {
                _signCurrent = _assistantScope.GetSignature(objectGuid);
            }

            if (bStructuredView)
                _sfFlags |= SelectorFlags.StructuredView;
            else
                _sfFlags &= ~SelectorFlags.StructuredView;
            // Cleared so the collection does not run in the empty-test mode that IsEmpty may have
            // left set.
            _sfFlags &= ~SelectorFlags.TestIfEmpty;

            if (bStructuredView)
            {
                if (_itemsStructured == null)
                {
                    // The structured view is always collected sorted, whatever the category flags
                    // say.
                    _bSorted = true;
                    _itemsStructured = Common.CollectSignatures(this, _bSorted, _assistantScope);

                    //zusätzliche Items hinzufügen
                    if (_provider != null)
                    {
                        IInputAssistantItem[] additonalItems = _provider.GetAdditionalItems();

                        // Provider entries go first, followed by the collected ones. With 3
                        // provider and 5 collected entries, slots 0 to 2 hold provider entries and
                        // slots 3 to 7 the collected ones.
                        IInputAssistantItem[] allItems = new IInputAssistantItem[_itemsStructured.Length + additonalItems.Length];

                        int i = 0;
                        foreach (IInputAssistantItem item in additonalItems)
                        {
                            allItems[i++] = item;
                        }

                        foreach (IInputAssistantItem item in _itemsStructured)
                        {
                            allItems[i++] = item;
                        }

                        _itemsStructured = allItems;
                    }
                }
                return _itemsStructured;
            }
            else
            {
                if (_itemsFlat == null)
                {
                    // When the category wants the original order, the flat list is collected
                    // unsorted and stays unsorted while the category keeps asking for that order.
                    _bSorted = !Category.GetFlag(CategoryFlags.OrignalOrderForFlatItems);
                    _itemsFlat = Common.CollectSignatures(this, _bSorted, _assistantScope);

                    //zusätzliche Items hinzufügen
                    if (_provider != null)
                    {
                        IInputAssistantItem[] additonalItems = _provider.GetAdditionalItems();

                        IInputAssistantItem[] allItems = new IInputAssistantItem[_itemsFlat.Length + additonalItems.Length];

                        int i = 0;
                        foreach (IInputAssistantItem item in additonalItems)
                        {
                            allItems[i++] = item;
                        }

                        foreach (IInputAssistantItem item in _itemsFlat)
                        {
                            allItems[i++] = item;
                        }

                        _itemsFlat = allItems;
                    }
                }
                else if (!_bSorted && !Category.GetFlag(CategoryFlags.OrignalOrderForFlatItems))
                {
                    Array.Sort(_itemsFlat, delegate (IInputAssistantItem item1, IInputAssistantItem item2) { return String.Compare(item1.Name, item2.Name); });
                    _bSorted = true;
                }
                return _itemsFlat;
            }
        }

        /// <summary>
        /// Scope, current signature and flags stay as they are, so the next GetItems call collects
        /// again against the same object.
        /// </summary>
        public void ClearItems()
        {
            _itemsStructured = null;
            _itemsFlat = null;
        }

        #endregion


        #region private Methods

        /// <summary>
        /// Collectorcallback für Signaturen
        /// </summary>
        /// <param name="pcc">Präprozessortreekontext als Argument</param>
        /// <param name="signature">Signatur als Argument</param>
        /// <param name="signParent">Oberobjekt als Argument</param>
        /// <returns>
        /// true bei keiner Ausfilterung,
        /// ansonsten false.
        /// </returns>
        private bool SignatureCollectorCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent)
        {
            // Arguments are checked before filtering, so a null context or signature from the
            // collector throws instead of being filtered out.
            if (pcc == null)
                throw new ArgumentNullException("pcc");
            if (signature == null)
                throw new ArgumentNullException("signature");

            // A signature is also rejected when its parent fails Common.Check. When the parent is
            // null, only the signature itself is checked.
            if (signParent != null && (!Common.Check(signParent)))
                return false;
            if (!Common.Check(signature))
                return false;
            // The user callback also receives the current signature of the edited object as its
            // last argument.
            return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _signCurrent);
        }

        /// <summary>
        /// Collectorcallback für Variablen
        /// </summary>
        private bool VariableCollectorCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            if (pcc == null)
                throw new ArgumentNullException("pcc");
            if (signature == null)
                throw new ArgumentNullException("signature");
            if (variable == null)
                throw new ArgumentNullException("variable");

            // The "as" cast gives null for a signature that does not implement ISignature6, and
            // Common.Check then receives null for it.
            if (!Common.Check(signature as ISignature6, variable, _signCurrent))
                return false;

            return _callbackVariable == null || _callbackVariable(pcc, signature, variable, signTopLevel, _signCurrent);
        }

        /// <summary>
        /// Collectorcallback für Unterobjekte
        /// </summary>
        /// <param name="pcc">Präprozessortreekontext als Argument</param>
        /// <param name="signature">Signatur als Argument</param>
        /// <param name="signSub">Unterobjekt als Argument</param>
        /// <returns>
        /// true bei keiner Ausfilterung,
        /// ansonsten false.
        /// </returns>
        private bool SubSignatureCollectorCallback(IPreCompileContext pcc, ISignature signature, ISignature signSub)
        {
            if (pcc == null)
                throw new ArgumentNullException("pcc");
            if (signature == null)
                throw new ArgumentNullException("signature");
            if (signSub == null)
                throw new ArgumentNullException("signSub");

            // Only the sub-object is checked here; the enclosing signature goes to the user
            // callback unchecked.
            if (!Common.Check(signSub))
                return false;

            return _callbackSubSignature == null || _callbackSubSignature(pcc, signature, signSub);
        }

        /// <summary>
        /// Set through SetProvider. While it is null, IsEmpty and GetItems use the collected
        /// entries alone.
        /// </summary>
        private IAdditionalInputAssistantItemsProvider _provider = null;

        #endregion
    }
}

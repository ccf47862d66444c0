namespace PELTELOR.ElreVia.InputAssistant {
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Base class for input assistant categories implementing the <see cref="ISelector"/> interface.
    /// </summary>
    public class InputAssistantCategoryBase : ISelector {
        /// <summary>
        /// Cached result of the structured view, reset to null by SetFlag and ClearItems so that
        /// the next GetItems call collects again.
        /// </summary>
        private IInputAssistantItem[] _itemsStructured;
        /// <summary>
        /// Cached result of the flat view; it may be sorted in place later, when a cached unsorted
        /// array is requested again.
        /// </summary>
        private IInputAssistantItem[] _itemsFlat;
        private AcceptSignatureEventHandler _callbackSignature;
        private AcceptVariableEventHandler _callbackVariable;
        private AcceptSubSignatureEventHandler _callbackSubSignature;
        private Common.CollectSignaturesCallback _callbackCollectorSignature;
        private Common.CollectVariablesCallback _callbackCollectorVariable;
        private Common.CollectSubSignaturesCallback _callbackCollectorSubSignature;
        private List<Type> _typesToExclude;
        private TypeClass[] _typeClasses;
        private SelectorFlags _sfFlags;
        private ISignature _signCurrent;
        private PreCompileContextWalker _walker;
        private IInputAssistantCategory2 _category;
        private bool _bSorted;
        private InputAssistantScope _assistantScope;
        private IAdditionalInputAssistantItemsProvider _provider;
        /// <summary>
        /// Gets the input assistant scope.
        /// </summary>
        /// <value>
        /// The scope.
        /// </value>
        public InputAssistantScope AssistantScope
        {
            get => _assistantScope;
            set => _assistantScope = value;
        }

        /// <summary>
        /// Gets the current input assistant category.
        /// </summary>
        /// <value>
        /// The current category.
        /// </value>
        public IInputAssistantCategory2 Category => _category;

        /// <summary>
        /// Gets the signature, which is currently edited.
        /// </summary>
        /// <value>
        /// The current signature.
        /// </value>
        public ISignature SignCurrent => _signCurrent;

        /// <summary>
        /// Set the callback for the signatures.
        /// </summary>
        public AcceptSignatureEventHandler callbackSignature {
            // The collector delegate is bound only when a non-null handler is set, and it is never
            // reset to null, so a later null handler still leaves filtering through Common.Check
            // in place.
            set {
                _callbackSignature = value;
                if (_callbackSignature != null) {
                    _callbackCollectorSignature = SignatureCollectorCallback;
                }
            }
        }

        /// <summary>
        /// Set the callback for the variables.
        /// </summary>
        public AcceptVariableEventHandler callbackVariable {
            set {
                _callbackVariable = value;
                if (_callbackVariable != null) {
                    _callbackCollectorVariable = VariableCollectorCallback;
                }
            }
        }

        /// <summary>
        /// Set the callback for the sub-signatures.
        /// </summary>
        public AcceptSubSignatureEventHandler callbackSubSignature {
            set {
                _callbackSubSignature = value;
                if (_callbackSubSignature != null) {
                    _callbackCollectorSubSignature = SubSignatureCollectorCallback;
                }
            }
        }

        /// <summary>
        /// Gets or sets the walker.
        /// </summary>
        public PreCompileContextWalker Walker {
            get => _walker;
            set => _walker = value;
        }

        /// <summary>
        /// Null until the callbackSignature setter receives a non-null handler.
        /// </summary>
        public Common.CollectSignaturesCallback signatureCallback => _callbackCollectorSignature;

        public Common.CollectVariablesCallback variableCallback => _callbackCollectorVariable;

        public Common.CollectSubSignaturesCallback subSignatureCallback => _callbackCollectorSubSignature;

        public int nProjectHandle => _assistantScope.ProjectHandle;

        public Guid objectGuid => _assistantScope.ObjectGuid;

        public List<Type> typesToExclude {
            get => _typesToExclude;
            set => _typesToExclude = value;
        }

        public TypeClass[] typeClasses {
            get => _typeClasses;
            set => _typeClasses = value;
        }

        public InputAssistantCategoryBase(IInputAssistantCategory2 category) {
            _category = category;
        }

        /// <summary>
        /// Sets a provider, which provides additional items.
        /// </summary>
        /// <param name="provider">The provider.</param>
        public void SetProvider(IAdditionalInputAssistantItemsProvider provider) {
            _provider = provider;
        }

        /// <summary>
        /// Gets the value of a flag.
        /// </summary>
        /// <param name="sfFlag">The flag.</param>
        /// <returns>Value of flag.</returns>
        public bool GetFlag(SelectorFlags sfFlag) {
            // True only when every bit of sfFlag is set, so passing a combination of flags checks
            // all of them.
            return (_sfFlags & sfFlag) == sfFlag;
        }

        /// <summary>
        /// Sets a flag.
        /// </summary>
        /// <param name="sfFlag">The flag.</param>
        /// <param name="bSetTrue">Value to set.</param>
        public void SetFlag(SelectorFlags sfFlag, bool bSetTrue) {
            if (bSetTrue) {
                _sfFlags |= sfFlag;
            } else {
                _sfFlags &= ~sfFlag;
            }

            // Any change to a flag invalidates both caches, because the flags steer what
            // Common.CollectSignatures gathers.
            _itemsStructured = null;
            _itemsFlat = null;
        }

        /// <summary>
        /// Determines whether the category is empty (i.e. has no input assistant items).
        /// </summary>
        /// <param name="nProjectHandle">The handle of the project.</param>
        /// <param name="objectGuid">The GUID of the source object.</param>
        /// <returns><code>true</code> if category has no items; otherwise, <code>false</code>.</returns>
        public bool IsEmpty(int nProjectHandle, Guid objectGuid) {
            // The scope is created only once; later handle and GUID arguments are ignored while a
            // scope already exists.
            if (_assistantScope == null) {
                _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
            }
            // Unlike GetItems, this always refreshes the current signature for objectGuid.
            _signCurrent = _assistantScope.GetSignature(objectGuid);

            // TestIfEmpty stays set after this call and also clears both caches; GetItems removes
            // it again before collecting.
            SetFlag(SelectorFlags.TestIfEmpty, true);
            // Collected unsorted, since only the count matters here.
            IInputAssistantItem[] itemsEmpty = Common.CollectSignatures(this, false, _assistantScope);

            if (_provider != null) {
                IInputAssistantItem[] items = _provider.GetAdditionalItems();
                // The provider is asked again on every call; the category counts as empty only
                // when neither source supplies items.
                return itemsEmpty.Length == 0 && items.Length == 0;
            } else {
                return itemsEmpty.Length == 0;

            }
        }

        /// <summary>
        /// Gets the input assistant items in structured or flat view.
        /// </summary>
        /// <param name="bStructuredView">
        /// <code>true</code> to get a structured view; <code>false</code> to get a flat view.
        /// </param>
        /// <param name="nProjectHandle">The handle of the project.</param>
        /// <param name="objectGuid">The GUID of the source object.</param>
        /// <returns>
        /// Array of input assistant items in the calculated order; never returns <code>null</code>.
        /// </returns>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) {
            if (_assistantScope == null) {
                _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
            }

            // The signature is looked up only on the first call, so a different objectGuid later
            // keeps the earlier signature.
            if (_signCurrent == null) {
                _signCurrent = _assistantScope.GetSignature(objectGuid);
            }

            if (bStructuredView) {
                _sfFlags |= SelectorFlags.StructuredView;
            } else {
                _sfFlags &= ~SelectorFlags.StructuredView;
            }

            // Clears the flag IsEmpty may have left set, so that a full collection is done rather
            // than an emptiness test.
            _sfFlags &= ~SelectorFlags.TestIfEmpty;

            if (bStructuredView) {
                if (_itemsStructured == null) {
                    // The structured view is always collected sorted, whatever
                    // CategoryFlags.UnsortedFlatView says.
                    _bSorted = true;
                    _itemsStructured = Common.CollectSignatures(this, _bSorted, _assistantScope);

                    if (_provider != null) {
                        IInputAssistantItem[] additionalItems = _provider.GetAdditionalItems();
                        // Additional items go first, e.g. 2 provider items and 5 collected ones
                        // give indices 0-1 for the provider and 2-6 for the collected ones.
                        IInputAssistantItem[] mergedItems = new IInputAssistantItem[_itemsStructured.Length + additionalItems.Length]; // prepend additional items before standard items
                        int count = 0;
                        foreach (IInputAssistantItem additionalItem in additionalItems) {
                            mergedItems[count++] = additionalItem;
                        }
                        foreach (IInputAssistantItem signatureItem in _itemsStructured) {
                            mergedItems[count++] = signatureItem;
                        }
                        _itemsStructured = mergedItems;
                    }
                }

                return _itemsStructured;
            }
            else {
                if (_itemsFlat == null) {
                    // The category flag is read only when the flat cache is empty, and _bSorted
                    // records whether the cached array is already in order.
                    _bSorted = !Category.GetFlag(CategoryFlags.UnsortedFlatView);
                    _itemsFlat = Common.CollectSignatures(this, _bSorted, _assistantScope);
                    
                    if(_provider != null) {
                        IInputAssistantItem[] additionalItems = _provider.GetAdditionalItems();
                        IInputAssistantItem[] mergedItems = new IInputAssistantItem[_itemsFlat.Length + additionalItems.Length]; // prepend additional items before standard items
                        int count = 0;
                        foreach(IInputAssistantItem additionalItem in additionalItems) {
                            mergedItems[count++] = additionalItem;
                        }
                        foreach(IInputAssistantItem signatureItem in _itemsFlat) {
                            mergedItems[count++] = signatureItem;
                        }
                        _itemsFlat = mergedItems;
                    }
                } else if (!_bSorted && !Category.GetFlag(CategoryFlags.UnsortedFlatView)) {
                    // A cached unsorted flat array is sorted in place by Name, provider items
                    // included, only once the category no longer asks for the unsorted view.
                    Array.Sort(_itemsFlat, (item1, item2) => string.Compare(item1.Name, item2.Name));
                    _bSorted = true;
                }

                return _itemsFlat;
            }
        }

        /// <summary>
        /// Clears the collected items.
        /// </summary>
        public void ClearItems() {
            _itemsStructured = null;
            _itemsFlat = null;
        }

        private bool SignatureCollectorCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent) {
            if (pcc == null) {
                throw new ArgumentNullException(nameof(pcc));
            }

            if (signature == null) {
                throw new ArgumentNullException(nameof(signature));
            }

            // A parent that fails Common.Check rejects the signature before the signature itself
            // is tested.
            if (signParent != null && !Common.Check(signParent)) {
                return false;
            }
            if (!Common.Check(signature)) {
                return false;
            }

            // Without a handler every signature that passes Common.Check is accepted.
            return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _signCurrent);
        }

        private bool VariableCollectorCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel) {
            if (pcc == null) {
                throw new ArgumentNullException(nameof(pcc));
            }

            if (signature == null) {
                throw new ArgumentNullException(nameof(signature));
            }

            if (variable == null) {
                throw new ArgumentNullException(nameof(variable));
            }

            // The as-cast yields null when the signature is not an ISignature6, and that null is
            // handed to Common.Check.
            if (!Common.Check(signature as ISignature6, variable, _signCurrent)) {
                return false;
            }

            // The current signature is passed as the last argument so the handler can judge
            // visibility from the edited object.
            return _callbackVariable == null || _callbackVariable(pcc, signature, variable, signTopLevel, _signCurrent);
        }

        /// <summary>
        /// Only signSub goes through Common.Check; the containing signature is not tested here.
        /// </summary>
        private bool SubSignatureCollectorCallback(IPreCompileContext pcc, ISignature signature, ISignature signSub) {
            if (pcc == null) {
                throw new ArgumentNullException(nameof(pcc));
            }

            if (signature == null) {
                throw new ArgumentNullException(nameof(signature));
            }

            if (signSub == null) {
                throw new ArgumentNullException(nameof(signSub));
            }

            if (!Common.Check(signSub)) {
                return false;
            }

            return _callbackSubSignature == null || _callbackSubSignature(pcc, signature, signSub);
        }
    }
}

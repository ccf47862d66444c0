/*
 * Attaches script-side extensions to script objects and implements the main symbol configuration
 * wrapper. For each script object, the extender checks the stored object's type. It yields either
 * a ScriptSymbolConfigObject or a shared marker saying the object is not a symbol configuration,
 * and also yields the creation extension for applications. ScriptSymbolConfigObject reads every
 * setting from the stored object on each access and writes through PerformWithWriteableCopy, then
 * records the object's timestamp and modification counter. It caches four signature lists.
 * CheckSameObject compares the recorded stamp and counter with the current ones and invalidates
 * all caches when they differ. ConfigureVariableInObject writes one variable's access setting into
 * the stored selection.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject {
    [TypeGuid("{9C084E18-8B00-45A7-BF67-CDB03EFA6871}")]
    public class SymbolConfigObjectExtender : IObjectExtender {
        /// <summary>
        /// For a script object, exactly one of the two is_symbol_config implementations is yielded,
        /// possibly followed by the application extension; any other base object yields nothing.
        /// </summary>
        public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T> {
            if (extendedObject.BaseObject is IScriptObject scriptObject) {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(scriptObject.handle, scriptObject.guid);
                // The type is taken from the meta object stub, so the object itself is not opened
                // for reading here.
                if (typeof(ISymbolConfigObject).IsAssignableFrom(mos.ObjectType)) {
                    yield return new ScriptSymbolConfigObject(scriptObject);
                } else {
                    yield return NoSymbolConfigObject.SINGLETON;
                }

                // This check is independent of the one above, so an application gets the marker
                // and the creation extension together.
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType)) {
                    yield return new ScriptApplicationSymbolConfigExtension(scriptObject);
                }
            }
        }

        public IEnumerable<Type> ExtendableTypes {
            get {
                yield return typeof(IScriptObject);
            }
        }
    }

    /// <summary>
    /// Lets a script read is_symbol_config on any script object without checking its type first;
    /// all such objects share the one instance.
    /// </summary>
    internal class NoSymbolConfigObject : IScriptSymbolConfigObjectMarker {
        internal static readonly NoSymbolConfigObject SINGLETON = new NoSymbolConfigObject();

        public bool is_symbol_config => false;
    }

    internal class ScriptSymbolConfigObject : ScriptSymbolConfigObjectBaseGeneric<ISymbolConfigObject11>, IScriptSymbolConfigObject {
        /// <summary>
        /// The configured lists hold only the stored selection; the all lists hold every available
        /// signature or data type and can be built with compile set.
        /// </summary>
        private ScriptSymbolConfigSignatureList _configuredSigns, _configuredTypes, _allSigns, _allTypes;
        /// <summary>
        /// -1 is also the value GetTimeStamp gives when the stub exposes no timestamp.
        /// </summary>
        private long _lastTimeStamp = -1;
        private int _lastModifyCounter = -1;

        public ScriptSymbolConfigObject(IScriptObject baseObject) : base(baseObject) {
            // Records the baseline that CheckSameObject later compares against.
            _lastTimeStamp = GetTimeStamp(out _lastModifyCounter);
        }

        public Guid client_side_layout_calculator_guid {
            get => (GetReadable() as ISymbolConfigObject8).ClientSideLayoutCalculator;
            set {
                PerformWithWriteableCopy(sc => (sc as ISymbolConfigObject8).ClientSideLayoutCalculator = value);
                // Recording the new stamp after this wrapper's own write keeps CheckSameObject
                // from treating it as an outside change and dropping the cached lists; every
                // setter below follows the same pattern.
                UpdateTimeStampAndCounter();
            }
        }

        public IScriptClientSideLayoutCalculatorDescription client_side_layout_calculator {
            get {
                var symbolConfigObject = GetReadable() as ISymbolConfigObject8;
                Guid calcGuid = symbolConfigObject.ClientSideLayoutCalculator;
                // Returns null when no calculator is set (Guid.Empty) and also when the stored
                // GUID matches none of the known calculators.
                if (calcGuid != Guid.Empty) {
                    foreach (IClientSideLayoutCalculatorDescription knowClientSideLayoutCalculator in symbolConfigObject.KnownClientSideLayoutCalculators) {
                        if (knowClientSideLayoutCalculator.TypeGuid == calcGuid) {
                            return new ScriptClientSideLayoutCalculatorDescription(knowClientSideLayoutCalculator);
                        }
                    }
                }

                return null;
            }
            set {
                // A null description is rejected here; the GUID property's setter stores any
                // value, including Guid.Empty.
                if (value == null) {
                    throw new ArgumentNullException();
                }

                PerformWithWriteableCopy(sc => (sc as ISymbolConfigObject8).ClientSideLayoutCalculator = value.type_guid);
                UpdateTimeStampAndCounter();
            }
        }

        public IScriptClientSideLayoutCalculatorDescriptionCollection available_client_side_layout_calculators {
            get {
                var symbolConfigObject = GetReadable() as ISymbolConfigObject8;
                // CheckAvailability takes both the typed object and its meta object, so the meta
                // object is fetched as well.
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(BaseObject.handle, BaseObject.guid);

                List<IClientSideLayoutCalculatorDescription> ret = new List<IClientSideLayoutCalculatorDescription>();
                foreach (IClientSideLayoutCalculatorDescription candidate in symbolConfigObject.KnownClientSideLayoutCalculators) {
                    // A candidate is kept when CheckAvailability returns something other than
                    // null.
                    if (candidate.CheckAvailability(symbolConfigObject, metaObject) != null) {
                        ret.Add(candidate);
                    }
                }
                return new ScriptClientSideLayoutCalculatorDescriptionList(ret.ToArray());
            }
        }

        /// <summary>
        /// The direct I/O members delegate to the ISymbolConfigObject9 view of a freshly read
        /// object.
        /// </summary>
        public DirectIoAccessObstacles check_effective_direct_io_access() {
            return (GetReadable() as ISymbolConfigObject9).CheckEffectiveDirectIoAccess();
        }

        public System.Collections.Generic.IList<string> get_direct_io_obstacle_explanations(DirectIoAccessObstacles obstacles) {
            return (GetReadable() as ISymbolConfigObject9).GetDirectIoObstacleExplanations(obstacles);
        }

        public byte[] get_symbol_configuration_xsd() {
            return GetReadable().GetSymbolconfigurationXsd();
        }

        public bool enable_direct_io_access {
            get {
                return (GetReadable() as ISymbolConfigObject9).EnableDirectIoAccessSetting;
            }
            set {
                PerformWithWriteableCopy(sc => (sc as ISymbolConfigObject9).EnableDirectIoAccessSetting = value);
                UpdateTimeStampAndCounter();
            }
        }

        public SymbolConfigContentFeatureFlags content_feature_flags {
            get {
                return (GetReadable() as ISymbolConfigObject10).ContentFeatureFlags;
            }
            set {
                PerformWithWriteableCopy(sc => (sc as ISymbolConfigObject10).ContentFeatureFlags = value);
                UpdateTimeStampAndCounter();
            }
        }

        /// <summary>
        /// The effective_ properties have no setter; they only read the stored object's Effective
        /// values.
        /// </summary>
        public SymbolConfigContentFeatureFlags effective_content_feature_flags {
            get {
                return (GetReadable() as ISymbolConfigObject10).EffectiveContentFeatureFlags;
            }
        }

        public SymbolAttributeFilterTypes symbol_attribute_filter_type {
            get {
                return GetReadable().SymbolAttributeFilterType;
            }
            set {
                PerformWithWriteableCopy(sc => sc.SymbolAttributeFilterType = value);
                UpdateTimeStampAndCounter();
            }
        }

        public SymbolAttributeFilterTypes effective_symbol_attribute_filter_type {
            get {
                return GetReadable().EffectiveSymbolAttributeFilterType;
            }
        }

        public string symbol_attribute_filter_data {
            get {
                return GetReadable().SymbolAttributeFilterData;
            }
            set {
                PerformWithWriteableCopy(sc => sc.SymbolAttributeFilterData = value);
                UpdateTimeStampAndCounter();
            }
        }

        public SymbolCommentFilterType symbol_comment_filter_type {
            get {
                return GetReadable().SymbolCommentFilterType;
            }
            set {
                PerformWithWriteableCopy(sc => sc.SymbolCommentFilterType = value);
                UpdateTimeStampAndCounter();
            }
        }

        public SymbolCommentFilterType effective_symbol_comment_filter_type {
            get {
                return GetReadable().EffectiveSymbolCommentFilterType;
            }
        }

        /// <summary>
        /// With compile false, a cached list that is still valid is reused; with compile true, the
        /// old list is marked invalid, so holders of it can tell, and a new one is built. Example:
        /// two calls with false return the same instance, and a third with true replaces it.
        /// </summary>
        public IScriptSymbolConfigSignatureCollection get_all_signatures(bool compile = true) {
            if (_allSigns == null || !_allSigns.IsValid) {
                _allSigns = new ScriptSymbolConfigSignatureList(this, true, false, compile);
            } else if (compile) {
                _allSigns.SetInvalid();
                _allSigns = new ScriptSymbolConfigSignatureList(this, true, false, compile);
            }

            return _allSigns;
        }

        /// <summary>
        /// Same caching as get_all_signatures, with the data-type flag set.
        /// </summary>
        public IScriptSymbolConfigSignatureCollection get_all_datatypes(bool compile = true) {
            if (_allTypes == null || !_allTypes.IsValid) {
                _allTypes = new ScriptSymbolConfigSignatureList(this, true, true, compile);
            } else if (compile) {
                _allTypes.SetInvalid();
                _allTypes = new ScriptSymbolConfigSignatureList(this, true, true, compile);
            }

            return _allTypes;
        }

        /// <summary>
        /// The configured lists are never compiled and are rebuilt only after they become invalid.
        /// </summary>
        public IScriptSymbolConfigSignatureCollection get_only_configured_signatures() {
            if (_configuredSigns == null || !_configuredSigns.IsValid) {
                _configuredSigns = new ScriptSymbolConfigSignatureList(this, false, false, false);
            }

            return _configuredSigns;
        }

        public IScriptSymbolConfigSignatureCollection get_only_configured_datatypes() {
            if (_configuredTypes == null || !_configuredTypes.IsValid) {
                _configuredTypes = new ScriptSymbolConfigSignatureList(this, false, true, false);
            }

            return _configuredTypes;
        }

        public bool is_symbol_config => true;

        /// <summary>
        /// Finds the stored signature by name and library id in SelectedTypes or
        /// SelectedSignatures, chosen by the kind of the variable's parent list. It then removes
        /// the variable for NoAccess, or adds or replaces it otherwise, inside one modification.
        /// </summary>
        internal void ConfigureVariableInObject(ScriptSymbolConfigVariable scriptVariable) {
            ScriptSymbolConfigSignature scriptSign = scriptVariable.Signature;
            ScriptSymbolConfigSignatureList scriptSignList = scriptSign.Parent;

            using (Modifyable symbolConfigObjectModifyable = GetModifyable()) {
                IList<ISymbolConfigSignature> symbolConfigSignList;
                if (scriptSignList.AreDataTypes) {
                    symbolConfigSignList = symbolConfigObjectModifyable.SymbolConfigObject.SelectedTypes;
                } else {
                    symbolConfigSignList = symbolConfigObjectModifyable.SymbolConfigObject.SelectedSignatures;
                }

                ISymbolConfigSignature symbolConfigSign = null;
                foreach (var v in symbolConfigSignList) {
                    if (v.Name == scriptSign.name && v.LibraryId == scriptSign.library_id) {
                        symbolConfigSign = v;
                        break;
                    }
                }

                if (scriptVariable.configured_access == SymbolAccess.NoAccess) {
                    if (symbolConfigSign == null) {
                        // Nothing is stored for this signature. Returning here leaves the using
                        // block without Commit, so the object is handed back with false.
                        return;
                    }
                    var list = symbolConfigSign.Variables;
                    ISymbolConfigVariable symbolConfigVar = null;
                    foreach (var v in list) {
                        if (v.Name == scriptVariable.name) {
                            symbolConfigVar = v;
                            break;
                        }
                    }

                    list.Remove(symbolConfigVar);

                    // When the script signature came from the stored object, the script-side
                    // variable is also invalidated and taken out of its parent, keeping the script
                    // view in step with the stored one.
                    if (scriptSign.FromObject) {
                        scriptVariable.SetInvalid();
                        scriptVariable.Parent.Remove(scriptVariable);
                    }

                    // A signature left with no variables is dropped from the selection. Example:
                    // removing the last configured variable of a signature removes the signature
                    // as well.
                    if (list.Count == 0) {
                        symbolConfigSignList.Remove(symbolConfigSign);
                        if (scriptSign.FromObject) {
                            scriptSign.SetInvalid();
                            scriptSignList.Remove(scriptSign);
                        }
                    }
                } else {
                    if (symbolConfigSign == null) {
                        // The first access granted in a signature that has no stored entry creates
                        // that entry.
                        symbolConfigSign = symbolConfigObjectModifyable.SymbolConfigObject.CreateSignature(scriptSign.name, scriptSign.library_id, scriptSign.SignatureGuid);
                        symbolConfigSignList.Add(symbolConfigSign);
                    }

                    // With no maximal access known, ReadWrite is passed as the maximum.
                    ISymbolConfigVariable symbolConfigVar = symbolConfigSign.CreateVariable(
                        scriptVariable.name,
                        scriptVariable.type, scriptVariable.configured_access,
                        scriptVariable.maximal_access.HasValue ? scriptVariable.maximal_access.Value : SymbolAccess.ReadWrite,
                        scriptVariable.VariableType
                    );

                    // Replacing the first entry with the same name, and appending only when there
                    // is none, lets repeated calls for one variable update it rather than add it
                    // twice.
                    bool replaced = false;
                    var varList = symbolConfigSign.Variables;
                    for (int i = 0; i < varList.Count; i++) {
                        if (varList[i].Name == scriptVariable.name) {
                            varList[i] = symbolConfigVar;
                            replaced = true;
                            break;
                        }
                    }

                    if (!replaced) {
                        symbolConfigSign.Variables.Add(symbolConfigVar);
                    }
                }

                // The commit comes only after every list edit above, so the stored object changes
                // in one step.
                symbolConfigObjectModifyable.Commit();

                // Only the configured list of the edited kind is invalidated; the all lists and
                // the other configured list stay cached.
                if (scriptSignList.AreDataTypes) {
                    _configuredTypes?.SetInvalid();
                } else {
                    _configuredSigns?.SetInvalid();
                }

                // Re-recording the stamp keeps this wrapper's own write from triggering
                // CheckSameObject's full invalidation.
                _lastTimeStamp = GetTimeStamp(out _lastModifyCounter);
            }
        }

        /// <summary>
        /// Returns -1 for both the stamp and the counter when the stub does not implement
        /// IMetaObject4.
        /// </summary>
        internal long GetTimeStamp(out int nModCounter) {
            if (GetMetaObjectStub() is IMetaObject4 meta4) {
                nModCounter = meta4.ModificationCounter;
                return ((IMetaObject3)meta4).TimeStamp;
            }

            nModCounter = -1;
            return -1;
        }

        internal void CheckSameObject() {
            long curTimeStamp = GetTimeStamp(out int curModCounter);
            // A difference in either value is enough. Example: recorded 100/3 and current 100/4
            // invalidates all four lists and records 100/4.
            if (_lastTimeStamp != curTimeStamp || _lastModifyCounter != curModCounter) {
                _allSigns?.SetInvalid();
                _allTypes?.SetInvalid();
                _configuredSigns?.SetInvalid();
                _configuredTypes?.SetInvalid();

                _lastTimeStamp = curTimeStamp;
                _lastModifyCounter = curModCounter;
            }
        }

        private void UpdateTimeStampAndCounter() {
            _lastTimeStamp = GetTimeStamp(out _lastModifyCounter);
        }
    }

    /// <summary>
    /// Wraps every description once when constructed; __len__ gives the count a script sees as the
    /// collection's length.
    /// </summary>
    internal class ScriptClientSideLayoutCalculatorDescriptionList : IScriptClientSideLayoutCalculatorDescriptionCollection {
        private IScriptClientSideLayoutCalculatorDescription[] _scriptCalcDescs;

        public ScriptClientSideLayoutCalculatorDescriptionList(IClientSideLayoutCalculatorDescription[] calcDescs) {
            _scriptCalcDescs = new IScriptClientSideLayoutCalculatorDescription[calcDescs.Length];
            for (int i = 0; i < calcDescs.Length; i++) {
                _scriptCalcDescs[i] = new ScriptClientSideLayoutCalculatorDescription(calcDescs[i]);
            }
        }

        public int __len__() {
            return _scriptCalcDescs.Length;
        }


        public IEnumerator<IScriptClientSideLayoutCalculatorDescription> GetEnumerator() {
            return ((IEnumerable<IScriptClientSideLayoutCalculatorDescription>)_scriptCalcDescs).GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator walks the same wrapped array.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return _scriptCalcDescs.GetEnumerator();
        }
    }

    /// <summary>
    /// Read-only view that passes the description, name and type GUID of the wrapped calculator
    /// through to scripts.
    /// </summary>
    internal class ScriptClientSideLayoutCalculatorDescription : IScriptClientSideLayoutCalculatorDescription {
        private IClientSideLayoutCalculatorDescription _calcDesc;

        public ScriptClientSideLayoutCalculatorDescription(IClientSideLayoutCalculatorDescription calcDesc) {
            _calcDesc = calcDesc;
        }

        public string description => _calcDesc.Description;

        public string name => _calcDesc.Name;

        public Guid type_guid => _calcDesc.TypeGuid;
    }
}

/*
 * Writes a debug XML dump of a symbol configuration data model through a caller-supplied
 * XmlWriter. Dump opens a root element and fills it with version, settings and diagnosis
 * attributes read from the model's Instance, then the model walked by reflection, then the
 * collected compiler messages. The reflection walk reads a cached, name-sorted member list per
 * type. It writes simple values as attributes and the rest as child elements, using DumpShort or
 * DumpLong as decided by tables keyed on the declaring type and its base types. Overloads are
 * chosen at runtime through dynamic, and Tag hands back a closer, so each using block ends exactly
 * the element it started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen {
    //---- *DebugDataTreeDumper*
    //------------------------------------------------------------------------------------------------------- DataModelDumper -
    // "institutionalizes" lowlevel debug output with XmlWriter
    internal sealed class DebugDataTreeDumper {
        /// <summary>
        /// Settings for callers that create the writer: UTF-8 with character checking, a whole
        /// document, tab indentation with each attribute on its own line, and CloseOutput false so
        /// that disposing the writer leaves the underlying stream open.
        /// </summary>
        internal static readonly XmlWriterSettings DefaultWriterSettings = new XmlWriterSettings {
            Encoding = System.Text.Encoding.UTF8,
            CheckCharacters = true, CloseOutput = false,
            ConformanceLevel = ConformanceLevel.Document,
            Indent = true, NewLineOnAttributes = true, IndentChars = "\t"};

        private readonly XmlWriter _writer;
        /// <summary>
        /// Optional extra filter, may be null. It is asked before _blackList and receives the
        /// concrete type being dumped, and its answers are cached per type in _memberCache, so it
        /// should answer the same way every time.
        /// </summary>
        private readonly Func<Type, string, bool> _additionalBlackList;
        private readonly SymbolConfigDataModel _model;

        // --- init constant data

        private readonly Dictionary<Type, HashSet<string>> _blackList = new Dictionary<Type, HashSet<string>> {
            { typeof(SymbolConfigDataModel), new HashSet<string> { "ApplicationMos", "MetaObject", "Instance",
                        "AllExportedTypesUnsorted", "ConstantStringIds", "Scope" }},
            { typeof(AbstractNameSpaceContainerNode), new HashSet<string> { "ChildrenByName" }},
            { typeof(NameSpaceTreeNode), new HashSet<string> { "Model" }},
            { typeof(ExportElement), new HashSet<string> { "Model" }},
            { typeof(ExportedEnumSignature), new HashSet<string> { "EnumMembers", "InitialValues", "MemberCommentsAndAttributes" }},
            { typeof(ExportedExecutableSignature), new HashSet<string> { "IsSuitableAsCallParameter", "IsSuitableAsCallParameterMember" }},
            { typeof(ExportedExecutableTypeMember), new HashSet<string> { "IsSuitableAsCallParameter", "IsSuitableAsCallParameterMember" }},
        };

        /// <summary>
        /// Synthetic members computed by a lambda and merged into the member list of the listed
        /// type and every subclass. For example, any ExportedTypesSignature gets an
        /// "InstanceIdentifier" entry from GetFullQualifiedInstanceIdentifier(null).
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, Func<object, object>>> _additionalMembers =
            new Dictionary<Type, Dictionary<string, Func<object, object>>> {
            { typeof(ExportedTypesSignature), new Dictionary<string, Func<object, object>> { { "InstanceIdentifier", s => ((ExportedTypesSignature)s).GetFullQualifiedInstanceIdentifier(null)}}},
        };

        /// <summary>
        /// Extra child elements written after an object's regular members. The lookup uses the
        /// exact runtime type, not its base types, unlike the other tables.
        /// </summary>
        private readonly Dictionary<Type, Action<DebugDataTreeDumper, object>> _additionalSubTags = new Dictionary<Type, Action<DebugDataTreeDumper, object>> {
            { typeof(ExportedEnumSignature), (d, i) => d.DumpEnumMembers((ExportedEnumSignature) i)},
        };

        /// <summary>
        /// Member names whose values are written with DumpShort instead of a full recursive dump,
        /// matched against the parent object's type and its base types. RootNode, ParentNode and
        /// NameSpaceNode point back up the tree and would otherwise be dumped again in full.
        /// </summary>
        private readonly Dictionary<Type, HashSet<string>> _printShort = new Dictionary<Type, HashSet<string>> {
            { typeof(SymbolConfigDataModel), new HashSet<string> { "ExportedBasicTypes", "ExportedStructLikeUserDefTypes",
                    "ExportedUnionUserDefTypes", "ExportedBiITypes", "ExportedPropertyTypes", "ExportedByteAddressedIOArrayTypes",
                    "ExportedExecutableTypes" }},
            { typeof(NameSpaceRootNode), new HashSet<string> { "VirtualOrRealRootNode" }},
            { typeof(AbstractExportedVariable), new HashSet<string> { "NameSpaceNode" }},
            { typeof(AbstractExportedUserDefTypeSignature), new HashSet<string> { "ExportedMembers" }},
            { typeof(AbstractTopLevelSignature), new HashSet<string> { "ExportedMembers" }},
            { typeof(NameSpaceLeafNode), new HashSet<string> { "Variable" }},
            { typeof(NameSpaceTreeNode), new HashSet<string> { "RootNode", "ParentNode" }},
        };

        /// <summary>
        /// Filled lazily by GetMembers, one entry per concrete runtime type, and never cleared for
        /// the dumper's lifetime.
        /// </summary>
        private readonly Dictionary<Type, KeyValuePair<string, Func<object, object>>[]> _memberCache = new Dictionary<Type, KeyValuePair<string, Func<object, object>>[]>();

        /// <summary>
        /// Nothing here closes or flushes the writer; the caller keeps ownership. The model is both
        /// the root of the dump and the source for signature lookups in Attribute(string, IType).
        /// </summary>
        public DebugDataTreeDumper(XmlWriter writer, Func<Type, string, bool> additionalBlackList, SymbolConfigDataModel model) {
            _writer = writer;
            _additionalBlackList = additionalBlackList;
            _model = model;
        }

        /// <summary>
        /// The three sections must stay inside the root tag. If an exception escapes, the closer
        /// still ends the root element unless the writer is already in its error state.
        /// </summary>
        internal void Dump() {
            using (Tag("SymbolConfigDebug")) {
                DumpMetaData();
                // Root of the recursive walk; every nested element under DataModel comes from
                // DumpViaReflection, DumpShort or DumpLong.
                DumpViaReflection("DataModel", _model);
                DumpCompilerMessages();
            }
        }

        /// <summary>
        /// The model's Instance member is blacklisted for reflection, so these hand-picked
        /// attributes are the only place its settings show up. Each value goes to the Attribute
        /// overload matching its compile-time type.
        /// </summary>
        private void DumpMetaData() {
            var instance = _model.Instance;

            using (Tag("Versions")) {
                Attribute("PluginVersion", Common.PLUGIN_VERSION);
                Attribute("SchemaVersion", XmlExportWriter.SCHEMA_VERSION);
                Attribute("CompilerVersion", CompilerVersions.ActiveCompilerVersionForDiagnosticsOnly);
                Attribute("RuntimeVersion", instance.RuntimeVersion);
                Attribute("LibVersion", instance.LibVersion);
                Attribute("ActiveProfile", Common.ActiveProfileName);
            }

            using (Tag("Settings")) {
                Attribute("GenerateAsSeparateApplication", instance.GenerateAsSeparateApplication);
                Attribute("TransferXMLOnly", instance.TransferXMLOnly);
                Attribute("TransferXML", instance.TransferXML);
                Attribute("TransferIecVarAccessCode", instance.TransferIecVarAccessCode);
                Attribute("GenerateAddressInfo", instance.GenerateAddressInfo);
                Attribute("SimulationModeInputsAreWriteable", instance.SimulationModeInputsAreWriteable);
                Attribute("ExportCommentsInXML", instance.ExportCommentsInXML);
                Attribute("SupportOPCUA", instance.SupportOPCUA);
                Attribute("ClientSideLayoutCalculator", instance.ClientSideLayoutCalculator);
                Attribute("EnableDirectIoAccessSetting", instance.EnableDirectIoAccessSetting);
                Attribute("ContentFeatureFlags", instance.ContentFeatureFlags);
                Attribute("EffectiveContentFeatureFlags", instance.EffectiveContentFeatureFlags);
                Attribute("SymbolAttributeFilterType", instance.SymbolAttributeFilterType);
                Attribute("EffectiveSymbolCommentFilterType", instance.EffectiveSymbolCommentFilterType);
                Attribute("SymbolAttributeFilterData", instance.SymbolAttributeFilterData);
            }

            using (Tag("Diagnosis")) {
                // The CRC is recomputed on every dump, not read from a stored value.
                Attribute("SymbolconfigCrc", instance.CalculateSymbolconfigCrc());
                Attribute("AssumeLibraryInserted", instance.AssumeLibraryInserted);
                Attribute("IsBelowDeviceApplication", instance.IsBelowDeviceApplication);
                Attribute("LatencyOptimizationEnabled", instance.LatencyOptimizationEnabled);
                Attribute("TargetSupportsBootApplicationOnDownload", instance.TargetSupportsBootApplicationOnDownload);
                Attribute("DebugActive", Common.DebugActive);
            }
        }

        /// <summary>
        /// The caller's predicate wins first; then the type and each base type are checked. An
        /// entry on a base class therefore hides the member in all subclasses, e.g. "Model" listed
        /// for ExportElement is hidden on every ExportElement subclass.
        /// </summary>
        private bool IsBlacklisted(Type type, string member) {
            if (_additionalBlackList != null && _additionalBlackList(type, member))
                return true;
            for (var t = type; t != null; t = t.BaseType) {
                HashSet<string> black;
                if (_blackList.TryGetValue(t, out black) && black.Contains(member))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The first rule applies before the tables: an ExportElement reached from a node or from
        /// another element is never expanded. Otherwise the parent's type chain is searched, e.g.
        /// an AbstractExportedVariable's NameSpaceNode prints short.
        /// </summary>
        private bool UsePrintShortFor(object parent, string member, object value) {
            if ((parent is NameSpaceTreeNode || parent is ExportElement) && value is ExportElement) // referenced NameSpaceTreeNode can contain duplicate ExportElements
                return true;
            for (var t = parent.GetType(); t != null; t = t.BaseType) {
                HashSet<string> black;
                if (_printShort.TryGetValue(t, out black) && black.Contains(member))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Result per type: visible fields, then readable visible properties, then synthetic
        /// members from _additionalMembers, all sorted together by ordinal name and cached.
        /// Blacklist checks use the concrete type, so base-class entries apply through
        /// IsBlacklisted's own walk.
        /// </summary>
        private KeyValuePair<string, Func<object, object>>[] GetMembers(Type type) {
            KeyValuePair<string, Func<object, object>>[] val;
            if (_memberCache.TryGetValue(type, out val))
                return val;

            var temp = new List<KeyValuePair<string, Func<object, object>>>();
            temp.AddRange(from m in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                          where IsVisible(m)
                          where !IsBlacklisted(type, m.Name)
                          select new KeyValuePair<string, Func<object, object>>(m.Name, m.GetValue));
            temp.AddRange(from m in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                          where IsReadableAndVisible(m) // skip indexers etc.
                          where !IsBlacklisted(type, m.Name)
                          select new KeyValuePair<string, Func<object, object>>(m.Name, o => m.GetValue(o, null)));
            // Walks the whole base chain, so a subclass inherits synthetic members registered for
            // any ancestor.
            for (var t = type; t != null; t = t.BaseType) {
                Dictionary<string, Func<object, object>> add;
                if (_additionalMembers.TryGetValue(t, out add))
                    temp.AddRange(add);
            }
            // Ordinal comparison keeps attribute order independent of reflection's return order
            // and culture; uppercase sorts before lowercase, so "Zeta" precedes "alpha".
            temp.Sort((a, b) => StringComparer.Ordinal.Compare(a.Key, b.Key));
            val = temp.ToArray();
            _memberCache[type] = val;
            return val;
        }

        /// <summary>
        /// Accepts public, internal and protected internal fields; private and plain protected
        /// fields are left out.
        /// </summary>
        private static bool IsVisible(FieldInfo m) {
            return m.IsPublic || m.IsAssembly || m.IsFamilyOrAssembly;
        }

        /// <summary>
        /// Indexers and properties without a getter are skipped. Otherwise a property counts when
        /// any of its accessors, getter or setter, is public or internal, so a property with only
        /// a visible setter is still read.
        /// </summary>
        private static bool IsReadableAndVisible(PropertyInfo p) {
            if (p.GetGetMethod(true) == null || p.GetIndexParameters().Length > 0)
                return false;
            foreach (var m in p.GetAccessors(true)) {
                if (m.IsPublic || m.IsAssembly || m.IsFamilyOrAssembly)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// obj must not be null, because GetType is called on it. Attributes have to be written
        /// before any child content, since XmlWriter cannot add attributes to an element once it
        /// has children. Tag-worthy values are therefore collected in the first pass and written as
        /// children afterwards.
        /// </summary>
        private void DumpViaReflection(string tagName, object obj) {
            var type = obj.GetType();
            var members = GetMembers(type);
            using (Tag(tagName)) {
                if (!IsBlacklisted(type, "Type"))
                    Attribute("Type", type.Name);
                var deferred = new List<KeyValuePair<string, object>>();
                foreach (var member_kv in members) {
                    string member = member_kv.Key;
                    object v = member_kv.Value(obj);
                    // Null values and empty strings produce no output at all, so an absent
                    // attribute can mean either.
                    if (v != null && !"".Equals(v)) { // for some reason Enum.TryParse returns true for ""
                        // Strings and string collections become attributes; a string collection
                        // such as {"a","b"} is joined to "a|b" by the IEnumerable<string>
                        // overload.
                        if (UseTag(v))
                            deferred.Add(new KeyValuePair<string, object>(member, v));
                        else
                            Attribute(member, (dynamic)v);
                    }
                }
                foreach (var member_kv in deferred) {
                    string member = member_kv.Key;
                    var v = member_kv.Value;
                    // The dynamic argument lets the runtime type pick the most specific overload.
                    // For example, a List<T> value goes to DumpLong's ICollection<T> version,
                    // while an IType goes to the short form even on the long path.
                    if (UsePrintShortFor(obj, member, v))
                        DumpShort(member, (dynamic)v);
                    else
                        DumpLong(member, (dynamic)v);
                }
                // Runs after the deferred children, so enum members appear last inside the
                // signature's element.
                Action<DebugDataTreeDumper, object> add;
                if (_additionalSubTags.TryGetValue(type, out add))
                    add(this, obj);
            }
        }

        /// <summary>
        /// Any other enumerable, export element, namespace node, comment info or Attribute value is
        /// written as a child element. Everything else, such as numbers, enums or types, becomes an
        /// attribute.
        /// </summary>
        private static bool UseTag(object value) {
            if (value is string || value is ICollection<string>)
                return false;
            if (value is IEnumerable || value is ExportElement || value is NameSpaceTreeNode || value is CommentAndAttributeInfo || value is Attribute)
                return true;
            return false;
        }

        /// <summary>
        /// Collects every reported message into one text block, one "Severity: Category: Text" line
        /// each ending in CRLF. The element is written only when at least one message arrived; the
        /// callback's third argument is not used.
        /// </summary>
        private void DumpCompilerMessages() {
            var sb = new StringBuilder();
            Common.CheckCompilerMessages((message, category, first) => {
                sb.AppendFormat("{0}: {1}: {2}\r\n", message.Severity, category.Text, message.Text); // Text always ends with ".", \r\n are nec. for CDATA section
            });
            if (sb.Length > 0) {
                using (Tag("CompilerMessages")) {
                    _writer.WriteString(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Returned boxed as IDisposable from Tag. Dispose ends whatever element is innermost, so
        /// correctness depends on using blocks nesting strictly in the order the tags were opened.
        /// </summary>
        struct TagCloser : IDisposable {
            private readonly XmlWriter _writer;

            public TagCloser(XmlWriter writer) {
                _writer = writer;
            }

            public void Dispose() {
                if (_writer.WriteState != WriteState.Error) // otherwise WriteEndElement fails
                    _writer.WriteEndElement();
            }
        }

        //-------------------------------------------------------------------------------------------- sugar/helper methods -

        private IDisposable Tag(string name) {
            // Runtime type names used as tag names carry a backtick for generics, e.g. "List`1"
            // becomes "List_1".
            name = name.Replace("`", "_"); // fit to XML naming
            _writer.WriteStartElement(name);
            return new TagCloser(_writer);
        }

        private void Attribute(string name, string value) {
            _writer.WriteAttributeString(name, value);
        }

        /// <summary>
        /// An empty sequence yields an empty attribute value, and null entries are joined as empty
        /// strings.
        /// </summary>
        private void Attribute(string name, IEnumerable<string> values) {
            var value = string.Join("|", values);
            Attribute(name, value);
        }

        private void Attribute(string name, ILiteralValue value) {
            Attribute(name, Common.StringForLiteralValue(value));
        }

        /// <summary>
        /// Fallback for all other values, formatted with the invariant culture so that 1.5 is
        /// written as "1.5" on every machine; a null value yields an empty attribute.
        /// </summary>
        private void Attribute(string name, object value) {
            Attribute(name, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", value));
        }

        /// <summary>
        /// Only the calculator's runtime class name is recorded, not its state.
        /// </summary>
        private void Attribute(string name, AbstractClientSideLayoutCalculator calculator) {
            Attribute(name, calculator.GetType().Name);
        }

        /// <summary>
        /// Produces "Name: Type" or "Name: Type := Initial". A literal initial without '#' gets a
        /// type prefix taken from variable.Type, while the middle part uses OriginalType. For
        /// example, x of type INT with initial 5 becomes "x: INT := INT#5".
        /// </summary>
        private void Attribute(string name, IVariable variable) {
            var type = variable.OriginalType;
            if (variable.Initial != null) {
                var initial = variable.Initial.ToString();
                if (variable.Initial.IsLiteral && !initial.Contains("#"))
                    initial = variable.Type + "#" + initial;
                Attribute(name, variable.OrgName + ": " + type + " := " + initial);
            } else
                Attribute(name, variable.OrgName + ": " + type);
        }

        /// <summary>
        /// Library-provided signatures get their library path in parentheses after the name; local
        /// ones show just the name.
        /// </summary>
        private void Attribute(string name, ISignature signature) {
            if (string.IsNullOrEmpty(signature.LibraryPath))
                Attribute(name, signature.OrgName);
            else
                Attribute(name, signature.OrgName + " (" + signature.LibraryPath + ")");
        }

        /// <summary>
        /// Appends the type class in parentheses unless the type's text already equals the class
        /// name, ignoring case. For example, "INT" with class Int stays "INT", while "MyStruct"
        /// becomes "MyStruct (" plus its class name ")".
        /// </summary>
        private void Attribute(string name, IType type) {
            string str = type.ToString();
            var @class = type.Class;
            if (@class == TypeClass.Interface) {
                // "Interface" doesn't describe the situation well; full info is important to debug
                if (_model is SymbolConfigPrecompileDataModel && _model.GetSignature((IUserdefType)type).GetFlag(SignatureFlag.InterfaceIsProperty))
                    @class = TypeClass.Property;
            }
            // In a precompile model, an interface whose signature carries the InterfaceIsProperty
            // flag is labelled Property. This relies on such interface types being IUserdefType
            // and having a signature in the model.
            string classString = @class.ToString();
            if (!StringComparer.OrdinalIgnoreCase.Equals(str, classString))
                str = str + " (" + classString + ")";
            Attribute(name, str);
        }

        //-------------------------------------------------------------------------------------------------------- DumpShort -

        private void DumpShort(string name, object instance) {
            // The element always gets the full type name as an attribute. The ToString text is
            // added only when it differs from that name, so types without their own ToString leave
            // the element empty.
            string type = instance.GetType().FullName;
            using (Tag(name)) {
                Attribute("Type", type);
                string toString = instance.ToString();
                if (toString != type) // avoid "System.Collections.Generic.List`1[PELTELOR.ElreVia.SymbolConfigObject.ExportedByteAddressedIOArea]"
                    _writer.WriteString(toString);
            }
        }

        /// <summary>
        /// Only strings longer than 100 characters that contain a line break go into CDATA. A
        /// 50-character two-line string still becomes a Value attribute.
        /// </summary>
        private void DumpShort(string name, string value) {
            using (Tag(name)) {
                if (value.Length > 100 && (value.Contains('\r') || value.Contains('\n'))) // multi-line string
                    _writer.WriteCData(value);
                else
                    Attribute("Value", value);
            }
        }

        private void DumpShort(string name, IType type) {
            using (Tag(name)) {
                Attribute("IType", type);
            }
        }

        private void DumpShort(string name, ISignature signature) {
            using (Tag(name)) {
                Attribute("ISignature", signature);
            }
        }

        private void DumpShort(string name, IVariable variable) {
            using (Tag(name)) {
                Attribute("IVariable", variable);
            }
        }

        /// <summary>
        /// The key's runtime type picks its Attribute overload. The value is summarised by type,
        /// name and instance base name, like DumpShort for a plain ExportElement.
        /// </summary>
        private void DumpShort<TKey, TValue>(string name, KeyValuePair<TKey, TValue> value) where TValue : ExportElement {
            var key = value.Key;
            var val = value.Value;
            using (Tag(name)) {
                Attribute("Key", (dynamic)key);
                Attribute("Type", val.GetType().Name);
                Attribute("Name", val.Name);
                Attribute("InstanceBaseName", val.InstanceBaseName);
            }
        }

        // this is a bit ugly but the best we can do, reflection-wise
        private void DumpShort(string name, ICollection collection) {
            // An empty collection writes no element at all. Otherwise each entry becomes a child
            // named after its runtime type, or an empty null element, and is itself printed short.
            // Only nested collections recurse here.
            if (collection.Count == 0)
                return;
            using (Tag(name)) {
                Attribute("Count", collection.Count);
                foreach (var e in collection) {
                    if (e == null) {
                        using (Tag("null")) ;
                    } else
                        DumpShort(e.GetType().Name, (dynamic)e);
                };
            }
        }

        private void DumpShort(string name, IEnumerable collection) {
            // Materialising into a List<object> lets the call below use the ICollection overload
            // and its Count; the sequence is enumerated once.
            List<object> temp = collection.Cast<object>().ToList();
            DumpShort(name, temp);
        }

        /// <summary>
        /// Enough to identify the element without following its references.
        /// </summary>
        private void DumpShort(string name, ExportElement element) {
            using (Tag(name)) {
                Attribute("Type", element.GetType().Name);
                Attribute("Name", element.Name);
                Attribute("InstanceBaseName", element.InstanceBaseName);
            }
        }

        /// <summary>
        /// Shows the node's path instead of walking its children or parents.
        /// </summary>
        private void DumpShort(string name, NameSpaceTreeNode node) {
            using (Tag(name)) {
                Attribute("Type", node.GetType().Name);
                Attribute("Name", node.Name);
                Attribute("FullPath", node.GetFullPath());
            }
        }

        //--------------------------------------------------------------------------------------------------------- DumpLong -

        private void DumpLong(string name, object instance) {
            // Full recursion with no cycle detection of its own. Back references must be cut by
            // _blackList, _printShort or UsePrintShortFor, or the walk does not end.
            DumpViaReflection(name, instance);
        }

        /// <summary>
        /// String, IType, ISignature and IVariable have no long form, so each of these DumpLong
        /// overloads simply delegates to DumpShort.
        /// </summary>
        private void DumpLong(string name, string value) {
            // always use short version for strings (i.e. do not dump host object)
            DumpShort(name, value);
        }

        private void DumpLong(string name, IType type) {
            DumpShort(name, type);
        }

        private void DumpLong(string name, ISignature signature) {
            DumpShort(name, signature);
        }

        private void DumpLong(string name, IVariable variable) {
            DumpShort(name, variable);
        }

        // this is a bit ugly but the best we can do, reflection-wise
        private void DumpLong<T>(string name, ICollection<T> collection) {
            // Like the ICollection version of DumpShort, but each non-null entry is dumped in full
            // under a tag named by its runtime type.
            if (collection.Count == 0)
                return;
            using (Tag(name)) {
                Attribute("Count", collection.Count);
                foreach (var e in collection) {
                    if (e == null) {
                        using (Tag("null")) ;
                    } else
                        DumpLong(e.GetType().Name, (dynamic)e);
                };
            }
        }

        private void DumpLong(string name, IEnumerable collection) {
            // A List<object> resolves to the ICollection<T> overload with T as object, so
            // arbitrary enumerables also get the Count attribute and full per-item dumps.
            List<object> temp = collection.Cast<object>().ToList();
            DumpLong(name, temp);
        }

        private void DumpLong(string name, Attribute? attr) {
            // A boxed Attribute arriving through dynamic binds to this nullable parameter; a
            // missing value writes nothing.
            if (!attr.HasValue)
                return;
            var val = attr.Value;
            using (Tag(name)) {
                Attribute("Name", val.Name);
                // Id is written only when non-empty and Value only when non-null. Encoded is
                // always written as a child element.
                if (!string.IsNullOrEmpty(val.Id))
                    Attribute("Id", val.Id);
                if (val.Value != null)
                    _writer.WriteElementString("Value", val.Value);
                _writer.WriteElementString("Encoded", val.Encoded);
            }
        }

        private void DumpLong(string name, CommentAndAttributeInfo info) {
            // A null info writes nothing, which DumpEnumMembers relies on when a member has no
            // comments or attributes.
            if (info == null)
                return;
            using (Tag(name)) {
                DumpLong("NormalComment", info.NormalComment);
                DumpLong("DocuComment", info.DocuComment);
                // Each entry becomes its own "Attribute" element through the nullable overload
                // above.
                foreach (Attribute attr in info.AttributeList) {
                    DumpLong("Attribute", attr);
                }
            }
        }

        /// <summary>
        /// Reached only through _additionalSubTags. The three arrays are blacklisted for
        /// ExportedEnumSignature, so they appear only here, combined by index into one Member
        /// element per entry. InitialValues and MemberCommentsAndAttributes may be null as a whole.
        /// Then the Value comes from StringForLiteralValue(null) and no Attributes element is
        /// written.
        /// </summary>
        private void DumpEnumMembers(ExportedEnumSignature signature) {
            if (signature.EnumMembers.Length > 0) {
                using (Tag("Members")) {
                    Attribute("Count", signature.EnumMembers.Length);
                    for (int i = 0; i < signature.EnumMembers.Length; i++) {
                        var member = signature.EnumMembers[i];
                        var value = Common.StringForLiteralValue(signature.InitialValues?[i]);
                        var ca = signature.MemberCommentsAndAttributes?[i];
                        using (Tag("Member")) {
                            Attribute("Name", member.OrgName);
                            Attribute("Value", value);
                            DumpLong("Attributes", ca);
                        }
                    }
                }
            }
        }
    }
}

/*
 * Turns one application's symbol configuration into an XML language model for the host's compiler,
 * with GetTextualLanguageModel driving every step. CollectToplevelEntries first walks the programs
 * and GVLs, keeps each variable whose effective access is not NoAccess, registers its type in the
 * type tables and hangs a leaf entry under a branch entry for its signature. Bit-field sizes are
 * then settled on the type nodes, and GetInitCode and GetDeclarations read the filled tables to
 * write Structured Text; GetDeclarations also fills GvlEntries as it goes. The constructor sets a
 * static library version on SymbolTypeNode that the nodes share.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject.Legacy
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// The language model of the symbol configuration for compilers (or IecVarAccess libraries)
    /// before 3.5.6.0: a GVL "__Symbols" with one type description per exported type (built by
    /// <see cref="SymbolTypeNode"/>), the namespace tree of the exported variables (application,
    /// signatures, variables) as sorted branch and leaf nodes, and the program
    /// "__Symbols_InitCode" that fills both and hands the root node to the IecVarAccess instance.
    /// The XML file is written separately by <see cref="XmlExportWriter"/>.
    /// </summary>
    internal sealed class LegacyLanguageModelGenerator : SymbolConfigMessageHandler
    {
        /// <summary>
        /// Both names also serve as prefixes in the generated code: the init program reaches every
        /// tree variable as __Symbols.&lt;name&gt;.
        /// </summary>
        internal const string GVL_NAME = "__Symbols";
        internal const string INIT_POU_NAME = "__Symbols_InitCode";

        /// <summary>
        /// The root branch in the GVL; the names __RootItf, __Root_Children and __Root_Branches are
        /// all built from it.
        /// </summary>
        private const string ROOT_NAME = "__Root";
        /// <summary>
        /// The IecVarAccess instance in the GVL; the init code always ends with a call to its
        /// Initialize, with the root interface or with 0,0 when nothing is exported.
        /// </summary>
        private const string VAR_ACCESS_NAME = "__varAccess";
        private const string NODE_TYPE_INTERFACE = "IecVarAccessLibrary.SymbolicVarsBase.IBaseTreeNode";
        private const string BRANCH_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedBranchTreeNode";
        /// <summary>
        /// Three leaf node types; LeafNodeType picks one from the library version and the OPC UA
        /// switch.
        /// </summary>
        private const string LEAF_NODE_TYPE_OLD = "IecVarAccessLibrary.IecVarAccessLeafTreeNode";
        private const string LEAF_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNode";
        private const string LEAF_NODE_TYPE_OPCUA = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNode2";
        private const string VAR_ACCESS_TYPE = "IecVarAccessLibrary.IecVarAccess";
        private const string PROPERTY_INFO_TYPE = "IecVarAccessLibrary.SymbolicVarsBase.PropertyInfo";

        /// <summary>The signatures (programs, GVLs) configured in the editor.</summary>
        internal readonly SymbolConfigSignatureTable toplevelSignsTable;

        /// <summary>The data types (structures, function blocks) configured in the editor.</summary>
        internal readonly SymbolConfigSignatureTable datatypesSignsTable;

        /// <summary>The variables of the __Symbols GVL, as an online change compares them.</summary>
        internal readonly SymbolConfigGvlEntryDict GvlEntries = new SymbolConfigGvlEntryDict();

        /// <summary>
        /// The compile context this generator was built for; _scope is its global scope, and
        /// IsDataTypeVariableWithSymbolicAccess reuses _scope only when it is handed this same
        /// context.
        /// </summary>
        private readonly ICompileContext18 _comcon;
        private readonly IScope _scope;
        private readonly Version _libVersion;
        private readonly bool _bSupportOPCUA;
        private readonly bool _bLatencyOptimization;
        private readonly bool _bSimulationModeInputsAreWriteable;

        /// <summary>
        /// Type nodes keyed by variable name, compared without case. _types holds the nodes that
        /// GetDeclarations and GetInitCode walk, so its order is the output order.
        /// </summary>
        private readonly LDictionary<string, SymbolTypeNode> _dictTypes = new LDictionary<string, SymbolTypeNode>(StringComparer.OrdinalIgnoreCase);
        private readonly LList<SymbolTypeNode> _types = new LList<SymbolTypeNode>();
        /// <summary>
        /// Extra nodes for call properties whose type key was already known; they are declared, but
        /// GetInitCode writes no type initialization for them.
        /// </summary>
        private readonly LList<SymbolTypeNode> _typesGlobalProperties = new LList<SymbolTypeNode>();
        /// <summary>
        /// Branch entries keyed by signature name, without case. AddTypeNodes gets this dictionary
        /// too, so an entry under a signature name may be of another kind, which
        /// GetOrAddSignatureEntry then replaces.
        /// </summary>
        private readonly LDictionary<string, SymbolPathEntry> _toplevelVars2Entry = new LDictionary<string, SymbolPathEntry>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The names of the PropertyInfo variables of the exported call properties.</summary>
        private readonly Dictionary<VariablePathEntry, string> _propertyInfoNames = new Dictionary<VariablePathEntry, string>();

        internal LegacyLanguageModelGenerator(SymbolConfigObject instance, ICompileContext18 context)
            : base(instance)
        {
            // Checked before any use because the global scope is created from the context on the
            // next line.
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            _comcon = context;
            _scope = context.CreateGlobalIScope();
            _libVersion = instance.LibVersion ?? new Version("3.2.2.0");
            _bSupportOPCUA = instance.SupportOPCUA;
            _bSimulationModeInputsAreWriteable = instance.SimulationModeInputsAreWriteable;
            _bLatencyOptimization = _libVersion >= Constants.s_version3550 && CompilerVersions.GE_V35_5_0;

            // The tables wrap the editor's selections; collection records in them whether compiled
            // types still match the stored ones.
            toplevelSignsTable = new SymbolConfigSignatureTable(instance.SelectedSignatures);
            datatypesSignsTable = new SymbolConfigSignatureTable(instance.SelectedTypes);

            // The nodes share one library version (a static of SymbolTypeNode).
            SymbolTypeNode.SetLibVersion(_libVersion);
        }

        /// <summary>True when the compiled types of configured variables differ from the stored
        /// ones (the configuration then stores the new types).</summary>
        internal bool TypesWereModified
        {
            // The top-level table is only updated while GetTextualLanguageModel collects, so a
            // read before that reflects no check of the programs and GVLs.
            get { return toplevelSignsTable.TypesWereModified || datatypesSignsTable.TypesWereModified; }
        }

        protected override IList<ISignature> GetAllSignatures()
        {
            // The full signature list of the compile context; CollectToplevelEntries walks all of
            // it.
            return _comcon.AllSignatures;
        }

        /// <summary>
        /// Collects the exported variables and their types and writes the language model. With
        /// errors, only an init program that fails to compile is written, so the build reports
        /// the symbol configuration.
        /// </summary>
        internal string GetTextualLanguageModel()
        {
            // Must come first: the bit-field pass, the declarations and the init code all read the
            // tables this fills.
            CollectToplevelEntries();

            // A snapshot of _types is walked, so nodes added to the list during the pass are not
            // visited by this loop.
            foreach (SymbolTypeNode node in _types.ToArray())
            {
                node.CalculateBitFieldNodeSize(this, _comcon, datatypesSignsTable, _dictTypes);
            }

            var buffer = new StringWriter(CultureInfo.InvariantCulture);
            // Indented only while the debug path variable is set; without the XML declaration the
            // result is just the language-model element.
            using (XmlWriter writer = XmlWriter.Create(buffer, new XmlWriterSettings { Indent = Common.DebugActive, OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("language-model");
                // The object id and application id tie the model to the configuration object and
                // its parent; the PLC logic id is written only when that object exists.
                writer.WriteAttributeString("object-id", XmlConvert.ToString(MetaObject.ObjectGuid));
                WritePlcLogicId(writer);
                writer.WriteAttributeString("application-id", XmlConvert.ToString(MetaObject.ParentObjectGuid));

                // Messages from collection or the bit-field pass already decide here; then no GVL
                // is written, only the failing init program.
                if (AnyErrors)
                {
                    WriteErrorPou(writer);
                }
                else
                {
                    // The init code is made first: it settles the sizes the declarations do not need,
                    // but it may add messages that turn the model into the error form.
                    string stInitCode = GetInitCode();
                    // Writing the declarations also records every GVL variable in GvlEntries.
                    string stDeclarations = GetDeclarations();
                    // Checked again because generating the init code and the declarations can add
                    // messages.
                    if (AnyErrors)
                    {
                        WriteErrorPou(writer);
                    }
                    else
                    {
                        // The GVL goes out with the same name in every build; the program body
                        // refers to its variables through the __Symbols prefix.
                        writer.WriteStartElement("global-interface");
                        writer.WriteAttributeString("id", XmlConvert.ToString(Instance.GvlGuid));
                        writer.WriteAttributeString("name", GVL_NAME);
                        writer.WriteElementString("interface", stDeclarations);
                        writer.WriteEndElement();

                        writer.WriteStartElement("pou");
                        writer.WriteAttributeString("id", XmlConvert.ToString(Instance.PouGuid));
                        writer.WriteAttributeString("name", INIT_POU_NAME);
                        writer.WriteElementString("interface", GetInitPouInterface());
                        writer.WriteElementString("body", stInitCode);
                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndElement();
            }
            return buffer.ToString();
        }

        private void WritePlcLogicId(XmlWriter writer)
        {
            var plcLogic = Instance.GetPlcLogicObject();
            if (plcLogic != null)
            {
                writer.WriteAttributeString("plclogic-id", XmlConvert.ToString(plcLogic.MetaObject.ObjectGuid));
            }
        }

        /// <summary>
        /// The access of a member of a configured data type: what its attributes allow, narrowed
        /// by what the data type's configuration gives the member.
        /// </summary>
        internal bool IsDataTypeVariableWithSymbolicAccess(ICompileContext comcon, ISignature signature, IVariable variable, SymbolConfigSignatureTable signsTable, out SymbolAccess access)
        {
            // The cached scope only fits the generator's own context; any other context gets a
            // fresh global scope.
            IScope scope = comcon == _comcon ? _scope : comcon.CreateGlobalIScope();
            // The two lambdas let the shared check find, in the chosen scope, the signature of a
            // member's user-defined type and the parent of a signature.
            return SymbolConfigObject.IsDataTypeVariableWithSymbolicAccess(
                v => GetSignatureForVariable(comcon, scope, v),
                s => (ISignature6)scope[s.ParentSignatureId],
                signature, variable, signsTable, this, out access,
                _bSimulationModeInputsAreWriteable, false);
        }

        private static ISignature GetSignatureForVariable(ICompileContext comcon, IScope scope, IVariable variable)
        {
            // The cast needs a user-defined compiled type and throws for any other. The scope is
            // asked first and the compile context only when the scope returns null.
            int signatureId = ((IUserdefType2)variable.CompiledType).SignatureId;
            return scope[signatureId] ?? comcon.GetSignatureById(signatureId);
        }

        /// <summary>
        /// The access of a variable of a program or GVL: the rights the editor gives it, limited
        /// by what its attributes and its kind allow. Inputs (%I) stay read-only unless the
        /// simulation mode makes them writeable.
        /// </summary>
        private bool IsTopLevelVariableWithSymbolicAccess(ISignature signature, IVariable variable, out SymbolAccess effectiveSa)
        {
            SymbolAccess saAttribute;
            // The return value is used below only as an upper bound on the rights, while
            // saAttribute takes part in choosing which rights are asked for.
            SymbolAccess all = SymbolConfigObject.CheckVariableWithSymbolicAccessByAttributes(
                _comcon, signature, signature, variable, toplevelSignsTable, out saAttribute, this,
                _bSimulationModeInputsAreWriteable, false);

            // Editor rights count only when both the signature and this variable are in the
            // configured table; the flag tells a configured value apart from none configured.
            SymbolAccess saEditor = SymbolAccess.Unspecified;
            bool saEditorIsSet = false;
            ISymbolConfigSignature configured = toplevelSignsTable.FindSymbolSignature(signature);
            if (configured != null)
            {
                ISymbolConfigVariable configuredVariable = toplevelSignsTable.FindSymbolVariable(configured, variable);
                if (configuredVariable != null)
                {
                    saEditor = configuredVariable.Access;
                    saEditorIsSet = true;
                }
            }

            // Both set: their bitwise intersection, so an attribute can only narrow what the
            // editor gives. Only one set: that one. Neither: NoAccess, so a variable that is
            // neither configured nor given an attribute is not exported.
            if (saEditorIsSet && saAttribute != SymbolAccess.Unspecified)
                effectiveSa = saEditor & saAttribute;
            else if (saEditorIsSet)
                effectiveSa = saEditor;
            else if (saAttribute != SymbolAccess.Unspecified)
                effectiveSa = saAttribute;
            else
                effectiveSa = SymbolAccess.NoAccess;

            // Rights above the maximum are warned about and then cut, not rejected: only the bits
            // also present in all are kept.
            if ((effectiveSa & all) != effectiveSa)
            {
                AddMessage(string.Format(Strings.SymbolConfig_Warning_RightsHigherThanMaximum, variable.OrgName), signature, variable, Severity.Warning);
            }
            effectiveSa &= all;

            // Only a variable mapped to an input address loses its write right; any other
            // location, or no address, keeps it.
            if ((effectiveSa & SymbolAccess.Write) != 0 && !_bSimulationModeInputsAreWriteable)
            {
                IDirectVariable address = variable.Address;
                if (address != null && address.Location == DirectVariableLocation.Input)
                {
                    effectiveSa &= SymbolAccess.ReadOnly;
                }
            }
            // A variable left with NoAccess after all the cuts is skipped by the caller.
            return effectiveSa != SymbolAccess.NoAccess;
        }

        /// <summary>
        /// Walks the programs and GVLs of the application: every variable with access becomes a
        /// leaf below its signature, and its type (with all the types it holds) a type node.
        /// </summary>
        private void CollectToplevelEntries()
        {
            // One list is reused and cleared for each signature, so it only ever holds the current
            // signature's variables.
            var variables = new LList<IVariable3>();
            foreach (ISignature signature in GetAllSignatures())
            {
                // A signature failing the legacy top-level check gives no variables at all.
                if (!SymbolConfigObject.IsValidTopLevelSignatureLegacy(signature))
                    continue;

                variables.Clear();
                SymbolConfigObject.GetAllVariablesLegacy(variables, signature, _scope);
                foreach (IVariable3 variable in variables)
                {
                    SymbolAccess access;
                    if (!IsTopLevelVariableWithSymbolicAccess(signature, variable, out access))
                        continue;
                    // Dropped without a message, after access is decided but before any table is
                    // touched.
                    if (SymbolConfigObject.HasInvalidMonitoringProperty(variable))
                        continue;

                    // Runs only for variables that passed the access checks, so the table notes
                    // type changes of those variables alone.
                    toplevelSignsTable.CheckModifiedSignature(signature, variable);

                    string key;
                    try
                    {
                        // A property without the attributes it needs throws here; it is warned
                        // about as Signature.Variable and skipped.
                        key = SymbolTypeNode.GetVariableName(variable.CompiledType, variable, _scope);
                    }
                    catch (SymbolConfigNoPropertyAttributesException e)
                    {
                        AddMessage(string.Format("{0}.{1}: {2}", signature.OrgName, variable.OrgName, e.Message), signature, e.Variable, Severity.Warning);
                        continue;
                    }

                    bool bCallProperty = _libVersion >= Constants.s_version33010 && SymbolConfigObject.IsValidCallProperty(variable);
                    // A false result drops the variable before its branch is made, so a signature
                    // whose variables all fail here gets no branch.
                    if (!AddTypeNode(signature, variable, key, bCallProperty))
                        continue;

                    // Branches are made on first use, so only signatures that export at least one
                    // variable have one.
                    SignaturePathEntry signatureEntry = GetOrAddSignatureEntry(signature);
                    var variableEntry = new VariablePathEntry(_libVersion, _bSupportOPCUA)
                    {
                        Name = variable.OrgName,
                        Content = variable,
                        ModifiedNamespace = signatureEntry.ModifiedNamespace,
                        Access = access,
                        Father = signatureEntry
                    };
                    signatureEntry.Children[variableEntry.Name] = variableEntry;
                    if (bCallProperty)
                    {
                        // This variable's leaf is later pointed at its PropertyInfo variable
                        // instead of at the variable; see AddLeafInitCode.
                        _propertyInfoNames[variableEntry] = GetPropertyInfoName(key, signature.OrgName, variable.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the type node of a top-level variable. A call property always gets a node of its
        /// own (its PropertyInfo variable is named after the signature and the variable). False
        /// when the type holds a static property that a top-level variable cannot carry.
        /// </summary>
        private bool AddTypeNode(ISignature signature, IVariable3 variable, string key, bool bCallProperty)
        {
            // An empty key adds no node, yet the variable is still accepted.
            if (key == string.Empty)
                return true;
            bool bKnown = _dictTypes.ContainsKey(key);
            if (bKnown && !bCallProperty)
                return true;

            var node = new SymbolTypeNode(_libVersion, _scope, _bSupportOPCUA)
            {
                Type = variable.CompiledType,
                Variable = (IVariable2)variable,
                POUClass = signature.POUType,
                FatherName = signature.OrgName
            };
            try
            {
                // AddTypeNodes receives all the shared tables and may register this node's nested
                // types in them itself.
                node.AddTypeNodes(this, _comcon, _scope, datatypesSignsTable, _dictTypes, _types, _toplevelVars2Entry, _typesGlobalProperties, false);
            }
            catch (SymbolConfigException)
            {
                // Configuration exceptions pass through and leave GetTextualLanguageModel, unlike
                // any other exception, which only drops this variable.
                throw;
            }
            catch (Exception)
            {
                // A data type with a static property is skipped (AddTypeNodes throws for it).
                return false;
            }

            // After AddTypeNodes: a new key stores the node in both tables; a known key stores it
            // only for a call property; for a plain variable whose key AddTypeNodes just
            // registered, this node is not kept.
            if (!_dictTypes.ContainsKey(key))
            {
                _dictTypes.Add(key, node);
                _types.Add(node);
            }
            else if (bCallProperty)
            {
                _typesGlobalProperties.Add(node);
            }
            return true;
        }

        private SignaturePathEntry GetOrAddSignatureEntry(ISignature signature)
        {
            SymbolPathEntry entry;
            // An entry under the signature's name that is not a branch is replaced, not reused.
            if (_toplevelVars2Entry.TryGetValue(signature.OrgName, out entry) && entry is SignaturePathEntry)
                return (SignaturePathEntry)entry;

            var signatureEntry = new SignaturePathEntry(_libVersion, _bSupportOPCUA)
            {
                Name = signature.OrgName,
                Content = new LDictionary<string, SymbolPathEntry>(StringComparer.OrdinalIgnoreCase),
                ModifiedNamespace = GetQualifiedSignatureName(signature),
                Access = SymbolAccess.ReadWrite
            };
            _toplevelVars2Entry[signatureEntry.Name] = signatureEntry;
            return signatureEntry;
        }

        /// <summary>A signature of a library is reached through the library's namespace.</summary>
        private string GetQualifiedSignatureName(ISignature signature)
        {
            if (!string.IsNullOrEmpty(signature.LibraryPath))
            {
                // Needs the context to be an ICompileContext8. With library namespace Lib and
                // program Prg the result is Lib.Prg; an empty namespace keeps just Prg.
                string stNamespace = ((ICompileContext8)_comcon).GetLibraryNamespace(signature.LibraryPath);
                if (!string.IsNullOrEmpty(stNamespace))
                    return stNamespace + "." + signature.OrgName;
            }
            return signature.OrgName;
        }

        private static string GetPropertyInfoName(string stTypeKey, string stFather, string stVariable)
        {
            // The name SymbolTypeNode.AddDeclarations declares for the property node.
            return string.Format("{0}_{1}_{2}_PROPERTYINFO", stTypeKey, stFather, stVariable).ToUpper(CultureInfo.InvariantCulture);
        }

        private string LeafNodeType
        {
            get
            {
                if (_libVersion < Constants.s_version3220)
                    return LEAF_NODE_TYPE_OLD;
                if (_bSupportOPCUA && _libVersion >= Constants.s_version3550)
                    return LEAF_NODE_TYPE_OPCUA;
                return LEAF_NODE_TYPE;
            }
        }

        /// <summary>The signature branches in the order the runtime searches them.</summary>
        private List<SignaturePathEntry> SortedSignatureEntries
        {
            get
            {
                var list = new List<SignaturePathEntry>();
                foreach (SymbolPathEntry entry in _toplevelVars2Entry.Values)
                {
                    var signatureEntry = entry as SignaturePathEntry;
                    // Signatures without children are left out, so the branch indexes count only
                    // branches that export something.
                    if (signatureEntry != null && signatureEntry.Children.Count > 0)
                        list.Add(signatureEntry);
                }
                // GetDeclarations and GetInitCode each call this getter and must get the same
                // order, because index i names __Branchi in both.
                list.Sort(SymbolPathEntryComparer.Instance);
                return list;
            }
        }

        private void AddLatencyOptimizationAttributes(StringBuilder sb)
        {
            if (_bLatencyOptimization)
            {
                // Both attributes go on one tab-indented line ahead of each declaration.
                sb.Append('\t');
                sb.AppendLine("{attribute '" + CompileAttributes.ATTRIBUTE_NO_COPY + "'}{attribute '" + CompileAttributes.ATTRIBUTE_NO_EXIT + "'}");
            }
        }

        private void AddGvlDeclaration(StringBuilder sb, string stName, string stType, int arrayUpperBound = -1)
        {
            AddLatencyOptimizationAttributes(sb);
            // A negative bound gives a scalar and 0 gives ARRAY[0..0], one element; each
            // declaration is recorded in GvlEntries with the same name, type and bound.
            if (arrayUpperBound >= 0)
                sb.AppendFormat(CultureInfo.InvariantCulture, "\t{0} : ARRAY[0..{1}] OF {2};\n", stName, arrayUpperBound, stType);
            else
                sb.AppendFormat(CultureInfo.InvariantCulture, "\t{0} : {1};\n", stName, stType);
            GvlEntries.Add(stName, stType, arrayUpperBound);
        }

        private string GetDeclarations()
        {
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine("{attribute '" + CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG + "' := '1073741824'}");
            sb.AppendLine(Instance.GetMessageGuidPragma());
            // {implicit on} and {implicit off} bracket the generated variables, as they bracket
            // the init program's code.
            sb.AppendLine("{implicit on}");
            sb.AppendLine("VAR_GLOBAL");

            foreach (SymbolTypeNode node in _types)
            {
                // Plain type nodes pass true and global-property nodes false, and each node gets
                // the same flag for AddDeclarations and AddGvlEntries, so the text and the
                // recorded entries match.
                node.AddDeclarations(this, _comcon, sb, _scope, datatypesSignsTable, true, AddLatencyOptimizationAttributes);
                node.AddGvlEntries(this, _comcon, _scope, datatypesSignsTable, true, GvlEntries);
            }
            foreach (SymbolTypeNode node in _typesGlobalProperties)
            {
                node.AddDeclarations(this, _comcon, sb, _scope, datatypesSignsTable, false, AddLatencyOptimizationAttributes);
                node.AddGvlEntries(this, _comcon, _scope, datatypesSignsTable, false, GvlEntries);
            }

            List<SignaturePathEntry> signatures = SortedSignatureEntries;
            // The tree variables exist only when at least one branch has leaves; __varAccess is
            // declared in every case, because the init code always calls Initialize on it.
            if (signatures.Count > 0)
            {
                AddGvlDeclaration(sb, ROOT_NAME, BRANCH_NODE_TYPE);
                AddGvlDeclaration(sb, ROOT_NAME + "Itf", NODE_TYPE_INTERFACE);
                // Upper bounds are the count minus one: with 3 branches, __Root_Children and
                // __Root_Branches are ARRAY[0..2].
                AddGvlDeclaration(sb, ROOT_NAME + "_Children", NODE_TYPE_INTERFACE, signatures.Count - 1);
                AddGvlDeclaration(sb, ROOT_NAME + "_Branches", BRANCH_NODE_TYPE, signatures.Count - 1);
                for (int i = 0; i < signatures.Count; i++)
                {
                    // Each listed branch has at least one child, so this bound is never negative.
                    int cChildren = signatures[i].Children.Count;
                    AddGvlDeclaration(sb, BranchName(i) + "_Children", NODE_TYPE_INTERFACE, cChildren - 1);
                    AddGvlDeclaration(sb, BranchName(i) + "_Leaves", LeafNodeType, cChildren - 1);
                }
            }
            AddGvlDeclaration(sb, VAR_ACCESS_NAME, VAR_ACCESS_TYPE);
            sb.AppendLine("END_VAR");
            sb.AppendLine("{implicit off}");
            return sb.ToString();
        }

        private static string BranchName(int index)
        {
            return string.Format(CultureInfo.InvariantCulture, "__Branch{0}", index);
        }

        private string GetInitPouInterface()
        {
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine("{attribute '" + CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG + "' := '1073741824'}");
            sb.AppendLine(Instance.GetMessageGuidPragma());
            // With latency optimization the program runs in a concurrent slot after an online
            // change, otherwise in slot 1; either way it also runs after global init.
            if (_bLatencyOptimization)
                sb.AppendLine("{attribute 'call_after_online_change_concurrent_slot' := '500'}");
            else
                sb.AppendLine("{attribute 'call_after_online_change_slot' := '1'}");
            sb.AppendLine("{attribute 'call_after_global_init_slot' := '500'}");
            sb.AppendLine("{implicit on}");
            sb.AppendLine("PROGRAM " + INIT_POU_NAME);
            sb.AppendLine("VAR");
            sb.AppendLine("END_VAR");
            sb.AppendLine("{implicit off}");
            return sb.ToString();
        }

        private string GetInitCode()
        {
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine(Instance.GetMessageGuidPragma());
            sb.AppendLine("{implicit on}");

            // The type descriptions first: the tree nodes refer to them.
            foreach (SymbolTypeNode node in _types)
            {
                node.AddInitcode(this, _comcon, sb, _scope, datatypesSignsTable, _dictTypes);
            }

            List<SignaturePathEntry> signatures = SortedSignatureEntries;
            string stRoot = GVL_NAME + "." + ROOT_NAME;
            // With nothing exported, the access object is still initialized, with 0 for both
            // arguments.
            if (signatures.Count == 0)
            {
                sb.AppendFormat("\t{0}.{1}.Initialize(0,0);\n", GVL_NAME, VAR_ACCESS_NAME);
            }
            else
            {
                // Worked names: the root is __Symbols.__Root with interface __Symbols.__RootItf;
                // branch 0 is __Symbols.__Root_Branches[0], and its children array is
                // __Symbols.__Branch0_Children.
                sb.AppendFormat("\t{0}Itf := {0};\n", stRoot);
                sb.AppendFormat("\t{0}._pChildren := ADR({0}_Children);\n", stRoot);
                sb.AppendFormat(CultureInfo.InvariantCulture, "\t{0}._iChildCount := {1};\n", stRoot, signatures.Count);
                // The root has no father and gets 0; each branch's father is the root, and each
                // leaf's father is its branch.
                sb.AppendFormat("\t{0}._Father := 0;\n", stRoot);
                sb.AppendFormat("\t{0}._pstName := ADR('{1}');\n", stRoot, Instance.GetAppName());

                for (int i = 0; i < signatures.Count; i++)
                {
                    SignaturePathEntry signatureEntry = signatures[i];
                    string stBranch = string.Format(CultureInfo.InvariantCulture, "{0}_Branches[{1}]", stRoot, i);
                    string stBranchBase = GVL_NAME + "." + BranchName(i);
                    // Children are sorted here, and the same index j names both a leaf's slot in
                    // _Children and its element in _Leaves.
                    List<SymbolPathEntry> children = signatureEntry.SortedChildren;

                    sb.AppendFormat(CultureInfo.InvariantCulture, "\t{0}_Children[{1}] := {2};\n", stRoot, i, stBranch);
                    sb.AppendFormat("\t{0}._pChildren := ADR({1}_Children);\n", stBranch, stBranchBase);
                    sb.AppendFormat(CultureInfo.InvariantCulture, "\t{0}._iChildCount := {1};\n", stBranch, children.Count);
                    sb.AppendFormat("\t{0}._Father := ADR({1});\n", stBranch, stRoot);
                    sb.AppendFormat("\t{0}._pstName := ADR('{1}');\n", stBranch, signatureEntry.Name);

                    for (int j = 0; j < children.Count; j++)
                    {
                        // Only variable entries get init code; a child of any other kind leaves
                        // its slot unassigned.
                        var variableEntry = children[j] as VariablePathEntry;
                        if (variableEntry != null)
                            AddLeafInitCode(sb, variableEntry, stBranch, stBranchBase, j);
                    }
                }
                // Initialize gets the address of the root interface variable, not of the branch
                // object.
                sb.AppendFormat("\t{0}.{1}.Initialize(ADR({2}Itf),1);\n", GVL_NAME, VAR_ACCESS_NAME, stRoot);
            }
            sb.AppendLine("{implicit off}");
            return sb.ToString();
        }

        private void AddLeafInitCode(StringBuilder sb, VariablePathEntry entry, string stFather, string stBranchBase, int index)
        {
            IVariable variable = entry.Variable;
            // Leaf j sits in its branch's _Leaves array and is also stored at index j of that
            // branch's _Children array.
            string stLeaf = string.Format(CultureInfo.InvariantCulture, "{0}_Leaves[{1}]", stBranchBase, index);
            string stTypeDesc;
            try
            {
                // A property without the needed attributes is only warned about here, and its leaf
                // gets no init code.
                stTypeDesc = GVL_NAME + "." + SymbolTypeNode.GetVariableName(variable.CompiledType, variable, _scope);
            }
            catch (SymbolConfigNoPropertyAttributesException e)
            {
                AddMessage(e.Message, variable, Severity.Warning);
                return;
            }

            sb.AppendFormat(CultureInfo.InvariantCulture, "\t{0}_Children[{1}] := {2};\n", stBranchBase, index, stLeaf);
            sb.AppendFormat("\t{0}._Father := ADR({1});\n", stLeaf, stFather);
            sb.AppendFormat("\t{0}._pstName := ADR('{1}');\n", stLeaf, entry.Name);
            sb.AppendFormat("\t{0}._ITypeDesc := {1};\n", stLeaf, stTypeDesc);

            string stPropertyInfo;
            // For a call property the leaf points at the PropertyInfo variable, whose getter and
            // setter are set only for the rights the leaf holds: a read-only property gets ppfGet
            // only.
            if (_propertyInfoNames.TryGetValue(entry, out stPropertyInfo))
            {
                string stPropertyInfoVariable = GVL_NAME + "." + stPropertyInfo;
                sb.AppendFormat("\t{0}._pAddress := ADR({1});\n", stLeaf, stPropertyInfoVariable);
                if ((entry.Access & SymbolAccess.Read) != 0)
                    sb.AppendFormat("\t{0}.ppfGet := ADR({1}.__get{2});\n", stPropertyInfoVariable, entry.ModifiedNamespace, variable.OrgName);
                if ((entry.Access & SymbolAccess.Write) != 0)
                    sb.AppendFormat("\t{0}.ppfSet := ADR({1}.__set{2});\n", stPropertyInfoVariable, entry.ModifiedNamespace, variable.OrgName);
            }
            else
            {
                // A plain variable's leaf points straight at the variable, through its qualified
                // name.
                sb.AppendFormat("\t{0}._pAddress := ADR({1});\n", stLeaf, entry.QualifiedName);
            }
            // The rights are written as their integer value.
            sb.AppendFormat(CultureInfo.InvariantCulture, "\t{0}._accessRights := {1:d};\n", stLeaf, (int)entry.Access);
        }

        private void WriteErrorPou(XmlWriter writer)
        {
            writer.WriteStartElement("pou");
            writer.WriteAttributeString("id", XmlConvert.ToString(Instance.PouGuid));
            writer.WriteAttributeString("name", INIT_POU_NAME);
            writer.WriteElementString("interface", GetInitPouInterface());
            writer.WriteElementString("body", Instance.GetMessageGuidPragma() + Common.Generic_Compile_Error_Pragma);
            writer.WriteEndElement();
        }
    }
}

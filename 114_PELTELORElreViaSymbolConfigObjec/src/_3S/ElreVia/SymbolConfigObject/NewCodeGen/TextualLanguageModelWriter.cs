/*
 * Builds an XML language-model document in one string buffer. Its elements carry IEC structured
 * text for symbol access: call-parameter types and a dispatching call-glue function for exported
 * executables, a global variable list of type descriptors and namespace-tree nodes, an init
 * program that wires them together and, under latency optimization, a prepare-online-change
 * program. GetLanguageModel runs GenerateLanguageModel once on a fresh writer. Every line goes
 * through WriteCodeLine into the shared XmlWriter, so element starts and ends must balance in call
 * order. The declaring code and the init visitors rebuild the same variable names from
 * InstanceBaseName plus a SuffixType, so both must change together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Each instance writes one document: the constructor opens _xmlwriter over a private buffer
    /// and GenerateLanguageModel closes it, so an instance cannot produce a second model. The
    /// nested visitors hold a reference back to the writer and call its internal Write* helpers.
    /// </summary>
    internal sealed class TextualLanguageModelWriter
    {
        /// <summary>
        /// Prefix of every generated assignment target, for example "__Symbols.T_Components[0]".
        /// WriteExitCode looks the compiled list up by the literal "__Symbols", so this value and
        /// that literal have to stay equal.
        /// </summary>
        internal static string GVL_NAME = "__Symbols";

        #region NodeTypes
        /// <summary>
        /// The constructor assigns these from one of two fixed name sets, chosen by
        /// _useSP15IecVarLib. Declarations use them as element types of the namespace-tree arrays
        /// and root variables.
        /// </summary>
        internal readonly string NODE_TYPE_INTERFACE;

        internal readonly string NODE_TYPE_ROOT;
        internal readonly string BRANCH_NODE_TYPE;
        internal readonly string BRANCH_NODE_TYPE_OPC_UA;
        internal readonly string BASIC_LEAF_NODE_TYPE;
        internal readonly string BASIC_LEAF_NODE_TYPE2;
        internal readonly string OPCUA_LEAF_NODE_TYPE;
        internal readonly string TYPEMEMBER_LEAF_NODE_TYPE;
        internal readonly string TYPEMEMBER_OPCUA_LEAF_NODE_TYPE;
        #endregion

        /// <summary>
        /// Element type of every generated PropertyInfo array, for namespace containers as well as
        /// for user-defined and executable type descriptors.
        /// </summary>
        internal const string PROPERTY_INFO_TYPE = "IecVarAccessLibrary.SymbolicVarsBase.PropertyInfo";

        /// <summary>
        /// Shortcuts into Model; GenerateLanguageModel reads the application name and guids through
        /// them when it writes the root element.
        /// </summary>
        internal SymbolConfigObject _instance { get { return Model.Instance; } }
        internal IMetaObject _metaObject { get { return Model.MetaObject; } }

        /// <summary>
        /// Receives the XML text. In debug mode it is the same object as _debugLineCounter, so the
        /// counter sees every character the XmlWriter flushes.
        /// </summary>
        private readonly StringWriter _buffer;
        private readonly LineCountingStringWriter _debugLineCounter;
        private readonly XmlWriter _xmlwriter;

        /// <summary>
        /// Base names handed to Model.GetUniqueVariableName in the constructor. WriteExitCode also
        /// compares VAR_ACCESS_BASE_NAME case-insensitively to skip the access variable when it
        /// scans the compiled list.
        /// </summary>
        private const string VAR_ACCESS_BASE_NAME = "__varAccess";
        private const string SYMBOL_SET_BASE_NAME = "__symbolSets";
        /// <summary>
        /// Unique GVL variable names reserved in the constructor. They are used both to declare and
        /// to initialize the type list, the access object and the symbol-set array.
        /// </summary>
        internal readonly string TypeListMember;
        internal readonly string VarAccessMember;
        internal readonly string SymbolSetMember;

        private string _messageGuidPragma = null;

        /// <summary>
        /// Set when the model supports OPC UA and GE_V35_8_0 holds. It makes root and branch
        /// declarations use the OPC UA branch node type and turns on the writing of
        /// _eNamespaceNodeFlags.
        /// </summary>
        internal readonly bool ExportNamespaceNodeFlags;
        internal readonly bool WriteAttributesForBranchNodes;
        /// <summary>
        /// Latency optimization does several things: it adds no-copy and no-exit attributes to
        /// declarations, records them in GVLEntries, moves the init program to a concurrent
        /// online-change slot and enables WriteExitCode.
        /// </summary>
        private readonly bool _latencyOptimizationEnabled;
        /// <summary>
        /// No-copy alone applies when latency optimization is off and GE_V35_8_0 holds.
        /// WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled checks latency first, so
        /// a declaration never gets both.
        /// </summary>
        private readonly bool _noCopyAttributeEnabled;
        /// <summary>
        /// Copy of Model.IncludeExecutables. The call glue, the call-typedesc array and the access
        /// object's call fields are written only when this is set and the model exports
        /// executables.
        /// </summary>
        private readonly bool _writeExecutables;
        /// <summary>
        /// Picks between the two library type-name sets. It also picks REF= or := for descriptor
        /// links, ADR or __QUERYINTERFACE for type-list entries, and __ISVALIDREF or a zero test in
        /// the call glue.
        /// </summary>
        private readonly bool _useSP15IecVarLib;
        /// <summary>
        /// With GE_V35_16_0, EncodeName uses the UTF-8 encoder unless the UTF-8 compile option is
        /// already set.
        /// </summary>
        private readonly bool _useUTF8Names;

        /// <summary>
        /// Leaf element types, picked once in the constructor.
        /// EffectiveTypeWithCallPropertyMemberLeafNodeType is used for the component arrays of
        /// types that export properties.
        /// </summary>
        internal readonly string EffectiveNamespaceLeafNodeType;
        internal readonly string EffectiveTypememberLeafNodeType;
        internal readonly string EffectiveTypeWithCallPropertyMemberLeafNodeType;
        private const string TYPE_LIST_BASE_NAME = "__typeList";
        /// <summary>
        /// Element type of the type list. It is a pointer to TypeDesc in the first library set and
        /// an interface in the other, matching the ADR or __QUERYINTERFACE form that
        /// WriteQueryInterfaceTypeListAssignment writes.
        /// </summary>
        internal readonly string EffectiveTypeDescInterfaceType;
        /// <summary>
        /// TYPEDESCEXECUTABLE is the type of the call glue's ITypeDesc input. METHODCALLTYPE is the
        /// member the glue's CASE switches on. TYPEDESCEXECUTABLE_ARRAYBASE is the element type of
        /// the call-typedesc array.
        /// </summary>
        internal readonly string TYPEDESCEXECUTABLE;
        internal readonly string METHODCALLTYPE;
        internal readonly string TYPEDESCEXECUTABLE_ARRAYBASE;
        internal readonly SymbolConfigDataModel Model;

        /// <summary>
        /// Holds the name, type and upper array bound (-1 for non-arrays) of each declaration made
        /// while latency optimization is on. WriteExitCode asks it whether a compiled variable
        /// NeedsToBeDeleted.
        /// </summary>
        internal readonly SymbolConfigGvlEntryDict GVLEntries = new SymbolConfigGvlEntryDict();

        internal static readonly string NO_COPY_ATTRIBUTE = "{attribute '" + CompileAttributes.ATTRIBUTE_NO_COPY + "'}";
        internal static readonly string LATENCY_OPTIMIZATION_ATTRIBUTES = NO_COPY_ATTRIBUTE + "{attribute '" + CompileAttributes.ATTRIBUTE_NO_EXIT + "'}";
        /// <summary>
        /// Null when no SymbolConfigObject was passed; InitTypeTree then treats the runtime as
        /// older than s_RuntimeVersionWithEnumTypeMapping.
        /// </summary>
        private readonly System.Version _runtimeVersion;

        /// <summary>
        /// Names of the generated union types, the glue function and the call-typedesc array. The
        /// glue body assigns its result through the literal function name, so CALL_GLUE_FUNCTION
        /// and that literal must match.
        /// </summary>
        private const string CALL_PARAM_UNION="__SymbolConfig_CallParamUnion";
        private const string CALL_INSTANCE_UNION="__SymbolConfig_CallInstanceUnion";
        private const string CALL_GLUE_FUNCTION="__SymbolConfig_CallGlueFunction";
        private const string CALL_TYPEDESC_ARRAY="__SymbolConfig_CallTypeDesc";
        /// <summary>
        /// Library functions the glue calls to copy arguments from the buffer into a parameter
        /// struct, and to copy the results back into the buffer after the call.
        /// </summary>
        private const string CALL_GLUE_PARAMETERDESERIALIZER="IecVarAccessLibrary.SymbolicVarsBase.CallGlueDeserializeParameters";
        private const string CALL_GLUE_RETURNVALUESERIALIZER="IecVarAccessLibrary.SymbolicVarsBase.CallGlueSerializeReturnValues";

        /// <summary>
        /// Keyed by parameter set: callables whose sets the dictionary treats as equal share one
        /// generated struct and one union member. Its Count also numbers new members p_0, p_1 and
        /// so on.
        /// </summary>
        private readonly Dictionary<ExportedParameterSet, CachedParameterSet> _parameterStructNameCache = new Dictionary<ExportedParameterSet, CachedParameterSet>();
        /// <summary>
        /// Maps an instance pointer type to its member name (p0, p1 and so on) in the instance
        /// union; callables that need the same type share a member.
        /// </summary>
        private readonly Dictionary<string, string> _instancePointerNameCache = new Dictionary<string, string>();
        /// <summary>
        /// One entry per accepted executable, in the order of Model.ExportedExecutableTypes.Values;
        /// WriteGeneratedCallGlueCode turns each entry into a CASE branch.
        /// </summary>
        private readonly List<CallableInformationData> _callableInformationData = new List<CallableInformationData>();

        /// <summary>
        /// MemberName is the field inside the parameter union and TypeName is the struct type. A
        /// default value has MemberName null, which the call glue reads as a callable without
        /// parameters.
        /// </summary>
        internal struct CachedParameterSet
        {
            internal readonly string MemberName;
            internal readonly string TypeName;
            internal CachedParameterSet(string memberName, string typeName)
            {
                MemberName = memberName;
                TypeName = typeName;
            }
        }
        /// <summary>
        /// Glue data for one callable. InstancePointerName and PointerType stay null for callables
        /// that need no instance, and that selects the direct-call branch in the glue.
        /// </summary>
        internal struct CallableInformationData
        {
            internal CachedParameterSet CachedParameterSet;
            internal ExportedExecutableSignature Callable;
            internal String InstancePointerName;
            internal string PointerType;
        }

        /// <summary>
        /// Reads the compiler-version checks and model options once into readonly fields that the
        /// writer methods consult. It also chooses the library type names and reserves unique GVL
        /// member names through the model.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No more refactoring will be done in the old SymbolConfiguration")]
        internal TextualLanguageModelWriter(SymbolConfigDataModel model, SymbolConfigObject sco)
        {
            // Both flags come from the compiler version in use and stay fixed for the life of the
            // writer.
            _useSP15IecVarLib = CompilerVersions.GE_V35_15_0;
            _useUTF8Names = CompilerVersions.GE_V35_16_0;

            this.Model = model;

            if (model.DebugOutput)
            {
                // The chained assignment makes _buffer and _debugLineCounter one object, so the
                // line count that WriteCodeLine reads matches the text in _buffer.
                _buffer = _debugLineCounter = new LineCountingStringWriter();
            }
            else
            {
                _buffer = new StringWriter();
            }
            // Indentation is on only when Common.DebugActive is set. Closing this writer at the
            // end of GenerateLanguageModel flushes its text into _buffer.
            _xmlwriter = XmlWriter.Create(_buffer, new XmlWriterSettings() { Indent = Common.DebugActive });
            this._latencyOptimizationEnabled = Model.LatencyOptimizationEnabled;
            // No-copy is never combined with latency optimization here, because the latency
            // attribute string already carries it.
            this._noCopyAttributeEnabled = !_latencyOptimizationEnabled && CompilerVersions.GE_V35_8_0;
            this._writeExecutables = Model.IncludeExecutables;

            // OPC UA support alone is not enough; GE_V35_8_0 is also required.
            this.ExportNamespaceNodeFlags = model.SupportOpcua && CompilerVersions.GE_V35_8_0;
            this.WriteAttributesForBranchNodes = Model.WriteAttributesForBranchNodes;

            // The two sets fill the same roles with different names: the first is used with
            // _useSP15IecVarLib, the second uses the sorted library node types. Every declaration
            // and the glue take their types from these fields.
            if (_useSP15IecVarLib)
            {
                NODE_TYPE_INTERFACE = "IecVarAccessLibrary.SymbolicVarsBase.IBaseTreeNode";
                NODE_TYPE_ROOT = "IecVarAccessLibrary.SymbolicVarsBase.BranchTreeNode";

                this.BRANCH_NODE_TYPE = "IecVarAccessLibrary.SymbolicVarsBase.BranchTreeNode";
                this.BRANCH_NODE_TYPE_OPC_UA = "IecVarAccessLibrary.SymbolicVarsBase.BranchTreeNodeOpcUA";
                this.BASIC_LEAF_NODE_TYPE = "IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode";
                this.BASIC_LEAF_NODE_TYPE2 = "IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode2";
                this.OPCUA_LEAF_NODE_TYPE = "IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNodeOpcUA";
                this.TYPEMEMBER_LEAF_NODE_TYPE = "IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNodeTypeMember";
                this.TYPEMEMBER_OPCUA_LEAF_NODE_TYPE = "IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNodeTypeMemberOpcUa";
                this.EffectiveTypeDescInterfaceType = "POINTER TO IecVarAccessLibrary.SymbolicVarsBase.TypeDesc";
                this.TYPEDESCEXECUTABLE = "REFERENCE TO IecVarAccessLibrary.SymbolicVarsBase.TypeDesc";
                this.METHODCALLTYPE = "MethodCallTypeIndex_Internal";
                this.TYPEDESCEXECUTABLE_ARRAYBASE = "POINTER TO IecVarAccessLibrary.SymbolicVarsBase.TypeDesc";
            }
            else
            {
                NODE_TYPE_INTERFACE = "IecVarAccessLibrary.SymbolicVarsBase.IBaseTreeNode";
                NODE_TYPE_ROOT = "IecVarAccessLibrary.IecVarAccessSortedBranchTreeNode";

                this.BRANCH_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedBranchTreeNode";
                this.BRANCH_NODE_TYPE_OPC_UA = "IecVarAccessLibrary.IecVarAccessSortedBranchTreeNodeOpcUA";
                this.BASIC_LEAF_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNode";
                this.BASIC_LEAF_NODE_TYPE2 = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNode2";
                this.OPCUA_LEAF_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNodeOpcUA";
                this.TYPEMEMBER_LEAF_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNodeTypeMember";
                this.TYPEMEMBER_OPCUA_LEAF_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeTypeMemberOpcUa";
                this.EffectiveTypeDescInterfaceType = "IecVarAccessLibrary.IecVarAccess_Interfaces.ITypeDesc";
                this.TYPEDESCEXECUTABLE = "IecVarAccessLibrary.ITypeDescExecutable";
                this.METHODCALLTYPE = "MethodCallTypeIndex";
                this.TYPEDESCEXECUTABLE_ARRAYBASE = "IecVarAccessLibrary.IecVarAccess_Interfaces.ITypeDescExecutable";
            }
            
            // With explicit offsets, OPC UA models use the OPC UA leaf and type-member types and
            // other models use the basic ones. Without explicit offsets both roles share one type:
            // LeafTreeNode2 with OPC UA, the basic leaf otherwise.
            if (model.GenerateExplicitOffsets)
            {
                if (model.SupportOpcua)
                {
                    this.EffectiveNamespaceLeafNodeType = OPCUA_LEAF_NODE_TYPE;
                    this.EffectiveTypememberLeafNodeType = TYPEMEMBER_OPCUA_LEAF_NODE_TYPE;
                }
                else
                {
                    this.EffectiveNamespaceLeafNodeType = BASIC_LEAF_NODE_TYPE;
                    this.EffectiveTypememberLeafNodeType = TYPEMEMBER_LEAF_NODE_TYPE;
                }
            }
            else
            {
                if (model.SupportOpcua)
                {
                    this.EffectiveNamespaceLeafNodeType = this.EffectiveTypememberLeafNodeType = this.BASIC_LEAF_NODE_TYPE2;
                }
                else
                {
                    this.EffectiveNamespaceLeafNodeType = this.EffectiveTypememberLeafNodeType = this.BASIC_LEAF_NODE_TYPE;
                }
            }

            // With PropertyFixForSp10, types that export properties get the OPC UA type-member
            // leaf for their components, whatever the offset setting.
            if (model.PropertyFixForSp10)
            {
                EffectiveTypeWithCallPropertyMemberLeafNodeType = TYPEMEMBER_OPCUA_LEAF_NODE_TYPE;
            }
            else
            {
                EffectiveTypeWithCallPropertyMemberLeafNodeType = EffectiveTypememberLeafNodeType;
            }

            // Reserved through the model so they do not clash with other GVL names; the resulting
            // names may differ from the base names.
            this.VarAccessMember = Model.GetUniqueVariableName(VAR_ACCESS_BASE_NAME);
            this.TypeListMember = Model.GetUniqueVariableName(TYPE_LIST_BASE_NAME);
            this.SymbolSetMember = Model.GetUniqueVariableName(SYMBOL_SET_BASE_NAME);

            // sco may be null, in which case no runtime version is known.
            _runtimeVersion = sco?.RuntimeVersion;
        }
        /// <summary>
        /// Returns the text placed verbatim inside ADR(...) for a name string. With GE_V35_16_0 and
        /// the UTF-8 compile option not set, the name goes through EncodeToSingleByteUTF8String;
        /// otherwise it goes through the IEC single-byte converter that attribute lines also use.
        /// </summary>
        private string EncodeName(string name)
        {
            if(_useUTF8Names && !Common.IsUTF8CompileOptionSet())
            {
                return Common.EncodeToSingleByteUTF8String(name);
            }
            else
            {
                return Common.ConverterToIec.GetSingleByteString(name, true);
            }
        }
        internal string MessageGuidPragma
        {
            get
            {
                if (_messageGuidPragma == null)
                {
                    _messageGuidPragma = Model.Instance.GetMessageGuidPragma();
                }
                return _messageGuidPragma;
            }
        }
        internal void WriteMessageGuidPragma()
        {
            WriteCodeLine(MessageGuidPragma);
        }
        /// <summary>
        /// Entry point: builds a fresh writer and generates with bOnlyErrors false, so the
        /// error-only model is written only when Model.AnyErrors is already true. The returned
        /// buffer text is complete because GenerateLanguageModel closes the XmlWriter.
        /// </summary>
        internal static string GetLanguageModel(SymbolConfigDataModel model, SymbolConfigObject sco)
        {
            TextualLanguageModelWriter lmw = new TextualLanguageModelWriter(model, sco);
            lmw.GenerateLanguageModel(false);
            return lmw._buffer.ToString();
        }

        #region Constants for Type and SymbolAccess
        /// <summary>
        /// The static constructor below prefixes each TypeClass name, upper-cased invariantly, with
        /// this string. For example, TypeClass.DWord becomes
        /// "IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_DWORD".
        /// </summary>
        internal const string TYPE_CLASS_QUALIFIED_PREFIX = "IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_";
        internal static readonly string[] s_QualifiedTypeClassesStrings;
        /// <summary>
        /// Builds the table in Enum.GetValues order, which is sorted by value. QualifyTypeClass
        /// indexes the table by the numeric value, so the two line up only while the TypeClass
        /// values run 0, 1, 2 … without gaps.
        /// </summary>
        static TextualLanguageModelWriter()
        {
            var tcValues = (TypeClass[])Enum.GetValues(typeof(TypeClass));
            var strings=s_QualifiedTypeClassesStrings = new string[tcValues.Length];
            for (int i = 0; i < tcValues.Length; i++)
            {
                var value = tcValues[i];
                string name = TYPE_CLASS_QUALIFIED_PREFIX + value.ToString().ToUpperInvariant();
                strings[i] = name;
            }
        }
        /// <summary>
        /// Maps a signature's TypeClass to its qualified IEC constant through the precomputed
        /// table; a value outside the table's range throws IndexOutOfRangeException.
        /// </summary>
        internal static string QualifyTypeClass(ExportedTypesSignature exportSignature)
        {
            return s_QualifiedTypeClassesStrings[(int)exportSignature.TypeClass];
        }
        #endregion

        /// <summary>
        /// Writes the root language-model element, then either the error POU or the sections in a
        /// fixed order: call parameter types and glue, GVL, init program, exit program. Each later
        /// section checks Model.AnyErrors first, so a section that records an error stops the rest.
        /// _xmlwriter.Close() ends the root element.
        /// </summary>
        private void GenerateLanguageModel(bool bOnlyErrors)
        {
            // A normal run without PLC logic cannot obtain the plclogic-id, so it stops with the
            // model's fatal error.
            if (this.Model.PlcLogic == null && !bOnlyErrors)
            { throw Model.Fatal("Cannot create language model without PLC Logic object!"); }
            // The PLC logic's guid and device name go into the root element and, for a separate
            // application, into its application element.
            Guid plcLogicMosGuid = Model.PlcLogic.MetaObject.ObjectGuid;
            string plcLogicName = Model.PlcLogic.DeviceName;

            _xmlwriter.WriteStartElement("language-model");
            _xmlwriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(plcLogicMosGuid));
            // For a separate application, application-id is this object's own guid and an
            // application child names the parent application; otherwise application-id is the
            // parent object's guid.
            if (Model.GenerateAsSeparateApplication)
            {
                Guid applicationMosGuid = Model.ApplicationMos.ObjectGuid;
                _xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_metaObject.ObjectGuid));

                _xmlwriter.WriteStartElement("application");
                // Dots are removed from the application name, so "App.Sub" becomes "AppSub".
                _xmlwriter.WriteAttributeString("application", _instance.ApplicationName.Replace(".", ""));
                _xmlwriter.WriteAttributeString("plclogic", plcLogicName);
                _xmlwriter.WriteAttributeString("parent-application-id", XmlConvert.ToString(applicationMosGuid));
                _xmlwriter.WriteAttributeString("memory-settings-provider-id", XmlConvert.ToString(_metaObject.ObjectGuid));
                _xmlwriter.WriteEndElement();
            }
            else
            {
                _xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_metaObject.ParentObjectGuid));
            }

            // bOnlyErrors forces the error POU; GetLanguageModel passes false, so here only
            // recorded errors select it.
            if (bOnlyErrors || Model.AnyErrors)
            {
                this.WriteErrors();
            }
            else
            {
                // Glue is generated only if executables are enabled and at least one is exported.
                // WriteVariableDeclarations and InitVarAccessRootNode use the same test to declare
                // the call-typedesc array and hook up the glue function.
                bool genGlue = _writeExecutables && Model.ExportedExecutableTypes.Count > 0;
                if (genGlue)
                {
                    this.WriteCallParameterStructDeclarations();
                    if (!Model.AnyErrors)
                    {
                        this.WriteGeneratedCallGlueCode();
                    }
                }
                if (!Model.AnyErrors)
                {
                    this.WriteGvl();
                }
                if (!Model.AnyErrors)
                {
                    this.WriteInitCode();
                }
                if (!Model.AnyErrors)
                {
                    this.WriteExitCode();
                }
            }
            _xmlwriter.Close();
        }

        /// <summary>
        /// First pass over the exported executables. It rejects signatures that cannot be called
        /// through var access, assigns instance pointer members, writes one parameter struct
        /// data-type per distinct parameter set and fills _callableInformationData for the glue.
        /// Afterwards it writes the parameter union and the instance union, each only if it has
        /// members.
        /// </summary>
        private void WriteCallParameterStructDeclarations()
        {
            foreach (var callable in Model.ExportedExecutableTypes.Values)
            {
                // The first non-callable signature records an error and returns at once, before
                // either union is written; GenerateLanguageModel checks Model.AnyErrors before
                // writing the glue.
                if (!callable.ParameterSetAllowsCallViaIecVarAccess)
                {
                    var callableName = GetQualifiedCallableName(callable);
                    Model.AddMessage(string.Format(Strings.SymbolConfig_Error_NonCallableSignatureExported, callableName), Severity.Error);
                    return;
                }

                // A struct value, filled for each callable and then added to the list.
                var ccd =new CallableInformationData();
                ccd.Callable = callable;

                string pointerType;
                var needsInstance = CheckNeedsInstance(callable, out pointerType);
                if (needsInstance)
                {
                    string ptrName;
                    if (!_instancePointerNameCache.TryGetValue(pointerType, out ptrName))
                    {
                        // Names come from the cache size before insertion: the first function
                        // block type gets p0 and the next gets p1. A method of a function block
                        // already seen reuses that block's member.
                        ptrName = string.Format(CultureInfo.InvariantCulture, "p{0}", _instancePointerNameCache.Count);
                        _instancePointerNameCache.Add(pointerType, ptrName);
                    }
                    ccd.PointerType=pointerType;
                    ccd.InstancePointerName=ptrName;
                }
                var parameterSet = callable.ParameterSet;
                // Without parameters the entry keeps a default CachedParameterSet with null
                // MemberName, and no struct is written.
                if (parameterSet.Count == 0)
                {
                    // no call information entry, since no parameters => no generated parameter structure
                    _callableInformationData.Add(ccd);
                    continue;
                }
                CachedParameterSet cachedParameterSet;
                // A parameter set seen before reuses its struct and union member instead of
                // emitting a second data-type.
                if (_parameterStructNameCache.TryGetValue(parameterSet, out cachedParameterSet))
                {
                    ccd.CachedParameterSet=cachedParameterSet;
                    _callableInformationData.Add(ccd); // new call information entry, cached parameter set
                    continue;
                }
                // The enum member's name is appended without a separator, so base "Foo" gives
                // "FooCallParameters".
                var structName = callable.InstanceBaseName + SuffixType.CallParameters;
                // Name-based SHA-1 GUID from the plugin guid, this object's guid and the struct
                // name, so the same name under the same object yields the same id on every
                // generation.
                Guid universalTypeId = GuidHelper.CreateNameBasedGuid(
                    Common.PLUGIN_GUID,
                    Model.MetaObject.ObjectGuid,
                    structName,
                    GuidHelper.UUIDVersion.SHA1);
                _xmlwriter.WriteStartElement("data-type");
                _xmlwriter.WriteAttributeString("id", universalTypeId.ToString());
                _xmlwriter.WriteAttributeString("name", structName);
                _xmlwriter.WriteStartElement("interface");
                WriteAttributeLine(CompileAttributes.ATTRIBUTE_OBJECT_NAME, structName);

                this.WriteMessageGuidPragma();
                WriteImplicitOn();
                WriteCodeLine("TYPE {0}: STRUCT", structName);
                foreach(var param in parameterSet)
                {
                    // Each member carries its client offset as a relative-offset attribute on the
                    // line before its declaration.
                    WriteAttributeLine(CompileAttributes.ATTRIBUTE_RELATIVE_OFFSET, param.ClientOffset.ToString(CultureInfo.InvariantCulture));
                    var paramTypeString=param.ExportedTypesSignature.GetFullQualifiedInstanceIdentifier(null);
                    WriteCodeLine("{0}: {1};", param.Name, paramTypeString);
                }
                WriteCodeLine("END_STRUCT END_TYPE");

                _xmlwriter.WriteEndElement(); // interface
                _xmlwriter.WriteEndElement(); // data-type

                // Union member names use the cache size before Add, so the first struct becomes
                // p_0 and the next p_1.
                var cachedEntry = new CachedParameterSet(string.Format(CultureInfo.InvariantCulture, "p_{0}", _parameterStructNameCache.Count),structName);
                _parameterStructNameCache.Add(parameterSet, cachedEntry);
                ccd.CachedParameterSet=cachedEntry;
                _callableInformationData.Add(ccd);
            }
            // The union overlays all parameter structs, so the glue's single local _buffers
            // variable can hold the arguments of whichever callable is dispatched.
            if (_parameterStructNameCache.Count > 0)
            {
                // write union
                Guid universalTypeId = GuidHelper.CreateNameBasedGuid(
                    Common.PLUGIN_GUID,
                    Model.MetaObject.ObjectGuid,
                    CALL_PARAM_UNION,
                    GuidHelper.UUIDVersion.SHA1);
                _xmlwriter.WriteStartElement("data-type");
                _xmlwriter.WriteAttributeString("id", universalTypeId.ToString());
                _xmlwriter.WriteAttributeString("name", CALL_PARAM_UNION);
                _xmlwriter.WriteStartElement("interface");
                WriteAttributeLine(CompileAttributes.ATTRIBUTE_OBJECT_NAME, CALL_PARAM_UNION);
                this.WriteMessageGuidPragma();
                WriteImplicitOn();
                WriteCodeLine("TYPE {0}: UNION", CALL_PARAM_UNION);
                foreach (var param in _parameterStructNameCache.Values)
                {
                    WriteCodeLine("{0}: {1};",param.MemberName,param.TypeName);
                }
                WriteCodeLine("END_UNION END_TYPE");

                _xmlwriter.WriteEndElement(); // interface
                _xmlwriter.WriteEndElement(); // data-type
            }
            // The union overlays one pointer per instance type, so the glue stores pInstance in
            // the member that matches the dispatched callable.
            if (_instancePointerNameCache.Count > 0)
            {
                // write union
                Guid universalTypeId = GuidHelper.CreateNameBasedGuid(
                    Common.PLUGIN_GUID,
                    Model.MetaObject.ObjectGuid,
                    CALL_INSTANCE_UNION,
                    GuidHelper.UUIDVersion.SHA1);
                _xmlwriter.WriteStartElement("data-type");
                _xmlwriter.WriteAttributeString("id", universalTypeId.ToString());
                _xmlwriter.WriteAttributeString("name", CALL_INSTANCE_UNION);
                _xmlwriter.WriteStartElement("interface");
                WriteAttributeLine(CompileAttributes.ATTRIBUTE_OBJECT_NAME, CALL_INSTANCE_UNION);
                this.WriteMessageGuidPragma();
                WriteImplicitOn();
                WriteCodeLine("TYPE {0}: UNION", CALL_INSTANCE_UNION);
                foreach (var param in _instancePointerNameCache)
                {
                    WriteCodeLine("{0}: POINTER TO {1};",param.Value,param.Key);
                }
                WriteCodeLine("END_UNION END_TYPE");

                _xmlwriter.WriteEndElement(); // interface
                _xmlwriter.WriteEndElement(); // data-type

            }
        }
        /// <summary>
        /// A function block needs an instance of its own type. A method needs one when its
        /// containing signature is an exported user type whose POU is a function block, and
        /// pointerType is then that block's identifier. Everything else, including methods of other
        /// containers, returns false with pointerType null.
        /// </summary>
        private bool CheckNeedsInstance(ExportedExecutableSignature exportedCallable, out string pointerType)
        {
            if(exportedCallable.Signature.POUType == Operator.FunctionBlock)
            {
                pointerType = exportedCallable.GetFullQualifiedInstanceIdentifier(null);
                return true;
            }
            if(exportedCallable.Signature.POUType == Operator.Method)
            {
                var cuds = exportedCallable.ContainingSignature as ExportedUserDefTypeSignature;
                if(cuds!=null && cuds.Signature.POUType == Operator.FunctionBlock)
                {
                    pointerType = cuds.GetFullQualifiedInstanceIdentifier(null);
                    return true;
                }
            }
            pointerType=null;
            return false;
        }

        /// <summary>
        /// Writes the call-glue function. It receives a serialized argument buffer, a type
        /// descriptor and an optional instance, and dispatches on the descriptor's call-type index.
        /// It reads the caches and _callableInformationData filled by
        /// WriteCallParameterStructDeclarations, so that method must run first.
        /// </summary>
        private void WriteGeneratedCallGlueCode()
        {
            Guid itfId = GuidHelper.CreateNameBasedGuid(
                Common.PLUGIN_GUID,
                Model.MetaObject.ObjectGuid,
                CALL_GLUE_FUNCTION,
                GuidHelper.UUIDVersion.SHA1);
            _xmlwriter.WriteStartElement("pou");
            _xmlwriter.WriteAttributeString("id", itfId.ToString());
            _xmlwriter.WriteAttributeString("name", CALL_GLUE_FUNCTION);
            _xmlwriter.WriteStartElement("interface");
            this.WriteMessageGuidPragma();
            this.WriteTopLevelSignatureFlag();
            WriteImplicitOn();

            // this call-glue code needs to do three things:
            // 1) deserialize parameters to local structures
            // 2) call the function
            // 3) serialize output parameters and return value

            WriteCodeLine("FUNCTION {0} : IecVarAccessLibrary.SysTypes.RTS_IEC_RESULT", CALL_GLUE_FUNCTION);
            // arguments
            WriteCodeLine("VAR_INPUT");
            // Inputs of the generated function; the first generated check rejects a call with both
            // pInstance and pInterface set.
            WriteCodeLine("    pArgumentBuffer: POINTER TO BYTE;");
            WriteCodeLine("    nArgumentBufferSize: __XWORD;");
            WriteCodeLine("    ITypeDesc: {0};",TYPEDESCEXECUTABLE);
            WriteCodeLine("    pInstance: POINTER TO BYTE;");
            WriteCodeLine("    pInterface: __SYSTEM.IQueryInterface;");
            WriteCodeLine("END_VAR");
            WriteCodeLine("VAR");
            // structs for all arguments (of all functions)
            if(_parameterStructNameCache.Count > 0)
            {
                // _buffers is declared only when some callable has parameters. Only then do CASE
                // branches refer to it, because MemberName is non-null only for cached structs.
                WriteCodeLine("    _buffers : {0};",CALL_PARAM_UNION);
            }
            // pointers for all instances:
            if(_instancePointerNameCache.Count > 0)
            {
                // Likewise, _pointers exists only when some callable needs an instance.
                WriteCodeLine("    _pointers : {0};",CALL_INSTANCE_UNION);
            }
            WriteCodeLine("END_VAR");
            _xmlwriter.WriteEndElement(); // interface

            // implementation
            _xmlwriter.WriteStartElement("body");
            WriteMessageGuidPragma();
            WriteImplicitOn();

            if (_useSP15IecVarLib)
            {
                // With _useSP15IecVarLib, ITypeDesc is a reference and is tested with
                // __ISVALIDREF; otherwise it is an interface compared against 0.
                WriteCodeLine("IF (pArgumentBuffer = 0 AND nArgumentBufferSize <> 0) OR NOT __ISVALIDREF(ITypeDesc)");
            }
            else
            {
                WriteCodeLine("IF (pArgumentBuffer = 0 AND nArgumentBufferSize <> 0) OR ITypeDesc = 0");
            }
            WriteCodeLine("    OR (pInstance <> 0 AND pInterface <> 0)");
            // Before any dispatch this rejects three cases: a non-zero size with a null buffer, an
            // unusable descriptor, and both instance and interface set.
            WriteCodeLine("THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");

            // The CASE labels are the callables' ExecutableIndex values; InitTypeTreeVisitor fills
            // the call-typedesc array at the same indexes.
            WriteCodeLine("CASE ITypeDesc.{0} OF",METHODCALLTYPE);

            foreach(var callable in _callableInformationData)
            {
                // Each branch starts with its index and, as a generated comment, the callable's
                // instance base name.
                WriteCodeLine("{0}: // {1}",callable.Callable.ExecutableIndex, callable.Callable.InstanceBaseName);

                // deserialize all parameters, if there are any
                if (callable.CachedParameterSet.MemberName != null)
                {
                    // Deserializes the argument buffer into this callable's parameter struct
                    // inside the union; a non-zero result ends the function with that result.
                    WriteCodeLine("    __SymbolConfig_CallGlueFunction := {0}(pArgumentBuffer, nArgumentBufferSize, ITypeDesc, ADR(_buffers.{1}), SIZEOF(_buffers.{1}));", CALL_GLUE_PARAMETERDESERIALIZER, callable.CachedParameterSet.MemberName);
                    WriteCodeLine("    IF __SymbolConfig_CallGlueFunction <> 0 THEN RETURN; END_IF");
                }
                // call the function
                string fqapCall;
                // Without an instance, the call goes to the qualified name and any pInterface is
                // refused.
                if(callable.InstancePointerName==null)
                {
                    WriteCodeLine("    IF pInterface <> 0");
                    WriteCodeLine("    THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");
                    fqapCall=GetQualifiedCallableName(callable.Callable);
                }
                else
                {
                    // With an instance, pInstance must be set. The call goes through the
                    // dereferenced pointer member: "_pointers.p0^" for a function block, or
                    // "_pointers.p0^.DoIt" for its method DoIt. The pointer is assigned just
                    // before the call line.
                    WriteCodeLine("    IF pInstance = 0 OR pInterface <> 0");
                    WriteCodeLine("    THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");
                    fqapCall=string.Format("_pointers.{0}^",callable.InstancePointerName);
                    if(callable.Callable.Signature.POUType == Operator.Method)
                    {
                        fqapCall+="."+callable.Callable.Name;
                    }
                    WriteCodeLine("    _pointers.{0} := pInstance;",callable.InstancePointerName);
                }
                // A callable without parameters accepts only an empty argument buffer and is
                // called with no arguments.
                if(callable.CachedParameterSet.MemberName == null)
                {
                    WriteCodeLine("IF nArgumentBufferSize <> 0");
                    WriteCodeLine("THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");

                    // no parameter at all, so no deserialization
                    WriteCodeLine("    {0}();",fqapCall);
                    
                    
                }
                else
                {
                    // A callable with parameters requires a non-empty buffer; its arguments are
                    // listed one per line, separated by commas.
                    WriteCodeLine("IF pArgumentBuffer = 0 OR nArgumentBufferSize <= 0");
                    WriteCodeLine("THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");
                    WriteCodeLine("    {0}(",fqapCall);
                    // Used to leave out the comma after the last argument: with parameters a and b
                    // the lines read "a := _buffers.p_0.a," and "b := _buffers.p_0.b".
                    var lastParameter = callable.Callable.ParameterSet.LastParameter;
                    foreach(var param in callable.Callable.ParameterSet)
                    {
                        string comma=param==lastParameter? "":",";
                        // Outputs bind with =>, so the callee writes back into the struct field.
                        // Pointer-typed inputs get the field's address, and all other inputs take
                        // the field's value.
                        if(param.Variable.GetFlag(VarFlag.Output))
                        {
                            WriteCodeLine("        {0} => _buffers.{1}.{2}{3}",
                                param.Name, callable.CachedParameterSet.MemberName,param.Name,comma);
                        }
                        else if(param.Variable.CompiledType.Class == TypeClass.Pointer)
                        {
                            WriteCodeLine("        {0} := ADR(_buffers.{1}.{2}){3}",
                            param.Name,callable.CachedParameterSet.MemberName,param.Name,comma);
                        }
                        else
                        {
                            WriteCodeLine("        {0} := _buffers.{1}.{2}{3}",
                                param.Name,callable.CachedParameterSet.MemberName,param.Name,comma);
                        }
                    }
                    WriteCodeLine("    );");
                }
                // serialize return values
                if(callable.CachedParameterSet.MemberName != null)
                {
                    // After the call, outputs and the return value are serialized from the
                    // parameter struct back into the same argument buffer.
                    WriteCodeLine("    __SymbolConfig_CallGlueFunction := {0}(pArgumentBuffer, nArgumentBufferSize, ITypeDesc, ADR(_buffers.{1}), SIZEOF(_buffers.{1}));", CALL_GLUE_RETURNVALUESERIALIZER, callable.CachedParameterSet.MemberName);
                    WriteCodeLine("    IF __SymbolConfig_CallGlueFunction <> 0 THEN RETURN; END_IF");
                }
            }
            // An index that matches no exported callable yields ERR_FAILED; a branch that runs to
            // its end yields ERR_OK.
            WriteCodeLine("ELSE");
            WriteCodeLine("    __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_FAILED;");
            WriteCodeLine("    RETURN;");
            WriteCodeLine("END_CASE;");

            WriteCodeLine("__SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_OK;");
            _xmlwriter.WriteEndElement(); // body
            _xmlwriter.WriteEndElement(); // pou
        }
        /// <summary>
        /// For a method inside an exported type, returns that type's qualified identifier plus "."
        /// plus the method's OrgName. For a method under a top-level signature, returns the
        /// verified identifier prefix followed directly by Name. Other methods get a braced error
        /// text, and non-methods use their own qualified identifier. The error message about
        /// non-callable signatures also uses this name.
        /// </summary>
        private static string GetQualifiedCallableName(ExportedExecutableSignature callable)
        {
            string fqap;
            if(callable.Signature.POUType == Operator.Method)
            {
                var containingTypeSignature = callable.ContainingSignature as ExportedTypesSignature;
                if(containingTypeSignature!=null)
                {
                    fqap = containingTypeSignature.GetFullQualifiedInstanceIdentifier(null);
                    fqap += "." + callable.Signature.OrgName;
                }
                else
                {
                    var baseTopLevel = callable.ContainingSignature as TopLevelSignature;
                    if(baseTopLevel!=null)
                    {
                        fqap = baseTopLevel.GetVerifiedFullQualifiedInstanceIdentifiers(callable.Signature);
                        fqap += callable.Name;
                    }
                    else
                    {
                        fqap = "{error baseTopLevel is null during code generation.}";
                    }
                }
            }
            else
            {
                fqap = callable.GetFullQualifiedInstanceIdentifier(null);
            }

            return fqap;
        }
        private void WriteErrors()
        {
            Trace.Assert(Model.AnyErrors, "WriteErrorsWithoutErrors");

            _xmlwriter.WriteStartElement("pou");
            _xmlwriter.WriteAttributeString("id", XmlConvert.ToString(_instance.PouGuid));
            _xmlwriter.WriteAttributeString("name", "__Symbols_InitCode");
            this.WriteInitCodeInterface();
            _xmlwriter.WriteElementString("body", this.MessageGuidPragma + Common.Generic_Compile_Error_Pragma);
            _xmlwriter.WriteEndElement(); // pou
        }
        /// <summary>
        /// Line breaks between code lines are written as CRLF whitespace nodes, not as part of the
        /// text.
        /// </summary>
        internal void WriteLine()
        {
            _xmlwriter.WriteWhitespace("\r\n");
        }
        /// <summary>
        /// Every generated code line passes through here. WriteString escapes XML characters, so
        /// code such as "&lt;&gt;" is stored as entities and read back unchanged.
        /// </summary>
        internal void WriteCodeLine(string stLine)
        {
            if (_debugLineCounter != null)
            {
                _xmlwriter.Flush();
                _xmlwriter.WriteString(string.Format(CultureInfo.InvariantCulture, "{{p {0}}}", _debugLineCounter.LineCount));
            }
            _xmlwriter.WriteString(stLine);
            this.WriteLine();
        }
        /// <summary>
        /// These overloads format without a culture, which has no effect on string arguments. A
        /// call with any non-string argument binds to the params overload, which formats
        /// invariantly.
        /// </summary>
        internal void WriteCodeLine(string stLine, string arg1)
        {
            this.WriteCodeLine(string.Format(stLine, arg1));
        }
        internal void WriteCodeLine(string stLine, string arg1, string arg2)
        {
            this.WriteCodeLine(string.Format(stLine, arg1, arg2));
        }
        internal void WriteCodeLine(string stLine, string arg1, string arg2, string arg3)
        {
            this.WriteCodeLine(string.Format(stLine, arg1, arg2, arg3));
        }
        internal void WriteCodeLine(string stLine, params object[] arguments)
        {
            this.WriteCodeLine(string.Format(CultureInfo.InvariantCulture, stLine, arguments));
        }
        /// <summary>
        /// Call this right before a declaration line, because its output goes on the line before
        /// the declaration. Latency optimization wins over no-copy, and with neither nothing is
        /// written.
        /// </summary>
        internal void WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled()
        {
            if (_latencyOptimizationEnabled)
            {
                this.WriteCodeLine(TextualLanguageModelWriter.LATENCY_OPTIMIZATION_ATTRIBUTES);
            }
            else if (_noCopyAttributeEnabled)
            {
                this.WriteCodeLine(TextualLanguageModelWriter.NO_COPY_ATTRIBUTE);
            }
        }
        /// <summary>
        /// Declares a zero-based array, or nothing when count is 0. Example: base "T1", suffix
        /// Components, element type X and count 3 give "\tT1_Components : Array[0..2] of X;";
        /// SuffixType.None drops the suffix. Under latency optimization the name, type and upper
        /// bound 2 go to GVLEntries.
        /// </summary>
        internal void WriteArrayDeclarationIfCount(string stBaseName, SuffixType suffixType, string stElementType, int count)
        {
            if (count == 0)
            {
                return;
            }
            // Negative counts fail this assertion.
            Trace.Assert(count > 0);

            string stName;
            if (suffixType == SuffixType.None)
            {
                stName = stBaseName;
            }
            else
            {
                stName = String.Format("{0}_{1}", stBaseName, suffixType);
            }
            // Bounds are zero-based, so count 1 gives "Array[0..0]".
            string stDataType = String.Format("Array[0..{0}] of {1}", count - 1, stElementType);
            
            this.WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled();
            this.WriteCodeLine("\t{0} : {1};", stName, stDataType);
            if (_latencyOptimizationEnabled)
            {
                GVLEntries.Add(stName, stDataType, count - 1);
            }
        }
        /// <summary>
        /// Declares the attribute pointer array for enum member suffixIndex, named
        /// base_EnumMemberAttributes_index, for example "E_EnumMemberAttributes_2". The enum init
        /// code builds the same name for pAttributes.
        /// </summary>
        internal void WriteIndexedArrayForEnumMemberAttributeListDeclarationIfCount(string stBaseName, int suffixIndex, string stElementType, int count)
        {
            if (count == 0)
            {
                return;
            }
            Trace.Assert(count > 0);

            string stName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", stBaseName, SuffixType.EnumMemberAttributes, suffixIndex);
            string stDataType = String.Format("Array[0..{0}] of {1}", count - 1, stElementType);

            this.WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled();
            this.WriteCodeLine("\t{0} : {1};", stName, stDataType);
            if (_latencyOptimizationEnabled)
            {
                this.GVLEntries.Add(stName, stDataType, count - 1);
            }
        }
        internal void WriteVariableDeclaration(string stName, SuffixType suffix, string stType)
        {
            this.WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled();
            this.WriteCodeLine("\t{0}_{1} : {2};", stName, suffix.ToString(), stType);
            if (_latencyOptimizationEnabled)
            {
                this.GVLEntries.Add(stName, stType, -1);
            }
        }
        /// <summary>
        /// mayBeOptimized false leaves out the attribute line; WriteVariableDeclarations uses this
        /// for the access object. Under latency optimization the declaration still goes to
        /// GVLEntries with bound -1.
        /// </summary>
        internal void WriteVariableDeclaration(string stName, string stType, bool mayBeOptimized=true)
        {
            if(mayBeOptimized)
                this.WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled();
            this.WriteCodeLine("\t{0} : {1};", stName, stType);
            if (_latencyOptimizationEnabled)
            {
                this.GVLEntries.Add(stName, stType, -1);
            }
        }

        #region Access to GVL
        /// <summary>
        /// Gives the qualified GVL name, for example "__Symbols.T1_Root" for "T1" and
        /// SuffixType.Root.
        /// </summary>
        internal string FormatQualifiedMember(string stName, SuffixType suffixType)
        {
            return String.Format(GVL_NAME + ".{0}_{1}", stName, suffixType);
        }
        /// <summary>
        /// Sets a field of one dimension entry, for example "\t__Symbols.A1._Dimension[0].MinRange
        /// := 1;".
        /// </summary>
        internal void WriteArrayDimensionAssignment(string stName, string stArrayMember, int index, string stElementName, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1}[{2}].{3} := {4};", stName, stArrayMember, index.ToString(CultureInfo.InvariantCulture), stElementName, stValue);
        }

        /// <summary>
        /// Writes "\t__Symbols.Name.Member := value;" for a scalar descriptor variable.
        /// </summary>
        internal void WriteVariableMemberAssignment(string stName, string stMember, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := {2};", stName, stMember, stValue);
        }
        /// <summary>
        /// The target member is a reference in the _useSP15IecVarLib library and takes REF=;
        /// otherwise it is an interface and takes :=. Either way it is linked to another GVL
        /// variable.
        /// </summary>
        internal void WriteVariableMemberAssignmentOfOtherMember(string stName, string stMember, string stOtherMember)
        {
            if (_useSP15IecVarLib)
            {
                WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} REF= " + GVL_NAME + ".{2};", stName, stMember, stOtherMember);
            }
            else
            {
                WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := " + GVL_NAME + ".{2};", stName, stMember, stOtherMember);
            }
        }
        /// <summary>
        /// Stores the address of another GVL variable in a pointer member.
        /// </summary>
        internal void WriteVariableMemberAssignmentOfOtherMemberByAddress(string stName, string stMember, string stOtherMember)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR(" + GVL_NAME + ".{2});", stName, stMember, stOtherMember);
        }
        internal void WriteVariableMemberAssignmentOfOtherMemberByAddress(string stName, string stMember, string stOtherMember, SuffixType otherSuffix)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR(" + GVL_NAME + ".{2}_{3});", stName, stMember, stOtherMember, otherSuffix);
        }
        internal void WriteVariableMemberAssignment(string stName, SuffixType suffixType, string stMember, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}.{2} := {3};", stName, suffixType, stMember, stValue);
        }

        /// <summary>
        /// EncodeName first turns the string into its ADR operand; the suffixed and unsuffixed
        /// overloads differ only in the target name.
        /// </summary>
        internal void WriteVariableMemberStringAddressAssignment(string stName, SuffixType suffixType, string stMember, string stString)
        {
            string stEncodedName = EncodeName(stString);
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}.{2} := ADR({3});", stName, suffixType, stMember, stEncodedName);
        }
        /// <summary>
        /// Wraps the initial value in TO_LWORD, so enum values and subrange borders of any integer
        /// type fit the LWORD field.
        /// </summary>
        internal void WriteVariableMemberLWordValueAssignment(string stName, string stMember, string initial)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := TO_LWORD({2});", stName, stMember, initial);
        }
        internal void WriteVariableMemberStringAddressAssignment(string stName, string stMember, string stString)
        {
            string stEncodedName = EncodeName(stString);
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR({2});", stName, stMember, stEncodedName);
        }
        /// <summary>
        /// Example: "\t__Symbols.R_Branches[0]._pChildren := ADR(__Symbols.B_Itf);" links a branch
        /// element to its child interface array.
        /// </summary>
        internal void WriteArrayMemberAddressAssignment(string stName, SuffixType suffixType, int index, string stMember, string stDestName, SuffixType destSuffixType)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR(" + GVL_NAME + ".{4}_{5});", stName, suffixType, index, stMember, stDestName, destSuffixType);
        }
        internal void WriteArrayMemberLWordValueAssignment(string stName, SuffixType suffixType, int index, string stMember, string initial)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := TO_LWORD({4});", stName, suffixType, index, stMember, initial);
        }
        /// <summary>
        /// Uses __REFADR rather than ADR; the namespace visitor picks it for leaf variables of
        /// non-cyclic reference type.
        /// </summary>
        internal void WriteArrayMemberReferenceAddressAssignmentOfFullyQualifiedInstance(string stName, SuffixType suffixType, int index, string stMember, string stFullyQualifiedInstance)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := __REFADR({4});", stName, suffixType, index, stMember, stFullyQualifiedInstance);
        }

        /// <summary>
        /// Plain ADR of a fully qualified variable or of a __get/__set accessor, used for leaf
        /// addresses and property accessors.
        /// </summary>
        internal void WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(string stName, SuffixType suffixType, int index, string stMember, string stFullyQualifiedInstance)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR({4});", stName, suffixType, index, stMember, stFullyQualifiedInstance);
        }
        internal void WriteVariableMemberAddressAssignment(string stName, string stMember, string stDestName)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR(" + GVL_NAME + ".{2});", stName, stMember, stDestName);
        }
        internal void WriteVariableMemberAddressAssignment(string stName, string stMember, string stDestName, SuffixType destSuffixType)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR(" + GVL_NAME + ".{2}_{3});", stName, stMember, stDestName, destSuffixType);
        }
        internal void WriteVariableMemberAddressAssignment(string stName, SuffixType suffixType, string stMember, string stDestName, SuffixType destSuffixType)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}.{2} := ADR(" + GVL_NAME + ".{3}_{4});", stName, suffixType, stMember, stDestName, destSuffixType);
        }
        internal void WriteVariableMemberAddressAssignment(string stName, SuffixType suffixType, string stMember, string stDestName)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}.{2} := ADR(" + GVL_NAME + ".{3});", stName, suffixType, stMember, stDestName);
        }

        /// <summary>
        /// The array assignment overloads write "\t__Symbols.Name[i] := v;", optionally with a
        /// member and/or a suffix; indexes are formatted invariantly.
        /// </summary>
        internal void WriteArrayAssignment(string stName, int index, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}[{1}] := {2};", stName, index.ToString(CultureInfo.InvariantCulture), stValue);
        }
        internal void WriteArrayAssignment(string stName, int index, string stMember, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}[{1}].{2} := {3};", stName, index.ToString(CultureInfo.InvariantCulture), stMember, stValue);
        }
        /// <summary>
        /// Points slot interfaceIndex of name_Itf at element implementationIndex of the
        /// implementation array with the given suffix.
        /// </summary>
        internal void WriteArrayInterfacePointerAssignment(string stName, int interfaceIndex, SuffixType implementationSuffixType, int implementationIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := ADR(" + GVL_NAME + ".{0}_{3}[{4}]);", stName, SuffixType.Itf, interfaceIndex.ToString(CultureInfo.InvariantCulture), implementationSuffixType, implementationIndex.ToString(CultureInfo.InvariantCulture));
        }
        internal void WriteArrayAssignment(string stName, SuffixType suffixType, int index, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := {3};", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stValue);
        }
        internal void WriteArrayAssignment(string stName, SuffixType suffixType, int index, string stMember, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := {4};", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, stValue);
        }
        /// <summary>
        /// Same REF= or := choice as WriteVariableMemberAssignmentOfOtherMember, for a member of an
        /// array element; used for _ITypeDesc of namespace leaves and of type components.
        /// </summary>
        internal void WriteArrayAssignmentReferencingOtherMember(string stName, SuffixType suffixType, int index, string stMember, string destinationMember)
        {
            if (_useSP15IecVarLib)
            {
                WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} REF= " + GVL_NAME + ".{4};", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, destinationMember);
            }
            else
            {
                WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := " + GVL_NAME + ".{4};", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, destinationMember);
            }
        }
        internal void WriteArrayAssignmentReferencingOtherMember(string stName, SuffixType suffixType, int index, string destinationMember)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := " + GVL_NAME + ".{3};", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), destinationMember);
        }

        /// <summary>
        /// Stores the address of another GVL variable in an array slot, as the attribute pointer
        /// arrays need.
        /// </summary>
        internal void WriteArrayAssignmentReferencingOtherMemberByAddress(string stName, SuffixType suffixType, int index, string destinationMember)
        {
            this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := ADR(" + GVL_NAME + ".{3});", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), destinationMember);
        }

        internal void WriteArrayAssignmentReferencingOtherMemberByAddress(string stName, int index, string destinationMember)
        {
            this.WriteCodeLine("\t" + GVL_NAME + ".{0}[{1}] := ADR(" + GVL_NAME + ".{2});", stName, index.ToString(CultureInfo.InvariantCulture), destinationMember);
        }
        internal void WriteArrayAssignmentReferencingOtherMemberByAddress(string stName, SuffixType suffixType, int index, string stMember, string destinationMember, SuffixType destinationSuffix, int destinationIndex)
        {
            this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR(" + GVL_NAME + ".{4}_{5}[{6}]);", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, destinationMember, destinationSuffix, destinationIndex);
        }
        /// <summary>
        /// Links parallel arrays of the same base name at the same index, for example
        /// "\t__Symbols.T_ComponentsPtr[2] := ADR(__Symbols.T_Components[2]);".
        /// </summary>
        internal void WriteArrayAssignmentReferencingParallelArrayByAddress(string stName, SuffixType suffixType, int index, SuffixType destSuffixType)
        {
            this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := ADR(" + GVL_NAME + ".{0}_{3}[{2}]);", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), destSuffixType);
        }
        /// <summary>
        /// Variant with a separate destination index.
        /// </summary>
        private void WriteArrayAssignmentReferencingParallelArrayByAddress(string stName, SuffixType suffixType, int index, SuffixType destSuffixType, int destIndex)
        {
            this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := ADR(" + GVL_NAME + ".{0}_{3}[{4}]);", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), destSuffixType, destIndex.ToString(CultureInfo.InvariantCulture));
        }
        private void WriteArrayAssignmentReferencingOtherMember(string stName, SuffixType suffixType, int index, string destinationMember, SuffixType attributeSuffix)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := " + GVL_NAME + ".{3}_{4};", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), destinationMember, attributeSuffix);
        }
        private void WriteArrayMemberAssignmentReferencingOtherArray(string stName, SuffixType suffixType, int index, string stMember, string destinationMember, SuffixType destSuffix, int destIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := " + GVL_NAME + ".{4}_{5}[{6}];", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, destinationMember, destSuffix, destIndex.ToString(CultureInfo.InvariantCulture));
        }
        private void WriteArrayMemberAssignmentReferencingOtherArrayByAdress(string stName, SuffixType suffixType, int index, string stMember, string destinationMember, SuffixType destSuffix, int destIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR(" + GVL_NAME + ".{4}_{5}[{6}]);", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, destinationMember, destSuffix, destIndex.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// With GE_V35_13_0 the Itf arrays are declared as POINTER TO SymbolsBaseNode, so their
        /// slots take an address; otherwise they are interface-typed and take the element itself.
        /// WriteChildArrayVariableDeclarations makes the same choice when declaring them.
        /// </summary>
        private void WriteArrayAssignmentReferencingOtherArray(string stName, SuffixType suffixType, int index, string destinationMember, SuffixType destSuffix, int destIndex)
        {
            if (CompilerVersions.GE_V35_13_0)
            {
                this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := ADR(" + GVL_NAME + ".{3}_{4}[{5}]);", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), destinationMember, destSuffix, destIndex.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := " + GVL_NAME + ".{3}_{4}[{5}];", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), destinationMember, destSuffix, destIndex.ToString(CultureInfo.InvariantCulture));
            }
        }
        /// <summary>
        /// Sets a node's father to the scalar root variable name_Root, by address or by value under
        /// the same GE_V35_13_0 rule.
        /// </summary>
        internal void WriteArrayAssignmentOfRoot(string stName, SuffixType suffixType, int index, string stMember, string stFatherName)
        {
            if (CompilerVersions.GE_V35_13_0)
            {
                this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR(" + GVL_NAME + ".{4}_{5});", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, stFatherName, SuffixType.Root);
            }
            else
            {
                this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := " + GVL_NAME + ".{4}_{5};", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, stFatherName, SuffixType.Root);
            }
        }
        /// <summary>
        /// The index is the fifth format argument, placed by {4} inside the brackets.
        /// </summary>
        internal void WriteArrayMemberStringAddressAssignment(string stName, SuffixType suffixType, int index, string stMember, string stString)
        {
            string stEncodedName = EncodeName(stString);
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{4}].{2} := ADR({3});", stName, suffixType, stMember, stEncodedName, index);
        }
        /// <summary>
        /// Sets a node's father to its parent's element in the grandparent's implementation array,
        /// by address or by value under the same GE_V35_13_0 rule.
        /// </summary>
        internal void WriteArrayAssignmentOfTreeNode(string stName, SuffixType suffixType, int index, string stMember, string stFatherName, SuffixType fatherImplSuffix, int fatherImplIndex)
        {
            if (CompilerVersions.GE_V35_13_0)
            {
                this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR(" + GVL_NAME + ".{4}_{5}[{6}]);", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, stFatherName, fatherImplSuffix, fatherImplIndex);
            }
            else
            {
                this.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := " + GVL_NAME + ".{4}_{5}[{6}];", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, stFatherName, fatherImplSuffix, fatherImplIndex);
            }
        }

        /// <summary>
        /// Fills the next type-list slot with a type descriptor and advances the shared counter, so
        /// successive calls fill slots 0, 1, 2 and so on. With _useSP15IecVarLib the slot is a
        /// pointer and gets ADR; otherwise __QUERYINTERFACE stores the descriptor's interface. The
        /// list has AllExportedTypesCount minus the executable count slots, and executable
        /// signatures do not call this.
        /// </summary>
        internal void WriteQueryInterfaceTypeListAssignment(string stName, ref int indexInTypeList)
        {
            if (_useSP15IecVarLib)
            {
                this.WriteCodeLine("\t" + GVL_NAME + ".{1}[{2}] := ADR(" + GVL_NAME + ".{0});", stName, this.TypeListMember, indexInTypeList.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                this.WriteCodeLine("\t__QUERYINTERFACE(" + GVL_NAME + ".{0}, " + GVL_NAME + ".{1}[{2}]);", stName, this.TypeListMember, indexInTypeList.ToString(CultureInfo.InvariantCulture));
            }
            indexInTypeList++;
        }
        #endregion

        internal void WriteAttributeLine(string stName, string value = null, string comment = null)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{attribute ");
            sb.Append(Common.ConverterToIec.GetSingleByteString(stName, true));

            if (!string.IsNullOrEmpty(value))
            {
                sb.Append(" := ");
                sb.Append(Common.ConverterToIec.GetSingleByteString(value, true));
            }
            sb.Append("}");

            if (!string.IsNullOrWhiteSpace(comment))
            {
                sb.Append(" // ");
                string stNew = comment.Replace('\n', ' ').Replace('\r', ' ');
                sb.Append(stNew);
            }

            WriteCodeLine(sb.ToString());
        }
        /// <summary>
        /// Writes the signature-flag attribute with value 1 &lt;&lt; 30, which is 1073741824,
        /// followed by a comment naming the flag.
        /// </summary>
        internal void WriteTopLevelSignatureFlag()
        {
            string comment = "SignatureFlag.TopLevel";
            const int TopLevelFlag = 1 << 30;
            string value = ((int)TopLevelFlag).ToString(CultureInfo.InvariantCulture);
            this.WriteAttributeLine(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, value, comment);
        }
        private void WriteImplicitOn()
        {
            this.WriteCodeLine("{implicit on}");
        }
        private void WriteImplicitOff()
        {
            this.WriteCodeLine("{implicit off}");
        }
        /// <summary>
        /// Warning C0355 is suppressed across the init body and restored at its end.
        /// </summary>
        private void DisableAddressOfBitFieldWarning()
        {
            this.WriteCodeLine("{warning disable C0355}");
        }
        private void RestoreAddressOfBitFieldWarning()
        {
            this.WriteCodeLine("{warning restore C0355}");
        }

        private void WriteGvl()
        {
            _xmlwriter.WriteStartElement("global-interface");
            _xmlwriter.WriteAttributeString("id", XmlConvert.ToString(_instance.GvlGuid));
            _xmlwriter.WriteAttributeString("name", GVL_NAME);
            _xmlwriter.WriteStartElement("interface");

            this.WriteLine();
            this.WriteTopLevelSignatureFlag();
            this.WriteMessageGuidPragma();
            this.WriteImplicitOn();
            // Under latency optimization the GVL gets the no-init-call and
            // recreated-on-online-change attributes; the init program then calls the GVL's init
            // function itself.
            if (_latencyOptimizationEnabled)
            {
                WriteAttributeLine(CompileAttributes.ATTRIBUTE_NO_INIT_CALL);
                WriteAttributeLine(CompileAttributes.ATTRIBUTE_RECREATED_ON_ONLINE_CHANGE);
            }
            this.WriteConstants();
            this.WriteVariableDeclarations();
            if (Model.AnyErrors)
            {
                _xmlwriter.WriteString(MessageGuidPragma + Common.Generic_Compile_Error_Pragma);
            }
            this.WriteImplicitOff();

            _xmlwriter.WriteEndElement();
            _xmlwriter.WriteEndElement();
        }
        /// <summary>
        /// Writes the init program POU. WriteErrors uses the same id and name, and
        /// GenerateLanguageModel calls only one of the two.
        /// </summary>
        private void WriteInitCode()
        {
            _xmlwriter.WriteStartElement("pou");
            _xmlwriter.WriteAttributeString("id", XmlConvert.ToString(_instance.PouGuid));
            _xmlwriter.WriteAttributeString("name", "__Symbols_InitCode");

            this.WriteInitCodeInterface();
            this.WriteInitCodeImplementation();

            _xmlwriter.WriteEndElement();
        }
        private void WriteInitCodeInterface()
        {
            _xmlwriter.WriteStartElement("interface");

            this.WriteLine();
            this.WriteTopLevelSignatureFlag();
            this.WriteMessageGuidPragma();
            // Latency optimization puts the init program in a concurrent after-online-change slot,
            // otherwise it uses slot 1. The after-global-init slot is 500 either way.
            if (_latencyOptimizationEnabled)
            {
                WriteAttributeLine("call_after_online_change_concurrent_slot", "500", "Latency optimized");
            }
            else
            {
                WriteAttributeLine("call_after_online_change_slot", "1");
            }
            WriteAttributeLine("call_after_global_init_slot", "500");
            this.WriteAttributeLine(CompileAttributes.ATTRIBUTE_IGNORE_FOR_FAST_ONLINE_CHANGE_TEST);
            this.WriteImplicitOn();
            WriteCodeLine("PROGRAM {0}", "__Symbols_InitCode");
            this.WriteCodeLine("VAR");
            this.WriteCodeLine("END_VAR");
            this.WriteImplicitOff();

            _xmlwriter.WriteEndElement();
        }
        /// <summary>
        /// Body order: the GVL init call (under latency optimization), type descriptors, the
        /// namespace tree, and last the access object setup, whose Initialize call thus follows
        /// every tree and type assignment.
        /// </summary>
        private void WriteInitCodeImplementation()
        {
            _xmlwriter.WriteStartElement("body");
            this.WriteLine();
            this.WriteMessageGuidPragma();
            this.WriteImplicitOn();
            this.DisableAddressOfBitFieldWarning();

            if (_latencyOptimizationEnabled)
            {
                // The GVL is marked no-init-call in this mode, so its init function is called here
                // with FALSE.
                WriteCodeLine("\t__CALLINITFUNCTION({0}, FALSE);", GVL_NAME);
            }
            this.InitTypeTree();
            this.InitNameSpaceTree();
            this.InitVarAccessRootNode();

            if (Model.AnyErrors)
            {
                _xmlwriter.WriteString(MessageGuidPragma + Common.Generic_Compile_Error_Pragma);
            }

            this.RestoreAddressOfBitFieldWarning();
            this.WriteImplicitOff();

            _xmlwriter.WriteEndElement();
        }
        /// <summary>
        /// A root without children produces no tree init code.
        /// </summary>
        private void InitNameSpaceTree()
        {
            NameSpaceRootNode rootNode = Model.NameSpaceRoot;
            if (rootNode.SortedChildren.Count > 0)
            {
                // we are the only master of the xml writer, otherwise we would need to create a new one...
                InitNameSpaceVisitor visitor = new InitNameSpaceVisitor(this);
                visitor.Visit(rootNode);
            }
        }

        /// <summary>
        /// Walks the namespace tree from the root and writes the assignments that link each node
        /// into its parent's arrays. Each container's fields are written before its children are
        /// visited.
        /// </summary>
        private sealed class InitNameSpaceVisitor : AbstractVisitor, INameSpaceTreeVisitor
        {
            public InitNameSpaceVisitor(TextualLanguageModelWriter writer) : base(writer) { }

            #region INameSpaceTreeVisitor Members
            /// <summary>
            /// The root is a scalar name_Root, and name_RootItf refers to it. Its children pointer
            /// targets name_Itf, its father is 0 and it is marked as a structured node.
            /// </summary>
            public void Visit(NameSpaceRootNode rootNode)
            {
                AbstractNameSpaceContainerNode virtualRootNode = rootNode.VirtualOrRealRootNode;
                string stRootName = virtualRootNode.InstanceBaseName;

                // root
                if (CompilerVersions.GE_V35_13_0)
                {
                    // With GE_V35_13_0 the root interface variable is a pointer and takes the
                    // root's address; otherwise it is assigned the root itself.
                    Writer.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1} := ADR(" + GVL_NAME + ".{0}_{2});", stRootName, SuffixType.RootItf, SuffixType.Root);
                }
                else
                {
                    Writer.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1} := " + GVL_NAME + ".{0}_{2};", stRootName, SuffixType.RootItf, SuffixType.Root);
                }
                Writer.WriteVariableMemberAddressAssignment(stRootName, SuffixType.Root, "_pChildren", stRootName, SuffixType.Itf);
                Writer.WriteVariableMemberAssignment(stRootName, SuffixType.Root, "_iChildCount", virtualRootNode.SortedChildren.Count.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(stRootName, SuffixType.Root, "_Father", "0");
                Writer.WriteVariableMemberStringAddressAssignment(stRootName, SuffixType.Root, "_pstName", virtualRootNode.Name);
                Writer.WriteVariableMemberAssignment(stRootName, SuffixType.Root, "_type", "IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.StructuredNode");
                if (Writer.ExportNamespaceNodeFlags)
                {
                    string stFlag = NamespaceFlagFormatter.GetIecRepresentation(rootNode.NamespaceNodeFlagsValue);
                    Writer.WriteVariableMemberAssignment(stRootName, SuffixType.Root, "_eNamespaceNodeFlags", stFlag);
                }

                if (CompilerVersions.GE_V35_13_0)
                {
                    if (Model.SymbolSetHelper.SymbolSetsConfigured)
                    {
                        // The symbol-set mask is written only with GE_V35_13_0 and configured
                        // symbol sets, here as well as for branches and leaves.
                        Writer.WriteVariableMemberAssignment(stRootName, SuffixType.Root, "_dwSymbolsetMask", rootNode.SymbolSetRootBranchmask.ToString());
                    }
                }

                VisitChildren(virtualRootNode);
            }
            internal void VisitChildren(AbstractNameSpaceContainerNode parent)
            {
                foreach (var child in parent.SortedChildren)
                {
                    child.Visit(this);
                }
            }
            /// <summary>
            /// A branch sits at BranchNodeIndex in its parent's implementation array and at
            /// InterfaceIndex in the parent's Itf array. Its own children hang off node_Itf, and
            /// _iChildCount holds their number. The assertion requires at least one child.
            /// </summary>
            public void Visit(NameSpaceBranchNode node)
            {
                string stFather = node.ParentNode.InstanceBaseName;

                Trace.Assert(node.SortedChildren.Count > 0, "SortedChildCount");
                SuffixType implSuffix = node.ImplementationArraySuffix;
                int implIndex = node.BranchNodeIndex;
                // Fills the parent's interface slot for this branch before writing the branch's
                // own fields.
                Writer.WriteArrayAssignmentReferencingOtherArray(stFather, SuffixType.Itf, node.InterfaceIndex, stFather, node.ImplementationArraySuffix, implIndex);
                Writer.WriteArrayMemberAddressAssignment(stFather, implSuffix, implIndex, "_pChildren", node.InstanceBaseName, SuffixType.Itf);
                Writer.WriteArrayAssignment(stFather, implSuffix, implIndex, "_iChildCount", node.SortedChildren.Count.ToString(CultureInfo.InvariantCulture));
                WriteFatherNodeAssignment(node, stFather, implSuffix, implIndex);
                Writer.WriteArrayMemberStringAddressAssignment(stFather, implSuffix, implIndex, "_pstName", node.Name);
                Writer.WriteArrayAssignment(stFather, implSuffix, implIndex, "_type", "IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.StructuredNode");
                if (Writer.ExportNamespaceNodeFlags)
                {
                    string stFlag = NamespaceFlagFormatter.GetIecRepresentation(node.NamespaceNodeFlagsValue);
                    Writer.WriteArrayAssignment(stFather, implSuffix, implIndex, "_eNamespaceNodeFlags", stFlag);
                }
                // Branch attributes are written only when enabled and the node has runtime
                // comments or attributes; slot i of node_Attributes gets the address of the i-th
                // attribute string.
                if (Writer.WriteAttributesForBranchNodes)
                {
                    if (node.CommentsOrAttributesForRuntimeCount > 0)
                    {
                        Writer.WriteArrayAssignment(stFather, implSuffix, implIndex, "_numOfAttributes", node.CommentsOrAttributesForRuntimeCount.ToString(CultureInfo.InvariantCulture));
                        Writer.WriteArrayMemberAddressAssignment(stFather, implSuffix, implIndex, "_pAttributes", node.InstanceBaseName, SuffixType.Attributes);

                        int i = 0;
                        foreach (var attr in node.CommentsAndAttributesForRuntime)
                        {
                            Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(node.InstanceBaseName, SuffixType.Attributes, i, attr.Id);
                            i++;
                        }
                    }
                }
                if (CompilerVersions.GE_V35_13_0)
                {
                    if (Model.SymbolSetHelper.SymbolSetsConfigured)
                    {
                        Writer.WriteArrayAssignment(stFather, implSuffix, implIndex, "_dwSymbolsetMask", node.SymbolSetBranchMask.ToString());
                    }
                }

                VisitChildren(node);
            }

            /// <summary>
            /// A node under a branch other than the virtual root points at that branch's element in
            /// the grandparent's implementation array; a node directly under the root points at
            /// name_Root. Example: leaf L under branch B, which is at index 0 of root R's array,
            /// gets "_Father := ADR(__Symbols.R_&lt;B's suffix&gt;[0])" with GE_V35_13_0.
            /// </summary>
            private void WriteFatherNodeAssignment(NameSpaceTreeNode node, string father, SuffixType implSuf, int implIdx)
            {
                AbstractNameSpaceContainerNode virtualRootNode = Model.NameSpaceRoot.VirtualOrRealRootNode;
                NameSpaceBranchNode nodeFather = node.ParentNode as NameSpaceBranchNode;
                if (nodeFather != null && nodeFather != virtualRootNode)
                {
                    string stFatherFather = node.ParentNode.ParentNode.InstanceBaseName;
                    Writer.WriteArrayAssignmentOfTreeNode(father, implSuf, implIdx, "_Father", stFatherFather, nodeFather.ImplementationArraySuffix, nodeFather.BranchNodeIndex);
                }
                else
                {
                    Writer.WriteArrayAssignmentOfRoot(father, implSuf, implIdx, "_Father", father);
                }
            }

            public void Visit(NameSpaceVariableNode node)
            {
                WriteNamespaceVariableNodeCommon(node);
            }
            public void Visit(NameSpaceDirectAddressVariableNode node)
            {
                WriteNamespaceVariableNodeCommon(node);
            }
            public void Visit(NameSpaceVariablePropertyNode node)
            {
                WriteNamespaceVariableNodeCommon(node);
            }

            /// <summary>
            /// Shared by plain, direct-address and variable-property leaves: writes the common leaf
            /// fields, then sets _pAddress to the variable's fully qualified identifier.
            /// </summary>
            private void WriteNamespaceVariableNodeCommon<T>(NameSpaceLeafNode<T> node)
                where T:AbstractExportedVariable
            {
                string stFather = node.ParentNode.InstanceBaseName;
                SuffixType implSuf = node.ImplementationArraySuffix;
                int implIdx = node.LeafNodeIndex;

                WriteCommonLeafNodeInitialization(node, stFather, implSuf, implIdx, false);
                string stFqvar = node.Variable.GetFullyQualifiedVariableIdentifier();
                var refSignature = node.Variable.ExportedTypesSignature as ExportedReferenceSignature;
                // Non-cyclic references take __REFADR; cyclic references and all other types take
                // ADR.
                if (refSignature != null && !refSignature.CreatesCycle)
                {
                    Writer.WriteArrayMemberReferenceAddressAssignmentOfFullyQualifiedInstance(stFather, implSuf, implIdx, "_pAddress", stFqvar);
                }
                else
                {
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(stFather, implSuf, implIdx, "_pAddress", stFqvar);
                }
            }
            /// <summary>
            /// Writes the fields every leaf needs: interface slot, father, name, type descriptor,
            /// access rights, optional symbol-set masks, runtime attributes when OPC UA is
            /// supported, and namespace flags under the conditions below. forceNodeFlags is true
            /// for call properties under PropertyFixForSp10.
            /// </summary>
            private void WriteCommonLeafNodeInitialization(NameSpaceLeafNode node, string father, SuffixType implSuf, int implIdx, bool forceNodeFlags)
            {
                Writer.WriteArrayAssignmentReferencingOtherArray(father, SuffixType.Itf, node.InterfaceIndex, father, node.ImplementationArraySuffix, implIdx);
                WriteFatherNodeAssignment(node, father, implSuf, implIdx);
                Writer.WriteArrayMemberStringAddressAssignment(father, implSuf, implIdx, "_pstName", node.Name);
                // _ITypeDesc links the leaf to the descriptor of its variable's exported type.
                Writer.WriteArrayAssignmentReferencingOtherMember(father, implSuf, implIdx, "_ITypeDesc", node.Variable.ExportedTypesSignature.InstanceBaseName);
                Writer.WriteArrayAssignment(father, implSuf, implIdx, "_accessRights", ((int)node.Variable.EffectiveAccess).ToString(CultureInfo.InvariantCulture));
                if (CompilerVersions.GE_V35_13_0)
                {
                    if (Model.SymbolSetHelper.SymbolSetsConfigured)
                    {
                        UInt32 bitmask = 0;
                        // The symbol-set mask is the union of the three masks: read 1, write 2 and
                        // execute 0 give 3.
                        bitmask |= node.ReadMask | node.WriteMask | node.ExecuteMask;

                        Writer.WriteArrayAssignment(father, implSuf, implIdx, "_dwSymbolsetMask", bitmask.ToString());
                        Writer.WriteArrayAssignment(father, implSuf, implIdx, "_dwReadMask", node.ReadMask.ToString());
                        Writer.WriteArrayAssignment(father, implSuf, implIdx, "_dwWriteMask", node.WriteMask.ToString());
                        Writer.WriteArrayAssignment(father, implSuf, implIdx, "_dwExecuteMask", node.ExecuteMask.ToString());
                    }
                }

                int cCount = 0;
                if (Writer.Model.SupportOpcua)
                {
                    if (node.Variable.CommentsAndAttributes != null)
                    {
                        cCount = node.Variable.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                    }
                }

                if (cCount > 0)
                {
                    Writer.WriteArrayAssignment(father, implSuf, implIdx, "_numOfAttributes", cCount.ToString(CultureInfo.InvariantCulture));
                    Writer.WriteArrayMemberAddressAssignment(father, implSuf, implIdx, "_pAttributes", node.Variable.InstanceBaseName, SuffixType.Attributes);

                    int i = 0;
                    foreach (var attr in node.Variable.CommentsAndAttributes.AttributesAndCommentsRuntime)
                    {
                        Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(node.Variable.InstanceBaseName, SuffixType.Attributes, i, attr.Id);
                        i++;
                    }
                }
                // Hidden children force the namespace flags from compiler 3.5.15, even when flag
                // export is otherwise off. A node without flags gets no flags entry.
                bool fHasHiddenChildren=node.ParentNode.HasHiddenChildren && CompilerVersions.GE_V35_15_0;
                if ((Writer.ExportNamespaceNodeFlags || forceNodeFlags || fHasHiddenChildren) && node.NamespaceNodeFlagsValue!=NamespaceNodeFlags.None)
                {
                    Writer.WriteArrayAssignment(father, implSuf, implIdx, "_eNamespaceNodeFlags", NamespaceFlagFormatter.GetIecRepresentation(node.NamespaceNodeFlagsValue));
                }

            }

            /// <summary>
            /// A call property's _pAddress points at its PropertyInfo element, whose ppfGet and
            /// ppfSet hold the accessor addresses. Each accessor is set only if the effective
            /// access allows reading or writing.
            /// </summary>
            public void Visit(NameSpaceCallPropertyNode node)
            {
                string stFather = node.ParentNode.InstanceBaseName;
                SuffixType implSuf = node.ImplementationArraySuffix;
                int implIdx = node.LeafNodeIndex;
                int propIdx = node.PropertyNodeIndex;
                // Common leaf fields, with namespace flags forced under PropertyFixForSp10.
                WriteCommonLeafNodeInitialization(node, stFather, implSuf, implIdx, Writer.Model.PropertyFixForSp10);
                Writer.WriteArrayMemberAssignmentReferencingOtherArrayByAdress(stFather, implSuf, implIdx, "_pAddress", stFather, SuffixType.PropertyInfo, propIdx); 

                var fqvp = node.VariableTyped.GetFullyQualifiedVariablePrefix();
                // One builder serves both accessors: with prefix "P." and name Speed the getter is
                // "P.__getSpeed", then the length is reset to the prefix to build "P.__setSpeed".
                StringBuilder sb = new StringBuilder(fqvp.Length + 5 + node.Variable.Name.Length);
                sb.Append(fqvp);
                
                // get property
                if((node.Variable.EffectiveAccess & SymbolAccess.Read) != 0)
                {
                    System.Diagnostics.Debug.Assert(node.Variable.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET));
                    sb.Append("__get");
                    sb.Append(node.Variable.Name);
                    string fqap=sb.ToString();
                    // ppfGet
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(stFather, SuffixType.PropertyInfo, propIdx, "ppfGet", fqap);
                }
                
                // set property
                if((node.Variable.EffectiveAccess & SymbolAccess.Write) != 0)
                {
                    System.Diagnostics.Debug.Assert(node.Variable.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET));
                    sb.Length=fqvp.Length;
                    sb.Append("__set");
                    sb.Append(node.Variable.Name);
                    string fqap=sb.ToString();
                    // ppfSet
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(stFather, SuffixType.PropertyInfo, propIdx, "ppfSet", fqap);
                }
            }

            #endregion
        }

        /// <summary>
        /// Visits the exported types in the same order DeclarationVisitor declares them (sorted
        /// from GE_V35_8_0 on). A single visitor is used, so its type-list counter runs across all
        /// types.
        /// </summary>
        private void InitTypeTree()
        {
            var leaves = (CompilerVersions.GE_V35_8_0) ? Model.AllExportedTypesSorted : Model.AllExportedTypesUnsorted;

            // True only when a runtime version is known and is at least
            // s_RuntimeVersionWithEnumTypeMapping; it suppresses enum base type warnings when all
            // the enum's values fit in 32 bits.
            bool bRuntimeGE3_5_19_0 = (null != _runtimeVersion) && TextualLanguageModelWriter.s_RuntimeVersionWithEnumTypeMapping <= _runtimeVersion; // runtime greater equal than 3.5.19.0

            var visitor = new InitTypeTreeVisitor(this, bRuntimeGE3_5_19_0);
            foreach (var leaf in leaves)
            {
                leaf.Visit(visitor);
            }

        }

        /// <summary>
        /// Fills the access object: checksum, application name, type list, call glue hooks, feature
        /// flags and symbol sets. It then calls Initialize with the root interface, or with zeros
        /// for an empty tree.
        /// </summary>
        private void InitVarAccessRootNode()
        {
            NameSpaceRootNode rootNode = Model.NameSpaceRoot;
            WriteVariableMemberAssignment(VarAccessMember, "SymbolConfigCrc", Model.ChecksumCrc32.ToString(CultureInfo.InvariantCulture));
            if (CompilerVersions.GE_V35_13_0)
            {
                string stEncodedAppName = EncodeName(Model.AppName);
                WriteVariableMemberAssignment(VarAccessMember, "ApplicationName", "ADR(" + stEncodedAppName + ")");
            }
            if (Model.SupportOpcua)
            {
                // Executables are not in the type list, so they are subtracted; the declaration
                // uses the same difference, with a minimum of 1.
                int typeCount = Model.AllExportedTypesCount - Model.ExportedExecutableTypes.Count;
                WriteVariableMemberAssignment(VarAccessMember, "SymbolconfigNumOfTypes", typeCount.ToString(CultureInfo.InvariantCulture));
                WriteVariableMemberAddressAssignment(VarAccessMember, "SymbolconfigTypeList", TypeListMember);
                // Gives the access object the glue function's address, the call-typedesc array and
                // the number of exported executables.
                if (_writeExecutables && Model.ExportedExecutableTypes.Count > 0)
                {
                    WriteCodeLine("\t{0}._callExecutorFunction := ADR({1});", VarAccessMember, CALL_GLUE_FUNCTION);
                    WriteCodeLine("\t{0}._methodCallTypeDescs := ADR({1}.{2});", VarAccessMember, GVL_NAME, CALL_TYPEDESC_ARRAY);
                    WriteCodeLine("\t{0}._numberOfMethodCallTypeDescs := {1};", VarAccessMember, Model.ExportedExecutableTypes.Count.ToString(CultureInfo.InvariantCulture));
                }
            }
            if (Model.IncludeContentFeatureFlagsInRuntime)
            {
                // Only the low 16 bits of the flags go to the runtime: effective flags 0x12345 are
                // written as 16#2345, followed by the enum's text in a comment.
                SymbolConfigContentFeatureFlags featureFlags = Model.EffectiveContentFeatureFlags & (SymbolConfigContentFeatureFlags)0xFFFF;
                uint featureFlagsValue = (uint)featureFlags;
                string featureFlagsText = featureFlags.ToString();
                WriteCodeLine("\t{0}._bContentFeatureFlagsAreSet := TRUE;", VarAccessMember);
                WriteCodeLine("\t{0}._eContentFeatureFlags := 16#{1:X}; (* {2} *)", VarAccessMember, featureFlagsValue, featureFlagsText);
            }
            if (CompilerVersions.GE_V35_13_0)
            {
                if (Model.SymbolSetHelper.SymbolSetsConfigured)
                {
                    string[] symbolSetInit = Model.SymbolSetHelper.GetSymbolSetArrayInitForLM();
                    // The helper's array holds name/bit pairs: ["A", "1", "B", "2"] fills slots 0
                    // and 1 with names 'A' and 'B' and bits 1 and 2. The names are inserted
                    // between quotes unchanged.
                    for (int i = 0, setIndex = 0; i < symbolSetInit.Length; i += 2, setIndex++)
                    {
                        WriteCodeLine("\t{0}.{1}[{2}].pszSymbolsSetName := ADR('{3}');", GVL_NAME, SymbolSetMember, setIndex, symbolSetInit[i]);
                        WriteCodeLine("\t{0}.{1}[{2}].dwSymbolsSetBit := {3};", GVL_NAME, SymbolSetMember, setIndex, symbolSetInit[i + 1]);
                    }
                    WriteCodeLine("\t{0}.{1}._symbolsSets := ADR({2});", GVL_NAME, VarAccessMember, SymbolSetMember);
                    WriteCodeLine("\t{0}.{1}._numberOfSymbolSets := {2};", GVL_NAME, VarAccessMember, Model.SymbolSetHelper.GetNumberofRegisteredSymbolSets());
                }
                else
                {
                    WriteCodeLine("\t{0}.{1}._symbolsSets := 0;", GVL_NAME, VarAccessMember);
                    WriteCodeLine("\t{0}.{1}._numberOfSymbolSets := 0;", GVL_NAME, VarAccessMember);
                }
            }
            // Initialize gets 0, 0 for an empty namespace; otherwise it gets the root interface's
            // address and a count of 1.
            if (rootNode.SortedChildren.Count == 0)
            {
                WriteCodeLine("\t" + GVL_NAME + "." + VarAccessMember + ".Initialize(0,0);");
            }
            else
            {
                WriteCodeLine("\t" + GVL_NAME + "." + VarAccessMember + ".Initialize(ADR(" + GVL_NAME + ".{0}_{1}),1);", rootNode.VirtualOrRealRootNode.InstanceBaseName, SuffixType.RootItf);
            }
            // Under latency optimization the init program ends by leaving access on the access
            // object.
            if (_latencyOptimizationEnabled)
            {
                WriteCodeLine("\t" + GVL_NAME + "." + VarAccessMember + ".VarAccLeaveAccess();");
            }
        }

        /// <summary>
        /// Under latency optimization, writes the program that runs before online change. It reads
        /// the GVL signature from the application's reference compile context and checks each
        /// non-constant variable not named like VAR_ACCESS_BASE_NAME. If GVLEntries says the
        /// variable must be deleted, or it has the NoCopy flag, FB_Exit(TRUE) is called on its
        /// copy, or on each element of a one-dimensional array with literal bounds. No POU is
        /// written when the context or signature is unavailable.
        /// </summary>
        private void WriteExitCode()
        {
            if (!_latencyOptimizationEnabled)
            {
                return;
            }
            // The guid of the application that owns the GVL: this object for a separate
            // application, otherwise the parent application.
            Guid applicationGuid = Model.GenerateAsSeparateApplication ? Model.ObjectGuid : Model.ApplicationMos.ObjectGuid;
            Guid pouGuid = Model.Instance.GetPrepareOnlineChangePouGuid(applicationGuid);
            ICompileContext17 referenceContext = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable(applicationGuid) as ICompileContext17;
            if (referenceContext == null)
            {
                return;
            }
            // The literal matches GVL_NAME; a reference context without this signature gives no
            // exit program.
            ISignature gvlSignature = referenceContext.GetSignature("__Symbols");
            if (gvlSignature == null)
            {
                return;
            }

            _xmlwriter.WriteStartElement("pou");
            _xmlwriter.WriteAttributeString("id", XmlConvert.ToString(pouGuid));
            _xmlwriter.WriteAttributeString("name", "__SymbolConfigPrepareOnlineChange");
            _xmlwriter.WriteStartElement("interface");
            WriteTopLevelSignatureFlag();
            WriteAttributeLine("call_before_online_change_concurrent_slot", "500", "Latency optimized");
            WriteAttributeLine(CompileAttributes.ATTRIBUTE_IGNORE_FOR_FAST_ONLINE_CHANGE_TEST);
            WriteImplicitOn();
            WriteCodeLine("PROGRAM __SymbolConfigPrepareOnlineChange");
            WriteCodeLine("VAR");
            WriteCodeLine("END_VAR");
            WriteCodeLine("VAR_TEMP");
            WriteCodeLine("\ti:int;");
            WriteCodeLine("END_VAR");
            WriteImplicitOff();
            _xmlwriter.WriteEndElement(); // interface

            _xmlwriter.WriteStartElement("body");
            WriteMessageGuidPragma();
            WriteImplicitOn();
            // The generated code enters access on the copied access object before any FB_Exit
            // call.
            WriteCodeLine("__Copy." + GVL_NAME + ".__varAccess.VarAccEnterAccess();");
            SymbolConfigGvlEntryDict entries = GVLEntries;
            foreach (IVariable variable in gvlSignature.All)
            {
                // Constants and the access object itself never get exit calls.
                if (variable.HasFlag(VarFlag.Constant) || variable.Name.Equals(VAR_ACCESS_BASE_NAME, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                ICompiledType compiledType = variable.CompiledType;
                string stType = compiledType.ToString();
                // A variable is kept only if it must be deleted or carries NoCopy; other variables
                // get no exit call.
                if (!entries.NeedsToBeDeleted(variable.OrgName, stType, -1) && !variable.HasFlag(VarFlag.NoCopy))
                {
                    continue;
                }
                if (compiledType.Class == TypeClass.Userdef)
                {
                    ISignature[] subSignatures = GetSignatureForType(referenceContext, compiledType).SubSignatures;
                    if (subSignatures != null)
                    {
                        foreach (ISignature subSignature in subSignatures)
                        {
                            // A user type qualifies only if one of its method sub-signatures is
                            // named exactly "FB_EXIT"; one call is written and the search stops.
                            if (subSignature.POUType == Operator.Method && subSignature.Name.Equals("FB_EXIT"))
                            {
                                WriteCodeLine("__Copy." + GVL_NAME + ".{0}.FB_Exit(TRUE);", variable.OrgName);
                                break;
                            }
                        }
                    }
                }
                else if (compiledType.Class == TypeClass.Array && compiledType.BaseType.Class == TypeClass.Userdef)
                {
                    IArrayType arrayType = compiledType as IArrayType;
                    // Arrays qualify only with one dimension and literal bounds, so the FOR loop
                    // can use the numbers directly; bounds 0 and 9 give "FOR i := 0 to 9 DO".
                    if (arrayType != null && arrayType.Dimensions.Length == 1 && arrayType.Dimensions[0].LowerBorder is ILiteralExpression && arrayType.Dimensions[0].UpperBorder is ILiteralExpression)
                    {
                        long lowerBorder = ((ILiteralExpression)arrayType.Dimensions[0].LowerBorder).LongValue;
                        long upperBorder = ((ILiteralExpression)arrayType.Dimensions[0].UpperBorder).LongValue;
                        // Requiring lowerBorder <= upperBorder means single-element arrays are
                        // exited too.
                        if (lowerBorder <= upperBorder)
                        {
                            ISignature[] subSignatures = GetSignatureForType(referenceContext, compiledType.BaseType).SubSignatures;
                            if (subSignatures != null)
                            {
                                foreach (ISignature subSignature in subSignatures)
                                {
                                    if (subSignature.POUType == Operator.Method && subSignature.Name.Equals("FB_EXIT"))
                                    {
                                        WriteCodeLine("FOR i := {0} to {1} DO", lowerBorder.ToString(CultureInfo.InvariantCulture), upperBorder.ToString(CultureInfo.InvariantCulture));
                                        WriteCodeLine("__COPY." + GVL_NAME + ".{0}[i].FB_Exit(TRUE);", variable.OrgName);
                                        WriteCodeLine("END_FOR");
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            WriteImplicitOff();
            _xmlwriter.WriteEndElement(); // body
            _xmlwriter.WriteEndElement(); // pou
        }

        /// <summary>
        /// Looks up the user type's signature by id in the given context, then in each parent
        /// context in turn. Returns the first hit, or null when no context has it.
        /// </summary>
        private static ISignature GetSignatureForType(ICompileContext17 referenceContext, ICompiledType compiledType)
        {
            ISignature signature = null;
            do
            {
                // The cast requires a user-defined type; the loop then climbs to the parent
                // context.
                signature = referenceContext.GetSignatureById(((IUserdefType)compiledType).SignatureId);
                referenceContext = referenceContext.ParentContext;
            }
            while (signature == null && referenceContext != null);
            return signature;
        }

        /// <summary>
        /// Runtime version from which the enum base type warning is dropped when all values fit in
        /// Int32.
        /// </summary>
        private static readonly Version s_RuntimeVersionWithEnumTypeMapping = new Version(3, 5, 19, 0); // runtime greater equal than 3.5.19.0
        /// <summary>
        /// Writes the init assignments for each exported type descriptor and, through
        /// IExportedTypeMemberVisitor, for each member's component entry. User types visit their
        /// members before writing their own fields.
        /// </summary>
        [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Normally the visitor pattern violates the class coupling metric")]
        private sealed class InitTypeTreeVisitor : AbstractVisitor, IExportedTypeSignatureVisitor, IExportedTypeMemberVisitor
        {
            /// <summary>
            /// Decides whether enum values come from the signature's literal values before falling
            /// back to member initializers.
            /// </summary>
            private	readonly bool _fix_enum_literals = CompilerVersions.GE_V35_6_40;
            private readonly bool _bRuntimeGE3_5_19_0;
            /// <summary>
            /// Next free type-list slot, shared by all visits so that each browseable type gets a
            /// distinct, consecutive index.
            /// </summary>
            private int _indexInBrowseableTypeList;

            public InitTypeTreeVisitor(TextualLanguageModelWriter writer, bool bRuntimeGE3_5_19_0)
                :base(writer)
            {
                _bRuntimeGE3_5_19_0 = bRuntimeGE3_5_19_0;
            }

            #region ExportedTypesignatureVisitor Members
            /// <summary>
            /// Fields common to simple descriptors: type class, size, swap size and, with OPC UA, a
            /// type-list slot.
            /// </summary>
            private void AssignBasicValues(ExportedTypesSignature exportSignature)
            {
                string name = exportSignature.InstanceBaseName;
                Writer.WriteVariableMemberAssignment(name, "_typeClass", QualifyTypeClass(exportSignature));
                Writer.WriteVariableMemberAssignment(name, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(name, "_dwSwapSize", exportSignature.OutputSwapSize.ToString(CultureInfo.InvariantCulture));
                if (Model.SupportOpcua)
                {
                    Writer.WriteQueryInterfaceTypeListAssignment(name, ref _indexInBrowseableTypeList);
                }
            }
            public void Visit(ExportedInterfaceUnionSignature exportSignature)
            {
                this.AssignBasicValues(exportSignature);
            }
            public void Visit(ExportedPointerSignature exportSignature)
            {
                this.AssignBasicValues(exportSignature);
            }
            /// <summary>
            /// With GenerateSubrangeType the descriptor also carries its name, base type and
            /// borders as LWORD. Otherwise it is written like a simple type, matching the
            /// declaration choice between TypeDesc_Subrange and TypeDesc_Simple.
            /// </summary>
            public void Visit(ExportedSubrangeSignature exportSignature)
            {
                if (Model.GenerateSubrangeType)
                {
                    string name = exportSignature.InstanceBaseName;
                    Writer.WriteVariableMemberAssignment(name, "_typeClass", QualifyTypeClass(exportSignature));
                    Writer.WriteVariableMemberAssignment(name, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                    Writer.WriteVariableMemberAssignment(name, "_dwSwapSize", exportSignature.OutputSwapSize.ToString(CultureInfo.InvariantCulture));
                    string typeName = exportSignature.GetFullQualifiedInstanceIdentifier(null);
                    Writer.WriteVariableMemberStringAddressAssignment(name, "_pszName", typeName);
                    Writer.WriteVariableMemberAssignmentOfOtherMember(name, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);

                    Writer.WriteVariableMemberLWordValueAssignment(name, "_lwLowerBorder", Common.IecStringForLiteralValue(exportSignature.LowerBorder));
                    Writer.WriteVariableMemberLWordValueAssignment(name, "_lwUpperBorder", Common.IecStringForLiteralValue(exportSignature.UpperBorder));

                    if (Model.SupportOpcua)
                    {
                        Writer.WriteQueryInterfaceTypeListAssignment(name, ref _indexInBrowseableTypeList);
                    }
                }
                else
                {
                    this.AssignBasicValues(exportSignature);
                }
            }
            public void Visit(ExportedSimpleSignature exportSignature)
            {
                this.AssignBasicValues(exportSignature);
            }
            /// <summary>
            /// Base types for which exporting the enum with OPC UA can raise a warning.
            /// </summary>
            private static bool IsUnsupportedEnumBaseType(TypeClass tcBaseType)
            {
                if (tcBaseType == TypeClass.LInt || tcBaseType == TypeClass.ULInt || tcBaseType == TypeClass.UDInt ||
                    tcBaseType == TypeClass.LWord || tcBaseType == TypeClass.DWord)
                    return true;
                else
                    return false;
            }
            /// <summary>
            /// True only for signed or unsigned literals within Int32. Signed -5 passes, unsigned
            /// 3000000000 fails because it exceeds 2147483647, and null or any other kind fails.
            /// </summary>
            private static bool IsEnumValueValidInt32(ILiteralValue litVal)
            {
                if (litVal == null)
                    return false;

                switch (litVal.KindOf)
                {
                    case KindOfLiteral.Signed:
                        if (litVal.SignedLong < Int32.MinValue || litVal.SignedLong > Int32.MaxValue)
                            return false;
                        return true;
                    case KindOfLiteral.Unsigned:
                        if (litVal.UnsignedLong > Int32.MaxValue)
                            return false;
                        return true;
                    default:
                        return false;
                }
            }
            /// <summary>
            /// An empty value list counts as valid.
            /// </summary>
            private static bool AreAllEnumValuesValidInt32(ExportedEnumSignature enumSignature)
            {
                foreach(var enumVal in enumSignature.InitialValues)
                {
                    if (!IsEnumValueValidInt32(enumVal))
                        return false;
                }
                return true;
            }
            private void AddUnsupportedEnumBaseTypeWarning(ExportedEnumSignature enumSignature)
            {
                TypeClass tcBaseType = enumSignature.BaseSignature.EffectiveType.TypeClass;
                if (IsUnsupportedEnumBaseType(tcBaseType) && Writer.Model.SupportOpcua)
                {
                    string stMessage = String.Format(Strings.SymbolConfig_Warning_UnsupportedEnumBaseType, enumSignature.Name, tcBaseType.ToString());
                    string stPragma = String.Format("{{p {0}}}{{warning '{1}' show_compile}}", enumSignature.EnumMembers[0].SourcePosition.Position, stMessage);
                    if (!AreAllEnumValuesValidInt32(enumSignature) || !_bRuntimeGE3_5_19_0)
                    {
                        Writer.WriteCodeLine(stPragma);
                    }
                }
            }

            [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No more refactoring in the old SymbolConfiguration")]
            public void Visit(ExportedEnumSignature exportSignature)
            {
                this.AddUnsupportedEnumBaseTypeWarning(exportSignature);

                string stFather = exportSignature.InstanceBaseName;
                // The class is taken from the base signature, not from the enum itself.
                Writer.WriteVariableMemberAssignment(stFather, "_typeClass", QualifyTypeClass(exportSignature.BaseSignature));
                Writer.WriteVariableMemberAssignment(stFather, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(stFather, "_dwSwapSize", exportSignature.OutputSwapSize.ToString(CultureInfo.InvariantCulture));
                if (Model.SupportOpcua)
                {
                    string stQualifiedTypeName = exportSignature.GetFullQualifiedInstanceIdentifier(null);
                    Writer.WriteVariableMemberStringAddressAssignment(stFather, "_pszName", stQualifiedTypeName);
                    Writer.WriteQueryInterfaceTypeListAssignment(stFather, ref _indexInBrowseableTypeList);
                    WriteTypeAttributeListIf(exportSignature.CommentsAndAttributes, stFather);
                }
                IVariable[] enumMembers = exportSignature.EnumMembers;
                // The value count is written even when zero; the value table pointer is written
                // only when members exist.
                Writer.WriteVariableMemberAssignment(stFather, "_numOfEnumValues", enumMembers.Length.ToString(CultureInfo.InvariantCulture));
                if (enumMembers.Length > 0)
                {
                    Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(stFather, "_enumValues", stFather, SuffixType.EnumMembers);
                    for (int index = 0; index < enumMembers.Length; index++)
                    {
                        IVariable member = enumMembers[index];
                        string initialStr = null;
                        // Value text is the signature's literal when _fix_enum_literals holds and
                        // one exists, otherwise the member's initializer text, otherwise "0".
                        if (_fix_enum_literals && exportSignature.InitialValues[index] != null)
                        {
                            initialStr = Common.IecStringForLiteralValue(exportSignature.InitialValues[index]);
                        }
                        if (initialStr == null)
                        {
                            if (member.Initial != null)
                            {
                                initialStr = member.Initial.ToString();
                            }
                            else
                            {
                                initialStr = "0";
                            }
                        }
                        // Each value is stored as an LWORD, together with the address of the
                        // member's original name.
                        Writer.WriteArrayMemberLWordValueAssignment(stFather, SuffixType.EnumMembers, index, "value", initialStr);
                        Writer.WriteArrayMemberStringAddressAssignment(stFather, SuffixType.EnumMembers, index, "pValueName", member.OrgName);
                    }
                }
                if (Model.SupportOpcua && exportSignature.MemberCommentsAndAttributes != null)
                {
                    // Member attribute lists are written only if some member has runtime
                    // attributes. Example: member 2 of E with 3 attributes sets
                    // E_EnumMemberAttributes[2].nNumOfAttributes := 3 and its pAttributes :=
                    // ADR(E_EnumMemberAttributes_2), then fills slots 0 to 2 of that array with
                    // the attribute addresses.
                    if (exportSignature.MemberCommentsAndAttributes.Any(e => e != null && e.AttributesAndCommentsCountRuntime > 0))
                    {
                        Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(stFather, "_pEnumAttributes", stFather, SuffixType.EnumMemberAttributes);
                        for (int index = 0; index < exportSignature.MemberCommentsAndAttributes.Length; index++)
                        {
                            var member = exportSignature.MemberCommentsAndAttributes[index];
                            if (member != null)
                            {
                                int count = member.AttributesAndCommentsCountRuntime;
                                if (count != 0)
                                {
                                    string stMember = string.Format(CultureInfo.InvariantCulture, "{0}_{1}[{2}]", stFather, SuffixType.EnumMemberAttributes, index);
                                    Writer.WriteVariableMemberAssignment(stMember, "nNumOfAttributes", count.ToString(CultureInfo.InvariantCulture));
                                    string stAddrArray = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", stFather, SuffixType.EnumMemberAttributes, index);
                                    Writer.WriteVariableMemberAddressAssignment(stMember, "pAttributes", stAddrArray);
                                    int i = 0;
                                    foreach (var attr in member.AttributesAndCommentsRuntime)
                                    {
                                        Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(stAddrArray, i, attr.Id);
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// From GE_V35_15_0 on, a cyclic reference gets only the basic fields. Otherwise the
            /// descriptor is flagged as a reference and linked to its base type, and gets nesting
            /// depth and name with ReferenceFixForSp11.
            /// </summary>
            public void Visit(ExportedReferenceSignature exportSignature)
            {
                if (CompilerVersions.GE_V35_15_0 && exportSignature.CreatesCycle)
                {
                    AssignBasicValues(exportSignature);
                    return;
                }

                string stFather = exportSignature.InstanceBaseName;
                AssignBasicValues(exportSignature);
                Writer.WriteVariableMemberAssignment(stFather, "_typeFlags", "IecVarAccessLibrary.SymbolicVarsBase.TypeFlags.TYPEFLAG_REFERENCE");
                Writer.WriteVariableMemberAssignmentOfOtherMember(stFather, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                if (Model.ReferenceFixForSp11)
                {
                    Writer.WriteVariableMemberAssignment(stFather, "_maxNestingDepth", exportSignature.MaxPropertyReferenceNestingDepth.ToString(CultureInfo.InvariantCulture));
                    string qualifiedName="REFERENCE TO " + exportSignature.BaseSignature.GetFullQualifiedInstanceIdentifier(null);
                    Writer.WriteVariableMemberStringAddressAssignment(stFather, "_pszName", qualifiedName);
                }
            }
            /// <summary>
            /// Alias descriptors take their size, qualified name and the base descriptor's address;
            /// with OPC UA they also get a type-list slot and attributes.
            /// </summary>
            public void Visit(ExportedAliasTypeSignature exportSignature)
            {
                string stAlias = exportSignature.InstanceBaseName;
                Writer.WriteVariableMemberAssignment(stAlias, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                string stQualifiedName = exportSignature.GetFullQualifiedInstanceIdentifier(null);
                Writer.WriteVariableMemberStringAddressAssignment(stAlias, "_pszName", stQualifiedName);
                Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(stAlias, "_pIBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                if (Model.SupportOpcua)
                {
                    Writer.WriteQueryInterfaceTypeListAssignment(stAlias, ref _indexInBrowseableTypeList);
                    WriteTypeAttributeListIf(exportSignature.CommentsAndAttributes, stAlias);
                }
            }


            /// <summary>
            /// Visits the members first, which writes their component entries, then the type's own
            /// fields, and returns the descriptor name. The type class combines the TypeClass
            /// constant and the POU class constant with an OR on their UINT values.
            /// </summary>
            private string WriteUserDefTypeSignature(AbstractExportedUserDefTypeSignature exportSignature, string pouType)
            {
                foreach (var member in exportSignature.ExportedMembers)
                {
                    member.Visit(this);
                }

                string stFather = exportSignature.InstanceBaseName;
                string typeClass = QualifyTypeClass(exportSignature);
                // With typeClass T and pouType P this gives "UINT_TO_INT(INT_TO_UINT(T) OR
                // INT_TO_UINT(P))".
                string stCombinedTypeClass = string.Format("UINT_TO_INT(INT_TO_UINT({0}) OR INT_TO_UINT({1}))", typeClass, pouType);
                Writer.WriteVariableMemberAssignment(stFather, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(stFather, "_dwNativeSize", exportSignature.NativeSize.ToString(CultureInfo.InvariantCulture));
                if (Model.SupportOpcua)
                {
                    Writer.WriteVariableMemberAssignment(stFather, "_typeClass", stCombinedTypeClass);
                    string stQualifiedTypeName = exportSignature.GetFullQualifiedInstanceIdentifier(null);
                    Writer.WriteVariableMemberStringAddressAssignment(stFather, "_pszName", stQualifiedTypeName);
                    Writer.WriteQueryInterfaceTypeListAssignment(stFather, ref _indexInBrowseableTypeList);
                    if (exportSignature.BaseSignature != null)
                    {
                        Writer.WriteVariableMemberAssignmentOfOtherMember(stFather, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                    }
                    WriteTypeAttributeListIf(exportSignature.CommentsAndAttributes, stFather);
                }
                this.WriteMemberComponentLists(exportSignature, stFather);
                return stFather;
            }
            /// <summary>
            /// _Components points at name_ComponentsPtr, or is 0 when there are no members. With
            /// GenerateSortedTypeMemberList the sorted list reuses that array if the members are
            /// already alphabetical; otherwise name_SortedComponentsPtr is filled. Example: members
            /// Z at 0 and A at 1 give SortedComponentsPtr[0] := ADR(Components[1]) and [1] :=
            /// ADR(Components[0]).
            /// </summary>
            private void WriteMemberComponentLists(AbstractExportedUserDefTypeSignature exportSignature, string name)
            {
                int memberCount = exportSignature.ExportedMemberCount;
                Writer.WriteVariableMemberAssignment(name, "_iComponents", memberCount.ToString(CultureInfo.InvariantCulture));
                if (memberCount > 0)
                {
                    Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(name, "_Components", name, SuffixType.ComponentsPtr);
                }
                else
                {
                    Writer.WriteVariableMemberAssignment(name, "_Components", "0");
                }
                if (Writer.Model.GenerateSortedTypeMemberList)
                {
                    if (memberCount == 0)
                    {
                        Writer.WriteVariableMemberAssignment(name, "_SortedComponents", "0");
                    }
                    else
                    {
                        if (exportSignature.MembersAreAlphabeticallySortedByChance)
                        {
                            Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(name, "_SortedComponents", name, SuffixType.ComponentsPtr);
                        }
                        else
                        {
                            Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(name, "_SortedComponents", name, SuffixType.SortedComponentsPtr);

                            int sortIndex = 0;
                            foreach (var member in exportSignature.AlphabeticallySortedTypeMembers)
                            {
                                Writer.WriteArrayAssignmentReferencingParallelArrayByAddress(exportSignature.InstanceBaseName, SuffixType.SortedComponentsPtr, sortIndex, SuffixType.Components, member.IndexInComponentTable);
                                sortIndex++;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Does nothing without OPC UA, without attribute info or with a zero count. Otherwise
            /// it sets the count, points _pAttributes at name_Attributes and fills one slot per
            /// attribute id.
            /// </summary>
            private void WriteTypeAttributeListIf(CommentAndAttributeInfo cas, string name)
            {
                if (!Writer.Model.SupportOpcua)
                    return;
                if (cas == null)
                    return;
                int count = cas.AttributesAndCommentsCountRuntime;
                if (count == 0)
                    return;

                Writer.WriteVariableMemberAssignment(name, "_numOfAttributes", count.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAddressAssignment(name, "_pAttributes", name, SuffixType.Attributes);

                int i = 0;
                foreach (var attr in cas.AttributesAndCommentsRuntime)
                {
                    Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(name, SuffixType.Attributes, i, attr.Id);
                    i++;
                }
            }

            public void Visit(ExportedUserDefTypeSignature exportSignature)
            {
                string pouType = GetPouType(exportSignature.Signature);
                WriteUserDefTypeSignature(exportSignature, pouType);
            }

            /// <summary>
            /// Functions, function blocks and programs map to their own POU class; any other POU
            /// type is treated as a structure.
            /// </summary>
            private static string GetPouType(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature)
            {
                string pouType;
                if (signature.POUType == Operator.Function)
                {
                    pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_FUNCTION";
                }
                else if (signature.POUType == Operator.FunctionBlock)
                {
                    pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_FUNCTION_BLOCK";
                }
                else if (signature.POUType == Operator.Program)
                {
                    pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_PROGRAM";
                }
                else
                {
                    pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_STRUCTURE";
                }
                return pouType;
            }

            public void Visit(ExportedUnionTypeSignature exportSignature)
            {
                string pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_UNION";
                WriteUserDefTypeSignature(exportSignature, pouType);
            }

            /// <summary>
            /// A bit field is a simple descriptor plus its bit offset.
            /// </summary>
            public void Visit(ExportedBitFieldSignature exportSignature)
            {
                this.AssignBasicValues(exportSignature);
                string stName = exportSignature.InstanceBaseName;
                Writer.WriteVariableMemberAssignment(stName, "_byBitOffset", exportSignature.BitOffset.ToString(CultureInfo.InvariantCulture));
            }
            public void Visit(ExportedArraySignature exportSignature)
            {
                VisitAbstractArraySignature(exportSignature);
            }
            public void Visit(ExportedByteAddressedIOArraySignature exportSignature)
            {
                VisitAbstractArraySignature(exportSignature);
            }
            /// <summary>
            /// Arrays record their base type, sizes and one MinRange/MaxRange pair per dimension,
            /// taken from LowerBounds and UpperBounds at the same index.
            /// </summary>
            private void VisitAbstractArraySignature(ExportedAbstractArraySignature exportSignature)
            {
                string stArray = exportSignature.InstanceBaseName;
                Writer.WriteVariableMemberAssignmentOfOtherMember(stArray, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);

                string stNativeSize = exportSignature.NativeSize.ToString(CultureInfo.InvariantCulture);
                Writer.WriteVariableMemberAssignment(stArray, "_dwNativeSize", stNativeSize);

                string stOutputDataSize = exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture);
                Writer.WriteVariableMemberAssignment(stArray, "_dwSize", stOutputDataSize);

                Writer.WriteVariableMemberAssignment(stArray, "_iDimensions", exportSignature.UpperBounds.Length.ToString(CultureInfo.InvariantCulture));
                for (int i = 0; i < exportSignature.UpperBounds.Length; i++)
                {
                    Writer.WriteArrayDimensionAssignment(stArray, "_Dimension", i, "MinRange", exportSignature.LowerBounds[i].ToString(CultureInfo.InvariantCulture));
                    Writer.WriteArrayDimensionAssignment(stArray, "_Dimension", i, "MaxRange", exportSignature.UpperBounds[i].ToString(CultureInfo.InvariantCulture));
                }

                if (Model.SupportOpcua)
                {
                    Writer.WriteQueryInterfaceTypeListAssignment(stArray, ref _indexInBrowseableTypeList);
                }
            }

            /// <summary>
            /// With PropertyFixForSp10 a property descriptor carries its own class, size, base and
            /// nesting depth; otherwise it is a simple descriptor, with a base link from GE_V35_9_0
            /// on.
            /// </summary>
            public void Visit(ExportedPropertySignature exportSignature)
            {
                string stProp = exportSignature.InstanceBaseName;
                if (Model.PropertyFixForSp10)
                {
                    Writer.WriteVariableMemberAssignment(stProp, "_typeClass", QualifyTypeClass(exportSignature));
                    Writer.WriteVariableMemberAssignment(stProp, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                    Writer.WriteVariableMemberAssignmentOfOtherMember(stProp, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                    Writer.WriteVariableMemberAssignment(stProp, "_maxNestingDepth", exportSignature.MaxPropertyReferenceNestingDepth.ToString(CultureInfo.InvariantCulture));

                    if (Model.SupportOpcua)
                    {
                        Writer.WriteQueryInterfaceTypeListAssignment(stProp, ref _indexInBrowseableTypeList);
                    }
                }
                else
                {
                    AssignBasicValues(exportSignature);
                    if(CompilerVersions.GE_V35_9_0)
                    { 
                        Writer.WriteVariableMemberAssignmentOfOtherMember(stProp, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                    }
                }
            }
            #endregion

            #region ExportedTypeMemberVisitor Members
            /// <summary>
            /// A call property member uses two indexes: IndexInComponentTable for its component
            /// entry and IndexInParent for its PropertyInfo slot. That slot's ppfGet and ppfSet
            /// receive accessor addresses and, from GE_V35_14_0 on, property offsets.
            /// </summary>
            public void Visit(ExportedCallPropertyTypeMember exportedTypeMember)
            {
                int index = exportedTypeMember.IndexInParent;
                int tableIndex = exportedTypeMember.IndexInComponentTable;
                string father = WriteStandardTypeMemberInitCode(exportedTypeMember, tableIndex);

                // _pAddress holds the address of this member's PropertyInfo element.
                Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(father,SuffixType.Components, tableIndex,"_pAddress",father,SuffixType.PropertyInfo, index);
                
                // writing callback adresses for property
                if(exportedTypeMember.EffectiveAccess.HasFlag(SymbolAccess.Read))
                {
                    System.Diagnostics.Debug.Assert(exportedTypeMember.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET));
                    // The accessor name comes from the member's identifier, with "__get" or
                    // "__set" passed in.
                    var fqap = exportedTypeMember.GetFullQualifiedInstanceIdentifier("__get");
                    // ppfGet
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(father, SuffixType.PropertyInfo, index, "ppfGet", fqap);
                    if(CompilerVersions.GE_V35_14_0)
                    {
                        Writer.WriteArrayAssignment(father, SuffixType.PropertyInfo, index, "_nPropOffsetGet", exportedTypeMember.PropOffsetGet.ToString());
                    }
                }
                if(exportedTypeMember.EffectiveAccess.HasFlag(SymbolAccess.Write))
                {
                    System.Diagnostics.Debug.Assert(exportedTypeMember.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET));

                    var fqap = exportedTypeMember.GetFullQualifiedInstanceIdentifier("__set");
                    // ppfSet
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(father, SuffixType.PropertyInfo, index, "ppfSet", fqap);
                    if(CompilerVersions.GE_V35_14_0)
                    {
                        Writer.WriteArrayAssignment(father, SuffixType.PropertyInfo, index, "_nPropOffsetSet", exportedTypeMember.PropOffsetSet.ToString());
                    }
                }
                // Under PropertyFixForSp10 the member is flagged as a call property. Otherwise the
                // first of its input, output, in-out and local flags decides, with none as the
                // fallback. With FlagInheritedMembers, a member whose originating signature is not
                // its parent also gets the inherited flag.
                if (Model.SupportOpcua || Model.PropertyFixForSp10)
                {
                    string stFlags;
                    if (Model.PropertyFixForSp10)
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_CALL_PROP";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.Input))
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_INPUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.Output))
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_OUTPUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.Ref))
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_IN_OUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.Local))
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR";
                    }
                    else
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_NONE";
                    }

                    if (Model.FlagInheritedMembers && !ReferenceEquals(exportedTypeMember.OriginatingSignature, exportedTypeMember.Parent))
                    {
                        stFlags = stFlags + " OR IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_INHERITED_MEMBER";
                    }

                    Writer.WriteArrayAssignment(father, SuffixType.Components, tableIndex, "_dwFlags", stFlags);
                }
                // A client offset of -1 means none was given and is written as 16#FFFFFFFF.
                if (Model.GenerateExplicitOffsets)
                {
                    // if no offset specified we will set it to 0xFFFFFFFF to mark it as undefined
                    string offsetAsString;
                    int offset = exportedTypeMember.ClientOffset;
                    if (offset == -1)
                    {
                        offsetAsString = "16#FFFFFFFF";
                    }
                    else
                    {
                        offsetAsString = offset.ToString(CultureInfo.InvariantCulture);
                    }
                    Writer.WriteArrayAssignment(father, SuffixType.Components, tableIndex, "_clientOffset", offsetAsString);
                }
            }

            public void Visit(ExportedVariablePropertyTypeMember exportedTypeMember)
            {
                this.WriteExportedTypeMember(exportedTypeMember, true);
            }

            /// <summary>
            /// Members redirected to a static variable point at that variable's namespace node
            /// instead of carrying an offset.
            /// </summary>
            public void Visit(ExportedTypeMember exportedTypeMember)
            {
                ExportedStaticVariable redirected = exportedTypeMember.RedirectToStaticVar;
                if (redirected != null)
                {
                    this.WriteRedirectedTypeMember(exportedTypeMember, redirected);
                }
                else
                {
                    this.WriteExportedTypeMember(exportedTypeMember, false);
                }
            }

            public void Visit(ExportedParameterTypeMember exportedTypeMember)
            {
                this.WriteExportedTypeMember(exportedTypeMember, false);
            }

            /// <summary>
            /// Uses IndexInParent as the component index and stores the compiler offset in
            /// _pAddress as a plain number. With OPC UA, flags follow the same order as for call
            /// properties, except that LTNF_VAR_PROP comes first when PropertyFixForSp10 is set and
            /// the member is a variable property.
            /// </summary>
            private void WriteExportedTypeMember(AbstractExportedTypeMember exportedTypeMember, bool isVarProperty)
            {
                int index = exportedTypeMember.IndexInParent;
                string father = WriteStandardTypeMemberInitCode(exportedTypeMember, index);
                Writer.WriteArrayAssignment(father, SuffixType.Components, index, "_pAddress", exportedTypeMember.CompilerOffset.ToString(CultureInfo.InvariantCulture));
                if (Model.SupportOpcua)
                {
                    string stFlags;
                    if ((Model.PropertyFixForSp10 & isVarProperty))
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_PROP";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.Input))
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_INPUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.Output))
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_OUTPUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.Ref))
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_IN_OUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.Local))
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR";
                    }
                    else
                    {
                        stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_NONE";
                    }

                    if (Model.FlagInheritedMembers && !ReferenceEquals(exportedTypeMember.OriginatingSignature, exportedTypeMember.Parent))
                    {
                        stFlags = stFlags + " OR IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_INHERITED_MEMBER";
                    }

                    Writer.WriteArrayAssignment(father, SuffixType.Components,  index, "_dwFlags", stFlags);

                    // Member attributes are written only with TypeMemberAttributeFixForSp11Patch1,
                    // the same condition under which the member_Attributes arrays are declared.
                    if (Model.TypeMemberAttributeFixForSp11Patch1 && exportedTypeMember.CommentsAndAttributes != null)
                    {
                        int count = exportedTypeMember.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                        if (count > 0)
                        {
                            Writer.WriteArrayAssignment(father, SuffixType.Components, index, "_numOfAttributes", count.ToString(CultureInfo.InvariantCulture));
                            Writer.WriteArrayMemberAddressAssignment(father, SuffixType.Components, index, "_pAttributes", exportedTypeMember.InstanceBaseName, SuffixType.Attributes);
                            int i = 0;
                            foreach (var attr in exportedTypeMember.CommentsAndAttributes.AttributesAndCommentsRuntime)
                            {
                                Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(exportedTypeMember.InstanceBaseName, SuffixType.Attributes, i, attr.Id);
                                i++;
                            }
                        }
                    }
                }
                if (Model.GenerateExplicitOffsets)
                {
                    // if no offset specified we will set it to 0xFFFFFFFF to mark it as undefined
                    string stOffset;
                    int offset = exportedTypeMember.ClientOffset;
                    if (offset == -1)
                    {
                        stOffset = "16#FFFFFFFF";
                    }
                    else
                    {
                        stOffset = offset.ToString(CultureInfo.InvariantCulture);
                    }
                    Writer.WriteArrayAssignment(father, SuffixType.Components, index, "_clientOffset", stOffset);
                }
            }
            /// <summary>
            /// Writes only the address, offset, access rights and ComponentsPtr slot. _pAddress
            /// takes the address of the static variable's slot in its namespace parent's Itf array.
            /// </summary>
            private void WriteRedirectedTypeMember(ExportedTypeMember exportedTypeMember, ExportedStaticVariable redirected)
            {
                int index = exportedTypeMember.IndexInParent;
                string father = exportedTypeMember.Parent.InstanceBaseName;
                var nsNode = redirected.NameSpaceNode;
                Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(father, SuffixType.Components, index, "_pAddress", nsNode.ParentNode.InstanceBaseName, SuffixType.Itf, nsNode.InterfaceIndex);
                if (Model.GenerateExplicitOffsets)
                {
                    // if no offset specified we will set it to 0xFFFFFFFF to mark it as undefined
                    string stOffset;
                    int offset = exportedTypeMember.ClientOffset;
                    if (offset == -1)
                    {
                        stOffset = "16#FFFFFFFF";
                    }
                    else
                    {
                        stOffset = offset.ToString(CultureInfo.InvariantCulture);
                    }
                    Writer.WriteArrayAssignment(father, SuffixType.Components, index, "_clientOffset", stOffset);
                }

                Writer.WriteArrayAssignment(father, SuffixType.Components, index, "_accessRights", ((int)exportedTypeMember.EffectiveAccess).ToString(CultureInfo.InvariantCulture));
                Writer.WriteArrayAssignmentReferencingParallelArrayByAddress(father, SuffixType.ComponentsPtr, index, SuffixType.Components);
            }

            /// <summary>
            /// Executable members have no address and no client offset; the assertions require OPC
            /// UA, inherited-member flags and explicit offsets to be active.
            /// </summary>
            public void Visit(ExportedExecutableTypeMember exportedTypeMember)
            {
                int index = exportedTypeMember.IndexInComponentTable;
                string father = WriteStandardTypeMemberInitCode(exportedTypeMember, index);
                Writer.WriteArrayAssignment(father, SuffixType.Components, index, "_pAddress", "0");

                // more flags for method calls:
                Trace.Assert(Model.SupportOpcua && Model.FlagInheritedMembers && Model.GenerateExplicitOffsets, "Invalid compiler version for exported executable member");
                string stFlags = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_EXEC";

                // The inherited flag is added without checking FlagInheritedMembers, which the
                // assertion above already requires.
                if (!ReferenceEquals(exportedTypeMember.OriginatingSignature, exportedTypeMember.Parent))
                {
                    stFlags = stFlags + " OR IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_INHERITED_MEMBER";
                }

                Writer.WriteArrayAssignment(father, SuffixType.Components, index, "_dwFlags", stFlags);

                Trace.Assert(exportedTypeMember.ClientOffset == -1);
                Writer.WriteArrayAssignment(father, SuffixType.Components, index, "_clientOffset", "16#FFFFFFFF");
            }

            /// <summary>
            /// Shared start of a component entry: father 0, name, type descriptor, access rights
            /// and the matching ComponentsPtr slot. Returns the parent's descriptor name.
            /// </summary>
            private string WriteStandardTypeMemberInitCode(AbstractExportedTypeMember exportedTypeMember, int indexInParent)
            {
                string father = exportedTypeMember.Parent.InstanceBaseName;
                Writer.WriteArrayAssignment(father, SuffixType.Components, indexInParent, "_Father", "0");
                Writer.WriteArrayMemberStringAddressAssignment(father, SuffixType.Components,  indexInParent, "_pstName", exportedTypeMember.Name);
                Writer.WriteArrayAssignmentReferencingOtherMember(father, SuffixType.Components, indexInParent, "_ITypeDesc", exportedTypeMember.ExportedTypesSignature.InstanceBaseName);
                Writer.WriteArrayAssignment(father, SuffixType.Components, indexInParent, "_accessRights", ((int)exportedTypeMember.EffectiveAccess).ToString(CultureInfo.InvariantCulture));
                Writer.WriteArrayAssignmentReferencingParallelArrayByAddress(father, SuffixType.ComponentsPtr, indexInParent, SuffixType.Components);
                
                return father;
            }


            #endregion

            #region IExportedTypesignatureVisitor Members

            /// <summary>
            /// An executable descriptor is filled like a user type, except that name, base,
            /// attributes and component lists are always written and _pszName is the instance base
            /// name. It also records its call-type index, its defining user type and its slot at
            /// ExecutableIndex in the call-typedesc array.
            /// </summary>
            public void Visit(ExportedExecutableSignature exportSignature)
            {
                string pouType = GetPouType(exportSignature.Signature);

                foreach (var member in exportSignature.ExportedMembers)
                {
                    member.Visit(this);
                }

                string stFather = exportSignature.InstanceBaseName;
                string typeClass = QualifyTypeClass(exportSignature);
                string stCombinedTypeClass = string.Format("UINT_TO_INT(INT_TO_UINT({0}) OR INT_TO_UINT({1}))", typeClass, pouType);
                Writer.WriteVariableMemberAssignment(stFather, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(stFather, "_dwNativeSize", exportSignature.NativeSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(stFather, "_typeClass", stCombinedTypeClass);
                string stQualifiedTypeName = stFather;
                Writer.WriteVariableMemberStringAddressAssignment(stFather, "_pszName", stQualifiedTypeName);


                if (exportSignature.BaseSignature != null)
                {
                    Writer.WriteVariableMemberAssignmentOfOtherMember(stFather, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                }
                WriteTypeAttributeListIf(exportSignature.CommentsAndAttributes, stFather);
                this.WriteMemberComponentLists(exportSignature, stFather);

                Writer.WriteVariableMemberAssignment(stFather, "_nMethodCallTypeIndex", exportSignature.ExecutableIndex.ToString(CultureInfo.InvariantCulture));

                if (exportSignature.ContainingSignature is ExportedUserDefTypeSignature)
                {
                    Writer.WriteVariableMemberAssignmentOfOtherMember(stFather, "_definingSignature", exportSignature.ContainingSignature.InstanceBaseName);
                }

                // From GE_V35_15_0 on the array slot holds the descriptor's address; before that,
                // it holds the descriptor itself.
                if (CompilerVersions.GE_V35_15_0)
                {
                    Writer.WriteCodeLine("\t{0}.{1}[{2}] := ADR({3});", GVL_NAME, CALL_TYPEDESC_ARRAY, exportSignature.ExecutableIndex, exportSignature.InstanceBaseName);
                }
                else
                {
                    Writer.WriteCodeLine("\t{0}.{1}[{2}] := {3};", GVL_NAME, CALL_TYPEDESC_ARRAY, exportSignature.ExecutableIndex, exportSignature.InstanceBaseName);
                }
            }
            #endregion
        }

        /// <summary>
        /// Base class for the visitors, giving them the writer and its model.
        /// </summary>
        internal class AbstractVisitor
        {
            protected readonly TextualLanguageModelWriter Writer;

            protected AbstractVisitor(TextualLanguageModelWriter writer)
            {
                Writer = writer;
            }

            internal SymbolConfigDataModel Model
            {
                get { return Writer.Model; }
            }
        }

        #region Declaration visitor
        /// <summary>
        /// Writes the GVL declarations for every exported type, in the same order and under the
        /// same conditions the init visitor relies on.
        /// </summary>
        private sealed class DeclarationVisitor : AbstractVisitor, IExportedTypeSignatureVisitor
        {
            public DeclarationVisitor(TextualLanguageModelWriter parent)
                : base(parent) { }

            internal void WriteTypeTreeVariableDeclarations()
            {
                // Same order switch as InitTypeTree.
                foreach (ExportedTypesSignature filled in (CompilerVersions.GE_V35_8_0) ? Model.AllExportedTypesSorted : Model.AllExportedTypesUnsorted)
                {
                    filled.Visit(this);
                }
            }

            #region IExportedTypeSignatureVisitor Members
            public void Visit(ExportedInterfaceUnionSignature topLevelSignature)
            {
                Writer.WriteVariableDeclaration(topLevelSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
            }
            public void Visit(ExportedPointerSignature exportedPointerSignature)
            {
                Writer.WriteVariableDeclaration(exportedPointerSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
            }
            public void Visit(ExportedSubrangeSignature exportedSubrangeSignature)
            {
                if (Model.GenerateSubrangeType)
                {
                    Writer.WriteVariableDeclaration(exportedSubrangeSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Subrange");
                }
                else
                {
                    Writer.WriteVariableDeclaration(exportedSubrangeSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
                }
            }
            public void Visit(ExportedSimpleSignature exportedSimpleSignature)
            {
                Writer.WriteVariableDeclaration(exportedSimpleSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
            }
            /// <summary>
            /// An enum with runtime attributes on itself or on any member is declared as
            /// TypeDesc_EnumWithAttributes, together with its attribute arrays; the value table has
            /// one entry per member.
            /// </summary>
            public void Visit(ExportedEnumSignature exportedEnumSignature)
            {
                bool bHasComment = false;
                if (exportedEnumSignature.CommentsAndAttributes != null && exportedEnumSignature.CommentsAndAttributes.AttributesAndCommentsCountRuntime > 0)
                {
                    bHasComment = true;
                    Writer.WriteArrayDeclarationIfCount(exportedEnumSignature.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", exportedEnumSignature.CommentsAndAttributes.AttributesAndCommentsCountRuntime);
                }
                if (exportedEnumSignature.MemberCommentsAndAttributes != null)
                {
                    if (exportedEnumSignature.MemberCommentsAndAttributes.Any(e => e != null && e.AttributesAndCommentsCountRuntime > 0))
                    {
                        bHasComment = true;
                        // The member table has one entry per member, but only members with
                        // attributes get their own pointer array.
                        Writer.WriteArrayDeclarationIfCount(exportedEnumSignature.InstanceBaseName, SuffixType.EnumMemberAttributes, "IecVarAccessLibrary.SymbolicVarsBase.IecVarAccess_Interfaces.EnumAttributes", exportedEnumSignature.MemberCommentsAndAttributes.Length);
                        for (int i = 0; i < exportedEnumSignature.MemberCommentsAndAttributes.Length; i++)
                        {
                            var comment = exportedEnumSignature.MemberCommentsAndAttributes[i];
                            if (comment != null && comment.AttributesAndCommentsCountRuntime != 0)
                            {
                                Writer.WriteIndexedArrayForEnumMemberAttributeListDeclarationIfCount(exportedEnumSignature.InstanceBaseName, i, "POINTER TO STRING", comment.AttributesAndCommentsCountRuntime);
                            }
                        }
                    }
                }
                if (bHasComment)
                {
                    Writer.WriteVariableDeclaration(exportedEnumSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_EnumWithAttributes");
                }
                else
                {
                    Writer.WriteVariableDeclaration(exportedEnumSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Enum");
                }
                int enumValues = exportedEnumSignature.EnumMembers.Length;
                Writer.WriteArrayDeclarationIfCount(exportedEnumSignature.InstanceBaseName, SuffixType.EnumMembers, "IecVarAccessLibrary.SymbolicVarsBase.IecVarAccess_Interfaces.EnumValues", enumValues);
            }
            /// <summary>
            /// Cyclic references are declared as simple descriptors, non-cyclic ones as reference
            /// descriptors.
            /// </summary>
            public void Visit(ExportedReferenceSignature exportedReferenceSignature)
            {
                if (exportedReferenceSignature.CreatesCycle)
                {
                    Writer.WriteVariableDeclaration(exportedReferenceSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
                }
                else
                {
                    Writer.WriteVariableDeclaration(exportedReferenceSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Reference");
                }
            }
            public void Visit(ExportedAliasTypeSignature exportedAliasTypeSignature)
            {
                if (exportedAliasTypeSignature.CommentsAndAttributes != null && exportedAliasTypeSignature.CommentsAndAttributes.AttributesAndCommentsCountRuntime > 0)
                {
                    Writer.WriteVariableDeclaration(exportedAliasTypeSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_AliasWithAttributes");
                    Writer.WriteArrayDeclarationIfCount(exportedAliasTypeSignature.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", exportedAliasTypeSignature.CommentsAndAttributes.AttributesAndCommentsCountRuntime);
                }
                else
                {
                    Writer.WriteVariableDeclaration(exportedAliasTypeSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Alias");
                }
            }

            /// <summary>
            /// With OPC UA the descriptor type depends on attributes and base type; without it the
            /// plain struct type is used. ComponentsPtr is declared whenever there are members, and
            /// SortedComponentsPtr only under the condition the init code uses to fill it.
            /// </summary>
            private void DeclareUserDefTypeSignature(AbstractExportedUserDefTypeSignature signature)
            {
                string stName = signature.InstanceBaseName;
                if (Model.SupportOpcua)
                {
                    if (signature.CommentsAndAttributes != null && signature.CommentsAndAttributes.AttributesAndCommentsCountRuntime > 0)
                    {
                        Writer.WriteVariableDeclaration(stName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2_WithBaseTypeAndAttributes");
                        Writer.WriteArrayDeclarationIfCount(stName, SuffixType.Attributes, "POINTER TO STRING", signature.CommentsAndAttributes.AttributesAndCommentsCountRuntime);
                    }
                    else if (signature.BaseSignature != null)
                    {
                        Writer.WriteVariableDeclaration(stName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2_WithBaseType");
                    }
                    else
                    {
                        Writer.WriteVariableDeclaration(stName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2");
                    }
                    if (Model.TypeMemberAttributeFixForSp11Patch1)
                    {
                        foreach (var member in signature.ExportedMembers)
                        {
                            if (member.CommentsAndAttributes != null)
                            {
                                int count = member.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                                Writer.WriteArrayDeclarationIfCount(member.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", count);
                            }
                        }
                    }
                }
                else
                {
                    Writer.WriteVariableDeclaration(stName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct");
                }
                
                int memberCount = signature.ExportedMemberCount;
                if(signature.ExportedProps.Count>0)
                {
                    // Components use the call-property leaf type when the type exports properties.
                    Writer.WriteArrayDeclarationIfCount(stName, SuffixType.Components, Writer.EffectiveTypeWithCallPropertyMemberLeafNodeType, memberCount);
                }
                else
                {
                    Writer.WriteArrayDeclarationIfCount(stName, SuffixType.Components, Writer.EffectiveTypememberLeafNodeType, memberCount);
                }
                Writer.WriteArrayDeclarationIfCount(stName, SuffixType.ComponentsPtr, "Pointer TO IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode", memberCount);
                if (memberCount > 0 && Writer.Model.GenerateSortedTypeMemberList && !signature.MembersAreAlphabeticallySortedByChance)
                {
                    Writer.WriteArrayDeclarationIfCount(stName, SuffixType.SortedComponentsPtr, "Pointer TO IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode", memberCount);
                }
                // One PropertyInfo slot per exported property; none when there are none.
                Writer.WriteArrayDeclarationIfCount(stName, SuffixType.PropertyInfo, PROPERTY_INFO_TYPE, signature.ExportedProps.Count);
            }

            public void Visit(ExportedUserDefTypeSignature signature)
            {
                DeclareUserDefTypeSignature(signature);
            }
            public void Visit(ExportedUnionTypeSignature signature)
            {
                DeclareUserDefTypeSignature(signature);
            }

            public void Visit(ExportedBitFieldSignature exportedBitFieldSignature)
            {
                Writer.WriteVariableDeclaration(exportedBitFieldSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit");
            }
            public void Visit(ExportedArraySignature exportedSignatureWithBaseType)
            {
                Writer.WriteVariableDeclaration(exportedSignatureWithBaseType.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Array");
            }

            public void Visit(ExportedByteAddressedIOArraySignature exportedSignatureWithBaseType)
            {
                Writer.WriteVariableDeclaration(exportedSignatureWithBaseType.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Array_ByteAddressed");
            }
            public void Visit(ExportedPropertySignature exportedSignatureWithBaseType)
            {
                Writer.WriteVariableDeclaration(exportedSignatureWithBaseType.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Property");
            }

            /// <summary>
            /// Executables use TypeDesc_Executable and the default type-member leaf for their
            /// components; their own attribute array needs GE_V35_14_20.
            /// </summary>
            public void Visit(ExportedExecutableSignature signature)
            {
                string stName = signature.InstanceBaseName;
                Writer.WriteVariableDeclaration(stName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Executable");
                
                int memberCount = signature.ExportedMemberCount;
                Writer.WriteArrayDeclarationIfCount(stName, SuffixType.Components, Writer.EffectiveTypememberLeafNodeType, memberCount);

                if (memberCount > 0 && Writer.Model.GenerateSortedTypeMemberList && !signature.MembersAreAlphabeticallySortedByChance)
                {
                    Writer.WriteArrayDeclarationIfCount(stName, SuffixType.SortedComponentsPtr, "Pointer TO IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode", memberCount);
                }
                Writer.WriteArrayDeclarationIfCount(stName, SuffixType.ComponentsPtr, "Pointer TO IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode", memberCount);

                Writer.WriteArrayDeclarationIfCount(stName, SuffixType.PropertyInfo, PROPERTY_INFO_TYPE, signature.ExportedProps.Count);
                Writer.WriteArrayDeclarationIfCount(stName, SuffixType.Executables, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Executable", signature.ExportedExecutables.Count);

                int attCount = 0;
                if (signature.CommentsAndAttributes != null)
                {
                    attCount = signature.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                }
                if (0 < attCount && CompilerVersions.GE_V35_14_20)
                { 
                    Writer.WriteArrayDeclarationIfCount(signature.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", attCount);
                }
                if (Model.TypeMemberAttributeFixForSp11Patch1)
                {
                    foreach (var member in signature.ExportedMembers)
                    {
                        if (member.CommentsAndAttributes != null)
                        {
                            int count = member.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                            Writer.WriteArrayDeclarationIfCount(member.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", count);
                        }
                    }
                }
                
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Writes each string constant in the form "\tc1 : STRING(3) := 'abc';" for key "abc" and
        /// value "c1"; the length is the key's character count. Nothing is written when there are
        /// no constants.
        /// </summary>
        private void WriteConstants()
        {
            if (Model.ConstantStringIds.IsEmpty)
            {
                return;
            }
            if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,16,20))
            {
                WriteCodeLine("VAR_GLOBAL");
            }
            else
            {
                WriteCodeLine("VAR_GLOBAL CONSTANT");
            }
            foreach (var kvp in Model.ConstantStringIds.GetSorted())
            {
                // Keys are inserted between quotes unchanged.
                WriteCodeLine("\t{0} : STRING({1}) := '{2}';", kvp.Value, kvp.Key.Length, kvp.Key);
            }
            WriteCodeLine("END_VAR");
            WriteLine();
        }
        /// <summary>
        /// Declares, in this order: namespace arrays, the type list, type descriptors, the
        /// call-typedesc array, the access object and the symbol sets.
        /// </summary>
        private void WriteVariableDeclarations()
        {
            this.WriteCodeLine("VAR_GLOBAL");
            this.WriteNameSpaceTreeVariableDeclarationsIf();
            if (Model.SupportOpcua)
            {
                int count = Model.AllExportedTypesCount - Model.ExportedExecutableTypes.Count;
                // Math.Max keeps at least one slot even when all exported types are executables.
                this.WriteArrayDeclarationIfCount(TypeListMember, SuffixType.None, EffectiveTypeDescInterfaceType, Math.Max(count, 1));
            }

            DeclarationVisitor visitor = new DeclarationVisitor(this);
            visitor.WriteTypeTreeVariableDeclarations();
            if(_writeExecutables && Model.ExportedExecutableTypes.Count > 0)
            {
                // ARRAY[0..Count] gives Count+1 slots, indexed by ExecutableIndex.
                WriteCodeLine("\t{0}: ARRAY[0..{1}] OF {2};",CALL_TYPEDESC_ARRAY, Model.ExportedExecutableTypes.Count.ToString(CultureInfo.InvariantCulture), TYPEDESCEXECUTABLE_ARRAYBASE);
            }

            this.WriteVariableDeclaration(VarAccessMember, "IecVarAccessLibrary.IecVarAccess", false);

            if (CompilerVersions.GE_V35_13_0)
            {
                // One symbol-set description per registered set; nothing is declared when there
                // are none.
                WriteArrayDeclarationIfCount(SymbolSetMember, SuffixType.None, "IecVarAccessLibrary.IecVarAccSymbolSetDescription", Model.SymbolSetHelper.GetNumberofRegisteredSymbolSets());
            }
            this.WriteCodeLine("END_VAR");
            this.WriteLine();
        }

        /// <summary>
        /// Declares the root variable, its interface variable and then the child arrays, but only
        /// if the root has children.
        /// </summary>
        private void WriteNameSpaceTreeVariableDeclarationsIf()
        {
            AbstractNameSpaceContainerNode virtualRootNode = Model.NameSpaceRoot.VirtualOrRealRootNode;
            if (virtualRootNode.SortedChildren.Count > 0)
            {
                // The root takes the OPC UA branch type when namespace flags are exported.
                string typeName = (ExportNamespaceNodeFlags) ? BRANCH_NODE_TYPE_OPC_UA : NODE_TYPE_ROOT;
                WriteVariableDeclaration(virtualRootNode.InstanceBaseName, SuffixType.Root, typeName);
                if (CompilerVersions.GE_V35_13_0)
                {
                    // From GE_V35_13_0 on the root interface is a pointer, matching the ADR form
                    // in the root init code.
                    WriteVariableDeclaration(virtualRootNode.InstanceBaseName, SuffixType.RootItf, "POINTER TO IecVarAccessLibrary.SymbolicVarsBase.SymbolsBaseNode");
                }
                else
                {
                    WriteVariableDeclaration(virtualRootNode.InstanceBaseName, SuffixType.RootItf, NODE_TYPE_INTERFACE);
                }
                WriteChildArrayVariableDeclarations(virtualRootNode);
            }
        }
        /// <summary>
        /// Declares a container's arrays and recurses into its branch children. Example: 2
        /// branches, 3 leaves and 1 property give Branches[0..1], Vars[0..3], PropertyInfo[0..0]
        /// and an Itf array sized by children.Count.
        /// </summary>
        private void WriteChildArrayVariableDeclarations(AbstractNameSpaceContainerNode parentNode)
        {
            var children = parentNode.SortedChildren;
            int countBranch = parentNode.BranchChildCount;
            int countLeaves = parentNode.LeafChildCount;
            int countProps = parentNode.PropChildCount;
            int countAccess = countLeaves + countProps;
            bool exportBranchFlags= WriteAttributesForBranchNodes && parentNode.HasChildrenWithCommentsOrAttributesForRuntime;
            // Branch arrays take the OPC UA branch type when namespace flags are exported or a
            // child carries runtime comments or attributes that branch attributes will write.
            string typeBranch = (ExportNamespaceNodeFlags || exportBranchFlags)?BRANCH_NODE_TYPE_OPC_UA:BRANCH_NODE_TYPE;
            this.WriteArrayDeclarationIfCount(parentNode.InstanceBaseName, SuffixType.Branches, typeBranch, countBranch);
            string typeVar;
            // Hidden children, or properties under PropertyFixForSp10, force the OPC UA leaf type
            // for Vars.
            if(parentNode.HasHiddenChildren)
            {
                typeVar = OPCUA_LEAF_NODE_TYPE;
            }
            else if(Model.PropertyFixForSp10 && countProps>0)
            {
                typeVar = OPCUA_LEAF_NODE_TYPE;
            }
            else
            {
                typeVar = EffectiveNamespaceLeafNodeType;
            }
            this.WriteArrayDeclarationIfCount(parentNode.InstanceBaseName, SuffixType.Vars, typeVar, countAccess);
            WriteArrayDeclarationIfCount(parentNode.InstanceBaseName, SuffixType.PropertyInfo, PROPERTY_INFO_TYPE, countProps);
            if (CompilerVersions.GE_V35_13_0)
            {
                this.WriteArrayDeclarationIfCount(parentNode.InstanceBaseName, SuffixType.Itf, "POINTER TO IecVarAccessLibrary.SymbolicVarsBase.SymbolsBaseNode", children.Count);
            }
            else
            {
                this.WriteArrayDeclarationIfCount(parentNode.InstanceBaseName, SuffixType.Itf, NODE_TYPE_INTERFACE, children.Count);
            }
            // Branch children recurse first and then get their attribute arrays; zero counts
            // declare nothing.
            foreach (var node in children.OfType<NameSpaceBranchNode>()) 
            {
                this.WriteChildArrayVariableDeclarations(node);
                this.WriteArrayDeclarationIfCount(node.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", node.CommentsOrAttributesForRuntimeCount);
            }
            // Leaf attribute arrays are named after the variable's instance base name, matching
            // _pAttributes in the leaf init code.
            foreach (var node in children.OfType<NameSpaceLeafNode>())
            {
                if (node.Variable.CommentsAndAttributes != null)
                {
                    int count = node.Variable.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                    this.WriteArrayDeclarationIfCount(node.Variable.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", count);
                }
            }
        }
        }
}

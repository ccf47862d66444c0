using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using IVariable = PELTELOR.ElreVia.DataSourcesObject.Provider.IVariable;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>
    /// Keeps per-call state (current data source, mapping type lists, browse table, added type
    /// names) next to state that outlives calls (the structured type conflict table, the pseudo
    /// node counter and the queued errors), so one instance carries information from one data
    /// source to the next.
    /// </summary>
    internal class TreeNodeProvider
    {
        /// <summary>
        /// Indexes the per-kind component counters. Simple, Renamed and Pseudo index the
        /// three-element counter arrays inside CreateStructuredType and name the emitted component
        /// arrays; RemoteAddress only indexes the root counter array passed to
        /// DoCreateDataSourceSymbols, which therefore needs at least four elements.
        /// </summary>
        internal enum ComponentType
        {
            ComponentSimple = 0,
            ComponentRenamed = 1,
            ComponentPseudo = 2,
            ComponentRemoteAddress = 3,
        }
        protected LanguageModelHelper _lmh;
        protected ILanguageModel _lm;
        protected ILanguageModelBuilderHelper _lmbh;
        protected SourcePositionHelperImpl _sourePositionHelper;
        protected IPouBuilder _program;
        protected Guid _programGuid = Guid.Empty;
        protected String _stProgramName = String.Empty;
        protected IDataSourceObject _dso;
        protected IAddressInfoProviderSettings _addressInfoProviderSettings;
        protected bool _bGenerateRemote;
        /// <summary>
        /// Source position of the element being generated; set by the SetExprementPosition helpers
        /// and by CheckMappingInstance, and read by emitted statements and by the adders that queue
        /// into _errors, so it must be set before those run.
        /// </summary>
        protected IExprementPosition _currentPosition;
        /// <summary>
        /// Counter behind the m__PseudoNodeN names; reset to zero only in the constructor, so
        /// pseudo node names stay distinct across all data sources handled by this instance.
        /// </summary>
        protected int _iPseudoNodeIndex = 0;
        /// <summary>
        /// Error statements queued instead of emitted; GetErrorMessages wraps them. The list is
        /// never cleared, so it accumulates across DoCreateDataSourceSymbols calls.
        /// </summary>
        private readonly List<IStatement> _errors = new List<IStatement>();
        private readonly string _symbolsRootArrayVar;
        /// <summary>
        /// Structured mapping types seen so far from all data sources, each with the data source
        /// that introduced it; used to detect two data sources defining the same local type name
        /// with different DUT text. Not cleared per call.
        /// </summary>
        private LDictionary<IMappingTypeStructured, IDataSourceObject> _allOtherStructuredTypes = new LDictionary<IMappingTypeStructured, IDataSourceObject>();
        /// <summary>
        /// Type names declared by earlier data sources, supplied per call; may be null, and then no
        /// names are merged back and no descriptor name gets a data source prefix.
        /// </summary>
        private Hashtable _htDeclaredTypeNames;
        /// <summary>
        /// Names of structured types this data source introduces with new content. Cleared per
        /// call, merged into _htDeclaredTypeNames at the end of the call and consulted by
        /// GetStandardTypeDescName; only the keys matter, the values are null.
        /// </summary>
        private Hashtable _htAddedStructuredTypes = new Hashtable();
        private readonly List<IMappingTypeStructured> _structuredMappingTypes = new List<IMappingTypeStructured>();
        private readonly List<IMappingTypeEnumeration> _enumerationMappingTypes = new List<IMappingTypeEnumeration>();
        private readonly List<IMappingTypeScalar> _scalarMappingTypes = new List<IMappingTypeScalar>();
        /// <summary>
        /// Browse-result data types keyed case-insensitively, with " [" normalized to "[", so keys
        /// match type strings written without that space.
        /// </summary>
        private readonly LDictionary<String, IDataType> _lastBrowseResultTypes = new LDictionary<string, IDataType>(StringComparer.OrdinalIgnoreCase);

        private readonly TempPointerOffsetVariableHelper _tempPointerOffset;
        /// <summary>
        /// Fixed at construction from CompilerVersions.GE_V35_15; selects a reference assignment
        /// through RefAssignToCompo instead of a plain assignment for every _ITypeDesc and
        /// _IBaseTypeDesc link.
        /// </summary>
        private readonly bool _assignTypedescAsRef;

        /// <summary>
        /// The other fields (data source, settings, remote flag, declared names, position helper)
        /// are filled per call by DoCreateDataSourceSymbols, so no generation method may run before
        /// it. rootSymbolsVarName names the root array whose entries receive each top-level node.
        /// </summary>
        internal TreeNodeProvider(LanguageModelHelper lmh, ILanguageModelBuilderHelper lmbh, IPouBuilder program, string rootSymbolsVarName)
        {
            this._lmh = lmh;
            this._lmbh = lmbh;
            this._program = program;
            _iPseudoNodeIndex = 0;
            _symbolsRootArrayVar = rootSymbolsVarName;
            _tempPointerOffset = new TempPointerOffsetVariableHelper(_program, _lmbh);
            _assignTypedescAsRef = CompilerVersions.GE_V35_15;
        }

        /// <summary>
        /// Resolves a mapping type name by exact, case-sensitive comparison, searching scalar types
        /// first, then structured types, then enumerations; the first match wins and null means
        /// unknown. Only types collected into the lists by the current run are found, so a
        /// structured type with a base type that no mapping uses cannot be resolved.
        /// </summary>
        private IMappingTypeBase GetMappingTypeByName(string stMappingName)
        {
            IMappingTypeBase foundType = _scalarMappingTypes.FirstOrDefault(delegate(IMappingTypeScalar mapping)
            {
                return mapping.Name == stMappingName;
            });

            if (foundType == null)
            {
                foundType = _structuredMappingTypes.FirstOrDefault(
                    delegate(IMappingTypeStructured mapping)
                    {
                        return mapping.Name == stMappingName;
                    });
            }

            if (foundType == null)
            {
                foundType = _enumerationMappingTypes.FirstOrDefault(
                    delegate(IMappingTypeEnumeration mapping)
                    {
                        return mapping.Name == stMappingName;
                    });
            }
            return foundType;
        }

        /// <summary>
        /// Runs in four phases whose order matters: sort the mapping types into the three lists,
        /// compute a content string per structured type, emit the structured and array descriptors,
        /// then emit simple descriptors for scalars and enumerations. htTypeString carries each
        /// content string from the second phase to the third. declaredTypes records what has been
        /// declared across data sources, so identical content and repeated simple types are emitted
        /// once.
        /// </summary>
        private void GenerateMappingTypes(IDataSourceObject dso, DeclaredTypesInfo declaredTypes, Hashtable htTypeString)
        {
            DataSourcesUtilities helper = new DataSourcesUtilities();
            // Names of mapping types that are actually referenced; a structured type with a base
            // type is only materialized when its name appears here.
            var usedMappingTypeNames = helper.GetUsedMappingTypes(dso.Mapping.MappingTypes);
            foreach (IMappingTypeBase mappingType in dso.Mapping.MappingTypes)
            {
                if (mappingType is IMappingTypeStructured)
                {
                    IMappingTypeStructured2 structuredType = mappingType as IMappingTypeStructured2;
                    // A structured type with a base type is replaced by a copy that also carries
                    // the base type's variables, built from all mapping types of the data source.
                    if (structuredType != null && !String.IsNullOrEmpty(structuredType.BaseType))
                    {
                        if (usedMappingTypeNames.Contains(structuredType.Name))
                        {
                            _structuredMappingTypes.Add(helper.CreateMappingTypeWithBaseVariables(structuredType, dso.Mapping.MappingTypes));
                        }
                    }
                    else
                    {
                        _structuredMappingTypes.Add(structuredType);
                    }
                }
                else if (mappingType is IMappingTypeScalar)
                {
                    _scalarMappingTypes.Add(mappingType as IMappingTypeScalar);
                }
                else if (mappingType is IMappingTypeEnumeration)
                {
                    _enumerationMappingTypes.Add(mappingType as IMappingTypeEnumeration);
                }
            }

            // first create all structured types (struct and array)
            foreach (IMappingTypeStructured structuredType in this._structuredMappingTypes)
            {
                // A type with name, local type and remote type all empty is skipped silently; a
                // partly empty one has already produced its own error statement inside
                // CheckMappingType.
                if (!CheckMappingType(structuredType))
                {
                    continue;
                }

                String stTypeStr = String.Empty;
                // A failing CreateTypeString (for example, a member without address info in remote
                // mode) leaves the content string empty, which later forces the type to be
                // generated on its own instead of shared.
                try
                {
                    stTypeStr = CreateTypeString(structuredType, dso, _bGenerateRemote, true);
                }
                catch (Exception)
                {
                    // keep type string empty
                }
                // Only the first type of a given name is registered. It counts as added by this
                // data source unless identical content is already declared, and its content string
                // is stored even when empty so the emit phase can look it up by name.
                if (!_htAddedStructuredTypes.ContainsKey(structuredType.Name))
                {
                    if (String.IsNullOrEmpty(stTypeStr) || !declaredTypes.ContainsStructuredTypeContent(stTypeStr))
                    {
                        _htAddedStructuredTypes.Add(structuredType.Name, null);
                    }
                    if (!htTypeString.ContainsKey(structuredType.Name))
                    {
                        htTypeString.Add(structuredType.Name, stTypeStr);
                    }
                }
            }

            // then generate code - for _all_ structured types
            foreach (IMappingTypeStructured structuredType in this._structuredMappingTypes)
            {
                // The emit loop walks the same list independently, so it repeats the validity
                // check.
                if (!CheckMappingType(structuredType))
                {
                    continue;
                }

                string stLocalType = structuredType.LocalType;
                bool skipGeneration=false;
                // check datatype name conflict
                if (!stLocalType.Contains("ARRAY[") && !_bGenerateRemote)
                {
                    // '#' is replaced by '_' before the DUT text is built, matching how descriptor
                    // names are formed from type names.
                    stLocalType = stLocalType.Replace("#", "_");

                    string stText = Utilities.GenerateTextDocumentForDUT(structuredType, stLocalType, dso);
                    IDataSourceObject dsoConflict;
                    // Another data source registered this local type name with different DUT text.
                    // The conflict is queued, and skipGeneration suppresses the extra ambiguity
                    // error below, although the descriptor may still be generated.
                    if (Utilities.HasTypeConflict(_allOtherStructuredTypes, structuredType, stText, out dsoConflict))
                    {
                        // show warning message
                        AddTypeConflictError(dso.MetaObject.Name, dsoConflict.MetaObject.Name, stLocalType);
                        skipGeneration = true;
                    }
                    else if (!_allOtherStructuredTypes.ContainsKey(structuredType))
                    {
                        _allOtherStructuredTypes.Add(structuredType, dso);
                    }
                }

                string stTypeStr = string.Empty;
                // The stored string may be empty when CreateTypeString failed; it is then treated
                // like unknown content.
                if (htTypeString[structuredType.Name] != null)
                {
                    stTypeStr = htTypeString[structuredType.Name] as String;
                }
                // Emit only when the content is unknown or not yet declared; identical content
                // already declared by an earlier data source reuses that descriptor and emits
                // nothing here.
                if (String.IsNullOrEmpty(stTypeStr) || !declaredTypes.ContainsStructuredTypeContent(stTypeStr))
                {
                    String stOriginalMappingName = String.Empty;
                    if (CompilerVersions.GE_V35_17)
                    {
                        // MakeUniqueTypeNameForCodeGeneration may rename structuredType in place
                        // and returns the old name when it does; that name is restored after
                        // generation so the mapping model keeps its name.
                        stOriginalMappingName = MakeUniqueTypeNameForCodeGeneration(structuredType, declaredTypes);
                    }
                    String stExistingType = null;
                    bool bNewContent = true;
                    if (!String.IsNullOrEmpty(stTypeStr))
                    {
                        // AddStructuredTypeContent returns false when it does not take the content
                        // as new and hands back in stExistingType the name that the ambiguity
                        // message quotes as the other data source.
                        bNewContent = declaredTypes.AddStructuredTypeContent(structuredType.Name, stTypeStr, dso.MetaObject.Name, out stExistingType);
                    }
                    // Arrays are recognized by "ARRAY[" in the local type and go to
                    // CreateArrayType, which itself falls back to a struct descriptor when no
                    // array description can be derived.
                    if (bNewContent)
                    {
                        if (!structuredType.LocalType.Contains("ARRAY["))
                        {
                            CreateStructuredType(dso, structuredType);
                        }
                        else
                        {
                            CreateArrayType(dso, structuredType);
                        }
                    }
                    else if(!skipGeneration)
                    {
                        AddMappingTypeAmbiguityError(dso, structuredType, stExistingType);
                    }

                    if (!String.IsNullOrEmpty(stOriginalMappingName))
                    {
                        // type has been changed for code generation -> restore original name
                        structuredType.Name = stOriginalMappingName;
                    }
                }
            }

            // CreateStructuredType falls back to m_BOOL as its common member descriptor; under
            // GE_V35_13 a BOOL scalar is added when none is mapped, so a descriptor of that name
            // gets declared below.
            bool hasBOOLMappingType = (_scalarMappingTypes.FirstOrDefault(
              delegate(IMappingTypeScalar mapping)
              {
                  return mapping.Name == "BOOL";
              })) != null;

            if (CompilerVersions.GE_V35_13 && hasBOOLMappingType == false)
            {
                MappingFactory mappingfactory = new MappingFactory(dso as DataSourceObject);
                IMappingTypeScalar newScalar = mappingfactory.CreateMappingTypeScalar("BOOL", "BOOL");
                _scalarMappingTypes.Add(newScalar);
            }
            // then add simple types
            foreach (IMappingTypeScalar scalarType in this._scalarMappingTypes)
            {
                // Simple descriptors are keyed by local type in declaredTypes, so a scalar type
                // shared by several data sources is declared once.
                if (!declaredTypes.ContainsSimpleType(scalarType.LocalType))
                {
                    // The descriptor variable name; for example, local type "STRING(80)" gives
                    // "m_STRING_80_".
                    String stName = GetStandardTypeDescName(scalarType.LocalType);
                    ICompiledType boolType = _lmbh.LMB.ParseType(scalarType.LocalType);
                    String st = scalarType.LocalType;
                    // The type class name comes from mapping the abbreviations and then stripping
                    // underscores: "STRING(80)" becomes "STRING", "TOD" becomes "TIMEOFDAY", and
                    // "DATE_AND_TIME" becomes "DATEANDTIME", the same result that "DT" maps to.
                    MapScalarTypeNames(ref st);
                    st = st.Replace("_", "");
                    _program.AddVariableDeclaration(null, VarFlag.Static, stName, _lmh.SymbolicVarsBaseVarString("TypeDesc_Simple"));
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stName, "_typeClass"), _lmh.SymbolicVarsBaseClass(st, this._lmbh)));
                    // _dwSize and _dwSwapSize both receive SIZEOF of the parsed type.
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stName, "_dwSize"), _lmbh.LMB.CreateOperatorExpression(null, Operator.Sizeof, _lmbh.LMB.CreateTypeExpression(null, boolType))));
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stName, "_dwSwapSize"), _lmbh.LMB.CreateOperatorExpression(null, Operator.Sizeof, _lmbh.LMB.CreateTypeExpression(null, boolType))));
                    declaredTypes.AddSimpleTypeInfo(scalarType.LocalType);
                }
            }

            // add enumeration types
            foreach (IMappingTypeEnumeration enumerationType in this._enumerationMappingTypes)
            {
                if (!declaredTypes.ContainsSimpleType(enumerationType.LocalType))
                {
                    String stName = GetStandardTypeDescName(enumerationType.LocalType);
                    // Enumerations are described by their base type: type class and size come from
                    // BaseTypeName, while the descriptor name and the declared-types key come from
                    // the enumeration's local type.
                    ICompiledType boolType = _lmbh.LMB.ParseType(enumerationType.BaseTypeName);
                    String st = enumerationType.BaseTypeName;
                    MapScalarTypeNames(ref st);
                    st = st.Replace("_", "");
                    _program.AddVariableDeclaration(null, VarFlag.Static, stName, _lmh.SymbolicVarsBaseVarString("TypeDesc_Simple"));
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stName, "_typeClass"), _lmh.SymbolicVarsBaseClass(st, this._lmbh)));
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stName, "_dwSize"), _lmbh.LMB.CreateOperatorExpression(null, Operator.Sizeof, _lmbh.LMB.CreateTypeExpression(null, boolType))));
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stName, "_dwSwapSize"), _lmbh.LMB.CreateOperatorExpression(null, Operator.Sizeof, _lmbh.LMB.CreateTypeExpression(null, boolType))));
                    declaredTypes.AddSimpleTypeInfo(enumerationType.LocalType);
                }
            }
        }

        /// <summary>
        /// Queues, rather than emits, an error naming this data source, the other data source and
        /// the type, positioned at the type's remote name.
        /// </summary>
        private void AddMappingTypeAmbiguityError(IDataSourceObject dso, IMappingTypeStructured structuredType, String otherDatasource)
        {
            SetExprementPositionMappingTypes(structuredType, MappingPositionInfo.RemoteName);

            String msg = String.Format(Strings.TypeConflictContentErrorFound_Error, dso.MetaObject.Name, otherDatasource, structuredType.Name);
            
            _errors.Add(this._lmh.CreateMessageStatement(msg, Severity.Error, _currentPosition, true));
        }

        /// <summary>
        /// Rewrites a scalar type name into the spelling that the type class lookup uses; names not
        /// listed pass through unchanged. STRING and WSTRING match by prefix, so any length suffix
        /// is dropped, while the date and time abbreviations must match exactly.
        /// </summary>
        private static void MapScalarTypeNames(ref string stType)
        {
            if (stType.StartsWith("STRING("))
            {
                stType = "STRING";
            }
            else if (stType.StartsWith("WSTRING("))
            {
                stType = "WSTRING";
            }
            else if (stType.Equals("TOD"))
            {
                stType = "TIMEOFDAY";
            }
            else if (stType.Equals("LTOD"))
            {
                stType = "LTIMEOFDAY";
            }
            else if (stType.Equals("DT"))
            {
                stType = "DATEANDTIME";
            }
            else if (stType.Equals("LDT"))
            {
                stType = "LDATEANDTIME";
            }
        }

        /// <summary>
        /// Finds the first free name among Name, Name_2, Name_3 and so on by asking declaredTypes
        /// for existing structured type names. Returns empty when Name itself is free; otherwise it
        /// renames structuredType and returns the old name. Trace with "Foo" and "Foo_2" declared:
        /// "Foo" is taken (iValue 2), "Foo_2" is taken (iValue 3), "Foo_3" is free (iValue 4), so
        /// the type becomes "Foo_3" and "Foo" is returned.
        /// </summary>
        private String MakeUniqueTypeNameForCodeGeneration(IMappingTypeStructured structuredType, DeclaredTypesInfo declaredTypes)
        {
            bool bExistAlreadyName = false;
            String stNewName = structuredType.Name;
            int iValue = 1;
            do
            {
                bExistAlreadyName = false;

                if (iValue > 1)
                {
                    stNewName = structuredType.Name + "_" + iValue.ToString();
                }
                if (declaredTypes.ContainsStructuredTypeName(stNewName))
                {
                    bExistAlreadyName = true;
                }
                iValue++;
            } while (bExistAlreadyName);

            string stOriginalMappingName = string.Empty;
            // iValue ends at 2 only when the first candidate, the unchanged name, was free.
            if (iValue > 2)
            {
                // mapping type name exists already -> type must be renamed to stNewName
                stOriginalMappingName = structuredType.Name;
                structuredType.Name = stNewName;
            }
            return stOriginalMappingName;
        }

        /// <summary>
        /// Older single-pass variant, used when CompilerVersions.GE_V35_13 does not hold. It keeps
        /// no enumeration list and does no base-type expansion, walks the data source's own mapping
        /// types in order, and treats every non-structured type, enumerations included, as a simple
        /// type described by its local type. DoCreateDataSourceSymbols passes a fresh htTypeString
        /// that this path never fills, so stTypeStr stays null and every valid structured type is
        /// generated.
        /// </summary>
        private void GenerateMappingTypesV35SP12(IDataSourceObject dso, DeclaredTypesInfo declaredTypes, Hashtable htTypeString)
        {
            // V35_SP12 or older

            // first add all mapping types to the lists
            foreach (IMappingTypeBase mappingType in dso.Mapping.MappingTypes)
            {
                if (mappingType is IMappingTypeStructured)
                {
                    IMappingTypeStructured structuredType = mappingType as IMappingTypeStructured;
                    _structuredMappingTypes.Add(structuredType);
                }
                else if (mappingType is IMappingTypeScalar)
                {
                    _scalarMappingTypes.Add(mappingType as IMappingTypeScalar);
                }
            }

            // then create all types (struct, array and simple)
            foreach (IMappingTypeBase dsoMappingType in dso.Mapping.MappingTypes)
            {
                if (dsoMappingType is IMappingTypeStructured)
                {
                    IMappingTypeStructured structuredType = dsoMappingType as IMappingTypeStructured;

                    if (!CheckMappingType(structuredType))
                    {
                        continue;
                    }

                    string stLocalType = structuredType.LocalType;

                    // check datatype name conflict
                    if (!stLocalType.Contains("ARRAY[") && !_bGenerateRemote)
                    {
                        stLocalType = stLocalType.Replace("#", "_");

                        string stText = Utilities.GenerateTextDocumentForDUT(structuredType, stLocalType, dso);
                        IDataSourceObject dsoConflict;
                        // Unlike the newer path, a conflict here suppresses nothing; the type is
                        // still generated.
                        if (Utilities.HasTypeConflict(_allOtherStructuredTypes, structuredType, stText, out dsoConflict))
                        {
                            // show warning message
                            AddTypeConflictError(dso.MetaObject.Name, dsoConflict.MetaObject.Name, stLocalType);
                        }
                        else
                        {
                            _allOtherStructuredTypes.Add(structuredType, dso);
                        }
                    }

                    string stTypeStr = null;
                    if (htTypeString[structuredType.Name] != null)
                    {
                        stTypeStr = htTypeString[structuredType.Name] as String;
                    }
                    if (String.IsNullOrEmpty(stTypeStr) || !declaredTypes.ContainsStructuredTypeContent(stTypeStr))
                    {
                        String stExistingType = null;
                        if (!String.IsNullOrEmpty(stTypeStr))
                        {
                            declaredTypes.AddStructuredTypeContent(structuredType.Name, stTypeStr,
                                                                   dso.MetaObject.Name, out stExistingType);
                        }
                        if (!dsoMappingType.LocalType.Contains("ARRAY["))
                        {
                            CreateStructuredType(dso, structuredType);
                        }
                        else
                        {
                            CreateArrayType(dso, structuredType);
                        }
                    }
                }
                else
                {
                    // simple type
                    if (!declaredTypes.ContainsSimpleType(dsoMappingType.LocalType))
                    {
                        // Same simple descriptor as in GenerateMappingTypes: a TypeDesc_Simple
                        // with type class and both sizes, recorded in declaredTypes so it is
                        // declared once.
                        String stName = GetStandardTypeDescName(dsoMappingType.LocalType);
                        ICompiledType boolType = _lmbh.LMB.ParseType(dsoMappingType.LocalType);
                        String st = dsoMappingType.LocalType;
                        MapScalarTypeNames(ref st);
                        st = st.Replace("_", "");
                        _program.AddVariableDeclaration(null, VarFlag.Static, stName, _lmh.SymbolicVarsBaseVarString("TypeDesc_Simple"));
                        _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stName, "_typeClass"), _lmh.SymbolicVarsBaseClass(st, this._lmbh)));
                        _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stName, "_dwSize"), _lmbh.LMB.CreateOperatorExpression(null, Operator.Sizeof, _lmbh.LMB.CreateTypeExpression(null, boolType))));
                        _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stName, "_dwSwapSize"), _lmbh.LMB.CreateOperatorExpression(null, Operator.Sizeof, _lmbh.LMB.CreateTypeExpression(null, boolType))));
                        declaredTypes.AddSimpleTypeInfo(dsoMappingType.LocalType);
                    }
                }
            }
        }

        /// <summary>
        /// Builds "lhs.component REF= rhs" as a statement at the current position; lhs is
        /// duplicated so the caller can reuse its expression in further statements.
        /// </summary>
        private IExpressionStatement RefAssignToCompo(IExpression lhs, string componentlhs, IExpression rhs)
        {
            return _lmbh.LMB.CreateExpressionStatement(
                _lmbh.LMB.CreateAssignmentExpression(_currentPosition,
                    _lmbh.Compo(_lmbh.Dup(lhs), componentlhs), rhs, Operator.RefAssign));
        }

        public void DoCreateDataSourceSymbols(IDataSourceObject dso, DeclaredTypesInfo declaredTypes, Hashtable htDeclaredTypeNames,
                int iDataSourceIndex, ref int iRootCount, ref int[] _iRootComponentCounter, IAddressInfoProviderSettings addressInfoProviderSettings)
        {
            _htDeclaredTypeNames = htDeclaredTypeNames;
            // Cleared per data source, because it records only the types this data source adds.
            _htAddedStructuredTypes.Clear();
            // Remote mode is chosen solely by the presence of address-info settings; it switches
            // names to remote names, sizes to browse-result sizes and addresses to address info
            // throughout the class.
            _bGenerateRemote = addressInfoProviderSettings != null;
            _addressInfoProviderSettings = addressInfoProviderSettings;
            _dso = dso;
            _sourePositionHelper = new SourcePositionHelperImpl(dso);

            _program.AddStatement(null, _lmbh.LMB.CreatePragmaStatement2(null, "implicit on"));
            _program.AddStatement(null, _lmbh.LMB.CreateMessageGuidPragmaStatement(dso.MetaObject.ObjectGuid));

            Hashtable htTypeString = new Hashtable();
            // The lists and browse table are rebuilt per data source, so GetMappingTypeByName only
            // sees the current data source's types.
            _lastBrowseResultTypes.Clear();
            _structuredMappingTypes.Clear();
            _enumerationMappingTypes.Clear();
            _scalarMappingTypes.Clear();
            IVariablesAndDataTypes lastBrowseResult = _dso.LastBrowseResult;
            if (lastBrowseResult == null)
            {
                // Without a browse result, remote mode reports an error and local mode only a
                // warning; generation continues in both, but browse-based checks and sizes find
                // nothing.
                AddNoLastBrowseResultMessage(_addressInfoProviderSettings != null);
            }
            else
            {
                foreach (IDataType dt in lastBrowseResult.DataTypes)
                {
                    // For example, "ARRAY [0..3] OF INT" is stored under "ARRAY[0..3] OF INT".
                    String stDataType = dt.Name.Replace(" [", "[");
                    _lastBrowseResultTypes.Add(stDataType, dt);
                }
            }

            if (CompilerVersions.GE_V35_13)
            {
                GenerateMappingTypes(dso, declaredTypes, htTypeString);
            }
            else
            {
                GenerateMappingTypesV35SP12(dso, declaredTypes, htTypeString);
            }
            // then add mapping instances
            int iMappingDataSourceInitCount = iRootCount;
            // In local mode, root entries continue after the roots of earlier data sources
            // (iRootCount on entry); in remote mode, slots come only from the RemoteAddress
            // counter, so the base is zero.
            if (_bGenerateRemote)
            {
                iMappingDataSourceInitCount = 0;
            }
            int iMappingDataSourceIndex = 0;
            // Grows by the count of all top-level mappings, including ones skipped below, while
            // iMappingDataSourceIndex grows only for generated nodes.
            iRootCount += dso.Mapping.ToplevelMappings.Mappings.Count();
            foreach (IMappingInstanceBase mappingInstance in dso.Mapping.ToplevelMappings.Mappings)
            {
                // CheckMappingInstance has already reported why an instance is unusable; an
                // unknown mapping type gets its own error just below.
                if (CheckMappingInstance(mappingInstance, null) == false)
                {
                    continue;
                }
                IMappingTypeBase dataSourceMappingType = GetMappingTypeByName(mappingInstance.MappingTypeName);
                if (dataSourceMappingType == null)
                {
                    AddMappingTypeNotFoundError(mappingInstance);
                    continue;
                }

                String stName = null;
                // Remote mode names each node after the remote variable, local mode after the
                // local one.
                if (_bGenerateRemote)
                {
                    stName = mappingInstance.RemoteVariableName;
                }
                else
                {
                    stName = mappingInstance.LocalVariableName;
                }

                // multiple mapping names
                IMappingInstanceToplevel topLevelMapping = mappingInstance as IMappingInstanceToplevel;
                string stMappingName = stName;
                bool bBitAccessAddress = false;
                if (topLevelMapping != null)
                {
                    // MapToExisting mappings address the local variable directly by name and are flagged
                    // for bit-address correction. All other mappings are qualified with the data
                    // source name, e.g. "DS1.Var".
                    if (topLevelMapping.MapCreateType == MapCreateType.MapToExisting)
                    {
                        bBitAccessAddress = true;
                    }
                    else
                    {
                        stMappingName = dso.MetaObject.Name + "." + stName;
                    }
                }
                // Compared case-insensitively, so names that differ only in case still go into the
                // simple array without a remote name.
                bool bRenamed = !string.Equals(mappingInstance.LocalVariableName, mappingInstance.RemoteVariableName, StringComparison.OrdinalIgnoreCase);

                // Parsed once and used as the operand for the address, the bit correction and the
                // type assertions below.
                IExpression mapping = _lmbh.LMB.ParseExpression(stMappingName);

                // DataSourceInfo Init
                String symbolsRootInstsArrVar = "symbolsRootInstsArr";
                // This starting value is overwritten by each of the three branches below; the kind
                // counters decide the slot.
                int iDataSourceSymbolsCnt = iMappingDataSourceInitCount + iMappingDataSourceIndex;
                // Each node kind has its own slot counter shared across data sources: remote nodes
                // use RemoteAddress, renamed local nodes go into symbolsRootRenamedInstsArr, and
                // the rest go into symbolsRootInstsArr. For example, after two earlier simple
                // nodes the next one lands at symbolsRootInstsArr[2].
                if (_bGenerateRemote)
                {
                    iDataSourceSymbolsCnt = _iRootComponentCounter[(int)ComponentType.ComponentRemoteAddress]++;
                }
                else if (bRenamed)
                {
                    symbolsRootInstsArrVar = "symbolsRootRenamedInstsArr";
                    iDataSourceSymbolsCnt = _iRootComponentCounter[(int)ComponentType.ComponentRenamed]++;
                }
                else
                {
                    iDataSourceSymbolsCnt = _iRootComponentCounter[(int)ComponentType.ComponentSimple]++;
                }
                IExpression symbolsRootVar = _lmbh.CreateLiteralArrayAccess(symbolsRootInstsArrVar, iDataSourceSymbolsCnt);
                IExpression dataSourceInitVar = null;
                // The root array entry for this node: in remote mode the same slot as the node
                // itself, in local mode the running position after the roots of earlier data
                // sources.
                if (_bGenerateRemote)
                {
                    dataSourceInitVar = _lmbh.CreateLiteralArrayAccess(this._symbolsRootArrayVar, iDataSourceSymbolsCnt);
                }
                else
                {
                    dataSourceInitVar = _lmbh.CreateLiteralArrayAccess(this._symbolsRootArrayVar, iMappingDataSourceInitCount + iMappingDataSourceIndex);
                }

                // Positions the following statements of this node at the instance's remote or
                // local name on the top-level page.
                SetExprementPositionMappingInstances(mappingInstance, _bGenerateRemote ? MappingPositionInfo.RemoteName : MappingPositionInfo.LocalName, DataSourceEditorPageType.TopLevelInstances);
                _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(symbolsRootVar), "_pstName"),
                                                           _lmbh.Op(Operator.Reference, _lmbh.LMB.CreateLiteralExpression(_currentPosition, stName,
                                                                                                                    TypeClass.Refstring))));
                if (!_bGenerateRemote)
                {
                    if (bRenamed)
                    {
                        _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(symbolsRootVar), "_pstRemoteName"),
                                                           _lmbh.Op(Operator.Reference, _lmbh.LMB.CreateLiteralExpression(_currentPosition,
                                                                                                                    mappingInstance.RemoteVariableName,
                                           TypeClass.Refstring))));
                    }
                }
                // The descriptor name is derived from the mapping type's Name by
                // GetStandardTypeDescName, the same derivation CreateStructuredType and
                // CreateArrayType use for the declarations.
                IVariableExpression2 TypeDescVar = _lmbh.Var(GetStandardTypeDescName(dataSourceMappingType.Name));
                if (_assignTypedescAsRef)
                {
                    _program.AddStatement(_currentPosition, RefAssignToCompo(symbolsRootVar, "_ITypeDesc", TypeDescVar));
                }
                else
                {
                    _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(
                        _lmbh.Dup(symbolsRootVar), "_ITypeDesc"), TypeDescVar));
                }

                if (!_bGenerateRemote)
                {
                    String stTypeDataSource = FindTypeInBrowseResult(dso.LastBrowseResult, mappingInstance, dataSourceMappingType);
                    // A browse type is asserted only for scalar mappings and only when it differs
                    // from the mapping type name; the local type is always asserted. For top-level
                    // names without a dot the browse lookup yields empty, so only the local
                    // assertion is emitted.
                    if (!String.IsNullOrEmpty(stTypeDataSource) && dataSourceMappingType is IMappingTypeScalar && !stTypeDataSource.Equals(dataSourceMappingType.Name))
                    {
                        CreateTypePragmaAssertion(stTypeDataSource, null, stName, mapping, false);
                    }
                    CreateTypePragmaAssertion(dataSourceMappingType.LocalType, null, stName, mapping, true);
                }

                // Remote nodes store a zero address; their location is described by the address
                // info emitted further down.
                if (_bGenerateRemote)
                {
                    _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(symbolsRootVar), "_pAddress"),
                                                               _lmbh.LMB.CreateLiteralExpression(_currentPosition, 0, TypeClass.Dint)));

                }
                else
                {
                    var newBuilderHelper = _lmbh.LMB as ILanguageModelBuilder7;
                    var symbolsRootAddr = _lmbh.Compo(_lmbh.Dup(symbolsRootVar), "_pAddress");

                    if (bBitAccessAddress && newBuilderHelper != null)
                    {
                        _program.AddStatement(_currentPosition, newBuilderHelper.CreateWarningDisableRestorePragmaStatement(false, "C0355"));//supress bitaccess for bit based multiplexer
                    }

                    _program.AddStatement(_currentPosition, _lmbh.Assign(symbolsRootAddr, _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.Reference,
                                                                                                   mapping)));
                    if (bBitAccessAddress && newBuilderHelper != null)
                    {
                        _program.AddStatement(_currentPosition, newBuilderHelper.CreateWarningDisableRestorePragmaStatement(true, "C0355"));
                    }

                    if (bBitAccessAddress)
                    {
                        // MapToExisting mappings are flagged as mapped and get their address corrected to
                        // the bit's byte plus the bit offset. See
                        // AddStatementForBitOffsetAndAddrCorrection.
                        _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(symbolsRootVar), "_xMapped"),
                                                                   _lmbh.LMB.CreateLiteralExpression(_currentPosition, true)));
                        AddStatementForBitOffsetAndAddrCorrection(mapping, symbolsRootVar, symbolsRootAddr);
                    }
                }
                // The access right is written as its enum's integer value in a DWORD literal.
                _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(symbolsRootVar), "_accessRights"),
                                                              _lmbh.LMB.CreateLiteralExpression(_currentPosition, (long)(int)mappingInstance.AccessRight, 
                                                              TypeClass.Dword)));
                // Links the node to the caller-supplied index of this data source.
                _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(symbolsRootVar), "_dataSourceIndex"),
                                                              _lmbh.LMB.CreateLiteralExpression(_currentPosition, (long)iDataSourceIndex)));
                var address = _lmbh.Dup(symbolsRootVar);
                // Under GE_V35_13 the root entry receives the node's address; otherwise the node
                // expression itself is assigned.
                if (CompilerVersions.GE_V35_13)
                {
                    address = this._lmbh.Adr(address);
                }
                _program.AddStatement(_currentPosition, _lmbh.Assign(dataSourceInitVar, address));

                // Remote top-level nodes get their address info block here; mappingType is passed
                // as null so the top-level branch applies.
                if (_bGenerateRemote)
                {
                    GenerateAdditionalLanguageModelForNode(this._program, mappingInstance, null, symbolsRootVar);
                }
                iMappingDataSourceIndex++;
            }
            _program.AddStatement(null, _lmbh.LMB.CreatePragmaStatement2(null, "implicit off"));
            // Types newly added by this data source become known to later data sources, which in
            // remote mode prefix their own descriptor of the same name with their data source name
            // (see GetStandardTypeDescName).
            if (_htDeclaredTypeNames != null)
            {
                foreach (String stTypeName in _htAddedStructuredTypes.Keys)
                {
                    if (!_htDeclaredTypeNames.ContainsKey(stTypeName))
                    {
                        _htDeclaredTypeNames.Add(stTypeName, null);
                    }
                }
            }
            // Only remote mode adds the program to the language model from here.
            if (_bGenerateRemote)
            {
                _lmh.AddToLanguageModel(this._program);
            }
        }

        /// <summary>
        /// Emits two statements after a node's _pAddress has been assigned: a __BITADR operator
        /// call on the variable, the temporary pointer-offset variable and the node's _bitOffset,
        /// assigned to a dummy, then "_pAddress := _pAddress + TempPointerOffset". The second
        /// statement reads the variable that appears as an operand of the first, so they must stay
        /// in this order.
        /// </summary>
        private void AddStatementForBitOffsetAndAddrCorrection(IExpression exprVar, IExpression exprToAssignTo, IExpression exprAddressVar)
        {
            var parametersList = new List<IExpression>
            {
                this._lmbh.Dup(exprVar),
                _tempPointerOffset.PointerOffsetVariable,
                _lmbh.Compo(_lmbh.Dup(exprToAssignTo), "_bitOffset")
            };
            _program.AddStatement(_currentPosition, _lmbh.LMB.CreateAssignmentStatement(null, _tempPointerOffset.DummyVariable,
                                                                                        _lmbh.LMB.CreateOperatorExpression(null, Operator.__BITADR,
                                                                                            parametersList)));

            _program.AddStatement(_currentPosition, 
                                  _lmbh.LMB.CreateAssignmentStatement(_currentPosition, _lmbh.Dup(exprAddressVar),
                                                                     _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.Add, _lmbh.Dup(exprAddressVar),
                                                                                                        _tempPointerOffset.PointerOffsetVariable)));
        }
        /// <summary>
        /// Turns a type string into identifier characters. Trace for "ARRAY[0..3] OF INT": removing
        /// spaces gives "ARRAY[0..3]OFINT", brackets become '_' giving "ARRAY_0..3_OFINT", ".."
        /// becomes '_' giving "ARRAY_0_3_OFINT", and removing "OF" gives "ARRAY_0_3_INT".
        /// Parentheses are replaced only under GE_V35_12 and single dots only under GE_V35_17, so
        /// the same type can yield different names under different flags.
        /// </summary>
        private String MakeIdentifierString(String stVariableName)
        {
            String stNewVarName = stVariableName.Replace(" ", "");

            stNewVarName = stNewVarName.Replace("[", "_");
            stNewVarName = stNewVarName.Replace("]", "_");
            if (CompilerVersions.GE_V35_12)
            {
                stNewVarName = stNewVarName.Replace("(", "_");
                stNewVarName = stNewVarName.Replace(")", "_");
            }
            // Runs after the bracket replacement but before the single-dot replacement, so a range
            // "0..3" collapses to one underscore instead of two.
            stNewVarName = stNewVarName.Replace("..", "_");
            stNewVarName = stNewVarName.Replace("OF", "");
            stNewVarName = stNewVarName.Replace(",", "_");
            stNewVarName = stNewVarName.Replace("-", "_");
            if (CompilerVersions.GE_V35_17)
            {
                stNewVarName = stNewVarName.Replace(".", "_");
            }
            return stNewVarName;
        }

        /// <summary>
        /// Declares and fills a one-member struct descriptor for one segment of a dotted member
        /// name. Its single ComponentRenamed entry carries the segment as its name, the remote
        /// name, the access right, the descriptor of the member's mapping type and an address built
        /// through a typed temporary pointer; its one-slot ComponentsPtr array points at that
        /// entry, and _iComponents is 1. Returns the new descriptor name.
        /// </summary>
        private String GeneratePseudoNode(IDataSourceObject dso, IMappingTypeStructured structuredType, IMappingInstanceBase mappingInstance, String stTypeName, String stPseudoNodeNamePrev)
        {
            // The post-increment gives each call a fresh name, for example m__PseudoNode0 and then
            // m__PseudoNode1, across all data sources of this instance.
            String stPseudoNodeName = String.Format("m__PseudoNode{0}", this._iPseudoNodeIndex++);
            String stComponent = String.Format("{0}_{1}", stPseudoNodeName, "Components");
            String stComponentPtr = String.Format("{0}_{1}", stPseudoNodeName, "ComponentsPtr");
            IExpression pseudoNodeVar = _lmbh.CreateLiteralArrayAccess(stComponent, 0);
            IExpression pseudoNodeVarPtr = _lmbh.CreateLiteralArrayAccess(stComponentPtr, 0);

            _program.AddVariableDeclaration(_currentPosition, VarFlag.Static, stPseudoNodeName, _lmh.SymbolicVarsBaseVarString("TypeDesc_Struct"));
            _program.AddVariableDeclaration(_currentPosition, VarFlag.Static, stComponent, String.Format("ARRAY [0..0] OF {0}", _lmh.DSVarAsString("ComponentRenamed")));
            _program.AddVariableDeclaration(_currentPosition, VarFlag.Static, stComponentPtr, String.Format("ARRAY[0..{0}] OF POINTER TO {1}", 0, _lmh.SymbolicVarsBaseVarString("LeafTreeNode")));
            // Typed as a pointer to the containing structured type's local type, so the member's
            // full dotted local name can be written behind it for SIZEOF and address expressions.
            _program.AddVariableDeclaration(_currentPosition, VarFlag.Static, String.Format("{0}_TempPtr", stPseudoNodeName), String.Format("POINTER TO {0}", structuredType.LocalType));

            // pseudo node
            _program.AddStatement(_currentPosition, // Pseudo_TypeDesc_Struct_2._dwNativeSize := SIZEOF(DatasourceAppV3.PolyreferenceType);
                                            _lmbh.Assign(_lmbh.Compo(stPseudoNodeName, "_dwNativeSize"),
                                                       _lmbh.Op(Operator.Sizeof, _lmbh.Var(structuredType.LocalType))));
            // Pseudo_TypeDesc_Struct_0.Components[0].pstName := 'DevicePool[0].Namur[0].Details';
            _program.AddStatement(_currentPosition,
                                            _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(pseudoNodeVar), "_pstName"),
                                                _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.Reference, 
                                                _lmbh.LMB.CreateLiteralExpression(_currentPosition, stTypeName, TypeClass.Refstring))));

            IMappingTypeBase mappingType = GetMappingTypeByName(mappingInstance.MappingTypeName);
            // The descriptor name is derived from the local type by GetStandardTypeDescName, the
            // same way the simple type descriptors are declared.
            var polyref_vartype = _lmbh.Var(GetStandardTypeDescName(mappingType.LocalType));
            if (_assignTypedescAsRef)
            {
                _program.AddStatement(_currentPosition, RefAssignToCompo(pseudoNodeVar, "_ITypeDesc", polyref_vartype));
            }
            else
            {
                _program.AddStatement(_currentPosition,
                    _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(pseudoNodeVar), "_ITypeDesc"),
                                 polyref_vartype));
            }
            // The whole dotted local name behind TempPtr is referenced and then combined with
            // TempPtr by the two-operand PointerReference operator, the same form
            // CreateStructuredType uses for array elements.
            IExpression compBehindAdr = _lmbh.DerefCompo(_lmbh.Var(String.Format("{0}_TempPtr", stPseudoNodeName)), mappingInstance.LocalVariableName);
            IExpression adrOp = _lmbh.Op(Operator.Reference, compBehindAdr);
            _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(pseudoNodeVar), "_pAddress"), _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.PointerReference, adrOp, _lmbh.Var(String.Format("{0}_TempPtr", stPseudoNodeName)))));
            // Pseudo_TypeDesc_Struct_0.Components[0].accessRights := DS_ACR_READ_WRITE;
            _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(pseudoNodeVar), "_accessRights"),
                                            _lmbh.LMB.CreateLiteralExpression(_currentPosition, (long)(int)mappingInstance.AccessRight, TypeClass.Dword)));
            // Pseudo_TypeDesc_Struct_0.Components[0].pstRemoteName := 'tu32NamurVal';
            _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(pseudoNodeVar), "_pstRemoteName"),
                                            _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.Reference, _lmbh.LMB.CreateLiteralExpression(_currentPosition, mappingInstance.RemoteVariableName, TypeClass.Refstring))));
            // ComponentsPtr_0[0] := ADR(Pseudo_TypeDesc_Struct_0.Components[0]);
            _program.AddStatement(_currentPosition, _lmbh.Assign(pseudoNodeVarPtr, _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.Reference, _lmbh.Dup(pseudoNodeVar))));

            // Pseudo_TypeDesc_Struct_1._iComponents := 1;
            _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(stPseudoNodeName, "_iComponents"),
                                            _lmbh.LMB.CreateLiteralExpression(_currentPosition, (long)1)));
            // Pseudo_TypeDesc_Struct_1._Components := ADR(ComponentsPtr_0);
            _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(stPseudoNodeName, "_Components"),
                                              _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.Reference, _lmbh.Var(stComponentPtr))));

            return stPseudoNodeName;
        }
        /// <summary>
        /// Builds the text that identifies a structured type's content so it can be shared between
        /// data sources: one line each for local type, remote type and name, then four lines per
        /// member (local name, remote name, mapping type, access right). In remote mode, when the
        /// browse result has the type as a non-array struct, each member also adds its address info
        /// line, and structured member types are expanded once more; the nested call passes false,
        /// so expansion is one level deep. Two types share a descriptor only if all these lines
        /// match.
        /// </summary>
        private String CreateTypeString(IMappingTypeStructured structuredType, IDataSourceObject dso, bool bGenerateRemote, bool bAlsoForMembers)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(structuredType.LocalType);
            sb.AppendLine(structuredType.RemoteType);
            sb.AppendLine(structuredType.Name);

            IDataType lastBrowseType = null;
            if (bGenerateRemote)
            {
                // OriginalRemoteType takes precedence when set; CreateStructuredType and
                // CreateArrayType use the same choice when they look up the size.
                string stType = !String.IsNullOrEmpty(structuredType.OriginalRemoteType) ? structuredType.OriginalRemoteType : structuredType.RemoteType;
                lastBrowseType = GetLastBrowseResultDataType(stType);
            }

            foreach (IMappingInstanceBase mappingInstance in structuredType.Mappings.Mappings)
            {
                sb.AppendLine(mappingInstance.LocalVariableName);
                sb.AppendLine(mappingInstance.RemoteVariableName);
                sb.AppendLine(mappingInstance.MappingTypeName);
                sb.AppendLine(mappingInstance.AccessRight.ToString());

                // get all address infos and direct mapping type memebers
                if (bGenerateRemote && lastBrowseType != null)
                {
                    if (lastBrowseType is IStructuredType && !(lastBrowseType is Provider.IArrayType))
                    {
                        String stVariableName = structuredType.OriginalRemoteType + "." + mappingInstance.RemoteVariableName;
                        var addrInfo = GetAddressInfo(mappingInstance, structuredType, stVariableName, false, false);
                        if (addrInfo != null)
                        {
                            sb.AppendLine(addrInfo.ToString());
                        }
                        else
                        {
                            // A member without address info makes the whole type string fail;
                            // GenerateMappingTypes catches this and treats the content as empty,
                            // so the type is generated on its own.
                            throw new ArgumentException("No address info found");
                        }
                    }
                    var mappingType = GetMappingTypeByName(mappingInstance.MappingTypeName);

                    //recursive call needed when new code generation for all parents and childs mapping types in needs to be done
                    if ((mappingType is IMappingTypeStructured) && bAlsoForMembers)
                    {
                        sb.AppendLine(CreateTypeString(mappingType as IMappingTypeStructured, dso, bGenerateRemote, false));
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Derives the static descriptor variable name for a type: '#' becomes '_', array types go
        /// through MakeIdentifierString, other names have '.', '(' and ')' replaced, and "m_" is
        /// prepended. For example, "Lib.Motor" gives "m_Lib_Motor" and "ARRAY[0..3] OF INT" gives
        /// "m_ARRAY_0_3_INT". A declaration and its references stay linked only if they pass the
        /// same string.
        /// </summary>
        private String GetStandardTypeDescName(String stType)
        {
            String stVarName = stType.Replace('#', '_');
            if (stVarName.Contains("ARRAY["))
            {
                stVarName = MakeIdentifierString(stVarName);
            }
            else
            {
                stVarName = stVarName.Replace('.', '_');
                stVarName = stVarName.Replace('(', '_');
                stVarName = stVarName.Replace(')', '_');
            }
            // In remote mode, a type name already declared by an earlier data source and added
            // again by this one is prefixed with this data source's name, so "Motor" in data
            // source "Plc2" gives "m_Plc2Motor" and stays apart from the earlier descriptor. The
            // lookup uses the raw type string, before any replacement.
            if (this._bGenerateRemote && _htDeclaredTypeNames != null && _htDeclaredTypeNames.ContainsKey(stType) && _htAddedStructuredTypes.ContainsKey(stType))
            {
                stVarName = this._dso.MetaObject.Name + stVarName;
            }
            return String.Format("m_{0}", stVarName);
        }
        /// <summary>
        /// Classifies one member and returns the suffix of the component array it goes into
        /// ("Component", "ComponentRenamed" or "ComponentPseudo"), taking the next index of that
        /// kind from iComponentCounter and flagging the kind in iComponentSet. Remote mode always
        /// uses the simple array under the remote name. Locally, a dotted local name becomes a
        /// pseudo node, a name that differs from the remote name (case-sensitively) is renamed, and
        /// anything else is simple. The suffix must match the array names declared at the end of
        /// CreateStructuredType.
        /// </summary>
        private String GetComponentVariableName(IDataSourceObject dso, IMappingTypeStructured structuredType, IMappingInstanceBase mappingInstance, ref int[] iComponentCounter, ref bool[] iComponentSet, out int iComponentIndex, out string stVariableName, out string stTypeDescName)
        {
            String stVarTypeComponents = "Component";
            String[] stLocalVarNames = mappingInstance.LocalVariableName.Split('.');
            stVariableName = mappingInstance.LocalVariableName;
            stTypeDescName = GetStandardTypeDescName(mappingInstance.MappingTypeName);
            if (_bGenerateRemote)
            {
                stVariableName = mappingInstance.RemoteVariableName;
                iComponentIndex = iComponentCounter[(int)ComponentType.ComponentSimple]++;
                iComponentSet[(int)ComponentType.ComponentSimple] = true;
                return stVarTypeComponents;
            }
            else if (stLocalVarNames.Length > 1)
            {
                String stPseudoNodeName = String.Empty;
                iComponentIndex = iComponentCounter[(int)ComponentType.ComponentPseudo]++;
                iComponentSet[(int)ComponentType.ComponentPseudo] = true;
                // Dotted names arrive here only for MapToExisting types, because
                // CheckMappingInstance rejects them in other structured types. Nodes are generated
                // from the last segment down to the second, and the last one created is used: for
                // "a.b.c", a node for "c" and then one for "b" are generated, the component refers
                // to the "b" node, and its name becomes "a".
                for (int i = stLocalVarNames.Length; i > 1; i--)
                {
                    stPseudoNodeName = GeneratePseudoNode(dso, structuredType, mappingInstance, stLocalVarNames[i - 1], stPseudoNodeName);
                }
                stTypeDescName = stPseudoNodeName;
              
                stVarTypeComponents += "Pseudo";
                stVariableName = stLocalVarNames[0];
            }
            else if (mappingInstance.LocalVariableName != mappingInstance.RemoteVariableName)
            {
                iComponentIndex = iComponentCounter[(int)ComponentType.ComponentRenamed]++;
                iComponentSet[(int)ComponentType.ComponentRenamed] = true;
                stVarTypeComponents += "Renamed";
            }
            else
            {
                iComponentIndex = iComponentCounter[(int)ComponentType.ComponentSimple]++;
                iComponentSet[(int)ComponentType.ComponentSimple] = true;
            }
            return stVarTypeComponents;
        }
        /// <summary>
        /// Emits the struct descriptor for one structured mapping type: its declaration and native
        /// size, one component entry per valid member in the simple, renamed or pseudo array,
        /// ComponentsPtr entries pointing at each component in member order, and the member count.
        /// Members are walked twice. The first pass only counts kinds and scalar descriptor use, to
        /// decide whether a FOR loop can initialize all simple components at once; the second emits
        /// per-member statements and leaves out what that loop already set. Arrays are declared
        /// last, sized from the second pass's counters.
        /// </summary>
        private void CreateStructuredType(IDataSourceObject dso, IMappingTypeStructured structuredType)
        {
            String stLocalType = structuredType.LocalType.Replace('#', '_');
            // Remote mode works with the remote type string instead of the local one for the array
            // check and type parsing below.
            if (_bGenerateRemote)
            {
                stLocalType = structuredType.RemoteType.Replace('#', '_');
                if (!stLocalType.Contains("ARRAY["))
                {
                    stLocalType = stLocalType.Replace('.', '_');
                }
            }

            // The descriptor variable is named after the mapping type's Name, not after its local
            // type.
            String stVarType = GetStandardTypeDescName(structuredType.Name);
            SetExprementPositionMappingTypes(structuredType, MappingPositionInfo.MappingAllMembers);

            if (!this._bGenerateRemote)
            {
                // A local type containing "ARRAY[" arrives here through CreateArrayType's fallback
                // and is declared as an arbitrary array mapping descriptor instead of a plain
                // struct descriptor.
                if (stLocalType.Contains("ARRAY["))
                {
                    _program.AddVariableDeclaration(_currentPosition, VarFlag.Static, stVarType, _lmh.DSVarAsString("MappingDesc_ArrayArbitrary"));
                }
                else
                {
                    _program.AddVariableDeclaration(_currentPosition, VarFlag.Static, stVarType, _lmh.SymbolicVarsBaseVarString("TypeDesc_Struct"));
                }
            }
            else
            {
                //Generate code for Remote TypeDesc only
                GenerateAdditionalLanguageModelForNode(this._program, null, structuredType, null);
            }

            string stLocalTypeStr = String.Empty;
            // Array type strings are normalized by parsing them and printing the type expression,
            // so the _SizeofPtr declaration uses the builder's spelling.
            if (stLocalType.Contains("ARRAY["))
            {
                ICompiledType localType = _lmbh.LMB.ParseType(stLocalType);
                stLocalTypeStr = _lmbh.LMB.CreateTypeExpression(null, localType).ToString();
            }
            else
            {
                stLocalTypeStr = stLocalType;
            }
            SetExprementPositionMappingTypes(structuredType, MappingPositionInfo.LocalName);

            if (_bGenerateRemote)
            {
                SetExprementPositionMappingTypes(structuredType, MappingPositionInfo.RemoteName);
            }

            this._lmbh.SetLastPosition(_currentPosition);

            if (_bGenerateRemote)
            {
                string stType = !String.IsNullOrEmpty(structuredType.OriginalRemoteType) ? structuredType.OriginalRemoteType : structuredType.RemoteType;
                // A remote type missing from the browse result yields -1, which is still written
                // as the size after the error is queued.
                int iByteSize = FindRemoteTypeSize(stType);
                if (iByteSize < 0)
                {
                    AddAddressInfoError(structuredType.RemoteType);
                }
                _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(stVarType, "_dwNativeSize"),
                                              _lmbh.Lit((long)iByteSize)));
            }
            else
            {
                // Locally, the native size is SIZEOF of the dereferenced _SizeofPtr, a pointer
                // typed as the local type, so no instance of the type is involved.
                _program.AddVariableDeclaration(_currentPosition, VarFlag.Static, String.Format("{0}_SizeofPtr", stVarType), String.Format("POINTER TO {0}", stLocalTypeStr));
                IExpression derefPtrVar = _lmbh.LMB.CreateDeRefAccessExpression(_currentPosition, _lmbh.Var(String.Format("{0}_SizeofPtr", stVarType)));
                _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(stVarType, "_dwNativeSize"),
                                              _lmbh.Op(Operator.Sizeof, derefPtrVar)));
            }

            // Counters for Simple, Renamed and Pseudo, indexed by ComponentType; RemoteAddress is
            // not used in this method.
            int[] iComponentCounter = new int[3];
            bool[] bComponentSet = new bool[3];
            int iMappingIndex = 0;
            Hashtable htVarTypes = null;
            SortedDictionary<string, int> hstVarTypes = null;
            string stVarType2;
            // if all members are simple nodes, the common type description is assigned in a loop
            bool bUseMemCpy = false;
            foreach (IMappingInstanceBase mapping in structuredType.Mappings.Mappings)
            {
                // Reset per member, so the flags reflect only the current member's kind.
                bComponentSet = new bool[3];
                if (CheckMappingInstance(mapping, structuredType) == false)
                {
                    continue;
                }

                int iComponentIndexTemp;
                string stVarNameTemp;
                string stTypeDescNameTemp;
                var mappingType = GetMappingTypeByName(mapping.MappingTypeName);
                // Only members with a scalar mapping type are tallied, but
                // GetComponentVariableName still advances the kind counters for every valid member
                // with a known type; that is why the counters are reset before the second pass.
                if (mappingType != null
                    && !string.IsNullOrEmpty(GetComponentVariableName(dso, structuredType, mapping, ref iComponentCounter, ref bComponentSet, out iComponentIndexTemp, out stVarNameTemp, out stTypeDescNameTemp))
                    && !string.IsNullOrEmpty(stTypeDescNameTemp) && mappingType is IMappingTypeScalar)
                {
                    // Under GE_V35_15 the tally is a SortedDictionary, so on ties the first key in
                    // sorted order reaching the maximum wins; otherwise a Hashtable is used and
                    // its enumeration order decides ties.
                    if (CompilerVersions.GE_V35_15)
                    {
                        if (hstVarTypes == null)
                        {
                            hstVarTypes = new SortedDictionary<string, int>();
                        }
                        if (!hstVarTypes.ContainsKey(stTypeDescNameTemp))
                        {
                            hstVarTypes.Add(stTypeDescNameTemp, 1);
                        }
                        else
                        {
                            hstVarTypes[stTypeDescNameTemp] += 1;
                        }
                    }
                    else
                    {
                        if (htVarTypes == null)
                        {
                            htVarTypes = new Hashtable();
                        }
                        if (!htVarTypes.ContainsKey(stTypeDescNameTemp))
                        {
                            htVarTypes.Add(stTypeDescNameTemp, 1);
                        }
                        else
                        {
                            htVarTypes[stTypeDescNameTemp] = (int)htVarTypes[stTypeDescNameTemp] + 1;
                        }
                    }
                }
            }
            stVarType2 = "m_BOOL";//use as default in case there a no scalar types and massive usage of array variables
            // Example: five simple members, three mapped to INT and two to REAL, count m_INT 3 and
            // m_REAL 2, so m_INT becomes the common descriptor and only the REAL members get their
            // own _ITypeDesc statement in the second pass.
            if (CompilerVersions.GE_V35_12
                && iComponentCounter[(int)ComponentType.ComponentSimple] > 0
                && iComponentCounter[(int)ComponentType.ComponentPseudo] == 0
                && iComponentCounter[(int)ComponentType.ComponentRenamed] == 0)
            {
                // if there are at least 1 but no pseudo or rename nodes
                // then use the most frequent scalar mapping type as common type

                int iMaxNumberOfSameType = 0;
                if (CompilerVersions.GE_V35_15)
                {
                    if (null != hstVarTypes)
                    {
                        foreach (String key in hstVarTypes.Keys)
                        {
                            if (hstVarTypes[key] > iMaxNumberOfSameType)
                            {
                                stVarType2 = key;
                                iMaxNumberOfSameType = hstVarTypes[key];
                            }
                        }
                    }
                }
                else if (null != htVarTypes)
                {
                    foreach (String key in htVarTypes.Keys)
                    {
                        if ((int)htVarTypes[key] > iMaxNumberOfSameType)
                        {
                            stVarType2 = key;
                            iMaxNumberOfSameType = (int)htVarTypes[key];
                        }
                    }
                }

                // The loop body indexes the Component and ComponentsPtr arrays with
                // _iMemberCounter, pointing each pointer entry at its component, writing the
                // literal 3 into its access rights and linking the common descriptor.
                var target = _lmbh.CreateVariableArrayAccess(String.Format("{0}_{1}", stVarType, "Component"), "_iMemberCounter");
                var value = _lmbh.CreateVariableArrayAccess(String.Format("{0}_{1}", stVarType, "ComponentsPtr"), "_iMemberCounter");
                IExpressionStatement setpointer = _lmbh.Assign(value, _lmbh.Op(Operator.Reference, _lmbh.Dup(target)));
                IExpressionStatement setaccessmode = _lmbh.Assign(_lmbh.Compo(target,"_accessRights"),
                                            _lmbh.LMB.CreateLiteralExpression(_currentPosition, (long)3, TypeClass.Dword));

                var polyref_vartype = _lmbh.Var(stVarType2);
                IExpressionStatement typecheck;
                if (_assignTypedescAsRef)
                {
                    typecheck = RefAssignToCompo(target, "_ITypeDesc", polyref_vartype);
                }
                else
                {
                    typecheck = _lmbh.Assign(_lmbh.Compo(target, "_ITypeDesc"),
                                             polyref_vartype);
                }
                ISequenceStatement2 initcode = _lmh.LMB.CreateSequenceStatement(null);
                initcode.AddStatement(setpointer);
                initcode.AddStatement(setaccessmode);
                initcode.AddStatement(typecheck);

                IAssignmentExpression myInit = _lmbh.LMB.CreateAssignmentExpression(null, _lmbh.Var("_iMemberCounter"),
                                                _lmbh.LMB.CreateLiteralExpression(null, (long)0));
                // The loop runs from 0 to the simple count minus one, covering exactly the
                // Component array declared at the end. In remote mode every member is simple, so
                // the loop covers all counted members.
                var loopcode = _lmbh.LMB.CreateForStatement(null, myInit, _lmbh.LMB.CreateLiteralExpression(null, (long)(iComponentCounter[(int)ComponentType.ComponentSimple] - 1)), _lmbh.LMB.CreateLiteralExpression(null, (long)1), initcode);
                this._program.AddStatement(this._currentPosition, loopcode);
                bUseMemCpy = true;
            }

            // Reset so the second pass hands out the same indices from zero; its final values size
            // the component arrays.
            iComponentCounter = new int[3];
            foreach (IMappingInstanceBase mappingInstance in structuredType.Mappings.Mappings) // create mapping instance type code
            {
                bComponentSet = new bool[3];
                if (CheckMappingInstance(mappingInstance, structuredType) == false)
                {
                    continue;
                }

                IMappingTypeBase dataSourceMappingType = GetMappingTypeByName(mappingInstance.MappingTypeName);
                if (dataSourceMappingType == null)
                {
                    // log an error
                    AddMappingTypeNotFoundError(mappingInstance);
                    continue;
                }

                int iComponentIndex;
                String stVariableName;
                String stTypeDescName;
                String stComponentsVar = GetComponentVariableName(dso, structuredType, mappingInstance, ref iComponentCounter, ref bComponentSet, out iComponentIndex, out stVariableName, out stTypeDescName);
                if (String.IsNullOrEmpty(stComponentsVar))
                {
                    continue;
                }

                // pointerIndexAccess is the member's entry in its kind's array (for example
                // m_Motor_ComponentRenamed[0]); componentChildrenIndexAccess is its slot in
                // ComponentsPtr, numbered by iMappingIndex across all kinds in member order.
                IExpression pointerIndexAccess = _lmbh.CreateLiteralArrayAccess(String.Format("{0}_{1}", stVarType, stComponentsVar), iComponentIndex);
                IExpression componentChildrenIndexAccess = _lmbh.CreateLiteralArrayAccess(String.Format("{0}_{1}", stVarType, "ComponentsPtr"), iMappingIndex);

                string stNewVarType = mappingInstance.MappingTypeName.Replace('#', '_');
                String stArrayVarType = String.Empty;
                // A member whose mapping type is an array type refers to the array descriptor
                // named via MakeIdentifierString, so "ARRAY[0..3] OF INT" gives "m_ARRAY_0_3_INT".
                if (mappingInstance.MappingTypeName.Contains("ARRAY["))
                {
                    stArrayVarType = String.Format("m_{0}", MakeIdentifierString(stNewVarType));
                }

                SetExprementPositionMappingInstances(mappingInstance, _bGenerateRemote ? MappingPositionInfo.RemoteName : MappingPositionInfo.LocalName, DataSourceEditorPageType.MappingTypeMembers);

                _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(pointerIndexAccess, "_pstName"),
                                              _lmbh.Op(Operator.Reference, _lmbh.LMB.CreateLiteralExpression(_currentPosition, stVariableName, TypeClass.Refstring))));
                // The descriptor link is left out only for non-array members whose descriptor is
                // the common one the loop already assigned. Every other member gets its own link,
                // which for entries of the Component array is emitted after the loop and so
                // replaces its value.
                if (!(bUseMemCpy && string.IsNullOrEmpty(stArrayVarType) && stTypeDescName.Equals(stVarType2)))
                {
                    IVariableExpression2 polyref_vartype = string.IsNullOrEmpty(stArrayVarType) ? _lmbh.Var(stTypeDescName) : this._lmbh.Var(stArrayVarType);
                    if (_assignTypedescAsRef)
                    {
                        _program.AddStatement(_currentPosition,
                            RefAssignToCompo(pointerIndexAccess, "_ITypeDesc", polyref_vartype));
                    }
                    else
                    {
                        _program.AddStatement(_currentPosition,
                            _lmbh.Assign(_lmbh.Compo(pointerIndexAccess, "_ITypeDesc"),
                                         polyref_vartype));
                    }
                }

                IExpression addressExpr = null;
                IExpression derefBitExpr = null;
                IExpression arrayElementExpr = null;
                // Names containing '[' are array elements such as "[2]" or "[1, 3]": their literal
                // indices index the dereferenced TempPtr, and the element's address is combined
                // with TempPtr by PointerReference. A non-literal index is reported and left out
                // of the index list.
                if (stVariableName.Contains("["))
                {
                    var parameter = new List<IExpression>();
                    // array mapping
                    string[] stVarNameArrIndicies = stVariableName.Split(new char[] { '[', ']', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string stIndex in stVarNameArrIndicies)
                    {
                        int iIndex;
                        if (int.TryParse(stIndex, out iIndex))
                        {
                            parameter.Add(_lmbh.Lit((long)iIndex));
                        }
                        else
                        {
                            AddArrayIndexNoLiteralError(mappingInstance,_bGenerateRemote);
                        }
                    }

                    var addrboxmulti = _lmbh.LMB.CreateDeRefAccessExpression(_currentPosition,
                                                                         _lmbh.Var(String.Format("{0}_TempPtr",
                                                                                                 stVarType)));
                    IExpression acessburst = this._lmbh.LMB.CreateIndexAccessExpression(_currentPosition, addrboxmulti, parameter);
                    arrayElementExpr = _lmbh.Dup(acessburst);
                    var aloffsetexpr = _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.Reference, acessburst);
                    addressExpr = _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.PointerReference, aloffsetexpr, _lmbh.Var(String.Format("{0}_TempPtr", stVarType)));
                }
                else
                {
                    // A plain member's address is OFFSET of the member behind TempPtr divided by 8
                    // and converted from WORD to a pointer;
                    // AddStatementForBitOffsetAndAddrCorrection then adjusts it.
                    derefBitExpr = _lmbh.DerefCompo(_lmbh.Var(String.Format("{0}_TempPtr", stVarType)), stVariableName);
                    var aloffsetexpr = _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.Offset, derefBitExpr);
                    addressExpr = _lmbh.LMB.CreateConversionExpression(_currentPosition, TypeClass.Pointer,
                                                                              TypeClass.Word,
                                                                              _lmbh.LMB.CreateOperatorExpression(
                                                                              _currentPosition, Operator.Div,
                                                                              aloffsetexpr, _lmbh.Lit(8L)));
                }

                // Type assertions are made only locally and not for pseudo members. The browse
                // type is asserted for scalar members when found, and the local mapping type is
                // always asserted, against the element expression for array members and against
                // TempPtr^.member otherwise.
                if (!_bGenerateRemote && !stComponentsVar.Equals("ComponentPseudo"))
                {
                    String stVarTypeDataSource = FindTypeInBrowseResult(dso.LastBrowseResult, mappingInstance, structuredType);
                    if (!String.IsNullOrEmpty(stVarTypeDataSource) && dataSourceMappingType is IMappingTypeScalar && arrayElementExpr == null)
                    {
                        CreateTypePragmaAssertion(stVarTypeDataSource, stVarType, stVariableName, null,false);
                    }
                    else if (!String.IsNullOrEmpty(stVarTypeDataSource) && dataSourceMappingType is IMappingTypeScalar && arrayElementExpr != null)
                    {
                        CreateTypePragmaAssertion(stVarTypeDataSource, null, stVariableName, arrayElementExpr, false);
                    }
                   
                    if (arrayElementExpr != null)
                    {
                        CreateTypePragmaAssertion(dataSourceMappingType.LocalType, null, stVariableName, arrayElementExpr, true);
                    }
                    else
                    {
                        CreateTypePragmaAssertion(dataSourceMappingType.LocalType, stVarType, stVariableName, null, true);
                    }
                }

                // Pseudo members get no _pAddress here because their pseudo node carries the
                // address; remote members get theirs from address info below.
                if (!bComponentSet[(int)ComponentType.ComponentPseudo] && !_bGenerateRemote)
                {
                    IExpression pointerIndexAddr = _lmbh.Compo(pointerIndexAccess, "_pAddress");
                    _program.AddStatement(_currentPosition, _lmbh.Assign(pointerIndexAddr, addressExpr));

                    // Only plain members, where derefBitExpr is set, get the bit correction; array
                    // elements do not.
                    if (derefBitExpr != null)
                    {
                        AddStatementForBitOffsetAndAddrCorrection(derefBitExpr, pointerIndexAccess, pointerIndexAddr);
                    }
                }

                if (_bGenerateRemote)
                {
                    GenerateAdditionalLanguageModelForNode(this._program, mappingInstance, structuredType, pointerIndexAccess);
                }

                // Left out only when the loop ran and the member is ReadWrite, so a member with
                // any other access right always overwrites the loop's literal.
                if (!bUseMemCpy || mappingInstance.AccessRight != BrowseAccess.ReadWrite)
                {
                    _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(pointerIndexAccess, "_accessRights"),
                                                                  _lmbh.LMB.CreateLiteralExpression(_currentPosition, (long)(int)mappingInstance.AccessRight, TypeClass.Dword)));
                }

                // Only renamed components store a remote name here.
                if (bComponentSet[(int)ComponentType.ComponentRenamed])
                {
                    _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(pointerIndexAccess, "_pstRemoteName"),
                                                                  _lmbh.LMB.CreateOperatorExpression(_currentPosition, Operator.Reference,
                                                                                                        _lmbh.LMB.CreateLiteralExpression(_currentPosition, mappingInstance.RemoteVariableName, TypeClass.Refstring))));
                }
                _program.AddStatement(_currentPosition, _lmbh.Assign(componentChildrenIndexAccess,
                                                              _lmbh.Op(Operator.Reference, _lmbh.Dup(pointerIndexAccess))));
                iMappingIndex++;
            }
            SetExprementPositionMappingTypes(structuredType, MappingPositionInfo.LocalName);
            // _iComponents counts the members that passed every check, while ComponentsPtr below
            // is sized by the total member count of the type.
            _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(stVarType, "_iComponents"),
                                                          _lmbh.Lit((long)iMappingIndex)));
            _program.AddStatement(_currentPosition, _lmbh.Assign(_lmbh.Compo(stVarType, "_Components"),
                                          _lmbh.Op(Operator.Reference, _lmbh.Var(String.Format("{0}_ComponentsPtr", stVarType)))));

            // In remote mode, simple components use the remote address leaf node type instead of
            // the local simple component type.
            String stComponentTypeName = _lmh.DSVarAsString("ComponentSimple");

            if (this._bGenerateRemote)
            {
                stComponentTypeName = "DatasourceAppV3.AddressLeafTreeNode";
            }

            // Declares one array per kind that was used, sized from the second pass's counters;
            // for example, three renamed members give ARRAY[0..2] of the renamed component type,
            // and an unused kind gets no array.
            for (int j = 0; j < (int)ComponentType.ComponentRemoteAddress; j++)
            {
                if (iComponentCounter[j] > 0)
                {
                    switch (j)
                    {
                        case (int)ComponentType.ComponentSimple:
                            this._program.AddVariableDeclaration(this._currentPosition, VarFlag.Static, String.Format("{0}_{1}", stVarType, "Component"), String.Format("ARRAY[0..{0}] OF {1}", iComponentCounter[j] - 1, stComponentTypeName));
                            break;
                        case (int)ComponentType.ComponentRenamed:
                            this._program.AddVariableDeclaration(this._currentPosition, VarFlag.Static, String.Format("{0}_{1}", stVarType, "ComponentRenamed"), String.Format("ARRAY[0..{0}] OF {1}", iComponentCounter[j] - 1, _lmh.DSVarAsString("ComponentRenamed")));
                            break;
                        case (int)ComponentType.ComponentPseudo:
                            this._program.AddVariableDeclaration(this._currentPosition, VarFlag.Static, String.Format("{0}_{1}", stVarType, "ComponentPseudo"), String.Format("ARRAY[0..{0}] OF {1}", iComponentCounter[j] - 1, _lmh.DSVarAsString("ComponentPseudo")));
                            break;
                    }
                }
            }

            this._program.AddVariableDeclaration(this._currentPosition, VarFlag.Static, String.Format("{0}_{1}", stVarType, "ComponentsPtr"), String.Format("ARRAY[0..{0}] OF POINTER TO {1}", structuredType.Mappings.Mappings.Count() - 1, _lmh.SymbolicVarsBaseVarString("LeafTreeNode")));

            // The TempPtr used in the member address and assertion expressions is declared only
            // locally, typed with the raw local type string.
            if (!this._bGenerateRemote)
            {
                this._program.AddVariableDeclaration(this._currentPosition, VarFlag.Static, String.Format("{0}_{1}", stVarType, "TempPtr"), String.Format("POINTER TO {0}", stLocalType));
            }
        }
        private void CreateTypePragmaAssertion(String stType, String stMappingVariableName, String stVariableName, IExpression exprVar, bool bLocal)
        {
            stType = stType.Replace("#", "_");
            ICompiledType type = _lmbh.LMB.ParseType(stType);
            bool bEqualized = false;
            if (type is Core.LanguageModel.IArrayType)
            {
                bEqualized = true;
            }
            else if (stType.Equals("BOOL") || stType.Equals("BIT") || stType.StartsWith("STRING") || stType.StartsWith("WSTRING"))
            {
                bEqualized = true;
            }

            IExpression dereval = null;
            if (!String.IsNullOrEmpty(stMappingVariableName))
            {
                dereval = _lmbh.DerefCompo(_lmbh.Var(String.Format("{0}_TempPtr", stMappingVariableName)), stVariableName);
            }
            else if (exprVar!=null)
            {
                dereval = exprVar;
            }
            else
            {
                return;
            }

            String stMessage = String.Empty;
            if (bLocal)
            {
                stMessage = String.Format(Strings.MappingTypeMember_Type_Local_Error, stType, stVariableName);
            }
            else
            {
                stMessage = String.Format(Strings.MappingTypeMember_Type_Remote_Error, stType, stVariableName);
            }
            IExpression pragmaExpr = null;
            if (bEqualized)
            {
                pragmaExpr = _lmbh.LMB.CreateHasCompatibleTypeExpression(_currentPosition, _lmbh.LMB.CreateVariableReference(_currentPosition, dereval), type);
            }
            else
            {
                pragmaExpr = _lmbh.LMB.CreateHasTypeExpression(_currentPosition, _lmbh.LMB.CreateVariableReference(_currentPosition, dereval), type);
            }
            IPragmaAssertion pragmaAss = _lmbh.LMB.CreatePragmaAssertion(_currentPosition, pragmaExpr, stMessage);
            _program.AddStatement(_currentPosition, pragmaAss);
        }
        /// <summary>
        /// Tries to describe a structured mapping type as an array. It parses the local type (or
        /// the remote type in remote mode), requires literal bounds in every dimension, and checks
        /// that inspected members' literal indices advance by 0 or 1 per dimension and stay within
        /// bounds. It returns null, so that CreateArrayType falls back to a struct descriptor, for
        /// a type with no members, a non-array or non-literal type, or any index error. The base
        /// mapping type is that of the last member with a known type.
        /// </summary>
        private MappingTypeArray CreateArrayTypeFromStructuredType(IDataSourceObject dso, IMappingTypeStructured structuredType)
        {
            MappingTypeArray result = null;
            if (structuredType.Mappings.Mappings.Count() > 0)
            {
                ICompiledType arrayType = null;
                if (_bGenerateRemote)
                {
                    arrayType = _lmbh.LMB.ParseType(structuredType.RemoteType);
                }
                else
                {
                    arrayType = _lmbh.LMB.ParseType(structuredType.LocalType);
                }
                // Bounds must be literal. A non-literal dimension is reported and no array
                // description is built, so the caller falls back to a struct description.
                if (!(arrayType as Core.LanguageModel.IArrayType != null))
                {
                    this.AddArrayTypeError(null, structuredType, false);
                    return null;
                }
                Core.LanguageModel.IArrayType arrayTypeInfo = arrayType as Core.LanguageModel.IArrayType;
                // Stays true while local and remote names agree. The first member whose names
                // differ turns it off for itself and every later member, and only from then on are
                // indices inspected.
                bool bArrayStart = true;
                IMappingTypeBase baseMappingType = null;
                List<ArrayDimension> arrayDimensions = new List<ArrayDimension>();
                int iArrayDimensions = arrayTypeInfo.Dimensions.Length;
                bool bError = false;
                foreach (Core.LanguageModel.IArrayDimension dim in arrayTypeInfo.Dimensions)
                {
                    if (dim.LowerBorder.IsLiteral && dim.UpperBorder.IsLiteral)
                    {
                        ILiteralExpression literalExprUpper = dim.UpperBorder as ILiteralExpression;
                        ILiteralExpression literalExprLower = dim.LowerBorder as ILiteralExpression;
                        int iIndexUpper = (int)literalExprUpper.LongValue;
                        int iIndexLower = (int)literalExprLower.LongValue;
                        arrayDimensions.Add(new ArrayDimension(iIndexLower, iIndexUpper));
                    }
                    else
                    {
                        AddArrayTypeError(null, structuredType, false);
                        return null;
                    }
                }

                // iArrayCountsPerDimension is passed to MappingTypeArray as the offsets. It holds,
                // per dimension, the first valid member's local index minus its remote index when
                // that member is already renamed, and zero otherwise; for example, local "[2]"
                // mapped to remote "[0]" gives 2, which makes CreateArrayType emit a sub-range
                // descriptor.
                Int32[] iArrayCountsPerDimension = new Int32[iArrayDimensions];
                Int32[] iArrayOffsetsPerDimensionStart = new Int32[iArrayDimensions];
                Int32[] iArrayOffsetsPerDimensionEnd = new Int32[iArrayDimensions];
                Int32[] currentIndex = new Int32[iArrayDimensions];
                Int32[] nextIndex = new Int32[iArrayDimensions];
                bool bIndexInBounds = true;
                bool bFirstElement = true;

                foreach (IMappingInstanceBase mappingInstance in structuredType.Mappings.Mappings)
                {
                    IMappingTypeBase dataSourceMappingType = GetMappingTypeByName(mappingInstance.MappingTypeName);
                    if (dataSourceMappingType == null)
                    {
                        AddMappingTypeNotFoundError(mappingInstance);
                        continue;
                    }
                    baseMappingType = dataSourceMappingType;

                    // add only correct array mapping instances
                    if (!mappingInstance.LocalVariableName.Equals("[...]") && CheckMappingInstance(mappingInstance, structuredType))
                    {
                        if (mappingInstance.LocalVariableName != mappingInstance.RemoteVariableName)
                        {
                            bArrayStart = false;
                        }

                        if (!bArrayStart)
                        {
                            String[] stLocalArrayIndicies = mappingInstance.LocalVariableName.Split(new char[] { '[', ']', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            String[] stRemoteArrayIndicies = mappingInstance.RemoteVariableName.Split(new char[] { '[', ']', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < iArrayDimensions; i++)
                            {
                                // A member whose local or remote name has a different number of
                                // indices than the array has dimensions is not inspected and
                                // raises no error.
                                if (stLocalArrayIndicies.Length == iArrayDimensions && stRemoteArrayIndicies.Length == iArrayDimensions)
                                {
                                    int iIndex;
                                    bool bNext = true;
                                    if (int.TryParse(stLocalArrayIndicies[i], out iIndex))
                                    {
                                        // local variable
                                        if (bFirstElement)
                                        {
                                            iArrayOffsetsPerDimensionStart[i] = iIndex;
                                            iArrayOffsetsPerDimensionEnd[i] = iIndex;
                                        }
                                        else
                                        {   // two local variables are not in the correct order or increasing by 1
                                            // Each local index must equal or directly follow the
                                            // previous one; for example, "[0]" followed by "[2]"
                                            // fails and invalidates the whole array description.
                                            if (iArrayOffsetsPerDimensionEnd[i] != iIndex - 1 && iArrayOffsetsPerDimensionEnd[i] != iIndex)
                                            {
                                                bIndexInBounds = false;
                                                bError = true;
                                            }
                                            else
                                            {
                                                if (iArrayOffsetsPerDimensionEnd[i] == iIndex)
                                                {   // same iIndex e.g. ARR[0,1,1] AT %MW7
                                                    bNext = false;
                                                }
                                                iArrayOffsetsPerDimensionEnd[i] = iIndex;
                                            }
                                        }
                                        // Only local indices are checked against the declared
                                        // bounds.
                                        if (iIndex < arrayDimensions[i].LowerBound || iIndex > arrayDimensions[i].UpperBound)
                                        {
                                            // index out of bounds
                                            bError = true;
                                        }
                                    }
                                    else
                                    {
                                        AddArrayIndexNoLiteralError(mappingInstance, false);
                                    }

                                    if (int.TryParse(stRemoteArrayIndicies[i], out iIndex))
                                    {
                                        // remote variable
                                        if (bFirstElement)
                                        {
                                            nextIndex[i] = iIndex;
                                            currentIndex[i] = iIndex;
                                        }
                                        else
                                        {   // two remote variables are not in the correct order or increasing by 1
                                            // The same step rule as for local indices, applied to
                                            // the remote index of the same dimension.
                                            if (currentIndex[i] != iIndex - 1 && currentIndex[i] != iIndex)
                                            {
                                                bIndexInBounds = false;
                                                bError = true;
                                            }
                                            else
                                            {
                                                if (currentIndex[i] == iIndex)
                                                {   // same iIndex e.g. ARR[0,1,1] AT %MW7
                                                    bNext = false;
                                                }
                                                currentIndex[i] = iIndex;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        AddArrayIndexNoLiteralError(mappingInstance, true);
                                    }
                                    // When a dimension moves forward, the next dimension restarts
                                    // from its first-seen index. If the first element was "[0,0]",
                                    // then after "[0,3]" the element "[1,0]" passes, because the
                                    // second dimension's end is reset to 0 before it is checked.
                                    if (bNext && i + 1 < iArrayDimensions && !bFirstElement)
                                    {
                                        // reset the index of the following dimension
                                        iArrayOffsetsPerDimensionEnd[i + 1] = iArrayOffsetsPerDimensionStart[i + 1];
                                        currentIndex[i + 1] = nextIndex[i + 1];
                                    }
                                    // Offsets are taken from the first valid member only.
                                    if (bFirstElement)
                                    {
                                        iArrayCountsPerDimension[i] = iArrayOffsetsPerDimensionEnd[i] - currentIndex[i];
                                    }
                                }
                            }
                        }
                        // Cleared after the first valid member whether or not its indices were
                        // inspected, so start values come only from that member.
                        bFirstElement = false;
                    }
                }
                if (!bError && (bArrayStart || bIndexInBounds) && baseMappingType != null)
                {
                    IMappingTypeBase baseType = baseMappingType;
                    ArrayDimension[] dimensions = arrayDimensions.ToArray();
                    result = new MappingTypeArray(baseType, dimensions, iArrayCountsPerDimension);
                }
            }
            return result;
        }
        /// <summary>
        /// Byte size of a browse-result type, or -1 when the name is empty or not in the browse
        /// result.
        /// </summary>
        private int FindRemoteTypeSize(string stRemoteType)
        {
            IDataType remotedataType = GetLastBrowseResultDataType(stRemoteType);
            if (remotedataType != null)
            {
                return remotedataType.Size;
            }
            return -1;
        }
        /// <summary>
        /// Emits an array descriptor when CreateArrayTypeFromStructuredType succeeds and otherwise
        /// delegates to CreateStructuredType. The descriptor links to the base type's descriptor
        /// and carries the native size (the browse size in remote mode, SIZEOF of the local type
        /// locally), the dimension count and each dimension's bounds. When any offset is non-zero,
        /// a sub-range descriptor type with per-dimension start offsets is used.
        /// </summary>
        private void CreateArrayType(IDataSourceObject dso, IMappingTypeStructured structuredType)
        {
            MappingTypeArray mappingTypeArray = CreateArrayTypeFromStructuredType(dso, structuredType);
            if (mappingTypeArray == null)
            {
                CreateStructuredType(dso, structuredType);
            }
            else
            {
                String stVarType = GetStandardTypeDescName(structuredType.Name);
                // The base descriptor name is derived from the base mapping type's Name, so the
                // element type's descriptor has to be declared by the type generation phases.
                String stVarTypeBase = GetStandardTypeDescName(mappingTypeArray.BaseType.Name);

                bool bOffsetsUsed = false;
                int iDim = 0;
                foreach (ArrayDimension dim in mappingTypeArray.Dimensions)
                {
                    if (mappingTypeArray.Offsets[iDim] != 0)
                    {
                        bOffsetsUsed = true;
                    }
                    iDim++;
                }
                if (bOffsetsUsed)
                {
                    _program.AddVariableDeclaration(null, VarFlag.Static, stVarType, _lmh.DSVarAsString("MappingDesc_ArraySubRange"));
                }
                else
                {
                    _program.AddVariableDeclaration(null, VarFlag.Static, stVarType, _lmh.SymbolicVarsBaseVarString("TypeDesc_Array"));
                }

                IVariableExpression2 varstruct = _lmbh.Var(stVarTypeBase);
                if (_assignTypedescAsRef)
                {
                    _program.AddStatement(null,
                        RefAssignToCompo(_lmbh.Var(stVarType), "_IBaseTypeDesc", varstruct));
                }
                else
                {
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stVarType, "_IBaseTypeDesc"), varstruct));
                }

                if (_bGenerateRemote)
                {
                    SetExprementPositionMappingTypes(structuredType, MappingPositionInfo.RemoteName);
                    String stType = !String.IsNullOrEmpty(structuredType.OriginalRemoteType) ? structuredType.OriginalRemoteType : structuredType.RemoteType;
                    int iByteSize = FindRemoteTypeSize(stType);
                    if (iByteSize < 0)
                    {
                        AddAddressInfoError(structuredType.RemoteType);
                    }
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stVarType, "_dwNativeSize"),
                                                                  _lmbh.Lit((long)iByteSize)));
                }
                else
                {
                    SetExprementPositionMappingTypes(structuredType, MappingPositionInfo.LocalName);
                    ICompiledType type = _lmbh.LMB.ParseType(structuredType.LocalType);
                    IExpression sizeofexprarray = _lmbh.LMB.CreateTypeExpression(null, type);
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stVarType, "_dwNativeSize"),
                                                                  _lmbh.LMB.CreateOperatorExpression(null, Operator.Sizeof, sizeofexprarray)));
                }
                _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(stVarType, "_iDimensions"),
                                                _lmbh.LMB.CreateLiteralExpression(null, (long)mappingTypeArray.Dimensions.Count())));

                iDim = 0;
                // The declared bounds are written; for example, ARRAY[1..4, 0..2] emits MinRange 1
                // and MaxRange 4 for _Dimension[0], then 0 and 2 for _Dimension[1].
                foreach (ArrayDimension dim in mappingTypeArray.Dimensions)
                {
                    IExpression indexVar = _lmbh.LMB.CreateCompoAccessExpression(null, _lmbh.Var(stVarType), _lmbh.Var("_Dimension"));

                    IExpression varDimIndex = _lmbh.LMB.CreateIndexAccessExpression(null, indexVar, _lmbh.LMB.CreateLiteralExpression(null, (long)iDim));
                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(varDimIndex), "MinRange"),		// _Dimension[iDim].MinRange := <LowerBorder>;
                                                             _lmbh.LMB.CreateLiteralExpression(null, (long)dim.LowerBound)));

                    _program.AddStatement(null, _lmbh.Assign(_lmbh.Compo(_lmbh.Dup(varDimIndex), "MaxRange"),		// _Dimension[iDim].MaxRange := <UpperBorder>;
                                                             _lmbh.LMB.CreateLiteralExpression(null, (long)dim.UpperBound)));

                    if (bOffsetsUsed)
                    {
                        // only if DiArrayStartOffsets must be used
                        IExpression arrayAccess = _lmbh.LMB.CreateCompoAccessExpression(null, _lmbh.Var(stVarType), _lmbh.Var("_diArrayStartOffsets"));
                        IExpression indexAccess = _lmbh.LMB.CreateIndexAccessExpression(null, arrayAccess, _lmbh.LMB.CreateLiteralExpression(null, (long)iDim));
                        _program.AddStatement(null, _lmbh.Assign(indexAccess, _lmbh.LMB.CreateLiteralExpression(null, (long)mappingTypeArray.Offsets[iDim])));
                    }
                    iDim++;
                }
            }
        }

        /// <summary>
        /// Returns false for a structured type that lacks its name, local type or remote type. A
        /// type with all three empty is skipped silently; otherwise the first missing field,
        /// checked in the order name, local type, remote type, is reported as an error emitted
        /// directly into the program at that field's editor position.
        /// </summary>
        private bool CheckMappingType(IMappingTypeStructured mappingType)
        {
            if (String.IsNullOrEmpty(mappingType.Name) && String.IsNullOrEmpty(mappingType.RemoteType) && String.IsNullOrEmpty(mappingType.LocalType))
            {
                return false;
            }

            SourcePosition sp = new SourcePosition();
            sp.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypes;
            sp.MappingDetails = MappingPositionInfo.MappingAllMembers;
            sp.MappingId = mappingType.Id;

            if (String.IsNullOrEmpty(mappingType.Name))
            {
                sp.MappingDetails = MappingPositionInfo.MappingAllMembers;
                _program.AddStatement(null, this._lmh.CreateMessageStatement(Strings.MappingTypeNameEmpty_Error, Severity.Error, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
                return false;
            }
            if (String.IsNullOrEmpty(mappingType.LocalType))
            {
                sp.MappingDetails = MappingPositionInfo.LocalName;
                _program.AddStatement(null, this._lmh.CreateMessageStatement(Strings.MappingLocalTypeEmpty_Error, Severity.Error, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
                return false;
            }
            if (String.IsNullOrEmpty(mappingType.RemoteType))
            {
                sp.MappingDetails = MappingPositionInfo.RemoteName;
                _program.AddStatement(null, this._lmh.CreateMessageStatement(Strings.MappingRemoteTypeEmpty_Error, Severity.Error, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates one mapping instance before code is generated for it. All three fields empty
        /// means skip silently; an empty type name, local name or remote name is reported in that
        /// order. Inside a structured type that is not MapToExisting, a local name with a dot or
        /// with '[' after its first character is rejected (the error is queued only locally), while
        /// element names like "[2]" and the "[...]" placeholder pass. A remote name missing from
        /// the browse result only warns, so the method still returns true.
        /// </summary>
        bool CheckMappingInstance(IMappingInstanceBase mappingInstance, IMappingTypeBase mappingTypeOptional)
        {
            if (String.IsNullOrEmpty(mappingInstance.MappingTypeName) && String.IsNullOrEmpty(mappingInstance.RemoteVariableName)
                && String.IsNullOrEmpty(mappingInstance.LocalVariableName))
            {
                return false;
            }

            SourcePosition sp = new SourcePosition();
            sp.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypeMembers;
            if (mappingInstance is IMappingInstanceToplevel)
            {
                sp.DataSourceEditorPageType = DataSourceEditorPageType.TopLevelInstances;
            }
            sp.MappingDetails = MappingPositionInfo.MappingAllMembers;
            sp.MappingId = mappingInstance.Id;

            IMappingTypeStructured structuredMappingType = null;
            if (mappingTypeOptional != null)
            {
                structuredMappingType = mappingTypeOptional as IMappingTypeStructured;
            }

            if (String.IsNullOrEmpty(mappingInstance.MappingTypeName))
            {
                sp.MappingDetails = MappingPositionInfo.MappingAllMembers;
                _program.AddStatement(null, this._lmh.CreateMessageStatement(Strings.MappingInstanceTypeNameEmpty_Error, Severity.Error, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
                return false;
            }
            if (String.IsNullOrEmpty(mappingInstance.LocalVariableName))
            {
                sp.MappingDetails = MappingPositionInfo.LocalName;
                _program.AddStatement(null, this._lmh.CreateMessageStatement(Strings.MappingInstanceLocalVariableNameEmpty_Error, Severity.Error, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
                return false;
            }
            if (structuredMappingType != null
                && structuredMappingType.MapCreateType != MapCreateType.MapToExisting)
            {
                if (mappingInstance.LocalVariableName.Contains(".") || mappingInstance.LocalVariableName.IndexOf('[') > 0)
                {
                    if (!mappingInstance.LocalVariableName.Equals("[...]"))
                    {
                        sp.MappingDetails = MappingPositionInfo.LocalName;
                        // Stored in _currentPosition because AddNoCompoAllowedError queues its
                        // error at that position.
                        _currentPosition = _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp));
                        if (!_bGenerateRemote)
                        {
                            AddNoCompoAllowedError(mappingInstance.LocalVariableName);
                        }
                        return false;
                    }
                }
            }
            if (String.IsNullOrEmpty(mappingInstance.RemoteVariableName))
            {
                sp.MappingDetails = MappingPositionInfo.RemoteName;
                _program.AddStatement(null, this._lmh.CreateMessageStatement(Strings.MappingInstanceRemoteVariableNameEmpty_Error, Severity.Error, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
                return false;
            }
            string stTypeVar = String.Empty;
            // The type found is discarded; the call is made for its not-found warning.
            CheckRemoteVariableName(mappingInstance, mappingTypeOptional, out stTypeVar);
            return true;
        }

        /// <summary>
        /// Sets _currentPosition to a field of a mapping type in the editor and makes it the
        /// builder's last position, so statements built afterwards carry it.
        /// </summary>
        private void SetExprementPositionMappingTypes(IMappingTypeBase mappingType, MappingPositionInfo posInfo)
        {
            SourcePosition sp = new SourcePosition();
            sp.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypes;
            sp.MappingDetails = posInfo;
            sp.MappingId = mappingType.Id;
            _currentPosition = _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp));
            _lmbh.SetLastPosition(_currentPosition);
        }

        /// <summary>
        /// Same as above for a mapping instance on the given editor page.
        /// </summary>
        private void SetExprementPositionMappingInstances(IMappingInstanceBase mappingInstance, MappingPositionInfo posInfo, DataSourceEditorPageType pageType)
        {
            SourcePosition sp = new SourcePosition();
            sp.DataSourceEditorPageType = pageType;
            sp.MappingDetails = posInfo;
            sp.MappingId = mappingInstance.Id;
            _currentPosition = _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp));
            _lmbh.SetLastPosition(_currentPosition);
        }

        /// <summary>
        /// Reports an unknown mapping type name at the instance, on the top-level page for
        /// top-level instances and on the member page otherwise.
        /// </summary>
        private void AddMappingTypeNotFoundError(IMappingInstanceBase mappingInstance)
        {
            SourcePosition sp = new SourcePosition();
            sp.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypeMembers;
            if (mappingInstance is IMappingInstanceToplevel)
            {
                sp.DataSourceEditorPageType = DataSourceEditorPageType.TopLevelInstances;
            }
            sp.MappingDetails = MappingPositionInfo.MappingAllMembers;
            sp.MappingId = mappingInstance.Id;
            string stMessage = String.Format(Strings.MappingTypeNotFound_Error, mappingInstance.MappingTypeName);
            _program.AddStatement(null, this._lmh.CreateMessageStatement(stMessage, Severity.Error, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
        }

        /// <summary>
        /// Case-insensitive lookup through _lastBrowseResultTypes; an empty or unknown name gives
        /// null.
        /// </summary>
        private IDataType GetLastBrowseResultDataType(String stType)
        {
            if (!String.IsNullOrEmpty(stType))
            {
                if (_lastBrowseResultTypes.ContainsKey(stType))
                {
                    return _lastBrowseResultTypes[stType];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the browse-result type name of an instance's remote variable, or empty.
        /// Top-level instances go through CheckRemoteVariableName and so resolve only dotted paths;
        /// members are looked up case-insensitively among the struct members of the type's
        /// OriginalRemoteType.
        /// </summary>
        private string FindTypeInBrowseResult(IVariablesAndDataTypes lastBroseResult, IMappingInstanceBase mappingInstance, IMappingTypeBase mappingType)
        {
            if (mappingInstance is IMappingInstanceToplevel)
            {
                String stTypeVar = String.Empty;
                CheckRemoteVariableName(mappingInstance, null, out stTypeVar);
                return stTypeVar;
            }

            IDataType dataTypeDsType = GetLastBrowseResultDataType(mappingType.OriginalRemoteType);
            if (dataTypeDsType != null && dataTypeDsType is IStructuredType)
            {
                foreach (IVariable variable in (dataTypeDsType as IStructuredType).Members)
                {
                    if (String.Compare(variable.Name, mappingInstance.RemoteVariableName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return variable.Type.Name;
                    }
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Checks that an instance's remote name exists in the browse result and, for dotted paths,
        /// returns the type reached at the end. Dotted names are split and walked part by part
        /// through FindAddressInfoOfPart, starting from the mapping type's OriginalRemoteType for
        /// members or from a top-level variable otherwise. Single names are only matched
        /// case-insensitively against the type's members or the top-level variables, which leaves
        /// stVariableType empty. Anything not found warns, except the "[...]" placeholder; with no
        /// browse result nothing is checked.
        /// </summary>
        private void CheckRemoteVariableName(IMappingInstanceBase mappingInstance, IMappingTypeBase mappingTypeOptional, out String stVariableType)
        {
            IVariablesAndDataTypes lastBroseResult = _dso.LastBrowseResult;
            stVariableType = String.Empty;
            if (lastBroseResult == null)
            {
                // no last browse result to check
                return;
            }
            var split = mappingInstance.RemoteVariableName.Split('.');
            if (split.Length >= 2)
            {
                IDataType lastDataType = null;
                int iOffset = 0;
                int iSize = -1;

                List<string> varsplit = new List<string>();
                bool bError = false;
                // split in '.' and '[' - array parts keep their brackets
                foreach (string stPart in split)
                {
                    // Example: "Dev.Arr[2].x" becomes "Dev", "Arr", "[2]", "x", so each index
                    // becomes its own part, which FindAddressInfoOfPart recognizes by its
                    // brackets.
                    if (stPart.Contains("["))
                    {
                        foreach (string stSubPart in stPart.Split(new char[] { '[' }, StringSplitOptions.None))
                        {
                            varsplit.Add(stSubPart.Contains("]") ? "[" + stSubPart : stSubPart);
                        }
                    }
                    else
                    {
                        varsplit.Add(stPart);
                    }
                }

                try
                {
                    if (mappingTypeOptional != null)
                    {
                        // for arrays and structs
                        varsplit.Insert(0, mappingTypeOptional.OriginalRemoteType);
                    }
                    // For a member, the list now starts with the type, so the first step resolves
                    // the first path part as a member of that type; for a top-level instance it
                    // resolves a top-level variable.
                    FindAddressInfoOfPart(varsplit[0], varsplit[1], mappingTypeOptional == null, ref lastDataType, ref iOffset, ref iSize, true, ref bError);

                    if (!bError)
                    {
                        for (Int32 i = 2; varsplit.Count > i; i++)
                        {
                            if (bError) break;
                            // for all other types
                            FindAddressInfoOfPart(null, varsplit[i], false, ref lastDataType, ref iOffset, ref iSize, true, ref bError);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while walking, such as the one thrown for an out-of-range
                    // array index, counts as not found.
                    bError = true;
                }

                if (!bError)
                {
                    if (lastDataType != null)
                    {
                        stVariableType = lastDataType.Name;
                    }
                    return;
                }
            }
            else if(lastBroseResult != null)
            {
                if (mappingTypeOptional != null)
                {
                    String stMappingTypeName = mappingTypeOptional.OriginalRemoteType;
                    if (String.IsNullOrEmpty(stMappingTypeName))
                    {
                        stMappingTypeName = mappingTypeOptional.RemoteType;
                    }
                    IDataType dataTypeDsType = GetLastBrowseResultDataType(stMappingTypeName);
                    if (dataTypeDsType != null && dataTypeDsType is IStructuredType)
                    {
                        foreach (IVariable variable in (dataTypeDsType as IStructuredType).Members)
                        {
                            if (String.Compare(variable.Name, mappingInstance.RemoteVariableName, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                else
                {
                    foreach (IVariable variable in lastBroseResult.ToplevelVariables)
                    {
                        if (String.Compare(variable.Name, mappingInstance.RemoteVariableName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return;
                        }
                    }
                }
            }
            if(!mappingInstance.LocalVariableName.Equals("[...]"))
            {
                AddRemoteVariableNotFoundWarning(mappingInstance);
            }
        }

        /// <summary>
        /// Emits the missing-browse-result message at the current position, as an error when bError
        /// is true and a warning otherwise.
        /// </summary>
        private void AddNoLastBrowseResultMessage(bool bError)
        {
            if (bError)
            {
                string stMessage = string.Format(Strings.NoLastBrowseResult_Error, this._dso.MetaObject.Name);
                _program.AddStatement(null, this._lmh.CreateMessageStatement(stMessage, Severity.Error, _currentPosition, true));
                return;
            }
            string stMessageWarning = string.Format(Strings.NoLastBrowseResult_Warning, this._dso.MetaObject.Name);
            _program.AddStatement(null, this._lmh.CreateMessageStatement(stMessageWarning, Severity.Warning, _currentPosition, true));
        }

        /// <summary>
        /// Emitted with warning severity, pointing at the instance's remote name on the page that
        /// matches the instance kind.
        /// </summary>
        private void AddRemoteVariableNotFoundWarning(IMappingInstanceBase mappingInstance)
        {
            SourcePosition sp = new SourcePosition();
            sp.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypeMembers;
            if (mappingInstance is IMappingInstanceToplevel)
            {
                sp.DataSourceEditorPageType = DataSourceEditorPageType.TopLevelInstances;
            }
            sp.MappingDetails = MappingPositionInfo.RemoteName;
            sp.MappingId = mappingInstance.Id;
            string stMessage = String.Format(Strings.RemoteVariableNameNotFound_Error, mappingInstance.RemoteVariableName);
            _program.AddStatement(null, this._lmh.CreateMessageStatement(stMessage, Severity.Warning, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
        }

        /// <summary>
        /// bMember selects a member message at _currentPosition, which needs mappingInstance, or a
        /// type message at the type's local or remote type, which needs structuredMappingType.
        /// </summary>
        private void AddArrayTypeError(IMappingInstanceBase mappingInstance, IMappingTypeStructured structuredMappingType, bool bMember)
        {
            if (bMember)
            {
                string stMsg = String.Format(Strings.NoValidArrayMember_Error, this._bGenerateRemote ? mappingInstance.RemoteVariableName : mappingInstance.LocalVariableName);
                _program.AddStatement(null, this._lmh.CreateMessageStatement(stMsg, Severity.Error, this._currentPosition, true));
            }
            else
            {
                SourcePosition sp = new SourcePosition();
                sp.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypes;
                sp.MappingDetails = this._bGenerateRemote ? MappingPositionInfo.RemoteName : MappingPositionInfo.LocalName;
                sp.MappingId = structuredMappingType.Id;
                string stMessage = String.Format(Strings.NoValidArrayType_Error, this._bGenerateRemote ? structuredMappingType.RemoteType : structuredMappingType.LocalType);
                _program.AddStatement(null, this._lmh.CreateMessageStatement(stMessage, Severity.Error, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
            }
        }

        /// <summary>
        /// Points at the remote or local name, depending on bRemote, and quotes that name.
        /// </summary>
        private void AddArrayIndexNoLiteralError(IMappingInstanceBase mappingInstance, bool bRemote)
        {
            SourcePosition sp = new SourcePosition();
            sp.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypeMembers;
            if (mappingInstance is IMappingInstanceToplevel)
            {
                sp.DataSourceEditorPageType = DataSourceEditorPageType.TopLevelInstances;
            }
            sp.MappingDetails = bRemote ? MappingPositionInfo.RemoteName : MappingPositionInfo.LocalName;
            sp.MappingId = mappingInstance.Id;
            string stMessage = String.Format(Strings.ArrayIndexNoLiteral_Error, bRemote ? mappingInstance.RemoteVariableName : mappingInstance.LocalVariableName);
            _program.AddStatement(null, this._lmh.CreateMessageStatement(stMessage, Severity.Error, _lmbh.LMB.CreateExprementPosition(_sourePositionHelper.GetSourcePosition(sp)), true));
        }

        /// <summary>
        /// This adder and the next three queue into _errors at _currentPosition instead of emitting
        /// into the program, so callers must set the position first.
        /// </summary>
        private void AddAddressInfoError(String stVariable)
        {
            String stMessage = String.Format(Strings.AddressInfoErrorFound_Error, stVariable);
            _errors.Add(this._lmh.CreateMessageStatement(stMessage, Severity.Error, _currentPosition, true));
        }

        private void AddNoCompoAllowedError(String stVariable)
        {
            String stMessage = String.Format(Strings.NoCompoAllowed_Error, stVariable);
            _errors.Add(this._lmh.CreateMessageStatement(stMessage, Severity.Error, _currentPosition, true));
        }

        private void AddArrayIndexOutOfRangeError(String stVariable)
        {
            String stMessage = String.Format(Strings.ArrayIndexOutOfRange_Error, stVariable);
            _errors.Add(this._lmh.CreateMessageStatement(stMessage, Severity.Error, _currentPosition, true));
        }

        private void AddTypeConflictError(String stDataSource1, String stDataSource2, String stTypeName)
        {
            String stMessage = String.Format(Strings.TypeConflictErrorFound_Error, stDataSource1, stDataSource2, stTypeName);
            _errors.Add(this._lmh.CreateMessageStatement(stMessage, Severity.Error, _currentPosition, true));
        }

        /// <summary>
        /// Wraps the queued errors in one sequence statement; the list itself is not cleared.
        /// </summary>
        internal ISequenceStatement2 GetErrorMessages()
        {
            return _lmbh.LMB.CreateSequenceStatement(null, _errors);
        }

        /// <summary>
        /// For a top-level node, fills the absolute address block of _info: type tag, size, area,
        /// base offset and bit offset. For a child, only the offset goes into _pAddress, plus a
        /// bit-relative block when the bit offset is not negative and not 255.
        /// </summary>
        private void InitAbsoluteAddressInfo(IExpression componentChildrenIndexAccess, String stVariableName, IAbsoluteAddressInfo addressInfo, ISequenceStatement2 result, ILanguageModelBuilderHelper lmHelp, bool bTopLevel)
        {
            if (bTopLevel)
            {
                IExpression infoAccess = lmHelp.Compo(lmHelp.Dup(componentChildrenIndexAccess), "_info");
                IExpression addinfoinst = lmHelp.Compo(lmHelp.Compo(infoAccess, "addrInfo"), "absolute");
                result.AddStatement(lmHelp.CreateAssignToCompo(
                    lmHelp.Dup(infoAccess), 
                    "addrInfoType", 
                    lmHelp.Compo(lmHelp.Compo("DatasourceAppV3", "AddressInfoType"), "Absolute")));
                result.AddStatement(lmHelp.CreateAssignToCompo(
                    addinfoinst, 
                    "diSize", 
                    lmHelp.Lit(addressInfo.Size)));
                result.AddStatement(lmHelp.CreateAssignToCompo(
                    addinfoinst, 
                    "wRemoteVarArea", 
                    lmHelp.Lit(addressInfo.Area)));
                result.AddStatement(lmHelp.CreateAssignToCompo(
                    addinfoinst, 
                    "dwRemoteVarBaseOffset", 
                    lmHelp.Lit(addressInfo.Offset)));
                result.AddStatement(lmHelp.CreateAssignToCompo(
                    addinfoinst, 
                    "btRemoteVarBitOffset", 
                    lmHelp.Lit(addressInfo.BitOffset)));
            }
            else
            {
                // child
                result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.Dup(componentChildrenIndexAccess), "_pAddress", lmHelp.Lit(addressInfo.Offset)));
                if (addressInfo.BitOffset >= 0 && addressInfo.BitOffset != 255)
                {
                    // generate bit info code
                    GenerateBitRelativeAddressInfo(componentChildrenIndexAccess, stVariableName, addressInfo.BitOffset, result, lmHelp);
                }
            }
        }

        /// <summary>
        /// Relative (compo) address info writes its offset into _pAddress; a bit-relative block is
        /// added only if the object also implements IBitAddressInfo with a bit offset in the same
        /// accepted range.
        /// </summary>
        private void InitRelativeAddressInfo(IExpression componentChildrenIndexAccess, String stVariableName, ICompoAddressInfo addrInfo, ISequenceStatement2 result, ILanguageModelBuilderHelper lmHelp)
        {
            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.Dup(componentChildrenIndexAccess), "_pAddress", lmHelp.Lit(addrInfo.Offset)));
            IBitAddressInfo biti = addrInfo as IBitAddressInfo;
            if (biti != null && biti.BitOffset >= 0 && biti.BitOffset != 255)
            {
                // generate bit info code
                GenerateBitRelativeAddressInfo(componentChildrenIndexAccess, stVariableName, biti.BitOffset, result, lmHelp);
            }
        }

        /// <summary>
        /// Tags the node's _info as bit-relative and stores the bit offset in that block.
        /// </summary>
        private void GenerateBitRelativeAddressInfo(IExpression componentChildrenIndexAccess, String stVariableName, int bitOffset, ISequenceStatement2 result, ILanguageModelBuilderHelper lmHelp)
        {
            IExpression infoAccess = lmHelp.Compo(lmHelp.Dup(componentChildrenIndexAccess), "_info");
            IExpression addinfoinst = lmHelp.Compo(lmHelp.Compo(infoAccess, "addrInfo"), "BitRelative");
            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.Dup(infoAccess), "addrInfoType", lmHelp.Compo(lmHelp.Compo("DatasourceAppV3", "AddressInfoType"), "BitRelative")));
            result.AddStatement(lmHelp.CreateAssignToCompo(addinfoinst, "btRemoteVarBitOffset", lmHelp.Lit(bitOffset)));
        }

        /// <summary>
        /// Property access info: the type tag plus size, instance area and offset, property area,
        /// and the get and set offsets, written the same way whether or not the node is top-level.
        /// </summary>
        private void InitPropertyAddressInfo(IExpression componentChildrenIndexAccess, string stVariableName, IPropertyAddressInfo prop, ISequenceStatement2 result, ILanguageModelBuilderHelper lmHelp, bool bTopLevel)
        {
            IExpression infoAccess = lmHelp.Compo(lmHelp.Dup(componentChildrenIndexAccess), "_info");
            IExpression addinfoinst = lmHelp.Compo(lmHelp.Compo(infoAccess, "addrInfo"), "propByCall");
            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.Dup(infoAccess), "addrInfoType", lmHelp.Compo(lmHelp.Compo("DatasourceAppV3", "AddressInfoType"), "PropertyByCall")));
            result.AddStatement(lmHelp.CreateAssignToCompo(addinfoinst, "diSize", lmHelp.Lit(prop.Size)));
            result.AddStatement(lmHelp.CreateAssignToCompo(addinfoinst, "iRemoteAreaInst", lmHelp.Lit(prop.AreaInstance)));
            result.AddStatement(lmHelp.CreateAssignToCompo(addinfoinst, "diRemoteOffsetInst", lmHelp.Lit(prop.OffsetInstance)));
            result.AddStatement(lmHelp.CreateAssignToCompo(addinfoinst, "iRemoteAreaCode", lmHelp.Lit(prop.AreaProperty)));
            result.AddStatement(lmHelp.CreateAssignToCompo(addinfoinst, "diRemoteOffsetGet", lmHelp.Lit(prop.OffsetGet)));
            result.AddStatement(lmHelp.CreateAssignToCompo(addinfoinst, "diRemoteOffsetSet", lmHelp.Lit(prop.OffsetSet)));
        }

        /// <summary>
        /// Case-insensitive member lookup; returns the first match, or null.
        /// </summary>
        private IVariable FindVariableInStructuredType(IStructuredType structuredType, String stVariableName)
        {
            foreach (IVariable variable in structuredType.Members)
            {
                if (String.Compare(variable.Name, stVariableName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return variable;
                }
            }
            return null;
        }

        /// <summary>
        /// Computes the byte offset of an element from an index string such as "[1,3]". Dimensions
        /// are walked from last to first, so each earlier dimension's stride is the product of the
        /// later dimension counts times the base size. Example: ARRAY[0..2, 1..4] with base size 2
        /// and "[1,3]": the last dimension adds (3-1)*2 = 4 and the stride becomes 8, the first
        /// adds (1-0)*8 = 8, giving 12. iSize becomes the base size, and a non-literal or
        /// out-of-range index sets bError.
        /// </summary>
        private int CalculateAddressInfoOffsetOfArray(Provider.IArrayType arrayType, String stArray, out bool bError, ref int iSize)
        {
            IList<Provider.IArrayDimension> dims = arrayType.Dimensions;
            int iBaseSize = arrayType.Base.Size;
            iSize = iBaseSize;
            bError = false;
            // Room for three indices; indices not present in the string stay zero.
            int[] iIndexes = new int[3];
            String[] stArrayIndexes = stArray.Split(new char[] { '[', ']', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int iIndex = 0;
            foreach (String st in stArrayIndexes)
            {
                if (!Int32.TryParse(st, out iIndexes[iIndex++]))
                {   // No literal value (e.g. constant)
                    bError = true;
                }
            }
            int iOffset = 0;
            for (int i = dims.Count - 1; i >= 0; i--)
            {
                int iIdx = iIndexes[i];
                if (iIdx < dims[i].LowerBound || iIdx > dims[i].UpperBound)
                {
                    // check array indices
                    bError = true;
                }
                int iLB = dims[i].LowerBound;
                int iCountPerDimension = (dims[i].UpperBound - dims[i].LowerBound) + 1;
                iOffset += (iIdx - iLB) * iBaseSize;
                iBaseSize = iBaseSize * iCountPerDimension;
            }
            return iOffset;
        }

        /// <summary>
        /// Sets iOffset and iSize for the element and moves lastDataType to the array's base type.
        /// An index error is queued and thrown, and GetAddressInfo and CheckRemoteVariableName
        /// catch it. The method always returns null, so array steps contribute only offset and
        /// size, never their own address info.
        /// </summary>
        private IAddressInfo GetArrayTypeAddress(IDataType dataType, String stFirstPart, String stSecondPart, ref IDataType lastDataType, ref int iOffset, ref int iSize)
        {
            bool bError = false;
            Provider.IArrayType arrayType = dataType as Provider.IArrayType;
            iOffset = CalculateAddressInfoOffsetOfArray(arrayType, stSecondPart, out bError, ref iSize);
            lastDataType = arrayType.Base;
            if (bError)
            {
                AddArrayIndexOutOfRangeError(stSecondPart);
                throw new ArgumentException();
            }
            return null;
        }
        /// <summary>
        /// One step of a path walk. With a first part, it resolves that part as a top-level
        /// variable (bTopLevel) or as a browse data type, then resolves the second part as an array
        /// index or a struct member, fetching the provider's info for "first.second" when settings
        /// exist. Without a first part, it continues from lastDataType and fetches the info for
        /// "TypeName.member". lastDataType ends as the type reached, and failed lookups set bError.
        /// </summary>
        private IAddressInfo FindAddressInfoOfPart(String stFirstPart, String stSecondPart, bool bTopLevel, ref IDataType lastDataType, ref int iOffset, ref int iSize, bool bOnlyFindVariables, ref bool bError)
        {
            IAddressInfo addrInfo = null;
            IVariablesAndDataTypes lastBroseResult = _dso.LastBrowseResult;
            if (!String.IsNullOrEmpty(stFirstPart))
            {
                lastDataType = null;
                string stVariableName = stFirstPart + "." + stSecondPart;

                if (_addressInfoProviderSettings != null)
                {
                    // check address info
                    addrInfo = _addressInfoProviderSettings.GetAddressInfo(stVariableName);
                }

                IVariable dataTypeFirstPart = null;
                IDataType dataTypeDataType = null;
                // Names match case-insensitively, and the last matching entry wins because the
                // loop does not stop.
                if (bTopLevel)
                {
                    foreach (IVariable variable in lastBroseResult.ToplevelVariables)
                    {
                        if (String.Compare(variable.Name, stFirstPart, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            dataTypeFirstPart = variable;
                        }
                    }
                    if (dataTypeFirstPart == null)
                    {
                        bError = true;
                    }
                }
                else
                {
                    foreach (IDataType dt in lastBroseResult.DataTypes)
                    {
                        if (String.Compare(dt.Name, stFirstPart, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            dataTypeDataType = dt;
                        }
                    }
                    if (dataTypeDataType == null)
                    {
                        bError = true;
                    }
                }

                if (dataTypeFirstPart != null)
                {
                    dataTypeDataType = dataTypeFirstPart.Type;
                }
                if (dataTypeDataType != null)
                {
                    if (stSecondPart.Contains("[") && stSecondPart.Contains("]"))
                    {
                        // arrays
                        return GetArrayTypeAddress(dataTypeDataType, stFirstPart, stSecondPart, ref lastDataType, ref iOffset, ref iSize);
                    }
                    else if (dataTypeDataType is IStructuredType)
                    {
                        // structured type
                        IVariable variableSecondPart = FindVariableInStructuredType(dataTypeDataType as IStructuredType, stSecondPart);
                        if (variableSecondPart != null)
                        {
                            lastDataType = variableSecondPart.Type;
                        }
                        else
                        {
                            bError = true;
                        }
                    }
                }
            }
            else
            {
                // With no lastDataType from the previous step, nothing is resolved and no error is
                // set.
                if (lastDataType != null)
                {
                    // base structured type found
                    String stMemberName = stSecondPart;

                    if (stSecondPart.Contains("[") && stSecondPart.Contains("]"))
                    {
                        // arrays
                        return GetArrayTypeAddress(lastDataType, stFirstPart, stSecondPart, ref lastDataType, ref iOffset, ref iSize);
                    }
                    else
                    {
                        IVariable variable = FindVariableInStructuredType(lastDataType as IStructuredType, stMemberName);
                        if (variable != null)
                        {
                            // try to find relative address info, e.g. ComJ1939_1.arrAddr.BitInfo
                            string stName = lastDataType.Name + "." + stSecondPart;
                            if (_addressInfoProviderSettings != null)
                            {
                                addrInfo = _addressInfoProviderSettings.GetAddressInfo(stName);
                            }
                            lastDataType = variable.Type;
                        }
                        else
                        {
                            bError = true;
                        }
                    }
                }
            }
            return addrInfo;  
        }

        /// <summary>
        /// Folds one intermediate step into the accumulated info: absolute info adds its offset and
        /// takes over size and bit offset, relative info only adds its offset, and other kinds
        /// change nothing.
        /// </summary>
        private void AddRelativeAdressInfo(IAddressInfo addrInfo, ref AbsoluteAddressInfo addrInfoAll)
        {
            IAbsoluteAddressInfo addrInfoAbsolute = addrInfo as IAbsoluteAddressInfo;
            ICompoAddressInfo addrInfoRelative = addrInfo as ICompoAddressInfo;

            if (addrInfoAbsolute != null)
            {
                addrInfoAll.Size = addrInfoAbsolute.Size;
                addrInfoAll.AddOffset(addrInfoAbsolute.Offset);
                addrInfoAll.BitOffset = addrInfoAbsolute.BitOffset;
                return;
            }
            else if (addrInfoRelative != null)
            {
                addrInfoAll.AddOffset(addrInfoRelative.Offset);
            }
        }

        /// <summary>
        /// Builds the final info from the last step. No info keeps the accumulated absolute info;
        /// absolute info adds its offset and takes over size and bit offset; property info is
        /// combined with the accumulated area and offset as the instance location; relative info
        /// adds its offset only under GE_V35_11; anything else gives null.
        /// </summary>
        private IAddressInfo CreateCombinedAdressInfo(IAddressInfo addrInfoLastToken, AbsoluteAddressInfo addrInfoAll)
        {
            if (addrInfoLastToken == null)
            {
                return addrInfoAll;
            }
            IAbsoluteAddressInfo addrInfoAbsolute = addrInfoLastToken as IAbsoluteAddressInfo;
            IPropertyAddressInfo addrInfoProperty = addrInfoLastToken as IPropertyAddressInfo;
            ICompoAddressInfo addrInfoRelative = addrInfoLastToken as ICompoAddressInfo;
            if (addrInfoAbsolute != null)
            {
                addrInfoAll.Size = addrInfoAbsolute.Size;
                addrInfoAll.AddOffset(addrInfoAbsolute.Offset);
                addrInfoAll.BitOffset = addrInfoAbsolute.BitOffset;
                return addrInfoAll;
            }
            else if (addrInfoProperty != null)
            {
                return new PropertyAddressInfo(addrInfoProperty.AreaProperty, addrInfoProperty.OffsetGet,
                                               addrInfoProperty.OffsetSet, addrInfoAll.Area,
                                               addrInfoAll.Offset, addrInfoProperty.Size);
            }
            else if (addrInfoRelative != null && CompilerVersions.GE_V35_11)
            {
                addrInfoAll.AddOffset(addrInfoRelative.Offset);
                return addrInfoAll;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Finds address info for a remote path. It first asks the provider for the full name,
        /// then, for three or more parts, for the name without its first part. If info is still
        /// missing, it walks the path: the first step must yield absolute info, which seeds an
        /// accumulator; each further step adds its array offset and size and folds in its own info,
        /// and CreateCombinedAdressInfo decides the result from the last step. Top-level names
        /// without a dot return null.
        /// </summary>
        private IAddressInfo GetAddressInfo(IMappingInstanceBase mappingInstance, IMappingTypeBase mappingType, String stVariableName, bool bTopLevel, bool bGenerateError)
        {
            IAddressInfo addrInfo = this._addressInfoProviderSettings.GetAddressInfo(stVariableName);

            String[] stAddressArray = stVariableName.Split('.');
            if (addrInfo == null && stAddressArray.Length > 2)
            {
                // begin at 2 different datapoints with the same name: Data.Details.MinValue, Directs.Details.MinValue
                string stVarNameSecond = stAddressArray[stAddressArray.Length - 1];
                // Trace for "A.B.C.D": the loop prepends "C" and then "B", so the retry name is
                // "B.C.D".
                int iFirst = 1;
                while (iFirst < stAddressArray.Length - 1)
                {
                    iFirst++;
                    stVarNameSecond = stAddressArray[stAddressArray.Length - iFirst] + "." + stVarNameSecond;
                }
                addrInfo = this._addressInfoProviderSettings.GetAddressInfo(stVarNameSecond);
            }
            if (!bTopLevel || stVariableName.Contains('.'))
            {
                if (stAddressArray.Length >= 2) // without point just array index, e.g. Test[1]
                {
                    // Contains here runs over the segment array, so the second condition holds
                    // only when some segment equals "[" exactly.
                    if (addrInfo == null || stAddressArray.Contains("["))
                    {
                        // try to find an address info of the array, struct and compo
                        IDataType lastDataType = null;
                        int iOffset = 0;
                        int iSize = -1;

                        List<string> varsplit = new List<string>();
                        // split in '.' and '[' - array parts keep their brackets
                        foreach (string stPart in stAddressArray)
                        {
                            if (stPart.Contains("["))
                            {
                                foreach (string stSubPart in stPart.Split(new char[] { '[' }, StringSplitOptions.None))
                                {
                                    varsplit.Add(stSubPart.Contains("]") ? "[" + stSubPart : stSubPart);
                                }
                            }
                            else
                            {
                                varsplit.Add(stPart);
                            }
                        }
                        try
                        {
                            bool bError = false;
                            IAddressInfo addrInfoLastToken = FindAddressInfoOfPart(varsplit[0], varsplit[1], bTopLevel, ref lastDataType, ref iOffset, ref iSize, false, ref bError);
                            if (addrInfoLastToken != null && addrInfoLastToken is IAbsoluteAddressInfo)
                            {
                                IAbsoluteAddressInfo addrInfoFirst = addrInfoLastToken as IAbsoluteAddressInfo;
                                // Example: first-step info at offset 100 combined with an array
                                // step giving iOffset 12 and iSize 2 seeds offset 112 and size 2;
                                // without an array step, the first info's own size is kept.
                                AbsoluteAddressInfo addrInfoAll = new AbsoluteAddressInfo(addrInfoFirst.Area, addrInfoFirst.Offset + iOffset, addrInfoFirst.BitOffset, iSize >= 0 ? iSize : addrInfoFirst.Size);
                                for (int i = 2; varsplit.Count > i; i++)
                                {
                                    iOffset = 0;
                                    iSize = -1;
                                    addrInfoLastToken = FindAddressInfoOfPart(null, varsplit[i], false, ref lastDataType, ref iOffset, ref iSize, false, ref bError);
                                    addrInfoAll.AddOffset(iOffset);
                                    addrInfoAll.SetSize(iSize);
                                    // Intermediate steps fold into the accumulator; the last step
                                    // is left to CreateCombinedAdressInfo, so property info there
                                    // can still change the kind of the result.
                                    if (i < varsplit.Count - 1)
                                    {
                                        AddRelativeAdressInfo(addrInfoLastToken, ref addrInfoAll);
                                    }
                                }
                                addrInfo = CreateCombinedAdressInfo(addrInfoLastToken, addrInfoAll);
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception, such as an array index error, makes the whole lookup
                            // fail.
                            addrInfo = null;
                        }
                    }
                }
                // With bGenerateError the failure is queued; InitAddressInfo passes false and
                // stays silent.
                if (addrInfo == null && bGenerateError)
                {
                    AddAddressInfoError(stVariableName);
                }
            }
            else if (bTopLevel && stVariableName.Contains('.') == false)
            {
                return null;
            }
            return addrInfo;
        }

        /// <summary>
        /// Fetches address info without error reporting and emits the block for its kind. Absolute
        /// is tested before property and compo, so info implementing several of these interfaces
        /// takes the first matching branch; no info emits nothing.
        /// </summary>
        private void InitAddressInfo(IExpression componentChildrenIndexAccess, IMappingInstanceBase mappingInstance, IMappingTypeBase mappingType, String stVariableName, ISequenceStatement2 result, ILanguageModelBuilderHelper lmHelp, bool bTopLevel)
        {
            IAddressInfo addrInfo = GetAddressInfo(mappingInstance, mappingType, stVariableName, bTopLevel, false);
            if (addrInfo != null)
            {
                IAbsoluteAddressInfo addrInfoAbsolute = addrInfo as IAbsoluteAddressInfo;
                IPropertyAddressInfo addrInfoProperty = addrInfo as IPropertyAddressInfo;
                ICompoAddressInfo addrInfoCompo = addrInfo as ICompoAddressInfo;
                if (addrInfoAbsolute != null)
                {
                    InitAbsoluteAddressInfo(componentChildrenIndexAccess, stVariableName, addrInfoAbsolute, result, lmHelp, bTopLevel);
                }
                else if (addrInfoProperty != null)
                {
                    InitPropertyAddressInfo(componentChildrenIndexAccess, stVariableName, addrInfoProperty, result, lmHelp, bTopLevel);
                }
                else if (addrInfoCompo != null)
                {
                    InitRelativeAddressInfo(componentChildrenIndexAccess, stVariableName, addrInfoCompo, result, lmHelp);
                }
            }
        }

        /// <summary>
        /// Remote-mode helper with three cases chosen by its arguments. A type alone declares its
        /// remote struct descriptor; a member with its type emits address info for
        /// "OriginalRemoteType.RemoteName", top-level when any top-level instance uses that type; a
        /// top-level instance emits address info for its remote name. Other combinations emit
        /// nothing.
        /// </summary>
        public void GenerateAdditionalLanguageModelForNode(IPouBuilder programBuilder, IMappingInstanceBase mappingInstance, IMappingTypeBase mappingType, IExpression componentChildrenIndexAccess)
        {
            if (mappingInstance == null && mappingType != null)
            {
                // only generate structured type and return
                String stStandardTypeDescName = GetStandardTypeDescName(mappingType.Name);
                programBuilder.AddVariableDeclaration(null, VarFlag.Static, stStandardTypeDescName, "DatasourceAppV3.SymbolicVarsBase.TypeDesc_Struct_Remote");
            }
            else if (mappingInstance != null && mappingType != null && !(mappingInstance is IMappingInstanceToplevel))
            {
                ISequenceStatement2 result = _lmh.LMB.CreateSequenceStatement(null);
                String stVariableName = mappingType.OriginalRemoteType + "." + mappingInstance.RemoteVariableName;
                InitAddressInfo(componentChildrenIndexAccess, mappingInstance, mappingType, stVariableName, result, _lmbh, IsTopLevelMappingType(_dso, mappingType));
                programBuilder.AddStatement(null, result);
            }
            else if (mappingInstance != null && mappingInstance is IMappingInstanceToplevel)
            {
                ISequenceStatement2 result = _lmh.LMB.CreateSequenceStatement(null);
                String stVariableName = mappingInstance.RemoteVariableName;
                InitAddressInfo(componentChildrenIndexAccess, mappingInstance, mappingType, stVariableName, result, _lmbh, true);
                programBuilder.AddStatement(null, result);
            }
        }

        /// <summary>
        /// Exact name match against every top-level instance's mapping type name; each top-level
        /// mapping is cast directly to IMappingInstanceToplevel.
        /// </summary>
        private bool IsTopLevelMappingType(IDataSourceObject dso, IMappingTypeBase mappingType)
        {
            foreach (IMappingInstanceBase mapping in dso.Mapping.ToplevelMappings.Mappings)
            {
                IMappingInstanceToplevel mapTop = (IMappingInstanceToplevel)mapping;
                if (mapTop.MappingTypeName == mappingType.Name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Declares the two helper variables used by the bit address correction lazily, once per
        /// program builder. The first access declares the variable and returns its expression;
        /// later accesses return duplicates, so each use gets its own expression node.
        /// </summary>
        private class TempPointerOffsetVariableHelper
        {
            private IVariableExpression _variable;
            private IVariableExpression _variableDummy;
            private IPouBuilder _program;
            private ILanguageModelBuilderHelper _lmHelp;
            private const string TempVariableName = "TempPointerOffset";
            private const string DummyVariableName = "TempDummyVariable";

            internal TempPointerOffsetVariableHelper(IPouBuilder program, ILanguageModelBuilderHelper lmHelp)
            {
                this._program = program;
                this._lmHelp = lmHelp;
            }

            internal IVariableExpression PointerOffsetVariable
            {
                get
                {
                    return this.GetOrCreateVarHelp(TempVariableName, TypeClass.Udint, ref _variable);
                }
            }

            internal IVariableExpression DummyVariable
            {
                get
                {
                    return this.GetOrCreateVarHelp(DummyVariableName, TypeClass.Void, ref _variableDummy);
                }
            }

            private IVariableExpression GetOrCreateVarHelp(string varName, TypeClass tc, ref IVariableExpression var)
            {
                if (var != null)
                {
                    return this._lmHelp.Dup(var);
                }
                _program.AddVariableDeclaration(null, VarFlag.InOut, varName, tc); //in out variables does not need have allocated memory
                var = this._lmHelp.LMB.CreateVariableExpression(null, varName);
                return var;
            }
        }
    }
}

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualElem;
    using Utilities = PELTELOR.ElreVia.VisualObject.Utilities;
    /// <summary>
    /// Verwaltet alle benötigten Variablen in dem Generierten Code für VisuStatements
    /// </summary>
    internal abstract class DynamicInstancesList_Base: IUniqueNameProvider
    {
        #region Members

        protected readonly TypeEntryTable _typeEntries;
        private readonly DynamicNodeEntryTable _dynamicNodes;
        private readonly VisualizationNodeEntryTable _visualizationNodes;
        private readonly StringInstanceEntryTable _stringInstances;
        private readonly ComplexElemInitInstanceEntryTable _complexInitInstances;
        private readonly MultipleUsageInstances_Base _multipleusages;
        private readonly bool _bGenerateUnicodeStrings;
        private readonly NestedElementsTable _nestedElements;
        protected readonly CodeGenContext _context;
        protected readonly PointerNodeTable _pointerNodes = new PointerNodeTable();

        #endregion

        #region Construction

        internal DynamicInstancesList_Base(CodeGenContext cgContext, ComplexElementInitialization_Base complexElementInit)
        {
            if (cgContext == null)
            {
                throw new ArgumentNullException("cgContext");
            }
            _typeEntries = new TypeEntryTable(this);
            _dynamicNodes = new DynamicNodeEntryTable(this, cgContext.OptionalTypesMap);
            _visualizationNodes = new VisualizationNodeEntryTable(this);
            // Compilers before V32 use the older multiple-usage implementation; later ones get
            // theirs from the object factory.
            if (CompilerVersions.LT_V32)
            {
                _multipleusages = new Obsolete.MultipleUsageInstancesBefore3200(this);
            }
            else
            {
                _multipleusages = cgContext.ObjectFactory.CreateMultipleUsageInstances(this);
            }
            _context = cgContext;
            _stringInstances = new StringInstanceEntryTable(this, cgContext);
            _complexInitInstances = new ComplexElemInitInstanceEntryTable(this, complexElementInit);
            _nestedElements = new NestedElementsTable(this, cgContext);
            // The unicode setting is read once at construction, so later option changes do not
            // affect this list.
            _bGenerateUnicodeStrings = VisualOptionsWatcher.Singleton.UseUnicodeStrings;
        }

        #endregion

        #region Public Methods

        public void AddDynamicInstance(IPointerTypeNode node, string type)
        {
            // The pointer table setter asserts the node is new; registering the same node twice
            // still adds a second entry in release builds and redirects the dictionary to it,
            // while the type count has already grown.
            _pointerNodes[node] = _typeEntries.GetPointerNodeEntry(type);
        }

        public void AddDynamicInstanceArray(IDynamicArrayNode node, ITypeNodeTree typeNodeTree)
        {
            _dynamicNodes.AddNewEntry(node, typeNodeTree);
        }

        public void AddVisualizationNodeInstance(IVisualizationNode node, VisualElemIndexOrID elementIndexOrID)
        {
            _visualizationNodes.AddNewEntry(node, elementIndexOrID);
        }

        public void AddTextstringInstance(IBasicTypeNode btn, string stVal, VisualElemIndexOrID elemIndexOrID)
        {
            _stringInstances.AddInstance(btn, stVal, elemIndexOrID);
        }

        public void AddComplexInitInstance(IVisualElem elem, ITypeNode typeNode)
        {
            _complexInitInstances.AddEntry(elem, typeNode);
        }

        public void AddNestedElement(IVisualElem5 nestedElem, IVisualElem[] childElems)
        {
            if (childElems == null)
            {
                throw new ArgumentNullException("childElems");
            }
            if (nestedElem == null)
            {
                throw new ArgumentNullException("nestedElem");
            }
            _nestedElements.AddNestedElement(nestedElem, childElems);
        }

        internal IEnumerable<NestedElementChildInfo> NestedElements
        {
            get
            {
                return _nestedElements.NestedElementsInfo;
            }
        }

        public MultipleUsageInstances_Base MultipleUsages
        {
            get
            {
                return _multipleusages;
            }
        }

        public bool UnicodeStrings
        {
            get
            {
                return _bGenerateUnicodeStrings;
            }
        }

        public string GetInstance(IDynamicArrayNode node)
        {
            if (node == null)
            {
                return null;
            }
            // Returns null both for a null node and for a node that was never registered.
            DynamicNodeEntry entry = _dynamicNodes[node];
            if (entry != null)
            {
                return entry.name;
            }
            return null;
        }

        public string GetInstance(IVisualizationNode node)
        {
            if (node == null)
            {
                return null;
            }
            VisualizationNodeEntry entry = _visualizationNodes[node];
            if (entry != null)
            {
                return entry.instancename;
            }
            return null;
        }

        public string GetStringInstance(IBasicTypeNode btn)
        {
            if (btn == null)
            {
                return null;
            }
            return _stringInstances[btn];
        }

        public bool HasComplexInitInstances()
        {
            return _complexInitInstances.HasEntries;
        }

        public string[] GetComplexInitInstances(IVisualElem elem)
        {
            string[] result = null;
            // A null or empty lookup gives null, never an empty array.
            ComplexElemInitInstanceEntry[] entries = _complexInitInstances[elem];
            if (entries != null && entries.Length != 0)
            {
                List<string> variables = new List<string>();
                foreach (ComplexElemInitInstanceEntry entry in entries)
                {
                    variables.Add(entry.variable);
                }
                result = variables.ToArray();
            }
            return result;
        }

        public string GetComplexInitInstance(IVisualElem elem, ITypeNode typeNode)
        {
            // elem and typeNode must not be null; the lookup key is the element GUID together with
            // the type node CRC, as in AddEntry.
            ComplexElemInitIdentification identification =
                new ComplexElemInitIdentification(elem.Identification, typeNode.CRCIdNumber);
            ComplexElemInitInstanceEntry entry = _complexInitInstances.GetComplexElemInitInstanceEntry(identification);
            if (entry == null)
            {
                return null;
            }
            return entry.variable;
        }

        /// <summary>
        /// Declarations are emitted table by table in a fixed order. Screen instances and string
        /// constants bypass AddNoCopyAttribute; the strings add no_copy themselves.
        /// </summary>
        public IEnumerable<VarInfo> GetDeclarations()
        {
            List<VarInfo> declarations = new List<VarInfo>();
            declarations.AddRange(AddNoCopyAttribute(_typeEntries.GetDeclarations()));
            declarations.AddRange(AddNoCopyAttribute(_dynamicNodes.GetDeclarations()));
            declarations.AddRange(_visualizationNodes.GetDeclarations());
            declarations.AddRange(AddNoCopyAttribute(_multipleusages.GetDeclarations()));
            declarations.AddRange(_stringInstances.GetDeclarations(_bGenerateUnicodeStrings));
            declarations.AddRange(AddNoCopyAttribute(_complexInitInstances.GetDeclarations()));
            declarations.AddRange(AddNoCopyAttribute(_nestedElements.GetDeclarations()));
            return declarations;
        }

        /// <summary>
        /// From V34.4 every declaration passed in receives the no_copy attribute; the lazy sequence
        /// is materialised here so the attribute is added exactly once.
        /// </summary>
        private IEnumerable<VarInfo> AddNoCopyAttribute(IEnumerable<VarInfo> varInfos)
        {
            if (CompilerVersions.GE_V34_4)
            {
                List<VarInfo> result = new List<VarInfo>();
                foreach (VarInfo varInfo in varInfos)
                {
                    varInfo.AddAttribute(CompileAttributes.ATTRIBUTE_NO_COPY);
                    result.Add(varInfo);
                }
                return result;
            }
            return varInfos;
        }

        public string UniqueName
        {
            get
            {
                // Each read returns a new name from the identifier generator under the object's
                // name, so callers must store the result rather than read it again.
                return _context.IdentifierGenerator.GetUniqueVariableName(_context.VisualObject.MetaObject.Name, "GEN_Instance");
            }
        }

        public string UniqueNameWithBaseName(string stBaseName)
        {
            return _context.IdentifierGenerator.GetUniqueVariableName(_context.VisualObject.MetaObject.Name, stBaseName);
        }

        #endregion

        #region Inner Classes

        protected class PointerNodeEntry
        {
            public int index;
            public string type = string.Empty;
        }

        /// <summary>
        /// Tabelle für Pointervariablen. Bei jedem Erzeugen einer Pointervariable im Statement wird eine Pointervariable
        /// erzeugt, keine Wiederverwendung
        /// </summary>
        protected class PointerNodeTable
        {
            private LList<PointerNodeEntry> _entries =
                new LList<PointerNodeEntry>();
            private LDictionary<IPointerTypeNode, int> _dictEntries =
                new LDictionary<IPointerTypeNode, int>();

            /// <summary>
            /// Datenelement mit Index 
            /// </summary>
            /// <param name="node"></param>
            /// <returns></returns>
            public PointerNodeEntry this [IPointerTypeNode node]
            {
                get
                {
                    if (!_dictEntries.ContainsKey(node))
                    {
                        return null;
                    }
                    int iKeyVal = _dictEntries[node];
                    System.Diagnostics.Debug.Assert(iKeyVal < _entries.Count);
                    return _entries[iKeyVal];
                }
                set
                {
                    System.Diagnostics.Debug.Assert(!_dictEntries.ContainsKey(node));
                    _entries.Add(value);
                    _dictEntries[node] = _entries.Count - 1;
                }
            }
        }

        protected class TypeEntry
        {
            public int count = 1; // Die Anzahl der Instanzen
            public string name = string.Empty; // Konfigurationsvariable
            public string type = string.Empty; // Hier können entweder
            // Primärtypen (DINT) stehen oder die Generierten Namen für
            // die einzelnen Strukturen
        }

        /// <summary>
        /// Tabelle mit static instances für pointer types
        /// </summary>
        protected class TypeEntryTable
        {
            public TypeEntryTable(IUniqueNameProvider nameprov)
            {
                _namesProv = nameprov;
            }

            #region Members

            private IUniqueNameProvider _namesProv;

            private LList<TypeEntry> _entries =
                new LList<TypeEntry>();
            // Liste der TypeEntries

            private LDictionary<string, int> _dictEntries =
                new LDictionary<string, int>();

            #endregion

            #region  Properties

            /// <summary>
            /// Returns the TypeEntry for a given Datatype. If there is no entry,
            /// <code>null</code> is returned
            /// </summary>
            public TypeEntry this[string type]
            {
                get
                {
                    if (!_dictEntries.ContainsKey(type))
                    {
                        return null;
                    }
                    int iKeyVal = _dictEntries[type];
                    System.Diagnostics.Debug.Assert(_entries.Count > iKeyVal);
                    return _entries[iKeyVal];
                }
            }

            #endregion

            #region Public Methods


            /// <summary>
            /// Registers a new pointer node and returns its corresponding data. If there is
            /// no TypeEntry for the given datatype yet, a new one is created and added to 
            /// <see cref="_entries"/> and <seealso cref="_dictEntries"/>.
            /// Additionally, a unique name is generated for the new entry.<br/>
            /// <b>NOTE: No sanity check is done!</b>
            /// </summary>
            /// <param name="type"></param>
            /// <returns>An element of type <see cref="PointerNodeEntry"/></returns>
            public PointerNodeEntry GetPointerNodeEntry(string type)
            {
                //node nicht im dictionary
                PointerNodeEntry pnodeEntry = new PointerNodeEntry();
                pnodeEntry.type = type;

                // The first pointer of a type creates the entry with count 1 and keeps index 0
                // from the new PointerNodeEntry; each further pointer of the same type increments
                // count and takes the next index. Three DINT pointers get indices 0, 1 and 2 into
                // one shared variable.
                TypeEntry typeEntry = this[type];
                if (typeEntry != null)
                {
                    typeEntry.count++;
                    pnodeEntry.index = typeEntry.count - 1;
                }
                else
                {
                    // kein Eintrag für diesen Typen im Dictionary also neuen Eintrag erstellen
                    typeEntry = new TypeEntry();
                    typeEntry.name = _namesProv.UniqueName;
                    typeEntry.type = type;
                    _entries.Add(typeEntry);
                    _dictEntries[type] = _entries.Count - 1;
                }

                return pnodeEntry;
            }

            /// <summary>
            /// Gets all the declarations for the entries in <see cref="_entries"/>
            /// </summary>
            /// <returns></returns>
            public IEnumerable<VarInfo> GetDeclarations()
            {
                foreach (TypeEntry entry in _entries)
                {
                    VarInfo varInfo = VarInfo.Create();
             
                    // For these compiler versions the variable is always declared as an array,
                    // even with a single entry (ARRAY [0..0] OF T). Other versions use the plain
                    // type when count is 1, so index 0 then refers to a non-array variable.
                    if (CompilerVersions.GE_V35_12_50 && CompilerVersions.LT_V35_13 || CompilerVersions.GE_V35_13_10)
                    {
                        // count is at least 1, so the upper bound is never negative: count 3 gives
                        // ARRAY [0..2] OF T.
                        varInfo.type = string.Format("ARRAY [0..{0}] OF {1}",
                            entry.count - 1, entry.type);
                    }
                    else
                    {
                        if (entry.count > 1)
                        {
                            varInfo.type = string.Format("ARRAY [0..{0}] OF {1}",
                                entry.count - 1, entry.type);
                        }
                        else
                        {
                            varInfo.type = entry.type;
                        }
                    }

                    varInfo.name = entry.name;
                    varInfo.vartype = Operator.Constant;

                    yield return varInfo;
                }
            } // GetDeclarations
            #endregion
        } // class TypeEntryTable

        private class DynamicNodeEntry
        {
            public int count;
            public string type = string.Empty;
            public string name = string.Empty;
        } // DynamicNodeEntry

        /// <summary>
        /// Tabelle für DynamicNodes
        /// </summary>
        private class DynamicNodeEntryTable 
        {
            #region Members

            private IUniqueNameProvider _namesProv;

            // für die Generierung der Variablennamen
            private ILocalCodegenTypesMap _optTypesMap;

            private LList<DynamicNodeEntry> _entries =
                new LList<DynamicNodeEntry>();
            // Liste der DynamicNodeEntries

            private LDictionary<IDynamicArrayNode, int> _dictEntries =
                new LDictionary<IDynamicArrayNode, int>();
            #endregion

            #region construction
            /// <summary>
            /// Creates a new <see cref="DynamicNodeEntryTable"/>
            /// </summary>
            /// <param name="nameprov"></param>
            /// <param name="optTypesMap">
            /// enthält den Präfix zur Variablendeklaration falls ein dynamisches Array enthalten ist
            /// </param>
            public DynamicNodeEntryTable(IUniqueNameProvider nameprov, ILocalCodegenTypesMap optTypesMap)
            {
                _namesProv = nameprov;
                _optTypesMap = optTypesMap;
            }
            #endregion

            #region Public Methods

            /* in datashapesource steht in der Attributeliste arraylength index.
            Der index gibt die Möglichkeit aus einem Optionslistenelement eine Zahl zu 
            bestimmen, siehe compile.cs: AddDynamicChildcount*/
            // WICHTIG: an ITypeNode mit Attribut effektchildcount muss vor dieser methode aufgerufen werden!

            /// <summary>
            /// Registers the given node and generates its type.
            /// </summary>
            /// <param name="node"></param>
            /// <param name="typeNodeTree"></param>
            public void AddNewEntry(IDynamicArrayNode node, ITypeNodeTree typeNodeTree)
            {
                // Duplicate registration asserts in debug builds and throws in release builds.
                System.Diagnostics.Debug.Assert(!_dictEntries.ContainsKey(node), "Hardcoded Breakpoint");
                if (_dictEntries.ContainsKey(node))
                {
                    throw new ArgumentException("node");
                }
                // Instance erzeugen
                DynamicNodeEntry entry = new DynamicNodeEntry();

                // Typ Generieren. Description umbiegen und dann nach diesem Typ suchen
                entry.count = node.ChildCount;
                ITypeNode tn = null;
                int count2 = 0;
                bool bHasConfigNodes = false;
                bool bDefaultVisible = false;
                // Counts only configuration children whose BOOL switch is on; entry.count above
                // keeps the full child count, so the declared array still covers every child.
                // count2 feeds the effective count written back below.
                for (int i = 0; i < node.ChildCount; i++)
                {
                    tn = node.GetChild(i);
                    if (tn != null && tn is IStructuredTypeNode
                        && tn.Attributes.HasAttribute("ConfigurationType")
                        && "BOOL".Equals(tn.Attributes.GetAttributeValue("ConfigurationType")))
                    {
                        // from now on: child it is a complete "configuration" element (configuration), 
                        // so track the number of TRUE config-switches which translate into visible children

                        // check for a "default" attribute for the additional (config) node
                        if (tn.Attributes.HasAttribute("ConfigurationDefault"))
                        {
                            // Once set, bDefaultVisible is carried over to later configuration
                            // children that have no ConfigurationDefault attribute of their own.
                            bDefaultVisible = ("true".Equals(tn.Attributes.GetAttributeValue("ConfigurationDefault").ToLowerInvariant()));
                        }
                        bHasConfigNodes = true;
                        
                        // search inside the configuration node for the real config (BOOL) node
                        IStructuredTypeNode stnChildContainer = (IStructuredTypeNode)tn;
                        bool bConfigIsVisible = false;
                        int iChildIndex = 0;

                        bool bFound = false;
                        // Takes the first basic child marked AssignDest as the switch. A null
                        // value falls back to the default; a non-Boolean value leaves the child
                        // invisible.
                        while (!bFound && (iChildIndex < stnChildContainer.ChildCount))
                        {
                            tn = stnChildContainer.GetChild(iChildIndex);
                            if (tn != null && (tn is IBasicTypeNode)
                                && tn.Attributes.HasAttribute("AssignDest"))
                            {
                                bFound = true;
                                IBasicTypeNode btn = (IBasicTypeNode)tn;
                                if (btn.Value == null)
                                {
                                    bConfigIsVisible = bDefaultVisible;
                                }
                                else if (btn.Value is Boolean)
                                {
                                    bConfigIsVisible = (Boolean)(btn.Value);
                                }
                                if (bConfigIsVisible)
                                {
                                    count2++;
                                }
                            }
                            else
                            {
                                iChildIndex++;
                            }
                        }
                    }
                } // for

                // object contains config nodes (assuming "real" children are always visible)
                // so set the effective effectchildcount now

                if (bHasConfigNodes && typeNodeTree != null)
                {
                    ITypeNode[] atnCounters = typeNodeTree.TypeNodes;
                    if (atnCounters != null && atnCounters.Length > 0)
                    {
                        bool bFound = false;
                        int iIndex = 0;
                        while (!bFound && (iIndex < atnCounters.Length))
                        {
                            if (atnCounters[iIndex].Attributes.HasAttribute("EffectiveDynamicArrayCount")
                                && (atnCounters[iIndex] is IBasicTypeNode))
                            {
                                bFound = true;
                                ((IBasicTypeNode)atnCounters[iIndex]).Value = count2;
                            } 
                            else 
                            {
                                iIndex++;
                            }
                        }
                    }
                }
                // der Name aus der Basisklasse
                entry.name = _namesProv.UniqueName;
                // ein Array von diesem
                entry.type = Utilities.GetTypeWithOptionalNamespacePrefix(node, _optTypesMap);
                //node nicht im dictionary
                _entries.Add(entry);
                _dictEntries[node] = _entries.Count - 1;
            } // AddNewEntry
            #endregion

            /// <summary>
            /// Returns the <see cref="DynamicNodeEntry"/> for the given
            /// <see cref="IDynamicArrayNode">node</see>
            /// </summary>
            public DynamicNodeEntry this[IDynamicArrayNode node]
            {
                get
                {
                    if (!_dictEntries.ContainsKey(node))
                    {
                        return null;
                    }
                    int iKeyVal = _dictEntries[node];
                    System.Diagnostics.Debug.Assert(_entries.Count > iKeyVal);
                    return _entries[iKeyVal];
                }
            }

            public IEnumerable<VarInfo> GetDeclarations()
            {
                foreach (DynamicNodeEntry entry in _entries)
                {
                    VarInfo varInfo = VarInfo.Create();
                    // A dynamic array with zero children gives the bound -1, i.e. ARRAY [0..-1].
                    varInfo.type = string.Format("ARRAY [0..{0}] OF {1}",
                        entry.count - 1, entry.type);

                    varInfo.name = entry.name;
                    varInfo.vartype = Operator.Constant;

                    yield return varInfo;
                }
            }

            
        } // DynamicNodeEntryTable

        private class VisualizationNodeEntry 
        {
            public string assigndestname;
            public string instancename;
            public string visu; // Alle den Visus sollen gleich heißen!
            public VisualElemIndexOrID elementIndexOrID;
        }

        /// <summary>
        /// Tabelle für VisualizationNodes
        /// </summary>
        private class VisualizationNodeEntryTable 
        {
            #region Inner Classes

            private class VisualizationWholeEntry 
            {
                public VisualizationWholeEntry(IVisualizationNode node,
                             VisualizationNodeEntry entry)
                {
                    theNode = node;
                    theEntry = entry;
                }
                public IVisualizationNode theNode;
                public VisualizationNodeEntry theEntry;
            }

            #endregion

            #region Declaration
            private IUniqueNameProvider _namesProv;

            private LList<VisualizationWholeEntry> _entries =
                new LList<VisualizationWholeEntry>();
            // Liste der VisualizationWholeEntries 
            
            private LDictionary<IVisualizationNode, int> _dictEntries =
                new LDictionary<IVisualizationNode, int>();
            // Hier sollen die Visunamen aus dem currentvalue gelesen und als
            // Datentyp benutzt werden 
            #endregion

            #region construction
            /// <summary>
            /// Creates a new <see cref="VisualizationNodeEntryTable"/>
            /// </summary>
            /// <param name="nameprov"></param>
            public VisualizationNodeEntryTable(IUniqueNameProvider nameprov)
            {
                _namesProv = nameprov;
            }
            #endregion

            #region private methods

            private int GetCurrentIndex(IVisualizationNode node, IDynamicArrayNode dyn, int iChildCount)
            {
                // Index bestimmen und suffix bilden
                for (int ichild = 0; ichild < iChildCount; ichild++)
                {
                    if (dyn.GetChild(ichild) == node)
                    {
                        return ichild;
                    }
                }
                return -1;
            }

            private string CreateVisuRefIndexSuffix(IVisualizationNode node)
            {
                string sSuffix = string.Empty; 

                // CR 9244 - in case of arrays of substructs with visu-references Sub[0..n].ref..., the
                // constructed Variable may not be globally unique
                // (same visuname, ref. path, but scattered over different substructs, so we need uniqueness only for the array instance)

                IDynamicArrayNode dyn = node.Parent  as IDynamicArrayNode;
                if (dyn != null)
                {                   // arrayparent exists: normal childnode with attribute ref
                    IStructuredTypeNode tn = dyn.Parent as IStructuredTypeNode;
                    if (tn != null)
                    {		// arrayparents parent exists: substructure
                        // The child at position 1 of the array's parent structure is read as the
                        // effective child count, and its value is unboxed as Int16; any other
                        // boxed type makes this cast throw.
                        IBasicTypeNode eci = tn.GetChild(1) as IBasicTypeNode;
                        if (eci != null)
                        {                   // effectivechildcount
                            int iChildCount = (Int16)(eci.Value);

                            // suffix only for arrays of several instances!
                            if (iChildCount > 1)
                            {       // compute index now 
                                int iIndex = GetCurrentIndex(node, dyn, iChildCount);
                                sSuffix = "_" + iIndex.ToString();
                            }
                        }
                    }
                }
                return sSuffix;
            }

            #endregion

            #region Public Methods

            // im Zweiten Durchgang wird geschaut ob der Nutzer die Visus geändert hat
            // es kann dann eine Inkonsistenz geben, aber der Comiler wird dies bemängeln, was zwar nicht schön ist 
            // aber tolerierbar 
            // die Datenstruktur wird sich im zweiten Durchgang nicht mehr ändern es werden den TypeNodes nur 
            // IDs zugewiesen
            // es kann vorkommen, dass mehrmals der selbe Visualisierungsname aber ein anderer Wert angegeben wird
            // hierfür ist Multiusage zuständig.
            // in diesem Hashtable werden aber alle eindeutigen refvisus aufgenommen
            // die Besonderheit ist, das keine Typen erzeugt werden können.
            /// <summary>
            /// Registers the given visualization node for instance generation.
            /// </summary>
            /// <param name="node"></param>
            /// <param name="elemIndexOrID"></param>
            public void AddNewEntry(IVisualizationNode node, VisualElemIndexOrID elemIndexOrID)
            {
                // A node may be registered only once; a duplicate throws after the debug
                // assertion.
                System.Diagnostics.Debug.Assert(!_dictEntries.ContainsKey(node), "Hardcoded Breakpoint");
                if (_dictEntries.ContainsKey(node))
                {
                    throw new ArgumentException("node");
                }
                // Instance erzeugen
                VisualizationNodeEntry entry = new VisualizationNodeEntry();
                entry.assigndestname = ((ITypeNode)node).Name;
                
                // From V35.17 the instance name is built from the escaped screen name, the element
                // index or id and the array suffix rather than from the name provider. It is
                // therefore repeatable across builds, but unique only as long as that combination
                // is.
                if (CompilerVersions.GE_V35_17)
                {   // modified for CR9244, in case of possibly non-unique visunames
                    string sVisuIndexSuffix = CreateVisuRefIndexSuffix(node);
                    entry.instancename = "GEN_Instance_" + Utilities.EscapeIdent(node.ReferencedVisualization, true) + "_" + elemIndexOrID._iElemIndexOrID + sVisuIndexSuffix;
                }
                else
                {
                    entry.instancename = _namesProv.UniqueName;
                }
                // Every screen type name gets the "__vis" suffix; declarations use it as the
                // variable type.
                entry.visu = node.ReferencedVisualization + "__vis";

                entry.elementIndexOrID = elemIndexOrID;

                // node nicht im dictionary
                _entries.Add(new VisualizationWholeEntry(node, entry));
                _dictEntries[node] = _entries.Count - 1;
            }

            /// <summary>
            /// Returns the <see cref="VisualizationNodeEntry"/> for the given
            /// <see cref="IVisualizationNode">node</see>
            /// </summary>
            public VisualizationNodeEntry this[IVisualizationNode node]
            {
                get
                {
                    if (!_dictEntries.ContainsKey(node))
                    {
                        return null;
                    }
                    int iKeyVal = _dictEntries[node];
                    System.Diagnostics.Debug.Assert(_entries.Count > iKeyVal);
                    return _entries[iKeyVal].theEntry;
                }
            }

            public IEnumerable<VarInfo> GetDeclarations()
            {
                // CR 9244 - in case of array of substructs Sub[0..n] with Visu-references, the Visu-instances
                // for each substruct need to be unique (because the varlist of the visu would otherwise be
                // non-unique with respect to the ElemID and RefPath, so that not every element (sub[n]) would get
                // its own visu-representation

                // LT_V33 triggers old behavior for 2/3
                bool bOldCompilerVersion = CompilerVersions.LT_V33;

                foreach (VisualizationWholeEntry wholeEntry in _entries)
                {
                    // Declaration Generieren
                    IVisualizationNode node = wholeEntry.theNode;
                    VisualizationNodeEntry entry = wholeEntry.theEntry;
                    VarInfo varInfo = VarInfo.Create();

                    varInfo.vartype = Operator.Constant;

                    // Positionsinformation fuer Bugfix 8445 (1/3)
                    VisualSourcePosition sourcepos = VisualSourcePosition.GetCompilePositionForElement(entry.elementIndexOrID);
                    sourcepos.AnyGeneratedMethod = true;

                    // In der Hoffnung, dass diese Deklarationsposition einzigartig in diesem Container ist,
                    // wird hier die Type-Node Id an Stelle des Programmfiles-IDNumber genommen (Bugfix8445-Saga; 2/3)
                    sourcepos.TypeNodeId = node.IdNumber;

                    varInfo.sourceposition = sourcepos;
                    string sVisuName = entry.visu;
                    // Compilers before V33 get only the part after the last dot of the screen type
                    // name, for example "Lib.Main__vis" becomes "Main__vis".
                    if (bOldCompilerVersion)
                    {   // Bugfix  8535: Old Compilers can not handle dotted variable names, then the name after
                        // the last dot is used
                        int inIndex = sVisuName.LastIndexOf('.');
                        if (inIndex >= 0)
                        {
                            sVisuName = sVisuName.Substring(inIndex + 1);
                        }
                    }
                    varInfo.type = sVisuName;
                    varInfo.name = entry.instancename;

                    yield return varInfo;
                }
            } // GetDeclarations

            #endregion
        }

        private class StringInstanceEntryTable 
        {
            /// <summary>
            /// Gibt an, dass der String eines Instanztypen vom Standard
            /// überschrieben wird
            /// </summary>
            private enum StringType
            {
                GlobalSetting, ForcedString, ForcedWstring
            }

            private class StringInstanceEntry 
            {
                public string stVal;
                public string instance;
                public VisualElemIndexOrID elemIndexOrID; // Für die Positionsinformation Bugfix 8445
                public short sNodeId;
                public StringType typeofString;
            } // StringInstanceEntry

            #region Members
            
            private IUniqueNameProvider _namesProv;
            private readonly CodeGenContext _context;

            /// <summary>
            /// Contains index mapping to entry
            /// </summary>
            private LDictionary<IBasicTypeNode, int> _dictInfo =
                new LDictionary<IBasicTypeNode, int>();

            /// <summary>
            /// Contains all texts (with name options as above)
            /// </summary>
            private LList<StringInstanceEntry> _entries =
              new LList<StringInstanceEntry>();

            /// <summary>
            /// Contains already exisiting texts, and their
            /// index for reusage
            /// </summary>
            private LDictionary<string, int> _dictAllTexts =
                 new LDictionary<string, int>();

            #endregion

            #region Construction

            /// <summary>
            /// Creates a new <see cref="StringInstanceEntryTable"/> object.
            /// </summary>
            /// <param name="namesprov"></param>
            /// <param name="context"></param>
            public StringInstanceEntryTable(IUniqueNameProvider namesprov, CodeGenContext context)
            {
                _namesProv = namesprov;
                _context = context;
            }
            #endregion

            #region Public Methods

            /// <summary>
            /// Registers the given visualization element for instance generation.
            /// Should not be called multiple times for the same element in one visualization element.
            /// </summary>
            /// <param name="btn"></param>
            /// <param name="stVal"></param>
            /// <param name="elemIndexOrID"></param>
            public void AddInstance(IBasicTypeNode btn, string stVal, VisualElemIndexOrID elemIndexOrID)
            {
                if (btn == null)
                {
                    throw new ArgumentNullException("btn");
                }
                if (stVal == null)
                {
                    throw new ArgumentNullException("stVal");
                }

                // new attribute from xml (may be overridden by global setting)
                StringType enStringType = StringType.GlobalSetting;
                // Only the exact values "String" and "WString" override the global setting; any
                // other value, including a missing attribute, leaves GlobalSetting.
                string sStringAttributeVal = btn.Attributes.GetAttributeValue("AllocateText");
                if (sStringAttributeVal == "String")
                {
                    enStringType = StringType.ForcedString;
                }
                else if (sStringAttributeVal == "WString")
                {
                    enStringType = StringType.ForcedWstring;
                }

                string stValPlusType = stVal;
                // From V33.1.0 the string kind is part of the reuse key, so "abc" forced to STRING
                // and "abc" forced to WSTRING become two variables ("abc__ForcedString",
                // "abc__ForcedWstring"). Before that the text alone is the key and the first kind
                // registered wins.
                if (CompilerVersions.GE_V33_1_0)
                {
                    stValPlusType = stVal + "__" + enStringType.ToString();
                }

                int index;
                // Texts are shared: a second node with the same text (and, from V33.1.0 on, the
                // same string kind) maps to the existing entry's index and gets no new variable.
                // Only the first node's id and element position are kept for the declaration.
                if (_dictAllTexts.TryGetValue(stValPlusType, out index))
                {   // an existing text is reused. Type is part of key (append of "__xtype")
                    _dictInfo[btn] = index;
                    return;
                }

                StringInstanceEntry entry = new StringInstanceEntry();
                entry.instance = _namesProv.UniqueName;
                entry.stVal = stVal; // store string independent of type
                entry.sNodeId = btn.IdNumber;
                entry.elemIndexOrID = elemIndexOrID;
                entry.typeofString = enStringType;

                // node is not in dictionary
                _entries.Add(entry);
                _dictInfo[btn] = _entries.Count - 1;
                _dictAllTexts[stValPlusType] = _entries.Count - 1;
            }

            /// <summary>
            /// Creates all necessary declarations for the registered
            /// Visualization elements.
            /// </summary>
            /// <param name="bUnicodeGlobal">
            /// Whether "Global Setting" should use UNICODE (true), or ANSI (false)
            /// </param>
            public IEnumerable<VarInfo> GetDeclarations(bool bUnicodeGlobal)
            {
                foreach (StringInstanceEntry entry in _entries)
                {
                    // Check only neccessary because of CR6918 Unicode
                    bool bUnicode;
                    if (entry.typeofString == StringType.ForcedString)
                    {
                        bUnicode = false;
                    }
                    else if (entry.typeofString == StringType.ForcedWstring)
                    {
                        bUnicode = true;
                    }
                    else
                    {
                        bUnicode = bUnicodeGlobal;
                    }

                    string strType = bUnicode ? "WSTRING" : "STRING";
                    char strIdentifier = bUnicode ? '"' : '\'';

                    // erzeuge die Declaration:
                    // syntax ist : 'varname' : STRING(N) = 'value'; (or WSTRING(n) = "value";)
                    // Der Basisname wurde in AddInstance vergeben
                    int iLength;

                    // With the UTF-8 compile option the declared length is the encoded byte count;
                    // otherwise it is the .NET character count of the text.
                    if (_context.bCompileOptionUTF8)
                    {
                        iLength = GetRelevantStringLength(entry);
                    }
                    else 
                    {
                        iLength = entry.stVal.Length;
                    }
                    
                    string strLength = string.Format("{0}({1})", strType, iLength);
                    VarInfo varInfo = VarInfo.Create();

                    // Positionsinformation fuer Bugfix 8445 (1/3)
                    VisualSourcePosition sourcepos = VisualSourcePosition.GetCompilePositionForElement(entry.elemIndexOrID);
                    sourcepos.AnyGeneratedMethod = true;

                    // In der Hoffnung, dass diese Deklarationsposition einzigartig in diesem Container ist,
                    // wird hier die Type-Node Id an Stelle des Programmfiles-IDNumber genommen (Bugfix8445-Saga; 2/3)
                    sourcepos.TypeNodeId = entry.sNodeId;

                    varInfo.sourceposition = sourcepos;
                    varInfo.type = strLength;
                    varInfo.name = entry.instance;
                    varInfo.vartype = Operator.Constant;
                    // The value is wrapped in double quotes for WSTRING and single quotes for
                    // STRING, matching the quote character chosen above.
                    varInfo.InitValueString = string.Format("{0}{1}{0}", strIdentifier, Utilities.MakeIecString(entry.stVal, bUnicode));

                    // Every string declaration carries no_copy, independent of the compiler
                    // version check applied by AddNoCopyAttribute to other tables.
                    varInfo.AddAttribute("no_copy", null);
                    // hier wird nicht auf die Session zurückgegriffen, was zwar nicht schön ist aber einfacher
                    yield return varInfo;
                }
            }

            #endregion

            /// <summary>
            /// Returns the instance name registered for the given node, or
            /// <code>null</code> if the node has not been added to the table
            /// </summary>
            /// <param name="btn"></param>
            /// <returns></returns>
            public string this[IBasicTypeNode btn]
            {
                get
                {
                    StringInstanceEntry entry = null;
                    if (!_dictInfo.ContainsKey(btn))
                    {
                        return null;
                    }
                    int iKeyVal = _dictInfo[btn];
                    // Entries are never removed, so stored indices stay valid for the lifetime of
                    // the table.
                    System.Diagnostics.Debug.Assert(iKeyVal < _entries.Count);
                    entry = _entries[iKeyVal];
                    if (entry == null)
                    {
                        return null;
                    }
                    return entry.instance;
                }
            }

            /// <summary>
            /// Returns the UTF-8 byte count, not the character count, so multi-byte characters get
            /// enough room in the declared STRING length. For example "Grüße" is 5 characters but 7
            /// bytes, giving STRING(7).
            /// </summary>
            private int GetRelevantStringLength(StringInstanceEntry entry)
            {
                var encoding = new System.Text.UTF8Encoding();

                var strBytesCount = encoding.GetBytes(entry.stVal).Length;

                return strBytesCount;
            }
        }
      
        private class ComplexElemInitInstanceEntry 
        {
            public string variable;
            public string type;
        } // ComplexElemInitInstanceEntry

        /// <summary>
        /// Helper classes to identify a ComplexElement by its ID and CRCIdNumber
        /// </summary>
        private class ComplexElemInitIdentification
        {
            private Guid _elementIdentification;
            private long _lCRCIdNumber;
            
            /// <summary>
            /// Creates a new object of <see cref="ComplexElemInitIdentification"/>
            /// </summary>
            /// <param name="elementIdentification"></param>
            /// <param name="lCRCIdNumber"></param>
            internal ComplexElemInitIdentification(Guid elementIdentification,
                long lCRCIdNumber)
            {
                _elementIdentification = elementIdentification;
                _lCRCIdNumber = lCRCIdNumber;
            }

            internal Guid ElementIdentification
            {
                get
                {
                    return _elementIdentification;
                }
            }

            public override string ToString()
            {
                return string.Format("{0}\t{1}", _elementIdentification, _lCRCIdNumber);
            }

            public override bool Equals(object obj)
            {
                if (obj is ComplexElemInitIdentification)
                {
                    ComplexElemInitIdentification cci = (ComplexElemInitIdentification)obj;
                    // Equality and hashing go through the tab-joined text of the GUID and the CRC
                    // number, so two identifications match exactly when both parts match.
                    return this.ToString().Equals(cci.ToString());
                }
                return false;
            }

            public override int GetHashCode()
            {
                return this.ToString().GetHashCode();
            }
        }

        /// <summary>
        /// Attempts to manages macroinstances for all elements with the 
        /// Attribute "HasComplexInitialization
        /// </summary>
        private class ComplexElemInitInstanceEntryTable
        {
            private ComplexElementInitialization_Base _complexElemInitInfo;
            private IUniqueNameProvider _namesProv;

            private List<ComplexElemInitInstanceEntry> _lstEntries = 
                new List<ComplexElemInitInstanceEntry>();
            private Dictionary<ComplexElemInitIdentification, int> _dictEntries =
                new Dictionary<ComplexElemInitIdentification, int>();

            public ComplexElemInitInstanceEntryTable(IUniqueNameProvider prov,
                ComplexElementInitialization_Base complexInitInfo)
            {
                // Both arguments are required.
                if (complexInitInfo == null)
                    throw new ArgumentNullException("complexInitInfo)");
                if (prov == null)
                    throw new ArgumentNullException("prov");
                _complexElemInitInfo = complexInitInfo;
                _namesProv = prov;
            }

            internal ComplexElemInitInstanceEntry GetComplexElemInitInstanceEntry(
                ComplexElemInitIdentification identification)
            {
                int index = 0;
                if (_dictEntries.TryGetValue(identification, out index))
                {
                    Debug.Assert((index < _lstEntries.Count));
                    return _lstEntries[index];
                }
                else
                {
                    return null;
                }
            }

            public ComplexElemInitInstanceEntry[] this[IVisualElem elem]
            {
                get
                {
                    // return FBInstance names of a concrete element  
                    List<ComplexElemInitInstanceEntry> result = 
                        new List<ComplexElemInitInstanceEntry>();
                    Guid idToSearchFor = elem.Identification;
                    // Scans all entries for the element GUID, so one element can yield several
                    // instances, one per type node CRC. The order follows the dictionary's
                    // enumeration order.
                    foreach (KeyValuePair<ComplexElemInitIdentification, int> kvp 
                        in _dictEntries)
                    {
                        if (kvp.Key.ElementIdentification.Equals(idToSearchFor))
                        {
                            result.Add(_lstEntries[kvp.Value]);
                        }
                    }
                    if (result.Count == 0)
                    {
                        return null;
                    }
                    else
                    {
                        return result.ToArray();
                    }
                }
            }

            public bool HasEntries 
            { 
                get 
                {
                    return (_lstEntries.Count > 0);
                } 
            }

            public void AddEntry(IVisualElem elem, ITypeNode typeNode)
            {
                long lCRCIdNumber = typeNode.CRCIdNumber;
                ComplexElemInitIdentification eci = 
                    new ComplexElemInitIdentification(elem.Identification, 
                    lCRCIdNumber);

                // An element may hold only one initializer per type node CRC; a second one throws.
                System.Diagnostics.Debug.Assert(!_dictEntries.ContainsKey(eci), "Hardcoded Breakpoint");
                if (_dictEntries.ContainsKey(eci))
                {
                    throw new ArgumentException("elem");
                }

                // add instance of the FB that is used for complex element initialization to list
                // and of course generate his/her/its type first
                // Track that in the complexinitinfo here to generate the FB's code 
                // and Typedeclaration at the end.
                string fbName = _complexElemInitInfo.GetFbName(elem, typeNode);
                // When no function block name is returned, nothing is stored, so later lookups for
                // this element and type node return null.
                if (fbName == null) return;
                ComplexElemInitInstanceEntry entry = new ComplexElemInitInstanceEntry();
                entry.variable = _namesProv.UniqueName;
                entry.type = fbName;

                _lstEntries.Add(entry);
                _dictEntries[eci] = _lstEntries.Count - 1;
            }

            // Called after the instance lists are finished.
            // Creates and returns the declarations in IFormatter format.
            public IEnumerable<VarInfo> GetDeclarations()
            {
                foreach (ComplexElemInitInstanceEntry entry in _lstEntries)
                {
                    VarInfo varInfo = VarInfo.Create();
                    varInfo.type = entry.type;
                    varInfo.name = entry.variable;
                    varInfo.vartype = Operator.Constant;

                    yield return varInfo;
                }
            }
        }

        private class NestedElementsTable
        {
            private readonly IUniqueNameProvider _namesProv;
            private readonly ILibraryIdentifiers _idents;
            private readonly CodeGenContext _context;
            private ICodegenerationObjectFactory _factory;

            private readonly List<NestedElementChildInfo> _nestedElems = 
                new List<NestedElementChildInfo>();
            private readonly Dictionary<string, string> _childStructVarCache = 
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public NestedElementsTable(IUniqueNameProvider namesProv, CodeGenContext context)
            {
                Debug.Assert(namesProv != null, "namesProv != null");
                Debug.Assert(context != null, "context != null");
                _namesProv = namesProv;
                _context = context;
                _idents = context.Identifiers;
                _factory = context.ObjectFactory;
            }

            internal void AddNestedElement(IVisualElem5 nestedElem, IVisualElem[] childElems)
            {
                Debug.Assert(nestedElem != null);
                Debug.Assert(childElems != null);
        
                // Each nested element gets its own unique interface array name at registration
                // time.
                _nestedElems.Add(new NestedElementChildInfo(nestedElem, childElems, 
                    _namesProv.UniqueName, GetChildrenStructVarName(nestedElem), _factory, _context.LMHelp));
            }

            internal IEnumerable<NestedElementChildInfo> NestedElementsInfo { get { return _nestedElems; }}

            private ILanguageModelBuilder3 LMBuilder {get { return _context.LMHelp.Builder; }}

            internal IEnumerable<VarInfo> GetDeclarations()
            {
                List<VarInfo> ret = new List<VarInfo>();

                foreach (NestedElementChildInfo nestedChildInfo in _nestedElems)
                {
                    VarInfo varInfo = VarInfo.Create();
                    // Each nested element gets an interface array sized to its children; with
                    // overlay generation it also gets a client object array, an index offset array
                    // and a manager variable, all of the same length.
                    varInfo.type = string.Format("ARRAY[0..{0}] OF {1}", 
                        nestedChildInfo.ChildInstanceNames.Count-1, _idents.Interfaces.IVisualElement);
                    varInfo.name = nestedChildInfo.InterfaceArrayName;
                    varInfo.vartype = Operator.Constant;
                    ret.Add(varInfo);

                    if (Utilities.GenerateOverlayVisu)
                    {
                        varInfo = VarInfo.Create();
                        varInfo.type = string.Format("ARRAY[0..{0}] OF {1}",
                            nestedChildInfo.ChildInstanceNames.Count - 1,
                            _idents.VisuClientObjectIdentifiers.VisuClientObject);
                        varInfo.name = nestedChildInfo.ChildrenClientObjectArrayVarName;
                        varInfo.vartype = Operator.Constant;
                        ret.Add(varInfo);

                        varInfo = VarInfo.Create();
                        varInfo.type = string.Format("ARRAY[0..{0}] OF {1}",
                            nestedChildInfo.ChildInstanceNames.Count - 1,
                            "DINT");
                        varInfo.name = nestedChildInfo.ChildrenElementIndexOffsetArrayVarName;
                        varInfo.vartype = Operator.Constant;
                        ret.Add(varInfo);

                        VarInfo clientMgr = Utilities.CreateClientObjectMgr(
                            nestedChildInfo.ChildrenClientObjectMgrVarName,
                            nestedChildInfo.InterfaceArrayName,
                            nestedChildInfo.ChildInstanceNames.Count,
                            nestedChildInfo.ChildrenClientObjectArrayVarName, 
                            nestedChildInfo.ChildrenElementIndexOffsetArrayVarName,
                            _context, LMBuilder);
                        ret.Add(clientMgr);
                    }
                }

                return ret;
            }

            private string GetChildrenStructVarName(IVisualElem elem)
            {
                string varName;
                // Cached per element type name, ignoring case: all nested elements of one type
                // share the children struct path found in the first one's description tree.
                if (_childStructVarCache.TryGetValue(elem.TypeName, out varName))
                {
                    return varName;
                }

                ITypeNode[] childrenList = Utilities.FindTypeNodesByAttribute(
                    elem.DescriptionTree, "ChildElementsList");

                // A nested element whose description has no ChildElementsList node cannot be
                // generated and is rejected.
                if (childrenList.Length == 0)
                {
                    throw new ArgumentException("An invalid nested element is used");
                }

                varName = childrenList[0].CompletePath;
                _childStructVarCache.Add(elem.TypeName, varName);
                return varName;
            }
        }

        #endregion
    }
}

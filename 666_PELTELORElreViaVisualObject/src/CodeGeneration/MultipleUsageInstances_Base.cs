/*
 * Finds type nodes whose initial values come out the same, so that they can share one generated
 * instance variable. AddInstanceIfNeeded gets a MultipleUsageStructure_Base for each node from a
 * subclass factory. That structure's Init walks the node's members that carry values, stores each
 * member's assignment value under its expression path, and joins names, values and paths into a
 * key. A node whose lookup type and key match a stored structure is mapped to that structure.
 * Otherwise a structure that holds at least one value goes to the subclass's DoAddInstance.
 * GetDeclarations then lists one variable per stored structure, and IsToAssign, GetInstance and
 * GetStyleEntryNames answer for each node from the node-to-structure map.
 */
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    public abstract class MultipleUsageInstances_Base
    {
        /// <summary>
        /// Supplies the instance variable names; each call to AddInstanceIfNeeded that passes the
        /// omit check takes one name from it.
        /// </summary>
        protected IUniqueNameProvider _namesProv;

        protected readonly CodeGenContext _context;

        /// <summary>
        /// Only the context is asserted non-null; the name provider is stored as given.
        /// </summary>
        internal MultipleUsageInstances_Base(IUniqueNameProvider namesprov, CodeGenContext context)
        {
			Debug.Assert(context != null, "context != null");

			_namesProv = namesprov;
            _context = context;
        }

		/// <summary>
		/// Maps tn to a shared or new instance structure. Nodes that are omitted, and nodes whose
		/// structure holds no values, stay unmapped, so IsToAssign returns false for them and
		/// GetInstance throws.
		/// </summary>
		public virtual void AddInstanceIfNeeded(ITypeNode tn)
		{
            if (LanguageModelUtils.MustOmitColumnVarAssign(tn))
            {
                return;
            }

			// The declared type string, which may carry a namespace prefix from the optional types
			// map; it is the type used when a new structure is stored.
			string stType = Utilities.GetTypeWithOptionalNamespacePrefix(tn, _context.OptionalTypesMap);
			string stLookupType = stType;

			// Under this version flag the lookup uses the bare type name, while storing still uses
			// the prefixed stType.
			if (CompilerVersions.LT_V32_2_10)
			{
				stLookupType = tn.Type.Name;
			}

			string stInstanceName;
            if (CompilerVersions.GE_V35_13_10 || (CompilerVersions.GE_V35_12_50 && CompilerVersions.LT_V35_13))
            {
                // fix usage of recently introduced unique names: base name 'GEN_MU_Instance_1' must be too short as UniqueName string each time ends with '_1'
                stInstanceName = _namesProv.UniqueNameWithBaseName("GEN_MU_Instance");
            }
            else
            {
                // A unique name is taken before the code knows whether the structure will be kept,
                // so a name is used up even when an existing instance is reused or the new
                // structure is dropped.
                stInstanceName = _namesProv.UniqueName;
            }

            // create an instance structure for this typenode
            MultipleUsageStructure_Base usInstance = CreateMultipleUsageStructure(tn, stInstanceName);
			
			// check whether an existing instance can be used (inside this type)
			MultipleUsageStructure_Base usAlreadyKnown = this[stLookupType, usInstance.Key];
			// The lookup needs the same type string and the same key string, so two nodes share an
			// instance only when their members' names, values and paths all concatenate to the
			// same text.
			if (usAlreadyKnown != null)
			{
				_typeNode2InstanceMap[tn] = usAlreadyKnown;
			}
			else
			{
				// new instance needed
				MultipleUsageStructure_Base usNew = usInstance;

				// A structure with no recorded variable values has nothing to initialize, so it is
				// neither stored nor mapped.
				if (usNew.Used)
				{
					DoAddInstance(stType, usNew);

					_typeNode2InstanceMap[tn] = usNew;
				}
			}
		}

		/// <summary>
		/// Produces one declaration per stored structure, taking the type from the enumeration over
		/// Types and the name from the structure's instance name.
		/// </summary>
		public IEnumerable<VarInfo> GetDeclarations()
		{
			List<VarInfo> retval = new List<VarInfo>();

            foreach (string stType in this.Types)
			{
                foreach (MultipleUsageStructure_Base mu in this[stType])
                {
                    VarInfo vi = VarInfo.Create();
                    vi.vartype = Operator.VarStat;
                    vi.name = mu.Instance;
                    vi.type = stType;
                    // The declaration kind depends on the version flag: VarInst when it is set,
                    // VarStat otherwise.
                    if (CompilerVersions.GE_V35_16)
                    {
                        vi.vartype = Operator.VarInst;
                    }
                    retval.Add(vi);
                }
			}

			return retval;
		}

		/// <summary>
		/// Subclasses store the new structure under stType; the lookup indexer can only find
		/// structures that were written through its setter.
		/// </summary>
		protected abstract void DoAddInstance(string stType, MultipleUsageStructure_Base mus);
        protected abstract IEnumerable<string> Types { get; }
        protected abstract IEnumerable<MultipleUsageStructure_Base> GetByType(string type);

        /// <summary>
        /// Keyed by the type string joined directly to the structure key, with no separator between
        /// them.
        /// </summary>
        private Dictionary<string, MultipleUsageStructure_Base> _dictKeyToMus = new Dictionary<string, MultipleUsageStructure_Base>();

		/// <summary>
		/// Returns null when no structure is stored for the joined type-plus-key string; the setter
		/// overwrites any earlier entry for that string.
		/// </summary>
		protected MultipleUsageStructure_Base this[string stType, string stKey]
		{
			get
			{
				MultipleUsageStructure_Base mus;
				if (!_dictKeyToMus.TryGetValue(stType + stKey, out mus))
					return null;

				return mus;
			}
			set
			{
				_dictKeyToMus[stType + stKey] = value;
			}
		}
        /// <summary>
        /// Delegates to the subclass's GetByType, which is the source GetDeclarations enumerates.
        /// </summary>
        protected IEnumerable<MultipleUsageStructure_Base> this[string stType]
        {
            get
            {
                return this.GetByType(stType);
            }
        }


		/// <summary>
		/// Several type nodes can map to the same structure when their content matched a structure
		/// stored earlier.
		/// </summary>
		protected Dictionary<ITypeNode, MultipleUsageStructure_Base> _typeNode2InstanceMap = new Dictionary<ITypeNode, MultipleUsageStructure_Base>();

		public bool IsToAssign(ITypeNode tn)
		{
			return _typeNode2InstanceMap.ContainsKey(tn);
		}

		/// <summary>
		/// Throws ArgumentException for a node that AddInstanceIfNeeded did not map; callers can
		/// check IsToAssign first.
		/// </summary>
		public string GetInstance(ITypeNode tn)
		{
			MultipleUsageStructure_Base mus;
			if (!_typeNode2InstanceMap.TryGetValue(tn, out mus))
			{
				throw new ArgumentException("No Instance for Typenode found", "tn");
			}

			return mus.Instance;
		}

		/// <summary>
		/// Returns whatever list the structure's last font-description generation produced. It is
		/// null when no font description was generated.
		/// </summary>
		public List<string> GetStyleEntryNames(ITypeNode tn)
		{
			MultipleUsageStructure_Base mus;
			if (!_typeNode2InstanceMap.TryGetValue(tn, out mus))
			{
				throw new ArgumentException("No Instance for Typenode found", "tn");
			}

			return mus.StyleEntryNames;
		}

        protected abstract MultipleUsageStructure_Base CreateMultipleUsageStructure(ITypeNode tnBase, string stInstanceName);

		/// <summary>
		/// One candidate instance. It holds the path-to-value assignments for a type node's members
		/// and the key built from them.
		/// </summary>
		protected abstract class MultipleUsageStructure_Base
		{
            /// <summary>
            /// Filled through the out parameter of the font-description generator; each generation
            /// replaces the previous list.
            /// </summary>
            private List<string> _styleEntryNames;
			protected readonly string _stInstance;
			private string _stType;
			private string _stKey;

			protected readonly CodeGenContext _context;

			/// <summary>
			/// These generators are static, so every structure of every subclass shares them, and
			/// each use reconfigures them. One serves Init and the other serves IsEquivalentTo, so
			/// that configuring one leaves the other alone.
			/// </summary>
			private static ITypeNodeExpressionGenerator s_InitExpGen;
			private static ITypeNodeExpressionGenerator s_IsEqualExpGen;

			protected abstract IAssignmentValue GetAssignmentValue(IBasicTypeNode tn);

			protected abstract void AssignVariableValue(string instancePath, IAssignmentValue value);

			protected abstract bool TryGetVariableValue(string instancePath, out IAssignmentValue value);

			protected abstract int VariableValueCount { get; }

			/// <summary>
			/// The constructor does not set the key or the type name; both stay null until Init
			/// runs.
			/// </summary>
			public MultipleUsageStructure_Base(ITypeNode tnBase, string stInstanceName, CodeGenContext context)
			{
                if (tnBase == null)
                {
                    throw new ArgumentNullException("tnBase");
                }
                if (stInstanceName == null)
                {
                    throw new ArgumentNullException("stInstanceName");
                }
				Debug.Assert(context != null, "context != null");

                _stInstance = stInstanceName;
                _context = context;
            }

			/// <summary>
			/// True once at least one assignment value has been stored, which means the filtered
			/// walk in Init found a value it could record.
			/// </summary>
			public bool Used 
			{ 
				get 
				{
					return VariableValueCount > 0; 
				}
			}

			public string Key 
			{
				get { return _stKey; }
			}

            public List<string> StyleEntryNames
            {
                get { return _styleEntryNames; }
            }

			/// <summary>
			/// Compares the type name ignoring case, then checks that the filtered member count
			/// equals the stored value count. After that, every member must be a basic node whose
			/// path has a stored value equal to its own. A structured member with a value makes the
			/// result false.
			/// </summary>
			public bool IsEquivalentTo(ITypeNode tnToCheck)
			{
				// type of tnToCheck correct?
				if (String.Compare(_stType, tnToCheck.Type.Name, StringComparison.OrdinalIgnoreCase) != 0)
					return false;

				FlatTypeNodeTreeEnumerator tnEnumToCheck = GetConfiguredTypeNodeEnunmerator(tnToCheck);
				ITypeNodeExpressionGenerator exprGenToCheck = GetConfiguredExpressionGenerator(tnToCheck, false);

                if (tnEnumToCheck.Count != VariableValueCount)
                {
                    return false;
                }

                foreach (ITypeNode tnEmu in tnEnumToCheck)
				{
                    IBasicTypeNode tnValEmu = tnEmu as IBasicTypeNode;
                    if (tnValEmu == null)
                    {
                        return false;
                    }

					// Node has to be set before Expression is read, because the shared generator
					// produces the path of the node it currently holds.
					exprGenToCheck.Node = (ITypeNode)tnValEmu;
					string stStmtIDToCheck = exprGenToCheck.Expression;

                    IAssignmentValue ias;
					if (!this.TryGetVariableValue(stStmtIDToCheck, out ias))
                    {
                        return false;
                    }
                    Debug.Assert(ias != null, "oldValue != null");

                    // Values compare equal only when both have the same runtime type and the same
                    // text, ignoring case.
                    IAssignmentValue ias2 = GetAssignmentValue(tnValEmu);
                    Debug.Assert(ias2 != null, "value != null");

                    if (!this.AreValuesEqual(ias, ias2))
                    {
                        return false;
                    }
				}
				
				return true;
			}

            public string Instance
			{
				get { return _stInstance; }
			}

			/// <summary>
			/// Walks the filtered flat tree of tnRoot, stores one assignment per path and builds
			/// the key. For example, a member named Color with value text 16#FF at path a.Color
			/// appends "Color16#FFa.Color".
			/// </summary>
			protected void Init(ITypeNode tnRoot)
			{
                if (tnRoot == null)
                {
                    throw new ArgumentNullException("tnRoot");
                }

				_stType = tnRoot.Type.Name;

				FlatTypeNodeTreeEnumerator tnEnm = GetConfiguredTypeNodeEnunmerator(tnRoot);
                ITypeNodeExpressionGenerator exprGen = this.GetConfiguredExpressionGenerator(tnRoot, true);

                StringBuilder sBuilder = new StringBuilder(500);
                List<ITypeNode> fontDescIfGenerated = new List<ITypeNode>();

                foreach (ITypeNode tn in tnEnm)
                {
                    IBasicTypeNode tnVal = tn as IBasicTypeNode;

                    exprGen.Node = tn;
					var varQualif = exprGen.Expression;

					// The member name goes into the key for every accepted node, including a node
					// that ends up adding no value.
					sBuilder.Append(tn.Name);

                    if (tnVal != null)
                    {
                        bool bOnlineChangeable = false;
                        // Only the attribute value TRUE, in any letter case, marks the value as
                        // online changeable. That flag becomes the value's Animation setting.
                        if (tnVal.Attributes.HasAttribute("ExpressionAllowed"))
                        {
                            string stAttributeValue = tnVal.Attributes.GetAttributeValue("ExpressionAllowed");
                            if (stAttributeValue.ToUpperInvariant().Equals("TRUE"))
                                bOnlineChangeable = true;
                        }
                        // Once a structured node has produced a font-description block, its direct
                        // basic children are skipped, because that block covers them.
                        if (!fontDescIfGenerated.Contains(tnVal.Parent))
                        {
                            // A named style color is turned into a conditional statement block
                            // rather than a plain value.
                            INamedStyleColor namedStyleColor = tnVal.Value as INamedStyleColor;
                            if (namedStyleColor != null)
                            {
                                string styleColorAssignment = GenerateStyleColorAssignment(namedStyleColor, varQualif);

                                var initStmt = new MultipleUsageInstances_Base.MultipleUsageStructure_Base.InitializationStatement(styleColorAssignment);
                                AssignVariableValue(varQualif, initStmt);

                                sBuilder.Append(styleColorAssignment);
                                sBuilder.Append(varQualif);
                            }
                            else
                            {
                                IAssignmentValue ias = GetAssignmentValue(tnVal);

                                // The any-to-string cast is applied only to values produced by
                                // GetAssignmentValue, never to an InitializationStatement built
                                // here, whose cast method throws.
                                if (ias != null && Utilities.UseAnyStringCast(tnVal))
                                {
                                    ias.InsertAnyToStringCast();
                                }

                                if (ias != null)
                                {
                                    ias.Animation = bOnlineChangeable;
                                    AssignVariableValue(varQualif, ias);
                                    
                                    sBuilder.Append(ias.StringRepresentation);
                                    sBuilder.Append(varQualif);
                                }
                            }
                        }
                    }
                    else
                    {
                        IStructuredTypeNode stn = tn as IStructuredTypeNode;

                        if (stn != null)
                        {
                            // Returns null when the node has no value or the generator produces no
                            // block; in that case nothing is recorded.
                            string fontDescInit = GenerateFontDescriptionInitializationIf(stn, exprGen);
                            if (fontDescInit != null)
                            {
                                MultipleUsageInstances_Base.MultipleUsageStructure_Base.InitializationStatement initStmt = new MultipleUsageInstances_Base.MultipleUsageStructure_Base.InitializationStatement(fontDescInit);
                                this.AssignVariableValue(varQualif, initStmt);

                                sBuilder.Append(fontDescInit);
                                sBuilder.Append(varQualif);

                                // Adding the node here makes its children match the Parent check
                                // above and be skipped.
                                fontDescIfGenerated.Add(stn);
                            }
                        }
                    }
				}

				// The key is empty when no accepted node contributes; two such structures of the
				// same type then produce the same key.
				_stKey = sBuilder.ToString();
			}

            private string GenerateFontDescriptionInitializationIf(IStructuredTypeNode stn, ITypeNodeExpressionGenerator exprGen)
            {
                Debug.Assert(exprGen != null, "exprGen != null");

                IStructuredTypeNodeHasValue stnWithVal = stn as IStructuredTypeNodeHasValue;
                if (stnWithVal != null && stnWithVal.Value != null)
                {
                    exprGen.Node = stn;
                    // The path is rooted at the instance placeholder. When the expression is
                    // empty, the trailing dot is removed, which leaves just "$$$".
                    string stStmtInstPath = "$$$." + exprGen.Expression;
                    if (stStmtInstPath.EndsWith("."))
                    {
                        stStmtInstPath = stStmtInstPath.Substring(0, stStmtInstPath.Length - 1);
                    }

                    var stIfDecl = TextualLanguageModelUtils.GenerateFontDescriptionInitializationIf(stn, _context, stStmtInstPath, out _styleEntryNames);
                    if (stIfDecl != null)
                    {
                        return stIfDecl;
                    }
                }

                return null;
            }
            
            /// <summary>
            /// Two null values count as equal, and exactly one null counts as unequal.
            /// </summary>
            private bool AreValuesEqual(MultipleUsageInstances_Base.MultipleUsageStructure_Base.IAssignmentValue val1, MultipleUsageInstances_Base.MultipleUsageStructure_Base.IAssignmentValue val2)
            {
                if (val1 == null && val2 == null)
                {
                    return true;
                }

                if ((val1 == null && val2 != null) || (val1 != null && val2 == null))
                {
                    return false;
                }

                Debug.Assert(val1 != null && val2 != null);

                if (val1.GetType() != val2.GetType())
                {
                    return false;
                }

                return val1.StringRepresentation.Equals(val2.StringRepresentation, StringComparison.OrdinalIgnoreCase);
            }

            protected interface IAssignmentValue
            {
                string StringRepresentation { get; }
                void InsertAnyToStringCast();
                bool Animation { get; set; }
            }

            /// <summary>
            /// A literal statement whose "$$$" placeholder is replaced by the real instance name
            /// when the statement is emitted.
            /// </summary>
            protected class InitializationStatement : IAssignmentValue
            {
                public const string INSTANCE_PLACEHOLDER = "$$$";

                private readonly string _stStmt;

                public InitializationStatement(string stStmt)
                {
                    Debug.Assert(stStmt != null, "stStmt != null");

                    _stStmt = stStmt;
                }

                /// <summary>
                /// Replaces every occurrence of the placeholder.
                /// </summary>
                public string ReplacedStmt(string stInst)
                {
					Debug.Assert(stInst != null, "stInst != null");

					return _stStmt.Replace(INSTANCE_PLACEHOLDER, stInst);
                }

                public bool Animation { get; set; }

                public string StringRepresentation 
                { 
                    get 
                    { 
                        return this._stStmt; 
                    } 
                }

                public void InsertAnyToStringCast()
                {
                    throw new InvalidOperationException("Call to InsertAnyToStringCast is not expected on InitializationStatement");
                }
            }

            /// <summary>
            /// Builds a block that assigns the style color when its symbol is defined. Otherwise it
            /// emits the missing-entry warning and assigns the fallback as a 16# hexadecimal
            /// literal.
            /// </summary>
            private string GenerateStyleColorAssignment(INamedStyleColor namedStyleColor, string stIecMemberName)
            {
                string stStyleColorVar = "$$$." + stIecMemberName;

				string stBlend = StylesNamedObjectsHelper.GetNamedObjectIdentifier(namedStyleColor.CanonicalName, true);
				string stDefinedSymbol = stBlend;
				// A color that is not fully opaque is ANDed with a mask that holds its alpha in
				// the top byte and all ones below it. For example, A=128 gives 0x80FFFFFF, written
				// as "2164260863 AND symbol". The defined check still uses the unmasked symbol.
				if (namedStyleColor.OriginalColor.A < 255)
				{
					UInt32 uiMask = namedStyleColor.OriginalColor.A;
					uiMask <<= 24;
					uiMask |= 0xFFFFFF;
					stBlend = String.Format("{0} AND {1}", uiMask.ToString(), stBlend);
				}

                string stPrologPragmas = string.Empty;
                string stEpilogPragmas = string.Empty;

                if (_context.CheckImplicitOnPragmaNeeded())
                {
                    stPrologPragmas = "{implicit on}" + Environment.NewLine;
                }
                if (_context.CheckImplicitOffPragmaNeeded())
                {
                    stEpilogPragmas = "{implicit off}" + Environment.NewLine;
                }

				string stWarning = TextualLanguageModelUtils.GetStyleEntryNotExistingWarning(namedStyleColor);

				// Format slots: 0 is the prolog, 1 is the target, 2 is the symbol tested, 3 is the
				// value assigned when it is defined, 4 is the fallback, 5 is the warning and 6 is
				// the epilog. Doubled braces produce literal braces.
				string stIfStmt = String.Format("\r\n{0}\r\n{{IF defined (variable:{2})}}\r\n\t{1} := {3};\r\n{{ELSE}}\r\n\t{5}\r\n\t{1} := 16#{4:X};\r\n{{END_IF}}\r\n{6}\r\n",
					stPrologPragmas, stStyleColorVar, stDefinedSymbol, stBlend, namedStyleColor.FallbackValue, stWarning, stEpilogPragmas);
				return stIfStmt;
			}
			
			/// <summary>
			/// Creates each shared generator once, on first use. GenerateUpToTypeName is set again
			/// on every call, so the paths it generates are relative to the given root's type.
			/// </summary>
			private ITypeNodeExpressionGenerator GetConfiguredExpressionGenerator(ITypeNode tnRoot, bool bInit)
			{
                ITypeNodeExpressionGenerator retval = null;
                if (bInit)
                {
                    if (s_InitExpGen == null)
                    {
                        s_InitExpGen = APEnvironment.CreateExpressionGenerator();
                    }
                    retval = s_InitExpGen;
                }
                else
                {
                    if (s_IsEqualExpGen == null)
                    {
                        s_IsEqualExpGen = APEnvironment.CreateExpressionGenerator();
                    }
                    retval = s_IsEqualExpGen;
                }
				
                retval.GenerateUpToTypeName = tnRoot.Type.Name;
                
                return retval;
			}

            /// <summary>
            /// Each call creates a new enumerator, so the counting and walking in IsEquivalentTo
            /// and Init each start fresh.
            /// </summary>
            private FlatTypeNodeTreeEnumerator GetConfiguredTypeNodeEnunmerator(ITypeNode tnRoot)
            {
                FlatTypeNodeTreeEnumerator tnEnm = new FlatTypeNodeTreeEnumerator(tnRoot);
                tnEnm.FilterCondition = new TNFilter();
                return tnEnm;
            }

            /// <summary>
            /// Accepts basic nodes whose value is non-null with non-empty text, and structured
            /// nodes that have a non-null value. Every other node is rejected.
            /// </summary>
            private class TNFilter : ITypeNodeFilterCondition
            {
                public bool Accepts(ITypeNode tn)
                {
                    IBasicTypeNode tnVal = tn as IBasicTypeNode;
                    if (tnVal != null)
                    {
                        return tnVal.Value != null && tnVal.Value.ToString().Length > 0;
                    }

					IStructuredTypeNodeHasValue sntVal = tn as IStructuredTypeNodeHasValue;
					if (sntVal != null)
					{
						return sntVal.Value != null;
					}
                    return false;
                }
            }
        }
	}
}

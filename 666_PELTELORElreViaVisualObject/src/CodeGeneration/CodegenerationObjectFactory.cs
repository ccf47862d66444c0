/*
 * Supplies small helpers for visualization code generation, most of them holding names or values
 * that other generators read. NestedElementChildInfo gathers a nested element's child instance
 * names and ids, and gets its id collector from the factory under a variable name built from the
 * interface array name. FlatTypeNodeTreeEnumerator flattens a type node tree depth first into an
 * array once, then gives out independent copies for each enumeration. The input utility decides
 * from a basic type node's value whether it should trigger animation. The remaining classes are
 * fixed member names and plain name holders for generated function block code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    #region internal utility classes

    /// <summary>
    /// Subclasses turn the collected element ids into initialization code for the variable named in
    /// the constructor; ids are kept in the order added, duplicates included.
    /// </summary>
    internal abstract class VisuBlobElemIdInitialization_Base
    {
        protected string _stVarName;
        protected List<int> _ElemIds = new List<int>();

        /// <summary>
        /// The name must be non-empty; this is checked only in debug builds.
        /// </summary>
        public VisuBlobElemIdInitialization_Base(string varName)
        {
            Debug.Assert(!string.IsNullOrEmpty(varName));
            _stVarName = varName;
        }

        /// <summary>
        /// True until the first AddElemId call.
        /// </summary>
        public bool Empty { get { return _ElemIds.Count == 0; } }

        public void AddElemId(int nId)
        {
            _ElemIds.Add(nId);
        }
    }

    /// <summary>
    /// Captures, for one nested element, the names its generated code uses for its children:
    /// instance names, interface array, structure variable and several arrays derived from the
    /// interface array name.
    /// </summary>
    internal class NestedElementChildInfo
    {
        private IVisualElem5 _nestedElem;
        private List<string> _lstChildInstanceNames = new List<string>();
        private string _stChildItfArrayName;
        private string _stChildStrucVarName;
        private VisuBlobElemIdInitialization_Base blobinitElemIds;
        private int _iArraySize;
        private List<IExpression> _initValues;

        /// <summary>
        /// All four reference arguments are required, and a null throws ArgumentNullException;
        /// factory is only asserted.
        /// </summary>
        public NestedElementChildInfo(IVisualElem5 nestedElem, IVisualElem[] childElems, string stChildItfArrayName, string stChildStrucVarName, ICodegenerationObjectFactory factory, LanguageModelHelper LMHelp)
        {
            if (nestedElem == null)
                throw new ArgumentNullException("nestedElem");
            if (childElems == null)
                throw new ArgumentNullException("childElems");
            if (stChildStrucVarName == null)
                throw new ArgumentNullException("stChildStrucVarName");
            if (stChildItfArrayName == null)
                throw new ArgumentNullException("stChildItfArrayName");
            Debug.Assert(factory != null, "");
            _nestedElem = nestedElem;
            _stChildItfArrayName = stChildItfArrayName;
            _stChildStrucVarName = stChildStrucVarName;

            // ChildrenElemIdsVarName depends on _stChildItfArrayName, so this call must stay after
            // that field is assigned.
            blobinitElemIds = factory.CreateBlobElemIdInit(ChildrenElemIdsVarName);

            // Every child contributes its instance name, but only children that are IVisualElem6
            // contribute an id, so the two collections can differ in length.
            foreach (IVisualElem child in childElems)
            {
                _lstChildInstanceNames.Add(child.InstanceName);
                if (child is IVisualElem6)
                    blobinitElemIds.AddElemId(((IVisualElem6)child).Id);
            }
            // Below this profile version no tab order data is built, so TabOrderArrayInitVals
            // stays null and TabOrderArraySize stays 0.
            if (VisualizationProfileVersions.GE_V35_16)
            {
                // Fills _iArraySize through the out parameter together with the initial values.
                _initValues = Utilities.CreateTabOrderInitVals(childElems, LMHelp, out _iArraySize);
            }
        }

        public VisuBlobElemIdInitialization_Base BlobInitElemIds { get { return blobinitElemIds; } }

        public ICollection<string> ChildInstanceNames { get { return _lstChildInstanceNames; } }

        public string InterfaceArrayName
        {
            get { return _stChildItfArrayName; }
        }

        public IVisualElem NestedElement
        {
            get { return _nestedElem; }
        }

        public string ChildrenStructureVarName
        {
            get { return _stChildStrucVarName; }
        }

        /// <summary>
        /// For an interface array name "Childs" this gives "ChildsElemIdArray"; the next three
        /// properties append their suffix the same way.
        /// </summary>
        public string ChildrenElemIdsVarName
        {
            get { return _stChildItfArrayName + "ElemIdArray"; }
        }

        public string ChildrenClientObjectArrayVarName
        {
            get { return _stChildItfArrayName + "ClientObjectArray"; }
        }

        public string ChildrenElementIndexOffsetArrayVarName
        {
            get { return _stChildItfArrayName + "ElementIndexOffsetArray"; }
        }

        public string ChildrenClientObjectMgrVarName
        {
            get { return _stChildItfArrayName + "ClientObjectMgr"; }
        }

        public string ChildrenTabOrderIdsVarName
        {
            // Unlike the other derived names this one inserts an underscore, e.g.
            // "Childs_TabOrderIdArray".
            get { return _stChildItfArrayName + "_TabOrderIdArray"; }
        }

        public int TabOrderArraySize
        {
            get { return _iArraySize; }
        }

        public List<IExpression> TabOrderArrayInitVals
        {
            get { return _initValues; }
        }
    }

    /// <summary>
    /// Enumerates a tree of typenodes flat and optionally using a filter.
    /// Could also be created working only with one ITypeNode instead of a complete tree.
    /// </summary>
    internal class FlatTypeNodeTreeEnumerator : System.Collections.IEnumerable
    {
        /// <summary>
        /// Exactly one of _TypeNodeTree and _tn is set, depending on the constructor used.
        /// </summary>
        private ITypeNodeTree _TypeNodeTree;
        private ITypeNode _tn;
        private ITypeNodeFilterCondition _Filter;
        /// <summary>
        /// Built lazily on the first GetEnumerator call and reused afterwards; it captures the
        /// filter in effect at that moment.
        /// </summary>
        System.Collections.IEnumerator _enum;

        public FlatTypeNodeTreeEnumerator(ITypeNodeTree tnt)
        {
            _TypeNodeTree = tnt;
        }

        public FlatTypeNodeTreeEnumerator(ITypeNode tn)
        {
            _tn = tn;
        }

        /// <summary>
        /// Has to be set before the first GetEnumerator or Count call, because later changes do not
        /// reach the cached enumerator.
        /// </summary>
        public ITypeNodeFilterCondition FilterCondition
        {
            get { return _Filter; }
            set { _Filter = value; }
        }

        /// <summary>
        /// Counts the nodes that passed the filter, not every node in the tree.
        /// </summary>
        public int Count
        {
            get { return ((TypeNodeEnumerator)GetEnumerator()).Count; }
        }

        /// <summary>
        /// Each call returns a fresh copy positioned before the first node, so separate or nested
        /// foreach loops do not disturb each other.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            if (_enum == null)
                _enum = CreateEnumerator();

            return ((TypeNodeEnumerator)_enum).CreateCopy();
        }

        /// <summary>
        /// A tree set at construction wins over a single node; with neither set this throws
        /// InvalidOperationException.
        /// </summary>
        private System.Collections.IEnumerator CreateEnumerator()
        {
            if (_TypeNodeTree != null)
            {
                return new TypeNodeEnumerator(_TypeNodeTree.TypeNodes, _Filter);
            }
            if (_tn != null)
            {
                return new TypeNodeEnumerator(_tn, _Filter);
            }
            throw new InvalidOperationException("no typenode set to enumerate");
        }

        /// <summary>
        /// Holds a precomputed flat array of the accepted nodes; enumeration just steps an index
        /// through it.
        /// </summary>
        class TypeNodeEnumerator : System.Collections.IEnumerator
        {
            private int m_iCurrentIndex = 0;
            private ITypeNode[] m_allNodesFlat;
            private ITypeNodeFilterCondition _Filter;

            public TypeNodeEnumerator(ITypeNode[] typenodeRoots, ITypeNodeFilterCondition filter)
            {
                _Filter = filter;
                Init(typenodeRoots);
            }
            public TypeNodeEnumerator(ITypeNode typenode, ITypeNodeFilterCondition filter)
                : this(new ITypeNode[] { typenode }, filter)
            {
            }
            
            public TypeNodeEnumerator(ITypeNode[] typenodeRoots)
                : this(typenodeRoots, null)
            {
            }
            
            public TypeNodeEnumerator(ITypeNode typenode)
                : this(typenode, null)
            {
            }

            #region public methods

            public int Count
            {
                get { return m_allNodesFlat.Length; }
            }

            /// <summary>
            /// The shallow clone shares the flat node array but has its own index, which is reset
            /// here.
            /// </summary>
            public TypeNodeEnumerator CreateCopy()
            {
                TypeNodeEnumerator copy = (TypeNodeEnumerator)MemberwiseClone();
                copy.Reset();
                return copy;
            }
            #endregion

            #region private methods

            /// <summary>
            /// The tree is flattened once, up front; the initial capacity of twice the root count
            /// is only a starting size for the list.
            /// </summary>
            private void Init(ITypeNode[] typenodes)
            {
                Debug.Assert(typenodes != null, "this case is not handled");
                System.Collections.ArrayList list = new System.Collections.ArrayList(typenodes.Length * 2);
                foreach (ITypeNode typenode in typenodes)
                {
                    AddNodesToList(list, typenode);
                }
                m_allNodesFlat = new ITypeNode[list.Count];
                list.CopyTo(m_allNodesFlat, 0);
                Reset();
            }

            #endregion

            #region Implementation of IEnumerator

            public void Reset()
            {
                // Minus one puts the position before the first element, so the first MoveNext
                // lands on index 0.
                m_iCurrentIndex = -1;
            }

            public object Current
            {
                get
                {
                    return m_allNodesFlat[m_iCurrentIndex];
                }
            }

            public bool MoveNext()
            {
                m_iCurrentIndex++;
                return m_iCurrentIndex < m_allNodesFlat.Length;
            }
            #endregion

            /// <summary>
            /// Depth-first pre-order: root A with children B and C, where B has child D, yields A,
            /// B, D, C. A node the filter rejects is left out but its children are still visited,
            /// so rejecting B yields A, D, C.
            /// </summary>
            private void AddNodesToList(System.Collections.ArrayList al, ITypeNode tnRoot)
            {
                if (tnRoot != null)
                {
                    if (_Filter == null || _Filter.Accepts(tnRoot))
                        al.Add(tnRoot);

                    foreach (ITypeNode node in tnRoot)
                    {
                        AddNodesToList(al, node);
                    }
                }
            }
        }
    }

    internal static class InputVariableConfiguredUtitlity
    {
        /// <summary>
        /// Non-empty strings, expressions, converted variables, text list enumerations and font
        /// size objects all count as triggering; a null value or a node that does not accept
        /// expressions never does.
        /// </summary>
        public static bool NodeTriggersAnimation(IBasicTypeNode node, bool throwIfUnexpectedType, IComplexInput[] complexInputs)
        {
            // Null throws ArgumentNullException; the other arguments are not checked.
            if (node == null)
                throw new ArgumentNullException("node");
            if (!node.AcceptsExpression)
                return false;
            if (node.Value == null)
                return false;

            if (node.Value is string)
            {
                // On newer compiler versions the placeholder text triggers animation only if a
                // Toggle or Tap input exists; any other non-empty string triggers it. Older
                // versions accept any non-empty string.
                if (CompilerVersions.GE_V35_8)
                {
                    string stVal = (string)node.Value;
                    if (string.IsNullOrEmpty(stVal))
                        return false;
                    if ("<toggle/tap variable>".Equals(stVal))
                        return InputVariableConfiguredUtitlity.ToggleTapVarConfigured(complexInputs);
                    return true;
                }
                else
                {
                    return ((string)node.Value).Length > 0;
                }
            }
            else if (node.Value is IExpression)
            {
                return true;
            }
            else if (node.Value is IVariableWithConversion)
            {
                return true;
            }
            else if (node.Value is PELTELOR.ElreVia.TextList.ITextListEnumerationInfo)
            {
                return true;
            }
            else if (node.Value is IFontSizeObject)
            {
                // tricky, in previous implementations IFontSizeObject was not part of this method
                // so first (initial) initialisation of Font size with a variable not triggered animation and leaved default value in visualization
                // but later setting a variable value now trigger animation, so now same functionality as otheres
                return true;
            }
            else if (throwIfUnexpectedType)
            {
                // Reached only for an unhandled value type when the caller asked for an exception;
                // otherwise such values return false.
                throw new ArgumentException("node", "Unexpected type of Value in BasicTypeNode: " + node.Value.GetType());
            }
            return false;
        }

        /// <summary>
        /// Matches input names exactly and case-sensitively; null or empty input arrays give false.
        /// </summary>
        public static bool ToggleTapVarConfigured(IComplexInput[] complexInputs)
        {
            if (complexInputs != null)
            {
                foreach (IComplexInput input in complexInputs)
                {
                    if ("Toggle".Equals(input.Name)
                        || "Tap".Equals(input.Name))
                        return true;
                }
            }
            return false;
        }
    } 
    #endregion

    /// <summary>
    /// Ties one signature to the generator so that callers only pass the base name.
    /// </summary>
    internal class UniqueSignatureVariables
    {
        private string _stSign;
        private UniqueIdentifierGenerator _uidgen;

        /// <summary>
        /// Generator and signature must be non-null and the signature non-empty; this is asserted
        /// only in debug builds.
        /// </summary>
        public UniqueSignatureVariables(UniqueIdentifierGenerator uidgen, string stSign)
        {
            Debug.Assert(uidgen != null && stSign != null && stSign.Length > 0, "Invalid usage of UniqueSignatureIdInfo");
            _stSign = stSign;
            _uidgen = uidgen;
        }

        public string GetUniqueVarname(string stBase)
        {
            return _uidgen.GetUniqueVariableName(_stSign, stBase);
        }
    }

    /// <summary>
    /// Generated code uses these strings verbatim as member names, so editing one changes the
    /// identifier that gets emitted.
    /// </summary>
    internal static class VisuFbBaseClassMember
    {
        // internal structure of base class member variable names
        internal static string SizeX
        {
            get { return "m_base_sizeX"; }
        }

        internal static string SizeY
        {
            get { return "m_base_sizeY"; }
        }

        internal static string StaticSizeX
        {
            get { return "m_base_sizeStaticX"; }
        }

        internal static string StaticSizeY
        {
            get { return "m_base_sizeStaticY"; }
        }

        internal static string ElemArrayPtr
        {
            get { return "m_base_ptElemArray"; }
        }

        internal static string ElemArrayCount
        {
            get { return "m_base_elemArrayCount"; }
        }
        internal static string ElemIdArrayPtr
        {
            get { return "m_base_ptElemIdArray"; }
        }
        internal static string ElemIdArrayCount
        {
            get { return "m_base_elemIdArrayCount"; }
        }

        internal static string TextTranslator
        {
            get { return "m_base_itfTextTranslator"; }
        }


        internal static string ClientDataPtr
        {
            get { return "_pCurrentClientData"; }
        }

        internal static string VisParent
        {
            get { return "_visParent"; }
        }

        internal static string ItfVisualization
        {
            get { return "_itfVisualization"; }
        }

        internal static string BackgroundClientIndexVar
        {
            get { return "_iBackgroundVarClientIndex"; }
        }

        internal static string TabOrderIdArrayPtr
        {
            get { return "m_base_tabOrderIdArray"; }
        }

        internal static string TabOrderIdArrayCount
        {
            get { return "m_base_tabOrderIdArrayCount"; }
        }
        internal static string NameSpacePtr
        {
            get { return "m_base_ptNamespace"; }
        }
    }

    /// <summary>
    /// Plain holder for generated variable names; each field stays null until a caller assigns it.
    /// </summary>
    internal class GeneratedVisuFbVariables
    {
        public string InitializationVar;
        public string NamespaceVar;
        public string VisuFlagsInternal;
        public string FramesCountArrayVar;
        public string FrameVisuIndex;
        internal string FrameVisuStartIndex;
        internal string FrameVisuEndIndex;
        internal string ShapeArrayVar;
        internal string ShapeArrayVarSize;
        public string UpdateCalledVar;
    }
}

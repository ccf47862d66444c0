using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// This class provides caching support for the project's and libraries' PCCs, signatures, devices and SVNodes.
    /// Additionally, it has some helper functions to check on Pou inheritance or type hierarchies.
    /// </summary>
    public class InputAssistantScope
    {
        #region fields

        private readonly LDictionary<string, LibraryScope> _htLibScopes = new LDictionary<string, LibraryScope>();
        private readonly LDictionary<Tuple<int, Guid>, List<ISignature>> _htSubSignatures = new LDictionary<Tuple<int, Guid>, List<ISignature>>();
        private readonly LDictionary<Tuple<int, Guid, Guid>, IVariable2[]> _htAllVariables = new LDictionary<Tuple<int, Guid, Guid>, IVariable2[]>();
        private readonly LDictionary<string, int> _htProjectHandles = new LDictionary<string, int>();
        private readonly LDictionary<string, KeyValuePair<ISignature, IPreCompileContext>> _htSignatures = new LDictionary<string, KeyValuePair<ISignature, IPreCompileContext>>();
        private readonly LDictionary<long, string> _htResolvedLibraries = new LDictionary<long, string>();
        private readonly LDictionary<ILibManItem, ILibManItem[]> _htLibDependencies = new LDictionary<ILibManItem, ILibManItem[]>();
        private readonly Dictionary<string, IPreCompileContext> _htPccLibs = new Dictionary<string, IPreCompileContext>();

        private int _nProjectHandle = -1;
        private Guid _objectGuid = Guid.Empty;
        private IList<Guid> _liAppGuids = new LList<Guid>();
        private Dictionary<int, IStructuredView> _structuredViews = new Dictionary<int, IStructuredView>();

        private LDictionary<IPreCompileContext, IAPreCompileContext> _htRelevantPccs;
        private LDictionary<IPreCompileContext, IAPreCompileContext> _htAllPccs;
        private LDictionary<string, ILibManItem> _htLibManItems;

        #endregion

        #region constructors
        /// <summary>
		/// Constructor for the InputAssistant plugin scope.
		/// </summary>
		/// <param name="nProjectHandle">The opened project, where the InputAssistant is called.</param>
		/// <param name="objectGuid">The object, where the InputAssistant is called - if that is a pou, it is added to the relevant globalLibraryScopes - and so to the relevantSignatures.</param>
        public InputAssistantScope(int nProjectHandle, Guid objectGuid)
        {
            Inialize(nProjectHandle, objectGuid, null);
        }
        public InputAssistantScope(int nProjectHandle, Guid objectGuid, IList<Guid> appGuids)
        {
            Inialize(nProjectHandle, objectGuid, appGuids);
        }

        /// <summary>
        /// Project handle, object guid and application guids must be set before the two calls
        /// below, because both receive this partly built scope and may read them back.
        /// </summary>
        internal void Inialize(int nProjectHandle, Guid objectGuid, IList<Guid> liAppGuids)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _liAppGuids = liAppGuids;

            _htRelevantPccs = InputAssistantDialog.GetPreCompileContexs(this);
            _htLibManItems = Common.GetLibManItems(this, true);

            // preCompileContext may contain: project pcc
            IPreCompileContext[] preCompileContext = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).AllPreCompileContexts(true, true);
            _htAllPccs = new LDictionary<IPreCompileContext, IAPreCompileContext>();
            foreach (IPreCompileContext pcc in preCompileContext)
            {
                if (!_htAllPccs.ContainsKey(pcc))
                {
                    _htAllPccs[pcc] = new IAPreCompileContext(pcc);
                }

                // fill helper dict for findSignatureOfTypeName
                string stLibPath = pcc.LibraryPath.ToUpperInvariant();
                // Keys are upper-cased library paths, so GetPCCByLibraryPath finds a context only
                // when the caller also passes the path in upper case. When several contexts share
                // a path, the first one listed keeps the entry.
                if (!string.IsNullOrEmpty(stLibPath) && !_htPccLibs.ContainsKey(stLibPath)) { _htPccLibs.Add(stLibPath, pcc); }
            }

            // One scratch cache is shared by all LibraryScope constructions and emptied before
            // each library. A context visited while building one library therefore does not
            // suppress it while building the next.
            LDictionary<string, object> visitedPccCache = new LDictionary<string, object>();
            foreach (string stLibraryPath in _htLibManItems.Keys)
            {
                if (_htLibScopes.ContainsKey(stLibraryPath))
                {
                    continue;
                }

                // clear for every lib (method's local cache only)
                visitedPccCache.Clear();
                LibraryScope libScope = new LibraryScope(_htLibManItems[stLibraryPath], this, visitedPccCache);
                // A library whose scope has no precompile context is never registered. Later
                // lookups by that path, through FindLibraryScope or FindSignature, then return
                // null.
                if (libScope.PCC != null)
                {
                    _htLibScopes.Add(stLibraryPath, libScope);
                }
            }
        }

        /// <summary>
        /// Gets the project handle, the dialog was opened for.
        /// </summary>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// Gets the guid of the selected object, the dialog was opened for.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Gets the list of the selected application guids, the dialog was opened for.
        /// </summary>
        public IList<Guid> AppGuids
        {
            get { return _liAppGuids; }
        }
        /// <summary>
        /// Gets the relevant preCompilecontexts - only containing the pccs of the project and the direct project libarries.
        /// </summary>
        public LDictionary<IPreCompileContext, IAPreCompileContext> RelevantPreCompileContexts
        {
            get { return _htRelevantPccs; }
        }

        /// <summary>
        /// Gets all preCompileContexts.
        /// </summary>
        public LDictionary<IPreCompileContext, IAPreCompileContext> AllPreCompileContexts
        {
            get { return _htAllPccs; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the pcc with the given library path.
        /// </summary>
        public IPreCompileContext GetPCCByLibraryPath(string stLibraryPath)
        {
            // The lookup is an exact, case-sensitive key match against the upper-cased keys filled
            // in Inialize.
            if (_htPccLibs.ContainsKey(stLibraryPath))
            {
                return _htPccLibs[stLibraryPath];
            }
            return null;
        }
        /// <summary>
		/// Gets the dependencies of the given lib man item.
		/// </summary>
		public ILibManItem[] GetDependencies(ILibManItem libManItem)
        {
            // The cache is keyed by the item reference, and whatever GetDependencies returns is
            // stored, null included. Each item is queried only once for the lifetime of this
            // scope.
            if (_htLibDependencies.ContainsKey(libManItem))
            {
                return _htLibDependencies[libManItem];
            }

            ILibManItem[] liLibManItems = libManItem.GetDependencies();

            _htLibDependencies[libManItem] = liLibManItems;
            return liLibManItems;
        }
        /// <summary>
        /// Gets the svnode for the given signature in the given context.
        /// </summary>
        /// <returns></returns>
        public ISVNode GetSVNode(ISignature signature, ISignature signParent = null)
        {
            Debug.Assert(signature != null);

            ISVNode svNode = null;
            // A "show-toplevel" signature gets a free-standing SVNode built from its name and
            // guid. No project or structured view is consulted, and the parent node is built the
            // same way when signParent is given.
            if (signature.HasAttribute("show-toplevel"))
            {
                ISVNode parentSvNode = null;
                if (signParent != null)
                {
                    parentSvNode = new SVNode(signParent.OrgName, signParent.ObjectGuid, null);
                }
                svNode = new SVNode(signature.OrgName, signature.ObjectGuid, parentSvNode as SVNode /*ParentSvNode*/);
            }
            else
            {
                int nProjectHandle = GetProjectHandle(signature);
                // -1 means no open project matched the signature's library path (see
                // GetProjectHandle), so there is no tree to search.
                if (nProjectHandle == -1)
                {
                    return null;
                }
                svNode = GetSVNode(nProjectHandle, signature.ObjectGuid);
                if (svNode == null)
                {
                    // Falls back to the message guid when the object guid has no node in either
                    // tree.
                    svNode = GetSVNode(nProjectHandle, signature.MessageGuid);
                }
            }
            return svNode;
        }
        /// <summary>
        /// Gets an SVNode for a given project handle and guid - normally called by the more complex function with signatures.
        /// </summary>
        private ISVNode GetSVNode(int nProjectHandle, Guid objectGuid)
        {
            IStructuredView sv = null;

            // Only the device view is cached per project handle. The POU view below is fetched
            // again on every call.
            if (_structuredViews.ContainsKey(nProjectHandle))
            {
                sv = _structuredViews[nProjectHandle];
            }
            else
            {
                sv = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, Common.GUID_SVDEVICES);
                _structuredViews.Add(nProjectHandle, sv);
            }
            Debug.Assert(sv != null);

            // search in device tree
            ISVNode svNodeDev = sv.GetNode(objectGuid);
            if (svNodeDev != null)
            {
                ISVNode parent = svNodeDev;
                // A device-tree node is returned straight away only if some ancestor is a folder.
                // Otherwise the POU tree gets a chance first.
                while ((parent = parent.Parent) != null)
                {
                    if (parent.IsFolder)
                    {
                        return svNodeDev;
                    }
                }
            }

            // search in pou tree
            sv = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, Common.GUID_SVPOUS);
            Debug.Assert(sv != null);

            ISVNode svNodePou = sv.GetNode(objectGuid);
            if (svNodePou != null)
			{
				ISVNode parent = svNodePou;
                while ((parent = parent.Parent) != null)
                {
                    if (parent.IsFolder)
                    {
                        return svNodePou;
                    }
                }
			}

			// Neither node has a folder ancestor: the device node is preferred when it exists,
			// otherwise the POU node, which may be null.
			if(svNodeDev == null)
            {
                return svNodePou;
            }

            return svNodeDev;
        }
        /// <summary>
        /// Gets the Icon for a given signature.
        /// </summary>
        /// <returns></returns>
        public Icon GetIcon(ISignature sign)
        {
            return GetIcon(GetProjectHandle(sign), sign.ObjectGuid);
        }
        /// <summary>
        /// Gets the Icon for a given svnode.
        /// </summary>
        /// <returns></returns>
        public Icon GetIcon(ISVNode svNode)
        {
            return GetIcon(svNode.ProjectHandle, svNode.ObjectGuid);
        }

        /// <summary>
        /// Gets the Icon in a given project with a given guid.
        /// </summary>
        /// <returns></returns>
        private Icon GetIcon(int nProjectHandle, Guid objectGuid)
        {
            try
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                {
                    return null;
                }
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                Debug.Assert(metaObj != null);
                // The icon is first requested with the flag false. The call is repeated with true
                // only when that yields no icon.
                Icon icon = APEnvironment.Engine.Frame.GetIconForObject(metaObj, false);
                if (icon == null)
                {
                    icon = APEnvironment.Engine.Frame.GetIconForObject(metaObj, true);
                }
                return icon;
            }
            catch
            {
                // Any failure while reading the object or its icon results in no icon rather than
                // an exception.
                return null;
            }
        }
        /// <summary>
        /// Gets the project handle, which contains the pouobject of the given signature.
        /// </summary>
        /// <returns></returns>
        public int GetProjectHandle(ISignature sign)
        {
            if (sign == null) throw new ArgumentNullException("sign");
            // Results are cached per library path, including the -1 of a failed search. A library
            // project opened after the first query for its path keeps resolving to -1 within this
            // scope.
            if (_htProjectHandles.ContainsKey(sign.LibraryPath)) return _htProjectHandles[sign.LibraryPath];

            int nProjectHandle = -1;

            string stLibraryPath = sign.LibraryPath;
            // An empty library path means the signature belongs to the primary project.
            if (string.IsNullOrEmpty(stLibraryPath))
            {
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
                    // The project id is compared case-insensitively with the library path. The
                    // loop does not stop at a match, so if several projects match, the last one
                    // wins.
                    if (string.Compare(project.Id, stLibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        nProjectHandle = project.Handle;
                    }
                }
            }

            _htProjectHandles[stLibraryPath] = nProjectHandle;

            return nProjectHandle;
        }

        #region Signature/Type Queries
        /// <summary>
        /// Gets the signature with a given guid.
        /// </summary>
        internal ISignature GetSignature(Guid objectGuid)
        {
            // A handle of -1 means every cached context is searched, regardless of project.
            return GetSignature(-1, objectGuid);
        }

        /// <summary>
        /// Gets the signature with a given guid in a given project.
        /// </summary>
        internal ISignature GetSignature(int nProjectHandle, Guid objectGuid)
        {
            foreach (IAPreCompileContext interPCC in _htAllPccs.Values)
            {
                IPreCompileContext pcc = interPCC.PCC;
                // Contexts are searched in dictionary order and the first hit wins. Only if none
                // matches is the language model manager asked to search globally.
                if ((nProjectHandle < 0) || (interPCC.ProjectHandle == nProjectHandle))
                {
                    ISignature sign = ((ICompileContextCommon)pcc).GetSignature(objectGuid);
                    if (sign != null)
                    {
                        return sign;
                    }
                }
            }
            IPreCompileContext pccFound;
            return ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).FindSignature(objectGuid, out pccFound);
        }

        /// <summary>
        /// Returns true if sign is inherited by current sign.
        /// </summary>
        /// <returns></returns>
        public bool IsInherited(IPreCompileContext pcc, ISignature signatureParam, ISignature signCurrentParam)
        {
            if (signatureParam == null || signCurrentParam == null) { return false; }

            // Cast to ISignature2 to use FindSignature
            ISignature2 signature     = signatureParam as ISignature2;
            ISignature2 signCurrent   = signCurrentParam as ISignature2;

            if (signature == null || signCurrent == null) { return false; }

            //find out if pous in same library
            if (Common.ReferToSameObject(signature, signCurrent)) { return true; }

            // From here on, "signature" stands for its parent object. Without a parent the answer
            // is false, so only signatures that have a parent can be found through the base chain.
            // The comparison below is between that parent and the base types of signCurrent.
            if (signature.ParentObjectGuid != Guid.Empty)
            {
                signature = GetSignature(signature.ParentObjectGuid) as ISignature2;
            }
            else
            {
                return false;
            }

            // The given signature can be a SignaturePart object (CFC shadow variable)
            // in that case we must change the parent to be based on variable
            if (signCurrent.ParentObjectGuid != Guid.Empty)
            {
                signCurrent = GetSignature(signCurrent.ParentObjectGuid) as ISignature2;
            }

            // Only the first base lookup is bound to the application of pcc. Each further step up
            // the chain uses the overload without an application guid, and the walk ends when no
            // base is returned.
            for (ISignature2 b = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).GetBaseSignature(signCurrent, pcc.ApplicationGuid); b != null; b = (ISignature2)((ILanguageModelManager21) APEnvironment.LanguageModelMgr).GetBaseSignature(b))
            {
                if (Common.ReferToSameObject(b,signature))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if sign and current sign got same parent, false otherwise.
        /// </summary>
        /// <returns></returns>
        public bool IsTopLevel(IPreCompileContext pcc, ISignature signature, ISignature signCurrent, bool bWithChilds = false)
        {
            if (signature == null || signCurrent == null) { return false; }

            //find out if pous in same library
            if (Common.ReferToSameObject(signature, signCurrent)) { return true; }

            //find out if those two pous are at top(same parent)
            if (signCurrent.ParentObjectGuid == signature.ObjectGuid) { return true; }

            // Check if both have the same parent guid
            if (signCurrent.ParentObjectGuid != Guid.Empty &&
                signCurrent.ParentObjectGuid == signature.ParentObjectGuid)
            {
                return true;
            }

            // Inheritance is considered only when bWithChilds is set.
            if (bWithChilds && IsInherited(pcc, signature, signCurrent))
            { return true; }

            return false;
        }

        /// <summary>
        /// Gets all variables of a given signature.
        /// </summary>
        public IVariable2[] GetAllVariables(ISignature sign, Guid guidApplication)
        {
            // Results are cached per owning project, object guid and application. Example: the
            // same function block queried for two applications is computed and stored twice.
            var key = Tuple.Create(PreCompileContextWalker.GetProjectByLibraryId(sign.LibraryPath), sign.ObjectGuid, guidApplication);
            if (_htAllVariables.ContainsKey(key))
            {
                return _htAllVariables[key];
            }

            var variablesFromLMM = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).GetAllVariables(sign as ISignature2, guidApplication);
            variablesFromLMM = ConsiderVisibleVariables(variablesFromLMM, sign);

            _htAllVariables.Add(key, variablesFromLMM);
            return variablesFromLMM;
        }

        /// <summary>
        /// Gets the visible variables from a given LMM context.
        /// </summary>
        private IVariable2[] ConsiderVisibleVariables(IVariable2[] variablesFromLMM, ISignature sign)
        {
            var lmPcs = APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(sign);
            if (lmPcs == null)
            {
                // Without a precompile set, no visibility filter can be applied and all variables
                // are returned unchanged.
                return variablesFromLMM;
            }
            var signForVisLookup = GetSignatureForVisibleSubelementLookup(sign);
            // Subelements are looked up as if accessed through "THIS^" with only visible members
            // requested. The result is the set of names the current object may access.
            var visibleSubelements = APEnvironment.LMServiceProvider.PreCompileSmartCodingService.FindSubelements(lmPcs, signForVisLookup.ObjectGuid, "THIS^", FindSubelementsFlags.FindOnlyVisbile, out _);
            var hsVisibleMembers = new HashSet<string>(visibleSubelements.Select(ii => ii.Name.ToUpperInvariant()));

            // When the signature is the function block being edited itself, all of its own
            // variables are kept in addition to the visible ones.
            if (sign.POUType == Operator.FBType && sign.ObjectGuid == _objectGuid)
            {
                hsVisibleMembers.AddRange(variablesFromLMM.Select(variable => variable.Name));
            }
            return variablesFromLMM.Where(var => hsVisibleMembers.Contains(var.Name)).ToArray();
        }

        /// <summary>
        /// Gets the signature about which visibility information should be fetched when finding variables.
        /// </summary>
        private ISignature GetSignatureForVisibleSubelementLookup(ISignature sign)
        {
            ISignature signThis = APEnvironment.LMServiceProvider.PreCompileService.FindSignature(_objectGuid, out _);
            if (signThis == null)
            {
                return sign;
            }
            // When the edited object is a function block or a global variable list whose parent is
            // the queried signature, visibility is judged from the edited object instead.
            if ((Operator.FBType == signThis.POUType || Operator.GlobalVariableListType == signThis.POUType) && signThis.ParentObjectGuid == sign.ObjectGuid)
            {
                return signThis;
            }
            return sign;
        }

        /// <summary>
        /// Gets the signature of a given typename (via a 'fake variable'-LMM-call).
        /// </summary>
        public ISignature FindSignature(IPreCompileContext pcc, IType type, out IPreCompileContext pccFound)
        {
            // pccFound starts as the given context so that every branch leaves it assigned,
            // including those that return null.
            pccFound = pcc;

            TypeClass tcT = type.Class;
            switch(tcT)
            {
                case TypeClass.UserdefType:

                    IUserdefType2 typeUdt = type as IUserdefType2;
                    string stType = typeUdt.ToString();
                    // The cache key combines the type text with the context. The same type name in
                    // different contexts can therefore resolve to different signatures.
                    string stKey  = Common.GetKey(stType, pcc);

                    if (_htSignatures.ContainsKey(stKey))
                    {
                        KeyValuePair<ISignature, IPreCompileContext> kvp = _htSignatures[stKey];
                        pccFound = kvp.Value;
                        return kvp.Key;
                    }

                    ISignature sig = FindSignature(pcc, stType, typeUdt, out pccFound);

                    //  == TD47859 ==
                    //  If the userdef type is an enumerated type alias, we try to find the base type
                    //  in the library/project. The assumption is: should be always true.
                    //
                    if (sig != null && pccFound != null && sig.GetFlag(SignatureFlag.EnumeratedTypeAlias))
                    {
                        IVariable[] variables = sig.All;
                        if (variables!=null && 
                            variables.Length == 1 &&
                            variables[0].Type != null &&
                            variables[0].Type.Class == TypeClass.UserdefType)
                        {
                            sig = FindSignature(pcc, variables[0].Type, out pccFound);
                        }
                    }
                    
                    // Failed lookups are not cached and are retried on every call.
                    if (sig != null)
                    {
                        _htSignatures[stKey] = new KeyValuePair<ISignature, IPreCompileContext>(sig, pccFound);
                    }

                    return sig;

                // Reference, array and pointer types are unwrapped recursively until a
                // user-defined type is reached. Example: an array of pointers to a user type
                // resolves to that user type's signature. Any other base class, such as an
                // elementary type, yields null.
                case TypeClass.ReferenceType:

                    IReferenceType typeRef = type as IReferenceType;
                    TypeClass tcBase = typeRef.Base.Class;
                    switch (tcBase)
                    {
                        case TypeClass.ArrayType:
                        case TypeClass.PointerType:
                        case TypeClass.UserdefType:
                            return FindSignature(pcc, typeRef.Base, out pccFound);
                        default:
                            return null;
                    }

                case TypeClass.ArrayType:

                    IArrayType typeArray = type as IArrayType;
                    tcBase = typeArray.Base.Class;
                    switch (tcBase)
                    {
                        case TypeClass.ArrayType:
                        case TypeClass.PointerType:
                        case TypeClass.UserdefType:
                            return FindSignature(pcc, typeArray.Base, out pccFound);
                        default:
                            return null;
                    }
                case TypeClass.PointerType:

                    IPointerType typePtr = type as IPointerType;
                    tcBase = typePtr.Base.Class;
                    switch (tcBase)
                    {
                        case TypeClass.ArrayType:
                        case TypeClass.PointerType:
                        case TypeClass.UserdefType:
                            return FindSignature(pcc, typePtr.Base, out pccFound);
                        default:
                            return null;
                    }

                default:

                    return null;
            }
        }

        /// <summary>
        /// Gets the scope of a library given by pcc and namespace.
        /// </summary>
        private LibraryScope FindLibraryScope(IPreCompileContext pcc, string stNamespace)
        {
            // An empty library path means a project context, where the namespace is matched
            // against top-level library scopes only. Otherwise the namespace is resolved inside
            // the scope of that context's library.
            if (string.IsNullOrEmpty(pcc.LibraryPath))
            {
                foreach (LibraryScope lsNS in _htLibScopes.Values)
                {
                    if (lsNS.Namespace == stNamespace)
                    {
                        return lsNS;
                    }
                }
            }
            else
            {
                LibraryScope ls = null;
                _htLibScopes.TryGetValue(pcc.LibraryPath.ToUpperInvariant(), out ls);
                if (ls != null)
                {
                    return ls.GetLibScopeByNamespace(stNamespace);
                }
            }

            return null;
        }
        /// <summary>
        /// Gets a signature of a given type name.
        /// </summary>
        private ISignature FindSignature(IPreCompileContext pcc, string stType, IUserdefType2 typeUdt, out IPreCompileContext pccFound)
        {
            pccFound = null;
            // Generic arguments are dropped before lookup. Example: "T<X>" is searched as "T".
            if (stType.Contains("<"))
            {
                stType = stType.Substring(0, stType.IndexOf('<'));
            }

            if (stType.Contains("."))
            {
                // A qualified name is read as namespace parts followed by the type name. Example:
                // "A.B.C" looks up library namespace A, then nested namespace B, then type C.
                // Namespace parts are upper-cased, the type name is not.
                string[] stNs = stType.Split('.');
                if (stNs.Length == 0)
                {
                    return null;
                }

                if (stNs.Length == 1)
                {
                    stType = stNs[0];
                }
                else
                {
                    LibraryScope libScope = FindLibraryScope(pcc, stNs[0].ToUpperInvariant());
                    if (libScope == null) { return null; }

                    for (int i = 1; i < stNs.Length - 1; i++)
                    {
                        LibraryScope nestedLS = libScope.GetLibScopeByNamespace(stNs[i].ToUpperInvariant());
                        // An unknown nested namespace stops the descent, and the type is then
                        // searched in the deepest scope found so far.
                        if (nestedLS == null) { break; }
                        libScope = nestedLS;
                    }

                    return libScope.FindSignature(stNs[stNs.Length-1], out pccFound);
                }
            }

            // Project context: its own signatures are searched first, then every other known
            // context in dictionary order. The first hit wins and sets pccFound.
            if (string.IsNullOrEmpty(pcc.LibraryPath))
            {
                ISignature signat = ((ICompileContextCommon)pcc).GetSignature(stType);
                if (signat != null)
                {
                    pccFound = pcc;
                    return signat;
                }
                foreach (IPreCompileContext tmpPCC in _htAllPccs.Keys)
                {
                    if (tmpPCC != pcc)
                    {
                        signat = ((ICompileContextCommon)tmpPCC).GetSignature(stType);
                        if (signat != null)
                        {
                            pccFound = tmpPCC;
                            return signat;
                        }
                    }
                }
            }
            else
            {
                LibraryScope ls = null;
                _htLibScopes.TryGetValue(pcc.LibraryPath.ToUpperInvariant(), out ls);
                if (ls != null)
                {
                    // If the library's own scope lacks the type, the application contexts are
                    // searched through the typed overload. Library contexts and contexts with an
                    // empty application guid are skipped, so the lookup does not re-enter this
                    // branch, and the typed overload shares the signature cache.
                    ISignature sign = ls.FindSignature(stType, out pccFound);
                    if (sign == null)
                    {
                        // not found in the library scope, search stType through the application contexts

                        foreach (IPreCompileContext lib in _htAllPccs.Keys)
                        {
                            if (!string.IsNullOrEmpty(lib.LibraryPath) || lib.ApplicationGuid == Guid.Empty)
                            {
                                continue;
                            }

                            ISignature sign2 = FindSignature(lib, typeUdt, out pccFound);

                            if (sign2 != null) { sign = sign2; break; }
                        }
                    }
                    return sign;
                }
            }
            return null;
        }
		#endregion

        /// <summary>
        /// Gets the namespace of a given library.
        /// </summary>
        /// <param name="pccLib"></param>
        /// <returns></returns>
        public string GetNamespaceOfLibrary(IPreCompileContext pccLib)
        {
            foreach (ILibManItem item in _htLibManItems.Values)
            {
                // Both sides are compared in upper case, since GetLibraryPath always returns upper
                // case.
                if (GetLibraryPath(item) == pccLib.LibraryPath.ToUpperInvariant())
                {
                    return item.Namespace;
                }
            }
            // Returns an empty string when no library manager item resolves to the context's path.
            Debug.Assert(false, "Namespace not found");
            return string.Empty;
        }

        /// <summary>
        /// Gets the LibraryPath of a given library.
        /// </summary>
        public string GetLibraryPath(ILibManItem item)
        {
            // Resolved paths are cached by item id. Empty results are not cached, so an item that
            // could not be resolved is tried again on the next call.
            if (_htResolvedLibraries.ContainsKey(item.Id))
            {
                return _htResolvedLibraries[item.Id];
            }

            string stLibPath = string.Empty;
            try
            {
                // Managed and placeholder items use the display name of the library they resolve
                // to, and fall back to the item name when there is none. Any other item uses its
                // name directly.
                if (item is IManagedLibManItem)
                {
                    IManagedLibrary actual = ((IManagedLibManItem) item).ManagedLibrary;

                    if (actual != null)
                    {
                        stLibPath = actual.DisplayName;
                    }
                    else
                    {
                        stLibPath = item.Name;
                    }
                }
                else if (item is IPlaceholderLibManItem)
                {
                    ILibManItem2 pl = item as ILibManItem2;
                    if (pl != null)
                    {
                        try
                        {
                            // Loading is attempted so that the placeholder may have an effective
                            // resolution. A load failure is ignored and leads to the fallback on
                            // the item name.
                            pl.TryLoad();
                        }
                        catch { }
                    }
                    IManagedLibrary actual = ((IPlaceholderLibManItem)item).EffectiveResolution;

                    if (actual != null)
                    {
                        stLibPath = actual.DisplayName;
                    }
                    else
                    {
                        stLibPath = item.Name;
                    }
                }
                else
                {
                    stLibPath = item.Name;
                }
            }
            catch
            {
            }
            // Any exception during resolution leaves whatever path was set before it, possibly the
            // empty default. The result is always upper case, to match the keys of the library
            // scope dictionaries.
            stLibPath = stLibPath.ToUpperInvariant();
            if (!string.IsNullOrEmpty(stLibPath))
            {
                _htResolvedLibraries[item.Id] = stLibPath;
            }

            return stLibPath;
        }
        

        /// <summary>
        /// Gets all subsignatures of a given signature, which are not overridden.
        /// </summary>
        public IEnumerable<ISignature> GetAllSubSignatures(ISignature sign, IPreCompileContext pcc)
        {
            return GetAllSubSignatures(sign, pcc, pcc.ApplicationGuid);
        }
        /// <summary>
        /// Gets all subsignatures of a given signature, which are not overridden.
        /// </summary>
        public IEnumerable<ISignature> GetAllSubSignatures(ISignature sign, IPreCompileContext pcc, Guid applicationGuid)
        {
            if (sign == null)
            {
                // Null signatures, and signatures without a precompile id, have no sub-signatures
                // here and are not cached.
                return Array.Empty<ISignature>();
            }
            if (!(sign is ISignature6 sign6))
            {
                return Array.Empty<ISignature>();
            }

            // The cache key is the signature's precompile id plus the application. The pcc
            // argument is not part of the key, so a later call with another context for the same
            // pair gets the first result.
            Tuple<int, Guid> key = Tuple.Create(sign6.PrecompileId, applicationGuid);
            if (_htSubSignatures.TryGetValue(key, out List<ISignature> liResult))
            {
                return liResult;
            }

            // All methods come from the whole inheritance chain for the application. liSubSign
            // holds only the sub-signatures defined directly under this object in the given
            // context.
            ISignature[] liAllSubSign = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).GetAllMethods((ISignature2)sign6, applicationGuid);
            ISignature[] liSubSign = ((ICompileContextCommon)pcc).GetSubSignatures(sign.ObjectGuid);
            List<ISignature> liSigns = new List<ISignature>();

            foreach (ISignature signSub in liAllSubSign)
            {
                bool bAlreadyOverridden = false;
                string stName = signSub.Name;
                Guid parentObjGuid = signSub.ParentObjectGuid;
                //find out if same method is overridden in project
                foreach (ISignature subSignNormal in liSubSign)
                {
                    // A method is dropped when the context holds a sub-signature with the same
                    // name under a different parent. The name comparison is case-sensitive.
                    if (subSignNormal.ParentObjectGuid != parentObjGuid && subSignNormal.Name == stName)
                    {
                        bAlreadyOverridden = true;
                        break;
                    }
                }
                if (!bAlreadyOverridden)
                {
                    liSigns.Add(signSub);
                }
            }
            _htSubSignatures[key] = liSigns;
            return liSigns;
        }

        /// <summary>
        /// Returns true if sign has one of his subsignatures equal to curr signature.
        /// </summary>
        /// <returns></returns>
        public bool HasSubSignatures(IPreCompileContext pcc, ISignature sign, Common.CollectSubSignaturesCallback callbackSubSignature)
        {
            IEnumerable<ISignature> liAllSubSignatures = GetAllSubSignatures(sign, pcc);
            // An empty or null result means false, and the callback is then never invoked.
            if (liAllSubSignatures == null || !liAllSubSignatures.Any())
            {
                return false;
            }

            foreach (ISignature signSub in liAllSubSignatures)
            {
                // A null callback makes every sub-signature count as no match, so the result is
                // false.
                if (callbackSubSignature != null && callbackSubSignature.Invoke(pcc, sign, signSub))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the wrapper built in Inialize for a context, or null if the context was not
        /// among all precompile contexts at that time.
        /// </summary>
        public IAPreCompileContext FindIAPCC(IPreCompileContext pcc)
        {
            if (_htAllPccs.ContainsKey(pcc))
            {
                return _htAllPccs[pcc];
            }

            return null;
        }
        #endregion
    }
}

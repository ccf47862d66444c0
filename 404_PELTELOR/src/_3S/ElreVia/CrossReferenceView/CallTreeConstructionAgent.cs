namespace _3S.ElreVia.CrossReferenceView
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.Utilities;

    #endregion

    #region Delegates

    /// <summary>
    /// Raised on the primary thread when no root could be built: no match, a hidden signature, or
    /// no parameter reference.
    /// </summary>
    internal delegate void Cancelled();

    /// <summary>
    /// Raised on the primary thread once the root nodes and their first child level are in place.
    /// </summary>
    internal delegate void ConstructionDone();

    #endregion

    /// <summary>
    /// Builds two root nodes, callers at index 0 and callees at index 1, from precompiled
    /// cross-references. Deeper levels are added one at a time through EvaluateNextChildLevel.
    /// </summary>
    internal class CallTreeConstructionAgent
    {
        #region Constructors



        public CallTreeConstructionAgent()
        {
        }

        #endregion

        #region Variables

        /// <summary>
        /// A null field means no handler is registered, and Signal then raises nothing.
        /// </summary>
        private WeakMulticastDelegate _cancelled;
        private WeakMulticastDelegate _constructionDone;
        private LList<CallTreeNode> _rootNodes = new LList<CallTreeNode>();
        #endregion

        #region Properties

        internal LList<CallTreeNode> RootNodes
        {
            get { return this._rootNodes; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Listeners and the message storage are run on the primary thread, whatever thread the
        /// agent works on.
        /// </summary>
        private static void DoInPrimaryThread(Action a)
        {
            APEnvironment.Engine.InvokeInPrimaryThread(a, null, false);
        }

        private static void Signal(WeakMulticastDelegate d)
        {
            if(d != null)
            {
                DoInPrimaryThread(delegate
                {
                    d.Invoke();
                });
            }
        }
        #endregion
        #region Events

        public event PELTELOR.ElreVia.CrossReferenceView.Cancelled Cancelled
        {
            add
            {
                // CombineUnique keeps a handler that is added twice from being registered twice.
                this._cancelled = WeakMulticastDelegate.CombineUnique(this._cancelled, value);
            }

            remove
            {
                this._cancelled = WeakMulticastDelegate.Remove(this._cancelled, value);
            }
        }

        public event PELTELOR.ElreVia.CrossReferenceView.ConstructionDone Done
        {
            add
            {
                this._constructionDone = WeakMulticastDelegate.CombineUnique(this._constructionDone, value);
            }

            remove
            {
                this._constructionDone = WeakMulticastDelegate.Remove(this._constructionDone, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the root nodes for SymbolCrossRef.
        /// </summary>
        /// <param name="symbols">Pairs of signature and optional variable.</param>
        internal void SetRootsForCallTree(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
        {
            // This holds only the result of the last pair handled. Each UpdateRootNodes call
            // replaces _rootNodes, so the last visible pair decides the tree.
            bool createdRoots = false;

            foreach(var symbolPair in symbols)
            {
                ISignature6 signature = symbolPair.Item1;
                IVariable4 variable = symbolPair.Item2;
                // A single hidden signature anywhere in the input ends the loop and cancels the
                // whole request, even if earlier pairs built roots.
                if(signature is ISignature6 && APEnvironment.LanguageModelMgr.IsHiddenSignature(signature, GUIHidingFlags.ALL_HIDDEN))
                {
                    createdRoots = false;
                    break;
                }
                // Pairs with a null signature are skipped and leave createdRoots as it was.
                if(variable != null && signature != null)
                {
                    createdRoots = this.UpdateRootNodes(signature, variable);
                }
                else if(signature != null)
                {
                    createdRoots = this.UpdateRootNodes(signature, null);
                }
            }


            // An empty sequence leaves createdRoots false, so it is reported as cancelled.
            if(createdRoots)
            {
                Signal(this._constructionDone);
            }
            else
            {
                Signal(this._cancelled);
            }
        }

        internal void SetRootsForCallTree(string searchString)
        {
            // Only contexts that implement IPreCompileContext12 are searched. The first visible
            // match in any of them wins.
            IEnumerable<IPreCompileContext> contexts = Common.GetPrecompileContexts();
            LList<Tuple<ISignature6, IVariable4>> signatures = new LList<Tuple<ISignature6, IVariable4>>();
            try
            {
                foreach(IPreCompileContext12 pc in contexts.Where(p => p is IPreCompileContext12))
                {
                    IEnumerable<IIdentifierInfo> informationList = pc.GetIdentifierInfoFast(Guid.Empty, searchString);

                    // ElementAt(0) throws on an empty result. That exception lands in the catch
                    // below, is logged, and ends as a cancel because the list stays empty.
                    if(informationList != null && informationList.ElementAt(0) != null)
                    {
                        IIdentifierInfo idInfo = informationList.ElementAt(0);
                        if(idInfo.Signature != null
                            && idInfo.Signature is ISignature6
                            && !APEnvironment.LanguageModelMgr.IsHiddenSignature(idInfo.Signature, GUIHidingFlags.ALL_HIDDEN))
                        {
                            // A variable that is not an IVariable4 is not checked for hiding, and
                            // its pair is kept with a null variable.
                            if(!(idInfo.Variable is IVariable4) || !APEnvironment.LanguageModelMgr.IsHiddenVariable(idInfo.Signature as ISignature6, idInfo.Variable as IVariable, GUIHidingFlags.ALL_HIDDEN))
                            {
                                signatures.Add(new Tuple<ISignature6, IVariable4>(idInfo.Signature as ISignature6, idInfo.Variable as IVariable4));
                                // At most one pair is collected, so the search stops at the first
                                // context that yields a visible identifier.
                                break;
                            }
                        }
                    }
                }

            }
            catch(Exception e)
            {
                // The message storage is touched only from the primary thread. The exception is
                // captured by the closure.
                DoInPrimaryThread(delegate
                {
                    APEnvironment.MessageStorage.AddMessage(CallTreeMessageCategory.Instance, new CallTreeMessage(string.Format(Strings.InternalErrorInCallTree, e.Message)));
                });
            }

            if(signatures != null && signatures.Count() > 0)
            {
                // Distinct compares the tuples by their items, so the same signature and variable
                // pair is handled once.
                this.SetRootsForCallTree(signatures.Distinct());
            }
            else
            {
                Signal(this._cancelled);
            }
        }

        /// <summary>
        /// Removes all entries of hidden signatures from the list of nodes.
        /// </summary>
        /// <param name="nodes">List of cross reference nodes.</param>
        private LList<ICrossReferenceNode> RemoveHiddenSignaturesFromList(LList<ICrossReferenceNode> nodes)
        {
            // A node without IdentifierInfo is dropped as well as a hidden one.
            LList<ICrossReferenceNode> newNodes = new LList<ICrossReferenceNode>();

            foreach(ICrossReferenceNode node in nodes)
            {
                if(node.IdentifierInfo != null && !APEnvironment.LanguageModelMgr.IsHiddenSignature(node.IdentifierInfo.Signature, GUIHidingFlags.ALL_HIDDEN))
                {
                    newNodes.Add(node);
                }
            }

            return newNodes;
        }

        /// <summary>
        /// Gets the direct cross references of a signature, including overridden
        /// signatures if the cross reference service supports it.
        /// </summary>
        /// <param name="id">The signature precompile id.</param>
        private IList<ICrossReferenceNode> GetDirectOverridenSignatureCrossReferences(int id)
        {
            IPrecompileCrossReferenceService2 pcrs = APEnvironment.PrecompileCrossReferenceService;

            // The richer service also returns references through overridden signatures. The older
            // one returns direct references only.
            if (pcrs is IPrecompileCrossReferenceService3 pcrs3)
                return pcrs3.GetSignatureCrossReferences(id, SignatureCrossReferenceFlags.Callees | SignatureCrossReferenceFlags.Overriden);

            return pcrs.GetDirectSignatureCrossReferences(id);
        }

        private bool UpdateRootNodes(ISignature6 signature, IVariable4 variable)
        {
            // Any earlier tree is dropped here, before it is known whether this symbol yields
            // roots.
            this._rootNodes = new LList<CallTreeNode>();
            LList<ICrossReferenceNode> directCallers = new LList<ICrossReferenceNode>();
            LList<ICrossReferenceNode> directCallees = new LList<ICrossReferenceNode>();

            IPreCompileContext12 context = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(signature) as IPreCompileContext12;
            ISignature[] signatureArray = null;

            // For a variable, callers are the references to that variable. Callees come from the
            // signature of the variable's declared type, but only when that type is a function
            // block.
            if(variable != null && signature != null)
            {
                directCallers.AddRange(APEnvironment.PrecompileCrossReferenceService.GetVariableCrossReferences(signature.PrecompileId, variable.PrecompileId));
                // The type is looked up by its text in the precompile context of the owning
                // signature. Only the first hit is used.
                signatureArray = context.FindSignature(variable.OriginalType.ToString());
                if(signatureArray != null && signatureArray.Count() > 0 && variable.OriginalType.Class == TypeClass.FB)
                {
                    foreach(int targetId in (signatureArray.First() as ISignature6).PrecompileCalleeIds)
                    {
                        directCallees.AddRange(APEnvironment.PrecompileCrossReferenceService.GetDirectSignatureCrossReferences(targetId));
                    }
                }
            }
            else if(signature != null)
            {
                directCallers.AddRange(this.GetDirectOverridenSignatureCrossReferences(signature.PrecompileId));
                foreach(int targetId in signature.PrecompileCalleeIds)
                {
                    directCallees.AddRange(APEnvironment.PrecompileCrossReferenceService.GetDirectSignatureCrossReferences(targetId));
                }
            }


            LList<ICrossReferenceNode> paramReference = new LList<ICrossReferenceNode>();
            // Find returns null when no caller has Parameter access. That null is added, so the
            // list always has one entry and the check below rests on the null test.
            paramReference.Add(directCallers.Find(x =>
            {
                return (x.AccessInfo.Access == AccessFlag.Parameter);
            }));

            // Both roots wrap the same parameter reference and differ only in the caller flag.
            // Without such a reference no tree is built and the request is cancelled.
            if(paramReference.Count > 0 && paramReference[0] != null)
            {
                CallTreeNode callers = new CallTreeNode(paramReference[0], true);

                if(callers == null)
                {
                    return false;
                }

                // Root captions come from the Callers and Callees format strings filled with the
                // qualified name.
                callers.IsRootNode = true;
                callers.SetValue((int)Common.CALLTREE_COLUMN_INDICES.NAME,string.Format(Strings.Callers, callers.GetQualifiedName()));
                this._rootNodes.Add(callers);

                CallTreeNode callee = new CallTreeNode(paramReference[0], false);
                callee.IsRootNode = true;
                callee.SetValue((int)Common.CALLTREE_COLUMN_INDICES.NAME,string.Format(Strings.Callees, callee.GetQualifiedName()));
                // Index 1 is always the callee root. The plain-signature branch below reads
                // _rootNodes[1] directly.
                this._rootNodes.Add(callee);
            }
            else
            {
                return false;
            }

            // Hidden signatures are filtered only after the roots exist, so they never decide
            // whether roots are built.
            if(directCallers != null && directCallers.Count > 0)
            {
                directCallers = this.RemoveHiddenSignaturesFromList(directCallers);
            }

            if(directCallees != null && directCallees.Count > 0)
            {
                directCallees = this.RemoveHiddenSignaturesFromList(directCallees);
            }

            if(this._rootNodes != null && this._rootNodes.Count() > 0)
            {
                if(directCallers != null)
                {
                    foreach(ICrossReferenceNode node in directCallers)
                    {
                        // Only Write-access references become tree entries. All other access kinds
                        // are skipped.
                        if(node.AccessInfo.Access == AccessFlag.Write)
                        {
                            CallTreeNode nodeTmp = new CallTreeNode(node, true);
                            // Library members show the text before the first comma of LibraryPath
                            // in upper case as a prefix. For example, path "util, x" and name
                            // "Foo" give "Foo (UTIL.Foo)".
                            if(node.Signature.LibraryPath != string.Empty)
                            {
                                string libName = node.Signature.LibraryPath;
                                libName = libName.Split(',')[0];
                                nodeTmp.SetValue((int)Common.CALLTREE_COLUMN_INDICES.NAME, string.Format("{0} ({1}.{2})", node.MetaObject.Name, libName.ToUpperInvariant(), node.MetaObject.Name));
                            }
                            else
                            {
                                nodeTmp.SetValue((int)Common.CALLTREE_COLUMN_INDICES.NAME, node.MetaObject.Name);
                            }

                            // Finds the CallTreeNode to add the CallTreeNode.
                            this._rootNodes.Find(x =>
                            {
                                return x.IsCaller;
                            }).AddChildNode(nodeTmp);

                        }
                    }
                }

                if(directCallees != null)
                {
                    foreach(ICrossReferenceNode node in directCallees)
                    {
                        if(node.AccessInfo.Access == AccessFlag.Write)
                        {
                            // For a function block variable, only references whose signature
                            // equals the block type are kept. Otherwise a callee must share the
                            // signature of the root's reference.
                            if(variable != null && signatureArray != null && signatureArray.Count() > 0 && variable.OriginalType.Class == TypeClass.FB)
                            {
                                if(node.Signature.Equals(signatureArray.First()))
                                {
                                    CallTreeNode nodeTmp = new CallTreeNode(node, false);

                                    // Finds the CallTreeNode to add the CallTreeNode.
                                    this._rootNodes.Find(x =>
                                    {
                                        return !x.IsCaller;
                                    }).AddChildNode(nodeTmp);
                                }
                            }
                            else if(node.Signature.Equals(this._rootNodes[1].Node.Signature))
                            {
                                CallTreeNode nodeTmp = new CallTreeNode(node, false);

                                // Finds the CallTreeNode to add the CallTreeNode.
                                this._rootNodes.Find(x =>
                                {
                                    return !x.IsCaller;
                                }).AddChildNode(nodeTmp);
                            }
                        }
                    }
                }
            }

            return true;
        }

        #region Candidates for background thread

        /// <summary>
        /// Evaluates the following children of lastParentNode.
        /// </summary>
        /// <param name="lastParentNode">Last node with evaluated children.</param>
        public void EvaluateNextChildLevel(CallTreeNode lastParentNode)
        {
            if(lastParentNode == null)
            {
                return;
            }
            // Each parent is expanded once. A repeated request adds no duplicate children.
            if(lastParentNode.ChildrenAlreadyEvaluated)
            {
                return;
            }

            LList<CallTreeNode> childNodes = new LList<CallTreeNode>();


            // The current children are copied first, and the new nodes go under those children,
            // not under lastParentNode.
            for(int i = 0; i < lastParentNode.ChildCount; i++)
            {
                CallTreeNode node = lastParentNode.GetChild(i) as CallTreeNode;
                if(node != null)
                {
                    childNodes.Add(node);
                }
            }

            // The flag is set before the work is done, so a failure part way through is not
            // retried for this parent.
            lastParentNode.ChildrenAlreadyEvaluated = true;

            foreach(CallTreeNode childNode in childNodes)
            {
                // Child nodes are assumed to carry IdentifierInfo. RemoveHiddenSignaturesFromList
                // only lets such nodes into the tree.
                IVariable4 variable = childNode.Node.IdentifierInfo.Variable as IVariable4;
                ISignature6 nodeSignature = childNode.Node.IdentifierInfo.Signature as ISignature6;
                ISignature6 rootSignature = childNode.Node.Signature as ISignature6;

                if(variable != null)
                {
                    if(childNode.IsCaller)
                    {
                        LList<ICrossReferenceNode> directCallers = new LList<ICrossReferenceNode>();

                        if(nodeSignature != null)
                        { 
                            // Callers of a variable entry are looked up through the identifier's
                            // signature, with overrides where the service supports them.
                            directCallers.AddRange(this.GetDirectOverridenSignatureCrossReferences(nodeSignature.PrecompileId));
                        }


                        if(directCallers != null && directCallers.Count > 0)
                        {
                            directCallers = this.RemoveHiddenSignaturesFromList(directCallers);
                        }

                        if(directCallers != null)
                        {
                            foreach(ICrossReferenceNode node in directCallers)
                            {
                                if(node.AccessInfo.Access == AccessFlag.Write)
                                {
                                    CallTreeNode nodeTmp = new CallTreeNode(node, true);
                                    if(node.Signature.LibraryPath != string.Empty)
                                    {
                                        string libName = node.Signature.LibraryPath;
                                        libName = libName.Split(',')[0];
                                        nodeTmp.SetValue((int)Common.CALLTREE_COLUMN_INDICES.NAME, string.Format("{0} ({1}.{2})", node.MetaObject.Name, libName.ToUpperInvariant(), node.MetaObject.Name));
                                    }
                                    else
                                    {
                                        nodeTmp.SetValue((int)Common.CALLTREE_COLUMN_INDICES.NAME, node.MetaObject.Name);
                                    }

                                    childNode.AddChildNode(nodeTmp);
                                }
                            }
                        }
                    }
                    else
                    {
                        ISignature[] targetSignature = null;
                        if(rootSignature != null)
                        {
                            // The type is resolved in the context of the reference's own
                            // signature, as in UpdateRootNodes for the root.
                            targetSignature = (APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(rootSignature) as IPreCompileContext12).FindSignature(variable.OriginalType.ToString());
                        }
                        LList<ICrossReferenceNode> directCallees = new LList<ICrossReferenceNode>();
                        // Non-function-block types have no callees and get no children.
                        if(targetSignature != null && targetSignature.Count() > 0 && variable.OriginalType.Class == TypeClass.FB)
                        {
                            foreach(int targetId in (targetSignature.First() as ISignature6).PrecompileCalleeIds)
                            {
                                directCallees.AddRange(APEnvironment.PrecompileCrossReferenceService.GetDirectSignatureCrossReferences(targetId));
                            }
                            if(directCallees != null && directCallees.Count > 0)
                            {
                                directCallees = this.RemoveHiddenSignaturesFromList(directCallees);
                            }

                            if(directCallees != null)
                            {
                                foreach(ICrossReferenceNode node in directCallees)
                                {
                                    if(node.AccessInfo.Access == AccessFlag.Write)
                                    {
                                        ISignature6 nodeSig = node.Signature as ISignature6;
                                        if(nodeSig != null && nodeSig.Equals(targetSignature.First() as ISignature6))
                                        {
                                            CallTreeNode nodeTmp = new CallTreeNode(node, false);
                                            childNode.AddChildNode(nodeTmp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if(childNode.IsCaller)
                    {
                        LList<ICrossReferenceNode> directCallers = new LList<ICrossReferenceNode>();

                        // Without a variable, callers are looked up through the reference's own
                        // signature, not the identifier's.
                        if(rootSignature != null)
                        {
                            directCallers.AddRange(this.GetDirectOverridenSignatureCrossReferences(rootSignature.PrecompileId));
                        }


                        if(directCallers != null && directCallers.Count > 0)
                        {
                            directCallers = this.RemoveHiddenSignaturesFromList(directCallers);
                        }

                        if(directCallers != null)
                        {
                            foreach(ICrossReferenceNode node in directCallers)
                            {
                                if(node.AccessInfo.Access == AccessFlag.Write)
                                {
                                    CallTreeNode nodeTmp = new CallTreeNode(node, true);
                                    if(node.Signature.LibraryPath != string.Empty)
                                    {
                                        string libName = node.Signature.LibraryPath;
                                        libName = libName.Split(',')[0];
                                        nodeTmp.SetValue((int)Common.CALLTREE_COLUMN_INDICES.NAME, string.Format("{0} ({1}.{2})", node.MetaObject.Name, libName.ToUpperInvariant(), node.MetaObject.Name));
                                    }
                                    else
                                    {
                                        nodeTmp.SetValue((int)Common.CALLTREE_COLUMN_INDICES.NAME, node.MetaObject.Name);
                                    }

                                    childNode.AddChildNode(nodeTmp);
                                }
                            }
                        }
                    }
                    else
                    {
                        LList<ICrossReferenceNode> directCallees = new LList<ICrossReferenceNode>();

                        if(nodeSignature != null)
                        {
                            // Callee ids come from the identifier's signature. Only entries whose
                            // signature equals it are kept below.
                            foreach(int targetId in nodeSignature.PrecompileCalleeIds)
                            {
                                directCallees.AddRange(APEnvironment.PrecompileCrossReferenceService.GetDirectSignatureCrossReferences(targetId));
                            }
                        }

                        if(directCallees != null && directCallees.Count > 0)
                        {
                            directCallees = this.RemoveHiddenSignaturesFromList(directCallees);
                        }

                        if(directCallees != null)
                        {
                            foreach(ICrossReferenceNode node in directCallees)
                            {
                                if(node.AccessInfo.Access == AccessFlag.Write)
                                {
                                    ISignature6 symbol = node.Signature as ISignature6;
                                    if(symbol != null && symbol.Equals(nodeSignature))
                                    {
                                        CallTreeNode nodeTmp = new CallTreeNode(node, false);
                                        childNode.AddChildNode(nodeTmp);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}

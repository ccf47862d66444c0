using System;
using PELTELOR.ElreVia.Refactoring;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;
namespace _3S.ElreVia.NWLObject
{
    /// <summary>
    /// This abstract base classes provides some support for refactoring  
    /// NWL implementation objects.
    /// </summary>
    abstract class AbstractNWLRefactorer : INWLItemVisitor2, IBoxTreeVisitor4
    {
        /// <summary>
        /// Cross references, for which the refactorer performs actions.
        /// </summary>
        protected IDictionary<long, ICrossRefCollection> _dict;
        /// <summary>
        /// If the NWL object was modified.
        /// </summary>
        protected bool _bModified;
        /// <summary>
        /// If the currently visited items belong to a textual language model.
        /// </summary>
        protected bool _bTextualLanguageModel;
        /// <summary>
        /// Current il head statement.
        /// </summary>
        protected IILStatement _ilHeadStatement;
        /// <summary>
        /// Currently visited network.
        /// </summary>
        protected INetwork4 _currentNetwork;
        /// <summary>
        /// If the currently visited items are part of an assignment's right value.
        /// </summary>
        protected bool _bHasSideEffects;
        /// <summary>
        /// Generator for unique ids.
        /// </summary>
        protected IUniqueIdGenerator _idGenerator;
        /// <summary>
        /// Index of the current il head statement.
        /// </summary>
        protected int _nIlHeadStatementIndex;
        protected readonly string ST_REFACTOR = "_REFACTOR_";

        /// <summary>
        /// Initializes a new AbstractNWLRefactorer.
        /// </summary>
        /// <param name="dict">The refactorer performs actions for the provided 
        /// cross reference objects. The must be encapsulated in the 
        /// provided <paramref name="dict"/>.</param>
        public AbstractNWLRefactorer(IDictionary<long, ICrossRefCollection> dict, IUniqueIdGenerator idGenerator)
        {
            // Cross references are keyed by element id. Snippets are looked up by snippet id or
            // line id, and boxes by box or instance id.
            this._dict = dict;
            this._idGenerator = idGenerator;
        }

        /// <summary>
        /// Created on first use. Because of the "as" cast, Value is null when the refactoring
        /// service helper does not implement IRefactoringHelper3.
        /// </summary>
        protected static readonly Lazy<IRefactoringHelper3> s_refactoringHelper3 = new Lazy<IRefactoringHelper3>(() => APEnvironment.RefactoringService.Helper as IRefactoringHelper3);


        #region Public interface
        /// <summary>
        /// Returns if the refectorer did modify the NWL object.
        /// </summary>
        public bool Modified
        {
            get { return _bModified; }
        }

        #endregion

        #region visit methods
        /// <summary>
        /// Visits recursively all network items (networks, boxes, terminators, demuxes, muxes, operands, assignments, il statements)
        /// of a NWL implementation object.
        /// </summary>
        /// <param name="impl">NWL implementation object to be visited</param>
        public void Visit(INWLImplementationObject impl)
        {
            if (impl == null)
                throw new ArgumentNullException("impl");

            // The object-level hook runs before any network, and ProcessFinal runs after all of
            // them, so subclasses can prepare state and then apply collected changes.
            Process(impl);
            for (int i = 0; i < impl.NetworkList.Length; i++)
            {
                (impl.GetNetwork(i) as INetwork4).Accept(this);
            }
            ProcessFinal(impl);
        }
        /// <summary>
        /// Visits recursively all network items (boxes, terminators, demuxes, muxes, operands, assignments, il statements) 
        /// of a network.
        /// </summary>
        /// <param name="inw">network to be visited.</param>
        public void Visit(INetwork inw)
        {
            if (inw == null)
                throw new ArgumentNullException("inw");

            // Set before the out-commented check and cleared at the end, so during Process calls
            // it is always the network being visited and it is null between networks.
            _currentNetwork = inw as INetwork4;

            // An out-commented network is skipped completely, including its Process hook.
            if (!inw.OutCommented)
            {
                // The flag is saved and restored so that a nested visit returns with the flag it
                // had on entry.
                bool bWasInTextualLanguazeModel = _bTextualLanguageModel;

                Process(inw);
                INetworkWithIL iNWl = inw as INetworkWithIL;

                // An IL-active network is visited only through its IL lines; its box trees are not
                // visited in that case.
                if ((iNWl != null) && (iNWl.ILActive))
                {
                    _bTextualLanguageModel = true;
                    for (int i = 0; i < iNWl.ILLineCount; i++)
                    {
                        IILStatement iILStatement = iNWl.GetILLine(i);
                        // A line whose operator is not a valid IEC identifier becomes the current
                        // head statement, and its index is kept. Subsequent lines are visited with
                        // that head until the next such line.
                        if (!Common.IsValidIECIdentifier(iILStatement.Operator))
                        {
                            _ilHeadStatement = iILStatement;
                            _nIlHeadStatementIndex = i;
                        }
                        Visit(iILStatement);
                    }
                }
                else
                {
                    for (int i = 0; i < inw.NetworkItemCount; i++)
                    {
                        // GetTree returns null for entries that are not box trees; those entries
                        // are not visited.
                        IBoxTree tree = inw.GetTree(i);
                        if (tree != null)
                        {
                            tree.Visit(this);
                        }
                        else
                        {
                            inw.GetSplitPoint(i);
                        }
                    }
                }
                _bTextualLanguageModel = bWasInTextualLanguazeModel;
            }

            _currentNetwork = null;
        }

        /// <summary>
        /// Visits recursively an il statement.
        /// </summary>
        /// <param name="iILStatement">il statement to be visited.</param>
        public void Visit(IILStatement iILStatement)
        {
            if (iILStatement == null)
                throw new ArgumentNullException("iILStatement");

            // The statement hook runs before its operand is visited.
            Process(iILStatement);
            Visit(iILStatement.Operand);
        }
        /// <summary>
        /// Visits recursively an operand.
        /// </summary>
        /// <param name="iop">operand to visited.</param>
        public void Visit(IOperand iop)
        {
            if (iop == null)
                throw new ArgumentNullException("iop");

            Process(iop);
        }
        /// <summary>
        /// Visits recursively an terminator.
        /// </summary>
        /// <param name="ibtt">terminator to be visited</param>
        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (ibtt == null)
                throw new ArgumentNullException("ibtt");

            Process(ibtt);
        }
        /// <summary>
        /// Visits recursively a demux.
        /// </summary>
        /// <param name="ibtdm">demux to be visited</param>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm == null)
                throw new ArgumentNullException("ibtdm");

            Process(ibtdm);
            // The demux is processed before its input is visited.
            if (ibtdm.Input != null) ibtdm.Input.Visit(this);
        }
        /// <summary>
        /// Visits recursively a mux.
        /// </summary>
        /// <param name="ibtm">mux to be visited.</param>
        public void VisitMux(IBoxTreeMux ibtm)
        {
            if (ibtm == null)
                throw new ArgumentNullException("ibtm");

            Process(ibtm);
        }
        /// <summary>
        /// Visits recursively an operand.
        /// </summary>
        /// <param name="ibto">operand to be visited.</param>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (ibto == null)
                throw new ArgumentNullException("ibto");

            Process(ibto);
            Visit(ibto.Operand);
        }
        
        /// <summary>
        /// Visits an st snippet
        /// </summary>
        /// <param name="snippet">st snippet, which is visited.</param>
        public void VisitStSnippet(ISTSnippet snippet)
        {
            if (snippet == null)
                throw new ArgumentNullException("snippet");

            Process(snippet);
        }

        /// <summary>
        /// Visits recursively a box.
        /// </summary>
        /// <param name="ibtb">box to be visited.</param>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
                throw new ArgumentNullException("ibtb");

            Process(ibtb);
            // Order is box, inputs, outputs, instance, then ST snippet. Null input or output
            // entries are skipped.
            foreach (IBoxTree ibt in ibtb.InputItemList)
            {
                if (ibt != null) ibt.Visit(this);
            }

            foreach (IOperand ibo in ibtb.Outputs.List)
            {
                if (ibo != null) Visit(ibo);
            }

            if (ibtb.Instance != null)
                Visit(ibtb.Instance);

            // Only boxes that report ProvidesSTSnippet are cast to IBoxTreeBox7 for their snippet.
            if ((ibtb as IBoxTreeBox8).ProvidesSTSnippet)
                VisitStSnippet(((IBoxTreeBox7)ibtb).STSnippet);
        }
        /// <summary>
        /// Visits recursively an assigment.
        /// </summary>
        /// <param name="ibta">assigment to be visited.</param>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (ibta == null)
                throw new ArgumentNullException("ibta");

            Process(ibta);
            if (ibta.RValue != null)
            {
                // The flag is true only while the right value of an assignment is being visited,
                // and it is set back to false afterwards.
                _bHasSideEffects = true;
                ibta.RValue.Visit(this);
                _bHasSideEffects = false;
            }

            // Outputs are visited after the right value.
            if (ibta.Outputs.List != null)
            {
                foreach (IOperand ibo in ibta.Outputs.List)
                {
                    Visit(ibo);
                }
            }
        }
        /// <summary>
        /// Visits recursively an parallel construct.
        /// </summary>
        /// <param name="ibtp">parallel construct to be visited.</param>
        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp == null)
                throw new ArgumentNullException("ibtp");

            Process(ibtp);
            // The input of the parallel branch is visited before its branches.
            if (ibtp.Input != null) ibtp.Input.Visit(this);
            foreach (IBoxTree ibt in ibtp.Trees)
            {
                ibt.Visit(this);
            }
        }
        #endregion

        #region Processing of network elements
        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="impl">network item, on which the action shall be performed.</param>
        protected virtual void Process(INWLImplementationObject impl)
        {
        }

        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="inw">network item, on which the action shall be performed.</param>
        protected virtual void Process(INetwork inw)
        {

        }
        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="ibtt">network item, on which the action shall be performed.</param>
        protected virtual void Process(IBoxTreeTerminator ibtt)
        {

        }

        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="ibtdm">network item, on which the action shall be performed.</param>
        protected virtual void Process(IBoxTreeDemux ibtdm)
        {

        }

        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="ibtm">network item, on which the action shall be performed.</param>
        protected virtual void Process(IBoxTreeMux ibtm)
        {

        }
        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="ibto">network item, on which the action shall be performed.</param>
        protected virtual void Process(IBoxTreeOperand ibto)
        {

        }
        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="ibtb">network item, on which the action shall be performed.</param>
        protected virtual void Process(IBoxTreeBox ibtb)
        {

        }
        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="ibta">network item, on which the action shall be performed.</param>
        protected virtual void Process(IBoxTreeAssign ibta)
        {

        }
        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="iILStatement">network item, on which the action shall be performed.</param>
        protected virtual void Process(IILStatement iILStatement)
        {

        }
        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="iop">network item, on which the action shall be performed.</param>
        protected virtual void Process(IOperand iop)
        {

        }

        /// <summary>
        /// This method shall be concretized to provide an action for network items.
        /// </summary>
        /// <param name="ibtp">network item, on which the action shall be performed.</param>
        protected virtual void Process(IBoxTreeParallel ibtp)
        {

        }

        /// <summary>
        /// This method shall be concretized to provide an action for st snippets.
        /// </summary>
        /// <param name="snippet">st snippet, on which the action shall be performed.</param>
        protected virtual void Process(ISTSnippet snippet)
        {

        }

        /// <summary>
        /// This method shall be concretized to provide an action concerning a final action for a NWL implementation object.
        /// </summary>
        /// <param name="impl">NWL implementation object</param>
        protected virtual void ProcessFinal(INWLImplementationObject impl)
        {
        }
        #endregion

        /// <summary>
        /// Proccesses the provided st snippet.
        /// </summary>
        /// <param name="snippet">St snippet.</param>
        /// <param name="owningGuid">Owning guid.</param>
        protected void ProcessSnippet(ISTSnippet snippet, Guid owningGuid)
        {
            // A cross reference registered for the whole snippet id wins. Only when none is
            // registered are the per-line entries of the snippet text combined.
            ICrossRefCollection ibcr = null;
            _dict.TryGetValue(snippet.Id, out ibcr);

            if (ibcr == null)
            {
                ISTImplementationObject stImplObj = snippet.Snippet;
                for (int i = 0; i < stImplObj.TextDocument.LineCount; i++)
                {
                    long id = stImplObj.TextDocument.GetLineId(i);
                    ICrossRefCollection ctScope = null;
                    if (_dict.TryGetValue(id, out ctScope))
                    {
                        // The first matching line is taken as is, and each later match is added
                        // with GetUnion. If no line matches, ibcr stays null and nothing is done.
                        if (ibcr != null && ctScope != null)
                        {
                            ibcr = ibcr.GetUnion(ctScope);
                        }
                        else
                        {
                            ibcr = ctScope;
                        }
                    }
                }
            }
            if (ibcr != null)
            {
                foreach (ICrossReferenceNode node in ibcr)
                {
                    IRefactoringOperation op = ibcr[node];
                    // Only operation types the helper supports for text are applied, and any
                    // successful application marks the object as modified.
                    if (s_refactoringHelper3.Value.SupportsStandardOperationForText(op.GetType()))
                    {
                        _bModified |= s_refactoringHelper3.Value.PerformStandardOperationForTextDocument(null, ibcr, owningGuid, snippet.Snippet.TextDocument);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if text change is possible at provided position.
        /// </summary>
        /// <param name="stSourceText">Text to be checked.</param>
        /// <param name="stExpectedText">Text, which shall be replace.</param>
        /// <param name="nPositionOffset">Position in source text.</param>
        /// <param name="nLength">Length of text, which shall be replaced.</param>
        /// <returns>True, if text is equal to expected text.</returns>
        public bool ChangeTextPossible(string stSourceText, string stExpectedText, Int16 nPositionOffset, Int32 nLength)
        {
            // The offset plus length must lie within the text, and the comparison ignores case.
            // For example, "x := Foo" with expected "foo" at offset 5 and length 3 matches.
            return ((stSourceText.Length >= nPositionOffset + nLength) &&
                (String.Equals(stSourceText.Substring(nPositionOffset, nLength), stExpectedText, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Does change text, if possible.
        /// </summary>
        /// <param name="stSourceText">Text to be changed.</param>
        /// <param name="stNewName">New value.</param>
        /// <param name="stExpectedText">Text, which shall be replace.</param>
        /// <param name="nPositionOffset">Position in source text.</param>
        /// <param name="nLength">Length of text, which shall be replaced.</param>
        /// <param name="bAllowShift">If position offset shall be checked slightly before specified position.</param>
        /// <returns>True, if text was replaced; false otherwise.</returns>
        public bool DoTextChangeIfPossible(ref string stSourceText, string stNewName, string stExpectedText, Int16 nPositionOffset, Int32 nLength, 
            bool bAllowShift)
        {
            // The original text is kept in stSourceText until a replacement succeeds, so on false
            // the ref argument is unchanged.
            string stTmpName = stSourceText;
            if (ChangeTextPossible(stTmpName, stExpectedText, nPositionOffset, nLength))
            {
                stTmpName = stTmpName.Remove(nPositionOffset, nLength);
                stSourceText = stTmpName.Insert(nPositionOffset, stNewName);
                return true;
            }
            else if (bAllowShift && nPositionOffset > 0)
            {
                // Retries one character earlier to tolerate a position that is off by one. For
                // example, if the expected text starts at 4 while offset 5 is given, the retry at
                // 4 matches.
                if (ChangeTextPossible(stTmpName, stExpectedText, (Int16)(nPositionOffset - 1), nLength))
                {
                    stTmpName = stTmpName.Remove(nPositionOffset - 1, nLength);
                    stSourceText = stTmpName.Insert(nPositionOffset - 1, stNewName);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Gets the instance associated cross reference
        /// </summary>
        /// <param name="ibtb">Box treeand cross reference.</param>
        /// <returns>Found cross reference or null.</returns>
        public ICrossRefCollection GetCrossReferencesByBox(IBoxTreeBox ibtb)
        {
            ICrossRefCollection ctScope = null;

            // The instance cross reference is preferred when the instance has a non-empty
            // expression. Otherwise, or when no entry exists for the instance id, the box id is
            // used. The result is null if neither id is found.
            if (ibtb.Instance != null && !String.IsNullOrEmpty(ibtb.Instance.OperandExpr))
            {
                _dict.TryGetValue(ibtb.Instance.Id, out ctScope);
            }
            if (ctScope == null)
            {
                _dict.TryGetValue(ibtb.Id, out ctScope);
            }
            return ctScope;
        }
    }
}

/*
 * Keeps one network as a single ordered list that mixes box trees with split points (operands
 * naming intermediate results), along with a title, label, comment and out-commented flag, while
 * the abstract base adds a persisted id and a set of status flags. SetStatement is the main entry:
 * it turns a language model statement into a tree, places it in the list, may add a split point
 * after it, and then calls Normalize. Normalize folds a trailing assignment into a box output,
 * runs the optimizer over each tree and drops split points that no earlier assignment writes.
 * Every method that changes the list calls InvalidateIL. GetIdSetByCodeOffset renders the trees
 * back into text so the snippet provider can report the item ids found at a code offset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Base for network items: it carries the persisted id and plain get/set status flags, and no
    /// accessor here ties one flag to another, so any combination of flags can be set.
    /// </summary>
    internal abstract class AbstractNWLItem : 
        GenericObject2, INWLItem, IModification2, ISafetyNWLItem
    {

        /// <summary>
        /// Serialized as Id and copied on duplication; -1 is both the initial value here and the
        /// declared storage default.
        /// </summary>
        [DefaultSerialization("Id")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(-1L)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected long _id = -1;
        bool _bAdded = false;
        bool _bDeleted = false;
        bool _bChanged = false;
        bool _bAccepted = false;
        bool _bDeletedAfter = false;
        bool _bDeletedBefore = false;
        bool _bInserted = false;
        bool _bChangedContents = false;

        #region INWLItem Members

        /// <summary>
        /// ID
        /// </summary>
        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Added Flag
        /// </summary>
        public bool Added
        {
            get
            {
                return _bAdded;
            }
            set
            {
                _bAdded = value;
            }
        }


        /// <summary>
        /// Deleted Flag
        /// </summary>
        public bool Deleted
        {
            get
            {
                return _bDeleted;
            }
            set
            {
                _bDeleted = value;
            }
        }

        /// <summary>
        /// Changed Flag
        /// </summary>
        public bool Changed
        {
            get
            {
                return _bChanged;
            }
            set
            {
                _bChanged = value;
            }
        }

        /// <summary>
        /// Accepted Flag
        /// </summary>
        public bool Accepted
        {
            get
            {
                return _bAccepted;
            }
            set
            {
                _bAccepted = value;
            }
        }

        /// <summary>
        /// Deleted After Flag
        /// </summary>
        public bool DeletedAfter
        {
            get
            {
                return _bDeletedAfter;
            }
            set
            {
                _bDeletedAfter = value;
            }
        }

        /// <summary>
        /// Deleted Before Flag
        /// </summary>
        public bool DeletedBefore
        {
            get
            {
                return _bDeletedBefore;
            }
            set
            {
                _bDeletedBefore = value;
            }
        }


        /// <summary>
        /// Inserted Flag
        /// </summary>
        public bool Inserted
        {
            get
            {
                return _bInserted;
            }
            set
            {
                _bInserted = value;
            }
        }

        /// <summary>
        /// _bChangedContents Flag
        /// </summary>
        public bool ChangedContents
        {
            get
            {
                return _bChangedContents;
            }
            set
            {
                _bChangedContents = value;
            }
        }

        public bool Safe
        {
            get;
            set;
        }

        #endregion

    }

    [TypeGuid("{1049FE60-A863-49e9-BDB7-E395AF8B21EB}")]
    [StorageVersion("3.4.4.70")]
    internal class Network :
        AbstractNWLItem, INetwork4, INetwork3, INetwork2, 
        IDeletedBeforeAfter, ISafetyNetwork, INetworkHeaderModification
    {
        [DefaultSerialization("OutCommented")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bOutCommented = false;

        [DefaultSerialization("Comment")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stComment = "";

        [DefaultSerialization("Title")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stTitle = "";
        [DefaultSerialization("Label")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stLabel = "";

        /// <summary>
        /// Holds IBoxTree and IOperand entries in one list in network order, so an index can
        /// address either kind; GetTree and GetSplitPoint return null for the kind that is not at
        /// that index.
        /// </summary>
        [DefaultSerialization("NetworkItems")]
        [StorageVersion("3.3.0.0")]
        [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        LList<object> _networkItems = new LList<object>();

        [DefaultSerialization("Connectors")]
        [StorageVersion("3.4.1.0")]
        [StorageSaveAsNonGenericCollection("3.4.1.0-3.5.0.255")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Deep)]
        LList<IOperand> _connectors = new LList<IOperand>();

        /// <summary>
        /// Passed to the snippet provider when text is rebuilt for offset lookup; this class never
        /// assigns it, so it stays null until a caller sets it.
        /// </summary>
        public INWLImplementationObject ImplObj
        {
            get { return _implObj; }
            set { _implObj = value; }
        }
        INWLImplementationObject _implObj;

        public Network()
        {
        }

        /// <summary>
        /// Comment
        /// </summary>
        public string Comment
        {
            get
            {
                return _stComment;
            }
            set
            {
                _stComment = value;
            }
        }

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get
            {
                return _stTitle;
            }
            set
            {
                _stTitle = value;
            }
        }

        /// <summary>
        /// Label
        /// </summary>
        public string Label
        {
            get
            {
                return _stLabel;
            }
            set
            {
                _stLabel = value;
            }
        }

        public bool OutCommented
        {
            get { return _bOutCommented; }
            set
            {
                if (_bOutCommented != value)
                {
                    _bOutCommented = value;
                }
            }
        }

        /// <summary>
        /// Counts trees and split points together, so loops bounded by it visit both kinds and
        /// filter them through GetTree or GetSplitPoint.
        /// </summary>
        public int NetworkItemCount
        {
            get { return _networkItems.Count; }
        }

        /// <summary>
        /// Returns null for an empty list whatever i is, and also null when the item at i is a
        /// split point rather than a tree.
        /// </summary>
        public IBoxTree GetTree(int i)
        {
            return (_networkItems.Count > 0) ? (_networkItems[i] as IBoxTree) : null;
        }

        /// <summary>
        /// Overwrites the slot without a type check, so a tree slot can become a split point and
        /// the other way round.
        /// </summary>
        public void SetTree(int i, IBoxTree ibt)
        {
            _networkItems[i] = ibt;
            InvalidateIL();
        }

        /// <summary>
        /// Null when the item at i is a tree; unlike GetTree there is no empty-list guard.
        /// </summary>
        public IOperand GetSplitPoint(int i)
        {
            return _networkItems[i] as IOperand;
        }

        public void SetSplitPoint(int i, IOperand iop)
        {
            _networkItems[i] = iop;
            InvalidateIL();
        }

        public void AppendTree(IBoxTree ibt)
        {
            _networkItems.Add(ibt);
            InvalidateIL();
        }

        public void InsertTree(int i, IBoxTree ibt)
        {
            _networkItems.Insert(i, ibt);
            InvalidateIL();
        }

        public void AppendSplitPoint(IOperand iop)
        {
            _networkItems.Add(iop);
            InvalidateIL();
        }

        public void InsertSplitPoint(int i, IOperand iop)
        {
            _networkItems.Insert(i, iop);
            InvalidateIL();
        }

        /// <summary>
        /// Later items shift down by one, so forward loops that remove items must move their index
        /// back, as Normalize does after the optimizer runs.
        /// </summary>
        public void RemoveNetworkItem(int i)
        {
            _networkItems.RemoveAt(i);
            InvalidateIL();
        }

        private void InvalidateIL()
        {
        }

        public int GetCodeOffsetById(long id)
        {
            int iReturn = 0;
            return iReturn;
        }

        /// <summary>
        /// Rebuilds the network's text in one builder, the label line first and then each tree in
        /// order, and lets the snippet provider collect ids for iOffset while it renders.
        /// </summary>
        public long[] GetIdSetByCodeOffset(int iOffset)
        {
            LList<long> idList = new LList<long>();
            LStringBuilder sbText = new LStringBuilder();

            string stTextToProcess = null;
            if (Title.Length > 3 && Title.Substring(0, 3) == "@@@")
            {
                stTextToProcess = Title.Substring(3);
            }

            // A null or empty label adds nothing; otherwise the label is written, a colon is
            // appended when the scanner reads an identifier followed by a colon, and CRLF ends the
            // line.
            if (Label != null && Label != "")
            {
                IScanner scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(Label,
                    false, false, false, false);

                sbText.Append(Label);

                if (scanner.GetNext(out _) == TokenType.identifier && scanner.GetNext(out _) == TokenType.colon)
                {
                    sbText.Append(":");
                }

                sbText.Append("\r\n");
            }

            for (int i = 0; i < NetworkItemCount; i++)
            {
                IBoxTree ibt = GetTree(i);

                if (ibt != null)
                {
                    // Only trees up to the first one that yields ids get idList and iOffset; later
                    // trees are still rendered with a null list and -1, so the text keeps growing
                    // but no more ids are gathered, and the result holds ids from one tree at
                    // most. Split points are skipped because GetTree returns null for them.
                    if (idList.Count > 0)
                        new NWLLanguageSnippetProvider(
                            sbText,
                            ibt,
                            null,
                            -1,
                            _implObj,
                            true, true, true, true, false, false);
                    else
                    {
                        new NWLLanguageSnippetProvider(
                            sbText,
                            ibt,
                            idList,
                            iOffset,
                            _implObj,
                            true, true, true, true, false, false);
                    }
                }
            }
            return idList.ToArray();
        }

        /// <summary>
        /// Walks this network with an item visitor that feeds each item to the finder; the result
        /// is whatever the finder recorded for the id.
        /// </summary>
        public INWLItem GetItemById(long id)
        {
            NWLItemFinder nwlif = new NWLItemFinder(id);
            Accept(new NWLItemVisitor(nwlif));
            return nwlif.Item;
        }

        /// <summary>
        /// Returns false when the builder produced no tree, yet Normalize still runs on the
        /// existing list in that case, so the network can change even when the call reports
        /// failure.
        /// </summary>
        public bool SetStatement(IStatement state, Guid guidObject)
        {
            NetworkBuilder nb = new NetworkBuilder(guidObject);
            state.AcceptVisitor(nb);

            if (nb.GetTree() == null)
            {
                Normalize();
                return false;
            }

            // A tree that reads no intermediate results is inserted at the first split point's
            // index, just before it; otherwise, or when no split point exists, it is appended at
            // the end.
            BoxTreeDependencyChecker btdc = new BoxTreeDependencyChecker();
            int iIndex = -1;
            nb.GetTree().Visit(btdc);
            if (!btdc.UseIntermediateResults)
            {
                for (int i = 0; i < NetworkItemCount; i++)
                {
                    if (GetSplitPoint(i) != null)
                    {
                        iIndex = i;
                        break;
                    }
                }
            }
            if (iIndex == -1)
            {
                AppendTree(nb.GetTree());
            }
            else
            {
                InsertTree(iIndex, nb.GetTree());
            }
            // set intermediate result as output of statement, if there is
            // already a intermediate result as output
            if (nb.GetTree() is IBoxTreeAssign)
            {
                IBoxTreeAssign ibta = nb.GetTree() as IBoxTreeAssign;
                string strOutputExpr = ibta.Outputs.List[0].OperandExpr;
                // The output counts as an intermediate result when it has at least three
                // characters and begins with an underscore, a letter and a digit, for example _a1
                // or _X9Q; for such a target, a split point with the same expression is placed
                // right after the new tree.
                if (strOutputExpr.Length > 2 && strOutputExpr[0] == '_' && ((strOutputExpr[1] >= 'A' && strOutputExpr[1] <= 'Z') || (strOutputExpr[1] >= 'a' && strOutputExpr[1] <= 'z')) &&
                    strOutputExpr[2] >= '0' && strOutputExpr[2] <= '9')
                {
                    IOperand iopIntermediateResult = new Operand();
                    iopIntermediateResult.OperandExpr = ibta.Outputs.List[0].OperandExpr;
                    if (iIndex == -1)
                    {
                        AppendSplitPoint(iopIntermediateResult);
                    }
                    else
                    {
                        // Trace: [T0, SP, T1] with iIndex 1 becomes [T0, new, SP, T1] after
                        // InsertTree, and the new split point goes to index 2, giving [T0, new,
                        // SPnew, SP, T1].
                        InsertSplitPoint(iIndex + 1, iopIntermediateResult);
                    }
                }
            }

            // Runs after the split point is added, so the optimizer and the split-point sweep both
            // see the new tree and any split point created for it.
            Normalize();
            return true;
        }

        private IBoxTree GetOperand(IOperand iop, int iStartIndex)
        {
            if (iop != null && iop.OperandExpr != null)
            {
                for (int i = iStartIndex; i < NetworkItemCount; ++i)
                {
                    IBoxTreeBox ibtb = GetTree(i) as IBoxTreeBox;
                    if (ibtb != null)
                    {
                        string[] saOutputParams = ibtb.OutputParams.Names;
                        string stPrefix;

                        if (ibtb.CallType == Operator.OpCallFuncEn)
                        {
                            stPrefix = ibtb.BoxType.ToUpperInvariant() + ".";
                        }
                        else
                        {
                            stPrefix = ibtb.Instance.OperandExpr.ToUpperInvariant() + ".";
                        }

                        for (int j = 0; j < saOutputParams.Length; ++j)
                        {
                            if (iop.OperandExpr.ToUpperInvariant() == stPrefix + saOutputParams[j].ToUpperInvariant())
                            {
                                ibtb.Outputs.InsertOutputItem(j, null);
                                ibtb.Outputs.RemoveOutputItem(j + 1);
                                RemoveNetworkItem(i);
                                return ibtb;
                            }
                        }
                        if (iop.OperandExpr.ToUpperInvariant().IndexOf(stPrefix) == 0)
                        {
                            ibtb.OutputParams.InsertParam(0, iop.OperandExpr.Substring(stPrefix.Length), iop.Type);
                            ibtb.Outputs.InsertOutputItem(0, null);
                            RemoveNetworkItem(i);
                            return ibtb;
                        }
                    }
                }

                IBoxTreeOperand ibto = new BoxTreeOperand();
                ibto.Operand.OperandExpr = iop.OperandExpr;
                ibto.Operand.Comment = iop.Comment;
                return ibto;
            }
            else
            {
                IBoxTreeOperand ibto = new BoxTreeOperand();
                ibto.Operand.OperandExpr = "???";
                return ibto;
            }
        }

        /// <summary>
        /// Tidies the list in three steps: it folds a trailing assignment into a box output, runs
        /// BoxTreeOptimizer over every tree, and removes unreferenced split points. An empty list
        /// is left untouched, and when the fold succeeds the method returns at once, so the later
        /// steps do not run in that call.
        /// </summary>
        private void Normalize()
        {
            if (NetworkItemCount == 0)
            {
                return;
            }

            {
                // Intermediaere Ergebnisse werden ggf. im Ausdruck weiter genutzt und
                // dann als Ausgang der Anweisung erkannt.
                // Intermediaere Ergebnisse als Ausgang zum Fixen der String-Darstellung (RSV 226411)
                IBoxTreeAssign ibta = GetTree(NetworkItemCount - 1) as IBoxTreeAssign;
                if (ibta != null)
                {
                    IBoxTreeOperand ibto = ibta.RValue as IBoxTreeOperand;
                    if (ibto != null)
                    {
                        for (int i = 0; i < NetworkItemCount; ++i)
                        {
                            IBoxTreeBox ibtb = GetTree(i) as IBoxTreeBox;
                            if (ibtb == null)
                            {
                                IBoxTreeAssign ibta1 = GetTree(i) as IBoxTreeAssign;
                                if (ibta1 != null)
                                    ibtb = ibta1.RValue as IBoxTreeBox;
                            }
                            // A candidate is either a box item or the box on the right side of an
                            // assignment item, and it needs an instance and at least one output
                            // parameter. Example: the last item is x := FB1.Q, and an earlier FB1
                            // box has output parameter Q with a non-null output slot; that slot is
                            // rewritten to x and the trailing assignment is removed.
                            if (ibtb != null && ibtb.Instance != null && ibtb.Instance.OperandExpr != null && ibtb.OutputParams.Names.Length > 0)
                            {
                                string[] saOutputParams = ibtb.OutputParams.Names;

                                for (int j = 0; j < saOutputParams.Length; ++j)
                                {
                                    // Both sides are upper-cased invariantly, so fb1.q matches
                                    // FB1.Q.
                                    string stParamName = (ibtb.Instance.OperandExpr + "." + saOutputParams[j]).ToUpperInvariant();
                                    if (stParamName == ibto.Operand.OperandExpr.ToUpperInvariant() && ibtb.Outputs.List.Length > j && ibtb.Outputs.List[j] != null)
                                    {
                                        ibtb.Outputs.List[j].OperandExpr = ibta.Outputs.List[0].OperandExpr;
                                        RemoveNetworkItem(NetworkItemCount - 1);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                // Holds one entry per item, in item order: INSTANCE.FIRSTOUTPUT in upper case for
                // a box with an instance and outputs, null otherwise. Entries are added as the
                // loop advances, so when tree i is visited the list covers items 0 to i only.
                LList<string> llOutputNames = new LList<string>();

                for (int i = 0; i < NetworkItemCount; ++i)
                {
                    IBoxTreeBox ibtb = GetTree(i) as IBoxTreeBox;
					if (ibtb != null && ibtb.Instance != null && ibtb.Instance.OperandExpr != null && ibtb.OutputParams.Names.Length > 0)
						llOutputNames.Add((ibtb.Instance.OperandExpr + "." + ibtb.OutputParams.Names[0]).ToUpperInvariant());
					else
						llOutputNames.Add(null);
                    if (GetTree(i) != null)
                    {
                        int iOldCount = NetworkItemCount;
                        // The optimizer receives this network and can change its item count, so
                        // the index moves back by the number of removed items and the item that
                        // slid into the freed place is still visited. Example: with 6 items before
                        // and 5 after visiting i = 2, i becomes 1, and the loop's increment brings
                        // it back to 2.
                        BoxTreeOptimizer bto = new BoxTreeOptimizer(llOutputNames, this);
                        GetTree(i).Visit(bto);
                        i -= iOldCount - NetworkItemCount;
                    }
                }
            }
            // Runs from the end, so removing a split point does not shift indices still to be
            // visited. A split point with no matching assignment before it is removed; for
            // example, [_a1 := ..., SP _a1] keeps the split point, but it is dropped if the
            // optimizer removed that assignment.
            for (int i = NetworkItemCount - 1; i >= 0; --i)
            {
                // check whether the label is used elsewhere
                IOperand iop = GetSplitPoint(i);
                if (iop != null)
                {
                    bool bReferenced = false;
                    int startIndex;
                    for (startIndex = i - 1; startIndex >= 0; --startIndex)
                    {
                        IBoxTreeAssign ibt = GetTree(startIndex) as IBoxTreeAssign;
                        if (ibt != null)
                        {
                            IOperand[] outputs = ibt.Outputs.List;
                            int iOutputIndex = 0;
                            if (outputs.Length > 0 && outputs[0] != null &&
                                outputs[0].Flags.Jump)
                            {
                                ++iOutputIndex;
                            }
                            // The output at iOutputIndex is compared, skipping a leading jump
                            // output.
                            if (outputs.Length > iOutputIndex && outputs[iOutputIndex] != null && outputs[iOutputIndex].OperandExpr == iop.OperandExpr)
                            {
                                // The match uses ordinary string equality, so unlike the
                                // upper-cased comparisons in the fold step it is case-sensitive.
                                bReferenced = true;
                                break;
                            }
                        }
                    }

                    if (!bReferenced)
                    {
                        RemoveNetworkItem(i);
                    }
                }
            }
        }

        /// <summary>
        /// For a network argument the text is rebuilt as in the other overload. For any other item
        /// a single id is returned without rendering: the first output's id when the item is an
        /// assignment with a non-null first output, otherwise the item's own id.
        /// </summary>
        public long[] GetIdSetByCodeOffset(INWLItem inwlitem, int iOffset)
        {
            LList<long> idList = new LList<long>();
            long[] returnValue;
            LStringBuilder sbText = new LStringBuilder();

            string stTextToProcess = null;
            if (Title.Length > 3 && Title.Substring(0, 3) == "@@@")
            {
                stTextToProcess = Title.Substring(3);
            }

            IOperand op = null;
            if (Label != null && Label != "")
            {
                IScanner scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(Label,
                    false, false, false, false);

                sbText.Append(Label);

                if (scanner.GetNext(out _)==TokenType.identifier
                    && scanner.GetNext(out _) == TokenType.colon)
                {
                    sbText.Append(":");
                }

                sbText.Append("\r\n");
            }

            if (inwlitem is INetwork)
            {
                for (int i = 0; i < ((INetwork)inwlitem).NetworkItemCount; i++)
                {
                    IBoxTree ibt = GetTree(i);

                    if (ibt != null)
                    {
                        if (idList.Count > 0)
                        {
                            new NWLLanguageSnippetProvider(
                              sbText,
                              ibt,
                              null,
                              -1,
                              _implObj,
                              true, true, true, true, false, false);
                        }
                        else
                        {
                            new NWLLanguageSnippetProvider(
                              sbText,
                              ibt,
                              idList,
                              iOffset,
                              _implObj,
                              true, true, true, true, false, false);
                        }
                    }
                }
                returnValue = idList.ToArray();
            }
            else
            {
                if (inwlitem is IBoxTreeAssign && ((IBoxTreeAssign)inwlitem).Outputs.List.Length > 0)
                    op = ((IBoxTreeAssign)inwlitem).Outputs.List[0];
                if (op != null)
                {
                    // The output operand is read as an INWLItem, so the id of the assigned target
                    // is reported instead of the assignment's id.
                    returnValue = new long[] { ((INWLItem)op).Id };
                }
                else
                {
                    returnValue = new long[] { inwlitem.Id };
                }
            }
            return returnValue;
        }

        public void Accept(INWLItemVisitor visitor)
        {
            visitor.Visit(this);
        }

        #region INetwork2 Members

        /// <summary>
        /// Treats the first list entry as the network's tree: null when the list is empty, and also
        /// null when that entry is a split point.
        /// </summary>
        public IBoxTree Tree
        {
            get
            {
                if (_networkItems.Count > 0)
                {
                    return GetTree(0);
                }
                else
                    return null;
            }
            // A null value removes the first entry; otherwise an empty list gets the tree
            // appended, and a non-empty list has entry 0 replaced whatever kind it held.
            set
            {
                if (value == null)
                {
                    RemoveNetworkItem(0);
                }
                else
                {
                    if (_networkItems.Count == 0)
                    {
                        AppendTree(value);
                    }
                    else
                    {
                        SetTree(0, value);
                    }
                }
            }
        }

        #endregion

        int _iDeletedNWsBefore;
        int _iDeletedNWsAfter;

        public int DeletedNWsBefore
        {
            get { return _iDeletedNWsBefore; }
            set { _iDeletedNWsBefore = value; }
        }
        public int DeletedNWsAfter
        {
            get { return _iDeletedNWsAfter; }
            set { _iDeletedNWsAfter = value; }
        }
		#region ISafetyNetwork Members

		public bool TitleChanged
		{
			get;
			set;
		}

		public bool CommentChanged
		{
			get;
			set;
		}

		public bool LabelChanged
		{
			get;
			set;
		}

		#endregion
	}
}

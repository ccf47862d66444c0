using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Class providing some functionality to check/repair the format.
    /// </summary>
    internal class NWLFormatRepairer : INWLItemVisitor2, INWLItemVisitor, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor, IBoxTreeVisitor4
    {
        #region fields

        /// <summary>
        /// Container for parameters.
        /// </summary>
        private bool _bTopLevelElement;

        /// <summary>
        /// Container for parameters.
        /// </summary>
        private bool _bTransferFromRValueToAssignment;

        /// <summary>
        /// Container for parameters.
        /// </summary>
        private bool _bTransferFromInputToBoxInput;

        /// <summary>
        /// Container for parameters.
        /// </summary>
        private bool _bClearTopLevelAssignmentModifier;

        /// <summary>
        /// Container for parameters.
        /// </summary>
        private bool _bAddTransitionAssignment;
        #endregion
        #region methods

        /// <summary>
        /// Structure to find out types.
        /// </summary>
        private TypeProvider _typeProvider;

        /// <summary>
        /// display mode.
        /// </summary>
        private NWLDisplayMode _dm;

        /// <summary>
        /// name of object owning the implementation.
        /// </summary>
        protected string ObjectName { get; }

        /// <summary>
        /// indicating whether owner is transition.
        /// </summary>
        protected bool IsTransition { get; }

        /// <summary>
        /// indicates that currently a network is visited that shall get the assignment.
        /// </summary>
        private bool _bLastNetwork;

        /// <summary>
        /// Creates an object of type <see cref="NWLFormatRepairer"/>.
        /// </summary>
        /// <param name="parameters">container for configuration data.</param>
        /// <param name="nProjectHandle">current project.</param>
        /// <param name="objGuid">Current object</param>
        /// <param name="dm">display mode</param>
        /// <param name="owner">owner of implementation</param>
        public NWLFormatRepairer(RepairerParams parameters, int nProjectHandle, Guid objGuid, NWLDisplayMode dm, IObject owner)
        {
            // Each option is a bit in RepairerParams; a flag is on when its bit is set in
            // parameters.
            _bTransferFromRValueToAssignment = (0 < ((int)parameters & (int)RepairerParams.TransferFromRValueToAssignment));
            _bClearTopLevelAssignmentModifier = (0 < ((int)parameters & (int)RepairerParams.ClearTopLevelAssignmentModifier));
            _bTransferFromInputToBoxInput = (0 < ((int)parameters & (int)RepairerParams.TransferFromInputToBoxInput));
            _bAddTransitionAssignment = (0 < ((int)parameters & (int)RepairerParams.AddTransitionAssignment)); ;
            // The type provider must be set up for this project and object before any box is
            // visited, since VisitBox asks it whether a box is wired.
            _typeProvider = new TypeProvider();
            _typeProvider.Initialize(nProjectHandle, objGuid);
            _dm = dm;
            // With no owner, ObjectName stays null and IsTransition false, so no transition
            // assignment is ever added.
            if (owner != null)
            {
                string stType;
                bool bIsTransition, bIsMethod, bIsProperty, bIsAction;
                AdIdentifyObject.GetObjectType(owner, out stType, out bIsTransition, out bIsMethod, out bIsProperty, out bIsAction);
                ObjectName = stType;
                IsTransition = bIsTransition;
            }
        }

        #endregion

        #region member functions

        /// <summary>
        /// Performs a visit on <see cref="INWLImplementationObject"/>.
        /// </summary>
        /// <param name="impl"> a network</param>
        public void Visit(INWLImplementationObject impl)
        {
            if (impl == null)
                throw new ArgumentNullException("impl");

            // Stays -1 unless a transition with AddTransitionAssignment has a last live network
            // holding at most one item that is a box.
            int ilastNWOutputOnly = -1;
            if (IsTransition && _bAddTransitionAssignment)
            {
                // Searches backwards; the first network that is not commented out and has at most
                // one item decides, and the search stops there either way.
                for (int i = impl.NetworkList.Length - 1; i >= 0; i--)
                {
                    INetwork curNw = impl.GetNetwork(i);
                    // A network with zero items also passes this test, and GetTree(0) is then read
                    // on an empty network.
                    if (!curNw.OutCommented && curNw.NetworkItemCount <= 1)
                    {
                        if (!(curNw.GetTree(0) is IBoxTreeBox))
                            break;

                        ilastNWOutputOnly = i;
                        break;
                    }
                }
            }
            // Networks are visited in order, and _bLastNetwork is set only around the one chosen
            // network so no other network gets the assignment.
            for (int iNW = 0; iNW < impl.NetworkList.Length; iNW++)
            {
                INetwork inw = impl.GetNetwork(iNW);
                if (ilastNWOutputOnly == iNW)
                {
                    _bLastNetwork = true;
                }
                (inw as INetwork4).Accept(this);
                // Reset after each network so the flag never carries over to the next one.
                _bLastNetwork = false;
            }
        }

        /// <summary>
        /// Performs a visit on <see cref="INetwork"/>.
        /// </summary>
        /// <param name="inw">a network</param>
        public void Visit(INetwork inw)
        {
            if (inw == null)
                throw new ArgumentNullException("inw");
            INetworkWithIL inwil = inw as INetworkWithIL;

            // Networks in IL mode are not walked; their items stay unchanged.
            if (inwil == null || !inwil.ILActive)
            {
                for (int i = 0; i < inw.NetworkItemCount; i++)
                {
                    // Set before each item so VisitAssign can tell a top-level assignment from a
                    // nested one; any nested visit clears it.
                    _bTopLevelElement = true;
                    IBoxTree ibt = inw.GetTree(i);
                    if (ibt != null)
                    {
                        // Only the chosen final network reaches here, and it holds a box as its
                        // single item.
                        if (_bLastNetwork)
                        { // object box final output found: put into assignment box
                            IBoxTreeBox ibtb = ibt as IBoxTreeBox;
                            Debug.Assert(ibtb != null);
                            // Wraps the box only if it has a main output: the box becomes the
                            // right side of a new assignment to ObjectName, which replaces tree 0.
                            if (Common.GetBoxMainOutputIndex(ibtb).HasValue)
                            {
                                BoxTreeAssign ba = new BoxTreeAssign();
                                Operand op = new Operand();
                                op.OperandExpr = ObjectName;
                                ba.Outputs.AppendOutputItem(op);
                                ba.RValue = ibtb;
                                inw.SetTree(0, ba);
                            }
                        }
                        // The original box is visited, not the new assignment, so the assignment's
                        // own flags are not touched by this pass.
                        ibt.Visit(this);
                    }
                }
            }
        }

        /// <summary>
        /// Performs a visit on <see cref="IILStatement"/>.
        /// </summary>
        /// <param name="iILStatement">the Statement</param>
        public void Visit(IILStatement iILStatement)
        {
            if (iILStatement == null)
                throw new ArgumentNullException("iILStatement");

            //nothing to do
        }

        /// <summary>
        /// Performs a visit on <see cref="IOperand"/>.
        /// </summary>
        /// <param name="iop">the operand</param>
        public void Visit(IOperand iop)
        {
            if (iop == null)
                throw new ArgumentNullException("iop");
            // An operand ends the top-level state for anything visited after it.
            _bTopLevelElement = false;
        }

        /// <summary>
        /// Performs a visit on <see cref="IBoxTreeParallel"/>.
        /// </summary>
        /// <param name="ibtp">network box</param>
        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp == null)
                throw new ArgumentNullException("ibtp");
            // Nested items below a parallel node never count as top level.
            _bTopLevelElement = false;
            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
            }
            foreach (IBoxTree ibt in ibtp.Trees)
            {
                ibt.Visit(this);
            }
        }

        /// <summary>
        /// Performs a visit on <see cref="IBoxTreeTerminator"/>.
        /// </summary>
        /// <param name="ibtt">terminator box</param>
        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (ibtt == null)
                throw new ArgumentNullException("ibtt");
            _bTopLevelElement = false;
        }

        /// <summary>
        /// Performs a visit on <see cref="IBoxTreeDemux"/>.
        /// </summary>
        /// <param name="ibtdm">demux box</param>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm == null)
                throw new ArgumentNullException("ibtdm");

            _bTopLevelElement = false;
            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit(this);
            }
        }

        /// <summary>
        /// Performs a visit on <see cref="IBoxTreeMux"/>.
        /// </summary>
        /// <param name="ibtm">mux box</param>
        public void VisitMux(IBoxTreeMux ibtm)
        {
            // The merger of a mux is not visited from here, so it is not walked twice through the
            // mux.
            if (ibtm == null)
                throw new ArgumentNullException("ibtm");
        }

        /// <summary>
        /// Performs a visit on <see cref="IBoxTreeOperand"/>.
        /// </summary>
        /// <param name="ibto">operand</param>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (ibto == null)
                throw new ArgumentNullException("ibto");
        }

        /// <summary>
        /// Performs a visit on <see cref="IBoxTreeBox"/>.
        /// </summary>
        /// <param name="ibtb">BOX</param>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
                throw new ArgumentNullException("ibtb");
            _bTopLevelElement = false;
            // Asked once per box; a wired box never takes modifiers from its inputs.
            bool bWired = _typeProvider.Wired(ibtb, _dm, TypeHandlingMode.PreferEmbedded, true, null);
            IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;
            for (int i = 0; i < ibtb.InputItemList.Length; i++)
            {
                IBoxTree ibtCur = ibtb.InputItemList[i];
                bool bContainsType;
                if (bWired)
                {
                    bContainsType = false;
                }
                else
                {
                    IBoxTreeOperand ibto = ibtCur as IBoxTreeOperand;
                    // Unwired box: only a pure ladder operand counts as carrying no type; every
                    // other input does.
                    if (ibto != null && _typeProvider.IsPureLadder(ibto, _dm, TypeHandlingMode.PreferEmbedded, true, null))
                    {
                        bContainsType = false;
                    }
                    else
                    {
                        bContainsType = true;
                    }
                }
                // Moves the input's modifiers onto the box's input slot and resets the input to
                // defaults; items marked Fixed by the user are left alone.
                if (_bTransferFromInputToBoxInput
                    && !((ibtCur.Flags as Flags).Fixed)
                    && bContainsType)
                {
                    // The flags are copied into a new object first, because the input's own flags
                    // are reset right after.
                    IFlags2 f = (new Flags() as IFlags2);
                    f.CopyFrom(ibtCur.Flags as IFlags2);
                    ibtb6.SetInputFlag(i, f);
                    (ibtCur.Flags as IFlags2).CopyFrom(new Flags());
                }
                // Visited after any transfer, so nested items see the input already reset.
                ibtb.InputItemList[i].Visit(this);
            }
        }

        /// <summary>
        /// Performs a visit on <see cref="IBoxTreeAssign"/>.
        /// </summary>
        /// <param name="ibta">assignment</param>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (ibta == null)
                throw new ArgumentNullException("ibta");
            // Saved before clearing, since the RValue visit below must not see this assignment as
            // top level.
            bool bCurTopLevelElem = _bTopLevelElement;
            _bTopLevelElement = false;
            
            // Only an assignment directly at network level has its modifier cleared, and only if
            // not Fixed.
            if (_bClearTopLevelAssignmentModifier
                && bCurTopLevelElem
                && !((ibta as IBoxTree).Flags as Flags).Fixed)
            {
                ((ibta as IBoxTree).Flags as IFlags2).CopyFrom(new Flags());
            }

            // Moves modifiers from a non-operand right side onto the assignment, then resets the
            // right side; a Fixed right side is kept.
            if (ibta.RValue != null
                && !(ibta.RValue is IBoxTreeOperand) && _bTransferFromRValueToAssignment
                && !(ibta.RValue.Flags as Flags).Fixed)
            {
                ((ibta as IBoxTree).Flags as IFlags2).CopyFrom(ibta.RValue.Flags as IFlags2);
                (ibta.RValue.Flags as IFlags2).CopyFrom(new Flags());
            }

            // The right side is visited after the transfer, so it is walked with its flags already
            // reset.
            if (ibta.RValue != null)
            {
                ibta.RValue.Visit(this);
            }
        }
        #endregion
    }

    /// <summary>
    /// Message Category.
    /// </summary>
    [TypeGuid("{0986C5DD-CA06-40A7-94E5-BF42DE3DFD91}")]
    public class NWLFormatCheckMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Text.
        /// </summary>
		public string Text
        {
            // Text comes from the localized resources.
            get { return Strings.NWLFormatCheckMessageCategory; }
        }

        /// <summary>
        /// Icon.
        /// </summary>
		public Icon Icon
        {
            // No icon is shown for this category.
            get { return null; }
        }
    }

    /// <summary>
    /// Poll message.
    /// </summary>
    public class NWLFormatCheckMessage : IMessage3, IMessage2
    {
        /// <summary>
        /// Message text.
        /// </summary>
        private string _stText;

        /// <summary>
        /// Errorlevel.
        /// </summary>
        private Severity _severity;

        /// <summary>
        /// Project containing the object whose compilation caused the message.
        /// </summary>
        private int _nProjectHandle;

        /// <summary>
        /// Object which contains the position specified by lPosition.
        /// If you do not pass the information to the constructor, the default guid.empty will be used.
        /// </summary>
        private Guid _objectGuid;

        /// <summary>
        /// Position of error within the block.
        /// If you do not pass the information to the constructor, the method or implementation, which
        /// contains this position, will checked to get the correct position.
        /// </summary>
        private long _lPosition;

        /// <summary>
        /// Context required for repairing.
        /// </summary>
        private RepairContext _repairContext;

        #region interface IMessage

        /// <summary>
        /// Constructor.
        /// </summary>
        public NWLFormatCheckMessage(int nProjectHandle, Guid objectGuid, long lPosition, string stText, Severity severity, RepairContext repairContext)
        {
            // The repair context may be null; Authorize then only opens the editor and asks
            // nothing.
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _lPosition = lPosition;
            _stText = stText;
            _severity = severity;
            _repairContext = repairContext;
        }

        /// <summary>
        /// Handle of the project.
        /// </summary>
		public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// Guid of object which contains the position.
        /// </summary>
		public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Position.
        /// </summary>
		public long Position
        {
            get { return _lPosition; }
        }

        /// <summary>
        /// Position offset, not used.
        /// </summary>
		public short PositionOffset
        {
            // Always 0; the selection uses only Position.
            get { return 0; }
        }

        /// <summary>
        /// Length of highlighting, unused.
        /// </summary>
		public short Length
        {
            get { return 0; }
        }

        /// <summary>
        /// Message text.
        /// </summary>
		public string Text
        {
            get { return _stText; }
        }

        /// <summary>
        /// Severvity of message.
        /// </summary>
		public Severity Severity
        {
            get { return _severity; }
        }

        /// <summary>
        /// Handler called when the user tries to modify the object.
        /// </summary>
		public MessageDetailsHandler DetailsHandler
        {
            // A new delegate each time, bound to this message's project and object.
            get { return new MessageDetailsHandler(this.Authorize); }
        }

        /// <summary>
        /// the handler data for repair.
        /// </summary>
        public object DetailsHandlerData
        {
            // Passed back to Authorize as its data argument.
            get { return _repairContext; }
        }

        /// <summary>
        /// Color of message.
        /// </summary>
		public Color FontColor
        {
            get {
                // Color.Empty leaves the default color in place.
                return Color.Empty;
            }

        }
        #endregion
        #region helper function
        /// <summary>
        /// authorize an item for modification
        /// </summary>
        /// <param name="msg">the calling message</param>
        /// <param name="data">the repair context</param>
		private void Authorize(IMessage msg, object data)
        {
            // Opens the object's default editor and selects the message position before asking the
            // user anything.
            IMetaObjectStub msoObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
            Debug.Assert(msoObject != null);
            Type tpObjectType = msoObject.ObjectType;
            Type[] aEmbeddedObjectTypes = msoObject.EmbeddedObjectTypes;

            Guid widDefaultEditor = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(tpObjectType, aEmbeddedObjectTypes);
            IEditorView mevView = APEnvironment.Engine.Frame.OpenEditorView(msoObject, widDefaultEditor, null);

            if (mevView != null)
            {
                // The offset is always 0, so only the stored position is selected.
                long lSelectionPosition = PositionHelper.CombinePosition(_lPosition, (short)0);
                mevView.Select(lSelectionPosition, 0);
            }

            // Without a RepairContext only the editor is opened and nothing is changed.
            if (data is RepairContext)
            {
                RepairContext repairContext = (RepairContext)data;
                string stFirstMsgLine = "?";
                // The prompt's default answer follows the guessed action: Yes to clear or
                // transfer, No to leave as is.
                PromptResult owResult = PromptResult.No;
                PromptChoice choice = PromptChoice.YesNoCancel;
                // For GuessAction.None or any other value the line stays "?" with Yes/No/Cancel
                // and default No.
                switch (repairContext.GuessAction)
                {
                    case GuessAction.ClearModifier:

                        stFirstMsgLine = Strings.NWLClearOrLeave;
                        owResult = PromptResult.Yes;
                        break;
                    case GuessAction.LeaveAsIs:

                        stFirstMsgLine = Strings.NWLClearOrLeave;
                        owResult = PromptResult.No;
                        break;
                    // Transfer offers only OK or Cancel, so Cancel is the only way to leave it
                    // unchanged.
                    case GuessAction.TransferRight: stFirstMsgLine = Strings.NWLTransferOrLeave;
                        owResult = PromptResult.Yes;
                        choice = PromptChoice.OKCancel;
                        break;
                }
                if (!string.IsNullOrEmpty(repairContext.Hint))
                {
                    // The hint is appended after a blank line.
                    stFirstMsgLine = stFirstMsgLine + "\r\n\r\n" + repairContext.Hint;
                }
                owResult = Common.ShowPrompt(stFirstMsgLine, choice, owResult, "NWLAuthorizeModifier");

                // Yes/OK apply the repair and No still marks the item Fixed; only Cancel leaves
                // everything untouched.
                if (owResult != PromptResult.Cancel)
                {
                    // fix it
                    try
                    {
                        // Any failure from here on is swallowed, so a failed repair leaves no
                        // message and no error.
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

                        Debug.Assert(mo != null);
                        Debug.Assert(APEnvironment.ObjectMgr.IsObjectToModify(mo));
                        if (mo.Object.EmbeddedObjects.Length > 0)
                        {
                            // The last embedded object is taken as the network implementation; if
                            // it is not one, nothing is changed.
                            INWLImplementationObject2 nimplObject = mo.Object.EmbeddedObjects[mo.Object.EmbeddedObjects.Length - 1] as INWLImplementationObject2;
                            if (nimplObject != null)
                            {
                                // The item is found by id across the whole implementation; if not
                                // found, the object is still saved unchanged.
                                NWLItemFinder nItemFinder = new NWLItemFinder(repairContext.ItemId);
                                nimplObject.Accept(new NWLItemVisitor(nItemFinder));
                                if (nItemFinder.Item != null)
                                {
                                    IBoxTree ibt = nItemFinder.Item as IBoxTree;
                                    if (ibt != null)
                                    {
                                        Flags flags = (ibt.Flags as Flags);
                                        // Marked Fixed before any change, so later repair passes
                                        // skip this item whatever the answer.
                                        flags.Fixed = true;
                                        if (owResult == PromptResult.Yes || owResult == PromptResult.OK)
                                        {
                                            // None also clears, so an answer of Yes with no guess
                                            // behaves like ClearModifier.
                                            if (repairContext.GuessAction == GuessAction.ClearModifier
                                                || repairContext.GuessAction == GuessAction.None)
                                            {
                                                (ibt.Flags as IFlags2).CopyFrom(new Flags());
                                            }
                                            if (repairContext.GuessAction == GuessAction.TransferRight)
                                            {
                                                // -1 means no parent; a transfer then does nothing
                                                // beyond marking the item Fixed.
                                                if (repairContext.ParentItemId != -1)
                                                {
                                                    NWLItemFinder nParentItemFinder = new NWLItemFinder(repairContext.ParentItemId);
                                                    nimplObject.Accept(new NWLItemVisitor(nParentItemFinder));
                                                    if (nParentItemFinder.Item != null)
                                                    {
                                                        IBoxTree iParentTree = nParentItemFinder.Item as IBoxTree;
                                                        if (iParentTree != null)
                                                        {
                                                            // The found item must be a box that can hold input
                                                            // flags, and the index must be inside its input
                                                            // list; the parent's flags move into that slot and
                                                            // the parent is reset.
                                                            IBoxTreeBox6 ibtb6 = ibt as IBoxTreeBox6;
                                                            if (ibtb6 != null && repairContext.IndexInParent <
                                                            ibtb6.InputItemList.Length)
                                                            {
                                                                IFlags2 f = (new Flags() as IFlags2);
                                                                f.CopyFrom(iParentTree.Flags as IFlags2);
                                                                ibtb6.SetInputFlag(repairContext.IndexInParent, f);
                                                                (iParentTree.Flags as IFlags2).CopyFrom(new Flags());
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }    

                                        // All format check messages for this object are removed,
                                        // others are kept: the category is cleared and the rest
                                        // added back in their old order.
                                        LList<IMessage> ecm = new LList<IMessage>(APEnvironment.MessageStorage.GetMessages(NWLSystemInterface.s_formatCheckMessageCategory));
                                        // Walks from the end so removals do not shift the entries
                                        // still to be checked.
                                        for (int i = ecm.Count - 1; i >= 0; --i)
                                        {
                                            if (ecm[i].ObjectGuid == this._objectGuid)
                                            {
                                                ecm.RemoveAt(i);
                                            }
                                        }
                                        APEnvironment.MessageStorage.ClearMessages(NWLSystemInterface.s_formatCheckMessageCategory);
                                        foreach (IMessage em in ecm)
                                        {
                                            APEnvironment.MessageStorage.AddMessage(NWLSystemInterface.s_formatCheckMessageCategory, em);
                                        }
                                    }
                                }
                                // Saves the object even when no item was found or changed, so the
                                // Fixed mark is stored.
                                APEnvironment.ObjectMgr.SetObject(mo, true, null);
                            }
                        }
                    }
                    catch
                    {
                    } 
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Message Category, contains resulst messages.
    /// </summary>
    [TypeGuid("{207897CA-D9E6-4537-9118-DF228A267919}")]
    public class NWLAutoFormatCorrectionResultsMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Category text.
        /// </summary>
		public string Text
        {
            // Text comes from the localized resources.
            get { return Strings.NWLAutoFormatCorrectionMessageCategory; }
        }

        /// <summary>
        /// Category icon.
        /// </summary>
		public Icon Icon
        {
            // No icon is shown for this category.
            get { return null; }
        }
    }

    /// <summary>
    /// Poll message for autofix result list.
    /// </summary>
    public class NWLAutoFormatCorrectionResultsCheckMessage : IMessage
    {
        /// <summary>
        /// Message text.
        /// </summary>
        private string _stText;

        /// <summary>
        /// Errorlevel.
        /// </summary>
        private Severity _severity;

        /// <summary>
        /// Project containing the object whose compilation caused the message.
        /// </summary>
        private int _nProjectHandle;

        /// <summary>
        /// Object the message refers to.
        /// </summary>
        private Guid _objectGuid;

        #region interface IMessage

        /// <summary>
        /// Constructor.
        /// </summary>
        public NWLAutoFormatCorrectionResultsCheckMessage(int nProjectHandle, Guid objectGuid, string stText, Severity severity)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _stText = stText;
            _severity = severity;
        }

        /// <summary>
        /// Handle of the project.
        /// </summary>
		public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// Guid of object which contains the position.
        /// </summary>
		public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Position, always -1.
        /// </summary>
		public long Position
        {
            // Fixed at -1, so these result messages point to no position inside the object.
            get { return -1; }
        }

        /// <summary>
        /// Position offset, not used.
        /// </summary>
		public short PositionOffset
        {
            get { return 0; }
        }

        /// <summary>
        /// Length of highlighting, unused.
        /// </summary>
		public short Length
        {
            get { return 0; }
        }

        /// <summary>
        /// Message text.
        /// </summary>
		public string Text
        {
            get { return _stText; }
        }

        /// <summary>
        /// Severvity of message.
        /// </summary>
		public Severity Severity
        {
            get { return _severity; }
        }

        #endregion

    }

    /// <summary>
    /// Shortcut for repair.
    /// </summary>
    public class RepairContext
    {
        /// <summary>
        /// Variable container.
        /// </summary>
        private long _lItemId ;

        /// <summary>
        /// Variable container.
        /// </summary>
        private long _lParentItemId;

        /// <summary>
        /// Variable container.
        /// </summary>
        private int _nIndexInParent;

        /// <summary>
        /// Variable container.
        /// </summary>
        private GuessAction _guessAction;

        /// <summary>
        /// Variable container.
        /// </summary>
        private string _stHint;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RepairContext(long lItemId, long IParentItemId, int nIndexInParent, GuessAction guessAction, string stHint)
        {
            // The parameter name starts with a capital I, not a lower-case l; it holds the parent
            // item id, -1 for none.
            _lItemId = lItemId;
            _lParentItemId = IParentItemId;
            _nIndexInParent = nIndexInParent;
            _guessAction = guessAction;
            _stHint = stHint;
        }

        /// <summary>
        /// Item id of modification context.
        /// </summary>
        public long ItemId
        {
            // Used to find the item again by id when the user confirms the repair.
            get { return _lItemId; }
        }

        /// <summary>
        /// Parent item id of modification context.
        /// </summary>
        public long ParentItemId
        {
            // -1 when there is no parent; Authorize then skips the transfer.
            get { return _lParentItemId; }
        }

        /// <summary>
        /// Index in parent.
        /// </summary>
        public int IndexInParent
        {
            // Checked against the box's input count before use; an index out of range means no
            // transfer.
            get { return _nIndexInParent;}
        }

        /// <summary>
        /// Hint for modification.
        /// </summary>
        public string Hint
        {
            // Null or empty means no extra text in the prompt.
            get { return _stHint; }
        }

        /// <summary>
        /// Action for repair.
        /// </summary>
        public GuessAction GuessAction
        {
            // Decides the prompt text, its buttons and default answer, and which repair is
            // applied.
            get { return _guessAction; }
        }
    }
}

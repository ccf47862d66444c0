/*
 * Provides undo and redo actions for edits made through the safety NVL sender and receiver
 * editors: text box contents, cells of the network configuration table, and the receiver's
 * associated sender. Each action holds an old and a new value and applies one of them through the
 * editor it was built with. The text box and network actions accept either a sender or a receiver
 * editor and dispatch on whichever is set. Compound grouping uses first and last flags, but a
 * transaction is opened only when a receiver editor is present. A masked text box that claims the
 * standard undo command for itself is also defined here.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety.NetVar
{
    #region AbstractNVLTextBoxChangeAction
	/// <summary>
	/// Exactly one of the two editor fields is set, depending on which constructor ran. Subclasses
	/// test SenderEditor first and fall back to ReceiverEditor.
	/// </summary>
	abstract class AbstractNVLTextBoxChangeAction : IUndoableAction
	{
        private SafetyNVLSenderEditor _senderEditor = null;
        private SafetyNVLReceiverEditor _receiverEditor = null;

        protected SafetyNVLSenderEditor SenderEditor
        {
            get { return _senderEditor; }
        }

        protected SafetyNVLReceiverEditor ReceiverEditor
        {
            get { return _receiverEditor; }
        }

		private bool _bIsFirstInCompoundAction = false;
		private bool _bIsLastInCompoundAction = false;

        protected AbstractNVLTextBoxChangeAction(SafetyNVLSenderEditor editor, bool bIsFirst, bool bIsLast)
		{
            _senderEditor = editor;
            _receiverEditor = null;
			_bIsFirstInCompoundAction = bIsFirst;
			_bIsLastInCompoundAction = bIsLast;
		}

        protected AbstractNVLTextBoxChangeAction(SafetyNVLReceiverEditor editor, bool bIsFirst, bool bIsLast)
        {
            _receiverEditor = editor;
            _senderEditor = null;
            _bIsFirstInCompoundAction = bIsFirst;
            _bIsLastInCompoundAction = bIsLast;
        }

		protected abstract void DoUndo();

		protected abstract void DoRedo();

		#region Belongs to IUndoableAction

		public abstract string Description
		{
			get;
		}

		/// <summary>
		/// A transaction wraps the step only for a receiver editor; with a sender editor, Undo and
		/// Redo just run the step. Undo opens the transaction on the action flagged last because a
		/// group is undone in reverse order.
		/// </summary>
		public object Undo()
		{
			if (_bIsLastInCompoundAction && _receiverEditor != null)
			{
				_receiverEditor.StartTransaction();
			}

			this.DoUndo();

			if (_bIsFirstInCompoundAction && _receiverEditor != null)
			{
                _receiverEditor.EndTransaction();
			}
			return null;
		}

		public object Redo()
		{
			if (_bIsFirstInCompoundAction && _receiverEditor != null)
			{
                _receiverEditor.StartTransaction();
			}

			this.DoRedo();

			if (_bIsLastInCompoundAction && _receiverEditor != null)
			{
                _receiverEditor.EndTransaction();
			}

			return null;
		}

		/// <summary>
		/// Returning false keeps every action as its own entry instead of folding successive edits
		/// into one.
		/// </summary>
		public bool Merge(PELTELOR.ElreVia.Core.Objects.IUndoableAction action)
		{
			return false;
		}
		#endregion
	}
    #endregion

    //=============================================================================================================

    #region ReplaceNVLTextBoxEntryAction
	class ReplaceNVLTextBoxEntryAction : AbstractNVLTextBoxChangeAction
	{
		/// <summary>
		/// The text box control itself is kept, so later undo and redo calls act on that same
		/// control instance.
		/// </summary>
		private string _entryNew = null;
		private string _entryOld = null;
        private MaskedTextBox _editTextBox = null;

		#region Construction

		internal ReplaceNVLTextBoxEntryAction(SafetyNVLSenderEditor editor, 
											  MaskedTextBox editTextBox, string stOldValue, string stNewValue,
											  bool bIsFirst, bool bIsLast) :
			base(editor, bIsFirst, bIsLast)
		{
			_entryNew = stNewValue;
			_editTextBox = editTextBox;
			_entryOld = stOldValue;
		}

        internal ReplaceNVLTextBoxEntryAction(  SafetyNVLReceiverEditor editor, 
                                                MaskedTextBox editTextBox, string stOldValue, string stNewValue,
                                                bool bIsFirst, bool bIsLast) :
            base(editor, bIsFirst, bIsLast)
        {
            _entryNew = stNewValue;
            _editTextBox = editTextBox;
            _entryOld = stOldValue;
        }

		#endregion

		#region implement AbstractNVLAction

		/// <summary>
		/// Undo passes the old value first and the new value second; DoRedo passes them in the
		/// opposite order.
		/// </summary>
		protected override void DoUndo()
		{
            if (this.SenderEditor != null)
                this.SenderEditor.ChangeTextBoxContent(_editTextBox, _entryOld, _entryNew);
            else if (this.ReceiverEditor != null)
                this.ReceiverEditor.ChangeTextBoxContent(_editTextBox, _entryOld, _entryNew);
		}

		protected override void DoRedo()
		{
            if (this.SenderEditor != null)
                this.SenderEditor.ChangeTextBoxContent(_editTextBox, _entryNew, _entryOld);
            else if (this.ReceiverEditor != null)
                this.ReceiverEditor.ChangeTextBoxContent(_editTextBox, _entryNew, _entryOld);
        }
		#endregion

		#region implement IUndoableAction

		public override string Description
		{
			get { return string.Empty; }
		}

		#endregion
	}
    #endregion

    #region ReplaceNVLNetworkEntryAction
	class ReplaceNVLNetworkEntryAction : AbstractNVLTextBoxChangeAction
	{
        private string _entryNew = null;
        private string _entryOld = null;
        /// <summary>
        /// The row and column identify a cell of the network configuration table and are passed
        /// unchanged to the editor.
        /// </summary>
        private int _nRow = -1;
        private int _nCol = -1;

		#region Construction

        internal ReplaceNVLNetworkEntryAction(  SafetyNVLSenderEditor editor,
                                                int nRow, int nCol, string stOldValue, string stNewValue,
                                                bool bIsFirst, bool bIsLast) :
            base(editor, bIsFirst, bIsLast)
		{
            _nRow = nRow;
            _nCol = nCol;
            _entryOld = stOldValue;
			_entryNew = stNewValue;
		}

        internal ReplaceNVLNetworkEntryAction(  SafetyNVLReceiverEditor editor,
            int nRow, int nCol, string stOldValue, string stNewValue,
            bool bIsFirst, bool bIsLast) :
            base(editor, bIsFirst, bIsLast)
        {
            _nRow = nRow;
            _nCol = nCol;
            _entryOld = stOldValue;
            _entryNew = stNewValue;
        }

		#endregion

		#region implement AbstractNVLAction

		/// <summary>
		/// Undo writes back the old string and redo writes the new one, each as the whole value of
		/// the cell.
		/// </summary>
		protected override void DoUndo()
		{
            if (this.SenderEditor != null)
                this.SenderEditor.ChangeNetworkConfigTable(_nRow, _nCol, _entryOld);
            else if (this.ReceiverEditor != null)
                this.ReceiverEditor.ChangeNetworkConfigTable(_nRow, _nCol, _entryOld);
		}

		protected override void DoRedo()
		{
            if (this.SenderEditor != null)
            this.SenderEditor.ChangeNetworkConfigTable(_nRow, _nCol, _entryNew);
            else if (this.ReceiverEditor != null)
                this.ReceiverEditor.ChangeNetworkConfigTable(_nRow, _nCol, _entryNew);
		}

        #endregion

		#region implement IUndoableAction

		public override string Description
		{
			get { return string.Empty; }
		}

		#endregion
	}
    #endregion

    //=================================================================================================================================

    #region NVLReceiverSenderChangeAction

    class NVLReceiverSenderChangeAction : IUndoableAction
    {
        /// <summary>
        /// Either guid may be Guid.Empty; it is handed to UpdateAssSenderByEditor as it is.
        /// </summary>
        Guid _oldAssSenderGuid = Guid.Empty;
        Guid _newAssSenderGuid = Guid.Empty;
        SafetyNVLReceiverEditor _receiverEditor = null;
        bool _bIsFirstInCompoundAction = false;
		bool _bIsLastInCompoundAction = false;

        /// <summary>
        /// Unlike the text box actions, this class implements IUndoableAction directly, but it
        /// follows the same first and last transaction pattern, again only when an editor is set.
        /// </summary>
        public NVLReceiverSenderChangeAction(SafetyNVLReceiverEditor editor, Guid guidOldSender, Guid guidNewSender, bool bIsFirst, bool bIsLast)
		{
            _receiverEditor = editor;
            _oldAssSenderGuid = guidOldSender;
            _newAssSenderGuid = guidNewSender;
			_bIsFirstInCompoundAction = bIsFirst;
			_bIsLastInCompoundAction = bIsLast;
        }

        /// <summary>
        /// A group is undone in reverse order, so the transaction opens on the action flagged last
        /// and closes on the one flagged first.
        /// </summary>
        public object Undo()
        {
            if (_bIsLastInCompoundAction && _receiverEditor != null)
            {
                _receiverEditor.StartTransaction();
            }

            DoUndo();

            if (_bIsFirstInCompoundAction && _receiverEditor != null)
            {
                _receiverEditor.EndTransaction();
            }
            return null;
        }

        /// <summary>
        /// Redo runs forward, so the action flagged first opens the transaction and the action
        /// flagged last closes it.
        /// </summary>
        public object Redo()
        {
            if (_bIsFirstInCompoundAction && _receiverEditor != null)
            {
                _receiverEditor.StartTransaction();
            }

            DoRedo();

            if (_bIsLastInCompoundAction && _receiverEditor != null)
            {
                _receiverEditor.EndTransaction();
            }

            return null;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        public string Description
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Restores the previously linked sender by passing the old guid to
        /// UpdateAssSenderByEditor; DoRedo passes the new guid instead.
        /// </summary>
        private void DoUndo()
        {
            if (_receiverEditor != null)
            {
                _receiverEditor.UpdateAssSenderByEditor(_oldAssSenderGuid);
            }
        }

        private void DoRedo()
        {
            if (_receiverEditor != null)
            {
                _receiverEditor.UpdateAssSenderByEditor(_newAssSenderGuid);
            }
        }
    }

    #endregion

    /// <summary>
    /// Adds nothing to MaskedTextBox except the command check below.
    /// </summary>
    public class SafetyUndoableMaskedTextBox : MaskedTextBox, PELTELOR.ElreVia.Core.Views.ISuppressStandardControlHandling
    {
        public SafetyUndoableMaskedTextBox() : base()
        {
        }

        #region ISuppressStandardControlHandling Members

        //returns true, if StandardCommand by MaskedTextBox , so undoafe EditView doesn't call Commands.EditUndo.Do(...)-Method
        public bool HandleStandardCommandByView(Guid commandGuid)
        {
            // Only the edit-undo GUID is claimed; every other command returns false.
            if (commandGuid == EditorsCommon.GUID_EDITUNDO)
                return true;
            return false;
        }

        #endregion
    }
}

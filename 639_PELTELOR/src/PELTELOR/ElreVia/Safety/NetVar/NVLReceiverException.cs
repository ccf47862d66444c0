/*
 * Provides undo and redo actions for editing the table of a safety NVL receiver: inserting,
 * removing and replacing table entries through a SafetyNVLReceiverEditor. The abstract base wraps
 * each concrete DoUndo and DoRedo in the editor's StartTransaction and EndTransaction calls. Flags
 * mark an action as the first or last of a compound group, so the whole group opens one
 * transaction and closes it once. The remove and replace actions capture the entry they overwrite
 * on their first redo, reading it by index from the editor's current declaration, and hand it back
 * on undo.
 */
using System;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	#region Undo Actions for NVL-Editing

	/// <summary>
	/// Merge always returns false, so each action stays a separate undo step. Grouping happens only
	/// through the first and last flags passed to the constructor.
	/// </summary>
	abstract class AbstractNVLReceiverAction : PELTELOR.ElreVia.Core.Objects.IUndoableAction
	{
		private SafetyNVLReceiverEditor _editor = null;

		protected SafetyNVLReceiverEditor Editor
		{
			get { return _editor; }
		}

		private bool _bIsFirstInCompoundAction = false;
		private bool _bIsLastInCompoundAction = false;

		protected AbstractNVLReceiverAction(SafetyNVLReceiverEditor editor, bool bIsFirst, bool bIsLast)
		{
			this._editor = editor;
			this._bIsFirstInCompoundAction = bIsFirst;
			this._bIsLastInCompoundAction = bIsLast;
		}

		/// <summary>
		/// Reads the declaration returned by GetVarDeclToRead, so the result reflects the table at
		/// call time. Any index outside 0..Count-1 yields null; for example, index 3 in a table of
		/// 3 entries returns null.
		/// </summary>
		protected ISafetyNVLReceiverTableEntry GetEntryAtIndex(int nIndex)
		{
			ISafetyNVLReceiverDeclObject nvl = this._editor.GetVarDeclToRead();
			if(nIndex >= 0 && nIndex < nvl.TableEntries.Count)
			{
				return nvl.TableEntries[nIndex];
			}
			else
			{
				return null;
			}
		}

		protected abstract void DoUndo();

		protected abstract void DoRedo();

		#region Belongs to IUndoableAction

		public abstract string Description
		{
			get;
		}

		/// <summary>
		/// Undo replays a compound group in reverse order. The action flagged last is undone first,
		/// so it opens the transaction, and the action flagged first is undone last, so it closes
		/// it. An action flagged both first and last opens and closes the transaction around its
		/// own step.
		/// </summary>
		public object Undo()
		{
			if (_bIsLastInCompoundAction)
			{
				this._editor.StartTransaction();
			}

			this.DoUndo();

			if (_bIsFirstInCompoundAction)
			{
				this._editor.EndTransaction();
			}
			return null;
		}

		/// <summary>
		/// Redo runs the group forward, so the first action opens the transaction and the last one
		/// closes it, mirroring Undo.
		/// </summary>
		public object Redo()
		{
			if (_bIsFirstInCompoundAction)
			{
				this._editor.StartTransaction();
			}

			this.DoRedo();

			if (_bIsLastInCompoundAction)
			{
				this._editor.EndTransaction();
			}

			return null;
		}

		public bool Merge(PELTELOR.ElreVia.Core.Objects.IUndoableAction action)
		{
			return false;
		}
		#endregion
	}

	//=============================================================================================================================

	class InsertEntryAction : AbstractNVLReceiverAction
	{
		private ISafetyNVLReceiverTableEntry _entry = null;
		private int _nIndex = -1;

		#region Construction

		/// <summary>
		/// The entry is built once here, and the same instance is inserted again on every redo.
		/// </summary>
		internal InsertEntryAction(	SafetyNVLReceiverEditor editor, int nAtIndex, 
									string stScope, string stName, string stType, string stInitialValue, string stComment, string stRemoteName,
                                    bool bOutCommented, bool bIsFirst, bool bIsLast) :
			base(editor, bIsFirst, bIsLast)
		{
            _nIndex = nAtIndex;

			_entry = new SafetyNVLReceiverTableEntry(	stScope, stName, stType, stInitialValue, stComment, stRemoteName, bOutCommented);
			_entry.SetName(nAtIndex, stName);
		}

		#endregion

		#region implement AbstractNVLAction

		protected override void DoUndo()
		{
			this.Editor.RemoveEntry(_nIndex);
		}

		protected override void DoRedo()
		{
			this.Editor.InsertEntry(_nIndex, _entry);
			ISafetyNVLReceiverDeclObject nvl = this.Editor.GetVarDeclToRead();
			// An index outside the table after the insert, such as -1, is rewritten to the last
			// position so a later DoUndo removes that entry. For example, if the table holds 4
			// entries afterwards, _nIndex becomes 3.
			if (_nIndex >= nvl.TableEntries.Count || _nIndex < 0)
			{
				_nIndex = nvl.TableEntries.Count-1;
			}
		}
		#endregion

		#region implement IUndoableAction

		public override string Description
		{
			get { return string.Empty; }
		}

		#endregion
	}

	//=============================================================================================================================

	class RemoveEntryAction : AbstractNVLReceiverAction
	{
		private ISafetyNVLReceiverTableEntry _entryOld = null;
		private int _nIndex = -1;

		#region Construction

		internal RemoveEntryAction(SafetyNVLReceiverEditor editor, int nIndex, bool bIsFirst, bool bIsLast) :
			base(editor, bIsFirst, bIsLast)
		{
			this._nIndex = nIndex;
		}

		#endregion

		#region implement AbstractNVLAction

		protected override void DoUndo()
		{
			if (_entryOld != null)
			{
				this.Editor.InsertEntry(_nIndex, _entryOld);
			}
		}

		protected override void DoRedo()
		{
			// The removed entry is captured only on the first redo and reused afterwards, so later
			// undos always put back that same object.
			if (_entryOld == null)
			{
				_entryOld = GetEntryAtIndex(_nIndex);
			}

			// When there is no entry at the index, nothing is removed and _entryOld stays null, so
			// DoUndo also does nothing.
			if (_entryOld == null)
			{
                return;
            }

			this.Editor.RemoveEntry(_nIndex);
		}

		#endregion

		#region implement IUndoableAction

		public override string Description
		{
			get { return string.Empty; }
		}

		#endregion
	}


	//=============================================================================================================

	class ReplaceNVLEntryAction : AbstractNVLReceiverAction
    {
        private ISafetyNVLReceiverTableEntry _entryNew = null;
        private ISafetyNVLReceiverTableEntry _entryOld = null;
        private int _nIndex = -1;

		#region Construction

		internal ReplaceNVLEntryAction(		SafetyNVLReceiverEditor editor, int nAtIndex, 
											string stScope, string stName, string stType, string stInitialValue, string stComment, string stRemoteName,
                                            bool bOutCommented, bool bIsFirst, bool bIsLast) :
			base(editor, bIsFirst, bIsLast)
		{
            _nIndex = nAtIndex;

			_entryNew = new SafetyNVLReceiverTableEntry(stScope, stName, stType, stInitialValue, stComment, stRemoteName, bOutCommented);
			_entryNew.SetName(nAtIndex, stName);
		}

		#endregion

		#region implement AbstractNVLAction

		protected override void DoUndo()
		{
			if (_entryOld != null)
			{
				this.Editor.ReplaceEntry(_nIndex, _entryOld);
			}
		}

		protected override void DoRedo()
		{
			// The previous entry is read once, before the first replacement. If the index is out
			// of range, the replacement is skipped and DoUndo stays a no-op.
			if (_entryOld == null)
			{
				_entryOld = GetEntryAtIndex(_nIndex);
				if (_entryOld == null)
				{
                    return;
                }
			}

			this.Editor.ReplaceEntry(_nIndex, _entryNew);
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
}

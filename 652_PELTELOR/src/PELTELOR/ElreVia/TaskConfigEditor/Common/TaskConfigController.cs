/*
 * Base controller for task configuration views: it resolves the edited object through the owning
 * editor and routes undo and redo through the editor's undo manager. SetOwningEditor must run
 * before the other members, because the properties dereference the editor and the undo hookup
 * happens there. Undo and redo notifications go to the subclass's OnActionUndoneOrRedone.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor.Common
{
	internal abstract class TaskConfigController : ITaskConfigViewListener
	{
		protected TaskConfigEditor		_editor;
		private IUndoManager			_undoMgr;
		private bool					_bEventHandlerRegistered;
		
		internal TaskConfigController()
		{
		}

		/// <summary>
		/// Unsubscribes only if SetOwningEditor subscribed; otherwise _undoMgr may be null.
		/// </summary>
		~TaskConfigController()
		{
			if( _bEventHandlerRegistered )
			{
				_undoMgr.ActionRedone -= new UndoEventHandler( OnActionUndoneOrRedone );
				_undoMgr.ActionUndone -= new UndoEventHandler( OnActionUndoneOrRedone );
			}
		}

		protected abstract void OnActionUndoneOrRedone( object sender, UndoEventArgs e );
		
		/// <summary>
		/// Applies the action by calling its Redo, then records it inside a compound action.
		/// Without an undo manager the action is applied but not recorded. EndCompoundAction runs
		/// in finally, so a throwing Redo still closes the compound action, and the action is then
		/// not added.
		/// </summary>
		protected void ExecuteUndoableAction( IUndoableAction undoableAction )
		{
			if( null != undoableAction )
			{
				if( null == _undoMgr )
				{
					undoableAction.Redo();
					return;
				}
				try
				{
					_undoMgr.BeginCompoundAction( string.Empty );
					undoableAction.Redo();
					_undoMgr.AddAction( undoableAction );
				} 
				finally 
				{
					_undoMgr.EndCompoundAction();
				}
			}
		}

		#region ITaskConfigViewListener
		public ITaskConfigObject7 TaskConfigToModify
		{
			get
			{
				ITaskConfigObject7 tco = null;
				IMetaObject mo = _editor.GetObjectToModify();
				if( null != mo )
				{
					tco = mo.Object as ITaskConfigObject7;
				}
				return tco;
			}
		}
		
		public ITaskConfigObject7 TaskConfigToRead
		{
			get
			{
				ITaskConfigObject7 tco = null;
				IMetaObject mo = _editor.GetObjectToRead();
				if( null != mo )
				{
					tco = mo.Object as ITaskConfigObject7;
				}
				return tco;
			}
		}
		
		public virtual void SetOwningEditor( TaskConfigEditor editor )
		{
			_editor  = editor;
			_undoMgr = editor.UndoManager;
			if( null != _undoMgr )
			{
				_undoMgr.ActionRedone += new UndoEventHandler( OnActionUndoneOrRedone );
				_undoMgr.ActionUndone += new UndoEventHandler( OnActionUndoneOrRedone );
				_bEventHandlerRegistered = true;
			}
		}
		
		public bool CanExecuteStandardCommand( Guid commandGuid )
		{
			// Undo and redo are offered only while the editor is not monitoring, and only for
			// those two GUIDs; everything else returns false.
			if(    _undoMgr     != null 
				&& _editor      != null
				&& !_editor.Monitoring )
			{
				if( Guids.EDIT_UNDO == commandGuid )
				{
					return _undoMgr.CanUndo;
				}
				else
				if( Guids.EDIT_REDO == commandGuid )
				{
					return _undoMgr.CanRedo;
				}
			}
			return false;
		}
		
		public void ExecuteStandardCommand( Guid commandGuid )
		{
			if( null != _undoMgr )
			{
				if( Guids.EDIT_UNDO == commandGuid )
				{
					// Undo and redo run only when a modifiable task configuration object exists.
					if( null != TaskConfigToModify )
					{
						_undoMgr.Undo();
					}
				}
				else
				if( Guids.EDIT_REDO == commandGuid )
				{
					if( null != TaskConfigToModify )
					{
						_undoMgr.Redo();
					}
				}
			}
		}
		#endregion
	}
}

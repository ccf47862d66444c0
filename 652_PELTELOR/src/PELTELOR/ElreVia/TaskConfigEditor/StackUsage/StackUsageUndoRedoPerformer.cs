/*
 * Owns an undo manager for the stack usage page and applies stack settings to the modifiable task
 * configuration. StackUsageController creates it, must call Initialize with the editor before use,
 * and hands it undoable actions. The IStackUsageUndoRedoPerformer methods write the values to the
 * object and redisplay them through the controller. After each undo or redo, the action's result
 * becomes the focused field, when it is an EEditorPosition.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfig.StackUsage;

namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	internal sealed class StackUsageUndoRedoPerformer : IStackUsageUndoRedoPerformer
	{
		private readonly StackUsageController	_stackUsageController;
		private readonly IStackUsageModelListener _stackUsageModelListener;
		private IUndoManager					_undoMgr;
		private bool                            _bEventHandlerRegistered;
		private TaskConfigEditor				_editor;

	
		internal StackUsageUndoRedoPerformer( StackUsageController		stackUsageController
		                                    , IStackUsageModelListener	stackUsageModelListener )
		{
			_stackUsageController = stackUsageController;
			_stackUsageModelListener = stackUsageModelListener;
		}
		
		
		/// <summary>
		/// Creates its own undo manager through APEnvironment rather than using the editor's, and
		/// subscribes only if one was created.
		/// </summary>
		internal void Initialize( TaskConfigEditor editor )
		{
			_editor  = editor;
			_undoMgr = APEnvironment.CreateUndoMgr();
			if( null != _undoMgr )
			{
				_undoMgr.ActionRedone += new UndoEventHandler( OnActionUndoneOrRedone );
				_undoMgr.ActionUndone += new UndoEventHandler( OnActionUndoneOrRedone );
				_bEventHandlerRegistered = true;
			}
		}

		/// <summary>
		/// Unsubscribes only if Initialize subscribed.
		/// </summary>
		~StackUsageUndoRedoPerformer()
		{
			if( _bEventHandlerRegistered )
			{
				_undoMgr.ActionRedone -= new UndoEventHandler( OnActionUndoneOrRedone );
				_undoMgr.ActionUndone -= new UndoEventHandler( OnActionUndoneOrRedone );
			}
		}
		
		/// <summary>
		/// Results of other types are ignored, so no focus changes.
		/// </summary>
		private void OnActionUndoneOrRedone( object sender, UndoEventArgs e )
		{
			EEditorPosition ePosition;
			object eResult = e.Result;
			if( eResult is EEditorPosition )
			{
				ePosition = (EEditorPosition) eResult;
				_stackUsageModelListener.SetFocus( ePosition );
			}
		}

		/// <summary>
		/// Applies the action through its Redo, then records it inside a compound action; without
		/// an undo manager it is applied but not recorded. The finally closes the compound action
		/// even if Redo throws.
		/// </summary>
		internal void ExecuteUndoableAction( IUndoableAction undoableAction )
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
		
		/// <summary>
		/// Undo and redo are offered only while the editor is not logged in; other GUIDs return
		/// false.
		/// </summary>
		internal bool CanExecuteStandardCommand( Guid commandGuid )
		{
			if(    _undoMgr     != null 
				&& _editor      != null
				&& !_editor.IsLoggedIn() )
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
		
		/// <summary>
		/// Undo and redo run only when the editor has an object to modify.
		/// </summary>
		internal void ExecuteStandardCommand( Guid commandGuid )
		{
			if( null != _undoMgr )
			{
				if( Guids.EDIT_UNDO == commandGuid )
				{
					if( null != _editor.GetObjectToModify() )
					{
						_undoMgr.Undo();
					}
				}
				else
				if( Guids.EDIT_REDO == commandGuid )
				{
					if( null != _editor.GetObjectToModify() )
					{
						_undoMgr.Redo();
					}
				}
			}
		}

		#region IStackUsageUndoRedoPerformer
		/// <summary>
		/// Writes and redisplays the size, which also refills the table; without a modifiable
		/// object nothing changes, but the position is still returned.
		/// </summary>
		public EEditorPosition	StackSizeChangedUndoRedo( uint uiStackSize )
		{
			ITaskConfigObject8 tco = _stackUsageController.TaskConfigToModify as ITaskConfigObject8;
			if( null != tco )
			{
				tco.StackSize = uiStackSize;
				_stackUsageController.ShowStackSize( uiStackSize );
			}
			return EEditorPosition.StackSize;
		}
		
		public EEditorPosition UseOverriddenStackSizeChangedUndoRedo( bool bUseOverriddenStackSize )
		{
			ITaskConfigObject8 tco = _stackUsageController.TaskConfigToModify as ITaskConfigObject8;
			if( null != tco )
			{
				tco.UseConfigurableStackSize = bUseOverriddenStackSize;
				_stackUsageController.ShowUseOverriddenStackSize( bUseOverriddenStackSize );
			}
			return EEditorPosition.UseOverriddenStackSize;
		}
		
		/// <summary>
		/// Restores both values and shows the size before the flag; the stack size field receives
		/// the focus.
		/// </summary>
		public EEditorPosition ResetToDefaultUndoRedo( uint uiStackSize
		                                             , bool bUseOverriddenStackSize	)
		{
			ITaskConfigObject8 tco = _stackUsageController.TaskConfigToModify as ITaskConfigObject8;
			if( null != tco )
			{
				tco.StackSize               = uiStackSize;
				tco.UseConfigurableStackSize = bUseOverriddenStackSize;
				_stackUsageController.ShowStackSize( uiStackSize );
				_stackUsageController.ShowUseOverriddenStackSize( bUseOverriddenStackSize );
			}
			return EEditorPosition.StackSize;
		}
		
		/// <summary>
		/// Undo and Redo report whether there was a step to perform; both need Initialize to have
		/// created the undo manager.
		/// </summary>
		public bool Undo()
		{
			if( _undoMgr.CanUndo )
			{
				_undoMgr.Undo();
				return true;
			}
			return false;
		}
		
		public bool Redo()
		{
			if( _undoMgr.CanRedo )
			{
				_undoMgr.Redo();
				return true;
			}
			return false;
		}
		#endregion
	}
}

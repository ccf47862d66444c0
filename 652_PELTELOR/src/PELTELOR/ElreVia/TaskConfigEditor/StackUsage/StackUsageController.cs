/*
 * Drives the stack usage page: it shows the configured stack size and override flag, turns user
 * edits into undoable actions, and fills a table with each task's maximum stack usage from the
 * call tree service. SetOwningEditor must run first; it creates the table model, initializes the
 * undo performer and reads the default and external-call stack sizes from the target settings of
 * the device above the configuration. Undo and redo callbacks return through ShowStackSize and
 * ShowUseOverriddenStackSize, and every display change refills the table, because the maximum
 * stack size used for the analysis depends on these settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfig.StackUsage;

namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	internal sealed class StackUsageController : IStackUsageViewListener
	{
		#region private members
		private readonly IStackUsageModelListener _stackUsageModelListener;
		private readonly StackUsageUndoRedoPerformer _undoRedoPerformer;
		private				TaskConfigEditor			_editor;
		private				StackUsageModel				_stackUsageModel;
		/// <summary>
		/// Default stack size from the device's target settings, read once in SetOwningEditor; it
		/// is 0 when no device object is found.
		/// </summary>
		private				int							_nStackSizeFromTargetSetting;
		#endregion

		
		internal StackUsageController( IStackUsageModelListener stackUsageModelListener )
		{
			_stackUsageModelListener = stackUsageModelListener;
			_undoRedoPerformer       = new StackUsageUndoRedoPerformer( this, stackUsageModelListener );
		}


		#region ITaskConfigViewListener members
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
		
		/// <summary>
		/// Order matters: the model must exist and the default size must be read before
		/// ShowStackSize, because that call compares against the default and refills the table.
		/// </summary>
		public void SetOwningEditor( TaskConfigEditor editor )
		{
			_editor = editor;
			_stackUsageModel = new StackUsageModel();
			_stackUsageModelListener.SetTableModel( _stackUsageModel );
			_undoRedoPerformer.Initialize( editor );

			int nMaxStackSizeExternalCall;
			DetermineMaxStackSize( out _nStackSizeFromTargetSetting, out nMaxStackSizeExternalCall );
			_stackUsageModelListener.ShowEstimatedStackSizeForExternalCalls( string.Format("{0:n0}", nMaxStackSizeExternalCall) );
			_stackUsageModelListener.SetEnabled( EEditorPosition.EstimatedStackSizeForExternalCalls, false );
			// The read object must be an ITaskConfigObject8 whose target task info is an
			// ITargetTaskInfo11; these casts throw otherwise.
			ITaskConfigObject8 tco = (ITaskConfigObject8) TaskConfigToRead;
			bool bConfigurableStackSize = ((ITargetTaskInfo11) tco.GetITargetTaskInfo()).ConfigurableStackSize;
			_stackUsageModelListener.SetStackSizeConfigurationVisible( bConfigurableStackSize );
			ShowStackSize( tco.StackSize );
			ShowUseOverriddenStackSize( tco.UseConfigurableStackSize );
			RefillStackUsageModel( _editor.ApplicationGuid );
		}
		#endregion
		
		#region IStackUsage members
		public bool ShowSourcePosition( StackUsageNode node )
		{
			return _stackUsageModel.ShowSourcePosition( node );
		}
		
		/// <summary>
		/// Reacts only to code generation for this editor's application; if rebuilding the table
		/// throws, the table is cleared instead.
		/// </summary>
		public void AfterGenerateCode( Guid applicationGuid )
		{
			if(    Guid.Empty == applicationGuid
			    || applicationGuid != _editor.ApplicationGuid )
			{
				return;
			}
			try
			{
				RefillStackUsageModel( _editor.ApplicationGuid );
			}
			catch
			{
				_stackUsageModel.Clear();
			}
		}
		
		/// <summary>
		/// Refills for this application without a catch, so an exception reaches the caller.
		/// </summary>
		public void AfterUnsuccessfulGenerateCode( Guid applicationGuid )
		{
			if(    Guid.Empty == applicationGuid
			    || applicationGuid != _editor.ApplicationGuid )
			{
				return;
			}
			RefillStackUsageModel( applicationGuid );
		}
		
		public void StackSizeChanged( string stStackSize )
		{
			// Strips the digit grouping that "{0:n0}" adds for display, so "8.192" parses as 8192;
			// the current culture's group separator is removed too, other separators fail the parse.
			stStackSize = stStackSize.Replace( ".", string.Empty );
			stStackSize = stStackSize.Replace( System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, string.Empty );

			// Text that does not parse, or that exceeds int.MaxValue such as "3000000000",
			// redisplays the stored size instead.
			ITaskConfigObject8 tco = TaskConfigToRead as ITaskConfigObject8;
			if( !UInt32.TryParse(stStackSize, out uint uiStackSize) || uiStackSize > int.MaxValue )
			{
				ShowStackSize( tco.StackSize );
				return;
			}
			
			if( tco.StackSize == uiStackSize )
			{
				return;
			}
			
			// Without a modifiable object the typed value is only shown, not stored.
			ITaskConfigObject8 tcoModify = TaskConfigToModify as ITaskConfigObject8;
			if( null == tcoModify )
			{
				ShowStackSize( uiStackSize );
				return;
			}
			
			// The action captures the current and new sizes and is applied and recorded through
			// the performer's undo manager.
			IUndoableAction undoableAction = new ChangeStackSizeAction( tcoModify.StackSize
				                                                      , uiStackSize
				                                                      , _undoRedoPerformer	);
			_undoRedoPerformer.ExecuteUndoableAction( undoableAction );
		}

		public void UseOverriddenStackSize( bool bUseOverriddenStackSize )
		{
			// Enabling the override asks the user first, and a No answer unchecks the box again;
			// disabling needs no prompt.
			if(    bUseOverriddenStackSize 
			    && PromptResult.No == _stackUsageModelListener.ShowPrompt() )
			{
				_stackUsageModelListener.ShowUseOverriddenStackSize( false );
				return;
			}
			
			ITaskConfigObject8 tco = TaskConfigToRead as ITaskConfigObject8;
			if( tco.UseConfigurableStackSize == bUseOverriddenStackSize )
			{
				return;
			}
			
			ITaskConfigObject8 tcoModify = TaskConfigToModify as ITaskConfigObject8;
			if( null == tcoModify )
			{
				ShowUseOverriddenStackSize( bUseOverriddenStackSize );
				return;
			}
			IUndoableAction undoableAction = new ChangeUseOverriddenStackSizeAction( tcoModify.UseConfigurableStackSize
				                                                                   , bUseOverriddenStackSize
				                                                                   , _undoRedoPerformer						);
			_undoRedoPerformer.ExecuteUndoableAction( undoableAction );
		}
		
		public void ResetToDefault()
		{
			// Acts only when a modifiable object exists; the action receives the current stack
			// size.
			ITaskConfigObject8 tcoModify = TaskConfigToModify as ITaskConfigObject8;
			if( null != tcoModify )
			{
				IUndoableAction undoableAction = new ResetToDefaultAction( tcoModify.StackSize
					                                                     , _undoRedoPerformer	);
				_undoRedoPerformer.ExecuteUndoableAction( undoableAction );
			}
		}
		
		public bool Undo()
		{
			return _undoRedoPerformer.Undo();
		}
		
		public bool Redo()
		{
			return _undoRedoPerformer.Redo();
		}
		#endregion


		/// <summary>
		/// Returns false when the read object or its target task info lacks the needed interface.
		/// </summary>
		private bool IsConfigurableTaskSizeSupported()
		{
			ITaskConfigObject8 tco = TaskConfigToRead as ITaskConfigObject8;
			if( null == tco )
			{
				return false;
			}
			ITargetTaskInfo11 targetTaskInfo = tco.GetITargetTaskInfo() as ITargetTaskInfo11;
			if( null == targetTaskInfo )
			{
				return false;
			}
			return targetTaskInfo.ConfigurableStackSize;
		}
		
		/// <summary>
		/// Shows the size with digit grouping and flags whether it differs from the target default.
		/// A value of 0, or any value when the target lacks a configurable stack size, shows the
		/// default. With a default of 8192, 0 shows 8192 unflagged and 16384 shows flagged. The
		/// table is then refilled.
		/// </summary>
		internal void ShowStackSize( uint uiStackSize )
		{
			if( !IsConfigurableTaskSizeSupported() )
			{
				uiStackSize = 0;
			}
			if( 0 == uiStackSize )
			{
				uiStackSize = (uint) _nStackSizeFromTargetSetting;
			}
			bool bIsDifferentToDefault = (int) uiStackSize != _nStackSizeFromTargetSetting;
			_stackUsageModelListener.ShowStackSize( String.Format("{0:n0}", uiStackSize), bIsDifferentToDefault );
			RefillStackUsageModel( _editor.ApplicationGuid );
		}
		
		/// <summary>
		/// The stack size field and the reset button are enabled only while the override is on; the
		/// table is refilled because the analysed maximum depends on the flag.
		/// </summary>
		internal void ShowUseOverriddenStackSize( bool bUseOverriddenStackSize )
		{
			_stackUsageModelListener.ShowUseOverriddenStackSize( bUseOverriddenStackSize );
			_stackUsageModelListener.SetEnabled( EEditorPosition.StackSize           , bUseOverriddenStackSize );
			_stackUsageModelListener.SetEnabled( EEditorPosition.Reset               , bUseOverriddenStackSize );
			
			RefillStackUsageModel( _editor.ApplicationGuid );
		}

		/// <summary>
		/// Walks up the read object's parents by GUID through the object manager until it finds an
		/// object whose type implements IDeviceObject; returns null at the top of the tree or if
		/// that object cannot be loaded.
		/// </summary>
		private IDeviceObject FindDeviceObject()
		{
			IMetaObject mo = _editor.GetObjectToRead();
			if( null == mo )
			{
				return null;
			}
			int nProjectHandle = mo.ProjectHandle;
			Guid guidParent = mo.ParentObjectGuid;
			while( Guid.Empty != guidParent )
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle
				                                                                , guidParent	);
				if( typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType) )
				{
					mo = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle
					                                            , guidParent	);
					if( null == mo )
					{
						return null;
					}
					return (IDeviceObject) mo.Object;
				}
				guidParent = stub.ParentObjectGuid;
			}
			return null;
		}

		/// <summary>
		/// Both outputs are 0 without a device; otherwise they come from the target settings for
		/// the device's identification.
		/// </summary>
		private void DetermineMaxStackSize( out int nMaxStackSize
		                                  , out int nMaxStackSizeExternalCall )
		{
			IDeviceObject deviceObject = FindDeviceObject();
			if( null == deviceObject )
			{
				nMaxStackSize            = 0;
				nMaxStackSizeExternalCall = 0;
				return;
			}
			ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById( deviceObject.DeviceIdentification );
			nMaxStackSize             = LocalTargetSettings.MaxStackSize.GetIntValue( targetSettings );
			nMaxStackSizeExternalCall = LocalTargetSettings.MaxStackSizeExternalCall.GetIntValue( targetSettings );
		}
		
		/// <summary>
		/// The stored size counts only when the override is on and the size is non-zero; otherwise
		/// the target default is used, so override on with StackSize 0 gives the default.
		/// </summary>
		private uint GetMaxStackSize()
		{
			ITaskConfigObject8 tco = TaskConfigToRead as ITaskConfigObject8;
			if( null == tco )
			{
				return (uint) _nStackSizeFromTargetSetting;
			}
			if( !tco.UseConfigurableStackSize )
			{
				return (uint) _nStackSizeFromTargetSetting;
			}
			if( 0 == tco.StackSize )
			{
				return (uint) _nStackSizeFromTargetSetting;
			}
			return tco.StackSize;
		}
		
		/// <summary>
		/// Queries each task implementing ITaskObject6 by its upper-case name against the current
		/// maximum stack size. Tasks without a result are left out, and no entries are added when
		/// there is no read object or no call tree service.
		/// </summary>
		private void RefillStackUsageModel( Guid applicationGuid )
		{
			ITaskObject[] taskObjects = Array.Empty<ITaskObject>();
			List<StackUsagePerTask> tasksWithStackUsage = new List<StackUsagePerTask>();
			ITaskConfigObject7 tco = TaskConfigToRead;
			if( tco != null )
			{
				taskObjects = tco.Tasks;
			}
			ILMCallTreeService ltcService = APEnvironment.LMServiceProvider.CallTreeService;
			uint uiMaxStackSize = GetMaxStackSize();
			foreach( ITaskObject6 taskObject in taskObjects.OfType<ITaskObject6>() )
			{
				IStackUsage stackUsage = ltcService?.GetMaxStackUsage( applicationGuid
				                                                     , true /* bExtern */
				                                                     , taskObject.MetaObject.Name.ToUpperInvariant()
				                                                     , uiMaxStackSize	);
				if( stackUsage != null )
				{
					tasksWithStackUsage.Add( new StackUsagePerTask() { Task = taskObject, StackUsage = stackUsage } );
				}
			}
			_stackUsageModel.Refill( tasksWithStackUsage );
		}

		/// <summary>
		/// Undo and redo commands use the performer's own undo manager, not the editor's.
		/// </summary>
		public bool CanExecuteStandardCommand( Guid commandGuid )
		{
			return _undoRedoPerformer.CanExecuteStandardCommand( commandGuid );
		}

		public void ExecuteStandardCommand( Guid commandGuid )
		{
			_undoRedoPerformer.ExecuteStandardCommand( commandGuid );
		}
	}
}

/*
 * Applies stack size settings to the edited task configuration on undo and redo; each method
 * returns an editor position.
 */
using PELTELOR.ElreVia.TaskConfig.StackUsage;

namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	public interface IStackUsageUndoRedoPerformer
	{
		EEditorPosition StackSizeChangedUndoRedo( uint uiStackSize );
		EEditorPosition UseOverriddenStackSizeChangedUndoRedo( bool bUseOverriddenStackSize );
		EEditorPosition ResetToDefaultUndoRedo( uint uiStackSize
		                                      , bool bUseOverriddenStackSize	);
	}
}

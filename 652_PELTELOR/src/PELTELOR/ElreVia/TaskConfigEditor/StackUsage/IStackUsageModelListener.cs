/*
 * Callbacks through which the stack usage controller drives its view: table model, enabling and
 * focusing positions, showing values, and a prompt before the override is enabled.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TaskConfig.StackUsage;

namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	internal interface IStackUsageModelListener
	{
		void SetTableModel( StackUsageModel stackUsageModel );
		void SetEnabled( EEditorPosition eEditorPosition, bool bEnable );
		void SetStackSizeConfigurationVisible( bool bVisible );
		void SetFocus( EEditorPosition eEditorPosition );
		void ShowStackSize( string stStackSize, bool bIsDifferentToDefault );
		void ShowEstimatedStackSizeForExternalCalls( string   stStackSize );
		void ShowUseOverriddenStackSize(  bool bUseOverriddenStackSize );
		PromptResult ShowPrompt();
	}
}

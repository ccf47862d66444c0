using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig.StackUsage
{
	public interface IStackUsageTestAutomationSupport
	{
		bool EnsureStackUsagePageVisible();
		IStackUsageProcessingLogicTestAutomationSupport GetProcessingLogicTestAutomationSupport();
		IStackUsagePresentationLayerTestAutomationSupport GetPresentationLayerTestAutomationSupport();
	}

	public interface IStackUsagePresentationLayerTestAutomationSupport
	{
		/// <summary>
		/// Given an editor position, reports whether that control is enabled.
		/// </summary>
		bool IsEnabled( EEditorPosition eEditorPosition );
		string GetStackSize();
		string GetEstimatedStackSizeForExternalCalls();
		bool IsStackSizeDifferentToDefault();
		bool IsTableEmpty();
		/// <summary>
		/// The child index picks an entry under the named task's row.
		/// </summary>
		string GetChildName( string stTaskName, int nChildIndex );
		string GetStackSize( string stTaskName, int nChildIndex );
		string GetStackSize( string stTaskName );
		bool HasStackOverflow( string stTaskName, int nChildIndex );
		bool HasStackOverflow( string stTaskName );
		bool ShowSourcePosition( string stTaskName, int nChildIndex );
	}

	public interface IStackUsageProcessingLogicTestAutomationSupport : IStackUsageUserInteractions
	{
		bool Undo();
		bool Redo();
	}

	/// <summary>
	/// The stack usage page's own positions; this is a separate type from the flag-based
	/// EEditorPosition used by the other pages.
	/// </summary>
	public enum EEditorPosition : int
	{
		Undefined                         = 0,
		StackSize,
		EstimatedStackSizeForExternalCalls,
		UseOverriddenStackSize,
		Reset
	}

	/// <summary>
	/// Public interfaces of <see cref="IStackUsageView"/>.
	/// </summary>
	public interface IStackUsageUserInteractions
	{
		/// <summary>
		/// Function is called if stack size has been changed (including No.-digits)
		/// </summary>
		void StackSizeChanged( string stStackSize );
		
		/// <summary>
		/// Function is called if UseOverriddenStackSize has been changed
		/// </summary>
		void UseOverriddenStackSize( bool bUseOverriddenStackSize );
		
		/// <summary>
		/// Function is called if reset button is pressed
		/// </summary>
		void ResetToDefault();
	}
}

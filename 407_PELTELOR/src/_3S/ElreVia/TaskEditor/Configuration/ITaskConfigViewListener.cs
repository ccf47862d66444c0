using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Windows.Forms;

namespace _3S.ElreVia.TaskEditor.Configuration
{
	/// <summary>
	/// Interface for a listener on a view concerning the task configuration.
	/// </summary>
	public interface ITaskConfigViewListener
	{
		#region -----+----- methods -----+-----

		/// <summary>
		/// Called after the view is placed in the GUI (after a view has been created it get's displayed and then this method is called).</summary>
		/// <param name="editor">The task editor.</param>
		void Initialize(PELTELOR.ElreVia.TaskEditor.TaskEditor editor);

		/// <summary>
		/// Applies the task configuration constraints to all views - called after the task model has been initialized.
		/// It is important to call the method before individual models receives propagation via PropertyChanged event !!!</summary>
		/// <param name="targetTaskInfo">The task information of the target.</param>
		/// <param name="tco">The task configuration object.</param>
		void ApplyTaskConfigurationConstraints(ITargetTaskInfo11 targetTaskInfo, ITaskConfigObject7 tco);
		
		/// <summary>
		/// View to controller calls raised by user edits in the view.
		/// </summary>
		void ShowTask();

		void RemovePOU(int iWhichPOU);
		void MovePOUDown(int iWhichPOU);
		void MovePOUUp(int iWhichPOU); 
		void POUSelectionChanged(int iWhichPOU, string stPOUName);
		void OpenPOU(int iWhichPOU, string stPOUName);
		void ChangePOUCall(IWin32Window owner, int iWhichPOU);
		void AddPOUCall(IWin32Window owner);
		DragDropEffects GetDragDropEffects(IDataObject dataObject);
		bool DragDrop(IDataObject dataObject);

		void PriorityChanged(string stPriority);
		void WatchdogSensitivityChanged(string stSensitivity);
		void EnableWatchdogChanged(bool bEnabled);
		void TaskGroupChanged(string stTaskGroup);
		/// <summary>
		/// Returns a bool, unlike the other change calls, so the view learns the result of the
		/// check.
		/// </summary>
		bool IntervalTimeChanged(string stInterval, string stUnit);
		bool WatchDogTimeChanged(string stInterval, string stUnit);
		void ExternalEventChanged(string stExternalEvent);
		void EventChanged(string stEvent);
		void TaskTypeChanged(KindOfTask eKindOfTask);
		void ParentApplicationTaskChanged(string stParentSynchronTask);

		void SelectEventVariable(IWin32Window owner);

		/// <summary>
		/// Cell edits pass the text first and the row second, the reverse of the performer's order.
		/// </summary>
		void PouNameChanged(string stPouName, int iWhichPou);
		void CommentChanged(string stComment, int iWhichPou);

		/// <summary>
		/// Commands are identified by GUID; check CanExecute first before Execute.
		/// </summary>
		bool CanExecuteStandardCommand(Guid commandGuid);
		void ExecuteStandardCommand(Guid commandGuid);

		IInputAssistantCategory[] GetInputAssistantCategories();
		void InputAssistantCompleted(string stText);
		#endregion // methods
	}
}

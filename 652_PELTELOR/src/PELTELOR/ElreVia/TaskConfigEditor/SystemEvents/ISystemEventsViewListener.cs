/*
 * Declares the contracts between the system events table and its controller. The model listener
 * lets the controller set the table model, enable or show cells by position flag, select nodes,
 * focus cells and show dialogs. The view listener reports user actions, monitoring and the
 * presentation layer's lifetime.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigEditor.Common;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents
{
	/// <summary>
	/// Passed to EventFunctionChanged to choose how the event function is processed.
	/// </summary>
	public enum EEventFunctionProcessing
	{
		  Undefined
		, Rename
		, CreateNew
		, DeleteOld
	}
	
	internal interface ISysEventsConfigModelListener
	{
		void SetTableModel( EventModel tableModel );
		/// <summary>
		/// The positions are the Common EEditorPosition flags, such as AddEvent or RemoveEvent.
		/// </summary>
		void SetEnabled( EEditorPosition eEditorPosition, bool bEnable );
		void SetVisible( EEditorPosition eEditorPosition, bool bVisible );
		void SelectNode( EventNode eventNode );
		DialogResult ShowDialog( Form dialog );
		void FocusCell( int iRow, int iCol );
	}
	
	public interface ISysEventsConfigViewListener : ITaskConfigViewListener 
	{
		void Initialize();
		void EventNodeSelected( EventNode selectedNode );
		void AddEvent();
		void RemoveEvent();
		void OpenEventFunction();
		void ShowEventInformation();
		void OnlineReset();
		void StartMonitoring( Guid guidApplication );
		void StopMonitoring();
		void MonitoringStopped();
		bool IsSupportedEvent( ISysEvent sysevent );
		void SelectEvent( Int16 sWhichEvent );
		void Sort( int iWhichColumn );
		void PresentationLayerCreated();
		void PresentationLayerDestroyed();
		bool EventFunctionExits( ISysEvent sysevent );
		void EventFunctionChanged( EventNode eventNode, string stNewFunctionName );
		Int32 EventActiveChanged( ISysEvent systemEventTemplate
		                        , bool      bActive );
		void EventActiveChanged( EventNode eventNode
		                       , bool      bActive );
		bool EventFunctionInterfaceChanged( ISysEvent sysevent );
		Int32 EventFunctionChanged( ISysEvent systemEventTemplate
		                          , ChangeEventFunctionParams parameter
		                          , EEventFunctionProcessing eEventFunctionProcessing );
		Int32 AddEvent( AddEventParams parameter );
		Int32 RemoveEvent( RemoveEventParams parameter );
		Int32 InsertEvent( RemoveEventParams parameter );
	}
}

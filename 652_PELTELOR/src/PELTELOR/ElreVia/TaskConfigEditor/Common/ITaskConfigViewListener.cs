/*
 * Declares the position flags for task configuration view cells and the contract a view uses to
 * reach its controller for the edited objects and for undo/redo commands.
 */
using System;

using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor.Common
{
	[Flags]
	public enum EEditorPosition : uint
	{
		Undefined               = 0,
		AddTaskGroup			= 0x00000001,
		RemoveTaskGroup			= 0x00000002,
		GroupName				= 0x00000004,
		Core					= 0x00000008,
		
		AddEvent				= 0x00000100,
		RemoveEvent				= 0x00000200,
		ShowEventInfo		    = 0x00000400,
		OpenEventFunction	    = 0x00000800,
		OnlineReset				= 0x00001000,
		Active				    = 0x00002000,
		Function				= 0x00004000,
		
		/// <summary>
		/// The low 16 bits hold a position flag and the high 16 bits an index; e.g. 0x00030200
		/// masks to RemoveEvent, which lies in SystemEventPositions, with 3 in the index bits.
		/// </summary>
		PositionMask			= 0x0000FFFF,
		
		IndexMask				= 0xFFFF0000,
		
		TaskGroupPositions		= 0x000000FF,
		SystemEventPositions	= 0x0000FF00,
	}

	public interface ITaskConfigViewListener
	{
		void SetOwningEditor( TaskConfigEditor editor );
		ITaskConfigObject7	TaskConfigToModify { get; }
		ITaskConfigObject7	TaskConfigToRead { get; }
		bool CanExecuteStandardCommand( Guid commandGuid );
		void ExecuteStandardCommand( Guid commandGuid );
	}
}

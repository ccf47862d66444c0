/*
 * Task state bit flags that combine with OR; for example, TS_ACTIVATED | TS_STOP is 0x500.
 */
using System;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	/// <summary>
	/// Description of TaskStates.
	/// </summary>
	[FlagsAttribute()]
	public enum TaskStates : Int32
	{
		TS_WATCHDOG_ENABLE	= 0x40,
		TS_DISABLE_TASK_TIME	= 0x80,
		TS_ACTIVATED	= 0x100,
		TS_TOACTIVATE	= 0x200,
		TS_STOP	= 0x400,
		TS_HALT_ON_BP	= 0x800,
		TS_SINGLE_CYCLE	= 0x1000,
		TS_WATCHDOG_ENABLE2	= 0x2000
	}
}

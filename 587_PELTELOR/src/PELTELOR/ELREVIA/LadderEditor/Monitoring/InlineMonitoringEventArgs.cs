/*
 * Event data that carries one WatchBox, set in the constructor and read back through the read-only
 * WatchBox property.
 */
using System;

namespace PELTELOR.ELREVIA.LadderEditor.Monitoring
{
	public class InlineMonitoringEventArgs : EventArgs
	{
		public InlineMonitoringEventArgs(WatchBox watchBox)
		{
			_watchBox = watchBox;
		}

		readonly WatchBox _watchBox;
		public WatchBox WatchBox 
		{ 
			get
			{
				return _watchBox;
			}
		}
	}
}

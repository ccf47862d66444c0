using System;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Process
{
	/// <summary>
	/// Definition of different states to indicate which state has been changed.
	/// </summary>
	[Flags]
	public enum StateChangeFlags
	{
		/// <summary>
		/// None change state.
		/// </summary>
		None = 0,

		/// <summary>
		/// State of movement has changed from or to Stop.
		/// </summary>
		Movement = (1 << 1),

		/// <summary>
		/// Direction of movement is changed.
		/// </summary>
		Direction = (1 << 0)
	}
}

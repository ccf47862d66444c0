namespace _3S.ElreVia.TaskEditor.Configuration
{
	/// <summary>
	/// Bitflags to identify the affected control of the current action.</summary>
	[System.Flags]
	public enum EEditorPosition : ulong
	{
		/// <summary>
		/// Low bits name the control; higher masked fields hold row and column from
		/// GetEditorPosition.
		/// </summary>
		Undefined = 0,
		AddPOUCall = 1,
		RemovePOUCall = 1 << 1,
		ChangePOUCall = 1 << 2,
		OpenPOU = 1 << 3,
		MovePOUCallUp = 1 << 4,
		MovePOUCallDown = 1 << 5,
		TaskGroup = 1 << 6,
		Watchdog = 1 << 7,
		WatchdogTime = 1 << 8,
		WatchdogTimeUnit = 1 << 9,
		WatchdogSensitivity = 1 << 10,
		Event = 1 << 11,
		ExternalEvent = 1 << 12,
		Priority = 1 << 13,
		TaskConfiguration = 1 << 14,
		TaskType = 1 << 15,
		Interval = 1 << 16,
		IntervalUnit = 1 << 17,
		ParentSynchronTask = 1 << 18,
		POUs = 1 << 19,

		/// <summary>
		/// This covers the control flags, so test control bits one by one.
		/// </summary>
		PositionMask = 0x00ffffff,
		/// <summary>
		/// Twenty-four bit offset; a row shifted into this field leaves the control flags in bits zero
		/// to nineteen.
		/// </summary>
		RowIndexMask = 0x0000ffffff000000,
		ColIndexMask = 0x00ff000000000000,
	}
}

using System;
namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable
{
	
	// These are the values, that get stored in the "Alarm Table".
	// (not related to the classes with the same names in CmpAlarmConfiguration)
	internal enum AlarmMonitoringVariable
	{
		/// <summary>
		/// Values from 10000 upward keep fixed fields apart from the latch variable indices that
		/// start at 1.
		/// </summary>
		Undefined = -1,
		TimestampLast = 10000,
		TimestampActive = 10001,
		TimestampInactive = 10002,
		TimestampAcknowledge = 10003,
		ToAcknowledge = 10004,
		TriggerValue = 10005,

		// We are using the enum as an array-like index, and Latch-Variables start at Index 1.
		// The index 0 is therefore a "shim".
		// Index 1 is "Latch Variable 1", Index 2 "Latch Variable 2" and so on.
		LatchVar1Value = 1,
		LatchVar2Value = 2,
	}

	/// <summary>
	/// Stored as short to match the width of the state value read from the controller.
	/// </summary>
	internal enum AlarmState : short
	{
		Normal = 0,
		Active = 2,
		WaitingForAcknowledge = 3,
		ActiveAcknowledged = 4,
		/// <summary>
		/// Value 1 stays defined so states read from older data still map to a member.
		/// </summary>
		[Obsolete]
		Pending = 1, // deprecated in ELREVIA V3.5
	}
}

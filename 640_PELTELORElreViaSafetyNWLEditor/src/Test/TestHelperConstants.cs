/*
 * Holds a constant for test helpers and declares an event handler delegate for incoming objects.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor.Test {
	using System;

	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Utilities;

	internal static class TestHelperConstants {
		public const Int64 TWO = 2;
	}

	/// <summary>
	/// Follows the usual sender and event-args pattern of .NET events.
	/// </summary>
	public delegate void IncomingObjectEventHandler(object sender, IncomingObjectEventArgs e);
}

/*
 * Supplies fixed sample data for a reversing drive view model with no controller attached,
 * assigning an axis, three condition results and direction flags through the base class's
 * protected setters and overriding device name and condition flags with constants.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Gui.MovementExecution
{
	internal class ReversingDriveViewModelMockup : ReversingDriveViewModel
	{
		public ReversingDriveViewModelMockup()
		{
			CurrentAxis = new MockupAxis();

			// One passing and two failing results, one carrying an exception, so both outcomes
			// appear; the setter also refreshes the dependent bindings.
			RunConditionResults = new IConditionResult[] {
				new ConditionResult("Precondition 1", true, null),
				new ConditionResult("Precondition 2", false, null),
				new ConditionResult("Precondition 3", false, new NotImplementedException()) };

			ShowDirectionHint = true;
			IsRunningClockWise = true;
			Revolutions = 444.678f;
		}

		/// <inheritdoc />
		public override string DeviceName => "Device 02";

		/// <inheritdoc />
		public override bool HasInvalidConditions => true;

		/// <inheritdoc />
		public override bool HasNoInvalidConditions => true;

		#region Nested Classes

		private class MockupAxis : IAxisInformation
		{
			/// <inheritdoc />
			public string DisplayName => "Axis01";

			/// <inheritdoc />
			public int Number => 3;
		}

		#endregion
	}
}

using System;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive
{
	/// <summary>
	/// Common interface for controller (view model) to control and monitor strategy and UI.
	/// </summary>
	public interface IFunctionController : IDeviceFunction, IDisposable
	{
		/// <summary>
		/// Event to register an event handler for movement direction changed.
		/// </summary>
		event EventHandler<MovementDirectionEventArgs> DirectionChanged;

		/// <summary>
		/// Gets the current direction of movement.
		/// </summary>
		MovementDirection CurrentDirection { get; }

		/// <summary>
		/// Gets or sets a value whether the device should run in a loop.
		/// If true, the start button will not be disabled after the movement is complete.
		/// </summary>
		bool IsRepeatMode { get; set; }

		/// <summary>
		/// Gets the revolution value to use from GUI.
		/// </summary>
		float GetRevolutions();

		/// <summary>
		/// Gets the required speed value for the movement.
		/// </summary>
		int GetSpeed();

		/// <summary>
		/// Reset states whether GUI is closed or function is not release but left.
		/// </summary>
		void ResetState();

		/// <summary>
		/// Sets and verifies requested target revolution value and retrieves which value is possible to set.
		/// </summary>
		bool SetRevolutions(ref float value);

		/// <summary>
		/// Requests to set an alternative speed value. The function implementation determines if this value is ok or not.
		/// </summary>
		/// <param name="value">Request target value and contain decided value to use (in/out).</param>
		/// <returns>True, if value is accepted, otherwise false. The value can change after this call!</returns>
		bool SetSpeed(ref int value);

		/// <summary>
		/// Executes movement when setting to ready to run state is done.
		/// </summary>
		void StartAsync();
	}
}

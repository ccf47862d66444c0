namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Process
{
	/// <summary>
	/// Defines the state of movement within the cycle.
	/// </summary>
	public enum MovementState
	{
		/// <summary>
		/// Movement is not active.
		/// </summary>
		Stopped,

		/// <summary>
		/// Movement is active, during cycle is moving away from reference position (and back from target position, if currently back-ward).
		/// </summary>
		MovingOut,

		/// <summary>
		/// Movement reaches either target or home position, executes relative movement (or completes) on stop from that reversing direction.
		/// </summary>
		TurningPoint,

		/// <summary>
		/// Movement is active, in cycle moves towards reference position (and back from target position, if currently back-ward).
		/// </summary>
		MovingBack,

		/// <summary>
		/// Movement has reached the target position, and is turning back, but not started moving yet.
		/// </summary>
		TurningPointHome
	}
}

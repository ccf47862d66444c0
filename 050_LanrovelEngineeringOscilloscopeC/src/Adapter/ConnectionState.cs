namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Defines the oscilloscope dialog's protocol implementation's connection to the device state.
	/// </summary>
	public enum ConnectionState
	{
		/// <summary>
		/// The order fixes the implicit values 0, 1 and 2. Reordering changes any stored or cast
		/// integer.
		/// </summary>
		Connected,
		Disconnected,
		/// <summary>
		/// ConnectionStateEventArgs built from an error number always reports this state.
		/// </summary>
		Error,

		// The names the tools (290, 294, 602) and the device adapter (262) use.
		Online = Connected,
		Open = Connected,
		Offline = Disconnected,
		Disconnecting = Error
	}
}

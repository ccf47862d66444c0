namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Defines a factory interface used to create adapter objects.
	/// </summary>
	public interface IAdapterFactory
	{
		/// <summary>
		/// Creates a frame environment adapter.
		/// </summary>
		/// <returns>The frame environment adapter.</returns>
		IFrameEnvironmentAdapter CreateFrameEnvironmentAdapter();

		/// <summary>
		/// Creates a device adapter.
		/// </summary>
		/// <param name="toolBase">The tool base.</param>
		/// <param name="deviceObject">The device object.</param>
		/// <returns>The device adapter.</returns>
		IDeviceAdapter CreateDeviceAdapter( IToolBase toolBase, object deviceObject );
	}
}

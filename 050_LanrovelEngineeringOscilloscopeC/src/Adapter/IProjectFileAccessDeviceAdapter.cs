namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Defines the device adapter interface used for direct file access files stored in project.
	/// </summary>
	public interface IProjectFileAccessDeviceAdapter : IDeviceAdapter
	{
		/// <summary>
		/// Loads the file from project.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns>A byte array.</returns>
		byte[] LoadFileFromProject( string fileName );
	}
}

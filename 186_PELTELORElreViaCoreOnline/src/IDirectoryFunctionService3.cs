using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface provides the function to get the free disc space of the working directory of the device.
	/// </summary>
	[ReleasedInterface()]
	public interface IDirectoryFunctionService3 : IDirectoryFunctionService2
	{
		/// <summary>
		/// Gets the free space of the working directory of the OnlineDevice as specified in the device configuration.
		/// </summary>
		/// <param name="stDirectory">Name of the working directory of the OnlineDevice</param>
		/// <param name="uiFreeBytes">Returns the number of bytes free on the working directory of the OnlineDevice</param>
		bool GetFreeDiskSpace(string stDirectory, out ulong uiFreeBytes);
	}
}

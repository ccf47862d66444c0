using System.Runtime;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Provides helper functions for device's logger.
	/// </summary>
	public static class LoggerServiceHelper
	{
		/// <summary>
		/// Check whether a specific amount of memory can be allocated in the future
		/// </summary>
		/// <param name="nSizeInMB">size in mb to be checked for allocation</param>
		internal static bool MemoryIsExhausting(int nSizeInMB)
		{
			MemoryFailPoint memFailPoint = null;
			try
			{
				// Throws InsufficientMemoryException when the size cannot be reserved. The
				// reservation is released in the finally block, so the check holds no memory
				// afterwards.
				memFailPoint = new MemoryFailPoint(nSizeInMB);
				return false;
			}
			catch (System.InsufficientMemoryException)
			{
				return true;
			}
			finally
			{
				memFailPoint?.Dispose();
			}
		}
	}
}

/*
 * Gives any object a way to start a new, separate EventLogger; the object itself is not read.
 */
namespace Lanrovel.Engineering.Logging.EventLogging
{
	public static class ExtensionMethods
	{
		public static EventLogger EventLogging(this object obj)
		{
			return new EventLogger();
		}
	}
}

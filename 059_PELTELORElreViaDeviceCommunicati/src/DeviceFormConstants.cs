/*
 * Two static integer mode codes, 0 for editing and 1 for adding.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public abstract class DeviceFormConstants
	{
		public static readonly int MODE_EDIT_DEVICE = 0;
		public static readonly int MODE_ADD_DEVICE = 1;
	}
}

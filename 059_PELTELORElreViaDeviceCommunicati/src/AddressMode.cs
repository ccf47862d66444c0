/*
 * Static constants: two integer mode codes, 0 and 1, and a fixed address string.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public abstract class AddressMode
	{
		public static readonly int			DEVICE_NAME = 0;
		public static readonly int			ELREVIA_ADDRESS = 1;
		public static readonly string	UNRESOLVED_ADDRESS = "0000.0000.0000";
	}
}

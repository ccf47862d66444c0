/*
 * Tag values for the settings services.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	abstract class ComplexTag
		{
		/// <summary>
		/// Every request constant is 0x0081 and every response constant is 0x0001, so a tag value
		/// alone does not tell which service it belongs to.
		/// </summary>
		public const ushort TAG_GET_INT_VALUE     = 0x0081;

		public const ushort TAG_GET_INT_RESPONSE  = 0x0001;

		public const ushort TAG_SET_INT_VALUE     = 0x0081;

		public const ushort TAG_SET_INT_RESPONSE  = 0x0001;

		public const ushort TAG_GET_STRING_VALUE  = 0x0081;

		public const ushort TAG_GET_STRING_RESPONSE  = 0x0001;

		public const ushort TAG_SET_STRING_VALUE  = 0x0081;

		public const ushort TAG_SET_STRING_RESPONSE  = 0x0001;

		public const ushort TAG_REMOVE_KEY  = 0x0081;

		public const ushort TAG_REMOVE_KEY_RESPONSE  = 0x0001;
		}
}

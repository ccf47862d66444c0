/*
 * Command group identifiers, kept as ushort constants.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	abstract class CommandGroup
		{
		/// <summary>
		/// Command-Group Identifier 
		/// </summary>
		public const ushort DEVICE = 0x0001;
        public const ushort SETTINGS = 0x0006;
        /// <summary>
        /// A reply group is its request group with bit 0x80 set: 0x0006 | 0x80 = 0x0086, and 0x001d
        /// | 0x80 = 0x009D.
        /// </summary>
        public const ushort SETTINGSREPLAY = 0x0086;
        public const ushort CMPCODEMETER = 0x001d;
        public const ushort CMPCODEMETERREPLAY = 0x009D;
		}
}

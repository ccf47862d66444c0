/*
 * Holds ushort command codes for trace packets and records. They are numbered consecutively from 1
 * to 19 with no gaps or repeats, so each code identifies exactly one command.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// These constants correspond to the constants in the TraceMonitor.h header
	/// file in the Visual C++ project "TraceMonitor".</summary>
	internal static class TraceManagerCommands
	{
		public const ushort PACKET_READ_LIST             =  1;
		public const ushort PACKET_CREATE                =  2;
		public const ushort PACKET_DELETE                =  3;
		public const ushort PACKET_COMPLETE              =  4;
		public const ushort PACKET_OPEN                  =  5;
		public const ushort PACKET_CLOSE                 =  6;
		public const ushort PACKET_READ                  =  7;
		public const ushort PACKET_GET_STATE             =  8;
		public const ushort PACKET_GET_CONFIG            =  9;
		public const ushort PACKET_START                 = 10;
		public const ushort PACKET_STOP                  = 11;
		public const ushort PACKET_RESTART               = 12;
		/// <summary>
		/// Record commands occupy 13 to 15, in the middle of the packet commands.
		/// </summary>
		public const ushort RECORD_ADD                   = 13;
		public const ushort RECORD_REMOVE                = 14;
		public const ushort RECORD_GET_CONFIG            = 15;
		/// <summary>
		/// Numbering continues after the record commands without restarting, so packet and record
		/// codes never collide.
		/// </summary>
		public const ushort PACKET_RESET_TRIGGER		 = 16;
		public const ushort PACKET_STORE				 = 17;
		public const ushort PACKET_RESTORE				 = 18;
		public const ushort GET_CONFIG_FROM_FILE	     = 19;
	}
}

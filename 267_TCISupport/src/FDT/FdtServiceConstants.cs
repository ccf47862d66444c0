/*
 * Tag identifiers for the service request and its reply, plus the command group and command code
 * used when the service is created.
 */
namespace TCISupport.FDT
{
    public class FdtServiceConstants
    {
        public const uint TAG_FDTSERVICE = 129;   // 0x81
        public const uint TAG_FDTSENDHEADER = 1; // 0x01
        public const uint TAG_FDTSENDDATA = 2; // 0x02 
        public const uint TAG_FDTRECEIVEHEADER = 3; // 0x03
        public const uint TAG_FDTRECEIVEDATA = 4; // 0x04

        public enum CommandGroup : ushort
        {
            FDTService = 0x0010,
        }

        public enum FDTCommands : ushort
        {
            FDTCommand = 0x01,
        }
    }
}

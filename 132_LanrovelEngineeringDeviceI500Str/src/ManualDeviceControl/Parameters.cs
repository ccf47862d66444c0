using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.DeviceI500.Strategies.ManualDeviceControl
{
    /// <summary>
    /// The i500 objects of the manual setpoint control; each name carries its object index, and
    /// the subindices of one object follow in the order of their names.
    /// </summary>
    internal static class Parameters
    {
        public static IndexId P2602_KeypadControl => new IndexId(0x2602, 1);

        public static IndexId P2602_MovementControlWord => new IndexId(0x2602, 2);

        public static IndexId P2602_RampTime => new IndexId(0x2602, 3);

        public static IndexId P2602_Timeout => new IndexId(0x2602, 4);

        public static IndexId P2602_KeepAliveCounter => new IndexId(0x2602, 5);

        public static IndexId P282A_DeviceStatusWord => new IndexId(0x282A, 1);

        public static IndexId P282B_ActiveControlSource => new IndexId(0x282B, 1);

        public static IndexId P282B_MovementOperationMode => new IndexId(0x282B, 2);

        public static IndexId P2838_StopMethod => new IndexId(0x2838, 3);

        public static IndexId P6041_DeviceStatusWordCia => new IndexId(0x6041);
    }
}

using System;

namespace Lanrovel.Adapters.Communication.Rfid.Contracts
{
    /// <summary>
    /// Services of an RFID reader ("mouse") as its callers use them: connection, signalling and
    /// block access to the transponder.
    /// </summary>
    public interface IRfidMouseServices
    {
        bool Connect();
        void Disconnect();
        bool Connected { get; }
        bool DriverInstalled { get; }
        bool BeepPossible { get; }
        void ActivateBeep(bool success);
        bool SignalError { get; set; }
        bool SignalBusy { get; set; }
        bool SignalWaiting { get; set; }
        byte LastError { get; }
        bool DeactivateAntenna();
        string FindTransponder();
        bool SetPassword(byte passwordNo, uint password);
        byte[] ReadSingleBlock(ushort block);
        byte[] ReadMultipleBlocks(ushort firstBlock, byte numberOfBlocks);
        byte WriteMultipleBlocks(ushort firstBlock, byte[] data);
    }
}

/*
 * Sends and receives GCI frames over a WinUSB device, adding a two-byte hash from FnvHash.HashCore
 * to every outgoing frame and checking the trailing two bytes of every incoming one. Connect first
 * runs ConnectBus, which finds the device by the GUID and serial number in the connection string
 * and picks its read and write pipes, and then runs the GCI connect and device setup.
 * TransmitRqstFrame and ReceiveRespFrame both depend on the pipes that ConnectBus stores, so
 * ConnectBus must succeed before either is called. Disconnect reverses the order: GCI teardown
 * runs first, then the pipes are aborted and the device is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Soltano.Driver.Common;
using Soltano.Driver.Common.Gci;
using Soltano.Driver.Contracts;
using Soltano.ErrorCodes;
using Soltano.Logger.Contracts;
using MadWizard.WinUSBNet;

namespace Soltano.Driver.UsbHash
{
    public class LinkUsbHash : LinkUsingGci
    {
        /// <summary>
        /// HashCore is asked for a 16-bit hash, which fills exactly the two bytes given by
        /// HashBytes, so these two constants must change together.
        /// </summary>
        private const byte NumberOfBits = 16;
        private const byte HashBytes = 2;
        /// <summary>
        /// Default pause in milliseconds before each receive, used when the config has no
        /// "RxDelayTime" entry.
        /// </summary>
        private const int RxDelayTime = 20;

        /// <summary>
        /// Both pipes and the device stay null until ConnectBus assigns them.
        /// </summary>
        private USBPipe readPipe;
        private USBPipe writePipe;
        private USBDevice usbDevice;

        /// <summary>
        /// Holds the connection string in the form "guid_serial"; a serial of "0" accepts any
        /// device with that GUID.
        /// </summary>
        private readonly string connectionUsb;

        public LinkUsbHash(DriverCommon driverParent, string connection, Dictionary<string, string> configData, ISoltanoLog logging)
            : base(driverParent, configData, logging, LogCat.Driver)
        {
            Log.RNeop?.Neop("create", connection, LogMask);
            Id = "USB";

            connectionUsb = connection;
            Log.RNeop?.Neop("leave", LogMask);
        }

        public override DriverResult Connect(bool extendSetup)
        {
            Log.RNeop?.Neop("enter", Id, LogMask);
            DisconnectPending = false;

            var result = ConnectBus(extendSetup);
            if (result.Failed)
            {
                // A bus failure replaces GciProperties with a fresh instance, so no values from an
                // earlier connection stay in place.
                GciProperties = new GciProperties();
                Log.ROn?.Abort("bus connect failed", Id, result.ErrorCode, LogMask);
                return result;
            }

            // Connected is set before ConnectGci runs, so the GCI connect step already sees the
            // link as connected.
            Connected = true;

            result = ConnectGci();
            if (result.Failed)
            {
                GciProperties = new GciProperties();
                Log.ROn?.Abort("GCI connect failed", Id, result.ErrorCode, LogMask);
                return result;
            }

            // GetDeviceType runs before DeviceInfo is handed to SetGciPropertiesByDeviceInfo, and
            // this step is reached only when both connect steps succeeded.
            GetDeviceType();
            SetGciPropertiesByDeviceInfo(DeviceInfo, ConnectionType.Usb);
            Log.RNeop?.Neop("leave", Id, result.ErrorCode, LogMask);
            return result;
        }

        public override DriverResult Disconnect()
        {
            Log.RNeop?.Neop("enter", Id, LogMask);
            // DisconnectPending is raised before the GCI teardown, and Connected is cleared only
            // after the bus is released.
            DisconnectPending = true;


            //Execute final process
            DisconnectGci();


            //Disconnect the bus
            var result = DisconnectBus();
            Connected = false;
            Log.RNeop?.Neop("leave", Id, result.ErrorCode, LogMask);
            return result;
        }

        /// <summary>
        /// Only these two codes count as connection errors; 0xDDE1100B is the code this class
        /// returns for transmit and receive timeouts and aborted transfers.
        /// </summary>
        public override bool IsConnectionError(uint errCode)
        {
            return errCode == 0xDDE1100Bu || errCode == 0x00019031u;
        }

        #region GCI_Project-specific

        public override TxFrameRes TransmitRqstFrame(byte[] data, int timeout)
        {
            Log.RNeop?.Neop("enter", Id, data.Length, timeout, LogMask, LogCat.Tx);

            // A timeout of zero is rejected. Task.Wait treats -1 as an infinite wait, and any
            // other negative value throws, which the generic catch below reports by its HResult.
            if (timeout == 0)
            {
                Log.ROn?.Abort("invalid timeout", Id, timeout, 0xDDE11009u, LogMask, LogCat.Tx);
                return new TxFrameRes(0xDDE11009u);
            }

            if (data.Length == 0)
            {
                Log.ROn?.Abort("invalid data", Id, timeout, 0xDDE1100Au, LogMask, LogCat.Tx);
                return new TxFrameRes(0xDDE1100Au);
            }

            // The frame grows by two bytes for the hash; a 10-byte request becomes 12 bytes, with
            // the hash in bytes 10 and 11.
            var sendData = new byte[data.Length + 2];
            Buffer.BlockCopy(data, 0, sendData, 0, data.Length);
            CreateHash(sendData, data.Length);

            Log.RStd?.Std("TX", sendData, LogMask, LogCat.Tx);


            try
            {
                // The blocking pipe write runs on a task so that the caller's timeout can bound
                // it.
                var task = Task.Run(() => { writePipe.Write(sendData); });
                if (!task.Wait(timeout))
                {
                    // On a timeout the pending write is aborted and the whole frame is written
                    // once more, so a call can block for up to twice the timeout before it returns
                    // 0xDDE1100B.
                    writePipe.Abort();
                    Log.ROn?.Abort("TX timeout. Will retry", Id, 0xDDE1100B, LogMask, LogCat.Tx);
                    task = Task.Run(() => { writePipe.Write(sendData); });
                    if (!task.Wait(timeout))
                    {
                        writePipe.Abort();
                        Log.ROn?.Abort("TX timeout", Id, 0xDDE1100B, LogMask, LogCat.Tx);
                        return new TxFrameRes(new DriverResult(0xDDE1100B));
                    }
                }
            }
            catch (Exception aggex)
            {
                // An AggregateException, as Task.Wait throws when the write faulted, is mapped to
                // the timeout code when it carries this HResult; any other exception returns its
                // own HResult.
                if (aggex is AggregateException && aggex.HResult == -2146233088)
                {
                    Log.ROn?.Catch("ABORT: AggregateException", Id, aggex.ToString(), 0xDDE1100B, LogMask, LogCat.Tx);
                    return new TxFrameRes(new DriverResult(0xDDE1100B));
                }

                Log.ROn?.Catch("ABORT: any Exception", Id, aggex.ToString(), aggex.HResult, LogMask, LogCat.Tx);
                return new TxFrameRes(aggex.HResult, LanrovelExtErrorClass.HResult);
            }

            // TxEvent is signalled only after a write that completed in time.
            TxEvent.Set();

            // The reported size includes the hash bytes, so 10 data bytes give a size of 12.
            var result = new TxFrameRes((uint)sendData.Length);
            Log.RNeop?.Neop("leave", Id, data.Length, timeout, result.Size, LogMask, LogCat.Tx);
            return result;
        }

        public override RxFrameRes ReceiveRespFrame(uint bufferSize, int timeout)
        {
            Log.RStd?.Std("enter", Id, bufferSize, timeout, LogMask);

            // The config value is read on every call, and the sleep comes before the timeout
            // check, so even a rejected call pays the delay.
            var rxDelayTime = (int)DriverHelper.GetConfigValue(ConfigData, "RxDelayTime", RxDelayTime, typeof(int), Log, LogMask);
            Log.RNeop?.Neop("RxDelayTime", Id, rxDelayTime, LogMask);
            Thread.Sleep(rxDelayTime);

            if (timeout == 0)
            {
                Log.ROn?.Abort("invalid timeout", Id, timeout, 0xDDE11009u, LogMask, LogCat.Tx);
                return new RxFrameRes(0xDDE11009u);
            }

            // The caller's bufferSize counts payload only; a request for 64 bytes reads up to 66
            // so that the hash fits.
            bufferSize += HashBytes;
            var buffer = new byte[bufferSize];
            int rxCnt;

            try
            {
                var ar = readPipe.BeginRead(buffer, 0, (int)bufferSize);
                if (System.Threading.WaitHandle.WaitAll(new[] { ar.AsyncWaitHandle }, timeout))
                {
                    rxCnt = readPipe.EndRead(ar);
                }
                else
                {
                    // EndRead is still called after a timeout and waits for the read to finish,
                    // limited by the 5000 ms transfer timeout set on the read pipe in ConnectBus;
                    // the call then returns the timeout code whatever count arrived.
                    rxCnt = readPipe.EndRead(ar);
                    Log.ROn?.Abort("RX timeout", Id, 0xDDE1100B, rxCnt, LogMask, LogCat.Tx);
                    return new RxFrameRes(new DriverResult(0xDDE1100B));
                }
            }
            catch (Exception aggex)
            {
                if (aggex is AggregateException && aggex.HResult == -2146233088)
                {
                    Log.ROn?.Catch("ABORT: AggregateException", Id, aggex.ToString(), 0xDDE1100B, LogMask, LogCat.Tx);
                    return new RxFrameRes(0xDDE1100B);
                }

                Log.ROn?.Catch("ABORT: on any Exception", Id, aggex.ToString(), aggex.HResult, LogMask, LogCat.Tx);
                return new RxFrameRes(aggex.HResult, LanrovelExtErrorClass.HResult);
            }

            // The payload is every received byte except the trailing two hash bytes.
            var dataLength = rxCnt - HashBytes;
            var data = new byte[dataLength];
            Array.Copy(buffer, 0, data, 0, dataLength);
            byte[] hashFromDevice;
            byte[] hashCalculated;

            //check received hash
            if (CheckReceivedHash(rxCnt, buffer, data, out hashFromDevice, out hashCalculated))
            {
                Log.RStd?.Std("Hash valid", Id, hashFromDevice, hashCalculated, LogMask, LogCat.Rx);
            }
            else
            {
                Log.ROn?.Error("Hash not valid", Id, hashFromDevice, hashCalculated, LogMask, LogCat.Rx);
            }


            // Receive counts of 65, 129 and 193 leave payloads of 63, 127 and 191 bytes, and only
            // these counts are passed to RepairRespFrame, which may remove one byte.
            switch (rxCnt)
            {
                case 65:
                case 129:
                case 193:
                    data = RepairRespFrame(data, ref dataLength);
                    Log.RStd?.Std("Byte removed", Id, rxCnt, dataLength, LogMask, LogCat.Rx);
                    break;

            }

            Log.RStd?.Std("leave RX", Id, buffer, 0, LogMask, LogCat.Tx);

            //if there is data to return its length does not include hash
            return new RxFrameRes(data, dataLength);
        }

        /// <summary>
        /// Removes the last payload byte (index 62, 126 or 190) when byte 0 is 1, bit 7 of byte 2
        /// is set, byte 4 matches the branch, and that last byte is 0xAB. For a 63-byte payload,
        /// index 62 is its final element.
        /// </summary>
        private static byte[] RepairRespFrame(byte[] data, ref int gciSize)
        {
            if (data[0].Equals((byte)1) && data[4].Equals((byte)0x36) && (data[2] & 128) != 0 && data[62].Equals((byte)0xAB))
            {
                // The indexed Where builds a new array without that one position, and gciSize
                // drops by one so that the caller's length matches the shorter array.
                data = data.Where((b, i) => i != 62).ToArray();
                gciSize -= 1;
            }
            else if (data[0].Equals((byte)1) && data[4].Equals((byte)0x76) && (data[2] & 128) != 0 && data[126].Equals((byte)0xAB))
            {
                data = data.Where((b, i) => i != 126).ToArray();
                gciSize -= 1;
            }
            else if (data[0].Equals((byte)1) && data[4].Equals((byte)0xB6) && (data[2] & 128) != 0 && data[190].Equals((byte)0xAB))
            {
                data = data.Where((b, i) => i != 190).ToArray();
                gciSize -= 1;
            }

            return data;
        }

        #endregion GCI-specific

        #region Bus-specific

        protected override DriverResult ConnectBus(bool extendSetup)
        {
            Log.RNeop?.Neop("enter", Id, connectionUsb, LogMask);


            // The text before the first underscore is the interface GUID passed to GetDevices, and
            // the text after it is the serial number to match.
            var guidDeviceInterface = connectionUsb.Split('_');

            var guid = guidDeviceInterface[0];
            var serialNoParam = guidDeviceInterface[1];

            USBDeviceInfo[] deviceInfo = null;
            try
            {
                deviceInfo = USBDevice.GetDevices(guid);

                Log.RNeop?.Neop($"Number of devices for GUID {guid}: {deviceInfo.Length}", LogMask);
                if (deviceInfo.Length == 0)
                {
                    Log.RNeop?.Neop("No device with GUID " + guid + ".", LogMask);
                    return new DriverResult(0xDDE11001);
                }
            }
            catch (USBException ex)
            {
                Log.ROn?.Abort("Exception on GetDevices.", ex.ToString(), 0xDDE11001, LogMask);
                return new DriverResult(0xDDE11001);
            }

            if (deviceInfo.Length == 0)
            {
                Log.ROn?.Abort("No device", 0xDDE11001, LogMask);
                return new DriverResult(0xDDE11001);
            }

            // Each listed device is opened in turn, and the device opened before it is disposed
            // first. A device whose serial differs from a serial parameter other than "0" is
            // skipped before its pipes are taken.
            foreach (USBDeviceInfo deviceInfoElem in deviceInfo)
            {
                try
                {
                    usbDevice?.Dispose();
                    usbDevice = new USBDevice(deviceInfoElem);
                    var descriptor = usbDevice.Descriptor;
                    Log.RNeop?.Neop("UsbDevice created: " +
                              "Manufacturer=" + descriptor.Manufacturer +
                              "; Name=" + descriptor.FullName +
                              "; Product=" + descriptor.Product +
                              "; Serial number=" + descriptor.SerialNumber, LogMask);

                    if (!serialNoParam.Equals("0") && !descriptor.SerialNumber.Equals(serialNoParam))
                        continue;
                }
                catch (USBException ex)
                {
                    usbDevice?.Dispose();
                    Log.ROn?.Error("failed to retrieve usb device", ex.ToString(), 0xDDE11001, LogMask, LogCat.Bus);
                    return new DriverResult(0xDDE11001);
                }

                // The interfaces are listed only when Neop logging is enabled, because they are
                // used only for that log output.
                if (Log.NeopReleased)
                {
                    foreach (USBInterface anInterface in usbDevice.Interfaces)
                    {
                        Log.RNeop?.Neop($"interface protocol: {anInterface.Protocol}", connectionUsb, LogMask, LogCat.Bus);
                    }
                }

                // Every pipe is checked, so the last IN pipe becomes the read pipe and the last
                // OUT pipe becomes the write pipe.
                foreach (USBPipe pipe in usbDevice.Pipes)
                {
                    if (pipe.IsIn)
                    {
                        readPipe = pipe;
                        var maxPacketSize = readPipe.MaximumPacketSize;
                        Log.RNeop?.Neop("read pipe max packet size", connectionUsb, maxPacketSize, LogMask, LogCat.Bus);
                        readPipe.Policy.PipeTransferTimeout= 5000;
                    }

                    if (pipe.IsOut)
                    {
                        writePipe = pipe;
                        var maxPacketSize = writePipe.MaximumPacketSize;
                        Log.RNeop?.Neop("write pipe max packet size", connectionUsb, maxPacketSize, LogMask, LogCat.Bus);
                        // With ShortPacketTerminate set, WinUSB adds a zero-length packet when a
                        // write is an exact multiple of the maximum packet size, which marks the
                        // end of the transfer.
                        writePipe.Policy.ShortPacketTerminate =true; 
                    }
                }
            }

            // usbDevice is null here only if no device could be created in the loop.
            if (usbDevice == null)
                return new DriverResult(0xDDE11001);

            Log.RNeop?.Neop("leave", Id, LogMask);
            return new DriverResult();
        }

        /// <summary>
        /// Each release step has its own try block, so a failure to abort the pipes still lets the
        /// device be disposed; the result always reports success.
        /// </summary>
        protected override DriverResult DisconnectBus()
        {
            Log.RNeop?.Neop("enter", Id, LogMask);

            try
            {
                readPipe.Abort();
                writePipe.Abort();
            }
            catch (Exception ex)
            {
                Log.ROn?.Error("disconnect failed - failed to abort pipe", connectionUsb, ex.ToString(), LogMask, LogCat.Bus);
            }

            try
            {
                usbDevice.Dispose();
            }
            catch (Exception ex)
            {
                Log.ROn?.Error("disconnect failed - failed to dispose usb device", connectionUsb, ex.ToString(), LogMask, LogCat.Bus);
            }
            Log.RNeop?.Neop("leave", Id, LogMask);
            return new DriverResult();
        }

        #endregion Bus-specific
        
        /// <summary>
        /// Hashes the first dataLength bytes and copies the hash directly after them, so the array
        /// must have room for the hash bytes at that position; both callers add exactly two bytes.
        /// </summary>
        private static void CreateHash(byte[] sendData, int dataLength)
        {
            var hash = new FnvHash();
            var hashHex = hash.HashCore(sendData, (uint)dataLength, NumberOfBits);
            Buffer.BlockCopy(hashHex, 0, sendData, dataLength, hashHex.Length);
        }

        /// <summary>
        /// Rebuilds the received frame with a hash computed over its payload and compares it with
        /// the frame as received. Because the payload bytes are identical in both, the result
        /// depends only on the last two bytes. Both hash pairs are returned for logging.
        /// </summary>
        private static bool CheckReceivedHash(int rxCnt, byte[] buffer, byte[] data, out byte[] hashFromDevice, out byte[] hashCalculated)
        {
            var recData = new byte[rxCnt];
            Array.Copy(buffer, 0, recData, 0, rxCnt);

            var recDataCopied = new byte[rxCnt];
            // data.Length is rxCnt minus 2 here, because the check runs before any repair shortens
            // the payload.
            Array.Copy(data, recDataCopied, rxCnt - 2);

            //Calculate hash for received data
            CreateHash(recDataCopied, data.Length);
            var returnValue = recData.SequenceEqual(recDataCopied);

            hashFromDevice = new byte[HashBytes];
            Array.Copy(recData, recData.Length - HashBytes, hashFromDevice, 0, HashBytes);

            hashCalculated = new byte[HashBytes];
            Array.Copy(recDataCopied, recDataCopied.Length - HashBytes, hashCalculated, 0, HashBytes);

            return returnValue;
        }
    }
}

/*
 * Drives an RFID reader over a serial port: Connect opens the port reported by ListComPorts, and
 * each later operation builds a command, sends it and waits for the reply while holding a shared
 * lock. ISO 15693 commands from Iso15693 are wrapped by GenerateTransparentData, framed by
 * BuildData, exchanged through SynchronIsoRequest, unframed by GetData and split into an error
 * flag and payload by ReGenerateTransparentData. Antenna, LED, beep and register commands go
 * through SynchronRequest instead, either framed or as plain text. Until Connect succeeds,
 * requests return null and the public methods report failure, an empty string or 63.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using Lanrovel.Adapters.Communication.Rfid.Common;
using Lanrovel.Adapters.Communication.Rfid.Contracts;

namespace Lanrovel.Adapters.Communication.Rfid.Elatec
{
    public class RfidCommunication : IRfidMouseServices, IDisposable
    {
        /// <summary>
        /// Read only by the constructor, so it must be set before an instance is created for that
        /// instance to log frames.
        /// </summary>
        public static bool EnableLogging { get; set; }
        /// <summary>
        /// Bytes per transponder block; every block buffer and copy length in this class is a
        /// multiple of it.
        /// </summary>
        private const int BlockSize = 4;
        /// <summary>
        /// Blocks per sector, so sector n starts at block n * 32 and a full sector is 32 * 4 = 128
        /// bytes.
        /// </summary>
        private const int SectorSize = 32;

        /// <summary>
        /// Selects the framed binary protocol in BuildData and GetData for transponder, antenna and
        /// ISO requests; LED, beep and some register calls pass false explicitly.
        /// </summary>
        private const bool UseBinary = true;

        /// <summary>
        /// Held around every request/response exchange, so a reply is always read by the caller
        /// that sent its command and exchanges from different threads never interleave on the port.
        /// </summary>
        private readonly object synchronCommunication = new object();
        /// <summary>
        /// Stays null when logging was off at construction; every use checks for null first.
        /// </summary>
        private readonly Logger miniLog;

        /// <summary>
        /// The open port; Shutdown and Dispose close it, and each request checks IsOpen before
        /// writing.
        /// </summary>
        private SerialPort usedComPort;

        /// <summary>
        /// Port identifier passed to the SerialPort constructor; kept from an earlier Connect when
        /// ListComPorts reports nothing on a later call.
        /// </summary>
        private string comPort;
        /// <summary>
        /// signalError, signalBusy and signalWaiting cache the last value set, so their getters
        /// return that value without querying the LEDs.
        /// </summary>
        private bool signalError;
        private bool signalBusy;
        private bool signalWaiting;
        /// <summary>
        /// Parsed to the byte 1 and placed as the second byte of each binary frame.
        /// </summary>
        private const string StationId = "01";

        //Initialisation

        public RfidCommunication()
        {
            // The logger is created only when the static flag is already true at this point.
            if (EnableLogging)
                miniLog = new Logger();
        }

        // definitions for connection
        public static string UsedComPort { get; internal set; }

        /// <summary>
        /// Overwritten with 115200 on every Connect, so a value set beforehand is not used.
        /// </summary>
        public static int BaudRate { get; set; }

        /// <summary>
        /// Returns true only after a port was found, created and opened; any of the caught failures
        /// returns false and leaves Connected as it was.
        /// </summary>
        public bool Connect()
        {
            // The baud rate is fixed here, before the port is created with it.
            BaudRate = 115200;
            var ports = new ListComPorts();
            // Both the identifier and the display name must be non-empty to replace the cached
            // values; otherwise the previous comPort is tried again.
            if (!string.IsNullOrEmpty(ports.ComPortName) && !string.IsNullOrEmpty(ports.ComPort))
            {
                comPort = ports.ComPort;
                UsedComPort = ports.ComPortName;
            }

            if (string.IsNullOrEmpty(comPort))
                return false;

            try
            {
                // A port already open from an earlier Connect makes this call return false rather
                // than reopen it.
                if (usedComPort != null && usedComPort.IsOpen)
                    return false;
                usedComPort = new SerialPort(comPort, BaudRate);
            }
            catch (IOException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            try
            {
                // 8 data bits, no parity, one stop bit, no handshake and DTR/RTS off; reads and
                // writes give up after 1000 ms.
                usedComPort.DataBits    = 8;
                usedComPort.Parity      = Parity.None;
                usedComPort.StopBits    = StopBits.One;
                usedComPort.DtrEnable   = false;
                usedComPort.RtsEnable   = false;
                usedComPort.Handshake   = Handshake.None;
                usedComPort.ReadBufferSize  = 1024;
                usedComPort.WriteBufferSize = 1024;
                usedComPort.ReadTimeout     = 1000;
                usedComPort.WriteTimeout    = 1000;

                usedComPort.Open();
            }
            catch (IOException)
            { 
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }


            // Connected is set only on this path; the early returns above never set it.
            Connected = true;
            return true;
        }

        /// <summary>
        /// Clears the static port name and closes the port; Connected becomes false even when Close
        /// throws.
        /// </summary>
        public void Disconnect()
        {
            if (usedComPort != null &&
                usedComPort.IsOpen)
            {
                UsedComPort = "";
                try
                {
                    usedComPort.Close();
                }
                catch (Exception)
                {
                    Connected = false;
                    return;
                }
            }
            Connected = false;
        }

        public bool DriverInstalled
        {
            get { return ListComPorts.DriverInstalled; }
        }

        public bool MouseAvailable
        {
            get { return ListComPorts.MouseAvailable; }
        }

        public bool Connected { get; internal set; }

        public bool BeepPossible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Passes 6 for success and 3 otherwise to the Beep setter, which sends them as ":b06" and
        /// ":b03".
        /// </summary>
        public void ActivateBeep(bool success)
        {
            Beep = success ? (byte)6 : (byte)3;
        }

        public bool SignalPossible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Setting the flag switches the red LED with it through a text command.
        /// </summary>
        public bool SignalError
        {
            get { return signalError; }
            set
            {
                signalError = value;
                RedLed = signalError;
            }
        }

        /// <summary>
        /// True starts fast green blinking and leaves the steady green LED alone; false stops fast
        /// blinking and then switches steady green on.
        /// </summary>
        public bool SignalBusy
        {
            get { return signalBusy; }
            set
            {
                signalBusy = value;
                if (signalBusy)
                {
                    GreenLedBlinkFast = signalBusy;
                    return;
                }
                GreenLedBlinkFast = signalBusy;
                GreenLed = !signalBusy;
            }
        }

        /// <summary>
        /// Same pattern as SignalBusy but with the normal green blink; clearing either flag leaves
        /// the green LED lit steadily.
        /// </summary>
        public bool SignalWaiting
        {
            get { return signalWaiting; }
            set
            {
                signalWaiting = value;
                if (signalWaiting)
                {
                    GreenLedBlink = signalWaiting;
                    return;
                }

                GreenLedBlink = signalWaiting;
                GreenLed = !signalWaiting;
            }
        }

        /// <summary>
        /// Set by ReadDataBlock, ReadMultipleBlocksRange, PresentPassword and SetAntennaState; the
        /// write, lock and security-status methods return their code instead of storing it.
        /// </summary>
        public byte LastError { get; internal set; }

        //Functions

        public bool ActivateAntenna()
        {
            return SetAntennaState(true);
        }

        public bool DeactivateAntenna()
        {
            return SetAntennaState(false);
        }

        /// <summary>
        /// Sends "s" framed and waits one 600 ms period for any reply; a reply starting with 'N' or
        /// 'n' means no transponder and returns "".
        /// </summary>
        public string FindTransponder()
        {
            var newCommand = Encoding.ASCII.GetBytes("s");
            byte[] data;
            
            lock (synchronCommunication)
                data = SynchronRequest(BuildData(newCommand, UseBinary), UseBinary, 0, 600);

            if (data != null && data.Any())
            {
                if (string.Compare("N", Encoding.ASCII.GetString(data, 0, 1), StringComparison.OrdinalIgnoreCase) == 0)
                    return "";
                // The UID is the reply bytes as dash-separated hex pairs, e.g. {0xE0, 0x04} gives
                // "E0-04"; it is also cached in TransponderUId.
                TransponderUId = BitConverter.ToString(data);
                return BitConverter.ToString(data);
            }
            // A null or empty reply returns "" and leaves TransponderUId unchanged.
            return "";
        }

        /// <summary>
        /// Returns true only when the reader answered and the reply's error bit was clear; on an
        /// error reply LastError holds the code.
        /// </summary>
        public bool SetPassword(byte passwordNo, uint password)
        {
            return PresentPassword(passwordNo, password);
        }


        public byte[] ReadSingleBlock(ushort block)
        {
            var data = ReadDataBlock(block);
            return data;
        }

        public String TransponderUId { get; internal set; }

        public byte WriteSingleBlock(ushort block, byte[] data)
        {
            return WriteDataBlock(block, data);
        }

        /// <summary>
        /// Reads numberOfBlocks + 1 blocks, since the count is one less than the number wanted; 255
        /// is rejected because 256 blocks would not fit the byte counter.
        /// </summary>
        public byte[] ReadMultipleBlocks(ushort firstBlock, byte numberOfBlocks)
        {
            if (numberOfBlocks < 0 || (numberOfBlocks + 1) > 255)
                return null;
            byte blocksRemaining = (byte)(numberOfBlocks + 1);
            int sizeOfByteArray = 0;
            ushort currentBlockNo = firstBlock;
            byte[] resultArray = new byte[blocksRemaining * BlockSize];

            // Each pass requests at most 15 blocks. For numberOfBlocks 19 (20 blocks): pass one
            // asks for 14 (15 blocks) leaving 5, pass two asks for 4 (5 blocks) at firstBlock +
            // 15, giving 80 bytes.
            do
            {
                byte numberToReceive;
                if (blocksRemaining > 15)
                {
                    numberToReceive = 14;
                    blocksRemaining -= 15;
                }
                else
                {
                    // The device count is one less than the block count, so the last chunk of n
                    // blocks is requested as n - 1.
                    numberToReceive = (byte)(blocksRemaining - 1);
                    blocksRemaining = 0;
                }

                var res = ReadMultipleBlocksRange(currentBlockNo, numberToReceive);
                // Any failed chunk discards everything read so far; LastError was set by
                // ReadMultipleBlocksRange.
                if (res == null)
                    return null;
                // The copy length presumes the reply carries exactly four bytes per requested
                // block.
                Buffer.BlockCopy(res[currentBlockNo], 0, resultArray, sizeOfByteArray, (numberToReceive + 1) * BlockSize);
                sizeOfByteArray += (numberToReceive + 1) * BlockSize;
                // Advances by the 15 blocks a full chunk covers; after a shorter final chunk the
                // loop ends anyway.
                currentBlockNo += 15;
            } while (blocksRemaining > 0);

            return resultArray;
        }

        /// <summary>
        /// Writes consecutive blocks one at a time, stopping at the first non-zero result and
        /// returning it; 0 means every block was written.
        /// </summary>
        public byte WriteMultipleBlocks(ushort firstBlock, byte[] data)
        {
            if (data != null && (data.Length % BlockSize) == 0)
            {
                // Index of the last block relative to firstBlock, e.g. 12 bytes at block 10 writes
                // blocks 10, 11 and 12; an empty array gives -1, so no block is written and 0 is
                // returned.
                int sizeToWrite = (data.Length / BlockSize) - 1;
                int currentStartIndex = 0;
                for (ushort i = firstBlock; i <= firstBlock + sizeToWrite; i++)
                {
                    byte[] dataToSend = new byte[BlockSize];

                    Buffer.BlockCopy(data, currentStartIndex, dataToSend, 0, BlockSize);
                    byte result = WriteDataBlock(i, dataToSend);
                    if(result != 0)
                        return result;
                    currentStartIndex += BlockSize;
                }

                return 0;
            }
            // Reached for null data or a length that is not a multiple of four bytes.
            return 63; // Unknown error
        }

        /// <summary>
        /// Reads the 32 blocks of a sector as chunks of 15, 15 and 2 blocks. Sector 2 starts at
        /// block 64 and reads 64–78, 79–93 and 94–95 into 128 bytes.
        /// </summary>
        public byte[] ReadSector(byte sector)
        {
            byte blocksRemaining = SectorSize;
            byte sizeOfByteArray = 0;
            if (sector < 0 || (sector * SectorSize) > 0xFFFF)
                return null;
            ushort currentBlockNo = (ushort)(sector * SectorSize);
            byte[] resultArray = new byte[blocksRemaining * BlockSize];

            do
            {
                byte numberToReceive;
                if (blocksRemaining > 15)
                {
                    numberToReceive = 14;
                    blocksRemaining -= 15;
                }
                else
                {
                    numberToReceive = (byte)(blocksRemaining - 1);
                    blocksRemaining = 0;
                }

                var res = ReadMultipleBlocksRange(currentBlockNo, numberToReceive);
                if (res == null)
                    return null;
                Buffer.BlockCopy(res[currentBlockNo], 0, resultArray, sizeOfByteArray, (numberToReceive + 1) * BlockSize);
                // A byte counter is enough here because a sector never exceeds 128 bytes.
                sizeOfByteArray += (byte)((numberToReceive + 1) * BlockSize);
                currentBlockNo += 15;
            } while (blocksRemaining > 0);

            return resultArray;
        }

        // Processes a sync communication which uses the ISO-Protocol.
        private byte[] SynchronIsoRequest(byte[] data, int timeout)
        {
            if (usedComPort != null && usedComPort.IsOpen)
            {
                // Locks the port object as well, though callers already hold
                // synchronCommunication; the lock is reentrant for the same thread.
                lock (usedComPort)
                {
                    try
                    {
                        usedComPort.Write(data, 0, data.Count());
                    }
                    catch (IOException)
                    {
                        // An IO failure on write closes and disposes the port, so every later
                        // request returns null until Connect creates a new one.
                        Shutdown();
                        return null;
                    }
                    catch (Exception)
                    {
                        return null;
                    }

                    int available;
                    int waitLen = 0;
                    int cnt = 0;
                    byte[] received = null;
                    try
                    {
                        do
                        {
                            available = usedComPort.BytesToRead;
                            // The first three bytes hold the length byte at index 2, so nothing is
                            // read before they arrive; polling happens every 10 ms for timeout /
                            // 10 rounds.
                            if (available >= 3)
                            {
                                received = new byte[available];
                                var read = usedComPort.Read(received, 0, available);
                                // Full frame length is the length byte plus 5 framing bytes. With
                                // length 6 and 3 bytes read, waitLen is 6 + 5 - 3 = 8, so 8 more
                                // bytes are awaited.
                                waitLen = received[2] + 5 - read;
                                break;
                            }
                            Thread.Sleep(10);
                            cnt++;
                        } while (available < 3 && cnt < (timeout / 10));

                        if (received != null)
                        {
                            // If the first read already held the whole frame, it is unframed at
                            // once; if it held more than one frame, waitLen is negative, neither
                            // branch runs and null is returned.
                            if (waitLen == 0)
                            {
                                return GetData(received, true);
                            }
                            else if (waitLen > 0)
                            {
                                // The buffer holds exactly one frame: the bytes already read plus
                                // the missing ones.
                                byte[] rec = new byte[waitLen + available];
                                Buffer.BlockCopy(received, 0, rec, 0, available);
                                int receivedIndex = available;
                                // The wait for the remainder gets its own timeout / 10 polling
                                // rounds, so a slow reply can take up to twice the timeout.
                                cnt = 0;
                                do
                                {
                                    available = usedComPort.BytesToRead;
                                    if (available > 0)
                                    {
                                        received = new byte[available];
                                        var read = usedComPort.Read(received, 0, available);
                                        Buffer.BlockCopy(received, 0, rec, receivedIndex, read);
                                        receivedIndex += read;
                                        waitLen -= read;
                                    }
                                    if (waitLen == 0)
                                    {
                                        return GetData(rec, true);
                                    }
                                    Thread.Sleep(10);
                                    cnt++;
                                } while (waitLen > 0 && cnt < (timeout / 10));
                            }
                        }
                    }
                    catch (IOException)
                    {
                        Shutdown();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sends a command and reads the reply in one of two modes: with expectedSize 0 it sleeps
        /// the full timeout once and reads whatever is buffered; otherwise it polls every 10 ms
        /// until exactly expectedSize bytes are waiting.
        /// </summary>
        private byte[] SynchronRequest(byte[] data, bool binary, int expectedSize, int timeout)
        {
            if (usedComPort == null || !usedComPort.IsOpen)
                return null;

            lock (usedComPort)
            {
                byte[] received = null;
                try
                {
                    try
                    {
                        usedComPort.Write(data, 0, data.Count());
                    }
                    catch (IOException)
                    {
                        Shutdown();
                        return null;
                    }
                    catch (Exception)
                    {
                        return null;
                    }

                    int cnt = 0;
                    int timeToSleep = 10;
                    bool checkExpectedSize = true;

                    if (expectedSize == 0)
                    {
                        // In the size-free mode a single sleep covers the whole timeout, so the
                        // loop body runs once.
                        timeToSleep = timeout;
                        checkExpectedSize = false;
                    }

                    do
                    {
                        Thread.Sleep(timeToSleep);
                        var available = usedComPort.BytesToRead;
                        if (checkExpectedSize)
                        {
                            // Only an exact byte count ends the poll early; fewer or more bytes
                            // keep it waiting. LED queries use 4 bytes and 50 ms, i.e. five polls.
                            if (available == expectedSize)
                            {
                                received = new byte[available];
                                usedComPort.Read(received, 0, available);
                                break;
                            }
                        }
                        else
                        {
                            // No reply after the full wait returns null; the fallback read below
                            // needs cnt to have reached timeout / 10, which this early break never
                            // does.
                            if (available == 0)
                                break;
                            received = new byte[available];
                            usedComPort.Read(received, 0, available);
                            break;
                        }
                        cnt++;
                    } while (cnt < timeout / 10);

                    // After the last poll without an exact match, whatever bytes are buffered are
                    // taken anyway, so the caller may get a shorter or longer reply.
                    if ((cnt == (timeout / 10)) && (received == null))
                    {
                        var available = usedComPort.BytesToRead;
                        if (available > 0)
                        {
                            received = new byte[available];
                            usedComPort.Read(received, 0, available);
                        }
                    }
                }
                catch (IOException)
                {
                    Shutdown();
                    return null;
                }
                // Framed replies are unframed by GetData; text replies come back as received.
                return received != null ? GetData(received, binary) : null;
            }
        }

        /// <summary>
        /// Closes and disposes the port and clears the static name; Connected keeps its value.
        /// </summary>
        private void Shutdown()
        {
            if (usedComPort.IsOpen)
                usedComPort.Close();
            UsedComPort = "";
            usedComPort.Dispose();
        }

        /// <summary>
        /// Reads one block; returns the reply payload, or null with LastError set to the device
        /// code or 63.
        /// </summary>
        private byte[] ReadDataBlock(ushort block)
        {
            var command = new Iso15693(false).SingleRead(block);
            command = GenerateTransparentData(command);

            byte[] result;
            lock (synchronCommunication)
                result = SynchronIsoRequest(BuildData(command, UseBinary), 300);
            var genRes = ReGenerateTransparentData(result);

            // With no reply at all ReGenerateTransparentData reports an error with payload 0x3F,
            // so LastError becomes 63 in that case too.
            if (genRes.Error) //Error occured
            {
                LastError = genRes.Data == null ? (byte)63 : genRes.Data[0];
                return null;
            }

            return genRes.Data; //full success
        }

        /// <summary>
        /// Returns 0 only when the reply carries the status bytes alone with the error bit clear; a
        /// reply with extra payload but no error flag also returns 63.
        /// </summary>
        private byte WriteDataBlock(ushort block, byte[] data2Write)
        {
            if(data2Write == null || !data2Write.Any() )
                return 63;

            var command = new Iso15693(false).SingleWrite(block, data2Write);
            command = GenerateTransparentData(command);

            byte[] result;
            lock (synchronCommunication)
                result = SynchronIsoRequest(BuildData(command, UseBinary), 300);
            var genRes = ReGenerateTransparentData(result);

            if (genRes.Error) //Error occured
            {
                if (genRes.Data != null)
                    return genRes.Data[0];
                return 63; // Unknown error
            }

            return genRes.Data == null ? (byte)0 : (byte)63; //success
        }

        /// <summary>
        /// Returns the payload keyed by the first block number, which is the key both
        /// ReadMultipleBlocks and ReadSector look up; number is the block count minus one.
        /// </summary>
        private Dictionary<ushort, byte[]> ReadMultipleBlocksRange(ushort block, byte number)
        {
            var command = new Iso15693(false).MultipleRead(block, number);
            command = GenerateTransparentData(command);

            byte[] result;
            lock (synchronCommunication)
                result = SynchronIsoRequest(BuildData(command, UseBinary), 300);
            var genRes = ReGenerateTransparentData(result);

            if (genRes.Error) //Error occured
            {
                LastError = genRes.Data == null ? (byte)63 : genRes.Data[0];
                return null;
            }

            return new Dictionary<ushort, byte[]>
                   {
                       {block, genRes.Data}
                   };
        }

        /// <summary>
        /// Returns false without touching LastError when no reply arrives; the lock is held across
        /// sending and interpreting the reply.
        /// </summary>
        private bool PresentPassword(byte passwordNo, uint password )
        {
            var command = new Iso15693(false).PresentPassword(passwordNo, password);
            command = GenerateTransparentData(command);

            lock (synchronCommunication)
            {
                var result = SynchronIsoRequest(BuildData(command, UseBinary), 300);
                if (result != null && result.Any())
                {
                    var genRes = ReGenerateTransparentData(result);
                    if (genRes.Error) //Error occured
                    {
                        LastError = genRes.Data != null ? genRes.Data[0] : (byte) 63;
                        return false;
                    }
                    return true; //full success
                }
            }
            return false;
        }


        /// <summary>
        /// Wraps an ISO command for transparent passing: 0x74 ('t'), the ISO length, 0x0F, then the
        /// command; a 4-byte command becomes 7 bytes. Null or empty input returns null.
        /// </summary>
        private static byte[] GenerateTransparentData(byte[] isoData)
        {
            if (isoData == null || !isoData.Any())
                return null;
            var result = new byte[isoData.Length + 3];
            Buffer.BlockCopy(isoData, 0, result, 3, isoData.Length);
            result[0] = 0x74; // t
            // The length is stored in one byte, so only commands up to 255 bytes keep a correct
            // length.
            result[1] = (byte)isoData.Length;
            result[2] = 0x0F;
            return result;
        }

        /// <summary>
        /// Splits an unframed reply into an error flag and payload; missing or one-byte replies
        /// yield Error true with payload 0x3F, which callers read as code 63.
        /// </summary>
        private static ReGenResult ReGenerateTransparentData(byte[] result)
        {
            var reGenResult = new ReGenResult
                              {
                                  Error = true, 
                                  Data = new byte[]{ 0x3F }
                              };

            if (result == null || !result.Any())
                return reGenResult;

            if (result.Length < 2)
                return reGenResult;

            // The low bit of the second byte is the error flag; bytes from index 2 on are the
            // payload (the error code when the flag is set).
            reGenResult.Error = (1 == (result[1] & 1));

            // A two-byte reply has no payload, which WriteDataBlock treats as the only success
            // shape.
            if (result.Length == 2)
                reGenResult.Data = null;
            else
            {
                reGenResult.Data = new byte[result.Length - 2];
                Buffer.BlockCopy(result, 2, reGenResult.Data, 0, reGenResult.Data.Length);
            }
            
            return reGenResult;
        }

        /// <summary>
        /// In binary mode produces 0x02, station byte, length, command, XOR checksum, 0x03; text
        /// mode returns the command unchanged. The length byte limits the command to 255 bytes.
        /// </summary>
        private byte[] BuildData(byte[] command , bool binary)
        {
            if (miniLog != null)
                miniLog.LogDataRaw(command, false);
            if (binary)
            {
                var data = new byte[command.Count() + 5];
                data[0] = 0x02;
                data[1] = Convert.ToByte(StationId, CultureInfo.InvariantCulture);
                data[2] = (byte) command.Count();

                command.CopyTo(data, 3);

                //checksum includes length bytes and datagram- beginning with first byte of station number
                byte checksum = (byte)(data[1] ^ data[2]);
                foreach (var b in command)
                {
                    checksum ^= b;
                }
                data[command.Count() + 3] = checksum;
                data[command.Count() + 4] = 0x03;
                if(miniLog != null)
                    miniLog.LogData(data);
                return data;
            }
            return command;
        }

        /// <summary>
        /// Reverses BuildData for replies; any frame it cannot validate is returned whole, so
        /// callers may receive framing bytes instead of content.
        /// </summary>
        private byte[] GetData(byte[] answer, bool binary)
        {
            if(miniLog != null)
                miniLog.LogDataRaw(answer, true);
            if (binary && (answer.Count() > 4))
            {
                var content = new byte[answer.Count() - 5];
                // The length byte must equal total length minus the five framing bytes; a mismatch
                // returns the raw answer.
                if (answer[2] != (answer.Count() - 5))
                {
                    if (miniLog != null)
                        miniLog.LogString("Error: invalid length");
                    return answer; // invalid length
                }
                
                // Only replies whose station byte is 0 are unframed; the checksum starts from the
                // length byte, which matches the XOR over station and length since the station is
                // 0.
                if ((answer[0] == 0x02) && (answer[1] == 0x00))
                {
                    Buffer.BlockCopy(answer, 3, content, 0, content.Count());
                    byte checksum = answer[2];
                    foreach (var b in content)
                    {
                        checksum ^= b;
                    }

                    // The checksum sits just before the trailing end byte; a mismatch is logged
                    // and falls through to returning the raw answer.
                    if (checksum == answer[answer.Count() - 2])
                    {
                        //success
                        if (miniLog != null)
                            miniLog.LogData(content);
                        return content;
                    }
                    else
                    {
                        //error
                        if (miniLog != null)
                            miniLog.LogString("Error: checksum");
                    }

                    
                }
            }
            return answer;
        }

        /// <summary>
        /// Sends "pon" or "poff" framed, waiting 300 ms. A reply starting with 'P' or an empty
        /// payload counts as success and clears LastError; any other reply sets 63.
        /// </summary>
        private bool SetAntennaState(bool on)
        {
            var newCommand = Encoding.ASCII.GetBytes(on ? "pon" : "poff");
            lock (synchronCommunication)
            {
                byte[] data = SynchronRequest(BuildData(newCommand, UseBinary), UseBinary, 0, 300);

                if (data != null)
                {
                    if (data.Any())
                    {
                        if (string.Compare("P", Encoding.ASCII.GetString(data, 0, 1), StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            LastError = 63;
                            return false;
                        }
                    }
                    LastError = 0;
                    return true;
                }
            }
            // No reply returns false without changing LastError.
            return false;
        }

        /// <summary>
        /// Getter sends the text query ":g02" and reads the LED as on when exactly four bytes
        /// return with '1' as the second byte; setter sends ":l0201" or ":l0200" and discards the
        /// reply.
        /// </summary>
        private bool RedLed
        {
            get
            {
                var newCommand = Encoding.ASCII.GetBytes(":g02" + Environment.NewLine);
                byte[] data;

                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, false), false, 4, 50);

                return data != null && data.Count() == 4 && data[1] == '1';
            }
            set
            {
                var newCommand = Encoding.ASCII.GetBytes(value ? ":l0201" + Environment.NewLine : ":l0200" + Environment.NewLine);

                lock (synchronCommunication)
                    SynchronRequest(BuildData(newCommand, false), false, 0, 50);
            }
        }

        /// <summary>
        /// Same scheme as RedLed with the ":g01" query and ":l0101"/":l0100" commands.
        /// </summary>
        private bool GreenLed
        {
            get
            {
                var newCommand = Encoding.ASCII.GetBytes(":g01" + Environment.NewLine);
                byte[] data;

                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, false), false, 4, 50);

                return data != null && data.Count() == 4 && data[1] == '1';
            }
            set
            {
                var newCommand = Encoding.ASCII.GetBytes(value ? ":l0101" + Environment.NewLine : ":l0100" + Environment.NewLine);

                lock (synchronCommunication)
                    SynchronRequest(BuildData(newCommand, false), false, 0, 50);
            }
        }

        /// <summary>
        /// Setter sends ":l0202" to start and ":l0200" to stop; the getter uses the same query and
        /// test as RedLed.
        /// </summary>
        private bool RedLedBlink
        {
            get
            {
                var newCommand = Encoding.ASCII.GetBytes(":g02" + Environment.NewLine);
                byte[] data;

                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, false), false, 4, 50);

                return data != null && data.Count() == 4 && data[1] == '1';
            }
            set
            {
                var newCommand = Encoding.ASCII.GetBytes(value ? ":l0202" + Environment.NewLine : ":l0200" + Environment.NewLine);

                lock (synchronCommunication)
                    SynchronRequest(BuildData(newCommand, false), false, 0, 50);
            }
        }

        /// <summary>
        /// Setter sends ":l0102" or ":l0100"; the getter uses the same query and test as GreenLed,
        /// and turning it off sends the same command as GreenLed = false.
        /// </summary>
        private bool GreenLedBlink
        {
            get
            {
                var newCommand = Encoding.ASCII.GetBytes(":g01" + Environment.NewLine);
                byte[] data;

                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, false), false, 4, 50);

                return data != null && data.Count() == 4 && data[1] == '1';
            }
            set
            {
                var newCommand = Encoding.ASCII.GetBytes(value ? ":l0102" + Environment.NewLine : ":l0100" + Environment.NewLine);

                lock (synchronCommunication)
                    SynchronRequest(BuildData(newCommand, false), false, 0, 50);
            }
        }

        /// <summary>
        /// Setter sends ":l0204" or ":l0200"; the getter uses the same query and test as RedLed.
        /// </summary>
        private bool RedLedBlinkFast
        {
            get
            {
                var newCommand = Encoding.ASCII.GetBytes(":g02" + Environment.NewLine);
                byte[] data;

                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, false), false, 4, 50);

                return data != null && data.Count() == 4 && data[1] == '1';
            }
            set
            {
                var newCommand = Encoding.ASCII.GetBytes(value ? ":l0204" + Environment.NewLine : ":l0200" + Environment.NewLine);

                lock (synchronCommunication)
                    SynchronRequest(BuildData(newCommand, false), false, 0, 50);
            }
        }

        /// <summary>
        /// Setter sends ":l0104" or ":l0100"; the getter matches GreenLed's.
        /// </summary>
        private bool GreenLedBlinkFast
        {
            get
            {
                var newCommand = Encoding.ASCII.GetBytes(":g01" + Environment.NewLine);
                byte[] data;

                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, false), false, 4, 50);

                return data != null && data.Count() == 4 && data[1] == '1';
            }
            set
            {
                var newCommand = Encoding.ASCII.GetBytes(value ? ":l0104" + Environment.NewLine : ":l0100" + Environment.NewLine);

                lock (synchronCommunication)
                    SynchronRequest(BuildData(newCommand, false), false, 0, 50);
            }
        }

        /// <summary>
        /// Formats the byte as two uppercase hex digits, e.g. 10 becomes ":v0A" followed by a
        /// newline.
        /// </summary>
        private byte BeepVolume
        {
            set
            {
                var cmd = string.Format(CultureInfo.InvariantCulture, ":v{0:X02}" + Environment.NewLine, value);
                var newCommand = Encoding.ASCII.GetBytes(cmd);

                lock (synchronCommunication)
                    SynchronRequest(BuildData(newCommand, false), false, 0, 50);
            }
        }

        /// <summary>
        /// Only values 0 to 6 are sent, formatted like BeepVolume, e.g. ":b06"; other values send
        /// nothing.
        /// </summary>
        private byte Beep
        {
            set
            {
                if ((value >= 0) && (value <= 6))
                {
                    var cmd = string.Format(CultureInfo.InvariantCulture, ":b{0:X02}" + Environment.NewLine, value);
                    var newCommand = Encoding.ASCII.GetBytes(cmd);

                    lock (synchronCommunication)
                        SynchronRequest(BuildData(newCommand, false), false, 0, 50);
                }
            }
        }

        /// <summary>
        /// Issues eight framed register reads; a slot is filled only when its reply is exactly one
        /// byte, otherwise it keeps 0xFF, so 0xFF cannot be told apart from a failed read.
        /// </summary>
        public ICollection<byte> ReadConfigRegister
        {
            get
            {
                // read config register and return value
                byte[] cfgTemp = {0xFF, 0xFF , 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF};
                byte[] data;

                byte[] newCommand;

                newCommand = new byte[] {0x72, 0x70, 0x0A};
                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 150);
                if (data != null)
                {
                    if (data.Count() == 1)
                        cfgTemp[0] = data[0];
                }

                newCommand = new byte[] { 0x72, 0x70, 0x0B };
                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 150);
                if (data != null)
                {
                    if (data.Count() == 1)
                        cfgTemp[1] = data[0];
                }

                newCommand = new byte[] { 0x72, 0x70, 0x0C };
                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 150);
                if (data != null)
                {
                    if (data.Count() == 1)
                        cfgTemp[2] = data[0];
                }

                newCommand = new byte[] { 0x72, 0x70, 0x0E };
                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 150);
                if (data != null)
                {
                    if (data.Count() == 1)
                        cfgTemp[3] = data[0];
                }

                newCommand = new byte[] { 0x72, 0x70, 0x13 };
                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 150);
                if (data != null)
                {
                    if (data.Count() == 1)
                        cfgTemp[4] = data[0];
                }

                newCommand = new byte[] { 0x72, 0x70, 0x1b };
                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 150);
                if (data != null)
                {
                    if (data.Count() == 1)
                        cfgTemp[5] = data[0];
                }

                newCommand = new byte[] { 0x72, 0x70, 0xFE };
                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 150);
                if (data != null)
                {
                    if (data.Count() == 1)
                        cfgTemp[6] = data[0];
                }

                newCommand = new byte[] { 0x72, 0x70, 0xFF };
                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 150);
                if (data != null)
                {
                    if (data.Count() == 1)
                        cfgTemp[7] = data[0];
                }

                return cfgTemp;
            }
        }

        /// <summary>
        /// First asks register 0B in text mode and, for a 4-byte reply, parses its first two
        /// characters as hex; e.g. "06" gives 6 &amp; 0x02 = 2, so true. Non-hex characters make
        /// Convert.ToByte throw a FormatException.
        /// </summary>
        public bool UsesBinaryProtocol
        {
            get
            {
                byte[] data;
                var newCommand = Encoding.ASCII.GetBytes("rp0B");

                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, false), false, 0, 150);

                if (data != null)
                {
                    if (data.Count() == 4)
                    {
                        // The register text is hexadecimal, so it is parsed with base 16.
                        var result = Convert.ToByte(Encoding.ASCII.GetString(data, 0, 2), 16);
                        return (result & 0x02) != 0;
                    }
                }

                // backwars compability issue - check correct Register
                newCommand = new byte[] {0x72, 0x70, 0x0B};

                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 150);

                return (data != null) && (data.Count() == 1) && ((data[0] & 0x02) != 0);
            }
        }

        /// <summary>
        /// Read-modify-write of register 0B: reads it as text, sets bit 0x02 and writes it back,
        /// e.g. "01" becomes "wp0B03". Without a 4-byte reply nothing is written or reset.
        /// </summary>
        public void SetBinaryProtocol()
        {
            byte[] data;

            // First get actual value
            var newCommand = Encoding.ASCII.GetBytes("rp0B");

            lock (synchronCommunication)
                data = SynchronRequest(BuildData(newCommand, false), false, 0, 150);

            string answerString = "";
            if (data != null)
            {
                if (data.Count() == 4)
                {
                    answerString = Encoding.ASCII.GetString(data, 0, 2);
                }
            }

            if(string.IsNullOrEmpty(answerString))
                return;

            var val = Convert.ToByte(answerString, 16);

            // 0x02 = binary protocol
            val |= 0x02;

            var cmd = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture,"wp0B{0:X02}", val));

            // The write reply is discarded, so the reset below runs whether or not the write
            // succeeded.
            lock (synchronCommunication)
                SynchronRequest(BuildData(cmd, false), false, 0, 100);

            // Resets device into normal operation
            Reset(false);
        }

        /// <summary>
        /// Sends "v" framed and decodes any reply as ASCII; if GetData could not validate the
        /// frame, the framing bytes are decoded too. No reply gives "".
        /// </summary>
        public string MouseVersion
        {
            get
            {
                var newCommand = Encoding.ASCII.GetBytes("v");
                byte[] data;

                lock (synchronCommunication)
                    data = SynchronRequest(BuildData(newCommand, true), true, 0, 200);

                if (data != null)
                {
                    return Encoding.ASCII.GetString(data);
                }
                return "";
            }
        }

        /// <summary>
        /// Sends "x" with the given framing and ignores the reply; SetBinaryProtocol calls it with
        /// text framing right after changing the protocol bit.
        /// </summary>
        private void Reset(bool binary)
        {
            var newCommand = Encoding.ASCII.GetBytes("x");
            lock (synchronCommunication)
                SynchronRequest(BuildData(newCommand, binary), binary, 0, 150);
        }

        /// <summary>
        /// Locks the sector starting at block sector * 32; returns 0 when the reply's error bit is
        /// clear, otherwise the device code or 63.
        /// </summary>
        public byte LockSector(byte sector, byte passwordNo, bool writeAccessWithPassword, bool readAccessWithoutPassword, bool writeAccessWithoutPassword)
        {
            var iso15693 = new Iso15693(false);
            if (sector < 0 || (sector * SectorSize) > 0xFFFF)
                return 63;
            ushort currentBlockNo = (ushort)(sector * SectorSize);
            var command = iso15693.LockSector(currentBlockNo , passwordNo, writeAccessWithPassword, readAccessWithoutPassword, writeAccessWithoutPassword);
            command = GenerateTransparentData(command);

            byte[] result;
            lock (synchronCommunication)
                result = SynchronIsoRequest(BuildData(command, UseBinary), 300);
            var genRes = ReGenerateTransparentData(result);

            if (genRes.Error) //Error occured
            {
                return genRes.Data != null && genRes.Data.Any() ? genRes.Data[0] : (byte)63; // Unknown error
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 when the reply's error bit is clear, whatever payload follows; otherwise the
        /// first payload byte or 63.
        /// </summary>
        public byte WritePassword(byte passwordNo, uint password)
        {
            var iso15693 = new Iso15693(false);
            
            var command = iso15693.WritePassword(passwordNo, password);
            command = GenerateTransparentData(command);

            byte[] result;
            lock (synchronCommunication)
                result = SynchronIsoRequest(BuildData(command, UseBinary), 300);
            var genRes = ReGenerateTransparentData(result);

            if (genRes.Error) //Error occured
            {
                return genRes.Data != null && genRes.Data.Any() ? genRes.Data[0] : (byte)63; // Unknown error
            }
            return 0;
        }

        /// <summary>
        /// Requests status for the sector's first block with count 31 (32 blocks minus one) and
        /// returns the common status byte only when every payload byte is equal, e.g. {1, 1, 1}
        /// gives 1; differing bytes, an error reply or no payload give 63.
        /// </summary>
        public byte GetSecurityStatus(byte sector)
        {
           
            var iso15693 = new Iso15693(false);
            if (sector < 0 || (sector * SectorSize) > 0xFFFF)
                return 63;
            ushort currentBlockNo = (ushort)(sector * SectorSize);
            var command = iso15693.GetSecurityStatus(currentBlockNo, 31);
            command = GenerateTransparentData(command);

            byte[] result;
            lock (synchronCommunication)
                result = SynchronIsoRequest(BuildData(command, true), 300);
            var genRes = ReGenerateTransparentData(result);

            if (genRes.Error || genRes.Data == null) //Error occured
            {
                return 63; //Unknown error
            }
            var current = genRes.Data[0];
            foreach (var b in genRes.Data)
            {
                if (b != current)
                    return 63; // Unknown error
            }
            return current;
        }

        #region IDisposable

        /// <summary>
        /// Closes the port and drops the reference; unlike Disconnect it leaves Connected and the
        /// static port name unchanged.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // usedComPort is null if Connect never created a port.
                if (usedComPort != null && usedComPort.IsOpen)
                    usedComPort.Close();
                usedComPort = null;
            }
        }

        /// <summary>
        /// Standard dispose pattern; suppressing finalization is harmless since the class declares
        /// no finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

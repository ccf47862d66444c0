/*
 * Connects the boot protocol to a USB device through WinUSBNet, looking the device up by a fixed
 * device-interface GUID. Open enumerates the matching devices, opens each in turn, and keeps the
 * IN and OUT pipes it finds. Read, Write and ClearRxBuffer then work on those pipes. Read and
 * Write start asynchronous transfers and wait for them up to the timeouts stored by
 * SetReadWriteTimeouts, which default to 0 ms until that call is made. Every result carries Status
 * 0 when the transfer completed and 17 otherwise, with Value holding a byte count.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MadWizard.WinUSBNet;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.Firmware
{
    public class UsbOnboardAdapter : IBootProtocolCommunicationAdapter
    {
        #region Fields

        private USBPipe readPipe;
        private USBPipe writePipe;
        private USBDevice usbDevice;

        #endregion

        #region Methods

        /// <summary>
        /// Returns 1 when no device matches or a device cannot be opened, 2 when an opened device
        /// has no pipes, and 0 otherwise. When several devices match, each later device replaces
        /// usbDevice and any pipes it has.
        /// </summary>
        public int Open(string serialNo)
        {
            List<string> guids = new List<string> { "{40EEA1EB-EF67-4D6A-AB0B-8BB588598704}"};
            USBDeviceInfo[] usbDevices = USBDevice.GetDevices(guids[0]);

            if (usbDevices == null || !usbDevices.Any())
                return 1;

            foreach (var deviceInfo in usbDevices)
            {
                try
                {
                    usbDevice = new USBDevice(deviceInfo) { ControlPipeTimeout = 2000 };
                }
                catch (USBException)
                {
                    return 1;
                }

                var usbPipes = usbDevice.Pipes;
                if (usbPipes == null || !usbPipes.Any())
                    return 2;

                // If a device has several IN or OUT pipes, the last of each kind in the list is
                // kept.
                foreach (var usbPipe in usbPipes)
                {
                    if (usbPipe.IsIn)
                    {
                        readPipe = usbPipe;
                    }
                    if (usbPipe.IsOut)
                    {
                        writePipe = usbPipe;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Pipe aborts run first to cancel pending transfers, and their USB errors are ignored.
        /// Only a failure in Dispose returns 1.
        /// </summary>
        public int Close()
        {
            try
            {
                readPipe?.Abort();
                writePipe?.Abort();
            }
            catch (USBException)
            {
                //ignore
            }
            try
            {
                usbDevice?.Dispose();
            }
            catch (USBException)
            {
                return 1;
            }
            
            return 0;
        }

        public IFtdiAdapterResultHandler Read(uint bytesToRead)
        {
            var returnResult = new BootProtocolCommunicationAdapter { Status = 17 };

            // The buffer is sized to the request, and on success Data wraps the whole buffer. If
            // fewer bytes arrive, the bytes past Value stay zero.
            byte[] buffer = new byte[(int)bytesToRead];

            try
            {
                if (readPipe == null)
                {
                    return new BootProtocolCommunicationAdapter { Status = 17, Value = 0, Data = new ReadOnlyCollection<byte>(new byte[0]) };
                }

                var ar = readPipe.BeginRead(buffer, 0, (int)bytesToRead, null, null);
                // With a single handle, WaitAll waits up to ReadTimeout milliseconds for this
                // transfer. On timeout EndRead is not called and an empty result with Status 17 is
                // returned.
                if (System.Threading.WaitHandle.WaitAll(new[] { ar.AsyncWaitHandle }, ReadTimeout))
                {
                    returnResult.Status = 0;
                    int bytesRead = readPipe.EndRead(ar);
                    returnResult.Value = (uint)bytesRead;
                    returnResult.Data = new ReadOnlyCollection<byte>(buffer);
                }
                else
                {
                    returnResult.Value = 0;
                    returnResult.Data = new ReadOnlyCollection<byte>(new byte[0]); ;
                }
            }
            catch (USBException)
            {
                return new BootProtocolCommunicationAdapter { Status = 17, Value = 0, Data = new ReadOnlyCollection<byte>(new byte[0]) };
            }

            return returnResult;
        }

        public IFtdiAdapterResultHandler Write(byte[] buffer, int bytesToWrite)
        {
            var returnResult = new BootProtocolCommunicationAdapter { Status = 17, Value = 0 };
            if (writePipe == null)
            {
                return new BootProtocolCommunicationAdapter { Status = 17, Value = 0 };
            }

            try
            {
                var ar = writePipe.BeginWrite(buffer, 0, bytesToWrite, null, null);
                // On timeout Status stays 17 and Value stays 0. On completion Value reports
                // bytesToWrite, not a count taken from EndWrite.
                if (System.Threading.WaitHandle.WaitAll(new[] { ar.AsyncWaitHandle }, WriteTimeout))
                {
                    returnResult.Status = 0;
                    writePipe.EndWrite(ar);
                    returnResult.Value = (uint)bytesToWrite;
                }
            }
            catch (USBException)
            {
                return new BootProtocolCommunicationAdapter { Status = 17, Value = 0 };
            }
            return returnResult;
        }

        /// <summary>
        /// The argument is ignored and the call always returns true.
        /// </summary>
        public bool SetFlowCtrl(uint baudRate)
        {
            return true;
        }

        private int ReadTimeout { get; set; }

        private int WriteTimeout { get; set; }

        /// <summary>
        /// The casts are unchecked, so uint.MaxValue becomes -1, which WaitAll treats as an
        /// infinite wait. Other values above int.MaxValue become negative, which WaitAll rejects.
        /// </summary>
        public bool SetReadWriteTimeouts(uint readTimeout, uint writeTimeout)
        {
            ReadTimeout = (int) readTimeout;
            WriteTimeout = (int) writeTimeout;
            return true;
        }

        /// <summary>
        /// Cancel pending IN transfers  
        /// </summary>
        public bool ClearRxBuffer()
        {
            // Does nothing when Open found no IN pipe, and always returns true.
            readPipe?.Abort();
            return true;
        }

        #endregion
    }
}

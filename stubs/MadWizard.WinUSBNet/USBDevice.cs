// Stand-in for the WinUSB device library (a device layer, not rebuilt): there is no USB stack
// here. The devices are those plugged in with USBDevice.Plug; each has one IN and one OUT pipe, and
// what is written to the OUT pipe goes to the device's responder, whose answer the IN pipe reads.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MadWizard.WinUSBNet
{
    /// <summary>
    /// No USB stack stands behind this stub. Devices come only from Plug, and each USBDevice gets
    /// one IN and one OUT pipe sharing a queue. A write hands its bytes to the responder, and any
    /// answer waits in that queue for the next read.
    /// </summary>
    public class USBException : Exception
    {
        public USBException(string message) : base(message) { }
    }

    public class USBDeviceDescriptor
    {
        public string Manufacturer { get; set; }
        public string Product { get; set; }
        public string SerialNumber { get; set; }
        public string FullName => Manufacturer + " - " + Product;
    }

    public class USBDeviceInfo
    {
        public USBDeviceInfo(string interfaceGuid, USBDeviceDescriptor descriptor, Func<byte[], byte[]> responder = null)
        {
            InterfaceGuid = new Guid(interfaceGuid);
            Descriptor = descriptor;
            Responder = responder;
            DevicePath = @"\\?\usb#" + interfaceGuid + "#" + descriptor.SerialNumber;
        }

        public Guid InterfaceGuid { get; }
        public string DevicePath { get; }
        internal USBDeviceDescriptor Descriptor { get; }
        internal Func<byte[], byte[]> Responder { get; }
    }

    public class USBInterface
    {
        public byte Protocol { get; internal set; }
    }

    public class USBPipePolicy
    {
        public int PipeTransferTimeout { get; set; }
        public bool ShortPacketTerminate { get; set; }
    }

    public class USBPipe
    {
        private readonly USBDeviceInfo _device;
        private readonly BlockingCollection<byte[]> _toHost;

        internal USBPipe(USBDeviceInfo device, bool isIn, BlockingCollection<byte[]> toHost)
        {
            _device = device;
            IsIn = isIn;
            _toHost = toHost;
        }

        public bool IsIn { get; }
        public bool IsOut => !IsIn;
        /// <summary>
        /// This is fixed here, where WinUSBNet reports the endpoint's own maximum packet size.
        /// </summary>
        public int MaximumPacketSize => 64;
        public USBPipePolicy Policy { get; } = new USBPipePolicy();

        public void Write(byte[] buffer)
        {
            if (!IsOut)
                throw new USBException("Not an OUT pipe.");
            var answer = _device.Responder?.Invoke(buffer);
            if (answer != null)
                _toHost.Add(answer);
        }

        public IAsyncResult BeginRead(byte[] buffer, int offset, int length, AsyncCallback userCallback = null, object stateObject = null)
        {
            if (!IsIn)
                throw new USBException("Not an IN pipe.");
            var timeout = Policy.PipeTransferTimeout > 0 ? Policy.PipeTransferTimeout : -1;
            var task = Task.Run(() =>
            {
                if (!_toHost.TryTake(out var data, timeout))
                    throw new USBException("Pipe transfer timed out.");
                var count = Math.Min(length, data.Length);
                Buffer.BlockCopy(data, 0, buffer, offset, count);
                return count;
            });
            if (userCallback != null)
                task.ContinueWith(t => userCallback(t));
            return task;
        }

        public int EndRead(IAsyncResult asyncResult)
        {
            return ((Task<int>)asyncResult).GetAwaiter().GetResult();
        }

        /// <summary>
        /// This does nothing here, unlike WinUSBNet, which aborts the pipe's pending transfers. A
        /// waiting BeginRead keeps waiting until its timeout.
        /// </summary>
        public void Abort() { }
    }

    public class USBDevice : IDisposable
    {
        private static readonly List<USBDeviceInfo> Plugged = new List<USBDeviceInfo>();

        public USBDevice(USBDeviceInfo deviceInfo)
        {
            lock (Plugged)
            {
                if (!Plugged.Contains(deviceInfo))
                    throw new USBException("Device not connected: " + deviceInfo.DevicePath);
            }
            Descriptor = deviceInfo.Descriptor;
            var toHost = new BlockingCollection<byte[]>();
            Pipes = new[] { new USBPipe(deviceInfo, true, toHost), new USBPipe(deviceInfo, false, toHost) };
        }

        public USBDeviceDescriptor Descriptor { get; }
        public USBInterface[] Interfaces { get; } = { new USBInterface() };
        public USBPipe[] Pipes { get; }

        public static USBDeviceInfo[] GetDevices(string guidString)
        {
            var guid = new Guid(guidString);
            lock (Plugged)
                return Plugged.Where(d => d.InterfaceGuid == guid).ToArray();
        }

        /// <summary>Plugs a device in (or out); there is no other source of devices here.</summary>
        public static void Plug(USBDeviceInfo deviceInfo, bool connected = true)
        {
            lock (Plugged)
            {
                Plugged.Remove(deviceInfo);
                if (connected)
                    Plugged.Add(deviceInfo);
            }
        }

        public void Dispose() { }
    }
}

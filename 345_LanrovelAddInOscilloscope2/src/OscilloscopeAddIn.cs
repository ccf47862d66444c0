using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Oscilloscope2
{
    /// <summary>
    /// Adds the oscilloscope tab to the devices that can be recorded; its control holds the tool of the device's
    /// family, made by the tool implementations container.
    /// </summary>
    public class OscilloscopeAddIn : IAddIn
    {
        private const string OscilloscopeSystemName = "Lanrovel.Oscilloscope2";

        private const string OscilloscopeTabName = "Oscilloscope";

        /// <summary>
        /// The families by the start of the device's type code (the codes the device add-ins check).
        /// </summary>
        private static readonly Tuple<string, RecordableDevice>[] EncodedTypePrefixes =
        {
            Tuple.Create("E84", RecordableDevice.Device8400),
            Tuple.Create("E94", RecordableDevice.Device9400),
            Tuple.Create("IOFW5", RecordableDevice.DeviceI500),
            Tuple.Create("690700", RecordableDevice.DeviceI700),
            Tuple.Create("690750", RecordableDevice.DeviceI750),
            Tuple.Create("190", RecordableDevice.DeviceI950)
        };

        private IAddInControlDescription oscilloscopeControlDescription;

        public void StartUpAddIn()
        {
        }

        public void ShutDownAddIn()
        {
        }

        /// <summary>
        /// One oscilloscope tab for a device that can be recorded, null for any other context.
        /// </summary>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            if (GetRecordableDevice(context) == RecordableDevice.None)
            {
                return null;
            }

            if (oscilloscopeControlDescription == null)
            {
                oscilloscopeControlDescription = SystemManager.GetService<IAddInManager>().CreateAddInControlDescription(this, OscilloscopeSystemName, OscilloscopeTabName, 5000, null);
                oscilloscopeControlDescription.CacheMode = CacheMode.PerContext;
            }

            return new ReadOnlyCollection<IAddInControlDescription>(new[] { oscilloscopeControlDescription });
        }

        /// <summary>
        /// A new oscilloscope control for the device, with the tool of its family; null for another add-in's tab or
        /// a device that cannot be recorded.
        /// </summary>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            if (controlDescription == null || controlDescription.AddIn != this)
            {
                return null;
            }

            RecordableDevice recordableDevice = GetRecordableDevice(context);
            return recordableDevice == RecordableDevice.None ? null : new OscilloscopeAddInControl(controlDescription, context, recordableDevice);
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            (addInControl as OscilloscopeAddInControl)?.Dispose();
        }

        internal static RecordableDevice GetRecordableDevice(object context)
        {
            if (!(context is IDevice device))
            {
                return RecordableDevice.None;
            }

            string encodedType = SystemManager.GetService<IDescriptionManager>()?.GetDescription(device)?.Identity?.EncodedType;
            if (string.IsNullOrEmpty(encodedType))
            {
                return RecordableDevice.None;
            }

            foreach (var prefix in EncodedTypePrefixes)
            {
                if (encodedType.StartsWith(prefix.Item1, StringComparison.OrdinalIgnoreCase))
                {
                    return prefix.Item2;
                }
            }

            return RecordableDevice.None;
        }
    }
}

using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Keeps the product code that the observation strategies read from the devices, and reads the
    /// TA number out of a product code.
    /// </summary>
    [Component]
    internal class ProductCodeComponent : IProductCode
    {
        /// <summary>
        /// The TA number is the low 10 bits of a product code.
        /// </summary>
        private const uint TANumberMask = 0x3FF;

        private readonly ITracing tracing;

        public ProductCodeComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public event EventHandler<ProductCodeEventArgs> ProductCodeChanged;

        /// <summary>
        /// Records the code as the device's last known product code before raising the event.
        /// </summary>
        public void NotifyProductCodeChanged(IDevice device, string productCode)
        {
            this.tracing.EnterMethod(device, productCode);

            DeviceDataElement.GetInstance(device).LastKnownProductCode = productCode;

            this.ProductCodeChanged?.Invoke(this, new ProductCodeEventArgs(device, productCode));

            this.tracing.LeaveMethod();
        }

        public uint GetTANumberFromProductCode(uint productCode)
        {
            return productCode & TANumberMask;
        }

        /// <summary>
        /// Only a device that has both an initial and a reported product code can mismatch.
        /// </summary>
        public bool HasProductCodeMismatch(IDevice device)
        {
            var dataElement = DeviceDataElement.GetInstance(device);
            return !string.IsNullOrEmpty(dataElement.InitialProductCode)
                && !string.IsNullOrEmpty(dataElement.LastKnownProductCode)
                && !string.Equals(dataElement.InitialProductCode, dataElement.LastKnownProductCode, StringComparison.Ordinal);
        }
    }
}

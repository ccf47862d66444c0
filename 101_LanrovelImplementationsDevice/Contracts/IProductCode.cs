using System;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Keeps the product code of the devices (the observation strategies report it) and reads the
    /// TA number out of a product code.
    /// </summary>
    public interface IProductCode
    {
        void NotifyProductCodeChanged(IDevice device, string productCode);

        uint GetTANumberFromProductCode(uint productCode);

        /// <summary>True when the device reported another product code than the one it was created with.</summary>
        bool HasProductCodeMismatch(IDevice device);

        event EventHandler<ProductCodeEventArgs> ProductCodeChanged;
    }
}

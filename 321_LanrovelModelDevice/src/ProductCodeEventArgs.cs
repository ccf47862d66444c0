/*
 * Event data pairing a device with a product code string, set once at construction.
 */
namespace Lanrovel.Model.Device
{
    public class ProductCodeEventArgs : DeviceEventArgs
    {
        public ProductCodeEventArgs(IDevice device, string productCode)
            :
            base(device)
        {
            this.ProductCode = productCode;
        }

        public string ProductCode { get; private set; }
    }
}

/*
 * Checks the USB driver's scan with no device, and then with two plugged-in devices of the same
 * interface GUID, of which only the one the test calls own is listed.
 */
using MadWizard.WinUSBNet;
using Soltano.Driver.Contracts;
using Soltano.Driver.UsbHash;
using Xunit;

namespace Soltano.Tests
{
    [Collection("Soltano")]
    public class DriverUsbHashTests
    {
        private readonly SoltanoEnv _env;
        public DriverUsbHashTests(SoltanoEnv env) => _env = env;

        [Fact]
        public void ScanFindsNoDeviceThenOnlyTheLanrovelDevice()
        {
            const string ecmr = "{40EEA1EB-EF67-4D6A-AB0B-8BB588598704}";
            IDriver driver = new DriverUsbHash();
            driver.InitLog(_env.Log, _env.Log);
            Assert.Equal(0xDDE11004u, driver.Scan("").ErrorCode); // not initialized
            Assert.True(driver.Initialize().Success);
            Assert.Equal(0xDDE11001u, driver.Scan("").ErrorCode); // no device

            var own = new USBDeviceInfo(ecmr, new USBDeviceDescriptor { Manufacturer = "Lanrovel", SerialNumber = "S1" });
            var foreign = new USBDeviceInfo(ecmr, new USBDeviceDescriptor { Manufacturer = "Other", SerialNumber = "S2" });
            USBDevice.Plug(own);
            USBDevice.Plug(foreign);
            try
            {
                // The connection name is the GUID and the serial number joined by an underscore.
                Assert.Equal(new[] { ecmr + "_S1" }, driver.Scan("").Connections);
            }
            finally
            {
                // Unplugging in finally keeps both devices from staying plugged for later tests
                // even when the scan assertion fails.
                USBDevice.Plug(own, false);
                USBDevice.Plug(foreign, false);
                driver.Shutdown();
            }
        }
    }
}

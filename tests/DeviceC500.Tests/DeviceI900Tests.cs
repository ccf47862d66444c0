/*
 * Tests the safety data check of the i900 add-in's device application transfer strategy. The
 * strategy is found through the function strategy manager after the add-in's assembly is
 * registered. The firmware text is held in a closure that the test changes between calls.
 */
using System.Linq;
using Lanrovel.AddIn.DeviceI900.Logbook;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Moq;
using Xunit;

namespace DeviceC500.Tests
{
    /// <summary>
    /// The i900 add-in's function extensions, found as a strategy library's factory is found.
    /// </summary>
    public class DeviceI900Tests
    {
        private static IParameterValue Value(IParameter parameter, object value, string valueText = null)
        {
            // A value double with the given parameter, raw value and text.
            return Mock.Of<IParameterValue>(v => v.Parameter == parameter && v.Value == value && v.ValueText == valueText);
        }

        [Fact]
        public void DeviceApplicationTransferChecksTheSafetyParameterSetVersionAgainstTheDeviceFirmware()
        {
            // Registers the strategy components from the assembly that contains I2022Command.
            SystemManager.RegisterStrategyComponents(typeof(I2022Command).Assembly);
            var i900 = DeviceSystem.Device("1900#11x");
            var firmware = DeviceSystem.Parameter(i900, 8492, 1);
            // 10300 is version 1.3 (major * 10000 + minor * 100).
            var parameterSet = new[] { Value(DeviceSystem.Parameter(i900, 8468, 1), 10300) };
            var transfer = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationTransfer>(i900);
            var firmwareText = "1.2";
            // Returns is given a lambda, so each Read builds a result from the current
            // firmwareText, and changing that variable later changes what VerifySafetyData sees.
            DeviceSystem.ParameterManager.Setup(m => m.Read(firmware)).Returns(() => Mock.Of<IParameterResult>(r => r.ParameterValue == Value(firmware, null, firmwareText)));

            Assert.True(transfer.ContainsSafetyData(i900));
            var tooOld = transfer.VerifySafetyData(i900, parameterSet);
            firmwareText = "1.4";
            var newEnough = transfer.VerifySafetyData(i900, parameterSet);

            Assert.False(tooOld.ResultObject);
            // The error text names the version the parameter set requires, 1.3.
            Assert.Contains("1.3", (string)tooOld.ErrorObject);
            Assert.True(newEnough.ResultObject);
            // An empty parameter set passes the check.
            Assert.True(transfer.VerifySafetyData(i900, Enumerable.Empty<IParameterValue>()).ResultObject);
            // A c500 encoded type gets no transfer strategy.
            Assert.Null(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationTransfer>(DeviceSystem.Device("2550000003")));
        }
    }
}

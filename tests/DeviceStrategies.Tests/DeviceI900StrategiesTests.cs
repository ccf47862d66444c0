using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies;
using Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Security.Contracts.Strategies;
using Lanrovel.Model.Device;
using Xunit;
using IApplicationState = Lanrovel.Engineering.Device.Contracts.Strategies.IApplicationState;

namespace DeviceStrategies.Tests
{
    /// <summary>
    /// The I900 strategies (327) added to the device strategy manager as the i9xx device family
    /// plug-in adds its registrar and function strategy factory, on a simulated I900.
    /// </summary>
    public class DeviceI900StrategiesTests
    {
        private static readonly IDevice I900 = Registered(() => StrategySystem.Online("1900#11#0",
            string.Empty,
            StrategySystem.Record("1018", "UNSIGNED_32", 2) + StrategySystem.Record("5810", "UNSIGNED_32", 1) +
            StrategySystem.Record("2002", "UNSIGNED_32", 2) + StrategySystem.Object("6041", "UNSIGNED_16", 0) +
            StrategySystem.Record("2D49", "UNSIGNED_16", 1, 6, 7, 8, 9).Replace("<Default", "<ParameterType Value=\"LinearValue\"/><Attributes AccessRead=\"true\" AccessWrite=\"true\"/><Default"),
            "IApplicationState", "ApplicationStateI5810"));

        private static T Registered<T>(System.Func<T> create)
        {
            StrategySystem.DeviceStrategyManager
                .AddDeviceStrategies(new DeviceStrategiesRegistrarI900())
                .AddFunctionStrategyFactory(new FunctionStrategyFactoryI900());
            return create();
        }

        // The application state named by the description needs a TA number in the product code
        // (0x1018:2); the active application (0x5810:1) then runs at 1 and is stopped otherwise.
        [Fact]
        public void TheApplicationStateIsReadFromTheActiveApplicationOfATaDevice()
        {
            var strategy = StrategySystem.DeviceStrategyManager.GetStrategy<IApplicationState>(I900);
            Assert.Equal(ApplicationStateAccess.Read, strategy.HasApplicationState);

            StrategySystem.Write(I900, 0x1018, 0x1000u, 2);
            Assert.Equal(ApplicationState.None, strategy.ReadApplicationState().Result);

            StrategySystem.Write(I900, 0x1018, 0x1012u, 2);
            StrategySystem.Write(I900, 0x5810, 1u, 1);
            Assert.Equal(ApplicationState.Running, strategy.ReadApplicationState().Result);
            StrategySystem.Write(I900, 0x5810, 2u, 1);
            Assert.Equal(ApplicationState.Stopped, strategy.ReadApplicationState().Result);
        }

        // The factory serves I900s: the application credit is read from 0x2002:2, the drive
        // fault from bit 3 of 0x6041, and the user management is the i-series one.
        [Fact]
        public void TheFactoryGivesAnI900ItsCreditDriveFaultAndUserManagement()
        {
            StrategySystem.Write(I900, 0x2002, 5u, 2);
            StrategySystem.Write(I900, 0x6041, (ushort)0x0218);

            Assert.Equal(5u, SystemManager.FunctionStrategyManager.GetFunctionStrategy<IApplicationFilesTransferExtension>(I900).AvailableApplicationCredit);
            Assert.Equal(DriveFaultState.Fault, SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDriveFaultStrategy>(I900).ReadDriveFaultState().Result[AxisSpecifier.SingleAxis]);
            Assert.Equal("UserManagementStrategyI900", SystemManager.FunctionStrategyManager.GetFunctionStrategy<IUserManagementStrategy>(I900).GetType().Name);
        }

        // The thermal sensor revision keeps the other values and writes the points of a specific
        // characteristic (0x2D49:6 to 9); a characteristic the family has no value for (Pt3916)
        // leaves the characteristic passed in (0x2D49:1) out.
        [Fact]
        public void TheThermalSensorRevisionWritesThePointsAlsoWhenTheCharacteristicHasNoValue()
        {
            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(I900);
            var manager = StrategySystem.ParameterManager;
            var input = new[] { new IndexId(0x6041, 0), new IndexId(0x2D49, 1) }
                .Select(id => manager.CreateParameterValue(manager.GetParameter(I900, id), null, (ushort)7))
                .ToDictionary(value => value.Parameter.Id, value => (IResult<object, IParameterValue>)new Result<object, IParameterValue>(null, value));
            var settings = new ThermalSensorSettings(new[] { "Standard" });
            settings.SetSensorCharacteristic("Standard", ThermalSensorSettings.ThermalSensorCharacteristic.Pt3916);
            settings.SpecificCharacteristic = new ThermalSensorSettings.ApproximatedLinearCharacteristic(20, 1100, 150, 1500);

            var output = extension.ReviseThermalSensorParameterization(I900, 0, settings, input);

            Assert.Equal(
                new[] { "0x2D49:006=20", "0x2D49:007=150", "0x2D49:008=1100", "0x2D49:009=1500", "0x6041:000=7" },
                output.Select(pair => pair.Key + "=" + pair.Value.ResultObject.DeviceValue).OrderBy(text => text));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device9400.Strategies.DeviceStrategies;
using Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using Lanrovel.StrategyLibrary.Device9400.Logbook;
using Xunit;

namespace DeviceStrategies.Tests
{
    /// <summary>
    /// The 9400 strategies (362) added to the device strategy manager as a device family plug-in
    /// adds its registrar and function strategy factory, on a simulated 9400.
    /// </summary>
    public class Device9400StrategiesTests
    {
        private static readonly IDevice E94 = Registered(() => StrategySystem.Online("E94AMHE",
            StrategySystem.Code(2, "UNSIGNED_16", 0) + StrategySystem.Code(11, "UNSIGNED_16", 0) + StrategySystem.Code(1190, "UNSIGNED_16", 0) +
            StrategySystem.CodeRecord(1191, "INTEGER_16", 1, 2) + StrategySystem.CodeRecord(1192, "UNSIGNED_16", 1, 2),
            string.Empty, "ILogbookStrategy", "LogbookReaderDevice9400"));

        private static T Registered<T>(System.Func<T> create)
        {
            StrategySystem.DeviceStrategyManager
                .AddDeviceStrategies(new DeviceStrategiesRegistrar9400())
                .AddFunctionStrategyFactory(new FunctionStrategyFactory9400());
            return create();
        }

        // The registrar's logbook is found by the description's name; the factory serves 9400s
        // only, and its error reset writes the reset command 43 to C0002.
        [Fact]
        public void TheFactoryGivesA9400TheErrorResetByItsCommandCode()
        {
            Assert.IsType<LogbookReaderDevice9400>(StrategySystem.DeviceStrategyManager.GetStrategy<ILogbookStrategy>(E94));
            var reset = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IResetErrorFunctionStrategy>(E94);

            Assert.True(reset.ResetError(E94, reset.GetAxis(E94)));

            Assert.Equal(43, System.Convert.ToInt32(StrategySystem.ParameterManager.Read(StrategySystem.ParameterManager.GetParameter(E94, new CodeId(2))).ParameterValue.DeviceValue));
            var other = StrategySystem.Online("E84AVSC", string.Empty, string.Empty);
            Assert.Null(new FunctionStrategyFactory9400().GetFunctionStrategy<IResetErrorFunctionStrategy>(other));
        }

        // The thermal sensor revision keeps the other values, writes the selected characteristic
        // (C1190) with the given points (C1191/C1192) in place of those passed in, and leaves all
        // sensor codes out when no sensor is selected.
        [Fact]
        public void TheThermalSensorRevisionWritesTheSelectedCharacteristicAndItsPoints()
        {
            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(E94);
            Assert.True(extension.DeviceSupportsThermalSensorParameterization(E94));
            var manager = StrategySystem.ParameterManager;
            var input = new[] { new CodeId(11), new CodeId(1190), new CodeId(1191, 1) }
                .Select(id => manager.CreateParameterValue(manager.GetParameter(E94, id), null, (id.Code == 1191 ? (object)(short)7 : (ushort)7)))
                .ToDictionary(value => value.Parameter.Id, value => (IResult<object, IParameterValue>)new Result<object, IParameterValue>(null, value));
            var settings = new ThermalSensorSettings(new[] { "Standard" });
            settings.SetSensorCharacteristic("Standard", ThermalSensorSettings.ThermalSensorCharacteristic.Pt3916);
            settings.SpecificCharacteristic = new ThermalSensorSettings.ApproximatedLinearCharacteristic(20, 1100, 150, 1500);

            var output = extension.ReviseThermalSensorParameterization(E94, 0, settings, input);

            Assert.Equal(
                new[] { "C00011:000=7", "C01190:000=1", "C01191:001=20", "C01191:002=150", "C01192:001=1100", "C01192:002=1500" },
                output.Select(pair => pair.Key + "=" + pair.Value.ResultObject.DeviceValue).OrderBy(text => text));
            settings.SetSensorCharacteristic("Standard", ThermalSensorSettings.ThermalSensorCharacteristic.NoSensor);
            Assert.Equal(new ParameterId[] { new CodeId(11) }, extension.ReviseThermalSensorParameterization(E94, 0, settings, input).Keys);
        }
    }
}

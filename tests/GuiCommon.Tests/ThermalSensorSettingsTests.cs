/*
 * Checks the settings for a Pt1000 sensor under the scenario's motor classification. While the
 * inverter firmware reports no thermal sensor support, both qualifiers get the Specific
 * characteristic; once support is True, Pt1000AndGft1 gets the Pt1000 characteristic.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Xunit;
using Characteristic = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensorSettings.ThermalSensorCharacteristic;

namespace GuiCommon.Tests
{
    public class ThermalSensorSettingsTests
    {
        [Fact]
        public void LanrovelMotorPt1000FallsBackToSpecificCharacteristicWithoutFirmwareSupport()
        {
            var qualifiers = new List<string> { "Pt1000", "Pt1000AndGft1" };
            var scenario = new ThermalSensorScenarioData(MotorClassification.LanrovelMotor, new MotorThermalSensorDescriptionData(), qualifiers, "i950 V1.0", true)
            {
                ThermalSensor = ThermalSensor.Pt1000,
                InverterSupportsThermalSensor = InverterFirmwareSupportsThermalSensor.False
            };

            ThermalSensorSettings settings = ThermalSensorSettings.CreateThermalSensorSettings(scenario);

            Assert.Equal(Characteristic.Specific, settings.GetSensorCharacteristic("Pt1000"));
            Assert.Equal(Characteristic.Specific, settings.GetSensorCharacteristic("Pt1000AndGft1"));

            // The same scenario object is changed and the settings are created again, so only the
            // firmware flag differs between the two cases.
            scenario.InverterSupportsThermalSensor = InverterFirmwareSupportsThermalSensor.True;
            settings = ThermalSensorSettings.CreateThermalSensorSettings(scenario);

            Assert.Equal(Characteristic.Pt1000, settings.GetSensorCharacteristic("Pt1000AndGft1"));
        }
    }
}

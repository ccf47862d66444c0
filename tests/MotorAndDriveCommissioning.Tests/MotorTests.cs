using System.IO;
using System.Linq;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Xunit;

namespace MotorAndDriveCommissioning.Tests
{
    public class MotorTests
    {
        [Fact]
        public void StaleUserIndexIsRebuiltFromTheInstalledPackagesAndSavedWithTheRepositoryHash()
        {
            var repositoryHash = ModulesSystem.SetContentHash("UserMotorDescription", "installed-2");
            var file = ModulesSystem.WriteIndex("UserMotorDescriptionIndex", "UserMotorDescription", "stale",
                ModulesSystem.Entry("user-1", 0, "RatedVoltage", "230"));
            var manager = ModulesSystem.Get<IMotorDescriptionManager>();

            manager.LoadUserDescriptionIndex();

            // No installed package holds the entry any more, so the rebuilt index drops it.
            Assert.Empty(manager.UserMotorDescriptionIndex.Entries);
            var saved = File.ReadAllText(file.FullName);
            Assert.Contains("Hash=\"" + repositoryHash + "\"", saved);
            Assert.DoesNotContain("user-1", saved);
        }

        [Fact]
        public void SelectableMotorOffersTheThermalSensorsTheCatalogueAllows()
        {
            var index = ModulesSystem.ManufacturerIndex;
            var service = ModulesSystem.Get<IMotorThermalSensorCommissioningService>();

            // KTY83-110 without an old sensor: PT1000 may replace it, and Kennung N allows no sensor.
            var kty = service.CreateSelectableMotor(index.Entries.Single(e => e.Id == "m-delta"));
            Assert.True(kty.UserHasToSelectThermalSensor);
            Assert.Equal("KTY83-110", kty.SensorToBeUsed);
            Assert.Equal(new[] { "KTY83-110", "PT1000", "No thermal sensor exists" }, kty.ThermalSensorOptions);

            // PT1000 that replaced a KTY offers the old KTY; Kennung S rules out a motor without sensor.
            var pt1000 = service.CreateSelectableMotor(index.Entries.Single(e => e.Id == "m-star"));
            Assert.Equal(new[] { "PT1000", "KTY83-110" }, pt1000.ThermalSensorOptions);
        }
    }
}

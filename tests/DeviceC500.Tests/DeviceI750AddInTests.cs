using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Xunit;

namespace DeviceC500.Tests
{
    /// <summary>
    /// The i750 add-in as the add-in manager holds it.
    /// </summary>
    public class DeviceI750AddInTests
    {
        [Fact]
        public void AddInManagerOffersTheI750TabsAndTheSafetyDiagnosisOnlyForExtendedSafetyI750s()
        {
            var i750 = DeviceSystem.Device("69075001");
            var safetyI750 = DeviceSystem.Device("69075003ab");
            var addInManager = SystemManager.GetService<IAddInManager>();

            // In the order the add-in gives them (1000, 1100, 1200, 1400); with no application controller the logbook is offered.
            Assert.Equal(
                new[] { "Lanrovel.i750.Diagnosis", "Lanrovel.i750.Logbook", "Lanrovel.i750.Settings" },
                addInManager.GetAddInControlDescriptions(i750).Select(d => d.SystemName));
            Assert.Equal(
                new[] { "Diagnosis", "Logbook", "Safety diagnosis", "Settings" },
                addInManager.GetAddInControlDescriptions(safetyI750).Select(d => d.Text));
            Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(DeviceSystem.Device("1900#10x")), d => d.SystemName.StartsWith("Lanrovel.i750."));
        }
    }
}

/*
 * Tests the c500 add-in for c550 controllers: the tabs the add-in manager offers, and the
 * parameter list extension that reads eight favorites packed in 0x261c. Devices and parameters
 * come from DeviceSystem's shared doubles, so each test uses its own encoded type string.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceC500.Tests
{
    /// <summary>
    /// The c500 add-in as the add-in manager holds it, for c550 controllers.
    /// </summary>
    public class Devicec500AddInTests
    {
        /// <summary>
        /// Short forms of the DeviceSystem helpers.
        /// </summary>
        private static IDevice Device(string encodedType) => DeviceSystem.Device(encodedType);

        private static IIndexParameter Parameter(IDevice device, int index, int subIndex) => DeviceSystem.Parameter(device, index, subIndex);

        [Fact]
        public void AddInManagerOffersDiagnosisSettingsAndLogbookTabsForC550Controllers()
        {
            var c550 = Device("2550000001");
            var addInManager = SystemManager.GetService<IAddInManager>();

            var descriptions = addInManager.GetAddInControlDescriptions(c550).ToList();

            // The manager orders them by display order: diagnosis 1000, logbook 1100, settings 1200.
            Assert.Equal(new[] { "Lanrovel.c550.DiagnosisContoller", "Lanrovel.c550.Logbook", "Lanrovel.c550.Settings" }, descriptions.Select(d => d.SystemName));
            Assert.Equal(new[] { "Diagnosis", "Logbook", "Settings" }, descriptions.Select(d => d.Text));
            // Another encoded type gets no tab from any registered add-in.
            Assert.Empty(addInManager.GetAddInControlDescriptions(Device("6900000001")));
        }

        [Fact]
        public void ParameterListExtensionReadsTheFavoritesPackedInParameter0x261c()
        {
            var c550 = Device("2550000002");
            var results = new List<IParameterResult>();
            for (int slot = 1; slot <= 8; slot++)
            {
                // Slot 1 names 0x2000:3, slot 2 0x2001:4 and so on (index in the upper 16 bits, sub-index in bits 8 to 15).
                uint packed = ((uint)(0x2000 + slot - 1) << 16) | ((uint)(slot + 2) << 8) | 0x11;
                // For slot 1 the packed value is 0x20000311 and for slot 8 it is 0x20070A11; the
                // low byte is 0x11 in every slot.
                var slotParameter = Parameter(c550, 0x261c, slot);
                results.Add(Mock.Of<IParameterResult>(r => r.Parameter == slotParameter && r.ParameterValue.Value == (object)packed));
                // Registers the favorite's target so the extension can look it up by index and
                // sub-index.
                Parameter(c550, 0x2000 + slot - 1, slot + 2);
            }

            // One Read of any eight parameters returns all eight results at once.
            DeviceSystem.ParameterManager.Setup(m => m.Read(It.Is<IEnumerable<IParameter>>(p => p.Count() == 8))).Returns(new ReadOnlyCollection<IParameterResult>(results));

            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(c550);
            // ReadFavorites exists only on the concrete class, hence the cast.
            var favorites = ((Lanrovel.AddIn.Devicec500.FunctionExtensions.ParameterListExtension)extension).ReadFavorites(c550);

            Assert.Same(c550, extension.Context);
            // The keys are the slot numbers 1 to 8.
            Assert.Equal(Enumerable.Range(1, 8), favorites.Keys);
            Assert.Equal(new IndexId(0x2000, 3), favorites[1].Id);
            // Slot 8 gives index 0x2000 + 7 = 0x2007 and sub-index 8 + 2 = 10.
            Assert.Equal(new IndexId(0x2007, 10), favorites[8].Id);
            // The extension is not offered for another encoded type.
            Assert.Null(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(Device("6900000002")));
        }
    }
}

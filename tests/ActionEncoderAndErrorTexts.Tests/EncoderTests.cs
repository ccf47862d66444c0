/*
 * Checks two encoder services resolved through ModulesSystem. The commissioning data service
 * searches the installed encoder descriptions by a fragment of their id. The feedback
 * commissioning service lists the encoders selectable for a device by asking that device's
 * IEncoderCommissioning strategy. Without such a strategy it reports an error.
 */
using Lanrovel.DriveCommissioningData.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace ActionEncoderAndErrorTexts.Tests
{
    public class EncoderTests
    {
        [Fact]
        public void EncoderIsFoundAmongTheInstalledDescriptions()
        {
            // The fragment "ECN13" matches exactly one installed description, ECN1313, and the
            // asserts pin the fields read from it. The fragment "AB" matches none.
            var found = ModulesSystem.Get<IDriveCommissioningDataService>().SearchEncoder("ECN13");

            var encoder = Assert.Single(found);
            Assert.Equal("ECN1313", encoder.EncoderId);
            Assert.Equal(EncoderInterface.EnDat, encoder.EncoderInterface);
            Assert.Equal(2048, encoder.Increments);
            Assert.Equal(0x22, encoder.HiperfaceTypeId);
            Assert.Equal(5.5, encoder.SupplyVoltage);
            Assert.Equal(0, encoder.AbsoluteRevolutions);
            Assert.Equal(EncoderMovement.Rotative, encoder.Movement);
            Assert.Equal("ECN1313.ldp", encoder.DescriptionFileName);
            Assert.Empty(ModulesSystem.Get<IDriveCommissioningDataService>().SearchEncoder("AB"));
        }

        [Fact]
        public void SelectableEncodersComeFromTheDevicesStrategyOrAnErrorWithout()
        {
            var service = ModulesSystem.Get<IFeedbackCommissioningService>();
            var device = new Mock<IDevice>().Object;
            // The mocked device has no strategy set up yet, so the result carries an error with an
            // empty list, and both support queries answer false.
            var withoutStrategy = service.GetSelectableEncoders(device, null);
            Assert.True(withoutStrategy.HasError);
            Assert.Empty(withoutStrategy.ResultObject);
            Assert.False(service.LinearFeedbackSupported(device));
            Assert.False(service.FeedbackSupported(device));

            var strategy = new Mock<IEncoderCommissioning>();
            // The mocked strategy returns whatever full list the service hands it. The selectable
            // encoders therefore equal the installed ones, which here is the single ECN1313.
            strategy.Setup(s => s.GetSelectableEncoders(device, null, It.IsAny<Lanrovel.Engineering.ReadOnlyCollection<IEncoderDescription>>()))
                .Returns((IDevice d, IFeedbackConfigurationData c, Lanrovel.Engineering.ReadOnlyCollection<IEncoderDescription> all) =>
                    new Lanrovel.Engineering.Result<Lanrovel.Engineering.ReadOnlyCollection<IEncoderDescription>>(all));
            // The strategy is tied to this device object through the strategy manager mock, which
            // is how the service finds it on the next call.
            ModulesSystem.DeviceStrategyManager.Setup(m => m.GetStrategy<IEncoderCommissioning>(device)).Returns(strategy.Object);

            var selectable = service.GetSelectableEncoders(device, null);

            Assert.False(selectable.HasError);
            Assert.Equal("ECN1313", Assert.Single(selectable.ResultObject).EncoderId);
        }
    }
}

/*
 * Checks the ixxx reset-error strategy against a mocked parameter manager registered with a
 * freshly started system manager. The manager returns the reset parameter only for the device mock
 * and only for index 0x2822, sub-index 3. It parses "1" with the invariant culture into one value,
 * and answers the first write of that value with success and the second with an error.
 */
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.DiagnosisDialogs;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceIxxxDiagnosisDialogs.Tests
{
    public class IxxxResetErrorTests
    {
        // Reset error of the ixxx drives (the i400 add-in's strategy factory hands this strategy out):
        // "1" is parsed for 0x2822:3 and written; a refused write, a failed parse or a device
        // without the parameter gives false.
        [Fact]
        public void ResetErrorWritesOneToTheFaultResetParameterOrFails()
        {
            SystemManager.Initialize();
            SystemManager.Startup();
            var parameterManager = new Mock<IParameterManager>();
            SystemManager.RegisterInstance(parameterManager.Object);
            IDevice device = Mock.Of<IDevice>();
            IDevice without = Mock.Of<IDevice>();
            IParameter reset = Mock.Of<IParameter>();
            IParameterValue one = Mock.Of<IParameterValue>();
            // Any other device or id gets Moq's default null, which is how the device without the
            // parameter is modelled.
            parameterManager.Setup(m => m.GetParameter(device, It.Is<ParameterId>(id => ((IndexId)id).Index == 0x2822 && ((IndexId)id).SubIndex == 3))).Returns(reset);
            parameterManager.Setup(m => m.Parse(reset, "1", CultureInfo.InvariantCulture)).Returns(Mock.Of<IParseResult>(r => r.Successful && r.Value == one));
            // Calls are answered in order: the first Write reports no error, the second reports
            // HasError.
            parameterManager.SetupSequence(m => m.Write(one))
                .Returns(Mock.Of<IParameterResult>(r => r.HasError == false))
                .Returns(Mock.Of<IParameterResult>(r => r.HasError == true));

            var strategy = new ResetErrorStrategy { Context = device };
            // GetAxis gives 1 for this device.
            Assert.Equal(1, strategy.GetAxis(device));
            // The first reset uses the successful write and the second the refused one, so the
            // same call gives true and then false.
            Assert.True(strategy.ResetError(device, 1));
            Assert.False(strategy.ResetError(device, 1));
            Assert.False(strategy.ResetError(without, 1));

            // This later setup replaces the earlier Parse answer, so parsing now fails and no
            // write may follow.
            parameterManager.Setup(m => m.Parse(reset, "1", CultureInfo.InvariantCulture)).Returns(Mock.Of<IParseResult>(r => !r.Successful && r.Message == "no"));
            Assert.False(strategy.ResetError(device, 1));
            // Exactly two writes: the success and the refusal. Neither the missing parameter nor
            // the failed parse reached Write.
            parameterManager.Verify(m => m.Write(one), Times.Exactly(2));
        }
    }
}

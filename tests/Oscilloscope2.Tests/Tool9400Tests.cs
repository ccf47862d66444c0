using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;
using Lanrovel.Oscilloscope2.Tool.D9400;
using Moq;
using Xunit;

namespace Oscilloscope2.Tests
{
    public class Tool9400Tests
    {
        // The host hands the 9400 tool its factories and number sets; the device is offline.
        private static ToolBase CreateTool()
        {
            var container = new Mock<IToolImplementationsContainer> { DefaultValue = DefaultValue.Mock };
            container.Setup(c => c.GetToolImplementation<IModelFactory>(It.IsAny<string>())).Returns(new Mock<IModelFactory> { DefaultValue = DefaultValue.Mock }.Object);
            container.Setup(c => c.GetToolImplementation<IPresenterFactory>(It.IsAny<string>())).Returns(new Mock<IPresenterFactory>().Object);
            var deviceAdapter = new Mock<IDeviceAdapter>();
            deviceAdapter.SetupGet(a => a.ConnectionState).Returns(ConnectionState.Disconnected);
            var adapterFactory = new Mock<IAdapterFactory> { DefaultValue = DefaultValue.Mock };
            adapterFactory.Setup(f => f.CreateDeviceAdapter(It.IsAny<IToolBase>(), It.IsAny<object>())).Returns(deviceAdapter.Object);
            container.Setup(c => c.GetToolImplementation<IAdapterFactory>()).Returns(adapterFactory.Object);
            container.Setup(c => c.GetDataImplementation<INumberSet>("DOUBLE")).Returns(new DoubleNumberSet());
            container.Setup(c => c.GetDataImplementation<INumberSet>("DINT")).Returns(new Int32NumberSet());
            return new ToolBase(new object(), container.Object);
        }

        [Fact]
        public void DeviceStatusWordIsTranslatedAndRecordingIsRecognised()
        {
            var tool = CreateTool();
            IDeviceFacade facade = tool.DeviceFacade;

            // Bit 1 (enabled) and bit 5 (waiting for trigger): the recording runs.
            var waiting = facade.TranslateDeviceValue(tool.CreateNumber(0x22));
            Assert.Equal(OscilloscopeStates.Recording, waiting);
            Assert.True(facade.CheckIfDeviceIsRecording(waiting));

            // Bit 0 (recorded) and bit 3 (triggered): the oscillogram is there, the recording is over.
            var recorded = facade.TranslateDeviceValue(tool.CreateNumber(0x09));
            Assert.Equal(OscilloscopeStates.RecordingFinished | OscilloscopeStates.Triggered, recorded);
            Assert.False(facade.CheckIfDeviceIsRecording(recorded));
            Assert.False(facade.CheckIfDeviceIsRecording(facade.TranslateDeviceValue(tool.CreateNumber(0))));
        }

        // A recorder file with header 1 is stored uncompressed: its bytes up to the last one are
        // the data, and the output ends with a zero as the unpacked files do.
        [Fact]
        public void AnUncompressedRecorderFileKeepsItsData()
        {
            Assert.Equal(new byte[] { 10, 20, 30, 0 }, Lanrovel.Oscilloscope2.Tool.D9400.Device.LzwReader.Unzip(new byte[] { 1, 10, 20, 30, 99 }));
        }
    }
}

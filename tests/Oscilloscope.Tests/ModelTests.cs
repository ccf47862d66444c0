/*
 * Exercises the oscilloscope model through its factory, with a mocked host tool and no device. An
 * oscillogram with a channel trigger goes through the file writer and back through a reader; a
 * file written for one target platform is rejected by a tool for another; a signal source scales
 * between its original and user limits; and an oscillogram list is cleared. CreateToolBase wires
 * in the factory, the three number sets and a device facade that returns the signal sources built
 * in the constructor. It also records quiet errors so that a test can assert none occurred.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Implementations.Model;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;
using Moq;
using Xunit;

namespace Oscilloscope.Tests
{
    public class ModelTests
    {
        private readonly ModelFactory factory = new ModelFactory();
        /// <summary>
        /// Keyed by each set's ToString; the lookups below rely on this to give names such as
        /// "DINT" and "DOUBLE".
        /// </summary>
        private readonly Dictionary<string, INumberSet> numberSets =
            new INumberSet[] { new DoubleNumberSet(), new Int32NumberSet(), new Int16NumberSet() }.ToDictionary(set => set.ToString());

        /// <summary>
        /// Built once per test instance with the single Speed source; the device facade mock
        /// returns it for "Parameters".
        /// </summary>
        private readonly ISignalSourceCollection deviceSignalSources;
        /// <summary>
        /// Filled by the environment mock, so an error that a reader or writer reports quietly
        /// instead of throwing still shows up here.
        /// </summary>
        private readonly List<string> quietErrors = new List<string>();

        public ModelTests()
        {
            deviceSignalSources = factory.CreateSignalSourceCollection<ISignalSourceCollection>("Parameters", new List<ISignalSource> { CreateSpeedSource() });
        }

        // The host tool (a device's ToolBase) hands the model its factory and number sets; no device is connected.
        private IToolBase CreateToolBase()
        {
            // DefaultValue.Mock makes unset members of interface type return further mocks, which
            // lets the chained setup through FrameAdapterFactory below work.
            var toolBase = new Mock<IToolBase> { DefaultValue = DefaultValue.Mock };
            var environment = new Mock<IFrameEnvironmentAdapter>();
            environment.Setup(e => e.ShowQuietError(It.IsAny<string>(), It.IsAny<System.Exception>())).Callback((string text, System.Exception ex) => quietErrors.Add(text + ": " + ex));
            toolBase.Setup(t => t.FrameAdapterFactory.CreateFrameEnvironmentAdapter()).Returns(environment.Object);
            toolBase.SetupGet(t => t.ModelFactory).Returns(factory);
            toolBase.SetupGet(t => t.TargetPlatformName).Returns("i700");
            var deviceFacade = new Mock<IDeviceFacade>();
            deviceFacade.Setup(d => d.GetSignalSourceCollection("Parameters", false)).Returns(deviceSignalSources);
            toolBase.SetupGet(t => t.DeviceFacade).Returns(deviceFacade.Object);
            // A null or unknown name gives null.
            toolBase.Setup(t => t.GetNumberSet(It.IsAny<string>())).Returns((string name) => name != null && numberSets.TryGetValue(name, out var set) ? set : null);
            // An int becomes a DINT number and anything else becomes a DOUBLE, so the int 250 used
            // below maps to DINT.
            toolBase.Setup(t => t.CreateNumber(It.IsAny<object>())).Returns((object value) => numberSets[value is int ? "DINT" : "DOUBLE"].CreateNumber(value));
            return toolBase.Object;
        }

        private IScalableSignalSource CreateSpeedSource()
        {
            var dint = numberSets["DINT"];
            return factory.CreateSignalSource<IScalableSignalSource>("Speed", dint, factory.CreateAddress<IIndexAddress>(0x2870, 2),
                dint.CreateNumber(-1000), dint.CreateNumber(1000), "rpm");
        }

        [Fact]
        public void OscillogramWithChannelTriggerIsSavedAndLoadedAgain()
        {
            var toolBase = CreateToolBase();
            var channel = factory.CreateChannel<IChannel>(1u, deviceSignalSources["Speed"].Clone());
            // The view's auto scaler and comment box fill these before a save.
            channel.Div = numberSets["DOUBLE"].CreateNumber(100.0);
            channel.Offset = channel.Position = numberSets["DOUBLE"].CreateNumber(0.0);
            var oscillogram = factory.CreateOscillogram<IArchivedOscillogram>("speed.los", factory.CreateChannelList(new[] { channel }));
            oscillogram.Comments = "run 1";
            oscillogram.TimeBase = 2500000UL;
            oscillogram.SampleRate = 1000000UL;
            var trigger = factory.CreateTrigger<IChannelTrigger>();
            trigger.TriggerChannel = channel;
            trigger.TriggerEdge = TriggerEdge.Falling;
            trigger.TriggerValue = numberSets["DINT"].CreateNumber(250);
            trigger.TriggerSetPointValue = numberSets["DINT"].CreateNumber(250);
            trigger.Delay = -20;
            oscillogram.Trigger = trigger;

            var stream = new MemoryStream();
            // Written with a tool whose platform name is "i700"; the reader below uses that same
            // tool.
            factory.GetOscillogramFileWriter(toolBase).Write(oscillogram, stream);
            // The reader is picked by file name, and a new stream over the written bytes starts
            // reading at position zero.
            var loaded = factory.GetOscillogramFileReaders(toolBase).First(reader => reader.CanRead("speed.los")).Read(new MemoryStream(stream.ToArray()));

            Assert.Empty(quietErrors);
            Assert.NotNull(loaded);
            Assert.Equal(2500000UL, loaded.TimeBase);
            Assert.Equal(1000000UL, loaded.SampleRate);
            var loadedChannel = loaded.Channels[1u];
            Assert.Equal("Speed", loadedChannel.SignalSource.Name);
            var loadedTrigger = Assert.IsAssignableFrom<IChannelTrigger>(loaded.Trigger);
            // The loaded trigger refers to the very channel object held in the loaded channel
            // list.
            Assert.Same(loadedChannel, loadedTrigger.TriggerChannel);
            Assert.Equal(TriggerEdge.Falling, loadedTrigger.TriggerEdge);
            // The stored DINT trigger value is compared against the int 250.
            Assert.True(loadedTrigger.TriggerValue.IsEqualTo(250));
            Assert.Equal(-20, loadedTrigger.Delay);
            Assert.Equal("run 1", loaded.Comments);
        }

        [Fact]
        public void DocumentOfAnotherTargetPlatformIsNotLoaded()
        {
            var stream = new MemoryStream();
            var oscillogram = factory.CreateOscillogram<IArchivedOscillogram>("a.los", factory.CreateChannelList(new IChannel[0]));
            oscillogram.Comments = string.Empty;
            factory.GetOscillogramFileWriter(CreateToolBase()).Write(oscillogram, stream);
            // Mock.Get recovers the Moq mock behind the tool so that its platform name can be set
            // again; this later setup replaces "i700".
            var otherTool = Mock.Get(CreateToolBase());
            otherTool.SetupGet(t => t.TargetPlatformName).Returns("D8400");

            // When a file was written under another platform name, the reader returns null instead
            // of throwing.
            Assert.Null(factory.GetOscillogramFileReaders(otherTool.Object).First(reader => reader.CanRead("speed.los")).Read(new MemoryStream(stream.ToArray())));
        }

        [Fact]
        public void ChannelValuesAreScaledToTheUserLimitsAndBack()
        {
            var source = CreateSpeedSource();
            source.OriginalLowerLimit = numberSets["DINT"].CreateNumber(-1000);
            source.OriginalUpperLimit = numberSets["DINT"].CreateNumber(1000);
            source.LowerLimit = numberSets["DOUBLE"].CreateNumber(-50.0);
            source.UpperLimit = numberSets["DOUBLE"].CreateNumber(50.0);

            // The original range −1000..1000 maps linearly onto −50..50, so 500 × 100 / 2000 = 25,
            // and UnScale takes 25 back to 500; both results are compared to six decimal places.
            Assert.Equal(25.0, source.Scale(numberSets["DINT"].CreateNumber(500)).ToDouble(), 6);
            Assert.Equal(500.0, source.UnScale(numberSets["DOUBLE"].CreateNumber(25.0)).ToDouble(), 6);

            source.ResetScaling();
            // ResetScaling puts the user limits back to the original ones, so the upper limit is
            // 1000 again.
            Assert.True(source.UpperLimit.IsEqualTo(1000));
        }

        // Clearing the list drops every recording, also once only plain recordings are left.
        [Fact]
        public void AllOfThreeRecordingsAreCleared()
        {
            var list = factory.CreateOscillogramList();
            for (var i = 0; i < 3; i++)
            {
                list.Add(factory.CreateOscillogram<IArchivedOscillogram>(i + ".los", factory.CreateChannelList(new IChannel[0])));
            }

            list.Clear();

            Assert.Empty(list.Oscillograms);
        }
    }
}

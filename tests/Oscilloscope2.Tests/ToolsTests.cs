/*
 * Runs the i500, i750, i700 and 8400 tools through their device facades against a simulated
 * ScopeDevice, whose Values dictionary, keyed by strings such as "9752/8", holds what a tool
 * writes and can be preset with what a tool should read. The round-trip tests write one
 * oscillogram's settings, then upload into a second oscillogram built by the same helper, whose
 * own rate and time base differ, so each value asserted afterwards must have come from the device.
 * The status tests feed raw status words through TranslateDeviceValue or ReadOscilloscopeStatus
 * and check both the resulting flags and CheckIfDeviceIsRecording.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;
using Xunit;

namespace Oscilloscope2.Tests
{
    /// <summary>
    /// The i-series and 8400 tools on a simulated device: what one tool writes to the device is
    /// what it reads back, and each reads its own status bits.
    /// </summary>
    public class ToolsTests
    {
        /// <summary>
        /// Each call builds a new online oscillogram, adds it to the tool's collection and makes it
        /// the selected one, so a second call in a test takes the selection away from the first.
        /// </summary>
        private static IOnlineOscillogram Oscillogram(IToolBase tool, params IChannel[] channels)
        {
            var oscillogram = tool.ModelFactory.CreateOscillogram<IOnlineOscillogram>(tool.ModelFactory.CreateChannelList(channels));

            // Settings other than the test's, so that what an upload reports comes from the device.
            oscillogram.SampleRate = 500000;
            oscillogram.TimeBase = 500000;
            tool.Oscillograms.Add(oscillogram);
            tool.Oscillograms.SelectedOscillogram = oscillogram;
            return oscillogram;
        }

        [Fact]
        public void I500RecordsWithTheSettingsItWroteAndReadsTheSamplesOutOfTheRingBuffer()
        {
            // A fresh device per test, so Values and Parameters start out without anything a
            // previous test wrote.
            var device = new ScopeDevice();
            var tool = device.Tool<Lanrovel.Oscilloscope2.Tool.i500.ToolBase>(new Lanrovel.Oscilloscope2.Tool.i500.Model.ModelFactory(), ScopeDevice.ISeriesNumberSets());
            var speed = tool.ModelFactory.CreateSignalSource<ISignalSource>("Speed", new Int16NumberSet(), tool.ModelFactory.CreateAddress<IIndexAddress>(0x2000, 1));
            // The device's parameter list holds Speed at 0x2000:1, and the uploaded channel and
            // trigger are expected to come back carrying that name.
            device.Parameters.Add(speed);
            // The channel and the trigger each get their own clone of the source rather than
            // sharing the one instance.
            var settings = Oscillogram(tool, tool.ModelFactory.CreateChannel<IChannel>(1u, speed.Clone()));
            settings.SampleRate = 250000;
            settings.TimeBase = 100000;
            var trigger = tool.ModelFactory.CreateTrigger<ISignalSourceTrigger>();
            trigger.SignalSource = speed.Clone();
            trigger.TriggerEdge = TriggerEdge.Risen;
            trigger.TriggerValue = new Int32NumberSet().CreateNumber(100);
            trigger.Delay = 40;
            settings.Trigger = trigger;

            tool.DeviceFacade.WriteOscillogramSettings(settings);

            // Five samples of 250 µs, two of them before the trigger; the device kept the rate code.
            Assert.Equal(1L, device.Values["9752/8"].ToInt64());
            Assert.Equal(5L, device.Values["9752/5"].ToInt64() + device.Values["9752/6"].ToInt64() - device.Values["9752/7"].ToInt64());
            // The packed word is the source's index shifted into the top 16 bits, its subindex
            // into bits 8 to 15 and 16 in the low byte: 0x20000000 | 0x100 | 0x10 = 0x20000110.
            Assert.Equal((0x2000u << 16) | (1u << 8) | 16u, (uint)device.Values["9752/11"].ToInt32());

            // The device recorded five values into its ring buffer, the oldest at position 4.
            var memory = new byte[128];
            short[] samples = { 10, 20, 30, 40, 50 };
            for (int i = 0; i < samples.Length; i++)
            {
                // BitConverter writes the Int16 in the host's byte order, which is the order the
                // tool is expected to read it back in.
                System.BitConverter.GetBytes(samples[i]).CopyTo(memory, ((i + 2) % 5) * 2);
            }

            // 128 matches the buffer's length, 10 the five two-byte samples' byte count and 4 the
            // byte offset of the oldest sample, 10.
            device.Values["9752/29"] = new Int32NumberSet().CreateNumber(128);
            device.Values["9752/28"] = new Int32NumberSet().CreateNumber(10);
            device.Values["9752/27"] = new Int32NumberSet().CreateNumber(4);
            device.Values["9753/1"] = new ByteArrayNumberSet().CreateNumber((object)memory);

            // The channel has no source; the upload has to supply it, along with the samples.
            var recorded = Oscillogram(tool, tool.ModelFactory.CreateChannel<IChannel>(1u));
            tool.DeviceFacade.UploadOscillogramData(recorded);

            Assert.True(recorded.IsUploaded);
            // These are the written 250000 and 100000 rather than the 500000 the helper set, so
            // the upload read them from the device.
            Assert.Equal(250000UL, recorded.SampleRate);
            Assert.Equal(100000UL, recorded.TimeBase);
            var readTrigger = Assert.IsAssignableFrom<ISignalSourceTrigger>(recorded.Trigger);
            Assert.Equal("Speed", readTrigger.SignalSource.Name);
            // The edge written as Risen is expected back as GreaterThanValue.
            Assert.Equal(TriggerEdge.GreaterThanValue, readTrigger.TriggerEdge);
            Assert.Equal(40, readTrigger.Delay);
            Assert.Equal("Speed", recorded.Channels[1u].SignalSource.Name);
            Assert.Equal(samples.Select(v => (long)v), recorded.Channels[1u].RecordedValues.Select(v => v.Value.ToInt64()));
        }

        [Fact]
        public void I500ForcedTriggerIsWrittenAsItsCodeAndReadBack()
        {
            var device = new ScopeDevice();
            var tool = device.Tool<Lanrovel.Oscilloscope2.Tool.i500.ToolBase>(new Lanrovel.Oscilloscope2.Tool.i500.Model.ModelFactory(), ScopeDevice.ISeriesNumberSets());
            var settings = Oscillogram(tool, tool.ModelFactory.CreateChannel<IChannel>(1u));
            settings.SampleRate = 125000;
            settings.TimeBase = 237500;
            // Delay is set on the trigger after it is assigned, so the negative -50 must survive
            // the write and the read.
            settings.Trigger = tool.ModelFactory.CreateTrigger<IForcedTrigger>();
            settings.Trigger.Delay = -50;

            tool.DeviceFacade.WriteOscillogramSettings(settings);
            var read = Oscillogram(tool, tool.ModelFactory.CreateChannel<IChannel>(1u));
            // UploadConfiguration reads only the settings; no recorded data is preset for this
            // test.
            tool.DeviceFacade.UploadConfiguration(read);

            // 20 is the value the forced trigger is written as under 9752/3.
            Assert.Equal(20L, device.Values["9752/3"].ToInt64());
            Assert.IsAssignableFrom<IForcedTrigger>(read.Trigger);
            Assert.Equal(-50, read.Trigger.Delay);
            Assert.Equal(237500UL, read.TimeBase);
        }

        [Fact]
        public void I500BitTriggerIsReadBackOnTheSameBit()
        {
            var device = new ScopeDevice();
            var tool = device.Tool<Lanrovel.Oscilloscope2.Tool.i500.ToolBase>(new Lanrovel.Oscilloscope2.Tool.i500.Model.ModelFactory(), ScopeDevice.ISeriesNumberSets());
            // Status and its bit share index 0x2000 and subindex 1, so only the bit number can
            // tell the two apart when the trigger is read back.
            device.Parameters.Add(tool.ModelFactory.CreateSignalSource<ISignalSource>("Status", new UInt16NumberSet(), tool.ModelFactory.CreateAddress<IIndexAddress>(0x2000, 1)));
            var bit = tool.ModelFactory.CreateSignalSource<ISignalSource>("Status bit 3", new BoolNumberSet(), tool.ModelFactory.CreateAddress<IIndexBitAddress>(0x2000, 1, 3));
            device.Parameters.Add(bit);
            var settings = Oscillogram(tool, tool.ModelFactory.CreateChannel<IChannel>(1u));
            var trigger = tool.ModelFactory.CreateTrigger<ISignalSourceTrigger>();
            trigger.SignalSource = bit.Clone();
            trigger.TriggerEdge = TriggerEdge.Risen;
            trigger.TriggerValue = new Int32NumberSet().CreateNumber(1);
            settings.Trigger = trigger;

            tool.DeviceFacade.WriteOscillogramSettings(settings);
            var read = Oscillogram(tool, tool.ModelFactory.CreateChannel<IChannel>(1u));
            tool.DeviceFacade.UploadConfiguration(read);

            // 8 is 1 << 3, the mask of bit 3.
            Assert.Equal(8L, device.Values["9752/2"].ToInt64());
            // The read-back trigger names the bit source, not the whole Status word at the same
            // address.
            Assert.Equal("Status bit 3", Assert.IsAssignableFrom<ISignalSourceTrigger>(read.Trigger).SignalSource.Name);
        }

        [Fact]
        public void I750WritesChannelsAndTriggerThatItsUploadReadsBack()
        {
            var device = new ScopeDevice();
            var tool = device.Tool<Lanrovel.Oscilloscope2.Tool.i750.ToolBase>(new Lanrovel.Oscilloscope2.Tool.i750.Model.ModelFactory(), ScopeDevice.ISeriesNumberSets());
            var current = tool.ModelFactory.CreateSignalSource<ISignalSource>("Current", new SingleNumberSet(), tool.ModelFactory.CreateAddress<IIndexAddress>(0x2D88, 0));
            device.Parameters.Add(current);
            var settings = Oscillogram(tool, tool.ModelFactory.CreateChannel<IChannel>(0u, current.Clone()), tool.ModelFactory.CreateChannel<IChannel>(1u));
            settings.SampleRate = 62500;
            settings.TimeBase = 125000;
            var trigger = tool.ModelFactory.CreateTrigger<IChannelTrigger>();
            // The trigger refers to the oscillogram's own channel 0, the one carrying Current.
            trigger.TriggerChannel = settings.Channels[0u];
            trigger.TriggerEdge = TriggerEdge.Falling;
            // 1.5 is exact in a float, so its read-back double can be compared without tolerance.
            trigger.TriggerValue = new SingleNumberSet().CreateNumber(1.5f);
            trigger.Delay = 25;
            settings.Trigger = trigger;

            tool.DeviceFacade.WriteOscillogramSettings(settings);
            var read = Oscillogram(tool, tool.ModelFactory.CreateChannel<IChannel>(0u), tool.ModelFactory.CreateChannel<IChannel>(1u));
            tool.DeviceFacade.UploadConfiguration(read);

            Assert.Equal(21L, device.Values["9734/0"].ToInt64());
            Assert.Equal(125000UL, read.TimeBase);
            Assert.Equal("Current", read.Channels[0u].SignalSource.Name);
            // The empty channel 1 comes back with no source.
            Assert.Null(read.Channels[1u].SignalSource);
            var readTrigger = Assert.IsAssignableFrom<IChannelTrigger>(read.Trigger);
            Assert.Equal(TriggerEdge.Falling, readTrigger.TriggerEdge);
            Assert.Equal(1.5, readTrigger.TriggerValue.ToDouble());
            Assert.Equal(25, readTrigger.Delay);
        }

        // i750 status bit 0 is recording; bit 1 alone is a halted recording.
        [Theory]
        [InlineData(0x01L, true)]
        [InlineData(0x02L, false)]
        public void I750CountsTheRecordingBitAsRecording(long status, bool recording)
        {
            // No parameters or values are preset: TranslateDeviceValue works only on the number it
            // is given.
            var device = new ScopeDevice();
            var tool = device.Tool<Lanrovel.Oscilloscope2.Tool.i750.ToolBase>(new Lanrovel.Oscilloscope2.Tool.i750.Model.ModelFactory(), ScopeDevice.ISeriesNumberSets());

            // 0x01 sets only bit 0 and counts as recording; 0x02 sets only bit 1 and does not.
            Assert.Equal(recording, tool.DeviceFacade.CheckIfDeviceIsRecording(tool.DeviceFacade.TranslateDeviceValue(new UInt32NumberSet().CreateNumber(status))));
        }

        [Theory]
        [InlineData(0x02u, OscilloscopeStates.Recording, false)]
        [InlineData(0x04u, OscilloscopeStates.RecordingFinished, false)]
        [InlineData(0x03u, OscilloscopeStates.Recording | OscilloscopeStates.Enabled, true)]
        [InlineData(0x48u, OscilloscopeStates.Error | OscilloscopeStates.CommandRequestsNotAllowed, false)]
        public void I700StatusBitsAreReadUnderTheJoinedNames(uint status, OscilloscopeStates expected, bool recording)
        {
            var device = new ScopeDevice();
            var tool = device.Tool<Lanrovel.Oscilloscope2.Tool.i700.ToolBase>(new Lanrovel.Oscilloscope2.Tool.i700.Model.ModelFactory(), ScopeDevice.ISeriesNumberSets());
            // ReadOscilloscopeStatus reads the status word from 9750/0, so the value preset there
            // is what gets translated.
            device.Values["9750/0"] = new UInt32NumberSet().CreateNumber((long)status);

            var state = tool.DeviceFacade.ReadOscilloscopeStatus();

            Assert.Equal(expected, state);
            // 0x02 already maps to Recording yet is not counted as recording; only 0x03, which
            // adds Enabled, is. 0x48 sets bits 3 and 6, which together give the two error flags.
            Assert.Equal(recording, tool.DeviceFacade.CheckIfDeviceIsRecording(state));
        }

        [Fact]
        public void I700ReportsAnUnreadableStatusAsAnError()
        {
            var device = new ScopeDevice();
            var tool = device.Tool<Lanrovel.Oscilloscope2.Tool.i700.ToolBase>(new Lanrovel.Oscilloscope2.Tool.i700.Model.ModelFactory(), ScopeDevice.ISeriesNumberSets());
            // Every read through the adapter now throws, whatever the address.
            device.Adapter.Setup(a => a.ReadParameterValue(Moq.It.IsAny<IAddress>())).Throws(new Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions.CommunicationException("offline"));

            // The communication failure becomes a state, DeviceNotAvailable, rather than an
            // exception.
            Assert.Equal(OscilloscopeStates.DeviceNotAvailable, tool.DeviceFacade.ReadOscilloscopeStatus());
            Assert.False(tool.DeviceFacade.CheckIfDeviceIsRecording(OscilloscopeStates.DeviceNotAvailable));
        }

        [Fact]
        public void D8400CountsARecordingAsRunningUntilTriggerErrorOrStop()
        {
            var device = new ScopeDevice();
            // The 8400 tool gets its own number-set names, INT16 and UINT32 among them, instead of
            // the i-series sets.
            var sets = new Dictionary<string, INumberSet>
            {
                { "DOUBLE", new DoubleNumberSet() }, { "BOOL", new BoolNumberSet() }, { "BYTE", new ByteNumberSet() }, { "INT16", new Int16NumberSet() },
                { "INT32", new Int32NumberSet() }, { "UINT16", new UInt16NumberSet() }, { "UINT32", new UInt32NumberSet() }
            };
            var tool = device.Tool<Lanrovel.Oscilloscope2.Tool.D8400.ToolBase>(new Lanrovel.Oscilloscope2.Tool.D8400.Model.ModelFactory(), sets);
            var facade = tool.DeviceFacade;

            // Bit 1 running and bit 5 set record: recording; bit 6 triggered ends it, as an error does.
            var running = facade.TranslateDeviceValue(new UInt32NumberSet().CreateNumber(0x22L));
            // 0x22 is bits 1 and 5, translated to ReadyToTrigger and SetRecord.
            Assert.Equal(OscilloscopeStates.ReadyToTrigger | OscilloscopeStates.SetRecord, running);
            Assert.True(facade.CheckIfDeviceIsRecording(running));
            // 0x46 keeps bit 1 but adds bit 6 and drops bit 5; 0x0A keeps bit 1, drops bit 5 and
            // sets bit 3. Neither counts as recording.
            Assert.False(facade.CheckIfDeviceIsRecording(facade.TranslateDeviceValue(new UInt32NumberSet().CreateNumber(0x46L))));
            Assert.False(facade.CheckIfDeviceIsRecording(facade.TranslateDeviceValue(new UInt32NumberSet().CreateNumber(0x0AL))));
            Assert.False(facade.CheckIfDeviceIsRecording(OscilloscopeStates.Idle));
        }
    }
}

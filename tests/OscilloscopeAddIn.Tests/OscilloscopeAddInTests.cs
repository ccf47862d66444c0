using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace OscilloscopeAddIn.Tests
{
    /// <summary>
    /// The oscilloscope add-in as the add-in manager finds it: its tab on a device, the tool of the device's family
    /// and the oscilloscope view (448) on a recording made for the test.
    /// </summary>
    public class OscilloscopeAddInTests
    {
        private static readonly Mock<IDescriptionManager> Descriptions = new Mock<IDescriptionManager>();

        private sealed class Sample : IRecordedValue
        {
            public INumber Value { get; set; }

            public int Quality { get; set; }
        }

        /// <summary>The add-in manager as the program starts it, registering the add-in files beside the tests.</summary>
        private static IAddInManager StartAddInManager()
        {
            SystemManager.Initialize().Add(new AddInManagerModule(manager => manager.RegisterAddInFiles(Path.GetDirectoryName(typeof(Lanrovel.AddIn.Oscilloscope2.OscilloscopeAddIn).Assembly.Location))));
            SystemManager.RegisterInstance(Descriptions.Object);
            SystemManager.RegisterInstance(new Mock<IConnectionManager>().Object);
            SystemManager.Startup();
            return SystemManager.GetService<IAddInManager>();
        }

        private static IDevice DeviceOfType(string encodedType)
        {
            var device = new Mock<IDevice>().Object;
            var identity = Mock.Of<IDescriptionIdentity>(i => i.EncodedType == encodedType);
            Descriptions.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity == identity));
            return device;
        }

        /// <summary>The oscilloscope view in the add-in's tab for the device, shown in a window as the frame shows it.</summary>
        private static IOscilloscopeView OpenOscilloscope(IAddInManager addInManager, IDevice device)
        {
            var tab = Assert.Single(addInManager.GetAddInControlDescriptions(device));
            var control = tab.AddIn.GetControl(tab, device);
            var frame = new Form { Width = 1200, Height = 800 };
            frame.Controls.Add(control.AddInControl);
            frame.Show();
            control.OnShowAddInControl();
            return Assert.IsAssignableFrom<IOscilloscopeView>(Assert.Single(control.AddInControl.Controls.Cast<Control>()));
        }

        /// <summary>A recording of one DINT channel, its samples 40 µs apart.</summary>
        private static IArchivedOscillogram Recording(IToolBase tool, params (int Value, int Quality)[] samples)
        {
            var dint = tool.GetNumberSet("DINT");
            var source = tool.ModelFactory.CreateSignalSource<ISignalSource>("Speed", dint, tool.ModelFactory.CreateAddress<IIndexAddress>(0x2000, 1));
            var channel = tool.ModelFactory.CreateChannel<IChannel>(1u, source);
            channel.Div = tool.CreateNumber(100.0);
            channel.Offset = channel.Position = tool.CreateNumber(0.0);
            channel.IsVisible = channel.IsAutoScaled = true;
            channel.RecordedValues = new System.Collections.ObjectModel.ReadOnlyCollection<IRecordedValue>(samples.Select(s => (IRecordedValue)new Sample { Value = dint.CreateNumber(s.Value), Quality = s.Quality }).ToList());
            var recording = tool.ModelFactory.CreateOscillogram<IArchivedOscillogram>("speed.los", tool.ModelFactory.CreateChannelList(new[] { channel }));
            recording.SampleRate = 40000UL;
            recording.TimeBase = 40000UL * (ulong)samples.Length;
            recording.Trigger = tool.ModelFactory.CreateTrigger<IForcedTrigger>();
            recording.Comments = "run 1";
            return recording;
        }

        // The add-in manager finds the add-in; an i700 gets its tab, whose oscilloscope opens on its online
        // recording and then shows a recording file opened as the tool bar does it.
        [Fact]
        public void OscilloscopeOfAnI700ShowsARecordingFile()
        {
            var addInManager = StartAddInManager();
            Assert.Single(addInManager.AddIns.OfType<Lanrovel.AddIn.Oscilloscope2.OscilloscopeAddIn>());
            var view = OpenOscilloscope(addInManager, DeviceOfType("690700AB"));
            var tool = view.ToolBase;
            Assert.Equal("i700", tool.TargetPlatformName);
            var online = Assert.IsAssignableFrom<IOnlineOscillogram>(view.GraphView.Oscillogram);
            Assert.Equal(tool.DeviceFacade.ChannelCount, online.Channels.Count());

            string file = Path.Combine(Path.GetTempPath(), "OscilloscopeAddInTests.los");
            tool.ModelFactory.GetOscillogramFileWriter(tool).Write(Recording(tool, (10, 1), (20, 1), (30, 1), (40, 1)), file);
            var recording = tool.ModelFactory.GetOscillogramFileReaders(tool).First(reader => reader.CanRead(file)).Read(file);
            view.ToolBarView.Oscillograms.Add(recording);
            view.ToolBarView.Oscillograms.SelectedOscillogram = recording;

            Assert.Same(recording, view.GraphView.Oscillogram);
            Assert.Same(recording, view.ChannelListView.Oscillogram);
            Assert.Equal(new long[] { 10, 20, 30, 40 }, recording.Channels[1u].RecordedValues.Select(v => v.Value.ToInt64()));
            File.Delete(file);
        }

        // Each family gets its own tool with its own number sets: the i950 the i900 tool, the 9400 no FLOAT, only
        // the i500 BYTEARRAY, the 8400 its own names (INT16). Other devices and other add-ins' tabs get nothing.
        [Fact]
        public void EachFamilyGetsItsToolAndOthersGetNone()
        {
            var addInManager = StartAddInManager();
            var addIn = addInManager.AddIns.OfType<Lanrovel.AddIn.Oscilloscope2.OscilloscopeAddIn>().Single();

            var i950 = OpenOscilloscope(addInManager, DeviceOfType("1900#11")).ToolBase;
            Assert.Equal("i900", i950.TargetPlatformName);
            Assert.NotNull(i950.GetNumberSet("FLOAT"));
            var d9400 = OpenOscilloscope(addInManager, DeviceOfType("E94AMHE0074")).ToolBase;
            Assert.Equal("D9400", d9400.TargetPlatformName);
            Assert.Null(d9400.GetNumberSet("FLOAT"));
            Assert.NotNull(OpenOscilloscope(addInManager, DeviceOfType("IOFW51AC")).ToolBase.GetNumberSet("BYTEARRAY"));
            var d8400 = OpenOscilloscope(addInManager, DeviceOfType("E84AVSCE1534")).ToolBase;
            Assert.Equal("D8400", d8400.TargetPlatformName);
            Assert.NotNull(d8400.GetNumberSet("INT16"));
            Assert.Null(i950.GetNumberSet("BYTEARRAY"));

            var other = DeviceOfType("C520");
            Assert.Empty(addInManager.GetAddInControlDescriptions(other));
            Assert.Empty(addInManager.GetAddInControlDescriptions(new Mock<IDevice>().Object));
            var tab = addInManager.GetAddInControlDescriptions(DeviceOfType("690750AB")).Single();
            Assert.Null(addIn.GetControl(tab, other));
            Assert.Null(addIn.GetControl(Mock.Of<IAddInControlDescription>(d => d.AddIn == Mock.Of<IAddIn>()), DeviceOfType("690750AB")));
        }

        // Auto scaling leaves lost samples (quality 0) out: an outlier lost in transfer does not change the scale.
        [Fact]
        public void AutoScaleLeavesLostSamplesOut()
        {
            var tool = OpenOscilloscope(StartAddInManager(), DeviceOfType("690700AB")).ToolBase;
            var clean = Recording(tool, (10, 1), (20, 1), (30, 1), (40, 1));
            var withLostSample = Recording(tool, (10, 1), (20, 1), (30000, 0), (40, 1));
            var withOutlier = Recording(tool, (10, 1), (20, 1), (30000, 1), (40, 1));

            tool.AutoScale(clean);
            tool.AutoScale(withLostSample);
            tool.AutoScale(withOutlier);

            Assert.Equal(clean.Channels[1u].Div.ToDouble(), withLostSample.Channels[1u].Div.ToDouble());
            Assert.Equal(clean.Channels[1u].Offset.ToDouble(), withLostSample.Channels[1u].Offset.ToDouble());
            Assert.NotEqual(clean.Channels[1u].Div.ToDouble(), withOutlier.Channels[1u].Div.ToDouble());
        }

        // The view factory shares one printer view, and gives no safety views while the safety validation is
        // not supported.
        [Fact]
        public void ViewFactorySharesThePrinterAndHasNoSafetyViewsWithoutSafetyValidation()
        {
            var tool = OpenOscilloscope(StartAddInManager(), DeviceOfType("690750AB")).ToolBase;

            Assert.False(tool.FrameSafetyValidationFactory.CreateSafetyValidation().IsSafetyValidationSupported);
            Assert.False(tool.DeviceFacade.IsSafetyValidationSupportedByDevice);
            Assert.Same(tool.ViewFactory.CreateView<IPrinterView>(tool), tool.ViewFactory.CreateView<IPrinterView>(tool));
            Assert.Null(tool.ViewFactory.CreateView<ISafetyNotesDangerView>(tool));
            Assert.NotSame(tool.ViewFactory.CreateView<IToolSettingsView>(tool), tool.ViewFactory.CreateView<IToolSettingsView>(tool));
        }

        // The tool bar's "create protocol" job: the tool's safety validation writes the protocol from the embedded
        // (blank) Word template into the device's output folder; without the device data written there before, it
        // fails and writes none.
        [Fact]
        public void SafetyValidationWritesTheProtocolFromTheDeviceData()
        {
            var tool = OpenOscilloscope(StartAddInManager(), DeviceOfType("690750AB")).ToolBase;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            string folder = Path.Combine(Path.GetTempPath(), "OscilloscopeAddInTests.Safety");
            Directory.CreateDirectory(folder);
            File.Delete(Path.Combine(folder, "DeviceData.xml"));
            File.Delete(Path.Combine(folder, "Protocol.docx"));
            File.WriteAllText(Path.Combine(folder, "MachineData.xml"), "<MachineData><Machine>Press 4</Machine></MachineData>");
            var validation = tool.FrameSafetyValidationFactory.CreateSafetyValidation();
            validation.ActiveDeviceSafetyValidationOutputFolderPath = folder;
            var storage = new Mock<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyParameterValueStorage>().Object;
            var tests = new System.Collections.Generic.List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyTest>();
            var functions = new System.Collections.Generic.List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyFunction>();

            Assert.Throws<FileNotFoundException>(() => validation.CreateSafetyValidationProtocol(tool, storage, tests, functions));
            Assert.False(File.Exists(Path.Combine(folder, "Protocol.docx")));

            File.WriteAllText(Path.Combine(folder, "DeviceData.xml"), "<DeviceData><Serial>4711</Serial></DeviceData>");
            validation.CreateSafetyValidationProtocol(tool, storage, tests, functions);
            using (var protocol = System.IO.Compression.ZipFile.OpenRead(Path.Combine(folder, "Protocol.docx")))
            {
                Assert.NotNull(protocol.GetEntry("word/document.xml"));
            }
            Directory.Delete(folder, true);
        }
    }
}

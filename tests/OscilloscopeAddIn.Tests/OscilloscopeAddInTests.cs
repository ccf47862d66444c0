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
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;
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

        // The 8400's division formula, picked for a channel as the channel list does it, opens in the calculation
        // dialog with its operator shown.
        [Fact]
        public void ADivisionFormulaOpensInTheCalculationDialog()
        {
            var view = OpenOscilloscope(StartAddInManager(), DeviceOfType("E84AVSCE1534"));
            var tool = view.ToolBase;
            var formula = (IMathSignalSource)tool.DeviceFacade.GetSignalSourceCollection("Formulae", false).OfType<IMathSignalSource>().Single(s => s.Operator == MathOperator.Division).Clone();
            formula.ParentChannel = view.GraphView.Oscillogram.Channels.First();
            var dialog = tool.ViewFactory.CreateView<IMathChannelConfigurationView>(tool);
            dialog.MathSignalSource = formula;
            Assert.Equal(MathOperator.Division, dialog.Operator);
        }

        /// <summary>
        /// A device with the safety module: its parameter 0xF980:2, and the other parameters given, read as the
        /// parameter managers give them.
        /// </summary>
        private static IDevice DeviceWithSafetyModule(params (int Index, int SubIndex, int Value)[] values)
        {
            var device = DeviceOfType("690750AB");
            var indexParameters = new Mock<IIndexParameterManager>();
            var parameters = new Mock<IParameterManager>();
            foreach (var (index, subIndex, value) in values.Concat(new[] { (0xF980, 2, 1) }))
            {
                var parameter = Mock.Of<IIndexParameter>();
                indexParameters.Setup(m => m.GetIndexParameter(device, index, subIndex)).Returns(parameter);
                parameters.Setup(m => m.GetParameter(device, new IndexId(index, subIndex))).Returns(parameter);
                parameters.Setup(m => m.Read(parameter)).Returns(Mock.Of<IParameterResult>(r => r.ParameterValue == Mock.Of<IParameterValue>(v => v.Value == (object)value)));
            }
            SystemManager.RegisterInstance(indexParameters.Object);
            SystemManager.RegisterInstance(parameters.Object);
            return device;
        }

        /// <summary>The button of a safety view's button row that bears the text.</summary>
        private static Button ButtonOf(Control view, string text)
        {
            return view.Controls.OfType<FlowLayoutPanel>().SelectMany(row => row.Controls.OfType<Button>()).Single(button => button.Text == text);
        }

        // The i750 tool offers the safety validation, with its views, for a device with the safety module, and not
        // for one without; the view factory shares one printer view.
        [Fact]
        public void SafetyValidationIsOfferedForADeviceWithTheSafetyModule()
        {
            var addInManager = StartAddInManager();
            var tool = OpenOscilloscope(addInManager, DeviceWithSafetyModule()).ToolBase;

            Assert.True(tool.FrameSafetyValidationFactory.CreateSafetyValidation().IsSafetyValidationSupported);
            Assert.True(tool.DeviceFacade.IsSafetyValidationSupportedByDevice);
            Assert.NotNull(tool.ViewFactory.CreateView<ISafetyNotesDangerView>(tool));
            Assert.NotNull(tool.ViewFactory.CreateView<ISelectFunctionTests>(tool));
            Assert.Same(tool.ViewFactory.CreateView<IPrinterView>(tool), tool.ViewFactory.CreateView<IPrinterView>(tool));

            Assert.False(OpenOscilloscope(addInManager, DeviceOfType("690750AC")).ToolBase.DeviceFacade.IsSafetyValidationSupportedByDevice);
        }

        // The parameter upload reads the safety configuration's .epc file: its parameters' addresses for the safety
        // functions, and their values, by address, for the safety parameter storage; the device's folder becomes the
        // active one.
        [Fact]
        public void ParameterUploadReadsTheEpcFile()
        {
            var tool = OpenOscilloscope(StartAddInManager(), DeviceWithSafetyModule()).ToolBase;
            var validation = tool.FrameSafetyValidationFactory.CreateSafetyValidation();
            byte[] epc = System.Text.Encoding.UTF8.GetBytes("<EPC><Parameter Index=\"0x2824\" SubIndex=\"1\" Value=\"3\"/><Parameter Index=\"10370\" SubIndex=\"3\" Value=\"1.5\"/></EPC>");

            var addresses = validation.GetAddressListFromEpcFile(epc, tool).Cast<IIndexAddress>().ToList();
            Assert.Equal(new[] { (0x2824, 1), (10370, 3) }, addresses.Select(a => (a.Index, a.SubIndex)));

            string file = Path.Combine(Path.GetTempPath(), "OscilloscopeAddInTests.epc");
            File.WriteAllBytes(file, epc);
            var upload = (Lanrovel.Oscilloscope2.SafetyValidation.Views.ParameterUploadView)tool.ViewFactory.CreateView<IParameterUploadView>(tool);
            upload.DeviceFolderName = "OscilloscopeAddInTests";
            upload.EpcFileName = file;
            upload.Upload();
            var storage = tool.ModelFactory.CreateSafetyParameterValueStorage(tool, upload.OverallEpcFileHashTable);

            Assert.Equal(3, storage.GetNumericValue(addresses[0]).ToInt64());
            Assert.Equal(1.5, storage.GetNumericValue(addresses[1]).ToDouble());
            Assert.Empty(upload.BinFileHashTable);
            Assert.Equal(Path.Combine(validation.SafetyValidationOutputFolderPath, "OscilloscopeAddInTests"), validation.ActiveDeviceSafetyValidationOutputFolderPath);
            Directory.Delete(validation.ActiveDeviceSafetyValidationOutputFolderPath, true);
            File.Delete(file);
        }

        // A test's verdict keeps the device's values of its function's .epc parameters in a .gdc file: each read from
        // the device, handed to the parameter file manager's GDC writer.
        [Fact]
        public void TheEpcParametersValuesAreWrittenToAGdcFile()
        {
            var addInManager = StartAddInManager();
            var device = DeviceWithSafetyModule((0x2824, 1, 3));
            var writer = Mock.Of<Lanrovel.Engineering.ParameterFileManager.Contracts.Services.IParameterSetWriter>();
            var fileManager = new Mock<Lanrovel.Engineering.ParameterFileManager.Contracts.Services.IParameterFileManager>();
            fileManager.Setup(m => m.GetParameterSetWriter(Lanrovel.Engineering.ParameterFileManager.Contracts.Model.ParameterSetFileFormat.Gdc)).Returns(writer);
            SystemManager.RegisterInstance(fileManager.Object);
            var tool = OpenOscilloscope(addInManager, device).ToolBase;
            var validation = tool.FrameSafetyValidationFactory.CreateSafetyValidation();
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), "STO OK.gdc"));

            var addresses = validation.GetAddressListFromEpcFile(System.Text.Encoding.UTF8.GetBytes("<EPC><Parameter Index=\"0x2824\" SubIndex=\"1\" Value=\"3\"/></EPC>"), tool);
            validation.CreateGdcFileForParametersInEpcFile(addresses, device, file);

            fileManager.Verify(m => m.WriteParameterFile(writer, file, device, It.Is<System.Collections.Generic.IEnumerable<IParameterValue>>(values => values.Single().Value.Equals(3))));
        }

        // A file that is no .epc document, or names a parameter by no number, is refused.
        [Fact]
        public void ABadEpcFileIsRefused()
        {
            var tool = OpenOscilloscope(StartAddInManager(), DeviceWithSafetyModule()).ToolBase;
            var validation = tool.FrameSafetyValidationFactory.CreateSafetyValidation();

            Assert.Throws<System.Xml.XmlException>(() => validation.GetAddressListFromEpcFile(System.Text.Encoding.UTF8.GetBytes("Id0=10370.3;1"), tool));
            Assert.Throws<InvalidDataException>(() => validation.GetAddressListFromEpcFile(System.Text.Encoding.UTF8.GetBytes("<EPC><Parameter Index=\"SLS\" SubIndex=\"1\"/></EPC>"), tool));
        }

        // The tool bar's "create protocol" job: the device data taken in the device data view are kept in the device's
        // folder, and the tool's safety validation writes the protocol from the embedded Word template with them and
        // the machine data kept there; without the machine data it fails and writes none.
        [Fact]
        public void SafetyValidationWritesTheProtocolWithTheDeviceData()
        {
            var tool = OpenOscilloscope(StartAddInManager(), DeviceWithSafetyModule()).ToolBase;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            string folder = Path.Combine(Path.GetTempPath(), "OscilloscopeAddInTests.Safety");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            Directory.CreateDirectory(folder);
            var validation = tool.FrameSafetyValidationFactory.CreateSafetyValidation();
            validation.ActiveDeviceSafetyValidationOutputFolderPath = folder;

            var deviceDataView = (Lanrovel.Oscilloscope2.SafetyValidation.Views.SafetyDeviceDataView)tool.ViewFactory.CreateView<ISafetyDeviceDataView>(tool);
            var dialog = new Mock<IViewContainerPopupDialogExtended>();
            deviceDataView.ParentDialog = dialog.Object;
            deviceDataView.Initialize();
            deviceDataView.Data.AcceptanceTestNo = "AT-17";
            deviceDataView.Data.CarriedOutBy = "J. Doe";
            var window = new Form();
            window.Controls.Add(deviceDataView);
            window.Show();
            ButtonOf(deviceDataView, "Continue").PerformClick();
            dialog.Verify(d => d.Commit());
            Assert.Equal("AT-17", validation.GetDeviceData().AcceptanceTestNo);

            var storage = new Mock<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyParameterValueStorage>().Object;
            var tests = new System.Collections.Generic.List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyTest>();
            var functions = new System.Collections.Generic.List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyFunction>();
            Assert.Throws<FileNotFoundException>(() => validation.CreateSafetyValidationProtocol(tool, storage, tests, functions));
            Assert.False(File.Exists(Path.Combine(folder, "Protocol.docx")));

            File.WriteAllText(Path.Combine(folder, "MachineData.xml"), "<MachineData><Machine>Press 4</Machine></MachineData>");
            validation.CreateSafetyValidationProtocol(tool, storage, tests, functions);
            using (var protocol = System.IO.Compression.ZipFile.OpenRead(Path.Combine(folder, "Protocol.docx")))
            using (var reader = new StreamReader(protocol.GetEntry("word/document.xml").Open()))
            {
                string document = reader.ReadToEnd();
                Assert.Contains(">AT-17<", document);
                Assert.Contains(">J. Doe<", document);
                Assert.Contains(">Press 4<", document);
                Assert.DoesNotContain("{P1", document);
            }
            window.Close();
            Directory.Delete(folder, true);
        }

        // The motor activation of a test with manual movement runs the drive's test movement with the revolutions
        // and speed set in the device.
        [Fact]
        public void MotorActivationRunsTheTestMovementWithTheDevicesSettings()
        {
            var addInManager = StartAddInManager();
            var device = DeviceWithSafetyModule((0x2921, 2, 5), (0x2921, 3, 300));
            var movement = new Mock<ITestMovement>();
            SystemManager.RegisterInstance(Mock.Of<IDeviceStrategyManager>(m => m.GetStrategy<ITestMovement>(device) == movement.Object));
            var tool = OpenOscilloscope(addInManager, device).ToolBase;

            var view = (Lanrovel.Oscilloscope2.SafetyValidation.Views.MotorActivationView)tool.ViewFactory.CreateView<IMotorActivationView>(tool);
            view.SafetyTest = Mock.Of<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyTest>(t => t.IsManualMovementEnabled);
            view.Initialize();
            view.StartMotor();

            movement.Verify(m => m.Initialize(-1));
            movement.Verify(m => m.SetRevolutions(5));
            movement.Verify(m => m.SetConfiguredSpeed(300));
            view.OnClose();
        }

        // A run condition that fails takes the motor activation out of ready to run, and it stays out, whatever other
        // precondition the drive reports, until the run conditions are met again.
        [Fact]
        public void MotorActivationStaysOutOfReadyToRunWhileItsRunConditionsFail()
        {
            var addInManager = StartAddInManager();
            var device = DeviceWithSafetyModule();
            var movement = new Mock<ITestMovement>();
            SystemManager.RegisterInstance(Mock.Of<IDeviceStrategyManager>(m => m.GetStrategy<ITestMovement>(device) == movement.Object));
            var controller = new Lanrovel.Oscilloscope2.SafetyValidation.MotorActivationController(OpenOscilloscope(addInManager, device).ToolBase);
            var run = System.Guid.NewGuid();
            System.Action<PreconditionType, System.Guid, bool> report = (type, id, ok) => movement.Raise(m => m.PreconditionChanged += null, new PreconditionChangedEventArgs(id, type, null, ok, null));

            report(PreconditionType.TestMovement, run, true);
            Assert.Equal(DeviceOperationMode.ReadyToRun, controller.OperationMode);
            report(PreconditionType.TestMovement, run, false);
            Assert.Equal(DeviceOperationMode.RunningConditionCheck, controller.OperationMode);

            report(PreconditionType.Connect, System.Guid.NewGuid(), true);
            Assert.Equal(DeviceOperationMode.RunningConditionCheck, controller.OperationMode);
        }

        // The test selection lists the tests, those that cannot be selected hidden while the tool's validation keeps
        // them hidden, and hands on the test chosen.
        [Fact]
        public void TestSelectionHandsOnTheChosenTest()
        {
            var tool = OpenOscilloscope(StartAddInManager(), DeviceWithSafetyModule()).ToolBase;
            tool.FrameSafetyValidationFactory.CreateSafetyValidation().HideUnselectableTestsState = true;
            var sto = Mock.Of<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyTest>(t => t.IsTestSelectable && t.TestNameForDialog == "STO");
            var ss1 = Mock.Of<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyTest>(t => t.TestNameForDialog == "SS1");
            var view = (Lanrovel.Oscilloscope2.SafetyValidation.Views.SelectFunctionTestsView)tool.ViewFactory.CreateView<ISelectFunctionTests>(tool);
            var dialog = new Mock<IViewContainerPopupDialogExtended>();
            view.ParentDialog = dialog.Object;
            view.SafetyTests = new System.Collections.Generic.List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyTest> { ss1, sto };
            view.Initialize();
            var window = new Form();
            window.Controls.Add(view);
            window.Show();

            Assert.Equal(new[] { sto }, view.TestList.Items.Cast<object>());
            view.TestList.SelectedItem = sto;
            ButtonOf(view, "Start test").PerformClick();

            Assert.Same(sto, view.SelectedSafetyTest);
            Assert.False(view.IsToCreateProtocol);
            dialog.Verify(d => d.Commit());
            window.Close();
        }
    }
}

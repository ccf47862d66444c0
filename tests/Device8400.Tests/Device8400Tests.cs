/*
 * Runs the 8400 add-in's function extensions, transfers, strategies, diagnosis pages and logbook
 * readers against a SystemManager whose services are Moq doubles registered once in the static
 * constructor. Each test makes device doubles through Device, which also programs the shared
 * description-manager mock so the code under test sees the chosen encoded type and version. It
 * then sets up the strategy, parameter, configuration or communication mocks that code path asks
 * for, and checks both results and recorded calls. Because the mocks are static, their setups
 * carry over from test to test. Some tests swap the registered connection manager and put a plain
 * double back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DorsaVo;
using Lanrovel.AddIn.Device8400.FunctionExtensions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

// The tests share the one static SystemManager, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Device8400.Tests
{
    /// <summary>
    /// The 8400 function strategies as the engineering system hands them a device: the services
    /// they take from the SystemManager are Moq doubles (the parameter, description, strategy and
    /// configuration services are other parts), registered once.
    /// </summary>
    public class Device8400Tests
    {
        /// <summary>
        /// Tests make GetValue answer from a table of stored reset choices, then verify that
        /// SetValue wrote the choices back to user storage.
        /// </summary>
        private static readonly Mock<IConfiguration> Configuration = new Mock<IConfiguration>();
        /// <summary>
        /// Device adds a GetDescription setup for each new device reference, so each device double
        /// carries its own encoded type and version.
        /// </summary>
        private static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        /// <summary>
        /// Registered twice in the static constructor, once as IParameterManager and once under its
        /// own interface, so code asking for either service gets this one double.
        /// </summary>
        private static readonly Mock<ICodeParameterManager> ParameterManager = new Mock<ICodeParameterManager>();
        /// <summary>
        /// Tests program GetStrategy&lt;T&gt; per device. A strategy with no setup comes back as
        /// the loose mock's default, so the code under test sees no strategy.
        /// </summary>
        private static readonly Mock<IDeviceStrategyManager> StrategyManager = new Mock<IDeviceStrategyManager>();
        /// <summary>
        /// Registered without setups, so every member returns Moq's default value.
        /// </summary>
        private static readonly Mock<IControllerState> ControllerState = new Mock<IControllerState>();
        /// <summary>
        /// GetLxd is set up per device or module to hand out real LXD objects built in the test,
        /// such as error lists, identities and module encoded types.
        /// </summary>
        private static readonly Mock<ILxdDescriptionManager> LxdDescriptionManager = new Mock<ILxdDescriptionManager>();
        /// <summary>
        /// Only the PROFINET test programs this, by replacing the module list of its device twice.
        /// </summary>
        private static readonly Mock<IDeviceModuleManager> DeviceModuleManager = new Mock<IDeviceModuleManager>();

        /// <summary>
        /// Runs once, before the first test. The add-in manager module is added to the list that
        /// Initialize returns before Startup, and the doubles are registered only after Startup.
        /// </summary>
        static Device8400Tests()
        {
            SystemManager.Initialize().Add(new Lanrovel.Implementations.AddInManagement.AddInManagerModule());
            SystemManager.Startup();
            SystemManager.RegisterInstance(Configuration.Object);
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance<IParameterManager>(ParameterManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(StrategyManager.Object);
            SystemManager.RegisterInstance(ControllerState.Object);
            SystemManager.RegisterInstance(LxdDescriptionManager.Object);
            SystemManager.RegisterInstance(DeviceModuleManager.Object);
            // The connection and action managers have no setups here. Tests that need a connected
            // device register a connection manager double of their own and later register a plain
            // one again.
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>());
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.Action.Contracts.Services.IActionManager>());
        }

        /// <summary>
        /// Each call creates a new Mock&lt;IDevice&gt;, so every device is a distinct reference and
        /// matches only its own GetDescription setup. Setups for earlier devices stay on the shared
        /// mock.
        /// </summary>
        private static IDevice Device(string encodedType, string version = "1.0")
        {
            IDevice device = new Mock<IDevice>().Object;
            var identity = Mock.Of<IDescriptionIdentity>(i => i.EncodedType == encodedType && i.Version == new Version(version));
            // Moq compares the device argument by equality, and a mock object's default equality
            // is by reference.
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity == identity));
            return device;
        }

        /// <summary>
        /// Option carries an allowed-value list where a test needs one. A code parameter built here
        /// also serves where an IParameter is expected.
        /// </summary>
        private static ICodeParameter Parameter(int code, int subCode, object option = null) =>
            Mock.Of<ICodeParameter>(p => p.Code == code && p.SubCode == subCode && p.Option == option);

        // Reset device: the options panel starts from the stored choices, the transfer runs the
        // chosen steps only (here: delete the logbook), and the choices are stored back. A Motec
        // device gets the Motec panel.
        [Fact]
        public void FactorySettingsResetRunsTheStoredOptionsAndStoresThem()
        {
            // Of the three stored reset choices, only deleting the logbook is turned on.
            var stored = new Dictionary<string, bool> { ["ResetDeviceResetParameterSet8400"] = false, ["ResetDeviceDeleteLogbook8400"] = true, ["ResetDeviceCanResetNode8400"] = false };
            // Keys found in the table give the stored choice. Any other key gives the default the
            // caller passed in.
            Configuration.Setup(c => c.GetValue(It.IsAny<string>(), It.IsAny<bool>())).Returns((string key, bool value) => stored.TryGetValue(key, out bool s) ? s : value);
            IDevice device = Device("E84AFGSC");
            var logbook = new Mock<ILogbookStrategy>();
            // The logbook strategy can delete, and its DeleteLogbook result reports no error, so
            // that step succeeds.
            logbook.Setup(l => l.CanDeleteLogbook).Returns(true);
            logbook.Setup(l => l.DeleteLogbook()).Returns(Mock.Of<IResult<bool>>(r => r.HasError == false));
            StrategyManager.Setup(m => m.GetStrategy<ILogbookStrategy>(device)).Returns(logbook.Object);
            var extension = new FactorySettingsFunctionExtension8400 { Context = device };

            // The panel comes from a property, and its type depends on the encoded type of the
            // Context device.
            Assert.IsType<ResetOptionsControl8400>(extension.GetResetOptionControl);
            // The transfer is used through ITransfer so the test can run it and read its State.
            var transfer = (ITransfer)extension.GetFactorySettingsTransfer(device);
            var handler = new Mock<ITransferMessageHandler>();
            transfer.Execute(handler.Object);

            // The disabled parameter-set reset never asks for the default-setting strategy. The
            // one message sent without the error flag comes from the only step that ran.
            logbook.Verify(l => l.DeleteLogbook(), Times.Once);
            StrategyManager.Verify(m => m.GetStrategy<Lanrovel.Engineering.FactorySettings.Contracts.Strategies.ISetLanrovelDefaultSetting>(device), Times.Never);
            handler.Verify(h => h.NotifyMessage(transfer, It.IsAny<string>(), false), Times.Once);
            Assert.Equal(TransferState.Successful, transfer.State);
            // Both the enabled and the disabled choices are written to user storage after the run.
            Configuration.Verify(c => c.SetValue(StorageOption.User, "ResetDeviceDeleteLogbook8400", true));
            Configuration.Verify(c => c.SetValue(StorageOption.User, "ResetDeviceResetParameterSet8400", false));

            // A new extension is built for a second device so the panel choice can be checked
            // against that device's encoded type.
            Assert.IsType<ResetOptionsControl8400Motec>(new FactorySettingsFunctionExtension8400 { Context = Device("E84DFGVx") }.GetResetOptionControl);
        }

        // Reset with only "remove protection" chosen: the transfer ends Successful, not still Running.
        [Fact]
        public void FactorySettingsResetWithOnlyProtectionRemovalEndsSuccessful()
        {
            // The transfer is built directly, without the extension, and gets a new device that
            // has no strategy setups.
            var transfer = new FactorySettingsTransfer8400 { Device = Device("E84AFGSC"), ResetOptionSelections = new ResetOptionSelection8400 { RemoveProtection = true } };

            transfer.Execute(new Mock<ITransferMessageHandler>().Object);

            // With every other selection left at its default, removing protection alone must still
            // move the transfer to Successful.
            Assert.Equal(TransferState.Successful, transfer.State);
        }

        // Reset a BaseLine device: its own panel and stored choices; a device whose strategy cannot
        // load the factory setting fails the transfer before any later step.
        [Fact]
        public void BaselineResetStopsWhenTheFactorySettingCannotBeLoaded()
        {
            // GetValue returns false for the save-after-loading key and the caller's default for
            // any other key, since the expression is key != X && value.
            Configuration.Setup(c => c.GetValue(It.IsAny<string>(), It.IsAny<bool>())).Returns((string key, bool value) => key != "ResetDeviceSaveParameterSet8400Base" && value);
            IDevice device = Device("E84AFGBx");
            // The default-setting strategy reports that it cannot load the factory setting. That
            // is the first step that fails.
            StrategyManager.Setup(m => m.GetStrategy<Lanrovel.Engineering.FactorySettings.Contracts.Strategies.ISetLanrovelDefaultSetting>(device))
                .Returns(Mock.Of<Lanrovel.Engineering.FactorySettings.Contracts.Strategies.ISetLanrovelDefaultSetting>(s => s.CanSetLanrovelDefaultSetting == false));
            var extension = new FactorySettingsFunctionExtension8400Baseline { Context = device };

            Assert.IsType<ResetOptionsControl8400Baseline>(extension.GetResetOptionControl);
            var transfer = (ITransfer)extension.GetFactorySettingsTransfer(device);
            var handler = new Mock<ITransferMessageHandler>();
            transfer.Execute(handler.Object);

            // Failure is reported once through NotifyError, and the logbook strategy is never
            // requested, so no later step started.
            Assert.Equal(TransferState.Failed, transfer.State);
            handler.Verify(h => h.NotifyError(transfer, It.IsAny<string>()), Times.Once);
            StrategyManager.Verify(m => m.GetStrategy<ILogbookStrategy>(device), Times.Never);
            // The choices are stored even though the transfer failed.
            Configuration.Verify(c => c.SetValue(StorageOption.User, "ResetDeviceLoadDefaultSettings8400Base", true));
        }

        // Reset a BaseLine device with only "save after loading" chosen: a save the device refuses
        // fails the transfer.
        [Fact]
        public void BaselineResetFailsWhenTheParameterSetIsNotSaved()
        {
            IDevice device = Device("E84AFGBx");
            // CanSaveParameterSet is true, but SaveParameterSet has no setup, so the loose mock
            // returns its type's default. The transfer treats that as a refused save.
            var save = new Mock<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet>();
            save.Setup(s => s.CanSaveParameterSet).Returns(true);
            StrategyManager.Setup(m => m.GetStrategy<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet>(device)).Returns(save.Object);
            // Only the save selection is on, so the save is the only step whose result decides
            // State.
            var transfer = new FactorySettingsTransfer8400Baseline { Device = device, ResetOptionSelections = new ResetOptionSelection8400Baseline { SaveParameterSetAfterLoading = true } };

            transfer.Execute(new Mock<ITransferMessageHandler>().Object);

            save.Verify(s => s.SaveParameterSet(transfer), Times.Once);
            Assert.Equal(TransferState.Failed, transfer.State);
        }

        // Reset error: writes 1 to C2/19; a device without that parameter is not reset.
        [Fact]
        public void ResetErrorWritesTheResetCodeOrFailsWithoutIt()
        {
            IDevice device = Device("E84AFGSC");
            // The reset parameter is C2/19. CreateParameterValue is matched only for the exact
            // byte 1, so any other value would get no parameter value from the mock.
            ICodeParameter reset = Parameter(2, 19);
            IParameterValue one = Mock.Of<IParameterValue>();
            ParameterManager.Setup(m => m.GetCodeParameter(device, 2, 19)).Returns(reset);
            ParameterManager.Setup(m => m.CreateParameterValue(reset, null, (byte)1)).Returns(one);
            // The write result reports no error, and that is what lets ResetError return true.
            ParameterManager.Setup(m => m.Write(one)).Returns(Mock.Of<IParameterResult>(r => r.HasError == false));

            var strategy = new ResetErrorStrategy { Context = device };
            // The strategy reports axis 1 for this device.
            Assert.Equal(1, strategy.GetAxis(device));
            Assert.True(strategy.ResetError(device, 1));
            ParameterManager.Verify(m => m.Write(one), Times.Once);
            // A new device has no GetCodeParameter setup, so the lookup returns null and
            // ResetError returns false instead of throwing.
            Assert.False(strategy.ResetError(Device("E84AFGSC"), 1));
        }

        // Motor commissioning: the user is asked about I²xt monitoring only where C606/0 exists;
        // the preset value of C606/0 is then left out and the user's choice written instead.
        [Fact]
        public void I2xtMonitoringIsAskedWhereTheParameterExistsAndTheChoiceReplacesThePreset()
        {
            IDevice withMonitoring = Device("E84DFGVx");
            IDevice without = Device("E84AFGSC");
            var allowed = Mock.Of<IAllowedValueList>();
            IParameter monitoring = Parameter(606, 0, allowed);
            // The predicate casts the id to CodeId and matches code 606 on this device only. The
            // other device gets null from GetParameter.
            ParameterManager.Setup(m => m.GetParameter(withMonitoring, It.Is<ParameterId>(id => ((CodeId)id).Code == 606))).Returns(monitoring);

            // The allowed-value list the extension hands back is the same instance that was stored
            // as the parameter's Option.
            Assert.True(new MotorMonitoringExtension { Context = withMonitoring }.UserMustDecideAboutI2XtMonitoring());
            Assert.Same(allowed, new MotorMonitoringExtension { Context = withMonitoring }.GetAllowedValueListOfI2XtMonitoringParameter());
            Assert.False(new MotorMonitoringExtension { Context = without }.UserMustDecideAboutI2XtMonitoring());

            var presets = new MotorCommissioningWithPresetValuesExtension();
            var choice = new MonitoringUserInput { UserSelectionI2XtMonitoring = Mock.Of<IParameterValue>() };
            // C606/0 is ignored only when the input holds a user selection. Another code, or an
            // input without a selection, keeps its preset.
            Assert.True(presets.IgnoreParameterValue(new CodeId(606, 0), choice));
            Assert.False(presets.IgnoreParameterValue(new CodeId(607, 0), choice));
            Assert.False(presets.IgnoreParameterValue(new CodeId(606, 0), new MonitoringUserInput()));
            // With a selection, the extra settings are that one value. Without one, the result is
            // null, not an empty sequence.
            Assert.Same(choice.UserSelectionI2XtMonitoring, presets.GetAdditionalMotorMonitoringSettings(choice).Single());
            Assert.Null(presets.GetAdditionalMotorMonitoringSettings(new MonitoringUserInput()));
        }

        // Motor commissioning: the motor parameter set C6/0 is chosen from the motor kind (second
        // letter of its product info) and the device line; a value the list lacks becomes 6.
        [Fact]
        public void MotorParameterSetIsChosenFromMotorKindAndDeviceLine()
        {
            var motor = new LXDMotor(null);
            // The product info text is set on a real LXD motor identity, and the test depends on
            // the motor kind read from it.
            motor.CreateChild<LXDMotorIdentity>().CreateChild<LXDLocalizedElement>(LXDMotorIdentity.LXD_PRODUCTINFOTEXT).CDATA = "MSSMA";
            var description = Mock.Of<IMotorDescription>(d => d.LxdMotor == motor);
            // Each call makes a new value double, so the dictionary below holds three distinct
            // keys even if two numbers were equal.
            IParameterValue Value(int value)
            {
                return Mock.Of<IParameterValue>(v => v.Value == (object)value);
            }

            // The allowed values of C6/0 are 1, 3 and 6, keyed by value doubles and given as text.
            var values = new Dictionary<IParameterValue, string> { [Value(1)] = "1", [Value(3)] = "3", [Value(6)] = "6" };
            var allowed = Mock.Of<IAllowedValueList>(l => l.AllowedValues == values);
            ICodeParameter parameterSet = Parameter(6, 0, allowed);
            // The preset of C6/0 is 2, which the extension then revises.
            IParameterValue preset = Mock.Of<IParameterValue>(v => v.Parameter == parameterSet && v.Value == (object)2);
            // Parse accepts any text and answers with a successful result holding a new value of
            // int.Parse(text). Text that is not a number would throw inside the callback.
            ParameterManager.Setup(m => m.Parse(parameterSet, It.IsAny<string>(), It.IsAny<IFormatProvider>()))
                .Returns((IParameter p, string text, IFormatProvider f) =>
                {
                    IParameterValue parsed = Value(int.Parse(text));
                    return Mock.Of<IParseResult>(r => r.Successful && r.Value == parsed);
                });
            var presets = new MotorCommissioningWithPresetValuesExtension();

            // The same preset 2 and motor give 1, 3, 3 and 6 on the four device types, so the
            // device line picks the number.
            Assert.Equal(1, presets.ReviseParameterPresetValue(preset, Device("E84AFGTx"), description).Value);
            Assert.Equal(3, presets.ReviseParameterPresetValue(preset, Device("E84AFGHC"), description).Value);
            Assert.Equal(3, presets.ReviseParameterPresetValue(preset, Device("E84DFGVx"), description).Value);
            Assert.Equal(6, presets.ReviseParameterPresetValue(preset, Device("E84AFGBx"), description).Value);
            var asynchronous = new LXDMotor(null);
            asynchronous.CreateChild<LXDMotorIdentity>().CreateChild<LXDLocalizedElement>(LXDMotorIdentity.LXD_PRODUCTINFOTEXT).CDATA = "MASMA";
            // On the device that gave 3 with the first motor, the motor whose product info reads
            // "MASMA" gives 6.
            Assert.Equal(6, presets.ReviseParameterPresetValue(preset, Device("E84AFGHC"), Mock.Of<IMotorDescription>(d => d.LxdMotor == asynchronous)).Value);
            // A value of any other parameter, here C7/0, is handed back as the same instance.
            IParameterValue other = Mock.Of<IParameterValue>(v => v.Parameter == Parameter(7, 0, allowed));
            Assert.Same(other, presets.ReviseParameterPresetValue(other, Device("E84AFGTx"), description));
        }

        // Feedback commissioning: State, High and Top Line support it always, Motec from V2.0 on.
        [Fact]
        public void FeedbackCommissioningIsSupportedByTheLinesAndByMotecFromVersionTwo()
        {
            var extension = new FeedbackCommissioningExtension();
            // The devices without a version use the default "1.0".
            Assert.True(extension.FeedbackSupported(Device("E84AFGSC")));
            Assert.True(extension.FeedbackSupported(Device("E84DFGVx", "2.0.0.0")));
            Assert.False(extension.FeedbackSupported(Device("E84DFGVx", "1.9")));
            Assert.False(extension.FeedbackSupported(Device("E84AFGBx")));
        }

        // Application files: the PROFINET name check is demanded when a module is an 8400
        // PROFINET module (an "R" at the eighth place of its encoded type).
        [Fact]
        public void ProfinetNameCheckIsRequiredForAProfinetModule()
        {
            IDevice device = Device("E84AFGTx");
            // Builds a module double whose LXD identity carries the given encoded type and
            // registers that LXD with the shared LXD mock.
            IDeviceModule Module(string encodedType)
            {
                var lxd = new LXDDeviceModule(null);
                lxd.CreateChild<LXDIdentity>().CreateChild<LXDLanrovelSoftwareIdentification>().EncodedType = encodedType;
                IDeviceModule module = Mock.Of<IDeviceModule>();
                LxdDescriptionManager.Setup(m => m.GetLxd(module)).Returns(lxd);
                return module;
            }

            var extension = new ApplicationFilesTransferExtension { Device = device };
            // In "E84AYCER" the eighth character is 'R', so one matching module is enough, while
            // "E84AYCPx" has 'x' there.
            DeviceModuleManager.Setup(m => m.GetDeviceModules(device)).Returns(new[] { Module("E84AYCPx"), Module("E84AYCER") });
            // The property is read again after the module list changes, and it follows the new
            // setup.
            Assert.True(extension.ProfinetNameCheckRequired);
            // A lowercase 'r' does not match, and the seven-character "E84AYCE" yields false
            // without error.
            DeviceModuleManager.Setup(m => m.GetDeviceModules(device)).Returns(new[] { Module("E84AYCEr"), Module("E84AYCE") });
            Assert.False(extension.ProfinetNameCheckRequired);
            Assert.False(extension.HasApplicationCredit);
        }

        // Device application upload: the transfer reads the parameter set through the device's upload strategy (a
        // drive without GCI connection has no safety data to fetch), the upload writes the code values, the identity
        // and the device password file into a device application file (real builder, 439). Only 8400 drives other
        // than the E84DTGEC can upload.
        [Fact]
        public void UploadWritesTheCodeValuesAndTheDevicePasswordIntoADeviceApplicationFile()
        {
            // SystemManager is started again with the device application builder module, so the
            // file builder used below is a real service, not a double.
            SystemManager.Initialize().Add(new Lanrovel.Implementations.DeviceApplicationBuilder.DeviceApplicationBuilderModule());
            SystemManager.Startup();
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.Password.Contracts.Services.IPasswordManager>());
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.GciManager.Contracts.Services.IGciManager>());
            // Every element gets the same Ethernet connection double, with a fixed channel id.
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>(m =>
                m.GetConnection(It.IsAny<Lanrovel.Model.ProjectManager.IConnectableElement>()) == Mock.Of<Lanrovel.Engineering.Communication.Contracts.Model.IConnection>(c => c.Id == "Ethernet" && c.Channel.Id == "192.168.0.0")));
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.ApplicationController.Contracts.Services.IApplicationController>(a => a.ApplicationName == "Engineer" && a.ApplicationVersion == new Version(2, 1)));
            IDevice device = Device("E84AVSCE");
            var lxd = new LXDDevice(null);
            lxd.CreateChild<LXDIdentity>().CreateChild<LXDLanrovelSoftwareIdentification>().EncodedType = "E84AVSCE";
            // The device's LXD version is given as a dotted four-part string.
            lxd.Identity.LanrovelSoftwareIdentification.Version = "02.03.00.01";
            LxdDescriptionManager.Setup(m => m.GetLxd(device)).Returns(lxd);
            // The upload strategy offers an upload that returns a single value, C11/0 = 1500u, for
            // any notification.
            var upload = Mock.Of<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.IParameterSetUpload>(u => u.HasParameterSetUpload == true &&
                u.UploadParameterSet(It.IsAny<Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade.IParameterSetTransferNotification>()) ==
                new ReadOnlyCollection<IParameterValue>(new[] { Mock.Of<IParameterValue>(v => v.Parameter == Parameter(11, 0, null) && v.Value == (object)1500u) }));
            StrategyManager.Setup(m => m.GetStrategy<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.IParameterSetUpload>(device)).Returns(upload);
            var extension = new DeviceApplicationUpload { Context = device };

            // The E84DTGEC is refused through the same call, and its info text is not checked.
            Assert.True(extension.CanUploadDeviceApplication(device, out string info));
            Assert.False(extension.CanUploadDeviceApplication(Device("E84DTGEC"), out info));
            var transfer = (Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers.DeviceApplicationUploadTransfer)extension.GetDeviceApplicationUploadTransfer(device);
            transfer.Execute(Mock.Of<ITransferMessageHandler>());
            Assert.Equal(TransferState.Successful, transfer.State);
            // The GCI manager double has no setups, and the transfer ends with no safety data.
            Assert.Null(transfer.SafetyData);
            transfer.ExportOptions = new Lanrovel.AddIn.Device8400.FunctionExtensions.Export.WriteDeviceApplicationFileOptions { DevicePassword = "4711" };
            // SetWriteOptions receives the transfer with its export options and the list of all
            // transfers.
            Assert.True(extension.SetWriteOptions(transfer, new[] { transfer }, null));
            // A random name in the temp folder with the .lda extension keeps the output file
            // unique.
            var file = new System.IO.FileInfo(System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + ".lda"));
            extension.WriteDeviceApplicationFile(transfer, file);

            var builder = SystemManager.GetService<Lanrovel.Engineering.DeviceApplication.Contracts.Services.IDeviceApplicationBuilder>();
            // The written file is opened again with the real builder, so the checks read what was
            // actually stored.
            var application = builder.Open(file);
            Assert.Equal("E84AVSCE", application.Parameterset.DeviceEncodedType);
            // The code value comes back as 1500u, so the value keeps its unsigned type through
            // writing and reading.
            Assert.Equal(1500u, builder.ParametersetBuilder.GetParameterValue(application.Parameterset, 11, 0).Value);
            Assert.True(builder.FileExists(application, "UserPar.xml", Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType.General));
            file.Delete();
        }

        // The 8400 add-in, registered with the add-in manager, joins the 8400 function strategy factory to the
        // program: an 8400 gets the 8400 strategies (a BaseLine its own logbook), another device none of them.
        [Fact]
        public void AddInManagerJoinsThe8400StrategiesToTheProgram()
        {
            // The add-in is registered through the add-in manager service that the static
            // constructor's module supplies.
            SystemManager.GetService<Lanrovel.Engineering.AddInManagement.Contracts.Services.IAddInManager>().RegisterAddIn(new Lanrovel.AddIn.Device8400.Device8400AddIn());
            var strategies = SystemManager.FunctionStrategyManager;
            // A TopLine, a BaseLine and a device of another family are built so one registration
            // can be checked on all three.
            IDevice topLine = Device("E84AVTCE"), baseLine = Device("E84AFGBE"), i400 = Device("IOFW52Ax");

            Assert.IsType<MotorThermalSensorCommissioningExtension>(strategies.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(topLine));
            Assert.IsType<LogbookFunctionExtension8400>(strategies.GetFunctionStrategy<ILogbookFunctionExtension>(topLine));
            Assert.IsType<LogbookFunctionExtension8400Baseline>(strategies.GetFunctionStrategy<ILogbookFunctionExtension>(baseLine));
            // A device outside the 8400 family gets null, not an exception.
            Assert.Null(strategies.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(i400));
        }

        // The add-in gives an 8400 its diagnosis tab: a TopLine's I/O terminal button opens the I/O dialog with the
        // HighLine/TopLine terminal page; only a Protec gets the Safety diagnosis button; another device gets no tab.
        [Fact]
        public void DiagnosisTabOpensTheIoPageOfTheDevicesVariant()
        {
            var addInManager = SystemManager.GetService<Lanrovel.Engineering.AddInManagement.Contracts.Services.IAddInManager>();
            var addIn = new Lanrovel.AddIn.Device8400.Device8400AddIn();
            // Several tests register their own add-in instance. Matching on d.AddIn == addIn keeps
            // only this test's descriptions.
            addInManager.RegisterAddIn(addIn);
            IDevice topLine = Device("E84AFGTC"), protec = Device("E84DFGHC");
            // Assert.Single fails unless exactly one description of this add-in has the diagnosis
            // system name, and it returns that description.
            var diagnosis = Assert.Single(addInManager.GetAddInControlDescriptions(topLine), d => d.AddIn == addIn && d.SystemName == "Lanrovel.8400.Diagnosis");
            Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(Device("IOFW52Ax")), d => d.AddIn == addIn);

            // The host form, the TopLine page and the Protec page are disposed when the block
            // ends, even if an assertion fails.
            using (var host = new Form())
            using (var page = (Lanrovel.AddIn.Device8400.DiagnosisControl)addIn.GetControl(diagnosis, topLine))
            using (var protecPage = (Lanrovel.AddIn.Device8400.DiagnosisControl)addIn.GetControl(diagnosis, protec))
            {
                host.Controls.Add(page);
                // The page is shown inside a visible form so its tool strip button can be clicked.
                host.Show();
                Lanrovel.Gui.DiagnosisControl.IDiagnosisMonitorControl shown = null;
                string title = null;
                // Each Tick takes the first open DiagnosisExtensionForm, keeps its control and
                // title, and closes it. Because the timer starts before the click, the form the
                // click opens gets closed even if the click does not return until then.
                var timer = new Timer { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    var opened = Application.OpenForms.OfType<Lanrovel.Gui.DiagnosisControl.DiagnosisExtensionForm>().FirstOrDefault();
                    shown = opened?.DiagnosisControl;
                    title = opened?.Text;
                    opened?.Close();
                };
                timer.Start();
                // Exactly one tool strip must exist and exactly one item must carry the text "I/O
                // terminal", or Single throws.
                page.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(item => item.Text == "I/O terminal").PerformClick();
                // Stopping the timer here matters, because a later Tick with no form open would
                // set shown and title back to null.
                timer.Dispose();

                Assert.IsType<Lanrovel.AddIn.Device8400.IOTabControls.Device8400HighlineToplineIOTabControl>(shown);
                // The page shown is a diagnosis page bound to the clicked TopLine device.
                Assert.Same(topLine, ((Lanrovel.AddIn.Device8400.Device8400DiagnosisPage)shown).Device);
                Assert.Equal("I/O diagnosis", title);
                // The safety button is hidden on the TopLine page and visible on the Protec page.
                Assert.False(page.SafetyDiagnosisVisible);
                Assert.True(protecPage.SafetyDiagnosisVisible);
            }
        }

        // A BaseLine's diagnosis tab offers the Logbook button, which opens the BaseLine logbook page with the device's
        // error texts as its subjects; a TopLine gets no Logbook button.
        [Fact]
        public void DiagnosisTabOpensTheBaseLineLogbookPage()
        {
            var addInManager = SystemManager.GetService<Lanrovel.Engineering.AddInManagement.Contracts.Services.IAddInManager>();
            var addIn = new Lanrovel.AddIn.Device8400.Device8400AddIn();
            addInManager.RegisterAddIn(addIn);
            IDevice baseLine = Device("E84AFGBE");
            var lxd = new LXDDevice(new LXD());
            // The LXD error is created with an error list as its parent, which puts the error text
            // into the LXD the device returns.
            new LXDError(new LXDErrorList(lxd)) { Number = 0x30005, CDATA = "Overvoltage" };
            LxdDescriptionManager.Setup(m => m.GetLxd(baseLine)).Returns(lxd);
            var diagnosis = Assert.Single(addInManager.GetAddInControlDescriptions(baseLine), d => d.AddIn == addIn && d.SystemName == "Lanrovel.8400.Diagnosis");

            using (var host = new Form())
            using (var page = (Lanrovel.AddIn.Device8400.DiagnosisControl)addIn.GetControl(diagnosis, baseLine))
            using (var topLinePage = (Lanrovel.AddIn.Device8400.DiagnosisControl)addIn.GetControl(diagnosis, Device("E84AFGTC")))
            {
                host.Controls.Add(page);
                host.Show();
                Lanrovel.AddIn.Device8400.LogbookBaseline.LogBookControl shown = null;
                // Here Tick takes any open form other than the host and looks for the BaseLine
                // logbook control on it.
                var timer = new Timer { Interval = 300 };
                timer.Tick += (sender, e) =>
                {
                    var opened = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != host);
                    shown = opened?.Controls.OfType<Lanrovel.AddIn.Device8400.LogbookBaseline.LogBookControl>().FirstOrDefault();
                    opened?.Close();
                };
                timer.Start();
                // The try/finally stops the timer even if finding the button or the click throws.
                try
                {
                    page.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(item => item.Text == "Logbook").PerformClick();
                }
                finally
                {
                    timer.Dispose();
                }

                Assert.NotNull(shown);
                // The Logbook button is visible on the BaseLine page and hidden on the TopLine
                // page.
                Assert.True(page.LogbookVisible);
                Assert.False(topLinePage.LogbookVisible);
            }
        }

        // The extras view model: excluding the motor parameters from the saved set keeps the groups excluded before,
        // and a device password typed after the stored one is written to the offline device and marks the application
        // modified.
        [Fact]
        public void ExtrasViewModelKeepsTheOtherExcludedGroupsAndStoresTheTypedPassword()
        {
            IDevice device = Device("E84AVTCE");
            var facade = new Mock<Lanrovel.Engineering.ApplicationLogic.Contracts.Services.IOfflineDeviceFacade>();
            var applications = new Mock<Lanrovel.Engineering.DeviceApplication.Contracts.Services.IDeviceApplicationManager>();
            // The stored password and the excluded communication group are what the view model
            // starts from.
            facade.Setup(m => m.GetDevicePassword(device)).Returns("stored");
            facade.Setup(m => m.GetExcludedParameterGroups(device)).Returns(Lanrovel.Engineering.ApplicationLogic.Contracts.Services.ParameterGroups.CommunicationParameters);
            SystemManager.RegisterInstance(facade.Object);
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.SafetyEditor.Contracts.Services.ISafetyManager>());
            // The facade, the safety manager and the application manager are registered before the
            // view model is built.
            SystemManager.RegisterInstance(applications.Object);
            var viewModel = new Lanrovel.AddIn.Device8400.Extras.Extras8400ViewModel(device);

            viewModel.ExcludeMotorParameter = true;
            viewModel.DevicePassword.Text = "typed";

            // The new flags are the old ones ORed with MotorParameters, so the communication group
            // stays excluded.
            facade.Verify(m => m.SetExcludedParameterGroups(device, Lanrovel.Engineering.ApplicationLogic.Contracts.Services.ParameterGroups.CommunicationParameters | Lanrovel.Engineering.ApplicationLogic.Contracts.Services.ParameterGroups.MotorParameters));
            facade.Verify(m => m.SetDevicePassword(device, "typed"));
            // Typing a password marks the device's application as modified.
            applications.Verify(m => m.SetIsModified(device));
        }

        // The add-in gives an offline 8400 its Extras tab, after the diagnosis tab; an 8400 online gets none. The page's view model
        // (its WPF view does not run here) stores a typed loader password as the safety manager's hash of it.
        [Fact]
        public void ExtrasTabIsOfferedForAnOffline8400AndStoresTheLoaderPasswordHash()
        {
            var addInManager = SystemManager.GetService<Lanrovel.Engineering.AddInManagement.Contracts.Services.IAddInManager>();
            var addIn = new Lanrovel.AddIn.Device8400.Device8400AddIn();
            addInManager.RegisterAddIn(addIn);
            // Both devices have the same encoded type, so only the connection state separates
            // them.
            IDevice offline = Device("E84AVTCE"), online = Device("E84AVTCE");
            var safety = new Mock<Lanrovel.Engineering.SafetyEditor.Contracts.Services.ISafetyManager>();
            // The safety manager maps the typed text to these hash bytes, and the test expects
            // exactly that array to be stored.
            byte[] hash = { 4, 7 };
            safety.Setup(m => m.CalculateSafetyPassword("typed")).Returns(hash);
            SystemManager.RegisterInstance(safety.Object);
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.ApplicationLogic.Contracts.Services.IOfflineDeviceFacade>());
            // Only the online device reports Connected. The offline one gets the loose mock's
            // default state.
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>(
                m => m.GetConnectionState(online) == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected));
            try
            {
                var tabs = addInManager.GetAddInControlDescriptions(offline).Where(d => d.AddIn == addIn).ToList();
                // Sorted by DisplayOrder, the diagnosis tab must come before the extras tab.
                Assert.Equal(new[] { "Lanrovel.8400.Diagnosis", "Lanrovel.8400.Extras" }, tabs.OrderBy(d => d.DisplayOrder).Select(d => d.SystemName));
                Assert.Equal(Lanrovel.Gui.Common.CommonResources.TabPageNameExtras, tabs[1].Text);
                Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(online), d => d.AddIn == addIn && d.SystemName == "Lanrovel.8400.Extras");

                var viewModel = new Lanrovel.AddIn.Device8400.Extras.Extras8400ViewModel(offline);
                viewModel.LoaderPassword.Text = "typed";
                safety.Verify(m => m.SetLoaderPassword(offline, hash));
            }
            finally
            {
                // A plain connection manager is registered again, so later tests do not see the
                // online device as connected.
                SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>());
            }
        }

        // The logbook extension reads the device's logbook in the background through the 8400 logbook reader
        // (entry selected by code 171, read from code 167, up to the empty entry) and hands it on as text lines,
        // the column headers first.
        [Fact]
        public void LogbookExtensionHandsOnTheEntriesAsLines()
        {
            IDevice device = Device("E84AVTCE");
            var lxd = new LXDDevice(new LXD());
            new LXDError(new LXDErrorList(lxd)) { Number = 0x30005, CDATA = "Overvoltage" };
            LxdDescriptionManager.Setup(m => m.GetLxd(device)).Returns(lxd);
            // Three raw entries: two errors, then the all-zero entry that ends the read.
            var entries = new[] { LogbookEntry(0x18030005, 3725), LogbookEntry(0x08030005, 4000), LogbookEntry(0, 0) };
            byte selected = 0;
            var communication = new Mock<IParameterCommunication>();
            // A write of a line number to C171/0 is kept in selected.
            communication.Setup(c => c.WriteByte(device, new CodeId(171, 0), It.IsAny<byte>()))
                .Callback<IDevice, ParameterId, byte>((d, id, line) => selected = line).Returns(new Result<ParameterId, bool>(new CodeId(171, 0), true));
            // The read of C167/0 goes through a delegate and is evaluated on each call, so it
            // returns the entry chosen by the last write.
            communication.Setup(c => c.ReadByteArray(device, new CodeId(167, 0))).Returns(() => new Result<ParameterId, byte[]>(new CodeId(167, 0), entries[selected]));
            SystemManager.RegisterInstance(communication.Object);
            var extension = new LogbookFunctionExtension8400 { Context = device };
            var added = new List<int>();
            LogbookDataEventArgs ready = null;
            // The logbook is read in the background, and the ready handler signals this event so
            // the test can wait for it.
            var done = new System.Threading.ManualResetEventSlim();
            extension.LogbookEntriesAdded += (sender, e) => added.Add(e.Count);
            extension.LogbookEntriesReady += (sender, e) => { ready = e; done.Set(); };

            // The call only starts the read, and results arrive through the two events.
            extension.ReadLogbookEntries();

            // The wait is capped at ten seconds, so a read that never finishes fails the test
            // instead of hanging.
            Assert.True(done.Wait(10000));
            // LogbookEntriesAdded reports the running count after each error entry, giving 1 and
            // then 2.
            Assert.Equal(new[] { 1, 2 }, added);
            // The header line plus the two entries make three lines. Only the entry line contains
            // the error text from the LXD.
            Assert.Equal(3, ready.Count);
            Assert.Contains("Overvoltage", ready.LogbookEntries[1]);
            Assert.DoesNotContain("Overvoltage", ready.LogbookEntries[0]);
        }

        // The BaseLine logbook page's reader reads a connected BaseLine's logbook through 650's BaseLine reader into the
        // page's entries (their reactions from bits 29-26 of the error number) up to the empty entry, and reports it read.
        [Fact]
        public void BaseLineLogbookReaderReadsTheEntriesOfAConnectedDevice()
        {
            IDevice device = Device("E84AFGBE");
            var lxd = new LXDDevice(new LXD());
            new LXDError(new LXDErrorList(lxd)) { Number = 0x30005, CDATA = "Overvoltage" };
            LxdDescriptionManager.Setup(m => m.GetLxd(device)).Returns(lxd);
            var entries = new[] { LogbookEntry(0x08030005, 3725), LogbookEntry(0x10030005, 4000), LogbookEntry(0, 0) };
            byte selected = 0;
            var communication = new Mock<IParameterCommunication>();
            communication.Setup(c => c.WriteByte(device, new CodeId(171, 0), It.IsAny<byte>()))
                .Callback<IDevice, ParameterId, byte>((d, id, line) => selected = line).Returns(new Result<ParameterId, bool>(new CodeId(171, 0), true));
            communication.Setup(c => c.ReadByteArray(device, new CodeId(167, 0))).Returns(() => new Result<ParameterId, byte[]>(new CodeId(167, 0), entries[selected]));
            SystemManager.RegisterInstance(communication.Object);
            // The reader's device must report Connected.
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>(
                m => m.GetConnectionState(device) == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected));
            try
            {
                var reader = new Lanrovel.AddIn.Device8400.LogbookBaseline.LogReader();
                var done = new System.Threading.ManualResetEventSlim();
                // The status event fires during the read. The test signals only once
                // LogbookFullyRead is true.
                reader.UpdateStatusLabel += (sender, e) => { if (reader.LogbookFullyRead) done.Set(); };

                reader.Init(device);

                Assert.True(done.Wait(10000));
                // The reactions are checked in read order, one for each non-empty entry.
                Assert.Equal(new[] { Lanrovel.AddIn.Device8400.LogbookBaseline.ErrorType.Trouble, Lanrovel.AddIn.Device8400.LogbookBaseline.ErrorType.ArretWarning },
                    reader.LogbookEntries.Select(entry => entry.ErrorType).ToArray());
                // Destroy is called on the reader once the checks have passed.
                reader.Destroy();
            }
            finally
            {
                SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>());
            }
        }

        // Thermal sensor: the scenario is built for synchronous motors with the resolver and the multiple encoder
        // characteristic (C1190/1 and /2); a sensor is supported where the device's C1190/1 offers its id.
        [Fact]
        public void ThermalSensorIsSupportedWhereTheSensorParameterOffersItsCharacteristic()
        {
            IDevice device = Mock.Of<IDevice>(d => d.DisplayName == "8400 TopLine");
            var extension = new MotorThermalSensorCommissioningExtension();
            // Index 0 and empty description data are enough for the scenario to report a
            // synchronous motor.
            var scenario = extension.GetThermalSensorScenarioData(device, 0, new MotorThermalSensorDescriptionData());
            Assert.Equal(MotorClassification.Synchronous, scenario.MotorClassification);
            // The parameter for the multiple encoder characteristic is named by its index text,
            // "C1190/2".
            Assert.Equal("C1190/2", scenario.GetIndexIdTextForSensorCharacteristicParameter(MotorThermalSensorCommissioningExtension.SensorCharacteristicMultipleEncoderQualifier));

            // The allowed values of C1190/1 are keyed by device values 0 and 2, mapped to their
            // display texts.
            var values = new Dictionary<IParameterValue, string>
                { [Mock.Of<IParameterValue>(v => v.DeviceValue == (object)0)] = "PT1000", [Mock.Of<IParameterValue>(v => v.DeviceValue == (object)2)] = "PTC" };
            var allowed = Mock.Of<IAllowedValueList>(o => o.AllowedValues == values);
            ParameterManager.Setup(m => m.GetCodeParameter(device, 1190, 1)).Returns(Parameter(1190, 1, allowed));
            // Only the sensor whose value the list offers is supported. The other two sensor
            // values are refused.
            Assert.True(extension.DeviceSupportsThermalSensor(device, Definitions.ThermalSensorValuePt1000));
            Assert.False(extension.DeviceSupportsThermalSensor(device, Definitions.ThermalSensorValuePt1000And2XPtc));
            Assert.False(extension.DeviceSupportsThermalSensor(device, Definitions.ThermalSensorValueKty84130));
        }

        /// <summary>
        /// Builds one 20-byte raw logbook entry. All bytes are zero except byte 4, which is set to
        /// 1.
        /// </summary>
        private static byte[] LogbookEntry(uint errorNumber, uint seconds)
        {
            var entry = new byte[20];
            entry[4] = 1;
            // BitConverter writes the error number to bytes 8-11 and the seconds to bytes 12-15,
            // in the machine's byte order (little-endian on common platforms).
            BitConverter.GetBytes(errorNumber).CopyTo(entry, 8);
            BitConverter.GetBytes(seconds).CopyTo(entry, 12);
            return entry;
        }
    }
}

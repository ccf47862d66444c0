using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Model.Device;
using Xunit;
using static StrategyLibrary.Tests.DeviceStrategiesTests;

namespace StrategyLibrary.Tests
{
    /// <summary>
    /// The common strategy library (192) as the program joins it: its registrar runs when the
    /// library is registered, and the device strategy manager hands out the strategy the device's
    /// LXD names.
    /// </summary>
    public class StrategyLibraryCommonTests
    {
        static StrategyLibraryCommonTests()
        {
            SystemManager.RegisterStrategyComponents(typeof(DeviceStrategiesRegistrarCommon).Assembly);
        }

        /// <summary>
        /// Code 150 bit 7 of a 9400 gives the controller state: set is inhibited, clear enabled;
        /// a failed read reports Unknown with the read's error.
        /// </summary>
        [Fact]
        public void C2ControllerStateIsReadFromCode150()
        {
            ushort code150 = 0x0080;
            object error = null;
            var manager = CreateManager("IControllerState", "ControllerStateC2", (method, args) =>
                method == "ReadUShort" && ((CodeId)args[1]).Code == 150 ? new Result<ParameterId, ushort>((ParameterId)args[1], code150, error) : null);
            var strategy = manager.GetStrategy<IControllerState>(Fake<IDevice>.Create());

            Assert.Equal(ControllerState.Inhibit, strategy.ReadControllerState().Result);
            code150 = 0x0001;
            Assert.Equal(ControllerState.Enabled, strategy.ReadControllerState().Result);
            error = "timeout";
            var failed = strategy.ReadControllerState();
            Assert.Equal(ControllerState.Unknown, failed.Result);
            Assert.Equal("timeout", failed.ErrorInstance);
        }

        /// <summary>
        /// The STO state of an inverter is bit 15 of its status word 0x6041 on the single axis;
        /// an unverified word, too, counts as safe torque off, and a missing parameter as Unknown.
        /// </summary>
        [Fact]
        public void StoStateIsReadFromTheStatusWord()
        {
            var manager = CreateManager("ISTOState", "STOStateI6041");
            IParameterValue value = null;
            var parameterManager = Fake<IParameterManager>.Create((method, args) =>
                method == "GetParameter" ? (value == null ? null : Fake<IParameter>.Create())
                : method == "Read" ? Fake<IParameterResult>.Create((member, none) => member == "get_ParameterValue" ? value : null) : null);
            SystemManager.RegisterInstance<IParameterManager>(parameterManager);
            var strategy = manager.GetStrategy<ISTOState>(Fake<IDevice>.Create());
            var states = new List<STOState>();

            foreach (var word in new[] { Value((ushort)0x8237), Value((ushort)0x0237), Value((ushort)0x0237, false), null })
            {
                value = word;
                states.Add(strategy.ReadSTOState().Result[AxisSpecifier.SingleAxis]);
            }

            Assert.Equal(new List<STOState> { STOState.Active, STOState.Inactive, STOState.Active, STOState.Unknown }, states);
        }

        /// <summary>
        /// The parameter logbook holds one entry per subcode of codes 168 to 170; an abort stops
        /// only the read it comes in, so the next read gives all eight entries again.
        /// </summary>
        [Fact]
        public void ParameterLogbookIsReadInFullAgainAfterAnAbort()
        {
            var manager = CreateManager("ILogbookStrategy", "LogbookReaderParameters", (method, args) =>
                method == "ReadUInt" ? new Result<ParameterId, uint>((ParameterId)args[1], 3u) : null);
            SystemManager.RegisterInstance<IParameterModel>(Fake<IParameterModel>.Create((method, args) => "Overcurrent"));
            var strategy = manager.GetStrategy<ILogbookStrategy>(Fake<IDevice>.Create());
            var abort = true;
            var observer = Fake<ILogbookReaderObserver>.Create((method, args) =>
            {
                if (method == "OnItemRead" && abort)
                {
                    strategy.Abort();
                }

                return null;
            });

            Assert.Single(strategy.Read(observer).Items);
            abort = false;
            Assert.Equal(8, strategy.Read(observer).Items.Count);
        }

        /// <summary>
        /// A 9400 application parameter description fits the device when the checksum in the
        /// device's IdInfo.dat equals the one the description stores; a description not marked as
        /// such, one without checksum, or an unreadable file does not fit.
        /// </summary>
        [Fact]
        public void Application9400DescriptionFitsWhenTheDeviceChecksumMatches()
        {
            string idInfo = "<IdInfo><Sub><ApplParDescCheckSum Value=\"4711\"/></Sub></IdInfo>";
            SystemManager.RegisterInstance<IOnlineIdentification>(Fake<IOnlineIdentification>.Create((method, args) =>
            {
                if (method != "ReadFile" || idInfo == null || (string)args[1] != "Device:\\NVM\\Projects\\AP00001\\IdInfo.dat")
                {
                    return false;
                }

                ((BinaryWriter)args[2]).Write(Encoding.UTF8.GetBytes(idInfo));
                return true;
            }));
            var strategy = CreateManager("IApplicationIdentification", "IdApplParDesc9400").GetStrategy<IApplicationIdentification>(Fake<IDevice>.Create());
            var bag = new Dictionary<string, string> { { "AdditionalContentInformation", "ApplicationParameterDescription9400" }, { "ApplParDescCheckSum", "4711" } };
            var description = Fake<IApplicationDescription>.Create((method, args) => method == "get_PropertyBag" ? bag : null);

            Assert.True(strategy.IsCompatible(description));
            bag["ApplParDescCheckSum"] = "4712";
            Assert.False(strategy.IsCompatible(description));
            bag["ApplParDescCheckSum"] = "";
            Assert.False(strategy.IsCompatible(description));
            bag["ApplParDescCheckSum"] = "4711";
            bag["AdditionalContentInformation"] = "ApplicationParameterDescriptionIpc";
            Assert.False(strategy.IsCompatible(description));
            bag["AdditionalContentInformation"] = "ApplicationParameterDescription9400";
            idInfo = null;
            Assert.False(strategy.IsCompatible(description));
        }

        private static IParameter Parameter(ParameterId id, ParameterAttributes attributes = ParameterAttributes.AccessRead | ParameterAttributes.AccessWrite)
        {
            return Fake<IParameter>.Create((method, args) => method == "get_Id" ? id : method == "get_Attributes" ? (object)attributes : null);
        }

        private static IParameterValue ValueOf(IParameter parameter, string text)
        {
            return Fake<IParameterValue>.Create((method, args) => method == "get_Parameter" ? parameter : method == "ToString" ? text : null);
        }

        /// <summary>The device's parameter manager: reads answer each parameter (code 13 fails), writes are recorded.</summary>
        private static List<string> UseParameterManager(IEnumerable<IParameter> parameters, List<string> written = null)
        {
            var read = new List<string>();
            SystemManager.RegisterInstance<IParameterManager>(Fake<IParameterManager>.Create((method, args) =>
            {
                switch (method)
                {
                    case "GetParameters":
                        return new Lanrovel.Engineering.ReadOnlyCollection<IParameter>(parameters);
                    case "Read":
                        return new Lanrovel.Engineering.ReadOnlyCollection<IParameterResult>(((IEnumerable<IParameter>)args[0]).Select(parameter =>
                        {
                            read.Add(parameter.Id.ToString());
                            bool failed = ((CodeId)parameter.Id).Code == 13;
                            return Fake<IParameterResult>.Create((member, none) => member == "get_HasError" ? failed : member == "get_ParameterValue" ? ValueOf(parameter, "read") : member == "get_Parameter" ? parameter : null);
                        }));
                    case "Write":
                        return new Lanrovel.Engineering.ReadOnlyCollection<IParameterResult>(((IEnumerable<IParameterValue>)args[0]).Select(value =>
                        {
                            written.Add(((CodeId)value.Parameter.Id).Code + "/" + ((CodeId)value.Parameter.Id).SubCode + "=" + value);
                            return Fake<IParameterResult>.Create((member, none) => member == "get_HasError" ? (object)(((CodeId)value.Parameter.Id).Code == 13) : member == "get_Parameter" ? value.Parameter : null);
                        }).ToList());
                    case "CreateParameterValue":
                        return ValueOf((IParameter)args[0], "0");
                    default:
                        return null;
                }
            }));
            return read;
        }

        private static IParameterSetTransferNotification Notification(List<string> log)
        {
            return Fake<IParameterSetTransferNotification>.Create((method, args) =>
            {
                log.Add(method + ":" + (args[0] is IParameterResult result ? ((CodeId)result.Parameter.Id).Code.ToString() : string.Join("/", args)));
                return null;
            });
        }

        /// <summary>
        /// The upload of a PDB device reads only its settings (writable, not excluded from
        /// download); a parameter the device cannot read is reported and left out.
        /// </summary>
        [Fact]
        public void UploadReadsTheSettingsOfTheDevice()
        {
            var parameters = new[]
            {
                Parameter(new CodeId(10, 0)), Parameter(new CodeId(11, 0), ParameterAttributes.AccessRead),
                Parameter(new CodeId(12, 0), ParameterAttributes.AccessWrite | ParameterAttributes.ExcludeFromDownload), Parameter(new CodeId(13, 0)),
            };
            var read = UseParameterManager(parameters);
            var log = new List<string>();
            var strategy = CreateManager("IParameterSetUpload", "ParameterSetUploadDefault").GetStrategy<IParameterSetUpload>(Fake<IDevice>.Create());

            var values = strategy.UploadParameterSet(Notification(log));

            Assert.Equal(new[] { new CodeId(10, 0).ToString(), new CodeId(13, 0).ToString() }, read);
            Assert.Same(parameters[0], values.Single().Parameter);
            Assert.Equal(new[] { "NotifyError:13", "NotifyProgress:2/2/" }, log);
        }

        /// <summary>
        /// The download of a PDB device writes its one set in blocks of 32, reports a refused value
        /// and goes on; another set number is refused before anything is written.
        /// </summary>
        [Fact]
        public void DownloadWritesTheSetInBlocks()
        {
            var written = new List<string>();
            UseParameterManager(new IParameter[0], written);
            var log = new List<string>();
            var set = Enumerable.Range(1, 40).Select(code => ValueOf(Parameter(new CodeId(code, 0)), "v")).ToList();
            var values = new Dictionary<int, Lanrovel.Engineering.ReadOnlyCollection<IParameterValue>> { { 0, new Lanrovel.Engineering.ReadOnlyCollection<IParameterValue>(set) } };
            var strategy = CreateManager("IParameterSetDownload", "ParameterSetDownloadDefault").GetStrategy<IParameterSetDownload>(Fake<IDevice>.Create());

            Assert.False(strategy.DownloadParameterSet(1, values, Notification(log)));
            Assert.Empty(written);
            Assert.True(strategy.DownloadParameterSet(0, values, Notification(log)));

            Assert.Equal(40, written.Count);
            Assert.Equal(new[] { "NotifyError:13", "NotifyProgress:32/40/", "NotifyProgress:40/40/" }, log);
        }

        /// <summary>
        /// The complete download of a 9300 with four sets clears the C465 configuration before its
        /// values come and leaves C358 out; a fifth set does not exist, and it holds no safety data.
        /// </summary>
        [Fact]
        public void CompleteDownloadClearsC465FirstAndLeavesC358Out()
        {
            var written = new List<string>();
            UseParameterManager(new IParameter[0], written);
            var set = new[] { ValueOf(Parameter(new CodeId(10, 0)), "5"), ValueOf(Parameter(new CodeId(465, 1)), "7"), ValueOf(Parameter(new CodeId(358, 0)), "1"), ValueOf(Parameter(new CodeId(465, 2)), "8") };
            var values = new Dictionary<int, Lanrovel.Engineering.ReadOnlyCollection<IParameterValue>> { { 3, new Lanrovel.Engineering.ReadOnlyCollection<IParameterValue>(set) } };
            var strategy = CreateManager("ICompleteParameterSetDownload", "ParameterSetDownloadC465C358FourPs").GetStrategy<ICompleteParameterSetDownload>(Fake<IDevice>.Create());

            Assert.False(strategy.DownloadParameterSet(4, values, null, Notification(new List<string>())));
            Assert.True(strategy.DownloadParameterSet(3, values, null, Notification(new List<string>())));

            Assert.Equal(new[] { "465/1=0", "465/2=0", "10/0=5", "465/1=7", "465/2=8" }, written);
            Assert.False(strategy.LoadSafetyData(null));
        }
    }
}

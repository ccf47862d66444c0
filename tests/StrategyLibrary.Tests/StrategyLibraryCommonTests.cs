using System.Collections.Generic;
using System.IO;
using System.Text;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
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
    }
}

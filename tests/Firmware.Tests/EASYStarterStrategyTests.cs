/*
 * Registers the strategy assembly once, then fetches two strategies by name. The first test checks
 * the 8400 firmware download's command-line validation, including its return states and the
 * properties it sets. The second test builds a device description with LXDReader from inline XML
 * that declares code 517 as a four-element subcode array. Fake description and parameter managers
 * then answer the user menu's reads, with the value of each subcode taken from the values array at
 * index subcode minus 1.
 */
using System.IO;
using System.Linq;
using System.Xml;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.StrategyLibrary.EASYStarter.Firmware;
using Lanrovel.Engineering.StrategyLibrary.EASYStarter.UserMenu;
using Lanrovel.Engineering.UserMenu.Contracts.Strategies;
using Lanrovel.Model.Device;
using Xunit;

namespace Firmware.Tests
{
    public class EASYStarterStrategyTests
    {
        static EASYStarterStrategyTests()
        {
            SystemManager.RegisterStrategyComponents(typeof(BatchValidation8400).Assembly);
        }

        // The firmware download asks for the 8400 command line validator by its strategy name: an
        // IP address selects FTP with user and password; an adapter needs numeric baud rates and a
        // numeric adapter id.
        [Fact]
        public void Validator8400NamedByTheDownloadParsesTheCommandLine()
        {
            var parser = SystemManager.GetStrategy<ICommandLineParser>("Validate8400CommandLine");

            // With seven arguments and an address as the fourth, the validator chooses FTP. The
            // fifth to seventh arguments become the user, the password and the log file.
            Assert.Equal((int)ReturnState.Success, parser.RunValidation(new[] { "GDFirmware", "/trans", "fw.lfw", "192.168.10.2", "user", "secret", "log.txt" }));
            Assert.Equal(CommunicationTypes.DownloadFtp, parser.CommunicationType);
            Assert.Equal("fw.lfw", parser.LfwFile);
            Assert.Equal("secret", parser.FtpPassword);
            Assert.Equal("log.txt", parser.LogFile);

            // With a numeric adapter id of 3, the two baud rates 9600 and 115200 follow, and the
            // second becomes BaudRateTransfer.
            Assert.Equal((int)ReturnState.Success, parser.RunValidation(new[] { "GDFirmware", "/trans", "fw.lfw", "3", "9600", "115200" }));
            Assert.Equal(CommunicationTypes.DownloadUsbAdapter, parser.CommunicationType);
            Assert.Equal(115200, parser.BaudRateTransfer);
            // A non-numeric baud rate such as "fast" is a command-line error, while a non-numeric
            // adapter id such as "USB" is a communication error.
            Assert.Equal((int)ReturnState.CommandlineError, parser.RunValidation(new[] { "GDFirmware", "/trans", "fw.lfw", "3", "fast" }));
            Assert.Equal((int)ReturnState.CommunicationError, parser.RunValidation(new[] { "GDFirmware", "/trans", "fw.lfw", "USB", "9600" }));
            // "/?" in place of the file returns 1, compared as a plain number rather than as a
            // ReturnState member.
            Assert.Equal(1, parser.RunValidation(new[] { "GDFirmware", "/trans", "/?" }));
        }

        // The user menu of code 517 lists the parameters its array elements point to (code.subcode
        // packed as a decimal); unused (zero) elements and failed reads add nothing.
        [Fact]
        public void UserMenuOfCode517ListsTheParametersItsElementsPointTo()
        {
            LXD lxd;
            using (var reader = XmlReader.Create(new StringReader(
                "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Device><CodeList><Code Number=\"517\"><DataType Value=\"FLOAT_32\"/>" +
                "<SubCodeArray Count=\"4\"><SubCode Number=\"1\"/><SubCode Number=\"2\"/><SubCode Number=\"3\"/><SubCode Number=\"4\"/></SubCodeArray></Code></CodeList></Device></DorsaVo>")))
            {
                lxd = new LXDReader().Read(reader);
            }

            // Subcode 1 holds 20.003, which the assertion expects as 20/3. Subcode 2 holds 0.0 and
            // is an unused element. Subcode 3 is read with an error. Subcode 4 holds 11.0, which
            // gives 11/0.
            var values = new object[] { 20.003, 0.0, 5.0, 11.0 };
            var device = Fake<IDevice>.Create();
            var userMenu = (UserMenuParameterizedC517)SystemManager.GetStrategy<IUserMenu>("UserMenuParameterizedC517");
            userMenu.Device = device;
            // The parsed device description is returned only for this device, and null for any
            // other.
            userMenu.DescriptionManager = Fake<ILxdDescriptionManager>.Create((method, args) => args[0] == device ? lxd.Device : null);
            // GetParameter returns a parameter that answers every member with the CodeId requested
            // in args[1]. Any other call is treated as a read of the parameter list in args[0],
            // with one result per parameter. HasError is true only for subcode 3, and each value
            // comes from the values array at index subcode minus 1.
            userMenu.ParameterManager = Fake<IParameterManager>.Create((method, args) => method == "GetParameter"
                ? Fake<IParameter>.Create((m, a) => (CodeId)args[1])
                : new ReadOnlyCollection<IParameterResult>(((System.Collections.Generic.IEnumerable<IParameter>)args[0]).Select(parameter =>
                {
                    var subCode = ((CodeId)parameter.Id).SubCode;
                    return Fake<IParameterResult>.Create((m, a) => m == "get_HasError" ? (object)(subCode == 3)
                        : Fake<IParameterValue>.Create((m2, a2) => values[subCode - 1]));
                })));

            var parameters = userMenu.ReadUserMenu();

            Assert.Equal(new[] { "20/3", "11/0" }, parameters.Select(id => ((CodeId)id).Code + "/" + ((CodeId)id).SubCode).ToArray());
        }
    }
}

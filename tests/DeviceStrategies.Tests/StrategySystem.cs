using System;
using System.IO;
using System.Linq;
using System.Xml;
using DorsaVo;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Core;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using IIdentificationService = Lanrovel.Engineering.Device.Contracts.Services.Identification.IIdentification;
using IOnlineIdentification = Lanrovel.Engineering.Device.Contracts.Services.Identification.IOnlineIdentification;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceStrategies.Tests
{
    /// <summary>
    /// The engineering system as its programs start it (310's Initializer), with the simulation
    /// adapter in its pool and a description folder in the temp folder. A device of a family is
    /// described by an LXD made for the test (its encoded type, the strategies it names and its
    /// objects), simulated from that LXD, identified and added to the project: it is online.
    /// </summary>
    internal static class StrategySystem
    {
        private static readonly CommunicationAdapterSimulation Adapter = new CommunicationAdapterSimulation();

        private static readonly DirectoryInfo Folder;

        static StrategySystem()
        {
            var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DeviceStrategies." + Path.GetRandomFileName()));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home.FullName);
            Folder = home.CreateSubdirectory("LXD");
            Initializer.StartEngineeringSystem("Strategies");
            SystemManager.GetService<IConfiguration>().SetValue(StorageOption.ApplicationUser, "DescriptionFileFolderPath", Folder.FullName);
            SystemManager.GetService<ICommunicationAdapterPool>().Register(Adapter);
            SystemManager.RegisterStrategyComponents(typeof(StrategySystem).Assembly);
            SystemManager.GetService<IProjectManager>().CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject("Strategies");
        }

        internal static IDeviceStrategyManager DeviceStrategyManager => SystemManager.GetService<IDeviceStrategyManager>();

        internal static IParameterManager ParameterManager => SystemManager.GetService<IParameterManager>();

        /// <summary>
        /// The online device of the encoded type: its description names the strategy
        /// implementations (interface name, class name pairs) and holds the codes beside the
        /// device type code (LXD CodeList content) and the objects (ObjectList content).
        /// </summary>
        internal static IDevice Online(string encodedType, string codes, string objects, params string[] services)
        {
            var lxdText =
                "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><DescriptionInformation PDBID=\"4711\"/><Device>" +
                "<Identity><ProductName>" + encodedType + "</ProductName><LanrovelSoftwareIdentification EncodedType=\"" + encodedType + "\" Version=\"1.0\"/></Identity>" +
                "<AdapterUsing><Service Name=\"IIdentification\" Implementation=\"TypeCodeIdentification\"/>" +
                string.Concat(Enumerable.Range(0, services.Length / 2).Select(i => "<Service Name=\"" + services[2 * i] + "\" Implementation=\"" + services[2 * i + 1] + "\"/>")) +
                "</AdapterUsing>" +
                "<CodeList><Code Number=\"200\"><Name><![CDATA[Device type]]></Name><DataType Value=\"VISIBLE_STRING\"/><ParameterType Value=\"String\"/><Default Value=\"" + encodedType + "\"/></Code>" + codes + "</CodeList>" +
                "<ObjectList>" + objects + "</ObjectList></Device></DorsaVo>";
            string lxdPath = Path.Combine(Folder.FullName, encodedType + ".lxd");
            File.WriteAllText(lxdPath, lxdText);
            var ldp = new LDP();
            ldp.Create(Path.Combine(Folder.FullName, encodedType + ".ldp"), "LDP/Device");
            ldp.AddMainDocumentFile(lxdPath);
            ldp.Close();
            File.Delete(lxdPath);
            SystemManager.GetService<IDescriptionManager>().LoadDescriptionIndex();

            LXD lxd;
            using (var reader = XmlReader.Create(new StringReader(lxdText)))
            {
                lxd = new LXDReader().Read(reader);
            }

            Adapter.CreateDevice(encodedType, lxd.Device);
            var communication = SystemManager.GetService<ICommunication>();
            var channel = Adapter.SearchAvailableChannels().Single();
            communication.Open(channel);
            var connection = communication.GetAvailableConnections(channel).Single(c => c.Id == encodedType);
            communication.Open(connection);
            var result = SystemManager.GetService<IIdentificationService>().Identify(connection, null);
            return SystemManager.GetService<IApplicationLogic>().AddDevice(result);
        }

        /// <summary>An object of the LXD: index (hex), data type, default value and, if given, its attributes.</summary>
        internal static string Object(string index, string dataType, object defaultValue, string attributes = "")
        {
            return "<Object Index=\"" + index + "\"><Name><![CDATA[Object " + index + "]]></Name><DataType Value=\"" + dataType + "\"/><Default Value=\"" + defaultValue + "\"/>" +
                (attributes.Length > 0 ? "<Attributes " + attributes + "/>" : string.Empty) + "</Object>";
        }

        /// <summary>Writes the device value to the object of the online device.</summary>
        internal static void Write(IDevice device, int index, object deviceValue, int subIndex = 0)
        {
            ParameterManager.Write(ParameterManager.CreateParameterValue(ParameterManager.GetParameter(device, new IndexId(index, subIndex)), null, deviceValue));
        }

        /// <summary>A code of the LXD: number, data type, default value.</summary>
        internal static string Code(int number, string dataType, object defaultValue)
        {
            return "<Code Number=\"" + number + "\"><Name><![CDATA[Code " + number + "]]></Name><DataType Value=\"" + dataType + "\"/><ParameterType Value=\"LinearValue\"/><Default Value=\"" + defaultValue + "\"/></Code>";
        }

        /// <summary>A record code of the LXD: number, the data type and default 0 of its subcodes.</summary>
        internal static string CodeRecord(int number, string dataType, params int[] subCodes)
        {
            return "<Code Number=\"" + number + "\"><Name><![CDATA[Code " + number + "]]></Name><SubCodeRecord>" +
                string.Concat(subCodes.Select(sub => "<SubCode Number=\"" + sub + "\"><Name><![CDATA[Sub " + sub + "]]></Name><DataType Value=\"" + dataType + "\"/><ParameterType Value=\"LinearValue\"/><Default Value=\"0\"/></SubCode>")) +
                "</SubCodeRecord></Code>";
        }

        /// <summary>A record object of the LXD: index (hex), the data type and default 0 of its subindices.</summary>
        internal static string Record(string index, string dataType, params int[] subIndices)
        {
            return "<Object Index=\"" + index + "\"><Name><![CDATA[Object " + index + "]]></Name><SubObjectRecord>" +
                string.Concat(subIndices.Select(sub => "<SubObject SubIndex=\"" + sub + "\"><Name><![CDATA[Sub " + sub + "]]></Name><DataType Value=\"" + dataType + "\"/><Default Value=\"0\"/></SubObject>")) +
                "</SubObjectRecord></Object>";
        }

        /// <summary>The simulated device of the encoded type.</summary>
        internal static SimulatedDevice Simulated(string encodedType)
        {
            return Adapter.GetDevice(encodedType);
        }

        /// <summary>The value the device holds now.</summary>
        internal static object Read(IDevice device, int index, int subIndex = 0)
        {
            var result = ParameterManager.Read(ParameterManager.GetParameter(device, new IndexId(index, subIndex)));
            return result.HasError ? null : result.ParameterValue.DeviceValue;
        }
    }

    /// <summary>
    /// The identification of the test devices, as a strategy library ships one: the device fits a
    /// description when its device type (code 200) is the description's encoded type.
    /// </summary>
    [StrategyComponent]
    public class TypeCodeIdentification : IIdentification
    {
        public IConnection Connection { get; set; }

        public bool IsCompatible(IDeviceDescription deviceDescription)
        {
            var deviceType = SystemManager.GetService<IOnlineIdentification>().ReadString(this.Connection, new CodeId(200));
            return !deviceType.HasError && deviceType.ResultObject == deviceDescription.Identity.EncodedType;
        }

        public IResult<IConnection, Version> ReadSoftwareVersion()
        {
            return new Result<IConnection, Version>(this.Connection, new Version(1, 0));
        }
    }
}

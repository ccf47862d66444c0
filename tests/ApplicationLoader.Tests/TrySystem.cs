using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Model.Device;
using IOnlineIdentification = Lanrovel.Engineering.Device.Contracts.Services.Identification.IOnlineIdentification;

namespace ApplicationLoader.Tests
{
    /// <summary>
    /// What the loader finds beside its exe, set up for the tests: the implementations, the
    /// description folder (one device package made from TryData/Drive.lxd) and the strategy
    /// libraries, the common one (192) and that of the try device's family (this assembly). The
    /// tests begin behind the customization check of Program: they register the customization
    /// themselves, with its folders in the temp folder.
    /// </summary>
    internal static class TrySystem
    {
        internal static readonly string TryData = Path.Combine(Path.GetDirectoryName(typeof(TestFolder).Assembly.Location), "TryData");

        private static bool started;

        internal static void Start()
        {
            SystemManager.LoadImplementations(Path.GetDirectoryName(typeof(TestFolder).Assembly.Location), ex => { });
            SystemManager.Startup();
            if (started)
            {
                return;
            }

            started = true;
            var folder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "ApplicationLoaderTry"));
            if (folder.Exists)
            {
                folder.Delete(true);
            }

            folder.Create();
            SystemManager.RegisterInstance((ICustomization)new Customization(folder).GetTransparentProxy());
            var ldp = new LDP();
            ldp.Create(Path.Combine(folder.FullName, "Drive.ldp"), "LDP/Device");
            ldp.AddMainDocumentFile(Path.Combine(TryData, "Drive.lxd"));
            ldp.Close();
            SystemManager.GetService<IConfiguration>().SetValue(StorageOption.ApplicationUser, "DescriptionFileFolderPath", folder.FullName);
            SystemManager.RegisterStrategyComponents(typeof(TrySystem).Assembly);
            SystemManager.RegisterStrategyComponents(typeof(ParameterSetDownloadDefault).Assembly);
        }

        /// <summary>The simulation adapter the loader registered last, given its simulation files.</summary>
        internal static void SimulateDevices()
        {
            var adapter = SystemManager.GetService<ICommunicationAdapterPool>().RegisteredAdapters.OfType<CommunicationAdapterSimulation>().Last();
            adapter.ConfigDirectory = new DirectoryInfo(Path.Combine(TryData, "Simulation"));
        }

        /// <summary>The customization behind the check: its folders.</summary>
        private class Customization : RealProxy, ICustomizedFolder
        {
            private readonly DirectoryInfo folder;

            public Customization(DirectoryInfo folder) : base(typeof(ICustomization))
            {
                this.folder = folder;
            }

            public DirectoryInfo CommonApplicationDirectory => this.folder;

            public DirectoryInfo ApplicationDirectory => this.folder;

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object value = call.MethodName == "get_CustomizedFolder" ? this : null;
                return new ReturnMessage(value, null, 0, null, call);
            }
        }
    }

    /// <summary>
    /// The identification strategy of the try device's family, as its strategy library ships it:
    /// the device fits a description when its device type (code 200) is the description's encoded type.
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
            return new Result<IConnection, Version>(this.Connection, new Version(1, 2));
        }
    }
}

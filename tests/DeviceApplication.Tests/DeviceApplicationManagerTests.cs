using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceApplication.Tests
{
    /// <summary>
    /// The device application manager (417) as the program joins it: taken from the system that
    /// DeviceApplicationSystem starts, storing the devices of the project as LDA archives through
    /// the builder (439) and creating devices from them again.
    /// </summary>
    public class DeviceApplicationManagerTests
    {
        private static readonly ModificationToolData Tool = new ModificationToolData("Engineer", new System.Version(2, 1, 0, 0));

        private static IParameterManager Parameters => SystemManager.GetService<IParameterManager>();

        private static IDeviceApplicationPreview Save(IDevice device, IDeviceApplication application)
        {
            FileInfo file = DeviceApplicationSystem.NewFile();
            DeviceApplicationSystem.Manager.SaveDeviceApplicationFile(device, application, file, Tool);
            return DeviceApplicationSystem.Manager.OpenPreview(file);
        }

        [Fact]
        public void DeviceIsStoredAsLdaAndCreatedAgainWithItsParameterValues()
        {
            IDevice device = DeviceApplicationSystem.NewDevice(DeviceApplicationSystem.I700);
            IParameter speed = Parameters.GetParameter(device, new CodeId(11, 0));
            Assert.False(Parameters.Write(Parameters.CreateParameterValue(speed, 1500u)).HasError);

            IDeviceApplication application = DeviceApplicationSystem.Manager.StoreDeviceApplication(device);
            Assert.True(DeviceApplicationSystem.Manager.HasDeviceApplication(device));
            IDeviceApplicationPreview preview = Save(device, application);

            Assert.Equal(DeviceApplicationSystem.I700, preview.EncodedType);
            Assert.False(DeviceApplicationSystem.Manager.HasDevicePassword(preview));
            Assert.True(DeviceApplicationSystem.Manager.CanCreateDevice(preview).ResultObject);

            IDevice created = DeviceApplicationSystem.Manager.CreateDevice(preview);
            Assert.NotSame(device, created);
            var projectManager = SystemManager.GetService<IProjectManager>();
            Assert.Same(projectManager.CurrentProject, projectManager.GetParent(created));
            Assert.Equal(1500u, System.Convert.ToUInt32(Parameters.Read(Parameters.GetParameter(created, new CodeId(11, 0))).ParameterValue.Value));
        }

        // The 8400 keeps the device password in the general area of the archive; reading it back
        // goes through the strategy's fallback area. Creating the device and updating the archive
        // stay behind the add-on checks.
        [Fact]
        public void DevicePasswordIsSavedInTheLdaAndVerifiedWhileAddOnChecksRefuse()
        {
            IDevice device = DeviceApplicationSystem.NewDevice(DeviceApplicationSystem.Drive8400);
            SystemManager.GetService<IOfflineDeviceFacade>().SetDevicePassword(device, "Secret1");

            IDeviceApplicationPreview preview = Save(device, DeviceApplicationSystem.Manager.StoreDeviceApplication(device));

            Assert.True(DeviceApplicationSystem.Manager.HasDevicePassword(preview));
            Assert.True(DeviceApplicationSystem.Manager.VerifyDevicePassword(preview, "Secret1"));
            Assert.False(DeviceApplicationSystem.Manager.VerifyDevicePassword(preview, "secret1"));
            IResult<bool> canCreate = DeviceApplicationSystem.Manager.CanCreateDevice(preview);
            Assert.False(canCreate.ResultObject);
            Assert.False(DeviceApplicationSystem.Manager.CanUpdateDeviceApplicationFile(device));
        }

        // Files of the history, archive comment, copy of safety and IO-Link process data types lie
        // in areas of their own; the other types are read from the general (engineering) area.
        [Fact]
        public void FilesAreReadFromTheAreaOfTheirType()
        {
            IDevice device = DeviceApplicationSystem.NewDevice(DeviceApplicationSystem.I700);
            IDeviceApplication application = DeviceApplicationSystem.Manager.StoreDeviceApplication(device);
            DeviceApplicationSystem.Builder.AddFile(application, new byte[] { 1, 2 }, FileType.HistoryFile, "History.xml");
            DeviceApplicationSystem.Builder.AddFile(application, new byte[] { 3 }, FileType.General, "Notes.txt");
            IDeviceApplicationPreview preview = Save(device, application);

            Assert.Equal(new byte[] { 1, 2 }, Read(preview, "History.xml", FileType.HistoryFile));
            Assert.Null(DeviceApplicationSystem.Manager.OpenRead(preview, "History.xml", FileType.ArchiveComment));
            Assert.Equal(new byte[] { 3 }, Read(preview, "Notes.txt", FileType.Documentation));
        }

        private static byte[] Read(IDeviceApplicationPreview preview, string fileName, FileType fileType)
        {
            using (Stream stream = DeviceApplicationSystem.Manager.OpenRead(preview, fileName, fileType))
            {
                return new BinaryReader(stream).ReadBytes(100);
            }
        }
    }
}

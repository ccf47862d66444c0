/*
 * Tests the device repository and the device description builder through the component manager.
 * RepositoryIn points the component manager at the test assembly's folder, takes the system
 * IDeviceRepository and adds a source located in a fresh temp folder from NewFolder. Each
 * repository test deletes that folder in its finally block. Descriptions come from
 * TestDevice.devdesc.xml beside the assembly, from the inline EnglishOnlyDescription altered by
 * Replace, or from a stream the builder writes. The option test changes a machine option and sets
 * it back in finally.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceRepository;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using Xunit;

namespace DeviceRepository.Tests
{
   public class DeviceRepositoryTests
   {
      /// <summary>
      /// The test assembly's directory serves as the component root and holds
      /// TestDevice.devdesc.xml.
      /// </summary>
      private static string TestFolder => Path.GetDirectoryName(typeof(DeviceRepositoryTests).Assembly.Location);

      /// <summary>The repository is the system instance that the component manager finds for IDeviceRepository,
      /// with a source set to a new folder.</summary>
      private static IDeviceRepository RepositoryIn(string stFolder, out IRepositorySource source)
      {
         // Both folders are set before GetSystemInstance, and "." puts the plug-ins folder at the
         // root itself.
         ComponentManager.SetRootFolder(TestFolder);
         ComponentManager.SetRelativePlugInsFolder(".");
         IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
         // The source name includes the folder name, which is unique because NewFolder puts a GUID
         // in it.
         source = ((IRepositorySourceCollection2)repository.Sources).AddRepositorySource("Test " + Path.GetFileName(stFolder));
         source.LocationUrl = new Uri(stFolder).AbsoluteUri;
         return repository;
      }

      private static string NewFolder()
      {
         // Format "N" writes the GUID as 32 hex digits without hyphens, so each call names a new
         // folder under the temp path.
         string stFolder = Path.Combine(Path.GetTempPath(), "devrep-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         return stFolder;
      }

      /// <summary>A description file installed into the source is stored there and found again by its
      /// identification, with the texts of its device info; a new read of the source finds it in the cache file.</summary>
      [Fact]
      public void InstallDeviceStoresAndFindsIt()
      {
         string stFolder = NewFolder();
         try
         {
            IDeviceRepository repository = RepositoryIn(stFolder, out IRepositorySource source);

            IDeviceIdentification id = repository.ImportDevice(Path.Combine(TestFolder, "TestDevice.devdesc.xml"), source);

            Assert.Equal(4096, id.Type);
            Assert.Equal("0000 1234", id.Id);
            // Passes if device.xml sits in the nested type, id and version layout, or if exactly
            // one device.xml exists anywhere below the folder.
            Assert.True(File.Exists(Path.Combine(stFolder, "4096", "0000 1234", "1.2.0.0", "device.xml")) ||
               Directory.GetFiles(stFolder, "device.xml", SearchOption.AllDirectories).Length == 1);
            IDeviceDescription device = repository.GetDevice(repository.CreateDeviceIdentification(4096, "0000 1234", "1.2.0.0"), out IRepositorySource found);
            // The out source must be the very instance the device was imported into.
            Assert.Same(source, found);
            Assert.Equal("Test drive", device.DeviceInfo.Name);
            Assert.Equal("Test vendor", device.DeviceInfo.Vendor);

            // Setting the location again reads the source anew, from its cache file.
            source.LocationUrl = source.LocationUrl;
            // The cache file is expected in the source folder's root, and the re-read source still
            // lists exactly one device.
            Assert.True(File.Exists(Path.Combine(stFolder, "devicecache.xml")));
            Assert.Single(repository.GetAllDevices(source).Cast<IDeviceDescription>());
         }
         finally
         {
            // Deletes the folder with its contents whether the test passed or failed.
            Directory.Delete(stFolder, true);
         }
      }

      /// <summary>An installed device is removed with its folder and is not found any more.</summary>
      [Fact]
      public void UninstallDeviceRemovesIt()
      {
         string stFolder = NewFolder();
         try
         {
            IDeviceRepository repository = RepositoryIn(stFolder, out IRepositorySource source);
            IDeviceIdentification id = repository.ImportDevice(Path.Combine(TestFolder, "TestDevice.devdesc.xml"), source);

            // A new identification with the same type, id and version is passed instead of the
            // instance ImportDevice returned, so removal must match by these values.
            repository.RemoveDevice(repository.CreateDeviceIdentification(id.Type, id.Id, id.Version), source);

            // The single-argument GetDevice must return null once the device is gone.
            Assert.Null(repository.GetDevice(id));
            Assert.Empty(repository.GetAllDevices(source).Cast<IDeviceDescription>());
            Assert.Empty(Directory.GetFiles(stFolder, "device.xml", SearchOption.AllDirectories));
         }
         finally
         {
            Directory.Delete(stFolder, true);
         }
      }

      /// <summary>Connectors are written in the order they were added, also from the third one on.</summary>
      [Fact]
      public void BuiltConnectorsKeepTheirOrder()
      {
         // The builder is created from its class GUID through the component manager; no repository
         // source is needed here.
         var builder = (IBuilder)ComponentManager.Singleton.CreateInstance(new Guid("{7BAC9D1C-3D8C-4ce4-B614-108CF39EEEF3}"));
         builder.SetStringsNamespace("local");
         IBuilderDevice device = builder.CreateDevice(builder.CreateDeviceIdentification(4096, "0000 5679", "2.0.0.0"),
            builder.CreateDeviceInfo(builder.AddStringRef("en", "Name", "Built drive"), null, builder.AddStringRef("en", "Vendor", "Builder vendor"), "B-2", null, null));
         // The first argument of AddConnector shows up below as each connector's moduleType
         // attribute.
         for (int n = 1; n <= 3; n++)
            device.AddConnector(n, "Bus" + n, device.CreateVarAdapter());
         var stream = new MemoryStream();
         builder.BuildDeviceDescription(stream);
         // Rewound so XmlDocument.Load reads from the start instead of from the end, where the
         // builder stopped writing.
         stream.Position = 0;

         var doc = new System.Xml.XmlDocument();
         doc.Load(stream);
         var moduleTypes = doc.GetElementsByTagName("Connector").Cast<System.Xml.XmlElement>().Select(c => c.GetAttribute("moduleType"));
         Assert.Equal(new[] { "1", "2", "3" }, moduleTypes);
      }

      /// <summary>
      /// Only Name has an English string under the local namespace; Vendor refers to local:Vendor,
      /// which has no string entry here. The tests make their variants from this text with Replace,
      /// each with its own id.
      /// </summary>
      private const string EnglishOnlyDescription = @"<?xml version=""1.0"" encoding=""utf-8""?>
<DeviceDescription xmlns=""http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd"">
  <Strings namespace=""local"">
    <Language lang=""en"">
      <String identifier=""Name"">English drive</String>
    </Language>
  </Strings>
  <Device>
    <DeviceIdentification>
      <Type>4096</Type>
      <Id>0000 4321</Id>
      <Version>1.0.0.0</Version>
    </DeviceIdentification>
    <DeviceInfo>
      <Name name=""local:Name"">Default drive</Name>
      <Vendor name=""local:Vendor"">Test vendor</Vendor>
    </DeviceInfo>
  </Device>
  <ImportPluginVersion />
</DeviceDescription>";

      private static IDeviceIdentification ImportText(IDeviceRepository repository, IRepositorySource source, string stFolder, string stXml)
      {
         // The XML is encoded as UTF-8 bytes, matching the encoding its declaration names.
         var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(stXml));
         // The third argument pairs the stream with a file path inside the source folder.
         return repository.ImportDevice(stream, source, Path.Combine(stFolder, "text.devdesc.xml"));
      }

      /// <summary>A description that ends with an empty ImportPluginVersion element is read to its end.</summary>
      [Fact]
      public void EmptyImportPluginVersionIsRead()
      {
         string stFolder = NewFolder();
         try
         {
            IDeviceRepository repository = RepositoryIn(stFolder, out IRepositorySource source);

            // The import runs on a pool thread, so a read that never ends shows up as a timed-out
            // Wait instead of a hung test run.
            var import = System.Threading.Tasks.Task.Run(() => ImportText(repository, source, stFolder, EnglishOnlyDescription));

            // Wait returns false after 60 seconds, and if the import threw, Wait rethrows the
            // error wrapped in an AggregateException.
            Assert.True(import.Wait(TimeSpan.FromSeconds(60)));
            Assert.Equal("0000 4321", import.Result.Id);
         }
         finally
         {
            Directory.Delete(stFolder, true);
         }
      }

      /// <summary>A description whose device holds an empty DependentDevice element is read to its end.</summary>
      [Fact]
      public void EmptyDependentDeviceIsRead()
      {
         string stFolder = NewFolder();
         try
         {
            IDeviceRepository repository = RepositoryIn(stFolder, out IRepositorySource source);
            // Removes ImportPluginVersion, switches to id 0000 4323 and puts an empty
            // DependentDevice right after DeviceInfo.
            string stXml = EnglishOnlyDescription.Replace("<ImportPluginVersion />", "").Replace("0000 4321", "0000 4323")
               .Replace("</DeviceInfo>", "</DeviceInfo>\n    <DependentDevice />");

            var import = System.Threading.Tasks.Task.Run(() => ImportText(repository, source, stFolder, stXml));

            Assert.True(import.Wait(TimeSpan.FromSeconds(60)));
            Assert.Equal("0000 4323", import.Result.Id);
         }
         finally
         {
            Directory.Delete(stFolder, true);
         }
      }

      /// <summary>The device download set as not supported in the machine's options hides the download option page.</summary>
      [Fact]
      public void DownloadNotSupportedIsReadFromTheMachineOptions()
      {
         ComponentManager.SetRootFolder(TestFolder);
         ComponentManager.SetRelativePlugInsFolder(".");
         // CreateSubKey runs before the try, so the finally only resets a key that exists.
         IOptionKey key = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.Machine).CreateSubKey("{A7749CBB-5959-468e-90E4-DA809585CDE3}");
         try
         {
            key["DeviceDownloadNotSupported"] = true;

            // With the flag set to true, the editor must report itself as not visible.
            Assert.False(new DevoceDownloadOptionEditor().IsVisible());
         }
         finally
         {
            // Set back to false so the machine option does not stay changed for later runs.
            key["DeviceDownloadNotSupported"] = false;
         }
      }

      /// <summary>Under a German user interface, a name given in English only is shown in English, not as the default text.</summary>
      [Fact]
      public void EnglishOnlyNameIsShownUnderGermanUI()
      {
         string stFolder = NewFolder();
         // The thread's UI culture is saved here and restored in finally.
         var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
         try
         {
            // Set before the repository is obtained and the import runs, so both run under a
            // German UI.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
            IDeviceRepository repository = RepositoryIn(stFolder, out IRepositorySource source);

            IDeviceIdentification id = ImportText(repository, source, stFolder, EnglishOnlyDescription.Replace("<ImportPluginVersion />", "").Replace("0000 4321", "0000 4322"));

            // The English string is expected instead of the element text "Default drive", even
            // though no German string exists.
            Assert.Equal("English drive", repository.GetDevice(id).DeviceInfo.Name);
         }
         finally
         {
            System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            Directory.Delete(stFolder, true);
         }
      }

      /// <summary>A description written by the device description builder, as converters make it, is
      /// imported from its stream and found with the builder's identification and texts.</summary>
      [Fact]
      public void BuiltDescriptionIsImportedFromStream()
      {
         string stFolder = NewFolder();
         try
         {
            IDeviceRepository repository = RepositoryIn(stFolder, out IRepositorySource source);
            var builder = (IBuilder)ComponentManager.Singleton.CreateInstance(new Guid("{7BAC9D1C-3D8C-4ce4-B614-108CF39EEEF3}"));
            builder.SetStringsNamespace("local");
            // Name and vendor get English strings only, under the local namespace set just before.
            IBuilderDeviceInfo info = builder.CreateDeviceInfo(builder.AddStringRef("en", "Name", "Built drive"), null,
               builder.AddStringRef("en", "Vendor", "Builder vendor"), "B-1", null, null);
            builder.CreateDevice(builder.CreateDeviceIdentification(4096, "0000 5678", "2.0.0.0"), info);
            var stream = new MemoryStream();
            builder.BuildDeviceDescription(stream);
            // Rewound so the import reads the description from its start.
            stream.Position = 0;

            IDeviceIdentification id = repository.ImportDevice(stream, source, Path.Combine(stFolder, "built.devdesc.xml"));

            Assert.Equal("0000 5678", id.Id);
            IDeviceDescription device = repository.GetDevice(id);
            Assert.Equal("Built drive", device.DeviceInfo.Name);
            Assert.Equal("Builder vendor", device.DeviceInfo.Vendor);
         }
         finally
         {
            Directory.Delete(stFolder, true);
         }
      }
   }
}

/*
 * Exports a local EtherNet/IP adapter to an EDS file and checks the written text. The adapter is a
 * mocked connector with no modules. Its description returns Drive.eds for any file key, and its
 * identity parameter carries the values the export is expected to write. EdsExport writes to a
 * unique temporary file, which is deleted afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorCIP.Tests
{
   public class CipEdsExportTests
   {
      static CipEdsExportTests()
      {
         // Loading the assemblies lets the component manager find their components before
         // CreateSystemInstances runs.
         System.Reflection.Assembly.Load("Core");
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorCIP");
      }

      /// <summary>
      /// A local EtherNet/IP adapter (no modules) whose description brings its adapter EDS file is exported: the
      /// written file carries the adapter's identity as the project sets it and keeps the description's connections.
      /// </summary>
      [Fact]
      public void LocalAdapterIsExportedWithItsIdentity()
      {
         ComponentManager.Singleton.CreateSystemInstances();
         var host = new HostParameters();
         // Id 2 holds the module identity; its members are stored as STRING literals in single
         // quotes.
         IParameter identity = host.Add(2, "Device", "localTypes:ModuleIdentity", ChannelType.None, null);
         identity.SubElements["VendorName"].Value = "'Export vendor'";
         identity.SubElements["ProductName"].Value = "'Export adapter'";
         identity.SubElements["VendorID"].Value = "4711";
         identity.SubElements["ProductCode"].Value = "33";

         string stEds = Path.Combine(Path.GetDirectoryName(typeof(CipEdsExportTests).Assembly.Location), "Drive.eds");
         var file = new Mock<IRepositoryFileReference2>();
         file.SetupGet(f => f.GetFilePath).Returns(stEds);
         file.Setup(f => f.OpenFileStream()).Returns(() => File.OpenRead(stEds));
         // Any file key gets Drive.eds, so the export finds its description whatever key it asks
         // for.
         var files = Mock.Of<IRepositoryFileReferenceCollection>(c => c[It.IsAny<string>()] == file.Object);
         var device = new Mock<IDeviceObject14>();
         device.SetupGet(d => d.DeviceInfo).Returns(Mock.Of<IDeviceInfo>(i => i.AdditionalFiles == files));
         var connectors = new Mock<IConnectorCollection>();
         // Returns a new empty enumerator on each call, so the device has no connectors however
         // often it is enumerated.
         connectors.Setup(c => c.GetEnumerator()).Returns(() => new IConnector[0].GetEnumerator());
         device.SetupGet(d => d.Connectors).Returns(connectors.Object);
         var adapter = new Mock<IConnector>();
         // 120 is the local adapter module type.
         adapter.SetupGet(c => c.ModuleType).Returns(120);
         adapter.SetupGet(c => c.HostParameterSet).Returns(host.Set);
         adapter.Setup(c => c.GetDeviceObject()).Returns(device.Object);
         adapter.As<IIoProvider>().SetupGet(p => p.Children).Returns(new IIoProvider[0]);

         // A guid in the name keeps repeated or parallel runs from sharing a file.
         string stExported = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".eds");
         try
         {
            Assert.True(new EdsExport(adapter.Object, device.Object).Export(stExported));

            string stText = File.ReadAllText(stExported);
            // The single-quoted identity values come out in double quotes in the EDS text.
            Assert.Contains("\"Export vendor\"", stText);
            Assert.Contains("\"Export adapter\"", stText);
            // The pattern allows any spacing around the equals sign.
            Assert.Matches(@"VendCode\s*=\s*4711", stText);
            Assert.Contains("Exclusive Owner", stText);
            // The adapter has no modules, so no modular section is written.
            Assert.DoesNotContain("[Modular]", stText);
         }
         finally
         {
            // Runs even when an assertion fails, so no exported file is left behind.
            File.Delete(stExported);
         }
      }
   }
}

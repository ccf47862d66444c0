/*
 * Checks that an EtherNet/IP device reads its EDS file's connections, assemblies and parameter
 * groups. The Connector helper builds a mocked adapter connector whose device description hands
 * out the given EDS file from the test output folder. EthernetIPDevice then parses that file
 * through the connector.
 */
using System.IO;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorCIP.Tests
{
   public class CipDeviceTests
   {
      /// <summary>
      /// Runs once, before the first test of the class.
      /// </summary>
      static CipDeviceTests()
      {
         // The host loads its own message service with the plug-ins.
         System.Reflection.Assembly.Load("Core");
      }

      /// <summary>A connector of a device whose description brings the given EDS file.</summary>
      private static IConnector Connector(string stEdsFile)
      {
         // The EDS file sits next to the test assembly, so the path is built from that assembly's
         // location.
         string stPath = Path.Combine(Path.GetDirectoryName(typeof(CipDeviceTests).Assembly.Location), stEdsFile);
         var file = new Mock<IRepositoryFileReference2>();
         file.SetupGet(f => f.GetFilePath).Returns(stPath);
         // The lambda opens a fresh stream on each call, so every reader gets its own stream at
         // position zero.
         file.Setup(f => f.OpenFileStream()).Returns(() => File.OpenRead(stPath));
         // Only the native EDS description key is answered; other keys give the mock's default.
         var files = Mock.Of<IRepositoryFileReferenceCollection>(c => c["Common.File.EDS.NativeDescription"] == file.Object);
         var device = Mock.Of<IDeviceObject>(d => d.DeviceInfo == Mock.Of<IDeviceInfo>(i => i.AdditionalFiles == files));
         // 101 is the module type these tests give a remote adapter.
         return Mock.Of<IConnector>(c => c.GetDeviceObject() == device && c.ModuleType == 101);
      }

      [Fact]
      public void TargetReadsConnectionsAssembliesAndGroupsOfItsEdsFile()
      {
         var device = new EthernetIPDevice(Connector("Drive.eds"));
         // A device whose EDS file was found is not generic.
         Assert.False(device.IsGenericDevice);
         CIPEDSFile eds = device.EDSFile;

         var connections = eds.ConnectionManager.Connections;
         Assert.Equal(new[] { "Exclusive Owner", "Input Only" }, connections.Select(c => c.ConnectionName));
         EthernetIpConnection owner = connections[0];
         Assert.Equal("Outputs", owner.ConsumingAssembly.Name);
         Assert.Equal("Inputs", owner.ProducingAssembly.Name);
         // Sizes left empty come from the assemblies; the input-only connection names its own.
         Assert.Equal(3u, owner.OtSize);
         Assert.Equal(4u, owner.ToSize);
         // The input-only connection consumes nothing, so it has no consuming assembly and an
         // originator-to-target size of zero.
         Assert.Null(connections[1].ConsumingAssembly);
         Assert.Equal(0u, connections[1].OtSize);
         Assert.Equal(2u, connections[1].ToSize);

         CIPAssembly outputs = owner.ConsumingAssembly;
         Assert.Equal(new[] { "Speed", "Mode" }, outputs.AssemblyParameters.Select(p => p.ParameterName));
         // 16 plus 8 bits is 24 bits, which gives the 3 bytes of the owner's originator-to-target
         // size checked above.
         Assert.Equal(new[] { 16, 8 }, outputs.AssemblyParameters.Select(p => p.AssemblyBitSize));
         // A ';' inside a quoted string does not end the entry.
         Assert.Equal("Speed setpoint; in rpm", outputs.AssemblyParameters[0].HelpString);
         // The assembly the adapter consumes reports the Input channel type.
         Assert.Equal(ChannelType.Input, eds.GetAssemblyChannelType(outputs));

         // Single throws unless the file has exactly one parameter group.
         CIPParameterGroup group = eds.ParamGroups.Single();
         Assert.Equal("Setpoints", group.GroupName);
         Assert.Equal(new[] { "Speed", "Mode" }, group.ParameterList.Select(p => p.ParameterName));
      }
   }
}

/*
 * Checks the scanner's connector editor and the flag that marks the own scanner. The first test
 * places a scanner device in a loaded project, with one remote adapter as its child. It opens the
 * editor through its factory and reads the adapter's connection from the network overview page.
 * The second test checks EtherNetIPHelper.IsELREVIAScanner against the flag parameter.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PropertyView.Controls;
using Xunit;

namespace DeviceEditorCIP.Tests
{
   public class CipScannerPagesTests
   {
      static CipScannerPagesTests()
      {
         System.Reflection.Assembly.Load("Core");
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorCIP");
      }

      [Fact]
      public void ScannerPagesShowItsRemoteAdaptersAndTheirConnections()
      {
         var adapterHost = new HostParameters();
         IConnector adapter = CipTargetPagesTests.Adapter(adapterHost);
         // Gives the adapter the EDS file's exclusive owner connection, so the overview has a row
         // to show.
         Assert.True(new EthernetIPDevice(adapter).AddFirstEOConnection());

         ComponentManager.Singleton.CreateSystemInstances();
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // A minimal project document is enough for the object manager to hand out a project
         // handle.
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var device = new Mock<IDeviceObject14>();
         Guid guid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), device.Object, "Scanner", -1);
         // The meta object links the mocked device to the project entry added above.
         device.SetupGet(d => d.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ProjectHandle == nProject && m.ObjectGuid == guid));
         var scanner = new Mock<IConnector10>();
         scanner.SetupGet(c => c.ModuleType).Returns(100);
         scanner.SetupGet(c => c.HostParameterSet).Returns(new HostParameters().Set);
         scanner.Setup(c => c.GetDeviceObject()).Returns(device.Object);
         // The adapter is the scanner's only child.
         scanner.As<IIoProvider>().SetupGet(p => p.Children).Returns(new[] { (IIoProvider)adapter });

         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{4D2C8B61-7E3A-4F19-A0B5-92C6E1D7F034}"));
         // This factory does not take adapters; -1 means no match.
         Assert.Equal(-1, factory.GetMatch(null, adapter));
         IConnectorEditor editor = factory.Create(null, scanner.Object, null);
         // The editor fetches its connector through the frame by id, so the frame answers id 2
         // with the scanner.
         editor.ConnectorEditorFrame = Mock.Of<IConnectorEditorFrame>(f => f.GetConnector(2, It.IsAny<bool>()) == scanner.Object);
         editor.ConnectorId = 2;
         // Reload builds the pages from the connector.
         editor.Reload();

         Assert.Equal(new[] { "ScannerEditorPage", "NetworkOverviewEditorPage" }, editor.Pages.Select(p => p.GetType().Name));
         var connections = (TreeTableView)editor.Pages[1].Control.Controls.Find("ttvConnection", true).Single();
         // GetModelNode gives the row behind the first tree node; the null-conditional ToString
         // lets an empty cell fail the assert instead of throwing.
         var row = connections.GetModelNode(connections.Nodes[0]);
         Assert.Equal("Exclusive Owner", row.GetValue(0)?.ToString());
         Assert.Equal("10", row.GetValue(1)?.ToString());
         // Only columns 0, 1 and 4 are checked.
         Assert.Equal("Test drive", row.GetValue(4)?.ToString());
      }

      [Fact]
      public void ScannerIsTheOwnScannerOnlyWhereItsFlagParameterSaysSo()
      {
         // The flag decides the scanner's IP and mask routing and its driver library.
         var host = new HostParameters();
         var scanner = Mock.Of<IConnector>(c => c.ModuleType == 100 && c.HostParameterSet == host.Set);
         // Without parameter 0x70000000, the scanner is not the own scanner.
         Assert.False(EtherNetIPHelper.IsELREVIAScanner(scanner));
         host.Add(0x70000000, "IsELREVIA", "std:BOOL", ChannelType.None, null, "TRUE");
         // The same connector is checked again after the flag is added with TRUE.
         Assert.True(EtherNetIPHelper.IsELREVIAScanner(scanner));
      }
   }
}

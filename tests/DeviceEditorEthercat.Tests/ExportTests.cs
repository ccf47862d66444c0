/*
 * Builds a master with one slave from Moq mocks added to the object manager, runs the XML export
 * on the master, and reads the written file back to check the master's name and the slave's
 * identity. AddObject returns the guids that the mocks' meta objects then report, so the export
 * can find both devices by guid inside the loaded project. The slave is reached through the
 * master's host connector, whose IIoProvider children hold the slave connector. That connector
 * also carries the vendor, product and revision parameters that end up in the slave's Info
 * element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class ExportTests
   {
      /// <summary>
      /// Returns a parameter set that answers Contains and GetParameter from the dictionary and
      /// gives null for an id it lacks; enumerating it yields no parameters, so only lookups by id
      /// see the values.
      /// </summary>
      private static IParameterSet Parameters(Dictionary<long, string> values)
      {
         var set = new Mock<IParameterSet>();
         set.Setup(s => s.Contains(It.IsAny<long>())).Returns<long>(values.ContainsKey);
         // Each lookup of a known id creates a new IParameter mock whose Value is the dictionary's
         // string.
         set.Setup(s => s.GetParameter(It.IsAny<long>())).Returns<long>(id => values.TryGetValue(id, out string v) ? Mock.Of<IParameter>(p => p.Value == v) : null);
         set.Setup(s => s.GetEnumerator()).Returns(() => new IParameter[0].GetEnumerator());
         return set.Object;
      }

      /// <summary>The ENI file of a master and its one slave: the slave's identity comes from its connector's parameters.</summary>
      [Fact]
      public void TheConfigurationOfAMasterAndItsSlaveIsWrittenOut()
      {
         // Start must run before GetSystemInstance, because the system instances exist only after
         // it has run once.
         TestSystem.Start();
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // Loads a minimal project from an in-memory XML document; the returned handle ties every
         // later AddObject and meta object to this project.
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "e", Path.GetTempPath());
         var host = new Mock<IConnector>();
         host.SetupGet(c => c.ConnectorRole).Returns(ConnectorRole.Host);
         // The host is given only the master cycle time, as the string that the parameter's Value
         // holds.
         host.SetupGet(c => c.HostParameterSet).Returns(Parameters(new Dictionary<long, string> { { (long)ETCConstants.ETC_MASTER_CYCLETIME, "4000" } }));
         // One slave (vendor 2, product 0x03EA3052) on the master's line.
         var slaveParameters = Parameters(new Dictionary<long, string>
         {
            { (long)ETCConstants.ETC_VENDORIDSLAVE, "2" }, { (long)ETCConstants.ETC_PRODUCTCODESLAVE, "16#03EA3052" }, { (long)ETCConstants.ETC_REVNUMBEROFSLAVE, "16#00100000" }
         });
         var slaveConnector = new Mock<IConnector>();
         slaveConnector.SetupGet(c => c.ConnectorRole).Returns(ConnectorRole.Child);
         slaveConnector.SetupGet(c => c.HostParameterSet).Returns(slaveParameters);
         var slaveConnectors = new Mock<IConnectorCollection>();
         // The enumerator is built inside a lambda, so slaveConnector.Object is not created yet;
         // Moq accepts the As<IIoProvider> call below only while the mock's object has not been
         // created.
         slaveConnectors.Setup(c => c.GetEnumerator()).Returns(() => new[] { slaveConnector.Object }.GetEnumerator());
         var slave = new Mock<IDeviceObject>();
         slave.SetupGet(d => d.Connectors).Returns(slaveConnectors.Object);
         // AddObject files the slave at the project root (Guid.Empty parent) under the name that
         // the export later writes as the slave's Name; the guid it returns is the one the meta
         // object reports.
         Guid slaveGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), slave.Object, "EL1002", -1);
         // The meta object points back at the slave device through Object, so code that starts
         // from the meta object reaches the same mock.
         var slaveMeta = Mock.Of<IMetaObject>(m => m.ProjectHandle == nProject && m.ObjectGuid == slaveGuid && m.Name == "EL1002" && m.Object == slave.Object);
         slave.SetupGet(d => d.MetaObject).Returns(slaveMeta);
         // As<IIoProvider> makes the same connector mock implement IIoProvider too, so casting the
         // connector gives a provider with the slave module type, the same parameter set and no
         // children.
         var slaveProvider = slaveConnector.As<IIoProvider>();
         slaveProvider.SetupGet(p => p.TypeId).Returns(ETCConstants.ETC_MODULETYPE_SLAVE);
         slaveProvider.SetupGet(p => p.ParameterSet).Returns(slaveParameters);
         slaveProvider.SetupGet(p => p.Children).Returns(new IIoProvider[0]);
         slaveProvider.Setup(p => p.GetMetaObject()).Returns(slaveMeta);
         // The host connector's provider lists the slave provider as its only child, which is the
         // link from the master to the slave.
         host.As<IIoProvider>().SetupGet(p => p.Children).Returns(new[] { slaveProvider.Object });
         var connectors = new Mock<IConnectorCollection>();
         connectors.Setup(c => c.GetEnumerator()).Returns(() => new[] { host.Object }.GetEnumerator());
         var master = new Mock<IDeviceObject>();
         master.SetupGet(d => d.Connectors).Returns(connectors.Object);
         // The master is added like the slave, and its meta object is set only after AddObject has
         // returned the guid that Export receives.
         Guid masterGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), master.Object, "EtherCAT_Master", -1);
         master.SetupGet(d => d.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ProjectHandle == nProject && m.ObjectGuid == masterGuid && m.Name == "EtherCAT_Master"));

         // Each run gets a new file name under the temp path, and the finally block deletes the
         // file whether or not the asserts pass.
         string stFile = Path.Combine(Path.GetTempPath(), "EcTest_" + Guid.NewGuid().ToString("N") + ".xml");
         try
         {
            // Export must report success before the file is read back.
            Assert.True(new EtherCATExportXML().Export(stFile, false, nProject, masterGuid));
            XElement config = XDocument.Load(stFile).Root.Element("Config");
            Assert.Equal("EtherCAT_Master", (string)config.Element("Master").Element("Info").Element("Name"));
            // Single fails the test unless the Config element holds exactly one Slave element.
            XElement info = config.Elements("Slave").Single().Element("Info");
            Assert.Equal("EL1002", (string)info.Element("Name"));
            // No parameter given above holds 1001, so this physical address comes from the export
            // itself.
            Assert.Equal(1001, (int)info.Element("PhysAddr"));
            Assert.Equal(2, (int)info.Element("VendorId"));
            // Product code and revision were given as IEC hex literals such as "16#03EA3052", but
            // the XML must hold them as numbers equal to the same C# hex values.
            Assert.Equal(0x03EA3052, (int)info.Element("ProductCode"));
            Assert.Equal(0x00100000, (int)info.Element("RevisionNo"));
         }
         finally
         {
            File.Delete(stFile);
         }
      }
   }
}

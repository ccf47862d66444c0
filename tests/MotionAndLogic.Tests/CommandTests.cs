/*
 * Loads a project into the object manager and registers a Moq device object in it as the selected
 * slave. It then creates the CiA402 connector command by its type guid and runs it in batch mode.
 * The slave's AddConnector function keeps the XML document the command passes, and the test reads
 * from it the connector id, interface, module type and the slot's device type.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Commands;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace MotionAndLogic.Tests
{
   /// <summary>The generic CiA402 axis command, created by its type guid, on the selected EtherCAT slave.</summary>
   public class CommandTests
   {
      /// <summary>
      /// Runs MotionAndLogicPluginTests.Start once, before the first test of this class uses
      /// ComponentManager.Singleton.
      /// </summary>
      static CommandTests() => MotionAndLogicPluginTests.Start();

      [Fact]
      public void TheGenericAxisCommandHandsTheSelectedEtherCatSlaveItsConnector()
      {
         IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // The project is loaded from an in-memory XML document holding only a Profile attribute,
         // and nHandle identifies it in the later object-manager calls.
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid guid = Guid.NewGuid();
         XmlDocument added = null;
         var slave = new Mock<IDeviceObject>();
         slave.SetupGet(d => d.DeviceIdentification).Returns(Mock.Of<IDeviceIdentification>(i => i.Type == 65 && i.Id == "slave"));
         // The slave has no connectors yet: its collection enumerates an empty array.
         slave.SetupGet(d => d.Connectors).Returns(Mock.Of<IConnectorCollection>(c => c.GetEnumerator() == new IConnector[0].GetEnumerator()));
         // MetaObject is evaluated on each read, so it returns the object registered by AddObject
         // below.
         slave.SetupGet(d => d.MetaObject).Returns(() => objectMgr.GetObjectToRead(nHandle, guid));
         var functions = slave.As<IGenericInterfaceExtensionProvider>();
         // The command reaches the slave through IGenericInterfaceExtensionProvider. AddConnector
         // is reported as available, and its XmlDocument argument is kept in added.
         functions.Setup(f => f.IsFunctionAvailable("AddConnector")).Returns(true);
         functions.Setup(f => f.CallFunction("AddConnector", It.IsAny<XmlDocument>())).Callback<string, XmlDocument>((_, doc) => added = doc).Returns(new XmlDocument());
         objectMgr.AddObject(nHandle, Guid.Empty, guid, slave.As<IObject>().Object, "Slave", -1);
         // The slave is selected in the primary project before the command is created and run.
         MotionAndLogicPluginTests.SelectInPrimaryProject(nHandle, guid);

         var command = (AddCiA402Connector)ComponentManager.Singleton.CreateInstance(new Guid("{650DF4B5-0023-48FD-B7B5-C3284671B215}"));
         Assert.True(command.IsVisible(true));
         // ExecuteBatch without arguments runs the command, which calls the slave's AddConnector.
         command.ExecuteBatch(new string[0]);

         // The first generic connector of the slave: id 1000, the generic interface, its axis slot.
         XmlElement connector = (XmlElement)added.SelectSingleNode("/doc/Connector");
         // The id appears twice: as the document's value element and as the connector's
         // connectorId attribute.
         Assert.Equal("1000", added.SelectSingleNode("/doc/value").InnerText);
         Assert.Equal("1000", connector.GetAttribute("connectorId"));
         Assert.Equal("Common.SoftMotion.EtherCAT.LGeneric", connector.GetAttribute("interface"));
         Assert.Equal("1279", connector.GetAttribute("moduleType"));
         Assert.Equal("33606", ((XmlElement)connector.SelectSingleNode("Slot/DeviceType")).GetAttribute("deviceType"));
      }
   }
}

using System;
using System.IO;
using Lanrovel.PlcDesigner.EtherCAT.Contracts;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace EtherCATPlugin.Tests
{
   public class EtherCATPluginTests
   {
      private static readonly Guid DiagnosticFactoryGuid = new Guid("{3EF5D670-9078-45c0-A61E-7B4C03695064}");

      /// <summary>The plug-ins sit beside the tests; the host creates the EtherCAT plug-in as its system instance.</summary>
      static EtherCATPluginTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(EtherCATPluginTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         ((ISystemInstanceRequiresInitialization)ComponentManager.Singleton.GetSystemInstance<ILanrovelEtherCat>()).OnAllSystemInstancesAvailable();
      }

      // The diagnostic connector editor factory takes only the child connector of an EtherCAT
      // slave device (type 64); a master's connector or another device type is left to others.
      [Fact]
      public void TheDiagnosticFactoryTakesOnlyAnEtherCatSlavesChildConnector()
      {
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(DiagnosticFactoryGuid);
         IConnector child = Mock.Of<IConnector>(c => c.ConnectorRole == ConnectorRole.Child);
         IConnector parent = Mock.Of<IConnector>(c => c.ConnectorRole == ConnectorRole.Parent);

         Assert.Equal(100, factory.GetMatch(Device(64), child));
         Assert.Equal(-1, factory.GetMatch(Device(64), parent));
         Assert.Equal(-1, factory.GetMatch(Device(65), child));
      }

      private static IDeviceObject Device(int type) => Mock.Of<IDeviceObject>(d => d.DeviceIdentification.Type == type);
   }
}

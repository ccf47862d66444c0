using System;
using System.Collections;
using System.IO;
using System.Text;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors.OpcUaServer;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace PlcDesigner.LESAdapter.Tests
{
   public class LesAdapterEditorsTests
   {
      static LesAdapterEditorsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LesAdapterEditorsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The device editor's factory for LES connectors, as the host creates it by its guid.</summary>
      private static LES_AdapterFactory HostFactory() =>
         ComponentManager.Singleton.CreateInstance<LES_AdapterFactory>(new Guid("{66D2AEF6-3F24-4a46-B90B-DAE3CB23751B}"));

      private class CustomItems : ArrayList, ICustomItemList
      {
         public CustomItems(params ICustomItem[] items) : base(items) { }

         ICustomItem ICustomItemList.this[int nIndex] => (ICustomItem)this[nIndex];
      }

      private class Connectors : ArrayList, IConnectorCollection
      {
         IConnector IConnectorCollection.this[int nIndex] => (IConnector)this[nIndex];
      }

      /// <summary>A primary project made for the test with one device on an LES connector; the connector.</summary>
      private static IConnector LesConnectorOfDeviceInPrimaryProject()
      {
         IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Editors.project", Path.GetTempPath());
         Guid guid = Guid.NewGuid();
         var device = new Mock<IDeviceObject>();
         device.Setup(d => d.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ObjectGuid == guid));
         device.Setup(d => d.DeviceIdentification).Returns(Mock.Of<IDeviceIdentification>(i => i.Id == "3B_1900_0001"));
         objectMgr.AddObject(nHandle, Guid.Empty, guid, device.Object, "Drive", -1);
         var project = new Mock<IProject>();
         project.Setup(p => p.Handle).Returns(nHandle);
         ((TestProjectManager)ComponentManager.Singleton.GetSystemInstance<IProjectManager>()).PrimaryProject = project.Object;
         LES_Adapter.CreateSingletonInstance();
         var connector = new Mock<IConnector>();
         connector.Setup(c => c.CustomItems).Returns(new CustomItems(Mock.Of<ICustomItem>(i => i.Name == "LES_Adapter" && i.Data == "<LES_Adapter/>")));
         connector.Setup(c => c.GetDeviceObject()).Returns(device.Object);
         var connectors = new Connectors { connector.Object };
         device.Setup(d => d.Connectors).Returns(connectors);
         return connector.Object;
      }

      // The host's device editor asks the LES factory for the editor of a device on an LES
      // connector; with no LES device description for it the editor's one tab page says so.
      [Fact]
      public void TheTabPageOfALesDeviceWithoutDescriptionSaysItIsMissing()
      {
         IConnector connector = LesConnectorOfDeviceInPrimaryProject();

         IConnectorEditor editor = HostFactory().Create(connector.GetDeviceObject(), connector, null);

         Assert.IsType<LES_MissingDeviceDescription>(editor);
         var page = Assert.IsType<MissingDeviceDescritionCtrl>(Assert.Single(editor.Pages));
         Assert.Same(page, page.Control);
         Assert.False(string.IsNullOrEmpty(page.InfoText));
      }

      // The OPC UA server connector of a controller (module type 33501) gets the OPC UA editor
      // from the host's factory: one settings page and no generic parameter editor; other
      // connectors it leaves to other factories.
      [Fact]
      public void TheOpcUaServerConnectorGetsItsSettingsPage()
      {
         IConnector connector = LesConnectorOfDeviceInPrimaryProject();
         var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid("{2F3ACEE9-193B-4E3F-8A64-96F41FDB98E2}"));
         Assert.Equal(-1, factory.GetMatch(connector.GetDeviceObject(), connector));
         Assert.Equal(100, factory.GetMatch(null, Mock.Of<IConnector>(c => c.ModuleType == 33501)));

         IConnectorEditor editor = factory.Create(connector.GetDeviceObject(), connector, null);

         Assert.True(editor.HideGenericEditor);
         Assert.IsType<OpcUaSettingDiagnosticCtrl>(Assert.Single(editor.Pages));
      }
   }
}

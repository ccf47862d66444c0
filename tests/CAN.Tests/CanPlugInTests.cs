using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Lanrovel.PLCDesigner3.EtherCATPlugIn.CAN;
using Lanrovel.PlcDesigner.CAN.PlugIn;
using Lanrovel.PlcDesigner.CAN.PlugIn.EasyExportImport;
using Lanrovel.PlcDesigner.CAN.PlugIn.EdsFile;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace CAN.Tests
{
   public class CanPlugInTests
   {
      private static readonly Guid CanTabPageFactoryGuid = new Guid("{085C1424-0776-4B09-B545-E0301DFB21B0}");

      static CanPlugInTests()
      {
         // The host loads the plug-in by its assembly name.
         Assembly.Load("Lanrovel.PlcDesigner.CAN.PlugIn");
         ComponentManager.Singleton.CreateSystemInstances();
      }

      private static IDeviceObject Device(int type) => Mock.Of<IDeviceObject>(d => d.DeviceIdentification.Type == type);

      private static IConnector Connector(int moduleType, string busInterface) => Mock.Of<IConnector>(c => c.ModuleType == moduleType && c.Interface == busInterface);

      // The host hands out the plug-in under its system interface and creates its connector editor
      // factory by type guid; a CAN device's CAN connector gets the editor with the CAN bus page, which
      // shows the connector as the editor frame hands it out.
      [Fact]
      public void ACanConnectorGetsItsCanBusPageFromTheFactoryTheHostCreates()
      {
         Assert.IsType<PlugIn>(ComponentManager.Singleton.GetSystemInstance<ILanrovelCan>());
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(CanTabPageFactoryGuid);
         IDeviceObject device = Device(15);
         IConnector connector = Connector(15, "Common.CANbus");
         Assert.Equal(100, factory.GetMatch(device, connector));

         IConnectorEditor editor = factory.Create(device, connector, null);
         var page = Assert.IsType<CanTabPageCanBus>(Assert.Single(editor.Pages));
         Assert.False(editor.HideGenericEditor);
         Assert.Contains("Common.CANbus", page.Control.Controls[0].Text);

         editor.ConnectorId = 3;
         var frame = new Mock<IConnectorEditorFrame>();
         frame.Setup(f => f.GetConnector(3, false)).Returns(Connector(15, "Lanrovel.CANopen"));
         editor.ConnectorEditorFrame = frame.Object;
         Assert.Contains("Lanrovel.CANopen", page.Control.Controls[0].Text);
      }

      // Only a device of type 15 with a connector of module type 15 gets the CAN editor.
      [Theory]
      [InlineData(15, 16)]
      [InlineData(16, 15)]
      public void TheFactoryDeclinesOtherDevicesAndConnectors(int deviceType, int moduleType)
      {
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(CanTabPageFactoryGuid);
         Assert.Equal(-1, factory.GetMatch(Device(deviceType), Connector(moduleType, "Common.CANbus")));
      }

      // The export service answers only the EDS export on exactly one object, before it asks the host.
      [Fact]
      public void TheEdsExportIsOfferedOnlyForItsFunctionOnOneObject()
      {
         var service = new EasyExportImportService();
         Guid device = Guid.NewGuid();
         Assert.False(service.IsFunctionEnabled("ExportEsi", new[] { device }));
         Assert.False(service.IsFunctionEnabled("ExportEds", null));
         Assert.False(service.IsFunctionEnabled("ExportEds", new[] { device, Guid.NewGuid() }));
         Assert.False(service.ExecuteFunction("ExportLpk", new[] { device }, new[] { "CalledByUi" }));
      }

      // Section names: any name starting with a hex digit is taken for an object index (sub-indices, and
      // names such as "FileInfo", too); the object list sections are not. A key
      // line splits at its first '=' only, and a line without '=' gives no tokens.
      [Fact]
      public void SectionNamesAndKeyLinesAreReadAsTheTemplateWritesThem()
      {
         Assert.True(EdsGenerator.IsIndex("1018sub2"));
         Assert.True(EdsGenerator.IsIndex("a000"));
         Assert.True(EdsGenerator.IsIndex("FileInfo"));
         Assert.False(EdsGenerator.IsIndex("ManufacturerObjects"));
         Assert.False(EdsGenerator.IsIndex("OptionalObjects"));
         Assert.False(EdsGenerator.IsIndex(""));
         Assert.Equal(new[] { "ParameterName", "a=b" }, EdsGenerator.SplitKey("ParameterName=a=b"));
         Assert.Empty(EdsGenerator.SplitKey("[2000]"));
      }

      private static string[] GenerateEds(Dictionary<int, EdsParameter> controllerObjects, params string[] template)
      {
         string templateFile = Path.GetTempFileName();
         string targetFile = Path.GetTempFileName();
         try
         {
            File.WriteAllLines(templateFile, template);
            object[] args = { templateFile, targetFile, "Plc", "0x1", "7", controllerObjects, null };
            bool ok = (bool)typeof(EdsGenerator).GetMethod("CreateEdsFile", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            Assert.True(ok, (string)args[6]);
            return File.ReadAllLines(targetFile);
         }
         finally
         {
            File.Delete(templateFile);
            File.Delete(targetFile);
         }
      }

      // The controller's objects join the template's manufacturer objects, also where the template
      // lists none; the list header is written once, and every section keeps its header, also one
      // that a section with missing optional keys or the object list runs into.
      [Fact]
      public void TheEdsFileGetsTheControllerObjectsAndKeepsEverySectionHeader()
      {
         var controllerObject = new EdsParameter("2001");
         string next = null, error = null;
         using (var rd = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes("ParameterName=Speed\r\nObjectType=0x7\r\n[End]\r\n"))))
            Assert.Equal(EdsGenerator.Result.Ok, controllerObject.ReadFromEdsContent(rd, ref next, ref error));
         var controllerObjects = new Dictionary<int, EdsParameter> { { controllerObject.Index, controllerObject } };

         string[] eds = GenerateEds(controllerObjects,
            "[FileInfo]", "FileName=template.eds",
            "[DeviceInfo]", "ProductName=Template", "ProductNumber=0x0", "RevisionNumber=0",
            "[ManufacturerObjects]", "SupportedObjects=1", "1=0x2000",
            "[2000]", "ParameterName=Mode", "ObjectType=0x7",
            "[SupportedModules]", "NrOfEntries=0");
         Assert.Equal(new[] { "[FileInfo]", "[DeviceInfo]", "[ManufacturerObjects]", "[2000]", "[2001]", "[SupportedModules]" }, eds.Where(l => l.StartsWith("[")));
         Assert.Equal(new[] { "SupportedObjects=2", "1=0x2000", "2=0x2001" }, eds.SkipWhile(l => l != "[ManufacturerObjects]").Skip(1).Take(3));
         Assert.Equal("NrOfEntries=0", eds.Last());

         eds = GenerateEds(controllerObjects, "[DeviceInfo]", "ProductName=Template", "ProductNumber=0x0", "RevisionNumber=0", "[ManufacturerObjects]", "SupportedObjects=0");
         Assert.Equal(new[] { "[ManufacturerObjects]", "SupportedObjects=1", "1=0x2001", "", "[2001]", "ParameterName=Speed", "ObjectType=0x7" }, eds.SkipWhile(l => l != "[ManufacturerObjects]").Take(7));
      }
   }
}

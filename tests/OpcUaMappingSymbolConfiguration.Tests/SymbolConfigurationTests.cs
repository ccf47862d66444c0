/*
 * Builds a project through the host's object manager with two top-level devices, each holding one
 * application, and writes three symbol configuration files beside the project file. It then asks
 * SymbolConfigHelper for the files of the first device. Only the files named after the project
 * Plant, the device Plc and its application App are expected: the plain file and the one with the
 * SaSymbolConfiguration suffix, in that order.
 */
using System;
using System.IO;
using System.Text;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PlcDesigner.OpcUaMappingEditor.PlugIn.SymbolConfiguration;
using Xunit;

namespace OpcUaMappingSymbolConfiguration.Tests
{
   public class SymbolConfigurationTests
   {
      // The mapping editor's back end imports the symbol configuration that the build wrote beside
      // the project for an application below the editor's PLC.
      [Fact]
      public void TheSymbolConfigurationFilesOfTheApplicationsBelowThePlcAreFound()
      {
         // System instances are created before the object manager is fetched from the component
         // manager.
         ComponentManager.Singleton.CreateSystemInstances();
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         string folder = Path.Combine(Path.GetTempPath(), "OpcUaMappingTests" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(folder);
         // The project file Plant.project in the temporary folder supplies the Plant prefix of the
         // file names.
         TestProjectManager.Primary = Mock.Of<IProject>(p => p.Path == Path.Combine(folder, "Plant.project"));

         // Loads a minimal project XML from memory. The returned handle is used for every
         // AddObject call below.
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", folder);
         Guid plc = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(), "Plc", -1);
         Guid app = objectMgr.AddObject(nHandle, plc, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "App", -1);
         Guid other = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(), "Other", -1);
         // Other and App2 lie outside Plc, so Plant.Other.App2.xml must not be returned.
         objectMgr.AddObject(nHandle, other, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "App2", -1);
         foreach (string name in new[] { "Plant.Plc.App.xml", "Plant.Plc.App.SaSymbolConfiguration.1.xml", "Plant.Other.App2.xml" })
            File.WriteAllText(Path.Combine(folder, name), "<Symbolconfiguration/>");
         var plcObject = Mock.Of<IDeviceObject>(d => d.MetaObject == objectMgr.GetObjectToRead(nHandle, plc));

         string[] files = SymbolConfigHelper.GetFileNamesOfSymbolConfigurations(plcObject);

         // Assert.Equal also checks order: the plain file comes before the suffixed one.
         Assert.Equal(new[] { Path.Combine(folder, "Plant.Plc.App.xml"), Path.Combine(folder, "Plant.Plc.App.SaSymbolConfiguration.1.xml") }, files);
         Directory.Delete(folder, true);
      }
   }
}

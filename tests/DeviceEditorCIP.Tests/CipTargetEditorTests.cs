/*
 * Checks the target editor page of an EtherNet/IP adapter without an EDS file. The page must show
 * the vendor code and its keying check box, and an edit must reach the connector's parameter only
 * when the editor saves. Adapter builds the connector over a mocked parameter set that holds just
 * the vendor code and the keying flags. It also registers the device in a loaded project. The
 * factory is the one that opens adapter editors.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorCIP.Tests
{
   public class CipTargetEditorTests
   {
      /// <summary>
      /// Parameter ids of the vendor code and of the keying flags structure.
      /// </summary>
      private const long VendorCode = 512, KeyingFlags = 517;

      static CipTargetEditorTests()
      {
         System.Reflection.Assembly.Load("Core");
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorCIP");
      }

      private static Mock<IParameter> Parameter(string stValue)
      {
         var parameter = new Mock<IParameter>();
         // SetupProperty makes Value keep what is written, so the saved value can be read back
         // from the mock.
         parameter.SetupProperty(p => p.Value, stValue);
         return parameter;
      }

      /// <summary>The connector of an EtherNet/IP adapter without EDS file (a generic device) in a project.</summary>
      private static Mock<IConnector> Adapter(Mock<IParameter> vendorCode)
      {
         var checkVendor = Parameter("TRUE");
         var flags = Parameter(null);
         // The flags structure has only the CheckVendorCode member, answered with TRUE below.
         flags.Setup(p => p.SubElements.Contains(It.IsAny<string>())).Returns<string>(st => st == "CheckVendorCode");
         flags.Setup(p => p["CheckVendorCode"]).Returns(checkVendor.Object);
         var set = new Mock<IParameterSet>();
         // Only these two ids are present in the set.
         set.Setup(s => s.Contains(It.IsAny<long>())).Returns<long>(id => id == VendorCode || id == KeyingFlags);
         set.Setup(s => s.GetParameter(VendorCode)).Returns(vendorCode.Object);
         set.Setup(s => s.GetParameter(KeyingFlags)).Returns(flags.Object);

         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var device = new Mock<IDeviceObject14>();
         Guid guid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), device.Object, "Adapter", -1);
         // Ties the device to the project entry just added.
         device.SetupGet(d => d.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ProjectHandle == nProject && m.ObjectGuid == guid));

         var connector = new Mock<IConnector>();
         connector.SetupGet(c => c.ModuleType).Returns(101);
         connector.SetupGet(c => c.HostParameterSet).Returns(set.Object);
         // No DeviceInfo is set up, so the device brings no EDS file.
         connector.Setup(c => c.GetDeviceObject()).Returns(device.Object);
         return connector;
      }

      [Fact]
      public void AdapterGetsTheTargetPageWhoseEditReachesTheConnectorOnSave()
      {
         ComponentManager.Singleton.CreateSystemInstances();
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{7B1E5A43-2C7D-4E0B-9C1A-34D2A6F0C034}"));
         var vendorCode = Parameter("999");
         var adapter = Adapter(vendorCode);
         var scanner = new Mock<IConnector>();
         scanner.SetupGet(c => c.ModuleType).Returns(100);

         // A scanner (100) gets no editor from this factory: -1 and null.
         Assert.Equal(-1, factory.GetMatch(null, scanner.Object));
         Assert.Null(factory.Create(null, scanner.Object, null));
         // 100 is the factory's match value for an adapter.
         Assert.Equal(100, factory.GetMatch(null, adapter.Object));
         IConnectorEditor editor = factory.Create(null, adapter.Object, null);
         var frame = new Mock<IConnectorEditorFrame>();
         frame.Setup(f => f.GetConnector(3, It.IsAny<bool>())).Returns(adapter.Object);
         editor.ConnectorEditorFrame = frame.Object;
         editor.ConnectorId = 3;
         // Reload fills the pages from the connector the frame returns for id 3.
         editor.Reload();

         IEditorPage page = editor.Pages.First();
         var tbVendor = (TextBox)page.Control.Controls.Find("_tbVendorCode", true).Single();
         Assert.Equal("999", tbVendor.Text);
         // The check box follows the TRUE of the CheckVendorCode member.
         Assert.True(((CheckBox)page.Control.Controls.Find("_ckbVendorCode", true).Single()).Checked);

         tbVendor.Text = "123";
         // The edit asks the frame for the connector with true as the second argument.
         frame.Verify(f => f.GetConnector(3, true));
         // The parameter keeps the old value until the editor saves.
         Assert.Equal("999", vendorCode.Object.Value);
         editor.Save(true);
         // Save(true) writes the text box value into the parameter.
         Assert.Equal("123", vendorCode.Object.Value);
      }
   }
}

/*
 * Covers two parts of the local adapter support. The first test loads a module's identity into
 * LocalModuleModel and saves it back. It checks that a member the description makes read-only
 * keeps its value. The second test registers the connection tag page twice with one adapter model
 * and checks that the connection tree is not doubled. Both tests use mocked connectors over
 * HostParameters, and the second also uses the shared Drive.eds file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCIP.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PropertyView.Controls;
using Xunit;

namespace DeviceEditorCIP.Tests
{
   public class CipLocalModuleTests
   {
      static CipLocalModuleTests()
      {
         System.Reflection.Assembly.Load("Core");
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorCIP");
      }

      [Fact]
      public void ModuleModelLoadsTheIdentityAndSavesTheWritableMembers()
      {
         var host = new HostParameters();
         // Identity members are given as single-quoted STRING literals, as the host stores them.
         IParameter identity = host.Add(2, "Device", "localTypes:ModuleIdentity", ChannelType.None, null);
         identity.SubElements["VendorName"].Value = "'Test vendor'";
         identity.SubElements["ProductName"].Value = "'IO module'";
         identity.SubElements["VendorID"].Value = "999";
         // The adapter assemblies the module's inputs and outputs go to.
         host.Add(10, "ConsumingAssemblyID", "std:UDINT", ChannelType.None, null, "100");
         host.Add(11, "ProducingAssemblyID", "std:UDINT", ChannelType.None, null, "150");
         // The description lets the product name be read only.
         Mock.Get((IDataElement6)identity.SubElements["ProductName"]).Setup(e => e.GetAccessRight(false)).Returns(AccessRight.Read);

         ComponentManager.Singleton.CreateSystemInstances();
         var device = new Mock<IDeviceObject14>();
         var connectors = new Mock<IConnectorCollection>();
         connectors.Setup(c => c.GetEnumerator()).Returns(() => new IConnector[0].GetEnumerator());
         device.SetupGet(d => d.Connectors).Returns(connectors.Object);
         // 102 is the module type of a local module; the device has no connectors.
         var module = Mock.Of<IConnector>(c => c.ModuleType == 102 && c.HostParameterSet == host.Set && c.GetDeviceObject() == device.Object);
         // With these parameters the module is not handled as a legacy module.
         Assert.False(LocalAdapterHelper.IsLegacyModule(module));

         // As the adapter notification initializes a new module: loaded, then saved back.
         var model = new LocalModuleModel();
         // LoadData strips the literal quotes, so "'Test vendor'" becomes "Test vendor", and it
         // parses "999" to the ushort 999.
         model.LoadData(module);
         Assert.Equal("Test vendor", model.VendorName);
         Assert.Equal((ushort)999, model.VendorID);
         // The read access set above makes the product name read-only in the model.
         Assert.True(model.ProductNameReadOnly);

         model.VendorName = "Other vendor";
         model.ProductName = "Renamed";
         // SaveData writes the vendor name but not the read-only product name, which keeps its
         // stored literal.
         model.SaveData(module);
         // (Quoted as a STRING literal where the host's compiler gives the member's type class.)
         Assert.Equal("Other vendor", identity.SubElements["VendorName"].Value.Trim('\''));
         // The "Renamed" value was never written.
         Assert.Equal("'IO module'", identity.SubElements["ProductName"].Value);
      }

      [Fact]
      public void RegisteringTheConnectionTagPageAgainShowsEachConnectionOnce()
      {
         ComponentManager.Singleton.CreateSystemInstances();
         string stEds = Path.Combine(Path.GetDirectoryName(typeof(CipLocalModuleTests).Assembly.Location), "Drive.eds");
         var file = new Mock<IRepositoryFileReference2>();
         file.SetupGet(f => f.GetFilePath).Returns(stEds);
         file.Setup(f => f.OpenFileStream()).Returns(() => File.OpenRead(stEds));
         var files = Mock.Of<IRepositoryFileReferenceCollection>(c => c[It.IsAny<string>()] == file.Object);
         var device = Mock.Of<IDeviceObject14>(d => d.DeviceInfo == Mock.Of<IDeviceInfo>(i => i.AdditionalFiles == files));
         // A fresh, empty parameter set; loading the EDS data needs only the description file.
         var adapter = Mock.Of<IConnector>(c => c.ModuleType == 120 && c.HostParameterSet == new HostParameters().Set && c.GetDeviceObject() == device);
         var model = new LocalAdapterModel();
         // The model reads Drive.eds through the adapter's device description.
         model.LoadEDSData(adapter);

         using (var page = new ConnectionTagEditorPage())
         {
            // The second registration must rebuild the tree rather than add to it; otherwise the
            // tree would hold 4 nodes.
            page.Register(null, model);
            page.Register(null, model);
            // Find searches nested controls too, and Single fails unless exactly one control has
            // that name.
            var tree = (TreeTableView)page.Controls.Find("_ConnectionTagTree", true).Single();
            // Drive.eds brings the exclusive owner and the input only connection.
            Assert.Equal(2, tree.Nodes.Count);
         }
      }
   }
}

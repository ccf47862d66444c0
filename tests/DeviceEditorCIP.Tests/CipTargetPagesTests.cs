/*
 * Builds a mocked EtherNet/IP adapter over Drive.eds and checks its editor pages and the parameter
 * form of the assembly page. Adapter is also used by the other test classes. It adds the
 * connection count, padding and configuration version parameters to the given HostParameters,
 * hands out Drive.eds as the native description, and registers the device in a newly loaded
 * project. Editor opens the adapter's connector editor through the factory and reloads it. The
 * first test saves a padding change and checks the connection, path and channel parameters
 * written. The second adds parameters from a selected EDS parameter and checks that the EDS
 * parameter is left as it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PropertyView.Controls;
using Xunit;

namespace DeviceEditorCIP.Tests
{
   public class CipTargetPagesTests
   {
      /// <summary>
      /// Ids of the connection count, the first connection's settings and the first connection's
      /// path; later connections follow by connection number.
      /// </summary>
      private const long ConnectionCount = 0x10000000, FirstConnection = 0x10000001, FirstPath = 0x10002001;
      /// <summary>
      /// Ids of the padding option and the configuration version.
      /// </summary>
      private const long PaddingBits = 546, ConfigVersion = 0x70001000;

      static CipTargetPagesTests()
      {
         System.Reflection.Assembly.Load("Core");
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorCIP");
      }

      /// <summary>An EtherNet/IP adapter whose description brings Drive.eds, with the parameters its description gives.</summary>
      internal static IConnector Adapter(HostParameters host)
      {
         // The count starts at "0"; saving connections sets it.
         host.Add(ConnectionCount, "Connections", "std:UDINT", ChannelType.None, null, "0");
         host.Add(PaddingBits, "Padding bits", "std:BOOL", ChannelType.None, null, "FALSE");
         // The configuration version is given as an IEC hex literal with the 16# prefix.
         host.Add(ConfigVersion, "Configuration version", "std:DWORD", ChannelType.None, null, "16#03050700");
         string stPath = Path.Combine(Path.GetDirectoryName(typeof(CipTargetPagesTests).Assembly.Location), "Drive.eds");
         var file = new Mock<IRepositoryFileReference2>();
         file.SetupGet(f => f.GetFilePath).Returns(stPath);
         file.Setup(f => f.OpenFileStream()).Returns(() => File.OpenRead(stPath));
         var files = Mock.Of<IRepositoryFileReferenceCollection>(c => c["Common.File.EDS.NativeDescription"] == file.Object);
         // The device knows only the localTypes:CIPParamN type name, answered with an empty mock.
         var types = new Dictionary<string, ITypeDefinition> { ["localTypes:CIPParamN"] = Mock.Of<ITypeDefinition>() };
         var device = new Mock<IDeviceObject14>();
         device.SetupGet(d => d.DeviceInfo).Returns(Mock.Of<IDeviceInfo>(i => i.AdditionalFiles == files));
         device.SetupGet(d => d.TypeDefinitions).Returns(Mock.Of<ITypeList>(t => t.Types == types));
         // The adapter stands in a project of the object manager.
         ComponentManager.Singleton.CreateSystemInstances();
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // Each call loads a new project, so every adapter gets its own project handle.
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid guid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), device.Object, "Adapter", -1);
         // The meta object names the adapter "Adapter" and points at the project entry.
         var meta = Mock.Of<IMetaObject>(m => m.ProjectHandle == nProject && m.ObjectGuid == guid && m.Name == "Adapter");
         device.SetupGet(d => d.MetaObject).Returns(meta);
         var connector = new Mock<IConnector10>();
         connector.Setup(c => c.GetDeviceObject()).Returns(device.Object);
         connector.SetupGet(c => c.ModuleType).Returns(101);
         connector.SetupGet(c => c.HostParameterSet).Returns(host.Set);
         // The connector's own meta object is the same one the device returns.
         connector.As<IIoProvider>().Setup(p => p.GetMetaObject()).Returns(meta);
         return connector.Object;
      }

      private static IConnectorEditor Editor(IConnector adapter)
      {
         ComponentManager.Singleton.CreateSystemInstances();
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{7B1E5A43-2C7D-4E0B-9C1A-34D2A6F0C034}"));
         IConnectorEditor editor = factory.Create(null, adapter, null);
         // The frame answers id 1 with the adapter, matching the ConnectorId set below.
         editor.ConnectorEditorFrame = Mock.Of<IConnectorEditorFrame>(f => f.GetConnector(1, It.IsAny<bool>()) == adapter);
         editor.ConnectorId = 1;
         // Reload builds the pages, so the returned editor can be inspected at once.
         editor.Reload();
         return editor;
      }

      [Fact]
      public void AdapterPagesShowItsEdsConnectionAndSavingThePaddingOptionWritesConnectionAndChannels()
      {
         var host = new HostParameters();
         IConnector adapter = Adapter(host);
         // A new adapter gets the EDS file's exclusive owner connection, as the device update does.
         Assert.True(new EthernetIPDevice(adapter).AddFirstEOConnection());

         IConnectorEditor editor = Editor(adapter);
         // Three pages, in this order; the connection and assembly pages are reached by position
         // below.
         Assert.Equal(new[] { "TargetEditorPage", "ConnectionEditorPage", "AssemblyEditorPage" }, editor.Pages.Select(p => p.GetType().Name));
         var connections = (TreeTableView)editor.Pages[1].Control.Controls.Find("_ConnectionTree", true).Single();
         // One node, for the exclusive owner connection added above.
         Assert.Equal(1, connections.Nodes.Count);

         var padding = (CheckBox)editor.Pages[2].Control.Controls.Find("fillbytes", true).Single();
         // Unchecked because the padding parameter starts as FALSE.
         Assert.False(padding.Checked);
         padding.Checked = true;
         // Saving writes the padding option together with the connection and its channels, as the
         // asserts below show.
         editor.Save(true);

         Assert.Equal("TRUE", host[PaddingBits].Value);
         // One connection was saved, so the count is "1".
         Assert.Equal("1", host[ConnectionCount].Value);
         IParameter settings = host[FirstConnection];
         // The settings parameter sits in a section named after the connection.
         Assert.Equal("Exclusive Owner", settings.Section.Name);
         Assert.Equal("1", settings.SubElements["ConnectionNumber"].Value);
         // The path is written as an IEC array of hex bytes.
         Assert.Equal("[16#20,16#04,16#24,16#01,16#2C,16#64,16#2C,16#96]", host[FirstPath].Value);
         // The consuming assembly's members become output channels, the producing one's 4 bytes input channels.
         Assert.Equal(new[] { "Speed", "Mode" }, new long[] { 0x10020000, 0x10020001 }.Select(id => host[id].VisibleName));
         // Output channel ids start at 0x10020000 and run on per member: Speed, then Mode.
         Assert.All(new long[] { 0x10020000, 0x10020001 }, id => Assert.Equal(ChannelType.Output, host[id].ChannelType));
         // Input channel ids start at 0x10010000.
         Assert.Equal(ChannelType.Input, host[0x10010000].ChannelType);
      }

      [Fact]
      public void AddingAParameterFromOneSelectedEdsParameterLeavesTheEdsParameterAsItIs()
      {
         // A fresh adapter is enough here, since only its EDS file is needed.
         CIPEDSFile eds = new EthernetIPDevice(Adapter(new HostParameters())).EDSFile;
         // The parameter the tree's "Setpoints" group shows first.
         CIPParameter speed = eds.ParamGroups.Single().ParameterList[0];
         using (var form = new AddAssemblyParameterForm())
         {
            // The form offers the UINT and USINT data types and the EDS file's parameters.
            form.SetFormData(new[] { CipDataType.UINT, CipDataType.USINT }, eds);
            Control Find(string stName) => form.Controls.Find(stName, true).Single();
            // As the assembly page shows it: the user opens the group and selects its first parameter.
            form.Show();
            var tree = (TreeTableView)Find("_parametersTree");
            tree.Nodes[0].Expand();
            // Selecting the group's first child node picks Speed.
            tree.Nodes[0].Nodes[0].Selected = true;
            Find("_tbName").Text = "Speed copy";
            ((NumericUpDown)Find("_numCount")).Value = 2;

            // With a count of 2, the form returns two parameters that both take the typed name.
            List<AssemblyParameter> added = form.GetFormData();
            Assert.Equal(new[] { "Speed copy", "Speed copy" }, added.Select(p => p.ParameterName));
            // The new parameters are separate objects; the EDS parameter keeps its name, stays
            // non-generic and keeps its unit.
            Assert.Equal("Speed", speed.ParameterName);
            Assert.False(speed.IsGenericParameter);
            Assert.Equal("rpm", speed.UnitString);
         }
      }
   }
}

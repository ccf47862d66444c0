/*
 * Builds a connector editor through the host's component manager and drives it with Moq doubles
 * for the parameter, its set, two connectors, the device and the editor frame. The factory's
 * GetMatch score separates two connectors that differ only in their role. The editor it creates
 * must then show the container's host parameter as one list row of id, name and value.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace BackPlaneBusPlugin.Tests
{
   public class BackPlaneBusTests
   {
      /// <summary>
      /// The device editor host finds the slice container editor factory by its type guid: it takes
      /// the slice container's parent connector on the slice interface (not its child role), and the
      /// container editor's page lists the connector's parameters once the editor frame is assigned.
      /// </summary>
      [Fact]
      public void SliceContainerConnectorGetsItsEditorWithTheParameterPage()
      {
         // Both folders are set before Singleton creates anything, so the component manager looks
         // for plug-in assemblies beside the test assembly.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(BackPlaneBusTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{9F0A1762-FFF9-4c00-B637-65BB67E7E237}"));

         var parameter = new Mock<IParameter>();
         parameter.Setup(p => p.Id).Returns(400100L);
         parameter.Setup(p => p.VisibleName).Returns("Count of groups");
         parameter.Setup(p => p.Value).Returns("2");
         var parameters = new Mock<IParameterSet>();
         // The lambda builds a new enumerator on each call, so every enumeration of the set starts
         // again at the one parameter. A fixed return value would hand out the same enumerator,
         // already used up after the first pass.
         parameters.Setup(s => s.GetEnumerator()).Returns(() => new ArrayList { parameter.Object }.GetEnumerator());
         var container = new Mock<IConnector>();
         container.Setup(c => c.Interface).Returns("Lanrovel.IOSlice");
         container.Setup(c => c.ModuleType).Returns(33000);
         container.Setup(c => c.ConnectorRole).Returns(ConnectorRole.Parent);
         container.Setup(c => c.ConnectorId).Returns(3);
         container.Setup(c => c.HostParameterSet).Returns(parameters.Object);
         var child = new Mock<IConnector>();
         child.Setup(c => c.Interface).Returns("Lanrovel.IOSlice");
         child.Setup(c => c.ModuleType).Returns(33000);
         child.Setup(c => c.ConnectorRole).Returns(ConnectorRole.Child);
         var device = new Mock<IDeviceObject>().Object;

         // Both connectors have the same interface and module type, so the role alone turns the
         // score of 100 into -1.
         Assert.Equal(100, factory.GetMatch(device, container.Object));
         Assert.Equal(-1, factory.GetMatch(device, child.Object));

         IConnectorEditor editor = factory.Create(device, container.Object, null);
         Assert.IsType<SliceContainerConnectorEditor>(editor);
         var frame = new Mock<IConnectorEditorFrame>();
         // Only GetConnector(3, false) is set up, which matches the ConnectorId of 3 assigned
         // below; any other arguments get Moq's default of null.
         frame.Setup(f => f.GetConnector(3, false)).Returns(container.Object);
         editor.ConnectorId = 3;
         editor.ConnectorEditorFrame = frame.Object;

         // The first page must be the container editor, and its control's first child is the
         // ListView. SubItems 0 to 2 hold Id, VisibleName and Value as text, so 400100L shows as
         // "400100".
         var list = (ListView)Assert.IsType<IoSliceContainerEditor>(editor.Pages[0]).Control.Controls[0];
         Assert.Equal(new[] { "400100", "Count of groups", "2" }, new[] { list.Items[0].SubItems[0].Text, list.Items[0].SubItems[1].Text, list.Items[0].SubItems[2].Text });
      }
   }
}

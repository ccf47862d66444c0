using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Plugin;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace PlcDesigner.LESAdapter.Tests
{
   public class LesAdapterPlugInTests
   {
      /// <summary>The plug-ins (this part and the parts it uses) sit beside the tests.</summary>
      static LesAdapterPlugInTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LesAdapterPlugInTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static ILanrovelLesAdapter LesAdapter => ComponentManager.Singleton.GetSystemInstance<ILanrovelLesAdapter>();

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A controller's LES description as its device description's custom item carries it.</summary>
      private const string LesAdapterItem =
         "<LES_Adapter><LxdFile EncodedType='E94AYCXX' Version='2.1.0'/>" +
         "<ParameterSetFile create='true' fileType='i500' countAxis='2' exportImport='true'/></LES_Adapter>";

      private class CustomItems : ArrayList, ICustomItemList
      {
         public CustomItems(params ICustomItem[] items) : base(items) { }

         ICustomItem ICustomItemList.this[int nIndex] => (ICustomItem)this[nIndex];
      }

      private class Connectors : ArrayList, IConnectorCollection
      {
         public Connectors(params IConnector[] connectors) : base(connectors) { }

         IConnector IConnectorCollection.this[int nIndex] => (IConnector)this[nIndex];
      }

      private static Mock<IDeviceObject> Controller(string stDeviceId)
      {
         var controller = new Mock<IDeviceObject>();
         controller.Setup(d => d.DeviceIdentification).Returns(Mock.Of<IDeviceIdentification>(i => i.Id == stDeviceId));
         return controller;
      }

      private static IConnector Connector(Mock<IDeviceObject> device, params ICustomItem[] items)
      {
         var connector = new Mock<IConnector>();
         connector.Setup(c => c.CustomItems).Returns(new CustomItems(items));
         connector.Setup(c => c.GetDeviceObject()).Returns(device.Object);
         return connector.Object;
      }

      private static ICustomItem Item(string stName, string stData) => Mock.Of<ICustomItem>(i => i.Name == stName && i.Data == stData);

      /// <summary>A project made for the test, holding the controller with the connectors given.</summary>
      private static IDeviceObject InProject(Mock<IDeviceObject> controller, params IConnector[] connectors)
      {
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Les.project", Path.GetTempPath());
         controller.Setup(d => d.Connectors).Returns(new Connectors(connectors));
         Guid guid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), controller.Object, "Controller", -1);
         return (IDeviceObject)ObjectMgr.GetObjectToRead(nHandle, guid).Object;
      }

      // The host creates the LES adapter plug-in as its system instance; for a controller of a
      // project it finds the connector that carries the LES adapter item and reads its LES
      // description: the lxd file, the parameter set file's kind and the export settings, and for
      // an i950 the parameters the compare dialog ignores or compares within a window.
      [Fact]
      public void TheHostCreatedAdapterReadsTheLesDescriptionOfAControllerInAProject()
      {
         Assert.Equal("Lanrovel.PlcDesigner.LESAdapter.Plugin.PlugInMain", LesAdapter.GetType().FullName);
         Mock<IDeviceObject> i950 = Controller("3B_1900_0001");
         IConnector lesConnector = Connector(i950, Item("Other", "<Other/>"), Item("LES_Adapter", LesAdapterItem));
         IDeviceObject controller = InProject(i950, Connector(i950, Item("Other", "<Other/>")), lesConnector);

         Assert.Same(lesConnector, LesAdapter.GetConnectorWithLesParameterList(controller));
         IDevDescCustomItemsLesDevice description = LesAdapter.ReadDevDescCustomItemsLesDevice(lesConnector);

         Assert.Equal("E94AYCXX", description.LxdFile.LxdFileEncodedType);
         Assert.Equal(new Version(2, 1, 0), description.LxdFile.LxdFileVersion);
         Assert.Equal(DevDescCustomItemsLesDeviceTypes.ParameterSetType.Par_i500, description.ParameterSetFileType);
         Assert.True(description.CreateParameterSet);
         Assert.Equal(2, description.CountAxis);
         Assert.Equal(new[] { "10626:0:False", "24770:1:True", "24770:2:True", "24666:0:True", "24719:1:True" },
            description.ParameterListForCompareDialog.Select(p => p.Index + ":" + p.SubIndex + ":" + p.Ignore));
      }

      // An empty (self-closing) section of the description ends where it stands: the settings
      // after it are read too.
      [Fact]
      public void TheSettingsAfterAnEmptyDisabledParametersSectionAreRead()
      {
         string stItem = "<LES_Adapter><DisabledParameters/><OpticalTracking HasFunction='true'/></LES_Adapter>";
         IDevDescCustomItemsLesDevice description = LesAdapter.ReadDevDescCustomItemsLesDevice(Connector(Controller("Other"), Item("LES_Adapter", stItem)));
         Assert.True(description.HasOpticalTracking);
      }

      // Both the plain and the backplane-bus variant of the item make an LES connector; a
      // controller without one has no LES parameter list.
      [Fact]
      public void OnlyConnectorsWithAnLesAdapterItemCount()
      {
         Mock<IDeviceObject> device = Controller("Other");
         Assert.True(LesAdapter.HasLesAdapter(Connector(device, Item("LES_Adapter_BPB", "<LES_Adapter_BPB/>"))));
         Assert.False(LesAdapter.HasLesAdapter(Connector(device)));
         Assert.Null(LesAdapter.GetConnectorWithLesParameterList(InProject(device, Connector(device, Item("Other", "<Other/>")))));
         Assert.Null(LesAdapter.GetConnectorWithLesParameterList(null));
      }

      // The description's fileType names map onto the contract's parameter set kinds, and
      // i500Advanced overrides whatever fileType chose; a device of no listed family compares all
      // its parameters.
      [Theory]
      [InlineData("standard", "", DevDescCustomItemsLesDeviceTypes.ParameterSetType.Par_Standard)]
      [InlineData("controller_0x5000_0x5FFF", "", DevDescCustomItemsLesDeviceTypes.ParameterSetType.PAR_controller_0x5000_0x5FFF)]
      [InlineData("i500_motec", "", DevDescCustomItemsLesDeviceTypes.ParameterSetType.Par_i550Motec)]
      [InlineData("i500", " i500Advanced='true'", DevDescCustomItemsLesDeviceTypes.ParameterSetType.Par_i500_FOE_ADV)]
      public void TheParameterSetFileKindFollowsTheDescription(string stFileType, string stMore, DevDescCustomItemsLesDeviceTypes.ParameterSetType expected)
      {
         string stItem = "<LES_Adapter><ParameterSetFile fileType='" + stFileType + "'" + stMore + "/></LES_Adapter>";
         IDevDescCustomItemsLesDevice description = LesAdapter.ReadDevDescCustomItemsLesDevice(Connector(Controller("Other"), Item("LES_Adapter", stItem)));
         Assert.Equal(expected, description.ParameterSetFileType);
         Assert.Empty(description.ParameterListForCompareDialog);
      }
   }
}

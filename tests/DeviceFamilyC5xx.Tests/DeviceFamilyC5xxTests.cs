using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanrovel.AddIn.Devicec500;
using Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Contracts;
using Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceFamilyC5xx.Tests
{
   public class DeviceFamilyC5xxTests
   {
      // The host finds the c4xx/c5xx device family plug-in as its system instance. Outside a PLC
      // designer process it stays idle; its initialization (which the designer's process-name gate
      // calls) registers the c500 add-in with the engineering system's add-in manager, once.
      [Fact]
      public void TheHostCreatesTheC5xxFamilyWhoseInitializationRegistersTheC500AddIn()
      {
         var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "C5xx." + Path.GetRandomFileName()));
         Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home.FullName);
         Assembly.Load("Lanrovel.PlcDesigner.EngineeringSystemProvider.PlugIn");
         var addInManager = ComponentManager.Singleton.GetSystemInstance<IEngineeringSystemProvider>().AddInManager;
         ILanrovelLinuxController plugIn = ComponentManager.Singleton.GetSystemInstance<ILanrovelLinuxController>();

         ((ISystemInstanceRequiresInitialization)plugIn).OnAllSystemInstancesAvailable();
         Assert.Empty(addInManager.AddIns.OfType<Devicec500AddIn>());

         MethodInfo init = plugIn.GetType().GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic);
         init.Invoke(plugIn, null);
         init.Invoke(plugIn, null);

         Assert.Single(addInManager.AddIns.OfType<Devicec500AddIn>());
      }

      private static IDeviceObject Controller(params (string Name, string Data)[] items)
      {
         var list = new Mock<ICustomItemList>();
         list.Setup(l => l.GetEnumerator()).Returns(() => items.Select(i => Mock.Of<ICustomItem>(c => c.Name == i.Name && c.Data == i.Data)).ToArray().GetEnumerator());
         return Mock.Of<IDeviceObject>(d => d.CustomItems == list.Object);
      }

      // The device description's first c5xx7xxSpecialBehavior item switches the fieldbus rules on
      // ("true" in any casing) and sets the EtherCAT process data limit; other values leave them off
      // and without a number there is no limit.
      [Fact]
      public void TheSpecialBehaviourIsReadFromTheFirstMatchingCustomItem()
      {
         var on = CompilerChecks.GetSpecialFieldBusAddedBehaviour(Controller(
            ("other", "<c5xx7xxSpecialBehavior Activated=\"false\"/>"),
            ("c5xx7xxSpecialBehavior", "<c5xx7xxSpecialBehavior Activated=\"True\" MaxSizePdoLengthEtherCatDevice=\"256\"></c5xx7xxSpecialBehavior>"),
            ("c5xx7xxSpecialBehavior", "<c5xx7xxSpecialBehavior Activated=\"false\" MaxSizePdoLengthEtherCatDevice=\"8\"/>")));
         var off = CompilerChecks.GetSpecialFieldBusAddedBehaviour(Controller(
            ("c5xx7xxSpecialBehavior", "<c5xx7xxSpecialBehavior Activated=\"yes\" MaxSizePdoLengthEtherCatDevice=\"many\"/>")));

         Assert.True(on.IsActivated);
         Assert.Equal(256, on.MaxSizePdoLengthEtherCatDevice);
         Assert.False(off.IsActivated);
         Assert.Equal(int.MaxValue, off.MaxSizePdoLengthEtherCatDevice);
         Assert.False(CompilerChecks.GetSpecialFieldBusAddedBehaviour(Controller()).IsActivated);
      }

      // The Essential loader asks the family before it downloads; a controller that is not connected
      // cannot report its SD card, so the download is refused with the family's SD card text.
      [Fact]
      public void TheLoaderDownloadIsRefusedWithoutAConnectedController()
      {
         var args = new BeforeDownloadLoaderCancelEventArgs(Mock.Of<IOnlineDevice>(d => d.IsConnected == false), Guid.NewGuid(), null, KindOfDownloadCommand.Download);
         object plugIn = ComponentManager.Singleton.GetSystemInstance<ILanrovelLinuxController>();

         plugIn.GetType().GetMethod("DownUploadManager_OnBeforeDownloadCheckCancel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugIn, new object[] { null, args });

         Assert.True(args.Cancel);
         Assert.Equal("No SD card is available in the controller. The application is not downloaded.", args.CancelText);
      }
   }
}

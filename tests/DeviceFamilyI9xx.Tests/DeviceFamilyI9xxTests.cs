using Lanrovel.PlcDesigner.DeviceFamilyi9xx.Contracts;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace DeviceFamilyI9xx.Tests
{
   public class DeviceFamilyI9xxTests
   {
      // The host finds the i9xx device family plug-in as its system instance; outside a PLC designer
      // process it registers nothing (neither the i900 and i750 add-ins nor the strategies), so it needs no
      // engineering system provider there, and a missing device object is no i9xx soft PLC.
      [Fact]
      public void TheHostCreatesTheI9xxPlugInWhichStaysIdleOutsideThePlcDesigner()
      {
         ILanrovelI9xx plugIn = ComponentManager.Singleton.GetSystemInstance<ILanrovelI9xx>();

         ((ISystemInstanceRequiresInitialization)plugIn).OnAllSystemInstancesAvailable();

         Assert.Equal("Lanrovel.PlcDesigner.DeviceFamilyi9xx.Plugin.Plugin", plugIn.GetType().FullName);
         Assert.False(plugIn.IsI9xxSoftPlcParameter(null, 0x4001));
      }
   }
}

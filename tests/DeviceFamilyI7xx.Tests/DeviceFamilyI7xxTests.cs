using System;
using Lanrovel.PlcDesigner.DeviceFamilyi7xx.Contracts;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace DeviceFamilyI7xx.Tests
{
   public class DeviceFamilyI7xxTests
   {
      // The host finds the i7xx device family plug-in as its system instance; outside a PLC designer
      // process it registers nothing, so it needs no engineering system provider there.
      [Fact]
      public void TheHostCreatesTheI7xxPlugInWhichStaysIdleOutsideThePlcDesigner()
      {
         ILanrovelI7xx plugIn = ComponentManager.Singleton.GetSystemInstance<ILanrovelI7xx>();

         ((ISystemInstanceRequiresInitialization)plugIn).OnAllSystemInstancesAvailable();

         Assert.Equal("Plugin", plugIn.GetType().Name);
      }

      // The double-axis command is created by its type guid; without an open project it offers only
      // its menu name, in the device command category.
      [Fact]
      public void TheDoubleAxisCommandFallsBackToItsMenuNameWithoutAProject()
      {
         // The host scans the loaded plug-in assemblies.
         Assert.NotNull(typeof(ILanrovelI7xx).Assembly);
         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{5419FB5A-7178-429D-ACE6-DA1F8773AB33}"));

         Assert.Equal("Double axis", command.Name);
         Assert.Equal(new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}"), command.Category);
      }
   }
}

/*
 * Checks the component created from a type guid as an IHideDeviceDisableFactory. A device whose
 * identification type is 68 gets match 200 and has disabling hidden. Type 65 gets -1 and keeps
 * disabling, and so does a meta object with nothing set up.
 */
using System;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class DisableDeviceTests
   {
      static DisableDeviceTests()
      {
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorEthercat");
      }

      /// <summary>
      /// Mocks the chain the factory reads: meta object, then device object, then identification
      /// type.
      /// </summary>
      private static IMetaObject Device(int nType) =>
         Mock.Of<IMetaObject>(m => m.Object == Mock.Of<IDeviceObject>(d => d.DeviceIdentification == Mock.Of<IDeviceIdentification>(i => i.Type == nType)));

      [Fact]
      public void DisablingIsHiddenForEtherCATModulesOnly()
      {
         // Creating the component by guid also checks that loading the assembly registered it.
         var factory = (IHideDeviceDisableFactory)ComponentManager.Singleton.CreateInstance(new Guid("{26F4EE71-8935-446D-8288-3375FEB80252}"));
         Assert.Equal(200, factory.GetMatch(Device(68)));
         Assert.True(factory.HideDisableDevice(Device(68)));
         Assert.Equal(-1, factory.GetMatch(Device(65)));
         Assert.False(factory.HideDisableDevice(Device(65)));
         // A meta object with no setups checks the case where none of the device chain is given.
         Assert.False(factory.HideDisableDevice(Mock.Of<IMetaObject>()));
      }
   }
}

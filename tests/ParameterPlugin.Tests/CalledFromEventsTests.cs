/*
 * Checks the plug-in's ObjectAdded hook for an axis group device against a mocked controller. The
 * controller already holds one block at 0x5204 and stores 0x5200 as its next axis-group index. The
 * test captures the block the plug-in adds and reads back the index it stores.
 */
using System;
using System.Collections.Generic;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace ParameterPlugin.Tests
{
   /// <summary>
   /// The device events the plug-in's hooks answer: an axis group below the motion controller is
   /// registered with the controller at the next free base index of its range.
   /// </summary>
   public class CalledFromEventsTests
   {
      static CalledFromEventsTests() => TestHost.Start();

      [Fact]
      public void AnAddedAxisGroupGetsTheNextFreeBaseIndexOfItsRange()
      {
         // DefaultValue.Mock makes members that are not set up return mocks instead of null.
         var controller = new Mock<ILesControllerDevice> { DefaultValue = DefaultValue.Mock };
         // No existing block for any guid, so the added axis group counts as new.
         controller.Setup(c => c.GetSoftPlcParameterDevice(It.IsAny<Guid>())).Returns((ISoftPlcParameterDevice)null);
         controller.SetupGet(c => c.SoftPlcParameterDevices).Returns(new List<ISoftPlcParameterDevice> { Mock.Of<ISoftPlcParameterDevice>(d => d.BaseIndex == 0x5204) });
         // SetupProperty makes the index readable and writable, so the value the plug-in stores
         // can be asserted below.
         controller.SetupProperty(c => c.NextIndexSoftPlcParameterAxisGroup, 0x5200);
         ISoftPlcParameterDevice added = null;
         // Keeps the block handed to the controller for the assertion on its base index.
         controller.Setup(c => c.AddSoftPlcParameterDevice(It.IsAny<ISoftPlcParameterDevice>())).Callback<ISoftPlcParameterDevice>(d => added = d);
         // Every guid resolves to this controller, including the axis group's parent.
         TestHost.LesAdapter.Setup(l => l.GetLesDevice(It.IsAny<Guid>())).Returns(controller.Object);

         IDeviceObject axisGroup = TestHost.AddDevice("<SoftPlcParameterDevice deviceType='AxisGroup'/>");
         ComponentManager.Singleton.GetSystemInstance<ILanrovelParameter>().CalledFromEvents.ObjectAdded(axisGroup);

         // 0x5208 lies past the block already at 0x5204, not at the stored 0x5200.
         Assert.Equal(0x5208, added.BaseIndex);
         Assert.Equal(0x5208, controller.Object.NextIndexSoftPlcParameterAxisGroup);
      }
   }
}

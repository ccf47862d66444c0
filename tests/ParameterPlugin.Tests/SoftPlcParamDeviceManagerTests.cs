/*
 * Checks that TransferAllSoftPlcParameters writes the values it is given into the axis group's
 * block. The values are addressed by index and subindex. The controller's GetDeviceFromLes returns
 * null in this case.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace ParameterPlugin.Tests
{
   public class SoftPlcParamDeviceManagerTests
   {
      static SoftPlcParamDeviceManagerTests() => TestHost.Start();

      /// <summary>
      /// The soft plc values the LES adapter hands over when it reloads a controller all reach the
      /// axis group's block, also while the controller has no device in the engineering system.
      /// </summary>
      [Fact]
      public void EveryTransferredValueReachesItsBlock()
      {
         // The axis group's guid is shared by the controller and the block, linking the three.
         IDeviceObject axisGroup = TestHost.AddDevice("<SoftPlcParameterDevice deviceType='AxisGroup'/>");
         var controller = new Mock<ILesControllerDevice> { DefaultValue = DefaultValue.Mock };
         controller.SetupGet(c => c.DeviceObjectGuid).Returns(axisGroup.MetaObject.ObjectGuid);
         // The controller has no device in the engineering system.
         controller.Setup(c => c.GetDeviceFromLes()).Returns((Lanrovel.Model.Device.IDevice)null);
         // Base index 0x5200; both values, at 0x5200 and 0x5201, are expected in this one block.
         var block = new SoftPlcParameterDevice(controller.Object, axisGroup.MetaObject.ObjectGuid) { BaseIndex = 0x5200 };
         var values = new List<IParameterValue>
         {
            new SoftPlcParameterValue(new SoftPlcParameterIndex(0x5200, 1), 5),
            new SoftPlcParameterValue(new SoftPlcParameterIndex(0x5201, 1), 6),
         };

         ComponentManager.Singleton.GetSystemInstance<ILanrovelParameter>().SoftPlcParamDeviceManager
            .TransferAllSoftPlcParameters(controller.Object, new List<ISoftPlcParameterDevice> { block }, values);

         Assert.Equal(5, block.GetSoftPlcParameterValue(0x5200, 1).Value);
         Assert.Equal(6, block.GetSoftPlcParameterValue(0x5201, 1).Value);
      }
   }
}

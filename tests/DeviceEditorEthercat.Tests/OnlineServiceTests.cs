/*
 * Checks how three online calls of the EtherCAT service fail for a slave when GetOnlineDevice of
 * TestOnlineManager3 answers null for every object. The SDO read reports false with a null buffer
 * and error code uint.MaxValue, SetOpMode throws, and the EEPROM upload reports false with a
 * message.
 */
using System;
using Moq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class OnlineServiceTests
   {
      /// <summary>
      /// Each call gives a new slave with no connectors, whose meta object has a new guid and no
      /// parent (Guid.Empty).
      /// </summary>
      private static IDeviceObject Slave()
      {
         var connectors = new Mock<IConnectorCollection>();
         connectors.Setup(c => c.GetEnumerator()).Returns(() => new IConnector[0].GetEnumerator());
         return Mock.Of<IDeviceObject>(d => d.Connectors == connectors.Object
            && d.MetaObject == Mock.Of<IMetaObject>(m => m.ObjectGuid == Guid.NewGuid() && m.ParentObjectGuid == Guid.Empty));
      }

      [Fact]
      public void OnlineCallsToASlaveWhosePlcHasNoOnlineDeviceFailWithTheReason()
      {
         TestSystem.Start();
         EthercatService service = APEnvironment.EthercatService;

         // The boolean result, the null buffer and the error code uint.MaxValue together are what
         // a caller sees when no online device is found.
         Assert.False(service.CoE_SdoRead(Slave(), 0x1018, 1, out byte[] abyData, out uint uiErrorCode));
         Assert.Null(abyData);
         Assert.Equal(uint.MaxValue, uiErrorCode);

         // Unlike the other two calls, SetOpMode reports the failure by throwing
         // InvalidOperationException, and the message starts with the reason.
         var exception = Assert.Throws<InvalidOperationException>(() => service.SetOpMode(null, Slave(), EtcOpModes.PreOp));
         Assert.StartsWith("No online device", exception.Message);

         // The upload reports failure through its result and puts the reason into the out string.
         Assert.False(service.EEpromUpload(null, Slave(), 2048, out byte[] abyEEprom, out string stError, null));
         Assert.Null(abyEEprom);
         Assert.StartsWith("No online device", stError);
      }
   }
}

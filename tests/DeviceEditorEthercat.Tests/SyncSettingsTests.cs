/*
 * Gives CalcSyncSettings a connector whose distributed-clock parameters hold zero times and factor
 * strings, then checks the cycle and shift times it writes back into those parameters for a master
 * cycle of 1000.
 */
using System.Collections.Generic;
using Moq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class SyncSettingsTests
   {
      [Fact]
      public void Sync1ShiftTimeFollowsTheSync1CycleTime()
      {
         var values = new Dictionary<long, IParameter>();
         // Each factor is a string of an operator and a number, where "x" multiplies and "/"
         // divides, as the results checked below bear out.
         foreach (var (id, value) in new[]
         {
            (ETCConstants.ETC_DC_SYNC0CYCLETIME, "0"), (ETCConstants.ETC_DC_SYNC0CYCLEFACTOR, "x 1"),
            (ETCConstants.ETC_DC_SYNC1CYCLETIME, "0"), (ETCConstants.ETC_DC_SYNC1CYCLEFACTOR, "x 2"),
            (ETCConstants.ETC_DC_SYNC0SHIFTTIME, "0"), (ETCConstants.ETC_DC_SYNC0SHIFTFACTOR, "/ 4"),
            (ETCConstants.ETC_DC_SYNC1SHIFTTIME, "0"), (ETCConstants.ETC_DC_SYNC1SHIFTFACTOR, "/ 4"),
         })
         {
            // SetupProperty makes Value a read-write property that starts at the given string, so
            // what CalcSyncSettings writes can be read back from the same mock.
            var parameter = new Mock<IParameter>();
            parameter.SetupProperty(p => p.Value, value);
            values[id] = parameter.Object;
         }
         var set = new Mock<IParameterSet>();
         set.Setup(s => s.Contains(It.IsAny<long>())).Returns<long>(values.ContainsKey);
         set.Setup(s => s.GetParameter(It.IsAny<long>())).Returns<long>(id => values.TryGetValue(id, out IParameter p) ? p : null);

         // CalcSyncSettings must report success, and it changes the parameter values in place.
         Assert.True(ETCHelper.CalcSyncSettings(Mock.Of<IConnector>(c => c.HostParameterSet == set.Object), 1000, false));

         // Master cycle 1000: Sync0 1000, Sync1 twice that; each shift is a quarter of its own cycle.
         Assert.Equal("2000", values[ETCConstants.ETC_DC_SYNC1CYCLETIME].Value);
         Assert.Equal("250", values[ETCConstants.ETC_DC_SYNC0SHIFTTIME].Value);
         Assert.Equal("500", values[ETCConstants.ETC_DC_SYNC1SHIFTTIME].Value);
      }
   }
}

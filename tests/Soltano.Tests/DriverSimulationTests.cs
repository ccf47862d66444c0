/*
 * Drives the simulation driver through scan, connect, single and batch reads and disconnect, with
 * a settings file that asks for three simulated nodes of one type and no read delays.
 */
using System.Linq;
using Soltano.Driver.Contracts;
using Soltano.Driver.Core.Common;
using Soltano.Driver.Simulation;
using Soltano.Error.Codes;
using Xunit;

namespace Soltano.Tests
{
    [Collection("Soltano")]
    public class DriverSimulationTests
    {
        private readonly SoltanoEnv _env;
        public DriverSimulationTests(SoltanoEnv env) => _env = env;

        [Fact]
        public void ScanConnectReadAndDisconnectASimulatedDevice()
        {
            _env.WriteSetting("Soltano.Driver.Simulation.xml",
                "<Simulation><Nodes ConfigByFile=\"0\" NodeCnt=\"3\" Simulate8400=\"1\" Simulate9400=\"0\" SimulateI550=\"0\" SimulateI950=\"0\" TypeByRandom=\"0\" ReadDelayPerAccess=\"0\" ReadDelayPerParam=\"0\"/></Simulation>");
            IDriver driver = new DriverSimulation();
            driver.InitLog(_env.Log, _env.Log);

            Assert.Equal(0xDDE11004u, driver.Scan("").ErrorCode); // not initialized
            Assert.True(driver.Initialize().Success);
            Assert.Equal(100u, driver.MonitoringReadCycle);
            // NodeCnt="3" yields the three connections "000" to "002".
            Assert.Equal(new[] { "000", "001", "002" }, driver.Scan("").Connections);
            Assert.True(driver.Connect("001", "").Success);

            var type = new DrvParameter("001", 1, 0x5F37, 0, DrvDataType.VisibleString);
            var blocked = new DrvParameter("001", 1, 0x2189, 0, DrvDataType.Unsigned16);
            var notConnected = new DrvParameter("002", 2, 0x5F37, 0, DrvDataType.VisibleString);
            Assert.Equal("E84AFGHC", driver.ReadParameter(type).Value);
            // The simulation refuses parameter 0x2189 with DrvError.IllegalRqst instead of giving
            // a value.
            Assert.Equal((uint)DrvError.IllegalRqst, driver.ReadParameter(blocked).ErrorCode);
            var all = driver.ReadParameters(new[] { type, notConnected });
            Assert.True(all.Success);
            // Node "002" was scanned but never connected, so its slot has no value, while the
            // batch as a whole still reports success.
            Assert.Equal(new object[] { "1-E84AFGHC", null }, all.ReadResults.Select(r => r.Value));

            Assert.True(driver.Disconnect("001").Success);
            // After Disconnect, the same read on "001" fails.
            Assert.True(driver.ReadParameter(type).Failed);
            driver.Shutdown();
        }
    }
}

/*
 * Checks the logger through the shared SoltanoEnv: a standard line reaches the log file under the
 * temporary root, and a control file written into the settings folder sets the queue size.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Soltano.Logger.Contracts;
using Xunit;

namespace Soltano.Tests
{
    [Collection("Soltano")]
    public class LoggerTests
    {
        private readonly SoltanoEnv _env;
        public LoggerTests(SoltanoEnv env) => _env = env;

        [Fact]
        public void StdLineReachesLogFileWithItsCategoryAndDebugStaysOff()
        {
            ISoltanoLog log = _env.Log;
            Assert.Null(log.RDbg); // default setup: on and standard only
            log.RStd?.Std("hello", 0x2Au, LogCat.LCDSimulator);

            var file = Directory.GetFiles(_env.Root, "*Soltano_1.log", SearchOption.AllDirectories).Single();
            string text = "";
            // Polls up to 50 times, 100 ms apart, about five seconds in all, until the line shows
            // up in the file.
            for (var i = 0; i < 50 && !text.Contains("- hello, "); i++)
            {
                Thread.Sleep(100);
                // FileShare.ReadWrite lets the file be opened while the logger may still hold it
                // open for writing.
                using (var s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    text = new StreamReader(s).ReadToEnd();
            }

            var line = text.Split('\n').Single(l => l.Contains("- hello, "));
            Assert.Contains("- hello, 0x2A ;", line);
            // The category shows as the 16-digit hex value of Std, OnSignal and LCDSimulator
            // combined.
            Assert.Contains(((ulong)(LogCat.Std | LogCat.OnSignal | LogCat.LCDSimulator)).ToString("X16"), line);
            Assert.Contains("LoggerTests.StdLineReachesLogFileWithItsCategoryAndDebugStaysOff", line);
        }

        [Fact]
        public void ControlFileQueueSizeIsTakenAndDefaultPathResolvesUnderPublic()
        {
            _env.WriteSetting("LogCtrl.xml", "<LogCtrl><Enable Enable=\"1\"/><Levels Standard=\"1\"/>"
                + "<LogQueueSize LogQueueMaxSize=\"2000\"/></LogCtrl>");
            var ctrl = new Soltano.Logger.LogCtrl();
            try
            {
                Assert.False(ctrl.DefaultConfigOnError);
                Assert.Equal(2000u, ctrl.LogQueueMaxSize);
                Assert.StartsWith(_env.Root, ctrl.LogPath);
            }
            finally
            {
                ctrl.Shutdown();
                // The settings file is deleted because every test in the collection shares the
                // same root folder.
                File.Delete(_env.Root + "/LCommunication/Communication/Soltano/LogCtrl.xml");
            }
        }
    }
}

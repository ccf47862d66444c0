/*
 * Sends one warning through Log with a ConsoleLogger while Console.Out is redirected to a
 * StringWriter, then checks that the message text reached it.
 */
using System;
using System.IO;
using Lanrovel.Logging;
using Lanrovel.Logging.Contracts;
using Lanrovel.Logging.Logger;
using Xunit;

namespace Logging.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void LogWritesEntryThroughConsoleLogger()
        {
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Log log = new Log(new ConsoleLogger());
                log.Write(LogLevel.Warning, "drive 3 over temperature");
            }
            finally
            {
                // Restored in finally, so a failing write does not leave the console redirected
                // for other tests.
                Console.SetOut(original);
            }

            Assert.Contains("drive 3 over temperature", output.ToString());
        }
    }
}

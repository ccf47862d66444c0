/*
 * Runs the PROFINET IRT proxy, which takes input, output and error file, and checks its exit
 * codes. A readable planning input gives 0, an output file and no error file. Too few arguments or
 * a missing input give error codes.
 */
using System.IO;
using Xunit;

namespace Programs.Tests
{
    public class ProfinetIRTProxyTests
    {
        [Fact]
        public void SchedulingWritesPlanningOutputAndExitsWithResult()
        {
            string folder = ProgramRunner.NewFolder();
            // The two CRLF breaks and the two-space indent count toward the 64 characters. Only
            // two are removed because the closing tag's line has no indentation.
            File.WriteAllText(Path.Combine(folder, "input.xml"), "<IRT_PlanningInput>\r\n  <Device Name=\"d1\"/>\r\n</IRT_PlanningInput>");

            int exitCode = ProgramRunner.Run("ProfinetIRTProxy.exe", "input.xml output.xml errors.xml", folder, out _);

            Assert.Equal(0, exitCode);
            // The indentation after each line break is removed before scheduling: 64 characters become 62.
            Assert.Contains("<InputLength>62</InputLength>", File.ReadAllText(Path.Combine(folder, "output.xml")));
            // On success no error file is written.
            Assert.False(File.Exists(Path.Combine(folder, "errors.xml")));
        }

        [Fact]
        public void WrongArgumentsAndUnreadableInputGiveErrorCodes()
        {
            // Nothing is created in this folder, so neither input.xml nor missing.xml exists.
            string folder = ProgramRunner.NewFolder();

            // One argument instead of the three the proxy takes.
            Assert.Equal(255, ProgramRunner.Run("ProfinetIRTProxy.exe", "input.xml", folder, out _));             // SYNTAX_ERROR
            Assert.Equal(250, ProgramRunner.Run("ProfinetIRTProxy.exe", "missing.xml o.xml e.xml", folder, out _)); // MISCELLANEOUS_ERROR
        }
    }
}

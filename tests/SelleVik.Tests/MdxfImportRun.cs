using System;
using System.Diagnostics;
using System.IO;
using SelleVik.Mdxf;

namespace SelleVik.Tests
{
    /// <summary>
    /// Runs the MDXF import as the package manager's import strategy does (convert, then save the LXD)
    /// in a process of its own: the converter finds its schema beside the entry assembly, which in the
    /// test host is the SDK's test host.
    /// </summary>
    public static class MdxfImportRun
    {
        public static int Main(string[] args)
        {
            try
            {
                using (var log = new StreamWriter(Path.Combine(args[1], "import.log")))
                {
                    var userMotorLxd = Mdxf2MotorLxdConverter.Convert(new FileInfo(args[0]), log);
                    Console.Write(Mdxf2MotorLxdConverter.Save(userMotorLxd, new DirectoryInfo(args[1]), null).FullName);
                }
                return 0;
            }
            catch (Exception exception)
            {
                Console.Write(exception.Message);
                return 1;
            }
        }

        /// <summary>
        /// Imports the MDXF text into <paramref name="directory"/>; returns the exit code and the
        /// saved LXD path or the error message.
        /// </summary>
        public static Tuple<int, string> Import(string mdxf, string directory)
        {
            var mdxfPath = Path.Combine(directory, "motor.mdxf");
            File.WriteAllText(mdxfPath, mdxf);
            var start = new ProcessStartInfo("mono", $"\"{typeof(MdxfImportRun).Assembly.Location}\" \"{mdxfPath}\" \"{directory}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return Tuple.Create(process.ExitCode, output);
            }
        }
    }
}

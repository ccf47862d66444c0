using System;
using System.IO;
using Soltano.Logger;
using Xunit;

namespace Soltano.Tests
{
    /// <summary>
    /// Points %PUBLIC% (log files) and %ProgramData% (driver and log settings) at a temporary
    /// folder and gives the tests one logger on it.
    /// </summary>
    public sealed class SoltanoEnv : IDisposable
    {
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "SoltanoTests_" + Guid.NewGuid().ToString("N"));
        public Logging Log { get; }

        public SoltanoEnv()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("PUBLIC", Root);
            Environment.SetEnvironmentVariable("ProgramData", Root);
            Log = new Logging();
        }

        /// <summary>Writes a settings file where the code looks for it under %ProgramData%.</summary>
        public void WriteSetting(string fileName, string xml)
        {
            var path = Root + "\\LCommunication\\Communication\\Soltano\\" + fileName;
            Directory.CreateDirectory(Path.GetDirectoryName(path.Replace('\\', Path.DirectorySeparatorChar)));
            File.WriteAllText(path, xml);
        }

        public void Dispose() => Log.Shutdown();
    }

    [CollectionDefinition("Soltano")]
    public class SoltanoCollection : ICollectionFixture<SoltanoEnv> { }
}

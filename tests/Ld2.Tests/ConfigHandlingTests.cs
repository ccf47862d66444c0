/*
 * Checks that server settings are read from an XML file, that a driver section is deserialized
 * into the type named in its Type attribute, and that an environment variable overrides a value
 * taken from the file.
 */
using Lanrovel.Common.Tools.Configuration;
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Communication.Ld2.Service.Core.Configuration;
using Xunit;

namespace Ld2.Tests
{
    public class ConfigHandlingTests
    {
        [Fact]
        public void ServerSettingsComeFromTheFileWithDriversAndEnvironmentOverrides()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path, $@"<Configuration><LogMinLevel>Info</LogMinLevel><LogDetailsQueueLength>5</LogDetailsQueueLength>
  <Drivers><Driver Type='{typeof(TestDriverConfig).AssemblyQualifiedName}'><Config KeepAliveCycle='1234' /></Driver></Drivers></Configuration>");
            // The file sets LogDetailsQueueLength to 5; the variable's 77 must win, as the
            // assertion below checks.
            Environment.SetEnvironmentVariable("LD2_LOG_DETAILS_QUEUE_LENGTH", "77");
            try
            {
                using var handling = new ConfigHandlingServer(new XmlConfigurationReader<Ld2ServerSettings>(), new[] { path });

                Assert.Equal(path, handling.FilePath);
                Assert.Equal("Info", handling.Config.LogMinLevel);
                Assert.Equal(77, handling.Config.LogDetailsQueueLength);
                Assert.Equal(1234, Assert.Single(handling.Config.Drivers).KeepAliveCycle);
            }
            finally
            {
                // Environment variables are process-wide, so clearing this one keeps later tests
                // from seeing 77.
                Environment.SetEnvironmentVariable("LD2_LOG_DETAILS_QUEUE_LENGTH", null);
                File.Delete(path);
            }
        }

        [System.Xml.Serialization.XmlRoot("Config")]
        public class TestDriverConfig : IDriverCommonConfiguration
        {
            /// <summary>
            /// Only KeepAliveCycle is mapped to an XML attribute, matching KeepAliveCycle='1234' in
            /// the file; the other properties are absent from the file and keep 0 or false.
            /// </summary>
            [System.Xml.Serialization.XmlAttribute] public int KeepAliveCycle { get; set; }
            public int KeepAliveTimeout { get; set; }
            public int ReconnectLoopTime { get; set; }
            public bool UseKeepAlive { get; set; }
        }
    }
}

/*
 * Starts the system manager with only the configuration module. The test resolves the
 * configuration service, injects it into an object through Unity's Dependency attribute, and
 * round-trips a value through a configuration file in the temporary folder. It is in the
 * "SystemManager" collection, so it does not run in parallel with the other tests of that static
 * manager.
 */
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Implementations.Configuration;
using Unity;
using Xunit;

namespace Engineering.Tests
{
    [Collection("SystemManager")]
    public class SystemManagerTests
    {
        /// <summary>
        /// Its [Dependency] property is set by Unity when InjectServices is called on an instance.
        /// </summary>
        private class ConfigurationUser
        {
            [Dependency]
            public IConfiguration Configuration { get; set; }
        }

        [Fact]
        public void StartupResolvesTheServiceOfAModuleAndInjectsIt()
        {
            SystemManager.Initialize().Add(new ConfigurationModule());
            SystemManager.Startup();
            SystemManager.StartServices();

            var configuration = SystemManager.GetService<IConfiguration>();
            Assert.IsType<Configuration>(configuration);
            var user = new ConfigurationUser();
            SystemManager.InjectServices(user);
            // Injection supplies the same instance that GetService returns.
            Assert.Same(configuration, user.Configuration);

            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config"));
            try
            {
                var values = configuration.Open(file);
                configuration.SetValue(values, "LastProject", "Line 4");
                configuration.Save(values);
                Assert.Equal("Line 4", configuration.GetValue(values, "LastProject", "none"));
                // The key appears in the file's text, so Save wrote to the file that was opened.
                Assert.Contains("LastProject", File.ReadAllText(file.FullName));
            }
            finally
            {
                file.Delete();
            }
        }
    }
}

/*
 * Starts the engineering system with the custom settings module and points its settings service at
 * a temporary XML file. The test then checks three things: values are read from that file, tags
 * are written back into it, and unknown settings are reported or rejected.
 */
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Settings.Contracts;
using Lanrovel.Engineering.Settings.Contracts.Service;
using Lanrovel.Engineering.Settings.Implementations;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class CustomSettingsTests
    {
        [Fact]
        public void ModuleServesSettingsReadFromTheFileAndSavesTags()
        {
            SystemManager.Initialize().Add(new CustomSettingsModule());
            SystemManager.Startup();
            var settings = SystemManager.GetService<ICustomSettings>();
            var file = new FileInfo(Path.GetTempFileName());
            // Server is padded with spaces and has no tag, while Port has tag a. The first assert
            // expects the padding to be trimmed.
            File.WriteAllText(file.FullName, "<CustomSettings><Server> host </Server><Port Tag=\"a\">1</Port></CustomSettings>");
            settings.CustomSettingsFile = file;

            Assert.Equal("host", settings.GetValue("Server"));
            Assert.Null(settings.GetTag("Server"));
            Assert.False(settings.HasSetting("Missing"));
            settings.SetTag("Server", "checked");
            Assert.Contains("Tag=\"checked\"", File.ReadAllText(file.FullName));
            Assert.Throws<CustomSettingsException>(() => settings.SetTag("Missing", "x"));
        }
    }
}

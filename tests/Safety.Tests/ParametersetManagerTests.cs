/*
 * Exports two values of a loaded package through ParametersetManager and FormatManager. It checks
 * the XML export's InitCmd elements: index, data bytes and comment for each value, in the order of
 * the value list. An XLS export is refused.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lanrovel.Safety.ChecksumCalculator;
using Lanrovel.Safety.CommonSettings;
using Lanrovel.Safety.DescriptionManager;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.ParametersetManager;
using Lanrovel.Safety.ParametersetManager.ExportFormatter;
using Lanrovel.Safety.SafetyParameterManager;
using Xunit;

namespace Safety.Tests
{
    public class ParametersetManagerTests
    {
        [Fact]
        public void ExportsParametersetAsPrivalixXmlAndRefusesFormatWithoutFormatter()
        {
            var settings = new CommonSettingsComponent { DeviceInformation = new TestDevice() };
            var descriptions = new DescriptionManager(new ChecksumCalculation(), settings);
            Assert.True(descriptions.LoadSafetyOptionDescription(settings.DeviceInformation.EngineeringDevice, DescriptionManagerTests.MakePackage("0"), new CultureInfo("de-DE")).Success);
            var description = descriptions.SafetyOptionDescription;
            var factory = new ParameterValueFactory();
            // Values are given as text and converted by the factory using each parameter's data
            // type from the description.
            var values = new ReadOnlyCollection<IParameterValue>(new[]
            {
                factory.CreateParameterValue(descriptions.GetParameter(description, "C15202"), "250"),
                factory.CreateParameterValue(descriptions.GetParameter(description, "C15201"), "11"),
            });
            // No import formatters are registered; only the CSV and XML export formatters are.
            var manager = new ParametersetManager(descriptions, new FormatManager(new IFormatter[0], new IExportFormatter[] { new CsvExportFormatter(settings, descriptions), new PrivalixExportFormatter() }));
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), "export-" + System.Guid.NewGuid().ToString("N") + ".xml"));

            var result = manager.Export(file, values, ExportFormat.XML);

            Assert.True(result.Success, result.Message);
            // One init command per value: code, sub code, the value's bytes low first, the description's text.
            var commands = XDocument.Load(file.FullName).Descendants("InitCmd").ToArray();
            // The index is the parameter id without its leading C, so C15202 gives 15202.
            Assert.Equal(new[] { "15202", "15201" }, commands.Select(c => (string)c.Element("Index")));
            // 250 as INTEGER_32 is 0xFA and gives four bytes FA 00 00 00, while 11 as UNSIGNED_8
            // gives the single byte 0B.
            Assert.Equal(new[] { "FA000000", "0B" }, commands.Select(c => (string)c.Element("Data")));
            // The comment is the German name because the package was loaded with de-DE.
            Assert.Equal("Bewegungsfunktion", (string)commands[1].Element("Comment"));

            Assert.False(manager.Export(file, values, ExportFormat.XLS).Success);
        }
    }
}

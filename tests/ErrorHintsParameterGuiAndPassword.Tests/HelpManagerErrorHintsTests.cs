/*
 * The static constructor writes hint files into a temporary folder: two English files and one
 * German file for the ErrorHints package, one file that is not well-formed XML, and one more for a
 * package whose HelpType is ParameterHints. It sets up the module repository mock to return the
 * files of every manifest that the service's own filter accepts. The tests load hints per device,
 * chosen by matching the device's encoded type against each file's type pattern and by the help
 * language. They then look the hints up by error number. CultureSettings.Language is shared, so
 * the test that changes it restores it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.HelpManager.Contracts.Services.ErrorHints;
using Lanrovel.Engineering.Lpk.Manifest;
using Moq;
using Xunit;

namespace ErrorHintsParameterGuiAndPassword.Tests
{
    /// <summary>
    /// The error hints service as the diagnosis pages use it: LoadErrorHints for the device, then
    /// GetErrorHintData per error number, from the hint files of the installed error hints packages.
    /// </summary>
    public class HelpManagerErrorHintsTests
    {
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "ErrorHints." + Guid.NewGuid().ToString("N"));

        static HelpManagerErrorHintsTests()
        {
            Directory.CreateDirectory(Folder);
            var hintsPackage = new PackageManifest();
            hintsPackage.Properties["HelpType"] = "ErrorHints";
            var otherHelpPackage = new PackageManifest();
            otherHelpPackage.Properties["HelpType"] = "ParameterHints";
            var files = new Dictionary<PackageManifest, FileInfo[]>
            {
                [hintsPackage] = new[]
                {
                    Write("e84_en.xml", "en-US", "E84AVS*", 10, "Overcurrent"),
                    Write("e84_de.xml", "de-DE", "E84AVS*", 10, "Überstrom"),
                    Write("i55_en.xml", "en-US", "I55*", 20, "Undervoltage"),
                    Write("broken.xml", null, null, 0, null),
                },
                [otherHelpPackage] = new[] { Write("other.xml", "en-US", "E84AVS*", 30, "Not an error hint") },
            };
            // The filter passed in by the service decides which manifests count; the mock only
            // applies it.
            ModulesSystem.ModuleRepositoryAccess
                .Setup(m => m.GetModules(".xml", "Help", It.IsAny<Func<PackageManifest, bool>>()))
                .Returns((string name, string content, Func<PackageManifest, bool> filter) =>
                    new ReadOnlyCollection<FileInfo>(files.Where(p => filter(p.Key)).SelectMany(p => p.Value)));
        }

        private static FileInfo Write(string name, string culture, string pattern, int errorNumber, string cause)
        {
            var path = Path.Combine(Folder, name);
            // A null cause writes an unclosed root element, and the hints of the other files must
            // still load beside it.
            File.WriteAllText(path, cause == null ? "<ErroHintsModel><ErrorHint>" :
                "<ErroHintsModel Culture=\"" + culture + "\"><DocumentInformation DocumentVersion=\"1.0\"/><Device EncodedTypePattern=\"" + pattern + "\"/>" +
                "<DeviceEncodedTypePattern>" + pattern + "</DeviceEncodedTypePattern>" +
                "<ErrorHints><ErrorNumber>" + errorNumber + "</ErrorNumber><Cause>" + cause + "</Cause><Remedies>Check the wiring</Remedies><Response>Trouble</Response></ErrorHints>" +
                "</ErroHintsModel>");
            return new FileInfo(path);
        }

        [Fact]
        public void LoadErrorHints_GivesTheHintsOfTheDevicesTypeInTheHelpLanguage()
        {
            var language = CultureSettings.Language;
            try
            {
                var errorHints = ModulesSystem.Get<IHelpManagerErrorHints>();
                // E84AVSCE1234 matches the E84AVS* pattern and not I55*.
                var device = ModulesSystem.Device("hints-1", "E84AVSCE1234");

                CultureSettings.Language = new CultureInfo("de-DE");
                errorHints.LoadErrorHints(device);
                Assert.Equal("Überstrom", errorHints.GetErrorHintData(device, 10).Cause);

                // A language without hint files falls back to English.
                CultureSettings.Language = new CultureInfo("fr-FR");
                // Loading again after the language change makes number 10 give the English text.
                errorHints.LoadErrorHints(device);
                var hint = errorHints.GetErrorHintData(device, 10);
                Assert.Equal("Overcurrent", hint.Cause);
                Assert.Equal("Check the wiring", hint.Remedies);
            }
            finally
            {
                CultureSettings.Language = language;
            }
        }

        [Fact]
        public void GetErrorHintData_IsNullForOtherTypesPackagesUnknownNumbersAndDevicesNotLoaded()
        {
            var errorHints = ModulesSystem.Get<IHelpManagerErrorHints>();
            var device = ModulesSystem.Device("hints-2", "E84AVSCE1234");
            var other = ModulesSystem.Device("hints-3", "E94AMHE");
            errorHints.LoadErrorHints(device);
            errorHints.LoadErrorHints(other);

            // Number 20 is only in the I55* file and 30 only in the ParameterHints package; 99 is
            // in no file.
            Assert.Null(errorHints.GetErrorHintData(device, 20));
            Assert.Null(errorHints.GetErrorHintData(device, 30));
            Assert.Null(errorHints.GetErrorHintData(device, 99));
            // E94AMHE matches no pattern, and hints-4 has the right type but was never loaded, so
            // hints are kept per device.
            Assert.Null(errorHints.GetErrorHintData(other, 10));
            Assert.Null(errorHints.GetErrorHintData(ModulesSystem.Device("hints-4", "E84AVSCE1234"), 10));
            Assert.Throws<ArgumentNullException>(() => errorHints.LoadErrorHints(null));
        }
    }
}

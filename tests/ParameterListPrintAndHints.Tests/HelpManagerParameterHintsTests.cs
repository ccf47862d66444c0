/*
 * Checks the parameter hints service against hint files written to a new temporary folder. The
 * static constructor writes XML files for three packages and sets up the shared module repository
 * mock so that it returns only the files of packages the service's own filter accepts. Parameter
 * builds a mocked parameter whose device, and optionally its module and slot, resolve through the
 * shared manager mocks of ModulesSystem to a given encoded type. The tests then ask for hints
 * through the show, update and close events and through plain and RTF text, varying the help
 * language, the device type, the module offset and the package. The manager mocks are static and
 * shared by every test, so each Parameter call adds further setups to the same mocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.HelpManager.Contracts.Services.ParameterHints;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace ParameterListPrintAndHints.Tests
{
    /// <summary>
    /// The parameter hints service as the parameter list uses it: on F1 ShowParameterHintHelp, on
    /// moving over a cell UpdateParameterHintHelp, when a help page is shown CloseParameterHintHelp;
    /// the hints come from the installed parameter hints packages of the device's product family.
    /// </summary>
    public class HelpManagerParameterHintsTests
    {
        /// <summary>
        /// A new GUID for each run keeps this folder apart from the folders of earlier runs; the
        /// static constructor creates it, and nothing here deletes it.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "ParameterHints." + Guid.NewGuid().ToString("N"));

        static HelpManagerParameterHintsTests()
        {
            Directory.CreateDirectory(Folder);
            // The German file uses other root and identification element names, yet the German
            // test still reads it. The broken file is unclosed XML, and the assertions still
            // expect the hints of the package's other files. The ErrorHints package holds a file
            // shaped like a parameter hints file, so its hint shows only if its package gets
            // through the filter.
            var files = new Dictionary<PackageManifest, FileInfo[]>
            {
                [Package("ParameterHints", "9400")] = new[]
                {
                    Write("9400_en.xml", "ParameterHints", "FileIdentification", "9400", "en-US",
                        "<Hint Id=\"C00011:000\">Maximum {speed}\nof the motor</Hint><Hint Id=\"C00050:000\" DeviceType=\"StateLine\">StateLine only</Hint><Hint Id=\"C00002:000\">Module code</Hint>"),
                    Write("9400_de.xml", "codelist", "FileInfo", "9400", "de-DE", "<Hint Id=\"C00011:000\">Maximale Drehzahl für den Motor</Hint>"),
                    Write("broken.xml", null, null, null, null, null),
                },
                [Package("ParameterHints", "8400")] = new[] { Write("8400_en.xml", "ParameterHints", "FileIdentification", "8400", "en-US", "<Hint Id=\"C00012:000\">8400 hint</Hint>") },
                [Package("ErrorHints", "9400")] = new[] { Write("errors.xml", "ParameterHints", "FileIdentification", "9400", "en-US", "<Hint Id=\"C00012:000\">Not a parameter hint</Hint>") },
            };
            // The mock answers only for ".xml" and "Help" and applies the filter the service
            // passes to each manifest. It returns the files of every accepted package, flattened
            // into one collection, so the service decides which packages count.
            ModulesSystem.ModuleRepositoryAccess
                .Setup(m => m.GetModules(".xml", "Help", It.IsAny<Func<PackageManifest, bool>>()))
                .Returns((string name, string content, Func<PackageManifest, bool> filter) =>
                    new ReadOnlyCollection<FileInfo>(files.Where(p => filter(p.Key)).SelectMany(p => p.Value)));
        }

        /// <summary>
        /// Only HelpType and ProductFamily are set, the two properties by which the packages here
        /// differ.
        /// </summary>
        private static PackageManifest Package(string helpType, string productFamily)
        {
            var manifest = new PackageManifest();
            manifest.Properties["HelpType"] = helpType;
            manifest.Properties["ProductFamily"] = productFamily;
            return manifest;
        }

        private static FileInfo Write(string name, string root, string identification, string family, string language, string hints)
        {
            var path = Path.Combine(Folder, name);
            // For example, Write("8400_en.xml", "ParameterHints", "FileIdentification", "8400",
            // "en-US", hints) writes <ParameterHints><FileIdentification ProductFamily="8400"
            // Version="1" Language="en-US"/>hints</ParameterHints>. A null root writes only the
            // two opening tags.
            File.WriteAllText(path, root == null ? "<ParameterHints><FileIdentification>" :
                "<" + root + "><" + identification + " ProductFamily=\"" + family + "\" Version=\"1\" Language=\"" + language + "\"/>" + hints + "</" + root + ">");
            return new FileInfo(path);
        }

        /// <summary>A parameter of a device of the encoded type; with a slot offset, of a module in that slot.</summary>
        private static IParameter Parameter(ParameterId id, string encodedType, int? slotOffset = null)
        {
            // Each call makes new mocks and adds setups keyed on them to the shared managers, so
            // the setups of earlier calls stay in place but do not match this parameter.
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.Id).Returns(id);
            var device = new Mock<IDevice>();
            ModulesSystem.ParameterManager.Setup(m => m.GetDevice(parameter.Object)).Returns(device.Object);
            // Moq builds the description and identity along this chained setup, so only the
            // encoded type needs a value.
            ModulesSystem.DescriptionManager.Setup(m => m.GetDescription(device.Object).Identity.EncodedType).Returns(encodedType);
            if (slotOffset.HasValue)
            {
                var module = new Mock<IDeviceModule>();
                // The module gets the device's encoded type and a slot offset. For example, with
                // offset 1000, code 1002 finds the hint of C00002, "Module code".
                ModulesSystem.ParameterManager.Setup(m => m.GetDeviceModule(parameter.Object)).Returns(module.Object);
                ModulesSystem.DescriptionManager.Setup(m => m.GetDescription(module.Object).Identity.EncodedType).Returns(encodedType);
                ModulesSystem.DeviceModuleManager.Setup(m => m.GetSlot(module.Object).Offset).Returns(slotOffset.Value);
            }

            return parameter.Object;
        }

        [Fact]
        public void ShowUpdateAndClose_RaiseTheHintEventsWithTheParametersHint()
        {
            // The first use of ModulesSystem runs its static constructor, which starts the system
            // and registers the mocks before the service is fetched.
            var hints = ModulesSystem.Get<IHelpManagerParameterHints>();
            var parameter = Parameter(new CodeId(11), "E94AMHE0074");
            var shown = new List<HelpParmeterEventArgs>();
            var updated = new List<HelpParmeterEventArgs>();
            int closed = 0;
            hints.ShowParameterHelp += (sender, e) => shown.Add(e);
            hints.UpdateParameterHelp += (sender, e) => updated.Add(e);
            hints.CloseParameterHelp += (sender, e) => closed++;

            // Show uses code 11, which has a hint; update uses code 99, which has none; close
            // takes no parameter.
            hints.ShowParameterHintHelp(parameter);
            hints.UpdateParameterHintHelp(Parameter(new CodeId(99), "E94AMHE0074"));
            hints.CloseParameterHintHelp();

            Assert.True(shown.Single().HelpExists);
            Assert.Same(parameter, shown.Single().Parameter);
            Assert.Equal("Maximum {speed}\nof the motor", shown.Single().StringHelpText);
            // The RTF wraps the text in {\rtf1\ansi ...}, escapes each brace with a backslash and
            // turns the newline into \par.
            Assert.Equal(@"{\rtf1\ansi Maximum \{speed\}\par of the motor}", shown.Single().RtfHelpText);
            // An update for a parameter without a hint still raises the event once, with
            // HelpExists false and a null text.
            Assert.False(updated.Single().HelpExists);
            Assert.Null(updated.Single().StringHelpText);
            Assert.Equal(1, closed);
        }

        [Fact]
        public void GetText_TakesTheHelpLanguageTheDeviceTypeAndTheModuleOffsetIntoAccount()
        {
            var hints = ModulesSystem.Get<IHelpManagerParameterHints>();
            // CultureSettings.Language is global, so the finally block restores the saved value
            // for the tests that run later.
            var language = CultureSettings.Language;
            try
            {
                CultureSettings.Language = new CultureInfo("de-DE");
                Assert.Equal(@"{\rtf1\ansi Maximale Drehzahl f\u252?r den Motor}", hints.GetRtfText(Parameter(new CodeId(11), "E94AMHE0074")));

                // A language without hint files falls back to English.
                CultureSettings.Language = new CultureInfo("fr-FR");
                Assert.Equal("Maximum {speed}\nof the motor", hints.GetText(Parameter(new CodeId(11), "E94AMHE0074")));

                // A hint for one device type only; the 9400 type is its sixth letter.
                Assert.Null(hints.GetText(Parameter(new CodeId(50), "E94AMHE0074")));
                Assert.Equal("StateLine only", hints.GetText(Parameter(new CodeId(50), "E94AMSE0074")));

                // A module parameter finds the module's hint: its code less the slot's offset.
                Assert.Equal("Module code", hints.GetText(Parameter(new CodeId(1002), "E94AMHE0074", 1000)));

                // Only the device family's parameter hints packages count.
                Assert.Null(hints.GetText(Parameter(new CodeId(12), "E94AMHE0074")));
                // Code 12 has a hint only in the 8400 file and in the ErrorHints package. The null
                // just above shows that the ErrorHints package is left out by its HelpType.
                Assert.Equal("8400 hint", hints.GetText(Parameter(new CodeId(12), "E84AVSCE1234")));
            }
            finally
            {
                CultureSettings.Language = language;
            }
        }

        [Fact]
        public void GetText_IsNullForUnknownProductLinesAndParametersWithoutDevice()
        {
            var hints = ModulesSystem.Get<IHelpManagerParameterHints>();
            // An encoded type that matches no product family gives null rather than an exception.
            Assert.Null(hints.GetText(Parameter(new CodeId(11), "X99UNKNOWN")));
            // No GetDevice setup matches this bare mock, so Moq returns null for its device, and
            // GetText returns null as well.
            Assert.Null(hints.GetText(new Mock<IParameter>().Object));
            // A null parameter throws for GetText and for ShowParameterHintHelp alike.
            Assert.Throws<ArgumentNullException>(() => hints.GetText(null));
            Assert.Throws<ArgumentNullException>(() => hints.ShowParameterHintHelp(null));
        }
    }
}

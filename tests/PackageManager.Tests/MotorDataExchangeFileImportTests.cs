/*
 * Runs the motor-file import in a child process. The tests write MDXF texts to files, start this
 * assembly as a program with their paths, and check the lines its Main prints. Main starts the
 * package services, imports each file into a new package, and saves and installs it when the
 * import succeeded. Later files of the same motor therefore meet the earlier one in the
 * repository. The printed lines are the only channel back; Main fixes their layout and the tests
 * read them by index.
 */
namespace PackageManager.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Xunit;

    /// <summary>
    /// Imports MDXF motor files through the package manager in a process of its own: the MDXF
    /// converter finds its schema beside the entry assembly, which in the test host is the SDK's.
    /// </summary>
    public class MotorDataExchangeFileImportTests
    {
        /// <summary>
        /// Template with two format slots: {0} is the manufacturer and {1} the rated power. The
        /// UserPackageId is fixed, so every text made from it describes the same user motor.
        /// </summary>
        private const string Mdxf =
            "<MotorDataExchangeFormat SchemaVersion='1.0'>\n<Motor UserPackageId='ACME_Pump_7'>\n" +
            "<MotorIdentity><MotorName>Pump 7</MotorName><MotorFamily>Pumps</MotorFamily><Manufacturer>{0}</Manufacturer></MotorIdentity>" +
            "<PropertyGroup_CommonData><MotorType>Asynchronous servo motor</MotorType><RatedPower>{1}</RatedPower><RatedSpeed>2930</RatedSpeed>" +
            "<RatedCurrent>3.25</RatedCurrent><RatedFrequency>50</RatedFrequency><RatedVoltage>400</RatedVoltage>" +
            "<RatedCosinePhi>0.8</RatedCosinePhi><RatedTorque>4.9</RatedTorque><MomentOfInertia>12.5</MomentOfInertia>" +
            "<UltimateMotorCurrent>9.8</UltimateMotorCurrent><UltimateMotorSpeed>6000</UltimateMotorSpeed>" +
            "<InsulationClass>F</InsulationClass></PropertyGroup_CommonData>" +
            "<PropertyGroup_EquivalentCircuit><Circuit>Star</Circuit><StatorResistance>1.2</StatorResistance>" +
            "<StatorLeakageInductance>8.5</StatorLeakageInductance><MutualInductance>250</MutualInductance>" +
            "<RotorResistance>1.1</RotorResistance><MagnetisingCurrent>1.9</MagnetisingCurrent></PropertyGroup_EquivalentCircuit>" +
            "<PropertyGroup_Saturation_Lss><Saturation_Lss1>100</Saturation_Lss1></PropertyGroup_Saturation_Lss>" +
            "<PropertyGroup_Saturation_Lh><Saturation_Lh1>100</Saturation_Lh1><Saturation_Lh2>95</Saturation_Lh2></PropertyGroup_Saturation_Lh>" +
            "<PropertyGroup_MotorUtilization><I2t_InfluenceOfWinding>60</I2t_InfluenceOfWinding>" +
            "<I2t_ThermalTimeConstantWinding>5</I2t_ThermalTimeConstantWinding>" +
            "<I2t_ThermalTimeConstantLaminations>30</I2t_ThermalTimeConstantLaminations><I2t_y1>80</I2t_y1></PropertyGroup_MotorUtilization>" +
            "<PropertyGroup_MotorTemperatureMonitoring><TemperatureSensorType>PT1000</TemperatureSensorType></PropertyGroup_MotorTemperatureMonitoring>" +
            "</Motor></MotorDataExchangeFormat>";

        /// <summary>
        /// Imports each MDXF file given into a new package and installs it when the import succeeded;
        /// writes per file the result, name, version, id and install strategy (or the message), and
        /// the version that was installed.
        /// </summary>
        public static int Main(string[] args)
        {
            PackageEnvironment.Start();
            var packageManager = SystemManager.GetService<IPackageManager>();
            // Files are handled in argument order, and each install happens before the next
            // import. This is what lets the second and third files find the first one installed.
            foreach (var path in args)
            {
                var package = packageManager.CreatePackage();
                var result = packageManager.Import(package, new FileInfo(path));
                var manifest = package.PackageManifest;
                // One line per file. A failed import prints its error message; any other result
                // prints the success flag, package name, version, id and strategy joined by '|',
                // as fields 0 to 4. A result that is neither Failed nor Success, as for an
                // unchanged motor, prints False in the first field and no second line.
                Console.WriteLine(result.Result == ImportResult.Failed
                    ? result.ErrorMessage
                    : string.Join("|", result.Result == ImportResult.Success, manifest.PackageName.Text, manifest.Version, manifest.Id, manifest.InstallStrategyName));
                // Only a successful import adds a second line, the installed version. So three
                // files, with an unchanged one in the middle, give 2 + 1 + 2 = 5 lines.
                if (result.Result == ImportResult.Success)
                {
                    // The package is saved beside the MDXF file, named by its id, and installed
                    // from there. The install's error text is not printed; Single throws if no
                    // package with that id got installed.
                    var packageFile = packageManager.SavePackage(package, new DirectoryInfo(Path.GetDirectoryName(path)), manifest.Id + ".lpk", false);
                    var repository = SystemManager.GetService<IModuleRepository>();
                    repository.InstallPackage(packageFile, packageFile.FullName);
                    Console.WriteLine(repository.InstalledPackagesDictionary.PackageManifests.Single(p => p.Id == manifest.Id).Version);
                }
            }

            // An exception escaping Main instead ends the process with a nonzero code, which the
            // caller's exit-code assertion reports along with the output.
            return 0;
        }

        private static string[] Import(string folder, params string[] mdxfTexts)
        {
            var directory = Directory.CreateDirectory(Path.Combine(PackageEnvironment.Root.FullName, folder));
            // Built as a list of quoted paths with a leading space each, so folders with spaces
            // reach Main as one argument per file.
            var arguments = string.Empty;
            for (int i = 0; i < mdxfTexts.Length; i++)
            {
                // Files are named motor0.mdxf, motor1.mdxf and so on, in the order given; the
                // refused test relies on motor0 for its log name.
                var path = Path.Combine(directory.FullName, "motor" + i + ".mdxf");
                File.WriteAllText(path, mdxfTexts[i]);
                arguments += " \"" + path + "\"";
            }

            // The child is this test assembly itself, started through mono, with its static Main
            // as entry point. Output is redirected so it can be read back.
            var start = new ProcessStartInfo("mono", "\"" + typeof(MotorDataExchangeFileImportTests).Assembly.Location + "\"" + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // output pipe.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output);
                // Blank lines are dropped so the count matches Main's WriteLine calls.
                return output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        [Fact]
        public void Import_MdxfFile_MakesUserMotorPackageThatLaterImportsOfTheMotorUpdate()
        {
            // The first and second texts are identical; the third differs only in rated power.
            var lines = Import("mdxf", string.Format(Mdxf, "ACME", "1.5"), string.Format(Mdxf, "ACME", "1.5"), string.Format(Mdxf, "ACME", "2.2"));

            Assert.Equal(5, lines.Length);
            var first = lines[0].Split('|');
            Assert.Equal(new[] { "True", "Pump 7 [1.5kW]", "MotorWithUserPackageIdInstallStrategy" }, new[] { first[0], first[1], first[4] });
            // lines[1] is the version the first package was installed with. new Version(Major,
            // Minor + 1) drops build and revision, so 1.0 is expected to become 1.1.
            var installed = new Version(lines[1]);

            // The same motor again: the installed package is its predecessor, nothing changed.
            Assert.Equal(string.Join("|", "False", "Pump 7 [1.5kW]", installed, first[3], first[4]), lines[2]);

            // Another rated power: the predecessor's id, its minor version raised, the new name.
            Assert.Equal(string.Join("|", "True", "Pump 7 [2.2kW]", new Version(installed.Major, installed.Minor + 1), first[3], first[4]), lines[3]);
            // Successful and unchanged imports leave no error log in the folder.
            Assert.Empty(Directory.GetFiles(Path.Combine(PackageEnvironment.Root.FullName, "mdxf"), "*.importerror.txt"));
        }

        [Fact]
        public void Import_RefusedMdxfFile_FailsAndKeepsTheErrorLogBesideIt()
        {
            // The manufacturer value is refused, so the single file gives a single line: the
            // failure message, which names the log path.
            var line = Assert.Single(Import("mdxf-refused", string.Format(Mdxf, "Lanrovel", "1.5")));

            var log = Path.Combine(PackageEnvironment.Root.FullName, "mdxf-refused", "motor0.importerror.txt");
            Assert.Contains(log, line);
            // The log holds only the refusal message; surrounding whitespace is trimmed before the
            // comparison.
            Assert.Equal("The value \"Lanrovel\" is not allowed to be used in the 'Manufacturer' element.", File.ReadAllText(log).Trim());
        }
    }
}

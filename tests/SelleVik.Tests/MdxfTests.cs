/*
 * Tests the import of MDXF motor data into user-motor LXD descriptions and the export back to
 * MDXF. Mdxf builds a document from string constants in which the manufacturer, motor type,
 * circuit group and remaining groups can be replaced. Imports run in a separate process through
 * MdxfImportRun, inside a temporary folder that InTempDirectory deletes afterwards, and
 * ImportedMotor reads the saved LXD back. Other tests cover the validator's mandatory elements per
 * motor type, refused input and a missing schema.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using DorsaVo;
using DorsaVo.Common;
using SelleVik.Mdxf;
using Xunit;

namespace SelleVik.Tests
{
    public class MdxfTests
    {
        /// <summary>
        /// {0} takes the manufacturer passed to Mdxf.
        /// </summary>
        private const string Identity =
            "<MotorIdentity><MotorName>Pump 7</MotorName><MotorFamily>Pumps</MotorFamily><Manufacturer>{0}</Manufacturer></MotorIdentity>";

        /// <summary>
        /// {0} takes the motor type. MomentOfInertia uses a decimal comma, which the first import
        /// test expects to come out as 12.5.
        /// </summary>
        private const string CommonData =
            "<PropertyGroup_CommonData><MotorType>{0}</MotorType><RatedPower>1.5</RatedPower><RatedSpeed>2930.4</RatedSpeed>" +
            "<RatedCurrent>3.25</RatedCurrent><RatedFrequency>50</RatedFrequency><RatedVoltage>400</RatedVoltage>" +
            "<RatedCosinePhi>0.8</RatedCosinePhi><RatedTorque>4.9</RatedTorque><MomentOfInertia>12,5</MomentOfInertia>" +
            "<UltimateMotorCurrent>9.8</UltimateMotorCurrent><UltimateMotorSpeed>6000</UltimateMotorSpeed>" +
            "<InsulationClass>F</InsulationClass></PropertyGroup_CommonData>";

        private const string Circuit =
            "<PropertyGroup_EquivalentCircuit><Circuit>Star</Circuit><StatorResistance>1.23456</StatorResistance>" +
            "<StatorLeakageInductance>8.5</StatorLeakageInductance><MutualInductance>250</MutualInductance>" +
            "<RotorResistance>1.1</RotorResistance><MagnetisingCurrent>1.9</MagnetisingCurrent></PropertyGroup_EquivalentCircuit>";

        private const string Rest =
            "<PropertyGroup_Saturation_Lss><Saturation_Lss1>100</Saturation_Lss1></PropertyGroup_Saturation_Lss>" +
            "<PropertyGroup_Saturation_Lh><Saturation_Lh1>100</Saturation_Lh1><Saturation_Lh2>95</Saturation_Lh2></PropertyGroup_Saturation_Lh>" +
            "<PropertyGroup_MotorUtilization><I2t_InfluenceOfWinding>60</I2t_InfluenceOfWinding>" +
            "<I2t_ThermalTimeConstantWinding>5</I2t_ThermalTimeConstantWinding>" +
            "<I2t_ThermalTimeConstantLaminations>30</I2t_ThermalTimeConstantLaminations><I2t_y1>80</I2t_y1></PropertyGroup_MotorUtilization>" +
            "<PropertyGroup_MotorTemperatureMonitoring><TemperatureSensorType>PT1000</TemperatureSensorType></PropertyGroup_MotorTemperatureMonitoring>";

        private static string Mdxf(string manufacturer = "ACME", string motorType = "Asynchronous servo motor", string circuit = Circuit, string rest = Rest) =>
            "<MotorDataExchangeFormat SchemaVersion='1.0'>\n<Motor UserPackageId='ACME_Pump_7'>\n" +
            string.Format(Identity, manufacturer) + string.Format(CommonData, motorType) + circuit + rest +
            "</Motor></MotorDataExchangeFormat>";

        /// <summary>
        /// Runs the job on a fresh folder under the temp path and returns its result, deleting the
        /// folder with everything inside even when the job throws.
        /// </summary>
        private static T InTempDirectory<T>(Func<string, T> job)
        {
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            try
            {
                return job(directory.FullName);
            }
            finally
            {
                directory.Delete(true);
            }
        }

        /// <summary>
        /// A non-zero exit fails with the process output, the error message, as the assertion text.
        /// The LXD is read from the saved path before the folder is deleted.
        /// </summary>
        private static LXD ImportedMotor() => InTempDirectory(directory =>
        {
            var result = MdxfImportRun.Import(Mdxf(), directory);
            Assert.True(result.Item1 == 0, result.Item2);
            Assert.StartsWith("UserMotor_", Path.GetFileName(result.Item2));
            return new LXDReader().Read(result.Item2);
        });

        [Fact]
        public void MdxfFileImportsAsUserMotorDescription()
        {
            var motor = ImportedMotor().Motor;

            Assert.True(motor.MotorIdentity.UserMotor);
            Assert.Equal("SA-?-S", motor.MotorIdentity.ProductInfoText);
            Assert.Equal("ACME", motor.MotorIdentity.VendorName);
            Assert.Equal("ACME_Pump_7", motor.GetPropertyValue("UserPackageId"));
            Assert.Equal("MotorsWithUserPackageIdInstallStrategySupported", motor.Compatibility.Entries.Single().Name);
            // Partition IDs are German and must appear in exactly this order.
            Assert.Equal(
                new[] { "Allgemeine Daten", "Einsträngiges Ersatzschaltbild", "Lss-Sättigungskennlinie", "Lh-Sättigungskennlinie",
                        "Temperatursensor", "Thermischer Motorschutz, I2t", "S1-Kennlinie", "Zusätzliche Motordaten" },
                motor.MotorDataSet.Partitions.Select(partition => partition.Id));
            var general = motor.MotorDataSet.GetPartition("Allgemeine Daten");
            Assert.Equal("Schaltung", general.Items.First().Name);
            Assert.Equal("Stern", general.GetItem("Schaltung").Value);
            // Each item has its own number of decimals: 1.5 becomes 1.50 and 2930.4 becomes 2930.
            Assert.Equal("1.50", general.GetItem("PN").Value);
            Assert.Equal("2930", general.GetItem("nN").Value);
            // Not a number to the invariant culture: kept as written, its comma made a dot.
            Assert.Equal("12.5", general.GetItem("J").Value);
            // StatorResistance 1.23456 is rounded to four decimals, 1.2346.
            Assert.Equal("1.2346", motor.MotorDataSet.GetPartition("Einsträngiges Ersatzschaltbild").GetItem("Rs (Strang)").Value);
            // The English motor type maps to Servo-ASM, just as Star mapped to Stern above.
            Assert.Equal("Servo-ASM", motor.MotorDataSet.GetPartition("Zusätzliche Motordaten").GetItem("Motor Type").Value);
        }

        [Fact]
        public void UserMotorExportsAsMdxfTheSchemaAccepts()
        {
            var lxd = ImportedMotor();
            // The imported description counts as a complete motor with a user package ID and only
            // known compatibility entries.
            Assert.True(MotorLxd2MdxfConverter.IsMotorDescription(lxd));
            Assert.False(MotorLxd2MdxfConverter.IsInComplete(lxd));
            Assert.False(MotorLxd2MdxfConverter.MissingUserPackageId(lxd));
            Assert.False(MotorLxd2MdxfConverter.ContainsUnknownCompatibilityEntries(lxd));

            // The export turns the German values back into the English ones and keeps the rounded
            // power 1.50.
            var mdxf = MotorLxd2MdxfConverter.Convert(lxd);

            var motor = mdxf.DocumentElement["Motor"];
            Assert.Equal("ACME_Pump_7", motor.GetAttribute("UserPackageId"));
            Assert.Equal("Asynchronous servo motor", motor["PropertyGroup_CommonData"]["MotorType"].InnerText);
            Assert.Equal("1.50", motor["PropertyGroup_CommonData"]["RatedPower"].InnerText);
            Assert.Equal("Star", motor["PropertyGroup_EquivalentCircuit"]["Circuit"].InnerText);
            Assert.Equal("PT1000", motor["PropertyGroup_MotorTemperatureMonitoring"]["TemperatureSensorType"].InnerText);
            // Validation uses the schema file in the test assembly's folder, and any validation
            // event throws and fails the test.
            var schemas = new XmlSchemaSet();
            schemas.Add(null, Path.Combine(Path.GetDirectoryName(typeof(MdxfTests).Assembly.Location), "MotorDataExchangeFormat.xsd"));
            mdxf.Schemas = schemas;
            mdxf.Validate((sender, e) => throw e.Exception);

            // An entry that this version does not know marks the description as from a newer one.
            lxd.Motor.Compatibility.AddEntry("Request", "SomethingNewer");
            Assert.True(MotorLxd2MdxfConverter.ContainsUnknownCompatibilityEntries(lxd));
        }

        /// <summary>
        /// Each case leaves out data the motor type needs. The empty rest drops the Lh saturation
        /// group, the synchronous motor has no EmfConstant, and the three-phase motor's circuit
        /// group has no MutualInductance.
        /// </summary>
        [Theory]
        [InlineData("Asynchronous servo motor", Circuit, "", "A 'PropertyGroup_Saturation_Lh' element is missing which is mandatory for motor type 'Asynchronous servo motor'.")]
        [InlineData("Synchronous servo motor", Circuit, Rest, "A 'EmfConstant' element is missing which is mandatory for motor type 'Synchronous servo motor'.")]
        [InlineData("Three-phase AC motor", "<PropertyGroup_EquivalentCircuit><Circuit>Star</Circuit><StatorResistance>1</StatorResistance></PropertyGroup_EquivalentCircuit>", Rest,
            "A 'MutualInductance' element is missing which is mandatory for motor type 'Three-phase AC motor'.")]
        public void ValidatorRejectsMotorWithoutTheDataItsTypeNeeds(string motorType, string circuit, string rest, string message)
        {
            var doc = new XmlDocument();
            doc.LoadXml(Mdxf(motorType: motorType, circuit: circuit, rest: rest));

            // Assert.Throws demands exactly Exception, not a subclass, and the message must name
            // both the missing element and the motor type.
            Assert.Equal(message, Assert.Throws<Exception>(() => MdxfValidator.BeyondSchemaValidation(doc)).Message);
        }

        [Theory]
        [InlineData(" lanrovel ", Rest, "The value \" lanrovel \" is not allowed to be used in the 'Manufacturer' element.")]
        [InlineData("ACME", "<Unknown/>", "Line: 3, Position: ")]
        public void ImportRefusesReservedManufacturerAndSchemaViolations(string manufacturer, string rest, string message)
        {
            var result = InTempDirectory(directory => MdxfImportRun.Import(Mdxf(manufacturer, rest: rest), directory));

            // The child process reports a failure as exit code 1 and writes the exception message
            // as its output.
            Assert.Equal(1, result.Item1);
            Assert.StartsWith(message, result.Item2);
        }

        [Fact]
        public void ImportWithoutSchemaBesideTheProgramFails()
        {
            // The test host is the entry assembly here, and no schema ships beside it.
            var message = InTempDirectory(directory =>
            {
                var file = new FileInfo(Path.Combine(directory, "motor.mdxf"));
                File.WriteAllText(file.FullName, Mdxf());
                // Convert is called in the test process itself rather than through MdxfImportRun,
                // and with a null log.
                return Assert.Throws<Exception>(() => Mdxf2MotorLxdConverter.Convert(file, null)).Message;
            });

            Assert.Equal("Unable to locate Mdxf schema.", message);
        }
    }
}

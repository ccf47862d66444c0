/*
 * Runs the drive commissioning data service on DCD files written to the temporary folder of the
 * engineering system that ModulesSystem starts. Devices, the customization flag and the connection
 * state come from ModulesSystem's shared Moq doubles, and each test re-configures them. The motor
 * search reads the manufacturer index, which ModulesSystem writes and loads on first use.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.DriveCommissioningData.Contracts.Model;
using Lanrovel.DriveCommissioningData.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Moq;
using Xunit;

namespace MotorAndDriveCommissioning.Tests
{
    /// <summary>
    /// These tests change setups on static mocks shared by the whole assembly, so they rely on the
    /// assembly's disabled parallelization.
    /// </summary>
    public class DriveCommissioningTests
    {
        /// <summary>
        /// Every access goes through ModulesSystem, whose static constructor starts the system
        /// before the first service is resolved.
        /// </summary>
        private static IDriveCommissioningDataService Service => ModulesSystem.Get<IDriveCommissioningDataService>();

        [Fact]
        public void DcdOperatingPointFindsTheMotorInTheMotorCatalogue()
        {
            // Touching ManufacturerIndex first writes and loads the index, so the search below has
            // its three motors.
            Assert.Equal(3, ModulesSystem.ManufacturerIndex.Entries.Count);
            // The operating point fits m-delta on all four fields. m-60hz fails on 50 against 60
            // Hz, and m-star fails on D against Stern.
            var dcd = Service.Read(ModulesSystem.WriteDcd("1.0",
                "<Motor><OperatingPoint Voltage=\"400\" Frequency=\"50\" C86Code=\"4711\" CircuitConfiguration=\"D\"/></Motor>"));

            // Same code, voltage and frequency: only the motor wired in delta ("Dreieck") fits.
            Assert.Equal(new[] { "m-delta" }, Service.SearchMotor(dcd).Select(e => e.Id));

            // Without the C86 code the catalogue cannot be searched.
            var withoutCode = Service.Read(ModulesSystem.WriteDcd("1.0",
                "<Motor><OperatingPoint Voltage=\"400\" Frequency=\"50\" CircuitConfiguration=\"D\"/></Motor>"));
            // A missing code yields null, not an empty result.
            Assert.Null(Service.SearchMotor(withoutCode));
        }

        [Fact]
        public void OnlyFormatOneDotZeroIsSupportedAndAnUnreadableFileCannotBeTold()
        {
            Assert.True(Service.FormatSupported(ModulesSystem.WriteDcd("1.0", "")));
            // The format "1.0.0" is refused while "1.0" passes; the empty drive solution plays no
            // part in this check.
            Assert.False(Service.FormatSupported(ModulesSystem.WriteDcd("1.0.0", "")));
            var garbage = Path.Combine(ModulesSystem.InstallationFolder.FullName, "garbage.dcd");
            File.WriteAllText(garbage, "not xml");
            // FormatSupported answers with a nullable bool, giving null rather than false when the
            // file is no readable XML.
            Assert.Null(Service.FormatSupported(garbage));
            // An empty path throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => Service.Read(""));
        }

        [Fact]
        public void ImportNeedsTheCustomizationAndADeviceFamilyWhoseTypeMatchesTheDcd()
        {
            // The encoded types go to the description manager double unchanged. "1900A1" is
            // accepted for the DCD's EncodedTypePattern "1900", and "69075001" is not.
            var i950 = ModulesSystem.Device("1900A1");
            var unknown = ModulesSystem.Device("XYZ");
            var dcd = Service.Read(ModulesSystem.WriteDcd("1.0", "<Inverter><Type EncodedTypePattern=\"1900\"/></Inverter>"));

            // The Customization double uses DefaultValue.Mock, so the chained EasyStarter property
            // can be set up directly. Each Setup replaces the previous answer, and the final true
            // stays in place for later tests.
            ModulesSystem.Customization.Setup(c => c.EasyStarter.IsDcdImportSupported).Returns(false);
            Assert.False(Service.ImportSupported(i950));
            ModulesSystem.Customization.Setup(c => c.EasyStarter.IsDcdImportSupported).Returns(true);
            Assert.True(Service.ImportSupported(i950));
            // An encoded type of no known family stays unsupported even with the flag on.
            Assert.False(Service.ImportSupported(unknown));

            Assert.True(Service.IsCompatible(i950, dcd));
            Assert.False(Service.IsCompatible(ModulesSystem.Device("69075001"), dcd));
        }

        [Fact]
        public void ImportIsRefusedOfflineAndAllowedWithoutADefinedConnectionState()
        {
            var i750 = ModulesSystem.Device("69075003");

            // Each Setup is keyed on this device object and replaces the state the next call sees.
            ModulesSystem.ConnectionManager.Setup(m => m.GetConnectionState(i750)).Returns(ConnectionState.Offline);
            var offline = Service.DeviceStatusAllowsImport(i750);
            Assert.False(offline.ResultObject);
            Assert.Equal("Connection is needed to apply the data.", offline.ErrorObject);

            ModulesSystem.ConnectionManager.Setup(m => m.GetConnectionState(i750)).Returns(ConnectionState.NotDefined);
            // NotDefined counts as allowing the import, unlike Offline.
            Assert.True(Service.DeviceStatusAllowsImport(i750).ResultObject);

            // A device of no known family gets no strategy and a reason instead of null.
            var unknown = Service.DeviceStatusAllowsImport(ModulesSystem.Device("XYZ"));
            Assert.False(unknown.ResultObject);
            Assert.NotNull(unknown.ErrorObject);
        }

        [Fact]
        public void AnImportThatFailsPartwayEndsWithErrors()
        {
            var i950 = ModulesSystem.Device("1900A1");
            var dcd = Service.Read(ModulesSystem.WriteDcd("1.0", "<Inverter><Type EncodedTypePattern=\"1900\"/></Inverter><Supply Voltage=\"400\"/>"));
            // The report double keeps the use-case result in this local variable. The getter reads
            // it lazily and SetUseCaseResult writes it, so the service always sees the value it
            // set last.
            var result = UseCaseResult.Unknown;
            var report = new Mock<IRtfReport>();
            report.Setup(r => r.UseCaseResult).Returns(() => result);
            report.Setup(r => r.SetUseCaseResult(It.IsAny<UseCaseResult>())).Callback<UseCaseResult>(r => result = r);

            // The import uses ImportOptions(false) and the first manufacturer motor. The DCD
            // carries a supply element but no motor, for a device whose description is a bare Moq
            // double.
            Service.Import(i950, dcd, ModulesSystem.ManufacturerIndex.Entries.First(), new ImportOptions(false), report.Object);

            // The result ends as Error rather than staying Unknown.
            Assert.Equal(UseCaseResult.Error, result);
        }
    }
}

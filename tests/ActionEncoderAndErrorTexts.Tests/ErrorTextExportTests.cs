/*
 * Checks the error text export. IExportProvider.WriteExportErrorFile asks the
 * IExportErrorTextFunctionExtension registered for each device whether it supports the export.
 * Only the devices that do are asked for their texts. Those texts go into one semicolon-separated
 * file under the user's documents folder. The call returns false and writes no file when no device
 * yields texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Model;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace ActionEncoderAndErrorTexts.Tests
{
    public class ErrorTextExportTests
    {
        /// <summary>
        /// Both tests expect the provider to write to this fixed path, so they delete the file to
        /// leave it as they found it.
        /// </summary>
        private static readonly string ExportFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Lanrovel", "ErrorTexts.csv");

        [Fact]
        public void ErrorTextsOfTheSupportingDevicesAreExportedToOneFile()
        {
            var drive = Device("Drive 1");
            var extension = new Mock<IExportErrorTextFunctionExtension>();
            extension.Setup(e => e.SupportsErrorTextsExport(drive)).Returns(true);
            extension.Setup(e => e.GetExportDataForErrorText()).Returns(new Dictionary<string, List<ErrorTextData>>
            {
                { "0x603F:000", new List<ErrorTextData> { new ErrorTextData("8961", "0x2301", "Überstrom", "Overcurrent; motor", "Surintensité") } },
            });
            ModulesSystem.RegisterFunctionStrategy(drive, extension.Object);
            var unsupported = Device("Drive 2");
            // The mock has no setups, so Moq's default answers false to SupportsErrorTextsExport,
            // and the provider must skip this device without asking for its data.
            var refusing = new Mock<IExportErrorTextFunctionExtension>();
            ModulesSystem.RegisterFunctionStrategy(unsupported, refusing.Object);
            try
            {
                // Three devices cover three cases: one has no extension registered, one refuses
                // and one supports the export. Only "Drive 1" may appear in the file.
                Assert.True(ModulesSystem.Get<IExportProvider>().WriteExportErrorFile(new[] { Device("No add-in"), unsupported, drive }));

                // Each row is the device name and the parameter key, followed by the five
                // ErrorTextData values in order. Only the English text, which holds a semicolon,
                // is quoted. The accented letters must read back unchanged.
                Assert.Equal(new[]
                {
                    "Device;Parameter;Decimal;Hex;German;English;French",
                    "Drive 1;0x603F:000;8961;0x2301;Überstrom;\"Overcurrent; motor\";Surintensité",
                }, File.ReadAllLines(ExportFile));
                refusing.Verify(e => e.GetExportDataForErrorText(), Times.Never);
            }
            finally
            {
                File.Delete(ExportFile);
            }
        }

        [Fact]
        public void NoFileIsWrittenWhenNoDeviceHasErrorTexts()
        {
            // A file left by the other test is removed first, so the last check sees only what
            // this call writes.
            if (File.Exists(ExportFile)) File.Delete(ExportFile);
            Assert.False(ModulesSystem.Get<IExportProvider>().WriteExportErrorFile(new[] { Device("Without add-in") }));
            Assert.False(File.Exists(ExportFile));
        }

        private static IDevice Device(string name)
        {
            // Only DisplayName is set up on this mock, and every other member gives Moq's default
            // value.
            var device = new Mock<IDevice>();
            device.Setup(d => d.DisplayName).Returns(name);
            return device.Object;
        }
    }
}

/*
 * Checks the text the status page shows for a diagnosis: channel and manufacturer diagnosis
 * messages built from a device's GSDML file, the severity taken from the channel properties, and
 * the standard texts a text list is filled with. A message lookup tries the device file's texts
 * first, then the standard texts, then a generated text showing the raw values in hex. The text
 * list test replaces the list with a Moq mock that keeps the rows it is given, so what the filling
 * code wrote can be read back.
 */
using System.Globalization;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using _3S.ElreVia.ProfinetIO.PNStructures;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the status page's diagnosis messages from the device's GSDML description (DiagMessageFactory).</summary>
    public class DiagnosisMessageTests
    {
        private static DiagMessageFactory CreateFactory()
        {
            // SmallDevice.xml is expected in a Data folder beside the test assembly; the culture
            // is set on the profile before the factory is made from it.
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(DiagnosisMessageTests).Assembly.Location), "Data", "SmallDevice.xml");
            ISO15745Profile gsd;
            using (var stream = System.IO.File.OpenRead(path))
                gsd = ISO15745Profile.Load(stream);
            gsd.CultureInfo = CultureInfo.InvariantCulture;
            return new DiagMessageFactory(gsd);
        }

        [Fact]
        public void ChannelDiagnosisTakesTheDevicesTextsElseTheStandardOnes()
        {
            DiagMessageFactory factory = CreateFactory();

            // Error type 256 with extended type 1 is defined in the device file, which supplies
            // the message, help and extended text.
            DiagMessage own = factory.GetDiagMessage(0, new ExtChannelDiagnosisData { channelNumber = 2, channelErrorType = 256, extChannelErrorType = 1 });
            Assert.Equal("Sensor wire break", own.message);
            Assert.Equal("Check the sensor cable", own.help);
            Assert.True(own.hasExtDiag);
            Assert.Equal("Wire A", own.extMessage);
            Assert.Equal(DiagnosisSeverity.Fault, own.severity);

            // Type 1 is not in the device file, so the standard text is used. With no extended
            // type there is no extended message.
            DiagMessage standard = factory.GetDiagMessage(0, new ExtChannelDiagnosisData { channelErrorType = 1 });
            Assert.Equal("Short circuit", standard.message);
            Assert.False(standard.hasExtDiag);

            // 0x7001 is found nowhere, so the text is generated: the error type as four hex
            // digits, the extended type as four and the added value as eight.
            DiagMessage unknown = factory.GetDiagMessage(0, new ExtChannelDiagnosisData { channelErrorType = 0x7001, extChannelErrorType = 5, extChannelAddValue = 9 });
            Assert.Equal("Channel error type 0x7001", unknown.message);
            Assert.Equal("Extended error type 0x0005, value 0x00000009", unknown.extMessage);
        }

        [Fact]
        public void SeverityComesFromTheMaintenanceBitsOrTheQualifier()
        {
            // Bits 9 and 10 of the channel properties decide here: 1 << 9 (0x200) gives required
            // and 2 << 9 (0x400) gives demanded.
            Assert.Equal(DiagnosisSeverity.MaintenanceRequired, DiagMessageFactory.GetSeverity(new ChannelDiagnosisData { channelProperties = 1 << 9 }));
            Assert.Equal(DiagnosisSeverity.MaintenanceDemanded, DiagMessageFactory.GetSeverity(new ChannelDiagnosisData { channelProperties = 2 << 9 }));
            // With both bits set (3 << 9) the qualifier decides: bit 5 alone gives Advice, but
            // with bit 28 also set Fault wins.
            Assert.Equal(DiagnosisSeverity.Advice, DiagMessageFactory.GetSeverity(new QualifiedChannelDiagnosisData { channelProperties = 3 << 9, qualifiedChannelQualifier = 1u << 5 }));
            Assert.Equal(DiagnosisSeverity.Fault, DiagMessageFactory.GetSeverity(new QualifiedChannelDiagnosisData { channelProperties = 3 << 9, qualifiedChannelQualifier = (1u << 28) | (1u << 5) }));
        }

        [Fact]
        public void ManufacturerDiagnosisNamesItsValuesElseShowsTheData()
        {
            DiagMessageFactory factory = CreateFactory();
            // 4660 is 0x1234, a diagnosis the device file names with its values. 0x42 is unknown,
            // so its ID is shown as four hex digits and the data bytes are joined by hyphens.
            Assert.Equal("Pump fault, Mode: On, Code: 258", factory.GetManufacturerSpecificDiag(0, 4660, new byte[] { 1, 1, 2, 0, 0, 0, 0, 0 }));
            Assert.Equal("Manufacturer specific diagnosis 0x0042: 0A-0B", factory.GetManufacturerSpecificDiag(0, 0x42, new byte[] { 10, 11 }));
        }
    }
}

namespace ProfinetIO.Tests
{
    using System.Collections.Generic;
    using Moq;
    using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
    using PELTELOR.ElreVia.TextList;

    /// <summary>279: the PROFINET diagnosis text list (GsdmlTextList) that the text list factory fills.</summary>
    public class DiagnosisTextListTests
    {
        [Fact]
        public void TheDiagnosisTextListHoldsTheChannelErrorTextsByErrorType()
        {
            // Each AddEmptyRow call appends a new mock row whose ID and Default keep what is set.
            // Count and GetTextListRowAt read the same list, so the filling code can add a row and
            // then fetch it to set its texts.
            var rows = new List<ITextListRow>();
            var textList = new Mock<ITextListObject2>();
            textList.Setup(t => t.AddEmptyRow()).Callback(() =>
            {
                var row = new Mock<ITextListRow>();
                row.SetupProperty(r => r.ID);
                row.SetupProperty(r => r.Default);
                rows.Add(row.Object);
            });
            textList.Setup(t => t.Count).Returns(() => rows.Count);
            textList.Setup(t => t.GetTextListRowAt(It.IsAny<int>())).Returns((int i) => rows[i]);

            GsdmlTextList.CreateDiagMessages(1, textList.Object);

            Assert.Contains(rows, r => r.ID == "1" && r.Default == "Short circuit");
            Assert.Contains(rows, r => r.ID == "32768" && r.Default == "Data transmission impossible");
            // A set of the IDs is as large as the list, so no ID is used twice; 32768 above is
            // 0x8000.
            Assert.Equal(rows.Count, new HashSet<string>(rows.ConvertAll(r => r.ID)).Count);
        }
    }
}

/*
 * Checks the values the GSDML converter hands to the device description builder. A Moq builder
 * records each value type it creates and the last text given for each element name. The value
 * tests call ValueFactory and assert on those records. The module test loads a sample GSDML file
 * and records which components each struct type gets. A static parse of access point versions is
 * checked on its own.
 */
using System.Collections.Generic;
using Moq;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the values the GSDML converter gives its struct types (ValueFactory), as the device description builder receives them.</summary>
    public class ConverterValueTests
    {
        /// <summary>
        /// Type names are recorded in call order. Element texts are keyed by name, so a later value
        /// for the same name overwrites the earlier one. xUnit creates a new instance for each
        /// test, so both collections start empty.
        /// </summary>
        private readonly List<string> types = new List<string>();
        private readonly Dictionary<string, string> elements = new Dictionary<string, string>();

        private ValueFactory CreateFactory()
        {
            var builder = new Mock<IBuilder>();
            // Every value type created by the factory writes its elements into the shared elements
            // dictionary.
            builder.Setup(b => b.CreateValueType(It.IsAny<string>())).Returns((string type) =>
            {
                types.Add(type);
                var value = new Mock<IBuilderValueType>();
                value.Setup(v => v.AddElementValue(It.IsAny<string>(), It.IsAny<string>())).Callback((string name, string text) => elements[name] = text);
                return value.Object;
            });
            return new ValueFactory(builder.Object);
        }

        [Fact]
        public void ARecordsValueIsOfItsLengthsTypeWithItsAddressAndBytes()
        {
            // An index of 0x100 is expected as the decimal text "256", and a length of 3 gives the
            // type name "TParameterRecordData3".
            var record = new RecordData { index = 0x100, transferSequence = 2, length = 3, data = new byte[] { 1, 2, 0xFF } };
            CreateFactory().CreateRecordDataValue(record);

            Assert.Equal(new[] { "TParameterRecordData3" }, types);
            Assert.Equal("256", elements["Index"]);
            Assert.Equal("2", elements["TransferSequence"]);
            Assert.Equal("3", elements["Length"]);
            Assert.Equal(FormatUtil.CreateIECArrayHex(record.data), elements["RecordData"]);
        }

        [Fact]
        public void TimingValuesGiveTheReductionRatiosAsMasksAndTheSendClocks()
        {
            // The expected ReductionRatio 15 equals 1|2|4|8, the four power-of-two reductions as
            // bits. The three send clocks show in SendClockCount 3 and in the type name suffix _3.
            var timing = new TimingProperties { SendClockValues = new ushort[] { 8, 16, 32 }, ReductionValues = new ushort[] { 1, 2, 4, 8 }, ReductionNonPow2Values = new ushort[] { 3, 16 }, PreferredSendClock = 32 };
            CreateFactory().CreateTimingPropertiesValue(timing);

            Assert.Equal(new[] { "TimingPropertiesT_3" }, types);
            Assert.Equal("15", elements["ReductionRatio"]);
            Assert.Equal("16", elements["ReductionRatioNonPow2"]);
            Assert.Equal("0", elements["ReductionRatioPow2"]);
            Assert.Equal("3", elements["SendClockCount"]);
            Assert.Equal("[8, 16, 32]", elements["SendClock"]);
        }

        [Fact]
        public void ModuleTypeGetsAComponentForEachSubmoduleAlsoWhenTheirLayoutsAreAlike()
        {
            // The isochrone mode type, which reads the converter's shared texts, is taken as made already.
            var components = new Dictionary<string, List<string>> { { PELTELOR.ElreVia.ProfinetIO.Types.TIsochroneMode, new List<string>() } };
            // DefaultValue.Mock makes members without a setup return Moq objects instead of null.
            var builder = new Mock<IBuilder2> { DefaultValue = DefaultValue.Mock };
            // ContainsTypeName is true only for names already in components, which at the start
            // holds just the isochrone mode type.
            builder.Setup(b => b.ContainsTypeName(It.IsAny<string>())).Returns((string name) => components.ContainsKey(name));
            builder.Setup(b => b.AddStructType(It.IsAny<string>())).Returns((string name) =>
            {
                // Each struct type gets a fresh list that collects the ids of its components in
                // the order they are added.
                var list = components[name] = new List<string>();
                var type = new Mock<IBuilderStructType>();
                type.Setup(t => t.AddComponent(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<IBuilderValueType>(), It.IsAny<IBuilderStringRef>()))
                    .Returns((string id, string typeName, IBuilderValueType value, IBuilderStringRef text) => { list.Add(id); return new Mock<IBuilderComponent2> { DefaultValue = DefaultValue.Mock }.Object; });
                return type.Object;
            });
            ISO15745Profile gsd;
            using (var stream = System.IO.File.OpenRead(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(ConverterValueTests).Assembly.Location), "Data", "SmallDevice.xml")))
                gsd = ISO15745Profile.Load(stream);
            DeviceAccessPointItemT dap = gsd.ProfileBody.ApplicationProcess.DeviceAccessPointList[0];
            // Placing the first virtual submodule in subslots "1 2" gives two submodules with the
            // same layout; the asserts require a separate component for each.
            dap.VirtualSubmoduleList[0].FixedInSubslots = "1 2";

            string moduleType = new LegacyTypeFactory(gsd, builder.Object, new StringRefFactory(builder.Object, gsd)).CreateModuleType2(RecordDataFactory.GetDAPConfig(gsd, dap, false));

            Assert.Contains("VirtualSubmodule0", components[moduleType]);
            Assert.Contains("VirtualSubmodule1", components[moduleType]);
        }

        [Fact]
        public void TheAccessPointsVersionIsItsDigitsAndAnUnreadableOneIsNone()
        {
            // The digits of "V2.31" give 231. "V2.x" cannot be read and null is absent, and both
            // give 0.
            Assert.Equal(231, ValueFactory.PNIOVersion("V2.31"));
            Assert.Equal(0, ValueFactory.PNIOVersion("V2.x"));
            Assert.Equal(0, ValueFactory.PNIOVersion(null));
        }
    }
}

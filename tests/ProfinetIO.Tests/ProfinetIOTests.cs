/*
 * Loads the PROFINET IO assembly and checks the objects the component manager creates from it by
 * type GUID. It then checks the record and description classes on their own: I&M records written
 * and read as bytes, GSDML descriptions read through the XML serializer, and a GSDML F-parameter
 * record copied into the safety converter's record. Tests that need plug-ins first load the
 * assembly by name. The I&M tests use the Pritatro byte order, and the GSDML tests read
 * Data/SmallDevice.xml next to the test assembly.
 */
using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the PROFINET IO configuration's plug-ins as the host creates them, and the jobs its built classes do.</summary>
    public class ProfinetIOTests
    {
        private static readonly Guid ProfinetCategoryGuid = new Guid("{D4860961-E044-44FF-B694-A5B0B83771A6}");
        private static readonly Guid IrtCategoryGuid = new Guid("{991245D0-90DD-4147-BF53-4E41A5827018}");

        private static void LoadPart()
        {
            // Loads the assembly by name so its types are in the process before the component
            // manager is asked for them.
            System.Reflection.Assembly.Load("PELTELOR.ElreVia.ProfinetIO");
        }

        private static MetaObject CreateDevice()
        {
            // A bare device object with no properties, so the init check starts out false.
            return new MetaObject(1, Guid.NewGuid(), Guid.Empty, "PN_Device", null, new IObjectProperty[0]);
        }

        [Fact]
        public void ComponentManagerCreatesTheMessageCategoriesByTypeGuid()
        {
            LoadPart();
            var categories = new[] { ProfinetCategoryGuid, new Guid("{0C199FC5-F976-42E5-A469-39015E014E8D}"), IrtCategoryGuid }
                .Select(guid => (IMessageCategory)ComponentManager.Singleton.CreateInstance(guid)).ToArray();
            // Instances come back in the order of the GUID array, so the texts are compared
            // position by position.
            Assert.Equal(new[] { "PROFINET", "PROFINET Device", "PROFINET IRT Planning" }, categories.Select(c => c.Text));
        }

        [Fact]
        public void DeviceMarkedInitializedCarriesThePropertyTheComponentManagerCreates()
        {
            LoadPart();
            MetaObject device = CreateDevice();
            Assert.False(DeviceInitStatus.CheckInitialized(device));

            DeviceInitStatus.MarkInitialized(device);

            Assert.True(DeviceInitStatus.CheckInitialized(device));
            object created = ComponentManager.Singleton.CreateInstance(ProfiNetMarkInitializedProperty.TypeGuid);
            // MarkInitialized stores a property under ProfiNetMarkInitializedProperty.TypeGuid;
            // that property must have the same type as the instance the component manager creates
            // for this GUID.
            Assert.IsType(device.GetProperty(ProfiNetMarkInitializedProperty.TypeGuid).GetType(), created);
        }

        [Fact]
        public void LoggerEntryHandlerTheHostLoadsShowsAStationNameSentInPunycodeInUnicode()
        {
            LoadPart();
            // Single fails unless exactly one handler type comes from the PROFINET IO assembly;
            // its TypeGuidAttribute then gives the GUID used to create it through the component
            // manager.
            Type handlerType = ComponentManager.Singleton.GetPlugInTypes(typeof(ILoggerEntriesHandler)).Single(t => t.Assembly.GetName().Name == "PELTELOR.ElreVia.ProfinetIO");
            var handler = (ILoggerEntriesHandler)ComponentManager.Singleton.CreateInstance(((TypeGuidAttribute)Attribute.GetCustomAttribute(handlerType, typeof(TypeGuidAttribute))).Guid);
            var entry = new PELTELOR.ElreVia.OnlineManager.LoggerEntries { CmpID = 0x10A2, Info = "Device 'xn--frderband-07a' not found" };
            var other = new PELTELOR.ElreVia.OnlineManager.LoggerEntries { CmpID = 0x1000, Info = "Device 'xn--frderband-07a' not found" };

            // Only the entry with component ID 0x10A2 is handled, and its Info is rewritten in
            // place with the punycode station name shown in Unicode; the entry with 0x1000 returns
            // false and keeps its text.
            Assert.True(handler.HandleLoggerEntry(entry));
            Assert.False(handler.HandleLoggerEntry(other));

            Assert.Equal("Device 'förderband' not found", entry.Info);
            Assert.Equal("Device 'xn--frderband-07a' not found", other.Info);
        }

        /// <summary>The I&amp;M0 record as a device answers it: block header, vendor, order id, serial, revisions, profile, version.</summary>
        private static byte[] IM0Record()
        {
            // Bytes written: header 6, vendor 2, order ID 20, serial 16, then 16 bytes of
            // revisions, profile, version and supported fields, which is 60 of the 64. BlockLength
            // 56 counts these 60 less the 4 bytes of type and length.
            var data = new ByteData(new byte[64], TargetByteOrder.Pritatro);
            BlockHeader.Write(data, new BlockHeader { BlockType = 0x0020, BlockLength = 56, BlockVersionHigh = 1, BlockVersionLow = 0 });
            data.WriteByte(0x01);
            data.WriteByte(0x2A);
            data.WriteString("6ES7 151-3BA23-0AB0", 20);
            data.WriteString("S C-X4U421122010", 16);
            data.WriteUInt16(3);
            data.WriteBytes(new byte[] { (byte)'V', 2, 7, 1 });
            data.WriteUInt16(5);
            data.WriteUInt16(0xF600);
            data.WriteUInt16(0x0003);
            data.WriteBytes(new byte[] { 1, 1 });
            data.WriteUInt16(0x001E);
            return data.Bytes;
        }

        [Fact]
        public void IM0RecordIsDecodedInNetworkByteOrder()
        {
            IM0 im0 = IM0.Read(new ByteData(IM0Record(), TargetByteOrder.Pritatro));

            Assert.Equal(0x0020, im0.BlockHeader.BlockType);
            Assert.Equal(0x012A, (im0.VendorIDHigh << 8) | im0.VendorIDLow);
            // The order ID written has 19 characters in a 20-byte field; the trailing blank it
            // reads back with is kept, unlike the serial number's trailing blanks in the next
            // test.
            Assert.Equal("6ES7 151-3BA23-0AB0 ", im0.OrderID);
            Assert.Equal("S C-X4U421122010", im0.IM_Serial_Number);
            Assert.Equal(3, im0.IM_Hardware_Revision);
            Assert.Equal('V', im0.IM_Software_Revision.SWRevisionPrefix);
            Assert.Equal(7, im0.IM_Software_Revision.IM_SWRevision_Bug_Fix);
            Assert.Equal(0xF600, im0.IM_Profile_ID);
            Assert.Equal(0x001E, im0.IM_Supported);
        }

        [Fact]
        public void IM0SerialNumberLosesOnlyItsTrailingBlanks()
        {
            byte[] record = IM0Record();
            // The serial number starts at byte 28: 6 header bytes, 2 vendor bytes and 20 order ID
            // bytes. Its leading blank must survive; only the padding at the end is cut.
            Encoding.ASCII.GetBytes(" SN-1".PadRight(16)).CopyTo(record, 6 + 2 + 20);

            IM0 im0 = IM0.Read(new ByteData(record, TargetByteOrder.Pritatro));

            Assert.Equal(" SN-1", im0.IM_Serial_Number);
        }

        [Fact]
        public void IM1WrittenForTheDeviceReadsBackWithItsTagsPadded()
        {
            byte[] record = IM1.Write("Conveyor", "Hall 2");

            // 60 bytes: 6 header bytes, the function tag padded to 32 and the location tag padded
            // to 22; BlockLength 56 leaves out the 4 bytes of type and length.
            Assert.Equal(60, record.Length);
            IM1 im1 = IM1.Read(new ByteData(record, TargetByteOrder.Pritatro));
            Assert.Equal(0x0021, im1.BlockHeader.BlockType);
            Assert.Equal(56, im1.BlockHeader.BlockLength);
            Assert.Equal("Conveyor".PadRight(32), im1.IM_Tag_Function);
            Assert.Equal("Hall 2".PadRight(22), im1.IM_Tag_Location);
        }

        [Fact]
        public void IMDataEditedMarksOnlyItsRecordAndRecordsTheDeviceLacksStayUnchangeable()
        {
            IM1 im1 = IM1.Read(new ByteData(IM1.Write("Conveyor", "Hall 2"), TargetByteOrder.Pritatro));
            var im = new PELTELOR.ElreVia.ProfinetIO.IM.IMWriteableAdapter(im1, null, null);

            Assert.Equal("Hall 2", im.Location);
            // Location reads back without its padding, so assigning "Hall 2" again is no change
            // and IM1 stays unmarked.
            im.Location = "Hall 2";
            Assert.False(im.IM1_Updated);
            im.Location = "Hall 3";
            // Changing Location marks the whole IM1 record, so Function, which lives in the same
            // record, also reports as updated, while IM2 does not.
            Assert.True(im.IM1_Updated);
            Assert.True(im.IsUpdated(PELTELOR.ElreVia.ProfinetIO.IM.IMProperty.Function));
            Assert.False(im.IM2_Updated);
            Assert.True(im.CanUpdate(PELTELOR.ElreVia.ProfinetIO.IM.IMProperty.Location));
            // With only an IM1 record given, Date and VendorID are expected to be unchangeable
            // while Location can be changed.
            Assert.False(im.CanUpdate(PELTELOR.ElreVia.ProfinetIO.IM.IMProperty.Date));
            Assert.False(im.CanUpdate(PELTELOR.ElreVia.ProfinetIO.IM.IMProperty.VendorID));
        }

        [Fact]
        public void IM1ShorterThanItsRecordGivesEmptyTags()
        {
            // 59 bytes is one short of the 60-byte IM1 record: Read returns an object with no
            // block header and empty tags rather than throwing.
            IM1 im1 = IM1.Read(new ByteData(new byte[59], TargetByteOrder.Pritatro));

            Assert.Null(im1.BlockHeader);
            Assert.Equal(string.Empty, im1.IM_Tag_Function);
        }

        /// <summary>Reads the test's GSDML file as the part's GSDML buffer does: the serializer, then the ID buffers.</summary>
        private static ISO15745Profile ReadGsdml()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(ProfinetIOTests).Assembly.Location), "Data", "SmallDevice.xml");
            using (var reader = System.Xml.XmlReader.Create(path))
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ISO15745Profile));
                Assert.True(serializer.CanDeserialize(reader));
                var gsd = (ISO15745Profile)serializer.Deserialize(reader);
                gsd.RebuildBuffers();
                return gsd;
            }
        }

        [Fact]
        public void GsdmlDescriptionGivesItsAccessPointAndModuleByID()
        {
            ISO15745Profile gsd = ReadGsdml();

            Assert.Equal("0x002A", gsd.ProfileBody.DeviceIdentity.VendorID);
            Assert.Equal("0x00000001", gsd.GetDeviceAccessPointItem("DAP 1").ModuleIdentNumber);
            ModuleItemT module = gsd.GetModuleItem("IDM_F8DI");
            Assert.Equal("0x00000030", module.ModuleIdentNumber);
            // Lookups are per kind: an access point ID is not found as a module, and a module ID
            // is not found as an access point.
            Assert.Null(gsd.GetModuleItem("DAP 1"));
            Assert.Null(gsd.GetDeviceAccessPointItem("IDM_F8DI"));
        }

        [Fact]
        public void GsdmlTextsComeInTheDescriptionsLanguageElseInThePrimaryOne()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(ProfinetIOTests).Assembly.Location), "Data", "SmallDevice.xml");
            ISO15745Profile gsd;
            using (var stream = System.IO.File.OpenRead(path))
                gsd = ISO15745Profile.Load(stream);
            // The culture is set after loading, and the text lookups below use it; a text ID with
            // no entry at all gives null.
            gsd.CultureInfo = new System.Globalization.CultureInfo("de-DE");

            ModuleItemT module = gsd.GetModuleItem("IDM_F8DI");
            Assert.Equal("F 8 DI", gsd.GetExternalText(module.ModuleInfo.Name.TextId));
            BuiltInSubmoduleItemT submodule = module.VirtualSubmoduleList[0];
            // The first item of the first parameter record is cast to RecordDataRefT; the cast
            // throws if the file puts another item first.
            var mode = (RecordDataRefT)submodule.RecordDataList.ParameterRecordDataItem[0].Items[0];
            Assert.Equal("Betriebsart", gsd.GetExternalText(mode.TextId));
            Assert.Equal(RecordDataRefTypeEnumT.Unsigned8, mode.DataType);
            // ValueItemTarget resolves to a value item whose first assignment holds "1";
            // CategoryRef resolves in the same way to a category item.
            Assert.Equal("1", gsd.GetValueItem(mode.ValueItemTarget).Assignments[0].Content);
            Assert.Equal("T_CAT", gsd.GetCategoryItem(module.ModuleInfo.CategoryRef).TextId);
            Assert.Equal(DataItemTypeEnumT.Float32Status8, submodule.IOData.Input.DataItem[0].DataType);
            Assert.Null(gsd.GetExternalText("T_NONE"));
        }

        /// <summary>The safety converter that the component manager creates as the device editor's converter factory (341).</summary>
        private static ISafeSubmoduleConverter CreateSafeConverter()
        {
            System.Reflection.Assembly.Load("PELTELOR.ElreVia.SafetyGSDMLConverter");
            // The factory is found among the IConverterFactory plug-ins by class name, then
            // created through the GUID of its TypeGuidAttribute.
            Type type = ComponentManager.Singleton.GetPlugInTypes(typeof(IConverterFactory)).Single(t => t.Name == "GSDMLConverterFactory");
            Guid guid = ((TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute))).Guid;
            return ((IConverterFactory)ComponentManager.Singleton.CreateInstance(guid)).GetSafeSubmoduleConverter();
        }

        [Fact]
        public void GsdmlFParameterRecordFillsTheSafetyConvertersRecordWithItsSpelledValuesAndRanges()
        {
            F_ParameterRecordDataT fpar = ReadGsdml().GetModuleItem("IDM_F8DI").VirtualSubmoduleList[0].RecordDataList.F_ParameterRecordDataItem;
            IFParameterRecordData record = CreateSafeConverter().FParamRecordData;

            // InitFpar fills the converter's record in place with the file's defaults, allowed
            // values and ranges.
            PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData.GSDDataFactory.InitFpar(record, fpar);

            Assert.Equal(FSILValue.SIL2, record.Sil.DefaultValue);
            Assert.Equal(new[] { FSILValue.SIL1, FSILValue.SIL2 }, record.Sil.AllowedValues);
            Assert.Equal(FCRCLengthValue.Use4ByteCrc, record.CrcLength.DefaultValue);
            Assert.Equal((ushort)200, record.WdTime.DefaultValue);
            Assert.True(record.WdTime.Changeable);
            Assert.Equal(new ushort[] { 1, 1000 }, new[] { record.DestAdd.Min, record.DestAdd.Max });
            // F_Block_ID is not in the file: the element's own defaults apply.
            Assert.Equal(new ushort[] { 0, 7 }, new[] { record.BlockID.Min, record.BlockID.Max });
        }
    }
}

/*
 * Runs the PROFINET safe-submodule converter. CreateConverter gets it from a converter factory
 * found among the component manager's plug-in types. CreateSafeSubmodule fills its F-parameter
 * record and I/O data as a device editor would, computing the checksums from what it filled in.
 * The tests then call GenerateDevice and check, through the returned file references, the written
 * description and its checksum file. They also check that altered checksums and a device file name
 * with a folder are refused, and that CleanUp removes the written file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.SafetyGSDMLConverter.SK1;
using PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums;
using _3S.ElreVia.SafetyGSDMLConverter.SK1;
using Xunit;

namespace SafetyConverters.Tests
{
    /// <summary>341: the PROFINET device editor's safety converter turns a safe GSDML submodule into a safety device description.</summary>
    public class SafetyGSDMLConverterTests
    {
        /// <summary>
        /// The factory is found by type name and created through its TypeGuid; Single throws unless
        /// exactly one plug-in type is named GSDMLConverterFactory.
        /// </summary>
        private static ISafeSubmoduleConverter CreateConverter()
        {
            Assembly.Load("PELTELOR.ElreVia.SafetyGSDMLConverter");
            Type type = ComponentManager.Singleton.GetPlugInTypes(typeof(IConverterFactory)).Single(t => t.Name == "GSDMLConverterFactory");
            Guid guid = ((TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute))).Guid;
            var factory = (IConverterFactory)ComponentManager.Singleton.CreateInstance(guid);
            return factory.GetSafeSubmoduleConverter();
        }

        /// <summary>
        /// The value becomes both the default and an allowed value, so the parameter offers it as a
        /// valid choice.
        /// </summary>
        private static void SetEnum<T>(IEnumParameter<T> parameter, T value)
        {
            parameter.DefaultValue = value;
            parameter.AllowedValues.Add(value);
            parameter.Visible = true;
        }

        /// <summary>
        /// Passing the same number as min, default and max, as for BlockID and ParVersion, fixes
        /// the parameter to that one value.
        /// </summary>
        private static void SetRange(IRangeParameter<ushort> parameter, ushort min, ushort value, ushort max)
        {
            parameter.Min = min;
            parameter.DefaultValue = value;
            parameter.Max = max;
            parameter.Visible = true;
        }

        /// <summary>A safe submodule as the device editor fills it from a GSDML file, its checksums computed by the part.</summary>
        private static ISafeSubmoduleConverter CreateSafeSubmodule()
        {
            ISafeSubmoduleConverter converter = CreateConverter();
            IFParameterRecordData fpar = converter.FParamRecordData;
            SetEnum(fpar.CheckiPar, FCheckiParValue.NoCheck);
            SetEnum(fpar.Sil, FSILValue.SIL3);
            SetEnum(fpar.CrcLength, FCRCLengthValue.Use3ByteCrc);
            SetRange(fpar.BlockID, 0, 0, 0);
            SetRange(fpar.ParVersion, 1, 1, 1);
            SetRange(fpar.SourceAdd, 1, 1, 65534);
            SetRange(fpar.DestAdd, 1, 10, 65534);
            SetRange(fpar.WdTime, 1, 150, 65535);
            SetRange(fpar.ParCRC, 0, 0, 65535);

            // Order matters here. ParCRC is computed from a record built before it is set. A
            // second record is then built from the parameters again, so that the description
            // checksum is computed with the new ParCRC default in it.
            var record = new FParameterRecordDataInternal();
            record.InitData(fpar);
            fpar.ParCRC.DefaultValue = FParameterCRC.CreateCRC1(record, false);
            record = new FParameterRecordDataInternal();
            record.InitData(fpar);
            fpar.ParamDescCRC = FParameterCRC.CreateFParameterDescCRC(record);

            // Each direction ends with a 4-byte F-message trailer after its data item. The output
            // item carries the text id IDT_OUT, which the language resource maps to Safe output,
            // the text the conversion test looks for.
            IIoData io = converter.IoData;
            io.IoStructureDescVersion = IOStructureDesc.VERSION1;
            io.Inputs.AddDataItem(IoDataType.Unsigned8, true, "Safe inputs").AddBitDataItem(0, "Input 0");
            io.Inputs.AddDataItem(IoDataType.FMessageTrailer4Byte, false, "Trailer");
            io.Outputs.AddDataItem(IoDataType.Integer16, false, "IDT_OUT");
            converter.AddLangResource("en-en", "IDT_OUT", "Safe output");
            io.Outputs.AddDataItem(IoDataType.FMessageTrailer4Byte, false, "Trailer");
            var ioInternal = new IODataInternal();
            ioInternal.InitData(io);
            // The structure checksum is computed last, after every data item has been added, so it
            // covers the finished I/O layout.
            io.IoStructureDescCRC = IOStructureDescCRC.CreateCRC(new IOStructureDesc(ioInternal));
            return converter;
        }

        [Fact]
        public void ConvertsSafeSubmoduleToDescriptionWithChecksumFile()
        {
            ISafeSubmoduleConverter converter = CreateSafeSubmodule();

            Dictionary<string, string> fileRefs;
            string hash = converter.GenerateDevice("device.xml", "Safe IO", "SM:1", out fileRefs);

            string sdd = fileRefs["SafetyDescription"];
            // The file name is built from the device file name without its extension plus the
            // submodule id, with the colon percent-encoded as %3A.
            Assert.EndsWith("device.SM%3A1.sdd.xml", sdd);
            byte[] xml = File.ReadAllBytes(sdd);
            Assert.Equal(new SafetyCrcCalculator().CalculateEther32Crc(0, xml), BitConverter.ToUInt32(File.ReadAllBytes(fileRefs["SafetyDescriptionCRC"]), 0));
            Assert.Equal(32, hash.Length);
            string text = System.Text.Encoding.UTF8.GetString(xml);
            Assert.Contains("Safe output", text);
            Assert.Contains("F_Dest_Add", text);

            converter.CleanUp();
            Assert.False(File.Exists(sdd));
        }

        [Fact]
        public void DescriptionWrittenAgainShorterKeepsNoBytesOfTheOldOne()
        {
            ISafeSubmoduleConverter converter = CreateSafeSubmodule();
            Dictionary<string, string> fileRefs;
            converter.GenerateDevice("device.xml", "Safe IO with a longer name", "SM1", out fileRefs);

            // The second, shorter description goes to the same path. If bytes of the longer first
            // one stayed at the end of the file, the CRC of the file as read would differ from the
            // one in the side file.
            converter.GenerateDevice("device.xml", "Safe IO", "SM1", out fileRefs);

            byte[] xml = File.ReadAllBytes(fileRefs["SafetyDescription"]);
            Assert.Equal(new SafetyCrcCalculator().CalculateEther32Crc(0, xml), BitConverter.ToUInt32(File.ReadAllBytes(fileRefs["SafetyDescriptionCRC"]), 0));
            converter.CleanUp();
        }

        [Fact]
        public void WrongChecksumsAreRefused()
        {
            // Each case starts from a fresh submodule and changes one checksum by one, so the
            // ErrorID tells which check refused it.
            ISafeSubmoduleConverter converter = CreateSafeSubmodule();
            converter.FParamRecordData.ParamDescCRC++;
            Dictionary<string, string> fileRefs;
            var ex = Assert.Throws<GSDMLConverterAppException>(() => converter.GenerateDevice("device.xml", "Safe IO", "SM1", out fileRefs));
            Assert.Equal(ErrorID.FParameterDescCRCError, ex.ErrorID);

            converter = CreateSafeSubmodule();
            converter.IoData.IoStructureDescCRC++;
            ex = Assert.Throws<GSDMLConverterAppException>(() => converter.GenerateDevice("device.xml", "Safe IO", "SM1", out fileRefs));
            Assert.Equal(ErrorID.FIOStructureDescCRCError, ex.ErrorID);
        }

        [Fact]
        public void DescriptionNameWithFolderIsRefused()
        {
            ISafeSubmoduleConverter converter = CreateSafeSubmodule();
            Dictionary<string, string> fileRefs;
            // A device file name that includes a folder is refused with an argument exception
            // rather than an application exception.
            Assert.Throws<GSDMLConverterArgException>(() => converter.GenerateDevice(Path.Combine("gsd", "device.xml"), "Safe IO", "SM1", out fileRefs));
        }
    }
}

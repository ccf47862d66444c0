/*
 * Runs the EtherCAT safety converter end to end. Each test writes a throwaway ESI file to the temp
 * folder with WriteEsi, gets the converter through the component manager with CreateConverter, and
 * calls GenerateDevice with a module ident. It then checks either the written description, its
 * .crc side file and the parameter bytes, or that an ESI2SDDAppException is thrown. WriteEsi
 * stamps the module checksum itself unless a value is passed, so a test can break one thing at a
 * time: the checksum, a numeric value or the ident.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorEthercat.ExternalConverter;
using PELTELOR.ElreVia.SafetyESIConverter.SK1;
using PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums;
using Xunit;

namespace SafetyConverters.Tests
{
    /// <summary>477: the EtherCAT device editor's safety converter turns a module of an ESI file into a safety device description.</summary>
    public class SafetyESIConverterTests
    {
        /// <summary>
        /// The module text placed after the Module start tag. It carries its own closing Module
        /// tag, so a test can insert elements before it by replacing that tag. Its ident #x00000101
        /// is the one the tests request. Each PDO frames one 8-bit safe datum with entries named
        /// for the FSoE command, CRC and connection id.
        /// </summary>
        private const string ModuleBody =
            "\n      <Type ModuleIdent=\"#x00000101\">FSoE test module</Type>" +
            "\n      <TxPdo SafetyPdoType=\"FSoE\" SafetyConnNumber=\"1\">" +
            "\n        <Entry><Index>#x0</Index><BitLen>8</BitLen><Name>FSoE Cmd</Name><DataType>USINT</DataType></Entry>" +
            "\n        <Entry><Index>#x6000</Index><SubIndex>1</SubIndex><BitLen>8</BitLen><Name>Safe In</Name><DataType>USINT</DataType></Entry>" +
            "\n        <Entry><Index>#x0</Index><BitLen>16</BitLen><Name>FSoE Crc_0</Name><DataType>UINT</DataType></Entry>" +
            "\n        <Entry><Index>#x0</Index><BitLen>16</BitLen><Name>FSoE ConnID</Name><DataType>UINT</DataType></Entry>" +
            "\n      </TxPdo>" +
            "\n      <RxPdo SafetyPdoType=\"FSoE\" SafetyConnNumber=\"1\">" +
            "\n        <Entry><Index>#x0</Index><BitLen>8</BitLen><Name>FSoE Cmd</Name><DataType>USINT</DataType></Entry>" +
            "\n        <Entry><Index>#x7000</Index><SubIndex>1</SubIndex><BitLen>8</BitLen><Name>Safe Out</Name><DataType>USINT</DataType></Entry>" +
            "\n        <Entry><Index>#x0</Index><BitLen>16</BitLen><Name>FSoE Crc_0</Name><DataType>UINT</DataType></Entry>" +
            "\n        <Entry><Index>#x0</Index><BitLen>16</BitLen><Name>FSoE ConnID</Name><DataType>UINT</DataType></Entry>" +
            "\n      </RxPdo>" +
            "\n      <SafetyParaMapping>" +
            "\n        <Entry><Index>#x9001</Index><SubIndex>7</SubIndex><BitLen>16</BitLen><Name>Watchdog</Name><DataType>UINT</DataType></Entry>" +
            "\n        <Entry><Index>#x9001</Index><SubIndex>4</SubIndex><BitLen>16</BitLen><Name>Connection Id</Name><DataType>UINT</DataType></Entry>" +
            "\n        <Entry><Index>#x9001</Index><SubIndex>8</SubIndex><BitLen>16</BitLen><Name>Parameter length</Name><DataType>UINT</DataType></Entry>" +
            "\n      </SafetyParaMapping>" +
            "\n    </Module>";

        /// <summary>An ESI file with one safety module; its Crc32 attribute is the module's checksum unless one is given.</summary>
        private static string WriteEsi(string name, uint? crc = null, string moduleBody = ModuleBody)
        {
            // The checksum is taken over the UTF-8 bytes of the body as passed in. A body altered
            // by Replace therefore still gets a matching Crc32 attribute, and can be refused only
            // for what was changed.
            byte[] body = Encoding.UTF8.GetBytes(moduleBody);
            uint moduleCrc = crc ?? new Crc32().ComputeChecksum(body, 0, body.Length - 1, 0);
            // The attribute is written as #x plus eight upper-case hex digits; for example
            // 0x12345678 becomes #x12345678, which is how the wrong-checksum test plants its
            // value.
            string text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<EtherCATInfo>\n  <Descriptions>\n    <Modules>\n    <Module Crc32=\"#x" +
                          moduleCrc.ToString("X8") + "\">" + moduleBody + "\n    </Modules>\n  </Descriptions>\n</EtherCATInfo>\n";
            // A new Guid in N format, 32 hex digits, is added on each call so that files from
            // tests sharing a name do not collide in the temp folder.
            string path = Path.Combine(Path.GetTempPath(), "esi_" + name + "_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllBytes(path, Encoding.UTF8.GetBytes(text));
            return path;
        }

        /// <summary>
        /// Load brings the converter assembly into the process before the component manager is
        /// asked for plug-in types. Single throws unless exactly one type is named
        /// ESI2SDDConverter, and that type's TypeGuid attribute supplies the id the instance is
        /// created from.
        /// </summary>
        private static IExternalConverter CreateConverter()
        {
            Assembly.Load("PELTELOR.ElreVia.SafetyESIConverter");
            Type type = ComponentManager.Singleton.GetPlugInTypes(typeof(IExternalConverter)).Single(t => t.Name == "ESI2SDDConverter");
            Guid guid = ((TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute))).Guid;
            return (IExternalConverter)ComponentManager.Singleton.CreateInstance(guid);
        }

        [Fact]
        public void ConvertsSafetyModuleToDescriptionWithChecksumFile()
        {
            IExternalConverter converter = CreateConverter();
            string esi = WriteEsi("ok");
            string sdd = esi + ".sdd.xml";

            byte[] paramData;
            // The ident string picks the module by its ModuleIdent; paramData receives the
            // parameter bytes checked below.
            converter.GenerateDevice(esi, "FSoE Dev", sdd, "#x00000101", out paramData);

            byte[] xml = File.ReadAllBytes(sdd);
            byte[] crcFile = File.ReadAllBytes(sdd + ".crc");
            // The converter writes a .crc file next to the description. Its first four bytes, read
            // with BitConverter in the machine's byte order, must equal the Ether32 CRC of the
            // description bytes as stored.
            Assert.Equal(new SafetyCrcCalculator().CalculateEther32Crc(0, xml), BitConverter.ToUInt32(crcFile, 0));
            string text = Encoding.UTF8.GetString(xml);
            Assert.Contains("name=\"FSoE Dev\"", text);
            Assert.Contains("description=\"Safe In\"", text);
            Assert.Contains("description=\"Safe Out\"", text);
            // F-address and connection id (4 bytes), watchdog, connection id and length (6 bytes), CRC (4 bytes)
            Assert.Equal(14, paramData.Length);
            ((IExternalConverter2)converter).CleanUp();
        }

        [Fact]
        public void WrongModuleChecksumIsRefusedAndLeavesNoFiles()
        {
            IExternalConverter converter = CreateConverter();
            string esi = WriteEsi("badcrc", 0x12345678);
            string sdd = esi + ".sdd.xml";
            // A stale file at the target path lets the test see that a refused conversion removes
            // it rather than leaving the old description in place.
            File.WriteAllText(sdd, "old");

            byte[] paramData;
            Assert.Throws<ESI2SDDAppException>(() => converter.GenerateDevice(esi, "FSoE Dev", sdd, "#x00000101", out paramData));
            Assert.False(File.Exists(sdd));
        }

        /// <summary>A connection number or a parameter default that is no number is refused, not read as 0.</summary>
        [Theory]
        [InlineData("SafetyConnNumber=\"1\"", "SafetyConnNumber=\"one\"")]
        [InlineData("\n    </Module>", "\n      <Profile><Dictionary><Objects><Object><Index>#x9001</Index><Name>FSoE</Name><Type>UINT</Type>" +
                    "<Info><DefaultValue>fifty</DefaultValue></Info></Object></Objects></Dictionary></Profile>\n    </Module>")]
        public void NonNumericValueIsRefused(string stText, string stWrong)
        {
            IExternalConverter converter = CreateConverter();
            // Replace changes every occurrence, so the first case alters the connection number of
            // both PDOs, and the second inserts a dictionary object before the module's end tag.
            // The checksum is computed from the changed body, so only the non-numeric value can
            // cause the refusal.
            string esi = WriteEsi("nan", null, ModuleBody.Replace(stText, stWrong));

            byte[] paramData;
            Assert.Throws<ESI2SDDAppException>(() => converter.GenerateDevice(esi, "FSoE Dev", esi + ".sdd.xml", "#x00000101", out paramData));
        }

        [Fact]
        public void UnknownModuleIdentIsRefused()
        {
            IExternalConverter converter = CreateConverter();
            string esi = WriteEsi("unknown");

            byte[] paramData;
            // #x00000999 matches no ModuleIdent in the file, which holds only #x00000101.
            Assert.Throws<ESI2SDDAppException>(() => converter.GenerateDevice(esi, "FSoE Dev", esi + ".sdd.xml", "#x00000999", out paramData));
        }
    }
}

/*
 * Reads the list of parameters shown in a device application's user menu. ReadUserMenu needs
 * Device to be set and both managers to be available. It finds a menu file through
 * GetUserMenuFile, preferring an XML file over a binary keypad file. It then opens that file and
 * passes the stream to the matching reader, which returns CodeIds. Any missing piece or read
 * failure gives null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.UserMenu.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    internal class UserMenuFunctionExtension : IUserMenuFunctionExtension, IFunctionStrategy
    {
        [Dependency]
        public IDeviceApplicationManager DeviceApplicationManager { get; set; }

        [Dependency]
        public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }

        /// <summary>
        /// Services are injected only when SystemManager is initialized. Otherwise the two manager
        /// properties must be assigned before ReadUserMenu is called.
        /// </summary>
        public UserMenuFunctionExtension()
        {
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }
        }

        public object Context { get; set; }

        public IDevice Device { get; set; }

        /// <summary>
        /// Returns null when there is no device, no application, no menu file, or the reader fails.
        /// The file stream is disposed after parsing.
        /// </summary>
        public ReadOnlyCollection<ParameterId> ReadUserMenu()
        {
            if (Device == null)
            {
                return null;
            }

            var deviceApplication = DeviceApplicationManager.GetDeviceApplication(Device);
            if (deviceApplication == null)
            {
                return null;
            }

            UserMenuFile userMenuFile = GetUserMenuFile(deviceApplication);
            ReadOnlyCollection<ParameterId> result;
            if (userMenuFile != null)
            {
                using (var stream = DeviceApplicationBuilder.OpenFile(deviceApplication, userMenuFile.FileInformation))
                {
                    result = userMenuFile.IsKeypadFile
                        ? ReadUserMenuFromKeypadFile(stream)
                        : ReadUserMenuFromXml(stream);
                }
            }
            else
            {
                return null;
            }

            return result;
        }


        /// <summary>
        /// Searches only binary files, in list order. The first pass takes the first name matching
        /// "UserMenu.xml" anywhere in it; the match is unanchored, case-sensitive, and its dot
        /// matches any character. Only if none is found does the second pass look for "menuuser."
        /// followed by three word characters, such as "menuuser.bin". The sequence is listed once
        /// so it is not enumerated twice.
        /// </summary>
        private UserMenuFile GetUserMenuFile(IDeviceApplication deviceApplication)
        {
            var filesForApplication = DeviceApplicationBuilder.GetFiles(deviceApplication, FileType.Binary);
            var fileList = filesForApplication as IList<IFileInformation> ?? filesForApplication.ToList();

            UserMenuFile userMenuFile = null;
            foreach (var fileInformation in fileList)
            {
                Regex regex = new Regex(@"UserMenu.xml");
                if (regex.Match(fileInformation.FileName).Success)
                {
                    userMenuFile = new UserMenuFile(fileInformation, false);
                    break;
                }
            }

            if (userMenuFile == null)
            {
                foreach (var fileInformation in fileList)
                {
                    Regex regex = new Regex(@"menuuser\.\w{3}");
                    if (regex.Match(fileInformation.FileName).Success)
                    {
                        userMenuFile = new UserMenuFile(fileInformation, true);
                        break;
                    }
                }
            }

            return userMenuFile;
        }

        /// <summary>
        /// Loads the document with no resolver, so no external resources are fetched, and reads
        /// every Parameter element under the root UserMenu. For example, a Parameter with Code "12"
        /// and Subcode "3" gives CodeId(12, 3). Elements lacking either attribute, or with
        /// non-integer values, are skipped. Any load error returns null.
        /// </summary>
        private ReadOnlyCollection<ParameterId> ReadUserMenuFromXml(Stream stream)
        {
            var userMenuDocument = new XmlDocument();
            userMenuDocument.XmlResolver = null;
            var result = new System.Collections.ObjectModel.Collection<ParameterId>();

            try
            {
                userMenuDocument.Load(stream);
                var xmlNodeList = userMenuDocument.SelectNodes(@"UserMenu/Parameter");
                if (xmlNodeList != null)
                {
                    foreach (var node in xmlNodeList)
                    {
                        var xmlElement = node as XmlElement;
                        if (xmlElement != null)
                        {
                            var codeString = xmlElement.GetAttribute("Code");
                            var subcodeString = xmlElement.GetAttribute("Subcode");

                            int code, subCode;
                            if (!string.IsNullOrEmpty(codeString) && !string.IsNullOrEmpty(subcodeString) && int.TryParse(codeString, out code) && int.TryParse(subcodeString, out subCode))
                            {
                                result.Add(new CodeId(code, subCode));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return new ReadOnlyCollection<ParameterId>(result);
        }

        /// <summary>
        /// Copies the stream into memory so the read position can be set, then reads little-endian
        /// fields. A version below 3 or a block count other than 2 returns null. The eight skipped
        /// fields after the count, plus offset E, end at byte 58. Then come the element count and
        /// the offset of table F at byte 60. Each F entry is five UInt16 values (10 bytes), and
        /// only entries of type 2 or 3 are kept. For example, types 2, 5 and 3 yield two CodeIds.
        /// Reading past the end throws, and the method returns null.
        /// </summary>
        private static ReadOnlyCollection<ParameterId> ReadUserMenuFromKeypadFile(Stream stream)
        {
            var result = new System.Collections.ObjectModel.Collection<ParameterId>();

            try
            {
                MemoryStream memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                BinaryReader reader = new BinaryReader(memoryStream);
                reader.ReadUInt32(); // file size
                var version = reader.ReadUInt16();
                if (version < 3)
                {
                    return null;
                }
                reader.ReadUInt16(); // content type
                // device id
                reader.ReadBytes(16);
                reader.ReadUInt32(); // time and date
                var numberOfBlocks = reader.ReadUInt16();
                if (numberOfBlocks != 2)
                {
                    return null;
                }

                reader.ReadUInt32(); // OffsetA
                reader.ReadUInt16(); // LengthA
                reader.ReadUInt32(); // OffsetB
                reader.ReadUInt16(); // LengthB
                reader.ReadUInt32(); // OffsetC
                reader.ReadUInt16(); // LengthC
                reader.ReadUInt32(); // OffsetD
                reader.ReadUInt16(); // LengthD

                reader.ReadUInt32(); // OffsetE
                var elementCount = reader.ReadUInt16(); // LengthE-Element count
                var offsetF = reader.ReadUInt32(); // OffsetF

                // The offset is absolute from the start of the file, so the table can be anywhere
                // after the header.
                reader.BaseStream.Position = offsetF;
                for (var i = 0; i < elementCount; i++)
                {
                    var fType = reader.ReadUInt16(); // F-Type identifier. 2 = Keypad, 3 = Iam. the others are reserved fields, see enum EF - Extended Parameters for UI in the specification

                    var index = reader.ReadUInt16(); // F-Index Code
                    var subIndex = reader.ReadUInt16(); // F-SubIndex
                    reader.ReadUInt16(); // F-Offset
                    reader.ReadUInt16(); // F-Length

                    if (fType == 2 || fType == 3)
                    {
                        // add parameter to keypad menu
                        result.Add(new CodeId(index, subIndex));
                    }

                }
            }
            catch
            {
                return null;
            }

            return new ReadOnlyCollection<ParameterId>(result);
        }

        /// <summary>
        /// Pairs a found file with the flag that selects the binary keypad reader or the XML
        /// reader.
        /// </summary>
        private class UserMenuFile
        {
            public UserMenuFile(IFileInformation fileInformation, bool isKeypadFile)
            {
                FileInformation = fileInformation;
                IsKeypadFile = isKeypadFile;
            }

            public IFileInformation FileInformation { get; }

            public bool IsKeypadFile { get; }
        }

    }


}

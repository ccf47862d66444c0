/*
 * Reads the list of parameters shown in a device's user menu from a file attached to its device
 * application. ReadUserMenu resolves the application through the injected
 * DeviceApplicationManager, GetUserMenuFile picks the attached file, and the opened stream goes to
 * either an XML parser or a binary keypad-file parser, both yielding code/subcode ids. Both
 * injected services must be set before ReadUserMenu runs, and the constructor sets them only when
 * SystemManager is initialized. A null result means no device, no application, no matching file or
 * an unreadable file.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.UserMenu.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FileType = Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
    internal class UserMenuFunctionExtension : IUserMenuFunctionExtension, global::Engineering.ComponentModel.FunctionStrategies.IFunctionStrategy
    {
        public UserMenuFunctionExtension()
        {
            // Injection fills the Dependency-marked properties; without an initialized
            // SystemManager they stay null and must be assigned some other way before ReadUserMenu
            // is called.
            if (SystemManager.IsInitialized)
                SystemManager.InjectServices(this);
        }

        [Dependency]
        public IDeviceApplicationManager DeviceApplicationManager { get; set; }

        [Dependency]
        public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public object Context { get; set; }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public IDevice Device { get; set; }

        public ReadOnlyCollection<ParameterId> ReadUserMenu()
        {
            if (Device == null)
                return null;

            IDeviceApplication deviceApplication = DeviceApplicationManager.GetDeviceApplication(Device);
            if (deviceApplication == null)
                return null;

            UserMenuFile userMenuFile = GetUserMenuFile(deviceApplication);

            ReadOnlyCollection<ParameterId> userMenu;
            if (userMenuFile != null)
            {
                // The stream is disposed here once parsing ends; neither reader closes it itself.
                using (var stream = DeviceApplicationBuilder.OpenFile(deviceApplication, userMenuFile.FileInformation))
                {
                    if (userMenuFile.IsKeypadFile)
                    {
                        userMenu = ReadUserMenuFromKeypadFile(stream);
                    }
                    else
                    {
                        userMenu = ReadUserMenuFromXml(stream);
                    }
                }
            }
            else
            {
                return null;
            }
            return userMenu;
        }

        /// <summary>
        /// Prefers an XML menu: a keypad file is searched only when no name matches the XML
        /// pattern, and within each pass the first match in list order wins.
        /// </summary>
        private UserMenuFile GetUserMenuFile(IDeviceApplication deviceApplication)
        {
            IEnumerable<IFileInformation> files = DeviceApplicationBuilder.GetFiles(deviceApplication, FileType.AttachedFile);
            // Materialized once because the list may be walked twice.
            IList<IFileInformation> fileList = files as IList<IFileInformation> ?? files.ToList();

            UserMenuFile userMenuFile = null;
            foreach (IFileInformation file in fileList)
            {
                // The pattern is unanchored, so it matches anywhere within the file name, and its
                // dot matches any character.
                Regex validUserMenuFileRegularExpression = new Regex(@"UserMenu.xml");
                if (validUserMenuFileRegularExpression.Match(file.FileName).Success)
                {
                    userMenuFile = new UserMenuFile(file, false);
                    break;
                }
            }

            if (userMenuFile == null)
            {
                foreach (IFileInformation file in fileList)
                {
                    // Matches 'menuuser.' followed by three word characters anywhere in the name,
                    // case-sensitively; for example 'menuuser.abc' matches and 'MenuUser.abc' does
                    // not.
                    Regex validUserMenuFileRegularExpression = new Regex(@"menuuser\.\w{3}");
                    if (validUserMenuFileRegularExpression.Match(file.FileName).Success)
                    {
                        userMenuFile = new UserMenuFile(file, true);
                        break;
                    }
                }
            }
            return userMenuFile;
        }

        private ReadOnlyCollection<ParameterId> ReadUserMenuFromXml(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, references to external resources such as DTDs are not fetched
            // while loading.
            document.XmlResolver = null;
            Collection<ParameterId> parameterIds = new Collection<ParameterId>();
            try
            {
                document.Load(stream);
                // Only Parameter elements directly under a root UserMenu element are read; an
                // element lacking a Code or Subcode attribute, or with a non-integer one, is
                // skipped without error.
                XmlNodeList parameterList = document.SelectNodes("UserMenu/Parameter");

                if (parameterList != null)
                {
                    foreach (object node in parameterList)
                    {
                        XmlElement element = node as XmlElement;
                        if (element != null)
                        {
                            var codeString = element.GetAttribute("Code");
                            var subCodeString = element.GetAttribute("Subcode");

                            int code;
                            int subCode;
                            if (!string.IsNullOrEmpty(codeString) &&
                                !string.IsNullOrEmpty(subCodeString) &&
                                int.TryParse(codeString, out code) && int.TryParse(subCodeString, out subCode))
                            {
                                parameterIds.Add(new CodeId(code, subCode));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A load or parse exception discards all ids found so far and yields null.
                return null;
            }
            return new ReadOnlyCollection<ParameterId>(parameterIds);
        }

        /// <summary>
        /// Reads a little-endian binary file. A version below 3 or a content element id other than
        /// 2 gives null, as does any read past the end, so a truncated file never yields a partial
        /// list.
        /// </summary>
        private static ReadOnlyCollection<ParameterId> ReadUserMenuFromKeypadFile(Stream stream)
        {
            Collection<ParameterId> parameterIds = new Collection<ParameterId>();
            try
            {
                // Copying gives a seekable stream, which the absolute jump to the parameter block
                // below needs.
                MemoryStream memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                memoryStream.Position = 0;

                BinaryReader reader = new BinaryReader(memoryStream);

                // File length (not used)
                reader.ReadUInt32();

                // File format version
                ushort fileFormatVersion = reader.ReadUInt16();
                if (fileFormatVersion < 3)
                    return null;

                // Reserved
                reader.ReadUInt16();

                // Category GUID (not needed)
                reader.ReadBytes(16);

                // Offset to entries (not needed)
                reader.ReadUInt32();

                // Element ID of the file content
                ushort id = reader.ReadUInt16();
                if (id != 2)
                    return null;

                // Number of elements - not needed
                reader.ReadUInt32();

                // Element headers (ID and length) - not needed
                reader.ReadUInt16();
                // With the reads above, 4+2+2+16+4+2+4 = 34 bytes are consumed; these four
                // ushort/uint pairs add 24, so the parameter count is read at byte 58 and the
                // block offset at byte 60.
                reader.ReadUInt32();
                reader.ReadUInt16();
                reader.ReadUInt32();
                reader.ReadUInt16();
                reader.ReadUInt32();
                reader.ReadUInt16();
                reader.ReadUInt32();

                // Get parameter count
                ushort parameterCount = reader.ReadUInt16();

                // Offset of the parameter block
                uint offset = reader.ReadUInt32();

                // Offset to parameter block
                reader.BaseStream.Position = offset;

                // Each entry is 10 bytes (five ushorts) and the count is taken as given; for
                // example a count of 3 at offset 200 reads bytes 200 to 229. Entries of other
                // types are consumed but not added.
                for (int i = 0; i < parameterCount; i++)
                {
                    // ParameterType, 2 == datapoint, 3 == parameter
                    ushort parameterTypeId = reader.ReadUInt16();

                    // Code
                    ushort code = reader.ReadUInt16();

                    // SubCode
                    ushort subCode = reader.ReadUInt16();

                    // Skip remaining entry fields
                    reader.ReadUInt16();
                    reader.ReadUInt16();

                    // Add parameter
                    if (parameterTypeId == 2 || parameterTypeId == 3)
                    {
                        parameterIds.Add(new CodeId(code, subCode));
                    }
                }
            }
            catch
            {
                return null;
            }
            return new ReadOnlyCollection<ParameterId>(parameterIds);
        }

        /// <summary>
        /// Pairs the chosen file with the flag that selects the keypad parser over the XML parser.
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

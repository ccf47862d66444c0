/*
 * Reads a user menu from a file on the device and turns it into parameter ids. ReadUserMenu lists
 * a fixed application directory over the GciManager connection. It prefers a name matching
 * UserMenu.xml and otherwise one matching menuuser plus a three-character extension. The file is
 * copied into the temporary directory and then parsed as XML or as a binary keypad file. Null
 * means no file matched, the copy failed or the binary file was rejected, while an empty
 * collection means no usable entries were found.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.UserMenu.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.UserMenu
{
    [StrategyComponent]
    public class UserMenuFile9400 : IUserMenu
    {
        #region private constants
        /// <summary>
        /// This device-side path is listed by ReadUserMenu and then combined with the matched name
        /// to read the file.
        /// </summary>
        private const string ApplicationDirectory = @"Device:\NVM\Projects\AP00001";
        #endregion

        /// <summary>
        /// Used only to record exceptions raised while parsing the XML file.
        /// </summary>
        private readonly ITracing tracing;

        #region constructor

        public UserMenuFile9400()
        {
            tracing = SystemManager.GetTracing(this);
        }

        #endregion

        #region IUserMenu Member

        [Dependency]
        public IGciManager GciManager { get; set; }

        public ReadOnlyCollection<ParameterId> ReadUserMenu()
        {
            // GciManager and Device must both be set before this call.
            var connection = GciManager.GetGciConnection(Device);
            GciManager.ChangeDir(connection, ApplicationDirectory);
            var result = GciManager.ReadDir(connection);
            var isXmlFile = true;
            // The matched text, not the pattern, becomes the file name, both for the local copy
            // and for the device path.
            var regex = new Regex("UserMenu.xml");
            var match = regex.Match(result.DirText);
            if (!match.Success)
            {
                // Fallback name: menuuser, a literal dot and exactly three word characters, for
                // example menuuser.bin.
                var regex2 = new Regex(@"menuuser\.\w{3}");
                match = regex2.Match(result.DirText);
                isXmlFile = false;
            }
            if (match.Success)
            {
                // The local copy keeps the matched name, and FileInfo.Create overwrites any
                // earlier file of that name.
                var fileInfo = new FileInfo(Path.Combine(SystemManager.TemporaryDirectory.FullName, match.ToString()));
                var stream = fileInfo.Create();

                var writer = new BinaryWriter(stream);
                // The device file is written through the BinaryWriter into the local stream. The
                // stream is closed before the parsers reopen the file by its path.
                var success =
                   GciManager.ReadFile(
                        connection, Path.Combine(ApplicationDirectory, match.ToString()), writer);
                stream.Close();

                // If the read fails, null is returned and the local file stays in the temporary
                // directory.
                if (success)
                {
                    if (isXmlFile)
                    {
                        return ReadUserMenuFromXml(fileInfo);
                    }
                    return ReadUserMenuFromKeypadFile(fileInfo);
                }
            }
            return null;
        }

        public bool RefreshUserMenuOnShow
        {
            // Returns false, unlike the parameter-based menus in this library, which return true.
            get { return false; }
        }

        public Lanrovel.Model.Device.IDevice Device { get; set; }

        #endregion

        #region private methods

        /// <summary>
        /// Expects a UserMenu root element whose Parameter children carry Code and Subcode
        /// attributes.
        /// </summary>
        private ReadOnlyCollection<ParameterId> ReadUserMenuFromXml(FileInfo userMenuFile)
        {
            var userMenuXmlDocument = new XmlDocument();
            var parameterIds = new Collection<ParameterId>();

            try
            {
                userMenuXmlDocument.Load(userMenuFile.FullName);
                var parameterXmlNodeList = userMenuXmlDocument.SelectNodes("UserMenu/Parameter");
                if (parameterXmlNodeList != null)
                {
                    foreach (var parameterXmlNode in parameterXmlNodeList)
                    {
                        var parameterXmlElement = parameterXmlNode as XmlElement;
                        if (parameterXmlElement != null)
                        {
                            string strCode = parameterXmlElement.GetAttribute("Code");
                            string strSubCode = parameterXmlElement.GetAttribute("Subcode");
                            int code;
                            int subcode;
                            // Both attributes must be present and parse as integers. For example,
                            // Code="20" Subcode="3" yields CodeId(20, 3), while an element with a
                            // missing or non-numeric attribute is skipped without notice.
                            if (!string.IsNullOrEmpty(strCode) && (!string.IsNullOrEmpty(strSubCode)) &&
                                int.TryParse(strCode, out code) && int.TryParse(strSubCode, out subcode))
                            {
                                parameterIds.Add(new CodeId(code, subcode));
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any load or XPath error is traced, and the entries collected so far are still
                // returned.
                tracing.Exception(exception);
            }

            return new ReadOnlyCollection<ParameterId>(parameterIds);
        }

        /// <summary>
        /// Reads a fixed binary layout with BinaryReader, which is little-endian. It returns null
        /// on an unsupported header or any read error, and an empty collection for a zero-length
        /// file.
        /// </summary>
        private static ReadOnlyCollection<ParameterId> ReadUserMenuFromKeypadFile(FileInfo userMenuFile)
        {
            Collection<ParameterId> userMenuParameterIds = new Collection<ParameterId>();
            FileStream userMenuFileStream = null;

            try
            {
                userMenuFileStream = userMenuFile.OpenRead();

                if (userMenuFileStream.Length == 0)
                {
                    return new ReadOnlyCollection<ParameterId>(userMenuParameterIds);
                }

                var userMenuFileReader = new BinaryReader(userMenuFileStream);
                // Header fields are skipped by their size, and only two of them are checked.
                userMenuFileReader.ReadUInt32();
                // A value below 3 at this offset rejects the file.
                if (userMenuFileReader.ReadUInt16() < 3)
                {
                    return null;
                }
                userMenuFileReader.ReadUInt16();
                userMenuFileReader.ReadBytes(16);
                userMenuFileReader.ReadUInt32();
                // This value must equal 2, or the file is rejected.
                if (userMenuFileReader.ReadUInt16() != 2)
                {
                    return null;
                }
                userMenuFileReader.ReadUInt32();
                userMenuFileReader.ReadUInt16();
                userMenuFileReader.ReadUInt32();
                userMenuFileReader.ReadUInt16();
                userMenuFileReader.ReadUInt32();
                userMenuFileReader.ReadUInt16();
                userMenuFileReader.ReadUInt32();
                userMenuFileReader.ReadUInt16();
                userMenuFileReader.ReadUInt32();
                // The entry count and the absolute offset of the entry list follow the skipped
                // fields.
                var numParameters = userMenuFileReader.ReadUInt16();
                var parameterListPointer = userMenuFileReader.ReadUInt32();
                // Jumps straight to the entry list, whatever lies between the header and that
                // offset.
                userMenuFileReader.BaseStream.Position = parameterListPointer;

                // Each entry is five 16-bit values, ten bytes in all, and only the first three are
                // used.
                for (int i = 0; i < numParameters; i++)
                {
                    var type = userMenuFileReader.ReadUInt16();
                    var parameterNumber = userMenuFileReader.ReadUInt16();
                    var parameterIndex = userMenuFileReader.ReadUInt16();
                    userMenuFileReader.ReadUInt16();
                    userMenuFileReader.ReadUInt16();
                    // Only entries of type 2 or 3 become CodeId(number, index); entries of other
                    // types are skipped.
                    if (type == 2 || type == 3)
                    {
                        userMenuParameterIds.Add(new CodeId(parameterNumber, parameterIndex));
                    }
                }
            }
            catch
            {
                // Any exception, including reading past the end of a truncated file, yields null.
                return null;
            }
            finally
            {
                // The stream is closed on every path, including the early returns.
                if (userMenuFileStream != null)
                {
                    userMenuFileStream.Close();
                }
            }

            return new ReadOnlyCollection<ParameterId>(userMenuParameterIds);
        }
        #endregion
    }
}

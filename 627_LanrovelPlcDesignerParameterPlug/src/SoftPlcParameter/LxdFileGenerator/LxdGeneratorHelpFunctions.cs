using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.DeviceObject;

using DescriptionDataFunctions.i900;
using DescriptionDataFunctions.i900.Contracts;

using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    /// <summary>
    /// Helpers of the lxd generator: the pragma attribute syntax, index keys, the temp folder and
    /// the files the ldp merge needs.
    /// </summary>
    internal static class LxdGeneratorHelpFunctions
    {
        /// <summary>
        /// Numbers in pragmas and lxd files are written in this culture.
        /// </summary>
        public static readonly CultureInfo CultureInfoEnUs = new CultureInfo("en-US");

        private const string LxdSchemaFileName = "LXD.xsd";

        /// <summary>
        /// One item of a pragma attribute value, e.g. INDEXOFFSET='3'.
        /// </summary>
        public class NameValuePair
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Splits a pragma attribute value like a=1,b='x,y' into its items. Commas and '=' inside
        /// quotes are kept; only the quote that opened a quoted part closes it.
        /// </summary>
        public static List<NameValuePair> SplitAttributeValues(string content)
        {
            List<NameValuePair> list = new List<NameValuePair>();
            if (content == null)
                return list;

            bool inQuotes = false;
            char quoteChar = '\0';
            int start = 0;
            NameValuePair pair = new NameValuePair();
            for (int i = 0; i <= content.Length; i++)
            {
                char c = i < content.Length ? content[i] : ',';
                if (c == '"' || c == '\'')
                {
                    if (!inQuotes)
                    {
                        inQuotes = true;
                        quoteChar = c;
                    }
                    else if (quoteChar == c)
                    {
                        inQuotes = false;
                    }
                }
                else if (c == '=' && !inQuotes && pair.Name == null)
                {
                    pair.Name = content.Substring(start, i - start).Trim();
                    start = i + 1;
                }
                else if (c == ',' && !inQuotes)
                {
                    string text = content.Substring(start, i - start).Trim();
                    if (pair.Name == null)
                        pair.Name = text;
                    else
                        pair.Value = text;
                    // An empty item (e.g. after a trailing comma) is dropped.
                    if (pair.Name != string.Empty)
                        list.Add(pair);
                    pair = new NameValuePair();
                    start = i + 1;
                }
            }
            return list;
        }

        /// <summary>
        /// Removes the quotes around a value ('x' or "x"); null when the value is not quoted.
        /// </summary>
        public static string RemoveStringMarks(string text)
        {
            if (text == null || text.Length < 2)
                return null;
            if ((text[0] == '"' || text[0] == '\'') && text[0] == text[text.Length - 1])
                return text.Substring(1, text.Length - 2);
            return null;
        }

        public static string CreateErrorValueMessage(NameValuePair nvp, string message)
        {
            return string.Format("{0} {1}={2}", message, nvp.Name, nvp.Value);
        }

        public static string CreateErrorValueMessage(string itemName, string message)
        {
            return string.Format("{0} {1}", message, itemName);
        }

        /// <summary>
        /// The key of an index and subindex: the index in the upper bits, the subindex in the
        /// lowest byte, so keys sort by index, then subindex.
        /// </summary>
        public static uint GetIndexSubIndexKey(int index, int subIndex)
        {
            return ((uint)index << 8) | (uint)(subIndex & 0xFF);
        }

        /// <summary>
        /// Creates a new empty folder below the user's temp folder.
        /// </summary>
        public static DirectoryInfo PrepareTempFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SoftPlcParameter_" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Deletes the folder with its content; a missing folder or a locked file is ignored.
        /// </summary>
        public static void DeleteTempFolder(DirectoryInfo tempDirectory)
        {
            if (tempDirectory == null)
                return;
            try
            {
                tempDirectory.Refresh();
                if (tempDirectory.Exists)
                    tempDirectory.Delete(true);
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// The lxd schema beside the program; null when it is not there.
        /// </summary>
        public static FileInfo GetLxdSchemaPath()
        {
            FileInfo schema = new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), LxdSchemaFileName));
            return schema.Exists ? schema : null;
        }

        /// <summary>
        /// The ldp package of the plc device's description; null when the device or the file is
        /// not found.
        /// </summary>
        public static FileInfo GetBaseLdpFile(Guid guidPlcDevice)
        {
            return GetLdpFile(APEnvironment.LanrovelLesAdapter.GetLesDevice(guidPlcDevice));
        }

        /// <summary>
        /// The ldp files of the devices below the plc device, the children of those included.
        /// </summary>
        public static IList<SlaveLdpData> GetSlaveLdpList(IDeviceObject devicePlc)
        {
            List<SlaveLdpData> slaveLdps = new List<SlaveLdpData>();
            if (devicePlc == null || devicePlc.MetaObject == null)
                return slaveLdps;
            AddSlaveLdps(devicePlc.MetaObject.ProjectHandle, devicePlc.MetaObject.SubObjectGuids, devicePlc.MetaObject.Name, slaveLdps);
            return slaveLdps;
        }

        private static void AddSlaveLdps(int projectHandle, Guid[] subObjectGuids, string parentPath, List<SlaveLdpData> slaveLdps)
        {
            foreach (Guid subObjectGuid in subObjectGuids)
            {
                var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subObjectGuid);
                if (metaObjectStub == null || !typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    continue;

                string communicationPath = parentPath + "." + metaObjectStub.Name;
                FileInfo ldpFile = GetLdpFile(APEnvironment.LanrovelLesAdapter.GetLesDevice(subObjectGuid));
                if (ldpFile != null)
                {
                    slaveLdps.Add(new SlaveLdpData
                    {
                        CommunicationPath = communicationPath,
                        FullPathToOriginalLdpFile = ldpFile.FullName,
                        NameOfOriginalLxdFile = Path.GetFileNameWithoutExtension(ldpFile.Name) + "." + LxdGenerator.LxdFileNameExtension
                    });
                }
                AddSlaveLdps(projectHandle, metaObjectStub.SubObjectGuids, communicationPath, slaveLdps);
            }
        }

        private static FileInfo GetLdpFile(ILesDevice lesDevice)
        {
            string ldpPackageFilePath = (lesDevice as ILesControllerDevice)?.LdpPackageFilePath;
            if (string.IsNullOrEmpty(ldpPackageFilePath) || !File.Exists(ldpPackageFilePath))
                return null;
            return new FileInfo(ldpPackageFilePath);
        }

        /// <summary>
        /// A log beside the project (or in the temp folder when no project is open), named after
        /// the project with the given extension.
        /// </summary>
        public static DefaultDescriptionDataFunctionsLog CreateLogDescription(string logExtension)
        {
            string logFileName = Path.Combine(Path.GetTempPath(), logExtension);
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                string projectPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
                string projectDirectory = Path.GetDirectoryName(projectPath);
                if (projectDirectory != null)
                    logFileName = Path.Combine(projectDirectory, Path.GetFileNameWithoutExtension(projectPath) + logExtension);
            }
            return new DefaultDescriptionDataFunctionsLog(false, new FileInfo(logFileName));
        }
    }
}

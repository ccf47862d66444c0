/*
 * Finds the project templates that a device offers and that are installed on this machine.
 * GetCompatibleTemplates locates the device's device.xml under a repository folder read from the
 * registry. It reads the file's CompatibleTemplates entries and filters them by their InternalUse
 * flag against the current license. It then keeps only entries for which GetTemplatePath finds an
 * installed folder or .export file. A built-in standard project entry always leads the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Microsoft.Win32;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.Templates
{
    public class TemplateManager
    {
        protected const string RegValuePlcDict4 = "PlcRepositoryPath";
        protected const string RegKeyPlcd = @"SOFTWARE\Lanrovel\PlcDesigner";

        /// <summary>
        /// Gets the compatible templates from the device.xml file of a device.
        /// </summary>
        /// <param name="devType">The device ype class</param>
        /// <param name="devId">Device identification TypeName</param>
        /// <param name="devVersion">Vendor version of device</param>
        /// <returns>List of template items which match with the current licenses</returns>
        public static List<TemplateItem> GetCompatibleTemplates(int devType, string devId, string devVersion)
        {
            // Default used when the registry key or its value is missing; otherwise replaced by
            // the registry path plus Devices.
            string programDataPath = @"C:\ProgramData\Roaming\Lanrovel\PlcDesigner4\Devices";
            var key = Registry.LocalMachine.OpenSubKey(RegKeyPlcd, false);
            if (key != null)
            {
                var path = key.GetValue(RegValuePlcDict4);
                if (path != null)
                {
                    programDataPath = Path.Combine(path.ToString(), "Devices");
                }
            }
            var list = new List<TemplateItem>();

            // For devType 4096, devId "ABC" and devVersion "1.0" this gives
            // <repository>\Devices\4096\ABC\1.0\device.xml.
            var devPath = Path.Combine(programDataPath, Convert.ToString(devType), devId, devVersion, "device.xml");
            
            // Added before any check, so the list is never empty, even without a device.xml; this
            // entry is not passed through IsInstalled.
            var templateItem = new TemplateItem { Name = "Standard project", Version = "0" };
            list.Add(templateItem);

            if (!File.Exists(devPath)) return list;

            XmlDocument deviceDoc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the file are not fetched.
            deviceDoc.XmlResolver = null;
            deviceDoc.Load(devPath);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(deviceDoc.NameTable);
            nsmgr.AddNamespace("x", "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd");

            // Read once for all entries; when no license is returned this is null and never equals
            // Internal.
            LicenseType? currentLicense = APEnvironment.EngineeringSystemProvider.LicenseManager.ReadLicense()?.LicenseType;

            var nodeL = deviceDoc.SelectNodes("//x:Device/x:Custom/x:CompatibleTemplates/x:Template", nsmgr);
            if (nodeL == null) return list;
            foreach (XmlNode node in nodeL)
            {
                string tplName = null, tplVersion = null;
                // A Template element without an InternalUse attribute counts as not internal.
                string internalUse = "false";
                if (node.Attributes != null)
                    foreach (XmlAttribute attribute in node.Attributes)
                    {
                        if (attribute.Name == "Version")
                        {
                            tplVersion = attribute.Value;
                        }
                        if (attribute.Name == "Name")
                        {
                            tplName = attribute.Value;
                        }
                        if (attribute.Name == "InternalUse")
                        {
                            internalUse = attribute.Value;
                        }
                    }

                // Kept only when InternalUse is exactly "false", or exactly "true" under an
                // Internal license; any other spelling, such as "False", drops the entry.
                bool addToList = internalUse == "false" || (internalUse == "true".ToLower() && currentLicense == LicenseType.Internal);

                templateItem = new TemplateItem { Name = tplName, Version = tplVersion };

                // The installed check runs for every entry, even ones the license filter rejects,
                // so an entry lacking Name or Version throws here.
                if (!IsInstalled(templateItem)) continue;

                if (addToList) list.Add(templateItem);
            }
            return list;
        }

        /// <summary>
        /// Gets the template path.
        /// </summary>
        /// <param name="template">The template item</param>
        /// <returns>The path of the template</returns>
        public static string GetTemplatePath(TemplateItem template)
        {
            // Tries the folder form first:
            // CommonApplicationData\Lanrovel\PlcDesignerTemplates\<Version>\<Name>. A null Name or
            // Version makes Path.Combine throw.
            string foldertemplatepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrovel\\PlcDesignerTemplates", template.Version, template.Name);
            if (Directory.Exists(foldertemplatepath))
            {
                return foldertemplatepath;
            }

            // Falls back to a file beside the folder, e.g.
            // ...\PlcDesignerTemplates\1.0\MyTemplate.export; null when neither exists.
            foldertemplatepath += ".export";
            if (File.Exists(foldertemplatepath))
            {
                return foldertemplatepath;
            }

            return null;
        }

        /// <summary>
        /// True when GetTemplatePath finds either the folder or the .export file.
        /// </summary>
        private static bool IsInstalled(TemplateItem templateItem)
        {
            if (TemplateManager.GetTemplatePath(templateItem) != null)
            {
                return true;
            }

            return false;
        }
    }
}

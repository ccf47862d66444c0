/*
 * Collects vendor-related registry keys and values from the local machine into a list of path
 * groups, writes them into the diagnostics report as XML, and can rebuild the same groups from a
 * saved report. RetrieveSectionData reads the registry through RetrieveRegistyLanrovelData. That
 * method fills the shared listRegistryCollection with one group per source key through
 * AddToRegistryCollection, then publishes the list as Registries. LoadSectionData clears and
 * refills the same list field, so retrieving and loading on one instance replace each other's
 * groups. The display control reads Registries and therefore shows the result of whichever method
 * ran last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using Microsoft.Win32;
using Lanrovel.Engineering;

namespace Lanrovel.EASYPCDiagnostics.Sections.RegistryLanrovel
{
    [Export(typeof (SectionBase))]
    public class RegistryLanrovelSection : SectionBase
    {
        /// <summary>
        /// Vendor key names looked up under HKLM Software, with the Wow6432Node path tried first.
        /// The first name also serves as the case-sensitive substring filter for class keys.
        /// </summary>
        private const string RegistryKeyNameLanrovelSoft = @"Lanrovel";
        private const string RegistryKeyNameAutoAlliance = @"AutomationAlliance";
        private const string RegistryKeyNameInosoft = @"INOSOFT GmbH";
        private const string RegistryKeyNameClasses = @"Classes";
        /// <summary>
        /// Used as the group path for the classes-root scan, because that group comes from the
        /// Registry.ClassesRoot hive and not from an opened key's Name.
        /// </summary>
        private const string RegistryKeyNameClassesRoot = @"HKEY_CLASSES_ROOT";

        /// <summary>
        /// Element and attribute names of the report section. LoadSectionData must read back the
        /// same names that RetrieveSectionData writes.
        /// </summary>
        private const string SectionName = "RegistryLanrovel";
        private const string RegistriesElement = "Registries";
        private const string RegistryElement = "Registry";
        private const string PathAttribute = "Path";
        private const string RegistryDataElement = "RegistryData";
        private const string RegistryKeyElement = "RegistryKey";
        private const string RegistryValueElement = "RegistryValue";
        /// <summary>
        /// Working list shared by retrieval and loading. Registries is built from it after either
        /// one finishes.
        /// </summary>
        private List<RegistryList> listRegistryCollection = new List<RegistryList>();

        public ReadOnlyCollection<RegistryList> Registries{ get; set; }

        public override string DisplayName
        {
            get { return Resources.Registry; }
        }

        public override int Index
        {
            get { return 140; }
        }

        /// <summary>
        /// Reports progress at 25 before the registry read, at 50 before building the XML, and at
        /// 100 after the section is added to the report. The XML nests Registries, then one
        /// Registry element per group carrying the Path attribute, then one RegistryData element
        /// per entry with RegistryKey and RegistryValue children, all in list order.
        /// </summary>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            setProgressAction(25, "");

            RetrieveRegistyLanrovelData();

            setProgressAction(50, "");

            var xmlDocument = new XmlDocument();
            XmlElement sectionElement = xmlDocument.CreateElement(SectionName);
            xmlDocument.AppendChild(sectionElement);

            XmlElement regsElement = xmlDocument.CreateElement(RegistriesElement);
            sectionElement.AppendChild(regsElement);

            foreach (var item in this.Registries)
            {
                XmlElement regsElement2 = xmlDocument.CreateElement(RegistryElement);
                regsElement2.SetAttribute(PathAttribute, item.Path);

                regsElement.AppendChild(regsElement2);

                foreach (var itemData in item.RegistryData)
                {
                    XmlElement regElement = xmlDocument.CreateElement(RegistryDataElement);
                    regsElement2.AppendChild(regElement);

                    SectionBase.AppendElement(regElement, RegistryKeyElement, itemData.RegistryKey);
                    SectionBase.AppendElement(regElement, RegistryValueElement, itemData.RegistryValue);
                }
            }

            DiagnosticsReport.AddSectionData(sectionElement);
            setProgressAction(100, "");
        }

        /// <summary>
        /// Registries is reset to null first, so a report without this section, or without a
        /// Registries element, leaves the control with nothing to show. Each Registry element
        /// becomes one group. An element that throws is logged and skipped, for example one lacking
        /// the Path attribute, whose Attributes lookup yields null; the remaining elements still
        /// load.
        /// </summary>
        public override void LoadSectionData()
        {
            this.Registries = null;

            XmlElement sectionElement = DiagnosticsReport.GetSectionData(SectionName);
            if (sectionElement == null)
            {
                return;
            }

            var regsElement = sectionElement.SelectSingleNode(RegistriesElement);
            if (regsElement == null)
            {
                return;
            }
            listRegistryCollection.Clear();
            XmlNodeList xmlSourceNodes = regsElement.SelectNodes(RegistryElement);
            if (xmlSourceNodes != null)
            {
                foreach (XmlElement node in xmlSourceNodes)
                {
                    try
                    {
                        RegistryList itemsList = new RegistryList();
                        List<RegistryCollectionRegistryData> listregistryLanrovel = new List<RegistryCollectionRegistryData>();
                        itemsList.Path = node.Attributes[RegistryLanrovelSection.PathAttribute].Value;
                        // Collects RegistryData elements at any depth below this Registry element,
                        // not only its direct children.
                        var keyNodes = node.GetElementsByTagName(RegistryDataElement);
                        foreach (XmlElement element in keyNodes)
                        {
                            RegistryCollectionRegistryData registryLanrovel = new RegistryCollectionRegistryData();
                            registryLanrovel.RegistryKey = SectionBase.GetValue(element, RegistryKeyElement);
                            registryLanrovel.RegistryValue = SectionBase.GetValue(element, RegistryValueElement);
                            listregistryLanrovel.Add(registryLanrovel);
                        }
                        itemsList.RegistryData = new ReadOnlyCollection<RegistryCollectionRegistryData>(listregistryLanrovel);
                        listRegistryCollection.Add(itemsList);
                    }
                    catch (Exception ex)
                    {
                        EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }
                // Set only when SelectNodes returned a list. An empty Registries element therefore
                // gives an empty collection, not null.
                this.Registries = new ReadOnlyCollection<RegistryList>(listRegistryCollection);
            }
        }

        public override Control SectionControl
        {
            get { return new RegistryLanrovelControl(this); }
        }
      
        public override string ReportSectionName
        {
            get { return SectionName; }
        }
       
        /// <summary>
        /// Reads six sources in a fixed order, and each becomes one group named by its key path:
        /// the first vendor key under HKLM Software, the same name under HKCU Software, the second
        /// vendor key under HKLM, vendor-named subkeys of HKLM Software\Classes, vendor-named
        /// subkeys of HKEY_CLASSES_ROOT, and the third vendor key under HKLM. A source whose key
        /// does not open is skipped. The HKLM Classes group is added only when it found values, but
        /// the classes-root group is added even when empty. One dictionary is cleared between
        /// sources, so no entry leaks into the next group. An exception stops the remaining sources
        /// and leaves Registries as it was.
        /// </summary>
        private void RetrieveRegistyLanrovelData()
        {
            try
            {
                this.listRegistryCollection.Clear();
                var dictionary = new Dictionary<string, string>();
                RegistryKey lenzsoftRegistryKey = GetRegistryLanrovelSoftwareKey(RegistryKeyNameLanrovelSoft);

                if (lenzsoftRegistryKey != null)
                {
                    // Only the first group drops the license number value; every other source
                    // keeps all the values it read.
                    EasyPCDiagnosticUtility.Read(lenzsoftRegistryKey, dictionary);
                    // Removal takes effect only if Read stores the entry under exactly this
                    // string, e.g.
                    // "HKEY_LOCAL_MACHINE\Software\Wow6432Node\Lanrovel\Licenses\LicenseNumber".
                    var registryLicenseLanguage = lenzsoftRegistryKey.Name + @"\Licenses\LicenseNumber";
                    if (dictionary.ContainsKey(registryLicenseLanguage))
                    {
                        dictionary.Remove(registryLicenseLanguage);
                    }
                    this.AddToRegistryCollection(lenzsoftRegistryKey.Name, dictionary);
                }
                dictionary.Clear();

                var currentUserKeyStr = string.Format(CultureInfo.InvariantCulture, @"Software\{0}", RegistryKeyNameLanrovelSoft);
                RegistryKey currentUserRegistryKey = Registry.CurrentUser.OpenSubKey(currentUserKeyStr);
                if (currentUserRegistryKey != null)
                {
                    EasyPCDiagnosticUtility.Read(currentUserRegistryKey, dictionary);
                    this.AddToRegistryCollection(currentUserRegistryKey.Name, dictionary);
                }
                dictionary.Clear();

                lenzsoftRegistryKey = GetRegistryLanrovelSoftwareKey(RegistryKeyNameAutoAlliance);
                if (lenzsoftRegistryKey != null)
                {
                    EasyPCDiagnosticUtility.Read(lenzsoftRegistryKey, dictionary);
                    this.AddToRegistryCollection(lenzsoftRegistryKey.Name, dictionary);
                }
                dictionary.Clear();

                var classesKeyStr = string.Format(CultureInfo.InvariantCulture, @"Software\{0}", RegistryKeyNameClasses);
                RegistryKey classesRegistryKey = Registry.LocalMachine.OpenSubKey(classesKeyStr);
                if (classesRegistryKey != null)
                {
                    ReadLanrovelRegistry(classesRegistryKey, dictionary);
                    if (dictionary.Count > 0)
                    {
                        this.AddToRegistryCollection(classesRegistryKey.Name, dictionary);
                    }
                }
                dictionary.Clear();

                // The hive itself is passed as root, so values stored directly on it are read as
                // well as those of vendor-named subkeys.
                ReadLanrovelRegistry(Registry.ClassesRoot, dictionary);
                this.AddToRegistryCollection(RegistryKeyNameClassesRoot, dictionary);
                dictionary.Clear();

                lenzsoftRegistryKey = GetRegistryLanrovelSoftwareKey(RegistryKeyNameInosoft);
                if (lenzsoftRegistryKey != null)
                {
                    EasyPCDiagnosticUtility.Read(lenzsoftRegistryKey, dictionary);
                    this.AddToRegistryCollection(lenzsoftRegistryKey.Name, dictionary);
                }
              
                this.Registries = new ReadOnlyCollection<RegistryList>(this.listRegistryCollection);
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.ToString(), EasyPCDiagnosticsLogType.Error);
            }

        }

        /// <summary>
        /// Copies the dictionary pairs into a new group in enumeration order, then calls
        /// CopyRegistryData after the loop so that RegistryData is built from the filled list. An
        /// empty dictionary still yields a group, with no entries. A failure is logged, and the
        /// group is then not added.
        /// </summary>
        private void AddToRegistryCollection(string path, IDictionary<string, string> dict)
        {
            try
            {
                RegistryList itemsList = new RegistryList();
                itemsList.Path = path;

                foreach (KeyValuePair<string, string> kvp in dict)
                {
                    RegistryCollectionRegistryData registryLanrovelKeyValue = new RegistryCollectionRegistryData();
                    registryLanrovelKeyValue.RegistryKey = kvp.Key;
                    registryLanrovelKeyValue.RegistryValue = kvp.Value;
                    itemsList.ListRegistryData.Add(registryLanrovelKeyValue);
                }

                itemsList.CopyRegistryData();
                this.listRegistryCollection.Add(itemsList);

            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }
        
        /// <summary>
        /// Adds the values of root and of every subkey whose full name contains the vendor name.
        /// Each entry is keyed "&lt;key name&gt;\&lt;value name&gt;" and a null value becomes "".
        /// The default value, whose name is "", gives "HKEY_CLASSES_ROOT\Lanrovel.X\". A name
        /// already in the dictionary makes Add throw, and the values left at that level are
        /// skipped.
        /// </summary>
        private void ReadLanrovelRegistry(RegistryKey root, IDictionary<string, string> values)
        {
            try
            {
                foreach (var subKeyStr in root.GetSubKeyNames())
                {
                    // The 'using' keyword supports disposing the key after it was used.
                    using (RegistryKey subKey = root.OpenSubKey(subKeyStr))
                    {
                        // The filter tests the subkey's full name with a case-sensitive Contains.
                        // Once a child such as HKEY_CLASSES_ROOT\<vendor>.File matches, each
                        // deeper subkey like HKEY_CLASSES_ROOT\<vendor>.File\shell also matches,
                        // because its full name still holds that part. The whole branch is
                        // therefore read.
                        if (subKey != null && subKey.ToString().Contains(RegistryKeyNameLanrovelSoft))
                        {
                            ReadLanrovelRegistry(subKey, values);
                        }
                    }
                }

                foreach (var valueStr in root.GetValueNames())
                {
                    if (values != null)
                    {
                        values.Add(string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", root.ToString(), valueStr), (root.GetValue(valueStr) ?? "").ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Returns the vendor key under HKLM Software\Wow6432Node if it opens, otherwise the one
        /// under HKLM Software, or null when neither exists. OpenSubKey without a writable flag
        /// opens the key read-only.
        /// </summary>
        private static RegistryKey GetRegistryLanrovelSoftwareKey(string path)
        {
            var registryKeyStr = string.Format(CultureInfo.InvariantCulture, @"Software\Wow6432Node\{0}", path);

            RegistryKey lenzsoftRegistryKey = Registry.LocalMachine.OpenSubKey(registryKeyStr);
            if (lenzsoftRegistryKey == null)
            {
                registryKeyStr = string.Format(CultureInfo.InvariantCulture, @"Software\{0}", path);
                lenzsoftRegistryKey = Registry.LocalMachine.OpenSubKey(registryKeyStr);
            }

            return lenzsoftRegistryKey;
        }
    }
}

/*
 * Lists antivirus products through a WMI query on the AntivirusProduct class, records each
 * product's display name, and writes the list into the diagnostics report. Two specific product
 * names also get a version read from the registry. LoadSectionData rebuilds the list from a saved
 * report, and the display control reads it through the VirusScanners property. Retrieval replaces
 * virusScannersField only after the whole list is built, while loading clears the existing
 * collection first. The property therefore shows the most recent retrieval or load that got far
 * enough to change it.
 */
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace Lanrovel.EASYPCDiagnostics.Sections.VirusScanner
{
    [Export(typeof (SectionBase))]
    [ComVisible(true)]
    public class VirusScannerSection : SectionBase
    {
        /// <summary>
        /// Null until a retrieval or load sets it.
        /// </summary>
        private Collection<VirusScanners> virusScannersField;

        private const string SectionName = "VirusScannerList";
        private const string VirusScannersElement = "VirusScanners";
        private const string VirusScannerElement = "VirusScanner";
        private const string NameElement = "Name";
        private const string VersionElement = "Version";

        public override string DisplayName
        {
            get { return Resources.VirusScanner; }
        }

        public override int Index
        {
            get { return 130; }
        }

        public override string ReportSectionName
        {
            get { return SectionName; }
        }

        /// <summary>
        /// Queries the first namespace taken from the resources, and only when that returns no
        /// instances repeats the query in the second namespace, whose results are used even if also
        /// empty. Each instance yields one entry, so three reported products give three entries.
        /// Progress goes to 0, then to 50 once the list is built, then to 100. An exception before
        /// the list is built, such as a failed Connect, is logged and leaves virusScannersField
        /// unchanged, with no section added.
        /// </summary>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            try
            {
                setProgressAction(0, "");
                var virusScannerList = new List<VirusScanners>();
                string antiVirusEnum = Resources.SecurityCenter;
                var scopeSecurity = new ManagementScope(
                     string.Format(CultureInfo.InvariantCulture,
                     @"\\{0}\root\{1}",
                     "localhost", antiVirusEnum), null);
                scopeSecurity.Connect();
                var query = new ObjectQuery("SELECT * FROM AntivirusProduct");
                var searcher = new ManagementObjectSearcher(scopeSecurity, query);

                if (searcher.Get().Count <= 0)
                {
                    antiVirusEnum = Resources.SecurityCenter2;
                    var scopeSecurity2 = new ManagementScope(
                     string.Format(CultureInfo.InvariantCulture,
                     @"\\{0}\root\{1}",
                     "localhost", antiVirusEnum), null);
                    scopeSecurity2.Connect();
                    searcher = new ManagementObjectSearcher(scopeSecurity2, query);
                }

                foreach (ManagementBaseObject o in searcher.Get())
                {
                    // The dash is used only when reading the name or version throws. Products
                    // matching neither name check keep a null Version.
                    string notfound = "-";
                    VirusScanners antiVirusProduct = new VirusScanners();                
                    try
                    {
                        var productInstance = (ManagementObject)o;
                        antiVirusProduct.Name = productInstance["displayName"].ToString();

                        // Display names are compared exactly and case-sensitively. For this
                        // product the version is read from the 64-bit registry view first and then
                        // from the 32-bit view, so when both keys exist the 32-bit value wins.
                        if (antiVirusProduct.Name == "Symantec Endpoint Protection")
                        {
                          var key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive
                          .LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                          key = key.OpenSubKey(@"SOFTWARE\Symantec\Symantec Endpoint Protection\CurrentVersion");    
                          if (key != null)
                          {
                              antiVirusProduct.Version = key.GetValue("PRODUCTVERSION").ToString();
                          }
                          var key32 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive
                          .LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                          key32 = key32.OpenSubKey(@"SOFTWARE\Symantec\Symantec Endpoint Protection\CurrentVersion");
                          if (key32 != null)
                          {
                              antiVirusProduct.Version = key32.GetValue("PRODUCTVERSION").ToString();
                          }
                        }
                        else if (antiVirusProduct.Name == "Windows Defender")
                        {
                            var key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive
                                      .LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                            key = key.OpenSubKey(@"SOFTWARE\Microsoft\Windows Defender\Signature Updates");
                            if (key != null)
                            {
                                antiVirusProduct.Version = key.GetValue("EngineVersion").ToString();
                            }

                            var key32 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive
                                    .LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                            key32 = key32.OpenSubKey(@"SOFTWARE\Microsoft\Windows Defender\Signature Updates");
                            if (key32 != null)
                            {
                                antiVirusProduct.Version = key32.GetValue("EngineVersion").ToString();
                            }
                        }

                      }
                    catch (Exception ex)
                    {
                        // The entry is still kept, with whatever name was read before the failure,
                        // or null if reading the name itself failed.
                        antiVirusProduct.Version = notfound;
                        EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                    }
                    virusScannerList.Add(antiVirusProduct);
                }

                virusScannersField = new Collection<VirusScanners>(virusScannerList);
                setProgressAction(50, "");
                    
                // No section is written when no products were found, and a later load of that
                // report then finds nothing to read.
                if (virusScannersField.Count > 0)
                {
                    var xmlDocument = new XmlDocument();
                    XmlElement sectionElement = xmlDocument.CreateElement(SectionName);
                    XmlElement virusScanners = SectionBase.AppendElement(sectionElement, VirusScannersElement, null);
                    foreach (VirusScanners virusScanner in virusScannersField)
                    {
                        XmlElement xmlElementVirusScanner = SectionBase.AppendElement(virusScanners, VirusScannerElement, null);
                        if (xmlElementVirusScanner != null)
                        {
                            SectionBase.AppendElement(xmlElementVirusScanner, NameElement, virusScanner.Name);
                            SectionBase.AppendElement(xmlElementVirusScanner, VersionElement, virusScanner.Version);
                        }
                    }
                    // Add the created XML section to the diagnostics report
                    DiagnosticsReport.AddSectionData(sectionElement);
                }
                setProgressAction(100, "");
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Any existing list is cleared first, so an early return for a missing section leaves an
        /// empty collection, or null if nothing was set before. Each child of the first
        /// VirusScanners element is read by position: the text of its first child becomes Name and
        /// of its second Version, both trimmed, matching the order the writer uses. A child with
        /// fewer than two nodes throws, and the exception stops the whole load and is logged.
        /// </summary>
        public override void LoadSectionData()
        {
            try
            {
                if (virusScannersField != null)
                {
                    virusScannersField.Clear();
                }
               
                var listVirusScanners = new List<VirusScanners>();

                XmlElement sectionElement = DiagnosticsReport.GetSectionData(SectionName);
                if (sectionElement == null)
                {
                    return;
                }
                XmlNodeList xmlSourceNodes = sectionElement.GetElementsByTagName(VirusScannersElement);
                if (xmlSourceNodes == null || xmlSourceNodes.Count == 0)
                {
                    return;
                }
                foreach (XmlNode node in xmlSourceNodes[0].ChildNodes)
                {
                    XmlNodeList xmlNodeList1 = node.ChildNodes;
                    var virusScanners = new VirusScanners
                    {
                        Name = xmlNodeList1[0].InnerText.Trim(),
                        Version = xmlNodeList1[1].InnerText.Trim()
                    };
                    listVirusScanners.Add(virusScanners);
                }
                virusScannersField = new Collection<VirusScanners>(listVirusScanners);

            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        public override Control SectionControl
        {
            get { return new VirusScannerControl(this); }
        }

        /// <summary>
        /// Returns the live collection, not a snapshot, so the Clear call at the start of a later
        /// load also empties any reference a caller still holds.
        /// </summary>
        public Collection<VirusScanners> VirusScanners { get { return virusScannersField; } }
    }
}

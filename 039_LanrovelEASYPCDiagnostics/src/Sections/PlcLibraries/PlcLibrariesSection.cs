/*
 * Collects the PLC libraries installed for each registered automation target, groups them per
 * target, and either writes them to the diagnostics report as XML or rebuilds the same groups from
 * a saved report. RetrieveSectionData scans the registry and library folders through
 * RetrivePlcLibrariesData, then serializes plcLibraryGroups. LoadSectionData parses that XML back
 * into plcLibraryGroups. In both cases the control created by SectionControl reads the groups
 * through PlcLibraryGroups. PlcLibraryGroup holds a group name and a read-only view over its
 * libraries, and PlcLibrary carries one library's name, version and owning target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Microsoft.Win32;

using Lanrovel.EASYPCDiagnostics.Properties;

namespace Lanrovel.EASYPCDiagnostics.Sections.PlcLibraries
{
    [Export(typeof(SectionBase))]
    public class PlcLibrariesSection : SectionBase
    {
        #region Constants
        /// <summary>
        /// Root element name of this section, used both when writing the report and when looking
        /// the section up again.
        /// </summary>
        private const string SectionName = "PLCLibraries";
        private const string PlcLibraryGroupsrootElement = "PlcLibraryGroups";
        private const string PlcLibrayGroupElement = "PLCLibraryGroup";
        private const string PlcLibrayElement = "PLCLibrary";
        private const string NameAttribute = "Name";
        private const string NameElement = "Name";
        private const string VersionElement = "Version";
        /// <summary>
        /// Relative key passed to GetSoftwareRegistryKey. Each subkey below it is handled as one
        /// target.
        /// </summary>
        private const string PlcLibrariesTargetsRegistryPath = "AutomationAlliance\\Targets";
        #endregion

        #region Fields
        /// <summary>
        /// Flat list of every matched library across all targets. It is rebuilt on each registry
        /// scan and then grouped by target id.
        /// </summary>
        private IList<PlcLibrary> allLibrariesList;
        /// <summary>
        /// A scan replaces this list with a new one, but LoadSectionData clears it in place, so
        /// anyone holding the old list sees it emptied.
        /// </summary>
        private IList<PlcLibraryGroup> plcLibraryGroups;
        #endregion

        #region Properties
        public IList<PlcLibraryGroup> PlcLibraryGroups
        {
            get { return plcLibraryGroups; }
        }
        #endregion

        #region Overrides

        public override string DisplayName => Resources.PlcLibraries;

        public override int Index => 60;

        public override string ReportSectionName => SectionName;

        /// <summary>
        /// Reports progress at 0, 50 and 100. The XML tree is the section root, then a
        /// PlcLibraryGroups element, then one PLCLibraryGroup per group with a Name attribute, each
        /// holding PLCLibrary children with Name and Version elements. An exception before
        /// AddSectionData is logged, and no section data is added.
        /// </summary>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            try
            {
                setProgressAction(0, "");
                RetrivePlcLibrariesData();
                setProgressAction(50, "");
                Thread.Sleep(1000);
                var xmlDocument = new XmlDocument();
                var xmlElement = xmlDocument.CreateElement(SectionName);
                xmlDocument.AppendChild(xmlElement);

                var plcLibraryGroupsElement = xmlDocument.CreateElement(PlcLibraryGroupsrootElement);
                xmlElement.AppendChild(plcLibraryGroupsElement);
                // Null when no scan has produced groups yet, for example when the targets key is
                // missing. An empty PlcLibraryGroups element is still written in that case.
                if (PlcLibraryGroups != null)
                {
                    foreach (var plcLibraryGroup in PlcLibraryGroups)
                    {
                        var plcLibraryGroupElement = xmlDocument.CreateElement(PlcLibrayGroupElement);
                        plcLibraryGroupsElement.AppendChild(plcLibraryGroupElement);
                        plcLibraryGroupElement.SetAttribute(NameAttribute, plcLibraryGroup.Name);
                        
                        // Skips groups whose library collection was never set or is empty, writing
                        // only the group element with its name.
                        if (plcLibraryGroup.PlcLibrary != null && plcLibraryGroup.PlcLibrary.Any())
                        {
                            foreach (PlcLibrary plcLibrary in plcLibraryGroup.PlcLibrary)
                            {
                                var library = xmlDocument.CreateElement(PlcLibrayElement);
                                plcLibraryGroupElement.AppendChild(library);
                                AppendElement(library, NameElement, plcLibrary.Name);
                                AppendElement(library, VersionElement, plcLibrary.Version);
                            }
                        }
                    }
                }
                DiagnosticsReport.AddSectionData(xmlElement);

                setProgressAction(100, "");
            }
            catch(Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.ToString(), EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Reads the XML written by RetrieveSectionData. GetElementsByTagName searches all
        /// descendants, so the PlcLibraryGroups wrapper needs no separate step. Loaded libraries
        /// get only Name and Version; TargetId and TargetName stay null.
        /// </summary>
        public override void LoadSectionData()
        {
            try
            {
                // The existing list is cleared first. If the section is absent from the report, or
                // parsing throws, no groups from an earlier scan or load remain.
                if(plcLibraryGroups != null)
                {
                    plcLibraryGroups.Clear();
                }

                var element = DiagnosticsReport.GetSectionData(SectionName);
                if (element != null)
                {
                    var libraryGroups = new List<PlcLibraryGroup>();
                    var libraryGroupsElement = element.GetElementsByTagName(PlcLibrayGroupElement);
                    foreach (XmlElement group in libraryGroupsElement)
                    {
                        var libraryGroup = new PlcLibraryGroup();
                        // A group element without a Name attribute makes this line throw. The
                        // outer catch then logs it and abandons the whole load.
                        libraryGroup.Name = group.Attributes["Name"].Value;

                        var libraries = new List<PlcLibrary>();

                        var librariesElement = group.GetElementsByTagName(PlcLibrayElement);

                        foreach (XmlElement libraryElement in librariesElement)
                        {
                            var library = new PlcLibrary
                                              {
                                                  Name = GetValue(libraryElement, NameElement),
                                                  Version = GetValue(libraryElement, VersionElement)
                                              };
                            libraries.Add(library);
                        }

                        libraryGroup.RetrievePlcLibraryCollection(libraries);
                        libraryGroups.Add(libraryGroup);
                    }
                    // Assigned only after every group has parsed.
                    plcLibraryGroups = libraryGroups;
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Each read builds a new control, which takes the groups present at that moment.
        /// </summary>
        public override Control SectionControl => new PlcLibrariesControl(this);
        #endregion


        /// <summary>
        /// This method Retrives all the PlC libraries.
        /// </summary>
        private void RetrivePlcLibrariesData()
        {
            string name = null;
            string id = null;
            string location = null;
            // Reset before the key lookup. A missing targets key therefore leaves this list empty,
            // while plcLibraryGroups keeps its previous value.
            allLibrariesList = new List<PlcLibrary>();

            try
            {
                RegistryKey targetRegKey = GetSoftwareRegistryKey(PlcLibrariesTargetsRegistryPath);
                if (targetRegKey == null)
                {
                    return;
                }
                //// Retrive the list of all libraries
                //// including the dependency loaded libraries
                foreach (var targetDir in targetRegKey.GetSubKeyNames())// Here targetDir = 30_9341_V11_1
                {
                    try
                    {
                        // Each subkey is handled in its own try, so one unreadable target is
                        // logged and the scan goes on.
                        RegistryKey appRegKey = targetRegKey.OpenSubKey(targetDir);

                        // name, id and location are read afresh for each subkey, so a value missing
                        // from this subkey is null rather than the one read from an earlier subkey.
                        name = EasyPCDiagnosticUtility.ReadRegistryKeyValues(appRegKey, NameElement);

                        id = EasyPCDiagnosticUtility.ReadRegistryKeyValues(appRegKey, "Id");

                        location = EasyPCDiagnosticUtility.ReadRegistryKeyValues(appRegKey, "Location");

                        // A target is scanned only if it has an Id and a non-empty Location. A
                        // missing Name still lets it through, which gives its libraries a null
                        // TargetName.
                        if (id != null && !string.IsNullOrEmpty(location))
                        {
                            // Libraries are looked for in Libraries\Current next to the Location
                            // path. For a location of D:\Tgt\file.cfg, that folder is
                            // D:\Tgt\Libraries\Current.
                            var targetPLCLibPath = Path.Combine(Path.GetDirectoryName(location), @"Libraries\Current");
                            if (Directory.Exists(targetPLCLibPath))
                            {
                                // GEt all the lib files in the Lanrovel lib dir
                                foreach (var libFile in Directory.GetFiles(targetPLCLibPath, "*.lib"))
                                {
                                    try
                                    {
                                        // The upper-cased copy is used only for the filter below.
                                        // The name that is stored keeps its original case.
                                        var libName = Path.GetFileNameWithoutExtension(libFile.ToUpperInvariant());

                                        //////// Filtering the Lanrovel libraries from a bunch of libraries retrived from a folder
                                        var cultureInfo = System.Globalization.CultureInfo.InvariantCulture;

                                        // Only files that start with LANROVEL and do not end in E,
                                        // both ignoring case, are listed.
                                        if (libName.StartsWith("LANROVEL", true, cultureInfo)
                                             && !libName.EndsWith("E", true, cultureInfo))
                                        {
                                            var colData = new PlcLibrary();

                                            var libFileName = Path.GetFileNameWithoutExtension(libFile);
                                            // The ordinal search is case-sensitive, so only an
                                            // upper-case V marks a version, and the last one in
                                            // the name is used.
                                            var index = libFileName.LastIndexOf("V", StringComparison.Ordinal);
                                            Version libVersion = null;

                                            // Requires a V that is not the first character and has
                                            // at least four characters after it. For
                                            // "LanrovelTimerV0203" (V at index 13, length 18), the
                                            // name becomes "LanrovelTimer" and the text "02.03"
                                            // becomes version 2.3. Characters after those four are
                                            // dropped. Non-digits in those four make Version
                                            // throw, so the file is logged and skipped.
                                            if ((index > 0) && (index < libFileName.Length - 4))
                                            {
                                                var tempVersion = libFileName.Substring(index + 1, 2) + "." + libFileName.Substring(index + 3, 2);
                                                libFileName = libFileName.Substring(0, index);
                                                libVersion = new Version(tempVersion);
                                            }
                                            else
                                            {
                                                // Without a usable V, the version is 0.0 and the
                                                // full file name is kept.
                                                libVersion = new Version();
                                            }

                                            colData.Name = libFileName;
                                            colData.Version = libVersion.ToString();
                                            colData.TargetId = id;
                                            colData.TargetName = name;
                                            allLibrariesList.Add(colData);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        EasyPCDiagnosticsLogger.Log(exc.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }

                var allPlcLibraryGroups = new List<PlcLibraryGroup>();

                // Libraries are grouped by target id, so subkeys that share an id merge into one
                // group.
                foreach ( var plcLibCollection in allLibrariesList.GroupBy(n => n.TargetId).Select(g => g))
                {
                    try
                    {
                        // The group is named after its first entry as "Name [Id]". When the target
                        // had no Name value, the prefix is empty and the group reads " [Id]".
                        var plcLibraryGroup = new PlcLibraryGroup
                                                  {
                                                      Name =
                                                          plcLibCollection.First().TargetName + " [" +
                                                          plcLibCollection.First().TargetId + "]"
                                                  };
                        plcLibraryGroup.RetrievePlcLibraryCollection(plcLibCollection.ToList());
                        allPlcLibraryGroups.Add(plcLibraryGroup);
                    }
                    catch (Exception exception)
                    {
                        EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }
                // Set only after grouping finishes, so a failure before this point keeps the
                // earlier groups.
                plcLibraryGroups = allPlcLibraryGroups;
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }


    }

    /// <summary>
    /// A named group whose PlcLibrary stays null until RetrievePlcLibraryCollection is called.
    /// </summary>
    public class PlcLibraryGroup
    {
        private System.Collections.ObjectModel.ReadOnlyCollection<PlcLibrary> plcLibrary;
        private string name;

        public System.Collections.ObjectModel.ReadOnlyCollection<PlcLibrary> PlcLibrary
        {
            get { return plcLibrary; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public void RetrievePlcLibraryCollection(IList<PlcLibrary> plcLibraryList)
        {
            // ReadOnlyCollection wraps the given list without copying it, so later changes to that
            // list show through this view.
            plcLibrary = new System.Collections.ObjectModel.ReadOnlyCollection<PlcLibrary>(plcLibraryList);
        }
    }

    /// <summary>
    /// Plain data holder. TargetId and TargetName are filled only by the registry scan, which uses
    /// them to group and name the libraries.
    /// </summary>
    public class PlcLibrary
    {
        private string nameField;

        private string versionField;

        private string targetId;

        private string targetName;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        public string TargetId
        {
            get
            {
                return targetId;
            }
            set
            {
                targetId = value;
            }
        }

        public string TargetName
        {
            get
            {
                return targetName;
            }
            set
            {
                targetName = value;
            }
        }
    }
}

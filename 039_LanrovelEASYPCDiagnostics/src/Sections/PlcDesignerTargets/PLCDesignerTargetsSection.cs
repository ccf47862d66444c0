/*
 * Collects PLC designer target entries from the registry, sorts them into four fixed groups and
 * stores them in the diagnostics report as XML; it can also rebuild the same groups from a saved
 * report. RetrieveSectionData calls RetrivePlcTargetsData, which reads each subkey under the
 * targets registry path into a Targets object. Each target is marked as existing, missing or a
 * doublet and is put in a group by its name, and the groups are then written out as XML.
 * LoadSectionData reads that XML back into TargetGroup objects. Both paths replace
 * plcTargetGroups, which the control from SectionControl reads through PlcTargetGroups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using Microsoft.Win32;


namespace Lanrovel.EASYPCDiagnostics.Sections.PlcDesignerTargets
{
    /// <summary>
    /// The MEF export registers this class under SectionBase, so it is picked up through
    /// composition as one of the sections.
    /// </summary>
    [Export(typeof(SectionBase))]
    public class PlcDesignerTargetsSection : SectionBase
    {
        
        private IList<TargetGroup> plcTargetGroups;
        /// <summary>
        /// These names define the report XML layout and are shared by writing and reading; changing
        /// one means reports saved with the old name no longer load into that field.
        /// </summary>
        private const string TargetGroupElement = "TargetGroup";
        private const string PlcTargetGroupsElement = "PlcTargetGroups";
        private const string NameAttribute = "Name";
        private const string TargetElement = "Targets";
        private const string SectionName = "PLCDesignerTargets";
        private const string TargetNameElement = "Name";
        private const string TargetIdElement = "TargetId";
        private const string InstallationFolderElement = "InstallationFolder";
        private const string RegistryKeyElement = "RegistryKey";
        private const string SetupVersionElement = "SetupVersion";
        private const string StatusElement = "Status";
        public IList<TargetGroup> PlcTargetGroups => plcTargetGroups;

        private const string PlcDesignerTargetsRegistryPath = "AutomationAlliance\\Targets";
        
        public override string DisplayName => Resources.PlcTargets;
        public override string ReportSectionName => SectionName;
        public override int Index => 50;
        /// <summary>
        /// Every read of this property creates a new control bound to this section.
        /// </summary>
        public override Control SectionControl => new PlcDesignerTargetsControl(this);
         
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            try
            {
                // Progress goes to 25 before the registry read, 50 after it and the one second
                // pause, and 100 once the XML is added; an exception skips the later steps, so
                // progress stops where it failed.
                setProgressAction(25, "");
                RetrivePlcTargetsData();
                Thread.Sleep(1000);
                setProgressAction(50, "");

                //Create plc targets xml output
                var xmlDocument = new XmlDocument();
                // Resulting layout: PLCDesignerTargets holds PlcTargetGroups, with one TargetGroup
                // element per group carrying a Name attribute. Each target is a Targets element
                // with Name, TargetId, InstallationFolder, RegistryKey, SetupVersion and Status
                // children.
                var plcTargetsXml = xmlDocument.CreateElement(SectionName);
                xmlDocument.AppendChild(plcTargetsXml);

                var plcGroupsXml = xmlDocument.CreateElement(PlcTargetGroupsElement);
                plcTargetsXml.AppendChild(plcGroupsXml);
              
                foreach (var plcTargetGroup in PlcTargetGroups)
                {
                    var xmlPlcTargetGroup = xmlDocument.CreateElement(TargetGroupElement);
                    plcGroupsXml.AppendChild(xmlPlcTargetGroup);

                    xmlPlcTargetGroup.SetAttribute(NameAttribute, plcTargetGroup.Name);

                    // Groups with no targets are still written as TargetGroup elements with only
                    // their name, so all four groups appear in the report.
                    if (plcTargetGroup.Targets == null || !plcTargetGroup.Targets.Any()) continue;
                    foreach (var plcTargetSoftware in plcTargetGroup.Targets)
                    {
                        var xmlPlcTargetSoftware = xmlDocument.CreateElement(TargetElement);
                        xmlPlcTargetGroup.AppendChild(xmlPlcTargetSoftware);
                        AppendElement(xmlPlcTargetSoftware, TargetNameElement, plcTargetSoftware.Name);
                        AppendElement(xmlPlcTargetSoftware, TargetIdElement, plcTargetSoftware.TargetId);
                        AppendElement(xmlPlcTargetSoftware, InstallationFolderElement, plcTargetSoftware.InstallationFolder);
                        AppendElement(xmlPlcTargetSoftware, RegistryKeyElement, plcTargetSoftware.RegistryKey);
                        AppendElement(xmlPlcTargetSoftware, SetupVersionElement, plcTargetSoftware.SetupVersion);
                        AppendElement(xmlPlcTargetSoftware, StatusElement, plcTargetSoftware.Status);
                    }
                }
                
                DiagnosticsReport.AddSectionData(plcTargetsXml);
                setProgressAction(100, "");
                
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }


        public override void LoadSectionData()
        {
            // With no section data in the report the method returns and keeps whatever groups were
            // already held.
            var plcTargetsXml = DiagnosticsReport.GetSectionData(SectionName);
            if (plcTargetsXml == null) return;

            var tempPlcTargetGroups = new List<TargetGroup>();

            // GetElementsByTagName searches all descendants, so it finds TargetGroup elements
            // inside PlcTargetGroups and, for each group, the Targets elements nested in it.
            var xmlPlcgroups = plcTargetsXml.GetElementsByTagName(TargetGroupElement);
            foreach (XmlElement xmlPlctargetGroup in xmlPlcgroups)
            {
                try
                {
                    // If a group element lacks the Name attribute the indexer yields null and
                    // reading Value throws; the catch below then drops that group and continues
                    // with the next.
                    var newPlcTargetGroup = new TargetGroup { Name = xmlPlctargetGroup.Attributes?[NameAttribute].Value };

                    var tempPlcTargetsInTargetGroup = new List<Targets>();
                    var xmlPlctargetSoftware = xmlPlctargetGroup.GetElementsByTagName(TargetElement);
                    foreach (XmlElement xmlPlcTargetSoftware in xmlPlctargetSoftware)
                    {


                        // Each field is read by the same element name that RetrieveSectionData
                        // used when writing it.
                        var newPlcTargetSoftware = new Targets
                        {
                            Name = GetValue(xmlPlcTargetSoftware, TargetNameElement),
                            TargetId = GetValue(xmlPlcTargetSoftware, TargetIdElement),
                            InstallationFolder = GetValue(xmlPlcTargetSoftware, InstallationFolderElement),
                            RegistryKey = GetValue(xmlPlcTargetSoftware, RegistryKeyElement),
                            SetupVersion = GetValue(xmlPlcTargetSoftware, SetupVersionElement),
                            Status = GetValue(xmlPlcTargetSoftware, StatusElement)
                        };

                        tempPlcTargetsInTargetGroup.Add(newPlcTargetSoftware);

                    }

                    newPlcTargetGroup.RetrieveTargetsList(tempPlcTargetsInTargetGroup);
                    tempPlcTargetGroups.Add(newPlcTargetGroup);
                }
                catch (Exception exception)
                {
                    EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                }
            }

            // The held list is replaced only after all groups are read, so a partly unreadable
            // report still yields every group that parsed.
            plcTargetGroups = tempPlcTargetGroups;
        }

        private void RetrivePlcTargetsData()
        {
            // Each list gathers one group's targets during the registry scan and is attached to
            // its group only after the scan ends.
            var default9300Targets = new List<Targets>();
            var default9400Targets = new List<Targets>();
            var defaultSoftPlcTargets = new List<Targets>();
            var defaultOtherPlcTargets = new List<Targets>();
            
            try
            {
                // Emptying the held groups first means a missing registry key leaves the section
                // with no groups rather than stale ones.
                if (PlcTargetGroups == null)
                {
                    plcTargetGroups = new List<TargetGroup>();
                }
                else
                {
                    plcTargetGroups.Clear();
                }

                var softwareKey = GetSoftwareRegistryKey(PlcDesignerTargetsRegistryPath);

                // Order matters: the match loop below keeps the last entry found in a name, so a
                // name containing both 9400 and SoftPLC goes to the SoftPLC group.
                var defaultTargets = new[] { "9300", "9400", "SoftPLC", "other" };
                // Holds the target ids already seen in this scan, so only the first subkey with a
                // given id is checked against the file system.
                var checkDuplicate = new Hashtable();

              
                var target9300Group = new TargetGroup("9300");
                var target9400Group = new TargetGroup("9400");
                var softPLCTargetGroup = new TargetGroup("SoftPLC");
                var otherPLCTargetGroup = new TargetGroup("other");

                var targetGroups = new List<TargetGroup>
                {
                    target9300Group,
                    target9400Group,
                    softPLCTargetGroup,
                    otherPLCTargetGroup
                };

                // Registry values that are missing become a dash through the null coalescing reads
                // below.
                string targetId = "-";
                string location = "-";
                var name = "-";
                string setupVersion = "-";
                // A missing targets key returns before any group is attached, leaving the empty
                // list set above.
                if (softwareKey == null) return;

                foreach (var key in softwareKey.GetSubKeyNames())
                {
                    try
                    {
                        var registryKey = softwareKey.OpenSubKey(key);
                        if (registryKey == null) continue;
                        var targets = new Targets();

                        name = EasyPCDiagnosticUtility.ReadRegistryKeyValues(registryKey, "Name") ?? "-";
                        targetId = EasyPCDiagnosticUtility.ReadRegistryKeyValues(registryKey, "Id") ?? "-";
                        location = EasyPCDiagnosticUtility.ReadRegistryKeyValues(registryKey, "Location") ?? "-";
                        setupVersion = EasyPCDiagnosticUtility.ReadRegistryKeyValues(registryKey, "Lanrovel_TargetSetupVersion") ?? "-";

                        var registryPath = registryKey.ToString();
                        string status;
                        // The first subkey with an id gets its status from File.Exists on its
                        // location, and later subkeys with that id are marked as doublets. Subkeys
                        // without an Id all share the dash, so the second of them is a doublet
                        // too.
                        if (!checkDuplicate.Contains(targetId))
                        {
                            checkDuplicate.Add(targetId, targetId);
                            status = !File.Exists(location) ? Resources.TargetFileNotExist : Resources.TargetFileExist;
                        }
                        else
                        {
                            status = Resources.TargetFileDoublet;
                        }


                        targets.Name = name;
                        targets.TargetId = targetId;
                        targets.Status = status;
                        targets.InstallationFolder = location;
                        // Stores the full key path text from RegistryKey.ToString, not just the
                        // subkey name.
                        targets.RegistryKey = registryPath;
                        targets.SetupVersion = setupVersion;

                        var targetFromDefaultTargets = string.Empty;
                        foreach (var defaultTarget in defaultTargets)
                        {
                            // Case-insensitive substring match: a name like "ecs softplc v2"
                            // matches SoftPLC, while "Soft PLC" with a space matches nothing and
                            // falls to the other group.
                            if (name.ToUpperInvariant().Contains(defaultTarget.ToUpperInvariant()))
                            {
                                targetFromDefaultTargets = defaultTarget;
                            }
                        }

                        // Names matching no entry, and names matching only "other", both reach the
                        // other group through default.
                        switch (targetFromDefaultTargets)
                        {
                            case "9300":
                                default9300Targets.Add(targets);
                                // The switch is the last step of the loop body, so continue here
                                // has the same effect as break.
                                continue;
                            case "9400":
                                default9400Targets.Add(targets);
                                continue;
                            case "SoftPLC":
                                defaultSoftPlcTargets.Add(targets);
                                continue;
                            default:
                                defaultOtherPlcTargets.Add(targets);
                                break;
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failing subkey is logged and skipped without stopping the scan.
                        EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);

                    }
                }

                // The four groups always replace the held list in the order 9300, 9400, SoftPLC,
                // other, even when some are empty.
                target9300Group.RetrieveTargetsList(default9300Targets);
                target9400Group.RetrieveTargetsList(default9400Targets);
                softPLCTargetGroup.RetrieveTargetsList(defaultSoftPlcTargets);
                otherPLCTargetGroup.RetrieveTargetsList(defaultOtherPlcTargets);
                this.plcTargetGroups = targetGroups;
            }
            catch (Exception exception)
            {
                // An exception before the final assignment leaves plcTargetGroups as the list
                // emptied at the start.
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }
    }
}

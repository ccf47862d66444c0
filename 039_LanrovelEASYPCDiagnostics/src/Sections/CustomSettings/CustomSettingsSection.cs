namespace Lanrovel.EASYPCDiagnostics.Sections.CustomSettings
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    using Lanrovel.EASYPCDiagnostics.HelperClasses;
    using Lanrovel.EASYPCDiagnostics.Properties;
    using Lanrovel.SystemManagement.Utilities;

    #endregion

    /// <summary>
    /// Section the create the diagnostics report containing all CustomSettings.xml files that lay beneath the directory CommonApplicationData.
    /// </summary>
    [Export(typeof(SectionBase))]
    public class CustomSettingsSection : SectionBase
    {
        #region Constants

        private const string SectionName = "CustomSettings";

        private const string CustomSettingsFileElementName = "CustomSettingsFile";

        private const string PathAttributeName = "Path";

        #endregion

        #region Fields

        /// <summary>
        /// Keyed by full path. Add throws on a duplicate key.
        /// </summary>
        private readonly Dictionary<string, string> settingsFiles = new Dictionary<string, string>();

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the display name of the section.
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.CustomSettingsSectionName; }
        }

        /// <summary>
        /// Gets the section name for the diagnostics report.
        /// Must be a valid XML node name (see also the remarks section).
        /// </summary>
        public override string ReportSectionName
        {
            get { return SectionName; }
        }

        /// <summary>
        /// Gets the index which helps to determine the order of the sections in the end report.
        /// </summary>
        public override int Index
        {
            get { return 115; }
        }

        /// <summary>
        /// Retrieves the the section data.
        /// </summary>
        /// <param name="setProgressAction">The action used to set the progress bar during data acquisition. Usage example: <c>setProgressAction(50, "Half way through
        /// data retrieval")</c> would set the progress bar to 50% and set the text label next to the progress bar to "Half way through
        /// data retrieval".</param>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            this.settingsFiles.Clear();

            try
            {
                var xmlDocument = new XmlDocument();

                var customSettingsSection = xmlDocument.CreateElement(SectionName);

                // The search covers the Lanrovel folder under CommonApplicationData and all of its
                // subfolders.
                var searchDirectory =
                    new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData))
                        .Combine("Lanrovel");

                // If the folder is missing or cannot be read, this throws and the outer catch logs
                // it. AddSectionData is then never called, so the report has no CustomSettings
                // section.
                var customSettingsFiles = searchDirectory.GetFiles("CustomSettings.xml", SearchOption.AllDirectories);

                foreach (var customSettingsFile in customSettingsFiles)
                {
                    try
                    {
                        var settingDocument = new System.Xml.XmlDocument();

                        settingDocument.Load(customSettingsFile.FullName);

                        // Only files whose root element is named CustomSettings are taken. Other
                        // files are skipped without a log entry.
                        if (settingDocument.DocumentElement != null && settingDocument.DocumentElement.Name == SectionName)
                        {
                            var customSettingsFileNode = xmlDocument.CreateElement(CustomSettingsFileElementName);
                            customSettingsSection.AppendChild(customSettingsFileNode);
                            customSettingsFileNode.SetAttribute(PathAttributeName, customSettingsFile.FullName);

                            // The root element itself is not copied, only its content. The Path
                            // attribute records where that content came from.
                            customSettingsFileNode.InnerXml = settingDocument.DocumentElement.InnerXml;

                            // Stores the node's InnerXml rather than the file text, so this
                            // matches what LoadSectionData later reads from the report.
                            this.settingsFiles.Add(customSettingsFile.FullName, customSettingsFileNode.InnerXml);
                        }
                    }
                    catch (Exception ex)
                    {
                        EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }

                this.DiagnosticsReport.AddSectionData(customSettingsSection);
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Loads the section data from the diagnostic report.
        /// </summary>
        public override void LoadSectionData()
        {
            this.settingsFiles.Clear();

            try
            {
                // If GetSectionData yields null, this throws, the catch logs it, and the
                // dictionary stays empty.
                var fileDataNodeList = this.DiagnosticsReport.GetSectionData(SectionName)
                    .SelectNodes(CustomSettingsFileElementName);

                if (fileDataNodeList != null)
                {
                    foreach (var fileDataNode in fileDataNodeList)
                    {
                        var xmlElement = fileDataNode as XmlElement;

                        if (xmlElement != null)
                        {
                            var path = xmlElement.GetAttribute(PathAttributeName);
                            var value = xmlElement.InnerXml;

                            // A duplicate Path throws here and ends the whole loop, so the
                            // remaining entries are not loaded.
                            this.settingsFiles.Add(path, value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// The control displaying the section data.
        /// </summary>
        public override Control SectionControl
        {
            get { return new CustomSettingsControl(this.settingsFiles); }
        }

        #endregion
    }
}

namespace Lanrovel.EASYPCDiagnostics.Sections.Network
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Xml;

    using Lanrovel.EASYPCDiagnostics.HelperClasses;
    using Lanrovel.EASYPCDiagnostics.Properties;
    using Lanrovel.EASYPCDiagnostics.Sections.Network;

    /// <summary>
    /// Section class which contains all information about network
    /// </summary>
    [Export(typeof(SectionBase))]
    public class NetworkSection : SectionBase
    {
        #region Constants
        /// <summary>
        /// Constant stored for current class name
        /// </summary>
        private const string SectionName = "Network";

        /// <summary>
        /// Constant stored for IP configuration node
        /// </summary>
        private const string IPConfigurationElement = "IPConfiguration";

        /// <summary>
        /// Constant stored for routing information node
        /// </summary>
        private const string RoutingInformationElement = "RoutingInformation";
        #endregion Constants

        #region Private fields
        /// <summary>
        /// IPConfiguration data
        /// </summary>
        private string iPConfigurationField;

        /// <summary>
        /// RoutingInformation data
        /// </summary>
        private string routingInformationField;
        #endregion Private fields

        /// <summary>
        /// Gets or sets IP configuration
        /// </summary>
        public string IPConfiguration
        {
            get
            {
                return this.iPConfigurationField;
            }

            set
            {
                this.iPConfigurationField = value;
            }
        }

        /// <summary>
        /// Gets or sets RoutingInformation
        /// </summary>
        public string RoutingInformation
        {
            get
            {
                return this.routingInformationField;
            }

            set
            {
                this.routingInformationField = value;
            }
        }

        /// <summary>
        /// Gets display name of section
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.NetworkSectionName; }
        }

        /// <summary>
        /// Gets the name of the diagnostics xml section
        /// </summary>
        public override string ReportSectionName
        {
            get { return SectionName; }
        }

        /// <summary>
        /// Gets the order of this section
        /// </summary>
        public override int Index
        {
            // This value only matters relative to the other sections' Index values; the log files
            // section uses 110.
            get { return 80; }
        }

        /// <summary>
        /// Retrieves all needed data from the current system and stores it inside the DiagnosticReport
        /// </summary>
        /// <param name="setProgressAction">a delegate of type Action&lt;int, string&gt; which describes the current state</param>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            try
            {
                // ExecuteShellCommand never throws. A failed command gives an empty string, which
                // is still stored and written to the report.
                this.IPConfiguration = ExecuteShellCommand("IPCONFIG", "/all");
                // Progress goes 40, 80, 100 across the three steps, and the message text is always
                // empty.
                setProgressAction(40, string.Empty);

                this.RoutingInformation = ExecuteShellCommand("ROUTE", "PRINT");
                setProgressAction(80, string.Empty);

                // The document only creates the element. The element goes to the report without
                // being appended to doc.
                var doc = new XmlDocument();
                var sectionDataElement = doc.CreateElement(SectionName);

                AppendElement(sectionDataElement, IPConfigurationElement, this.IPConfiguration);
                AppendElement(sectionDataElement, RoutingInformationElement, this.RoutingInformation);

                this.DiagnosticsReport.AddSectionData(sectionDataElement);
                setProgressAction(100, string.Empty);
            }
            catch (Exception ex)
            {
                // An exception here leaves the report without a Network element, but the
                // properties keep any values already assigned.
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Loads the section data out of the current DiagnosticReport
        /// </summary>
        public override void LoadSectionData()
        {
            try
            {
                // Both are reset first, so a report without a Network element shows empty text
                // rather than values from an earlier load or retrieval.
                this.IPConfiguration = string.Empty;
                this.RoutingInformation = string.Empty;

                var sectionDataElement = this.DiagnosticsReport.GetSectionData(SectionName);

                if (sectionDataElement != null)
                {
                    this.IPConfiguration = GetValue(sectionDataElement, IPConfigurationElement);
                    this.RoutingInformation = GetValue(sectionDataElement, RoutingInformationElement);
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Gets the control which shows this section
        /// </summary>
        public override Control SectionControl
        {
            get
            {
                // Every read of this property builds a new control.
                return new NetworkControl(this);
            }
        }

        #region Private methods
        /// <summary>
        /// Executes the given command with arguments.
        /// </summary>
        /// <param name="commandName">The command</param>
        /// <param name="arguments">The arguments</param>
        /// <returns>returns the output stream of the command</returns>
        private static string ExecuteShellCommand(string commandName, string arguments)
        {
            string output = string.Empty;
            try
            {
                // UseShellExecute must be false for RedirectStandardOutput to work. Without a
                // shell, the command name must resolve to an executable on the search path.
                var process = Process.Start(new ProcessStartInfo(commandName, arguments) { CreateNoWindow = true, UseShellExecute = false, RedirectStandardOutput = true });
                if (process != null)
                {
                    // The output is read to the end before WaitForExit, so a child that fills the
                    // output pipe cannot block waiting for a reader.
                    output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }

            return output;
        }
        #endregion Private methods
    }
}

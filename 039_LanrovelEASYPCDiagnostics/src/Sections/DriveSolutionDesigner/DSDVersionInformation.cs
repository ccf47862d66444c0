/*
 * Holds what is known about one DSD version: the registration fields and the names of its data
 * files. It also keeps the report, section name and version that DSDVersionControl passes to
 * Report.OpenFile to fetch a listed file.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.DriveSolutionDesigner
{
    using System.Collections.Generic;

    using Lanrovel.EASYPCDiagnostics.Report;

    internal class DSDVersionInformation
    {
        public DSDVersionInformation(DiagnosticsReport report, string sectionName, string version)
        {
            this.Report = report;
            this.SectionName = sectionName;
            this.Version = version;
        }

        public DiagnosticsReport Report { get; private set; }

        public string SectionName { get; private set; }

        public string Version { get; private set; }

        public void AddFile(string fileName)
        {
            this.files.Add(fileName);
        }

        public void AddFiles(IEnumerable<string> fileNames)
        {
            this.files.AddRange(fileNames);
        }

        public IEnumerable<string> FileNames
        {
            get { return this.files; }
        }

        public string RegistrationName { get; set; }

        public string RegistrationCompany { get; set; }

        public string RegistrationHardwareId { get; set; }

        public string RegistrationCode { get; set; }

        /// <summary>
        /// Names are only appended, with no duplicate check. FileNames returns this same list.
        /// </summary>
        private readonly List<string> files = new List<string>();
    }
}

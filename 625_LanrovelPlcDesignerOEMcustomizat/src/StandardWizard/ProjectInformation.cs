namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    /// <summary>
    /// The project information of a template ("Project Information.txt" or ".export"): the texts that go into
    /// the project's information, the TA identification, and the flags of what the wizard adds ("1" = add).
    /// </summary>
    internal class ProjectInformation
    {
        public string Title { get; set; }
        public string Version { get; set; }
        public string Company { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public string AtPlugin { get; set; }
        public string TaName { get; set; }
        public string TaNumber { get; set; }
        public string TaVersion { get; set; }
        public string TaManufacturer { get; set; }
        public string CiaMotionAxis { get; set; }
        public string MotionAxis { get; set; }
        public string EtherCatMaster { get; set; }
        public string VirtualMasterAxis { get; set; }
        public string DigitalFrequencyOutVersion { get; set; }
        public string I950SystembusSlaves { get; set; }
    }
}

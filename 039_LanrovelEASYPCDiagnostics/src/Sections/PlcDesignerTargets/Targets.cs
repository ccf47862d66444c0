/*
 * Plain data holder for one PLC designer target, with six string properties and no checks. It is
 * filled either from a registry subkey, where missing values are a dash, or from the Targets
 * elements of a saved report. Status holds the exists, not exists or doublet text set during the
 * registry scan, and RegistryKey holds the full key path text.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.PlcDesignerTargets
{
    public class Targets
    {
        private string name;
        private string targetId;
        private string installationFolder;
        private string registryKey;
        private string setupVersion;
        private string status;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }
        public string TargetId
        {
            get { return targetId; }
            set
            {
                targetId = value;
            }
        }
        public string InstallationFolder
        {
            get { return installationFolder; }
            set
            {
                installationFolder = value;
            }
        }
        public string RegistryKey
        {
            get { return registryKey; }
            set
            {
                registryKey = value;
            }
        }
        public string SetupVersion
        {
            get { return setupVersion; }
            set
            {
                setupVersion = value;
            }
        }
        public string Status
        {
            get { return status; }
            set
            {
                status = value;
            }
        }

        
        
    }
}

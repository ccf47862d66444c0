/*
 * Holds the attributes of a TPF General element. The five constructor values come from attributes
 * the reader requires. The reader then sets DisplayNameEngineeringSystem for version 1.1 or
 * BusCategory for other versions, plus the optional SelectedEntryPoint and CommServerProgId, which
 * stay null when their attribute is absent.
 */
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Implementations.TCI.TPF.Elements
{

    internal class TpfGeneral : ITpfGeneral
    {
        public TpfGeneral(
            string currentLanguage,
            string projectRelatedPath, string plcId,
            string plcName, string schemaPath)
        {
            this.CurrentLanguage = currentLanguage;
            this.ProjectRelatedPath = projectRelatedPath;
            this.PlcId = plcId;
            this.PlcName = plcName;
            this.SchemaPath = schemaPath;
        }

        public string CurrentLanguage { get; private set; }
        public string SelectedEntryPoint { get; internal set; }
        public string BusCategory { get; internal set; }
        public string DisplayNameEngineeringSystem { get; internal set; }
        public string CommServerProgId { get; internal set; }
        public string ProjectRelatedPath { get; private set; }
        public string PlcId { get; private set; }
        public string PlcName { get; private set; }
        public string SchemaPath { get; private set; }
    }

}

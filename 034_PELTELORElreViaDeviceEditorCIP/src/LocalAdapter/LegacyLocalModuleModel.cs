/*
 * Local module model in which the module is picked from a list of key/name pairs, and each key
 * maps to its own EDS file. Selecting a module looks up that EDS file and copies its identity into
 * DeviceInformation. Saving writes the selected key into a connector string parameter before the
 * base class saves. IO mappings are copied from the connector's assembly parameters into proxied
 * assemblies of the module's EDS file, resolved through the communication module's EDS file.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    public class LegacyLocalModuleModel : LocalModuleModelBase
    {
        public LegacyLocalModuleModel() { }

        public LegacyLocalModuleModel(LocalAdapterModel adapterModel) : base(adapterModel) { }

        /// <summary>
        /// Derived from the selected key on each read; an unmatched key yields the default pair,
        /// whose Value is null. Setting it always throws, so the EDS file changes only when another
        /// module is selected.
        /// </summary>
        public override CIPEDSFile EdsFile
        {
            get { return _moduleEdsFileList.Find(item => item.Key.Equals(_selectedModule.Key)).Value; }
            internal set
            {
                throw new System.InvalidOperationException();
            }
        }

        public List<KeyValuePair<string, string>> ModuleList { get; set; }

        public KeyValuePair<string, string> SelectedModule
        {
            get { return _selectedModule; }
            set
            {
                // Compared by key only, so a pair with the same key but another display value is
                // ignored and no notification is raised.
                if (_selectedModule.Key != value.Key)
                {
                    _selectedModule = value;
                    var moduleEdsFile = _moduleEdsFileList.Find(item => item.Key.Equals(_selectedModule.Key)).Value;
                    this.LoadDeviceInformation(moduleEdsFile);
                    NotifyPropertyChanged("SelectedModule");
                }
            }
        }

        private KeyValuePair<string, string> _selectedModule;

        public override bool ModuleSelectionVisible
        {
            get { return true; }
        }

        public bool ModuleSelectionEnabled { get; set; }

        private List<KeyValuePair<string, CIPEDSFile>> _moduleEdsFileList;

        /// <summary>
        /// Does nothing without an EDS file or an assembly id. The id comes from the stored
        /// assembly instance or, when parameters were loaded, from the communication module's first
        /// connection with a consuming (input) or producing (output) assembly. Mappings are copied
        /// by position up to the shorter list: 5 proxied parameters and 3 loaded ones update the
        /// first 3.
        /// </summary>
        private void LoadIoMapping(IConnector con, ChannelType type)
        {
            if (EdsFile == null)
                return;

            var assemblyParameters = LoadAssemblyParameters(con, type);
            var assemblyId = ReadAssemblyInstance(type);
            if (!assemblyId.HasValue && assemblyParameters.Any())
                assemblyId = CalculateAssemblyId(type);

            if (!assemblyId.HasValue)
                return;

            foreach (var proxiedAssembly in EdsFile.Assemblies.Values)
            {
                if (proxiedAssembly.Type != AssemblyType.ProxiedAssem)
                    continue;

                var assembly = AdapterModel.CommunicationModule.EDSFile?.ResolveModuleAssembly(proxiedAssembly);
                // Only proxied assemblies whose resolved assembly has the chosen instance receive
                // mappings, and several may match.
                if (assembly != null && assembly.AssemblyInstance == assemblyId)
                {
                    for (var index = 0; index < proxiedAssembly.AssemblyParameters.Count; index++)
                    {
                        if (index >= assemblyParameters.Count)
                            break;

                        proxiedAssembly.AssemblyParameters[index].IoMapping =
                            assemblyParameters[index].IoMapping;
                    }
                }
            }
        }

        private uint? CalculateAssemblyId(ChannelType type)
        {
            switch (type)
            {
                case ChannelType.Input:
                    return AdapterModel.CommunicationModule.EDSFile?.ConnectionManager?.Connections
                        .FirstOrDefault(connection => connection.ConsumingAssembly != null)
                        ?.ConsumingAssembly.AssemblyInstance;
                case ChannelType.Output:
                    return AdapterModel.CommunicationModule.EDSFile?.ConnectionManager?.Connections
                        .FirstOrDefault(connection => connection.ProducingAssembly != null)?.ProducingAssembly
                        .AssemblyInstance;
            }

            return null;
        }

        /// <summary>
        /// A non-empty key is stored wrapped in single quotes, so M1 becomes 'M1'; an empty key
        /// leaves the parameter as it was.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            var set = new CIPParameterSet(con.HostParameterSet as IParameterSet2);
            var key = set.ReadString(1);
            if (!string.IsNullOrEmpty(_selectedModule.Key))
                key.Parameter.Value = string.Format("'{0}'", _selectedModule.Key);
            base.SaveData(con);
        }

        /// <summary>
        /// Skipped when the EDS file has no file or no device section, which leaves the previous
        /// information in place.
        /// </summary>
        private void LoadDeviceInformation(CIPEDSFile edsFile)
        {
            if (!edsFile.HasEDSFile || edsFile.Device == null)
                return;

            this.DeviceInformation.DeviceType = edsFile.Device.ProductType;
            this.DeviceInformation.MajorRevision = edsFile.Device.MajorRevision;
            this.DeviceInformation.MinorRevision = edsFile.Device.MinorRevision;
            this.DeviceInformation.ProductCode = edsFile.Device.ProductCode;
            this.DeviceInformation.ProductName = edsFile.Device.ProductName;
            this.DeviceInformation.VendorId = edsFile.Device.VendorCode;
            this.DeviceInformation.VendorName = edsFile.Device.VendorName;
        }
    }
}

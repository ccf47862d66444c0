/*
 * Models a local adapter's module in the designer. It loads the device identity from a connector,
 * along with the lists of consuming (input) and producing (output) assemblies, tracks which
 * assembly of each kind is selected, and writes the selection back. LoadData sets a loading flag
 * so the selection setters neither copy parameters nor raise the layout-changed flag while state
 * is being filled in; after loading, a changed selection carries the previous assembly's
 * parameters to the new one and marks the layout as changed. GetAssemblyList builds each list from
 * the adapter communication module's EDS connections, or from one generic assembly when there are
 * none, and then pulls the selected assembly's parameters from the connector. UpdateEds rebuilds
 * EdsFile from the two selections at the end of loading and again at the start of SaveData, and
 * SaveData clears the changed flag afterwards.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
    using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
    using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;
    using PELTELOR.ElreVia.DeviceEditorCIP.Resources;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Represents a designer module
    /// </summary>
    public class LocalModuleModel : LocalModuleModelBase
    {
        /// <summary>
        /// Raised by the selection setters outside loading; cleared at the start of LoadData and
        /// after SaveData.
        /// </summary>
        private bool _assemblyLayoutChanged = false;
        private ProxiedAssemblyViewModel _consumingAssembly;
        private ProxiedAssemblyViewModel _producingAssembly;
        /// <summary>
        /// True only while LoadData runs; it suppresses parameter copying and the layout-changed
        /// flag in both selection setters.
        /// </summary>
        private bool _loading = false;

        /// <summary>
        /// After GetAssemblyList runs, the first entry of each list is an empty placeholder built
        /// with a null key and a null assembly.
        /// </summary>
        private List<ProxiedAssemblyViewModel> _consumingAssemblies = new List<ProxiedAssemblyViewModel>();
        private List<ProxiedAssemblyViewModel> _producingAssemblies = new List<ProxiedAssemblyViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalModuleModel"/> class.
        /// </summary>
        public LocalModuleModel()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalModuleModel"/> class.
        /// </summary>
        /// <param name="adapterModel">The adapter model.</param>
        public LocalModuleModel(LocalAdapterModel adapterModel)
            : base(adapterModel)
        {
        }

        /// <summary>
        /// Gets or sets the EDS file.
        /// </summary>
        public override CIPEDSFile EdsFile { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the module selection is visible
        /// </summary>
        public override bool ModuleSelectionVisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [assembly layout changed].
        /// </summary>
        public bool AssemblyLayoutChanged
        {
            get
            {
                return this._assemblyLayoutChanged;
            }
            set
            {
                // Notifies only on an actual change, so several selection changes in a row raise a
                // single notification for true.
                if (this._assemblyLayoutChanged != value)
                {
                    this._assemblyLayoutChanged = value;
                    this.NotifyPropertyChanged("AssemblyLayoutChanged");
                }
            }
        }

        /// <summary>
        /// Converts the proxied assembly.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <returns></returns>
        private ProxiedAssemblyViewModel ConvertToProxiedAssembly(CIPAssembly assembly)
        {
            var result = default(ProxiedAssemblyViewModel);

            // A null source yields an empty entry rather than null, so the caller still gets an
            // object.
            if (assembly == null)
            {
                return new ProxiedAssemblyViewModel(null, null);
            }

            if (assembly.IsGenericAssembly)
            {
                //null gets returned to skip generic base layout assemblies
                return null;
            }

            if (assembly.Type == AssemblyType.ProxyAssem)
            {
                // The proxied instance number comes from the first member reference whose name
                // parses as a proxy assembly key. The new key is the proxied-assembly keyword
                // followed by that number, so a member parsed as 101 gives the keyword plus "101".
                // If no member matches or the list is empty, the result stays null.
                if (assembly.MemberReferenceList != null && assembly.MemberReferenceList.Count > 0)
                {
                    var target = assembly.MemberReferenceList.Find(member => 
                    {
                        AssemblyType type;
                        uint value;
                        bool newAssembly;
                        CIPAssembly.TryParseAssemblyKey(member.Name, out value, out type, out newAssembly);

                        return type == AssemblyType.ProxyAssem;
                    });

                    if (target != null)
                    {
                        uint value;
                        AssemblyType type;
                        bool newAssembly;
                        CIPAssembly.TryParseAssemblyKey(target.Name, out value, out type, out newAssembly);

                        result = new ProxiedAssemblyViewModel($"{AssemblyType.ProxiedAssem.ToKeyWord()}{value}", assembly);
                    }
                }
            }
            else if (assembly.Type == AssemblyType.ProxyAssem)
            {
                result = new ProxiedAssemblyViewModel($"{AssemblyType.ProxiedAssem.ToKeyWord()}{assembly.AssemblyInstance}", assembly);
            }

            // Null for generic assemblies and for assemblies without a matching member;
            // GetAssembliesFromEds leaves such assemblies out of the list.
            return result;
        }

        /// <summary>
        /// Gets or sets the consuming assembly.
        /// </summary>
        public ProxiedAssemblyViewModel ConsumingAssembly
        {
            get
            {
                return this._consumingAssembly;
            }
            set
            {
                // Reference comparison: assigning the same object again does nothing and sends no
                // notification.
                if (value != this._consumingAssembly)
                {
                    if (!this._loading)
                    {
                        // Outside loading, switching from a selection that has a proxy assembly to
                        // another entry replaces the new assembly's parameter list with the old
                        // one's, so parameters from the previous layout carry over. If the new
                        // entry has no proxy assembly, nothing is copied.
                        if ((this._consumingAssembly?.ProxyAssembly != null) && (value != null))
                        {
                            value.ProxyAssembly?.AssemblyParameters.Clear();
                            value.ProxyAssembly?.AssemblyParameters.AddRange(this._consumingAssembly.ProxyAssembly.AssemblyParameters);
                        }
                    }

                    this._consumingAssembly = value;
                    this.NotifyPropertyChanged("ConsumingAssembly");
                    // The flag is raised after the field is set and notified, so listeners on
                    // AssemblyLayoutChanged already see the new selection.
                    if (!this._loading)
                    {
                        this.AssemblyLayoutChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the consuming assemblies.
        /// </summary>
        public List<ProxiedAssemblyViewModel> ConsumingAssemblies
        {
            get
            {
                return this._consumingAssemblies;
            }
            set
            {
                // Replacing the list leaves ConsumingAssembly untouched, so the current selection
                // may not be an item of the new list.
                if (value != this._consumingAssemblies)
                {
                    this._consumingAssemblies = value;
                    this.NotifyPropertyChanged("ConsumingAssemblies");
                }
            }
        }

        /// <summary>
        /// Gets or sets the producing assembly.
        /// </summary>
        public ProxiedAssemblyViewModel ProducingAssembly
        {
            get
            {
                return this._producingAssembly;
            }
            set
            {
                if (value != this._producingAssembly)
                {
                    if (!this._loading)
                    {
                        // Same carry-over rule as ConsumingAssembly, applied to the output side.
                        if ((this._producingAssembly?.ProxyAssembly != null) && (value != null))
                        {
                            value.ProxyAssembly?.AssemblyParameters.Clear();
                            value.ProxyAssembly?.AssemblyParameters.AddRange(this._producingAssembly.ProxyAssembly.AssemblyParameters);
                        }
                    }

                    this._producingAssembly = value;
                    this.NotifyPropertyChanged("ProducingAssembly");
                    if (!this._loading)
                    {
                        this.AssemblyLayoutChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the producing assemblies.
        /// </summary>
        public List<ProxiedAssemblyViewModel> ProducingAssemblies
        {
            get
            {
                return this._producingAssemblies;
            }
            set
            {
                if (value != this._producingAssemblies)
                {
                    this._producingAssemblies = value;
                    this.NotifyPropertyChanged("ProducingAssemblies");
                }
            }
        }

        /// <summary>
        /// Updates the EDS contents based on data from the file model
        /// </summary>
        void UpdateEds()
        {
            // A fresh file is created on every call, so EdsFile holds only the zero, one or two
            // selected proxy assemblies and earlier content is dropped. The consuming assembly is
            // added before the producing one, each keyed by its AssemblyKey.
            this.EdsFile = new CIPEDSFile();

            this.EdsFile.Assemblies.Clear();
            if (this.ConsumingAssembly?.ProxyAssembly != null)
            {
                this.EdsFile.Assemblies.Add(this.ConsumingAssembly.ProxyAssembly.AssemblyKey, this.ConsumingAssembly.ProxyAssembly);
            }
            if (this.ProducingAssembly?.ProxyAssembly != null)
            {
                this.EdsFile.Assemblies.Add(this.ProducingAssembly.ProxyAssembly.AssemblyKey, this.ProducingAssembly.ProxyAssembly);
            }
        }

        /// <summary>
        /// Loads the data from the specified connector.
        /// </summary>
        /// <param name="con">The connector.</param>
        public override void LoadData(IConnector con)
        {
            // An exception stops loading at the failing step and is swallowed. Later steps, such
            // as the producing side or UpdateEds, do not run, while earlier ones stay applied; the
            // finally block still resets the loading flag.
            try
            {
                this._loading = true;
                // The setter of this property does not check the loading flag, so this assignment
                // clears any pending change.
                this.AssemblyLayoutChanged = false;
                base.LoadData(con);
                this.LoadDeviceInformationFromConnector(con);

                // The Input channel fills the consuming side and the Output channel the producing
                // side. Each list is assigned before its selection, and the loading flag keeps
                // these selections from copying parameters or marking a change.
                this.ConsumingAssemblies = this.GetAssemblyList(con, ChannelType.Input, out var consumingAssembly);
                this.ConsumingAssembly = consumingAssembly;

                this.ProducingAssemblies = this.GetAssemblyList(con, ChannelType.Output, out var producingAssembly);
                this.ProducingAssembly = producingAssembly;

                this.UpdateEds();
            }
            catch(Exception)
            {
                //move on
            }
            finally
            {
                this._loading = false;
            }
        }
        /// <summary>
        /// Sets the initial assemblies based on loaded connector information from the local adapter device
        /// </summary>
        public void SetInitialAssemblies()
        {
            // Defaults are chosen only when the device reports no assembly instance for either
            // channel. If either channel has one, both selections stay as LoadData left them.
            var consumingAssemblyId = this.ReadAssemblyInstance(ChannelType.Input);
            var producingAssemblyId = this.ReadAssemblyInstance(ChannelType.Output);

            if (!consumingAssemblyId.HasValue && !producingAssemblyId.HasValue)
            {
                // Entries without a proxy assembly are skipped. Because this runs outside loading,
                // each assignment copies parameters from the previous selection and raises
                // AssemblyLayoutChanged.
                var consumingDefaultAssembly = this.ConsumingAssemblies.FirstOrDefault(assembly => assembly.ProxyAssembly != null);
                if (consumingDefaultAssembly != null)
                {
                    this.ConsumingAssembly = consumingDefaultAssembly;
                }
                var producingDefaultAssembly = this.ProducingAssemblies.FirstOrDefault(assembly => assembly.ProxyAssembly != null);
                if (producingDefaultAssembly != null)
                {
                    this.ProducingAssembly = producingDefaultAssembly;
                }
            }
        }

        /// <summary>
        /// Gets the assembly list.
        /// </summary>
        /// <param name="con">The con.</param>
        /// <param name="type">The type.</param>
        /// <param name="selectedAssembly">The selected assembly.</param>
        /// <returns></returns>
        private List<ProxiedAssemblyViewModel> GetAssemblyList(IConnector con, ChannelType type, out ProxiedAssemblyViewModel selectedAssembly)
        {
            var assemblies = new List<ProxiedAssemblyViewModel>();
            // The instance configured on the device for this channel; it may be null.
            var assemblyId = this.ReadAssemblyInstance(type);

            // Without connection definitions in the adapter's EDS, the list holds one generic
            // assembly named "Unknown" for the configured instance. A null instance gives instance
            // 0 and a key made of the keyword alone, because a null uint? interpolates as an empty
            // string.
            if ((this.AdapterModel?.CommunicationModule?.EDSFile?.ConnectionManager?.Connections == null))
            {
                selectedAssembly = new ProxiedAssemblyViewModel($"{AssemblyType.ProxiedAssem.ToKeyWord()}{assemblyId}", CIPAssembly.CreateGenericAssembly(assemblyId ?? 0, 0, "Unknown"));

                assemblies.Add(selectedAssembly);
            }
            else
            {
                assemblies = this.GetAssembliesFromEds(assemblyId, type, out selectedAssembly);
            }

            // If no EDS entry matched the configured instance, the first listed assembly becomes
            // the selection; it is null only when the list is empty.
            selectedAssembly = selectedAssembly ?? (assemblies.Any() ? assemblies[0] : null);
            // The placeholder is inserted after the fallback above, so it is offered first in the
            // list but never picked as the default selection.
            assemblies.Insert(0, new ProxiedAssemblyViewModel(null, null));
            // The connector's parameters go into whichever assembly was selected, including a
            // fallback selection.
            LoadAssemblyMembers(con, type, selectedAssembly);

            return assemblies;
        }

        private List<ProxiedAssemblyViewModel> GetAssembliesFromEds(uint? assemblyId, ChannelType type, out ProxiedAssemblyViewModel selectedAssembly)
        {
            var assemblies = new List<ProxiedAssemblyViewModel>();
            selectedAssembly = null;
            // Tracks instances already seen. The first connection that references an instance
            // decides its entry, and an instance is marked seen even when conversion returns null,
            // so later connections with the same instance are not tried. For example, consuming
            // instances 100, 100 and 150 with assemblyId 150 give at most two entries and select
            // the one for 150.
            var definedConnections = new HashSet<uint>();
            foreach (var connection in this.AdapterModel.CommunicationModule.EDSFile.ConnectionManager.Connections)
            {
                // The channel type picks the side of each connection: Input reads the consuming
                // assembly and Output the producing one.
                var assembly = type == ChannelType.Input ? connection.ConsumingAssembly : connection.ProducingAssembly;
                if ((assembly == null) || !assembly.AssemblyInstance.HasValue)
                {
                    continue;
                }

                if (!definedConnections.Contains(assembly.AssemblyInstance.Value))
                {
                    definedConnections.Add(assembly.AssemblyInstance.Value);
                    var newAssembly = this.ConvertToProxiedAssembly(assembly);
                    if (newAssembly != null)
                    {
                        assemblies.Add(newAssembly);
                        if (assemblyId != null && assembly.AssemblyInstance.Value == assemblyId.Value)
                        {
                            selectedAssembly = newAssembly;
                        }
                    }
                }
            }

            return assemblies;
        }

        /// <summary>
        /// Loads the assembly members.
        /// </summary>
        /// <param name="con">The connector.</param>
        /// <param name="type">The channel type.</param>
        /// <param name="selectedAssembly">The selected assembly.</param>
        private static void LoadAssemblyMembers(IConnector con, ChannelType type, ProxiedAssemblyViewModel selectedAssembly)
        {
            var assemblyParams = LocalModuleModelBase.LoadAssemblyParameters(con, type);

            // When the connector supplies no parameters, the selected assembly keeps the
            // parameters it already had.
            if (!assemblyParams.Any())
            {
                return;
            }

            if (selectedAssembly?.ProxyAssembly != null)
            {
                // Otherwise the connector's list replaces the existing parameters completely.
                selectedAssembly.ProxyAssembly.AssemblyParameters.Clear();
                selectedAssembly.ProxyAssembly.AssemblyParameters.AddRange(assemblyParams);
            }
        }

        /// <summary>
        /// Saves the data to the specified connector.
        /// </summary>
        /// <param name="con">The connector.</param>
        public override void SaveData(IConnector con)
        {
            // The EDS is rebuilt from the current selections before the base save runs. The flag
            // is cleared only after base.SaveData returns, so an exception there leaves it set.
            this.UpdateEds();

            base.SaveData(con);

            this.AssemblyLayoutChanged = false;
        }

        private void LoadDeviceInformationFromConnector(IConnector con)
        {
            // The `as` cast yields null when the host parameter set does not implement
            // IParameterSet2.
            var set = new CIPParameterSet(con.HostParameterSet as IParameterSet2);
            var parameter = set.ReadStruct(2L);
            // If the structure is absent, DeviceInformation and the read-only flags keep their
            // previous values.
            if (!parameter.Exists)
            {
                return;
            }

            // Each identity field is read together with its access right; a field that is not
            // writable is marked read-only for the editor.
            DeviceInformation.VendorName = (string)parameter.ReadString("VendorName");
            this.VendorNameReadOnly = !parameter.GetAccessRight("VendorName", false).IsWritable();

            DeviceInformation.VendorId = parameter.ReadNumber<ushort>("VendorID");
            this.VendorIdReadonly = !parameter.GetAccessRight("VendorID", false).IsWritable();

            DeviceInformation.ProductName = (string)parameter.ReadString("ProductName");
            this.ProductNameReadOnly = !parameter.GetAccessRight("ProductName", false).IsWritable();

            DeviceInformation.ProductCode = parameter.ReadNumber<ushort>("ProductCode");
            this.ProductCodeReadOnly = !parameter.GetAccessRight("ProductCode", false).IsWritable();

            DeviceInformation.MajorRevision = parameter.ReadNumber<ushort>("MajorRevision");
            this.MajorRevisionReadOnly = !parameter.GetAccessRight("MajorRevision", false).IsWritable();

            DeviceInformation.MinorRevision = parameter.ReadNumber<ushort>("MinorRevision");
            this.MinorRevisionReadOnly = !parameter.GetAccessRight("MinorRevision", false).IsWritable();
        }
    }
}

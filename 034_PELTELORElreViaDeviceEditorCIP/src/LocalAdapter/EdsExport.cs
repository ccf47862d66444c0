/*
 * Builds a device description file for a local EtherNet/IP adapter from the adapter's own
 * description file and its configured modules, then either saves it where the user chooses or
 * installs it into the device repository. Export opens the same source file twice: as an EDSEditor
 * for the raw sections and as a CIPEDSFile for the parsed model. It merges the modules' proxied
 * assemblies into the parsed model and trims and prepares the connections. It then rewrites the
 * File, Device, Params, Assembly and Connection Manager sections from that model and drops the
 * Modular section. InstallDevice exports to a temporary folder and installs the result. Through
 * repository event handlers attached only for that call, it collects project devices matching the
 * new description and offers to replace them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using PELTELOR.ElreVia.DeviceEditorCIP.UpdateDevice;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using Application = System.Windows.Forms.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using IWin32Window = System.Windows.Forms.IWin32Window;
using Path = System.IO.Path;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    public class EdsExport
    {
        /// <summary>
        /// Loaded from the connector in the constructor; set to null when loading fails, which
        /// makes Export return false without writing.
        /// </summary>
        private readonly LocalAdapterModel _model;
        /// <summary>
        /// Parsed model of the adapter's source description file; each Export call creates it anew,
        /// and the generation steps change it in place.
        /// </summary>
        private CIPEDSFile _eds;
        private readonly IDeviceObject _device;
        /// <summary>
        /// Starts true, so the overwrite prompt can only appear after InstallDevice clears it; the
        /// handler sets it again once the prompt has been shown.
        /// </summary>
        private bool _bOverwritePromptShown = true;
        /// <summary>
        /// Null until InstallDevice creates it; the installed handler fills it with devices to
        /// offer for replacement.
        /// </summary>
        private LList<UpdateInformation> _updateInfos;
        /// <summary>
        /// Set when the user declines the overwrite; once set, each later updating event handled
        /// here is cancelled.
        /// </summary>
        private bool _bCancel;

        #region Constructors
        public EdsExport(IConnector adapterConnector, IDeviceObject device)
        {
            _device = device;
            _model = new LocalAdapterModel();

            try
            {
                // A load failure is reported here rather than thrown, so the object is still
                // constructed.
                _model.LoadData(adapterConnector);
            }
            catch (Exception ex)
            {
                _model = null;
                APEnvironment.MessageService.Error(string.Format(Strings.ErrorExportEDS, ex.Message), "ErrorExportEDS");
            }

        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Stamps the description text and the creation and modification date and time with the
        /// current local time, as month-day-year and a 24-hour clock. SetSectionEntry creates the
        /// section and entries when they are missing.
        /// </summary>
        private static void UpdateFileSection(EDSEditor editor)
        {
            string section = "File";

            DateTime currentDateTime = DateTime.Now;
            editor.SetSectionEntry(section, "DescText", "\"" + Application.ProductName + " EtherNet/IP Adapter\"");
            editor.SetSectionEntry(section, "CreateDate", currentDateTime.ToString("MM-dd-yyyy"));
            editor.SetSectionEntry(section, "CreateTime", currentDateTime.ToString("HH:mm:ss"));
            editor.SetSectionEntry(section, "ModDate", currentDateTime.ToString("MM-dd-yyyy"));
            editor.SetSectionEntry(section, "ModTime", currentDateTime.ToString("HH:mm:ss"));
        }

        /// <summary>
        /// Copies identity values from the model; text values are wrapped in double quotes, while
        /// numbers are written bare.
        /// </summary>
        private void UpdateDeviceSection(EDSEditor editor)
        {
            const string section = "Device";

            editor.SetSectionEntry(section, "VendCode", _model.VendorID.ToString());
            editor.SetSectionEntry(section, "VendName", "\"" + _model.VendorName + "\"");
            editor.SetSectionEntry(section, "ProdType", _model.DeviceType.ToString());
            editor.SetSectionEntry(section, "ProdCode", _model.ProductCode.ToString());
            editor.SetSectionEntry(section, "MajRev", _model.MajorRevision.ToString());
            editor.SetSectionEntry(section, "MinRev", _model.MinorRevision.ToString());
            editor.SetSectionEntry(section, "ProdName", "\"" + _model.ProductName + "\"");
        }

        /// <summary>
        /// Rebuilds the section from the parsed model. ReplaceSection only swaps an existing
        /// section, so a source file without a Params section gets none.
        /// </summary>
        private void UpdateParamSection(EDSEditor editor)
        {
            const string paramSection = "Params";

            Section section = new Section { Name = paramSection };
            section.AddContent(_eds.GetParameterSectionContent());

            editor.ReplaceSection(paramSection, section);
        }

        /// <summary>
        /// As with Params, this section is written only if the source file already has an Assembly
        /// section.
        /// </summary>
        private void UpdateAssemblySection(EDSEditor editor)
        {
            const string assemblySection = "Assembly";

            Section section = new Section { Name = assemblySection };
            section.AddContent(_eds.GetAssemblySectionContent());

            editor.ReplaceSection(assemblySection, section);
        }

        private void UpdateConnectionManagerSection(EDSEditor editor)
        {
            const string connectionManagerSection = "Connection Manager";

            Section section = new Section {Name = connectionManagerSection};
            CIPEDSFile.ConnectionManagerSection conSectionEds = _eds.ConnectionManager;

            // For each source connection, the first model connection with the same default path
            // string decides the outcome. With an empty tag, the source connection is left as it
            // is; otherwise its path and tag are taken from the model.
            if (conSectionEds.Connections.Count > 0)
            {
                foreach (EthernetIpConnection conEds in conSectionEds.Connections)
                {
                    foreach (EthernetIpConnection con in _model.CommunicationModule.Connections)
                    {
                        // if the same connection is configured and has a connection tag...
                        if (conEds.DefaultEdsPath.ToString() == con.DefaultEdsPath.ToString())
                        {
                            if (string.IsNullOrEmpty(con.ConnectionTag))
                            {
                                break;
                            }
                            // ...update the connection tag in connection manager section
                            conEds.ConnectionPath = con.ConnectionPath;
                            conEds.ConnectionTag = con.ConnectionTag;
                            break;
                        }
                    }
                }
            }

            section.AddContent(conSectionEds.GetSectionContent());
            editor.ReplaceSection(connectionManagerSection, section);
        }

        /// <summary>
        /// Pads after one proxied assembly so that the next one starts on a byte boundary. The bit
        /// size is summed over this assembly's own parameters only, while the padding goes onto the
        /// shared list, and nothing is appended while that list is empty.
        /// </summary>
        private void FillModuleAssembly(CIPAssembly assembly, List<AssemblyParameter> paramList)
        {
            int size = 0;
            foreach (AssemblyParameter ap in assembly.AssemblyParameters)
            {
                size += ap.AssemblyBitSize;
            }

            if (paramList.Count > 0)
            {
                // Bits missing to the next multiple of eight: 3 bits give 7 - (10 % 8) = 5, 8 bits
                // give 0 and 9 bits give 7.
                int fillSize = (7 - ((size + 7) % 8));
                if (fillSize > 0)
                {
                    paramList.AddGenericParameters(string.Empty, fillSize, true);
                }
            }
        }

        /// <summary>
        /// Merges the proxied assemblies of all modules into the adapter assemblies with the same
        /// instance number and numbers their parameters into free parameter instances. It then
        /// keeps only non-empty main assemblies and lets each connection refresh its data from the
        /// result.
        /// </summary>
        private void GenerateAssemblies(List<LocalModuleModelBase> modules)
        {
            List<CIPAssembly> proxyAssemblies = new List<CIPAssembly>();
            foreach (LocalModuleModelBase module in modules)
            {
                // Each module's proxied assemblies are cloned with help texts filled in, and the
                // merge works on these clones.
                List<CIPAssembly> editedModuleAssems = module.EdsFile.Assemblies.Where(item => item.Value.Type == AssemblyType.ProxiedAssem).Select(item => item.Value).Select(assem => CreateClonedProxyAssembly(assem, module)).ToList();
                proxyAssemblies.AddRange(editedModuleAssems);
            }

            IEnumerable<IGrouping<uint?, CIPAssembly>> instanceGroup = from assem in proxyAssemblies
                                                                       group assem by assem.AssemblyInstance;

            foreach (IGrouping<uint?, CIPAssembly> group in instanceGroup)
            {
                // Proxied assemblies without an instance number are not merged anywhere.
                if (group.Key.HasValue)
                {
                    CIPAssembly edsAssembly = null;
                    List<AssemblyParameter> allAssemblyParameters = new List<AssemblyParameter>();
                    foreach (CIPAssembly proxyAssem in group)
                    {
                        // The target adapter assembly is resolved from the first assembly of the
                        // group only.
                        if (edsAssembly == null)
                        {
                            edsAssembly = _eds.ResolveModuleAssembly(proxyAssem);
                        }

                        allAssemblyParameters.AddRange(proxyAssem.AssemblyParameters);
                        // Padding is requested after each module's parameters, so each module's
                        // block ends on a byte boundary.
                        FillModuleAssembly(proxyAssem, allAssemblyParameters);
                    }

                    // Numbering starts at 1 and skips any instance already used in the parsed
                    // model; generic parameters get no instance and are not added to the parameter
                    // list.
                    HashSet<uint> existingParameterInstances = _eds.GetParameterInstanceIds();
                    uint freeInstanceId = 1;
                    foreach (AssemblyParameter param in allAssemblyParameters.Where(param => !param.IsGenericParameter))
                    {
                        freeInstanceId = GetNextFreeInstanceId(existingParameterInstances, freeInstanceId);
                        param.ParameterInstance = freeInstanceId;

                        // Parameters are keyed by their lower-cased key.
                        _eds.Parameters.Add(param.ParamKey.ToLowerInvariant(), param);
                        existingParameterInstances.Add(freeInstanceId);
                        freeInstanceId++;
                    }

                    // If the adapter assembly could not be resolved, the collected parameters are
                    // not applied.
                    edsAssembly?.SetAssemblyParameters(allAssemblyParameters);
                }
            }

            // Only main assemblies with a non-zero size remain, so proxied and empty assemblies
            // are left out of the written file.
            _eds.Assemblies = _eds.Assemblies.Where(assem => assem.Value.Type == AssemblyType.MainAssem && assem.Value.Size > 0).ToDictionary(item => item.Key, item => item.Value);

            _eds.ConnectionManager.Connections.ForEach(connection => connection.UpdateDataFromEds());
        }

        /// <summary>
        /// Returns the first value at or above instanceId that is not in the set. With {1, 2, 4}
        /// and a start of 1 it returns 3; after 3 is added and the caller steps to 4, the next call
        /// returns 5.
        /// </summary>
        private static uint GetNextFreeInstanceId(HashSet<uint> hsParamIds, uint instanceId)
        {
            while (hsParamIds.Contains(instanceId))
            {
                instanceId++;
            }
            return instanceId;
        }

        /// <summary>
        /// Copies a proxied assembly and its parameters; a parameter without help text borrows the
        /// description of the module's host parameter for that channel. The channel number is 10000
        /// plus the parameter's position for input assemblies and 20000 plus it for output ones, so
        /// the third parameter of an input assembly looks up 10002. Other channel types look up 0.
        /// </summary>
        private CIPAssembly CreateClonedProxyAssembly(CIPAssembly assem, LocalModuleModelBase module)
        {
            CIPAssembly clonedAssembly = assem.Clone() as CIPAssembly;
            List<AssemblyParameter> assemParams = new List<AssemblyParameter>();

            CIPAssembly edsAssem = _eds.ResolveModuleAssembly(assem);
            ChannelType type = _eds.GetAssemblyChannelType(edsAssem);

            foreach (AssemblyParameter assemParam in assem.AssemblyParameters)
            {
                AssemblyParameter clonedAssemParam = new AssemblyParameter(assemParam);
                if (string.IsNullOrEmpty(clonedAssemParam.HelpString))
                {
                    long channelNumber = 0;
                    switch (type)
                    {
                        case ChannelType.Input:
                            channelNumber = 10000 + assem.AssemblyParameters.IndexOf(assemParam);
                            break;
                        case ChannelType.Output:
                            channelNumber = 20000 + assem.AssemblyParameters.IndexOf(assemParam);
                            break;
                    }

                    // A missing host parameter leaves an empty help text.
                    IParameter parameter = module.Connector.HostParameterSet.GetParameter(channelNumber);
                    clonedAssemParam.HelpString = parameter?.Description ?? string.Empty;
                }
                assemParams.Add(clonedAssemParam);
            }
            // If the clone is not a CIPAssembly, null is returned and the collected parameters are
            // discarded.
            if (clonedAssembly != null)
            {
                clonedAssembly.AssemblyParameters = assemParams;
            }
            return clonedAssembly;
        }

        /// <summary>
        /// Asks for a target path and exports there behind a progress operation that is finished
        /// whether or not the export throws.
        /// </summary>
        internal void ExportEdsFile()
        {
            using (SaveFileDialog sdExportEDS = new SaveFileDialog())
            {
                sdExportEDS.DefaultExt = ".eds";
                sdExportEDS.Filter = Strings.EthernetIPDeviceDescriptionConverter_Filter;
                sdExportEDS.FileName = "EnipAdapter";
                if (!string.IsNullOrEmpty(_model.ProductName))
                {
                    // Invalid file name characters are replaced by underscores, so "A/B" becomes
                    // "A_B"; without a product name the suggestion stays "EnipAdapter".
                    sdExportEDS.FileName = string.Join("_", _model.ProductName.Split(Path.GetInvalidFileNameChars()));
                }

                if (sdExportEDS.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    IProgressCallback pc = APEnvironment.Engine.StartLengthyOperation();
                    try
                    {
                        pc.NextTask(Strings.ExportEDSLengthyOperationName, -1, string.Empty);
                        Export(sdExportEDS.FileName);
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(string.Format(Strings.ErrorExportEDS, ex.Message), "ErrorExportEDS");
                    }
                    finally
                    {
                        pc.Finish();
                    }
                }
            }
        }

        /// <summary>
        /// Handlers are attached before exporting so that the repository events raised while the
        /// file installs reach them. The finally block detaches them and deletes the temporary
        /// folder on every path. An empty product name yields a file named just ".eds".
        /// </summary>
        internal void InstallDevice()
        {
            string strTempFolder = string.Empty;
            try
            {
                _bOverwritePromptShown = false;
                _updateInfos = new LList<UpdateInformation>();

                APEnvironment.DeviceRepository7.DescriptionUpdating +=
                    OnDeviceDescriptionUpdating;
                APEnvironment.DeviceRepository7.DescriptionInstalled +=
                    OnDeviceDescriptionInstalledOrUpdated;
                APEnvironment.DeviceRepository7.DescriptionUpdated +=
                    OnDeviceDescriptionInstalledOrUpdated;

                string productName = _model.ProductName;
                if (!string.IsNullOrEmpty(productName))
                {
                    productName = string.Join("_", productName.Split(Path.GetInvalidFileNameChars()));
                }

                // The temporary folder is named after the device object's guid.
                strTempFolder = APEnvironment.Engine.TemporaryFileService.GetTempFolder(_device.MetaObject.ObjectGuid.ToString());
                string fileName = Path.Combine(strTempFolder, productName + ".eds");
                if (Export(fileName))
                {
                    DeviceRepositoryHelper.InstallDevice(fileName);
                }

                // Filled by OnDeviceDescriptionInstalledOrUpdated during installation; the dialog
                // is shown only when some matching device was found.
                if (_updateInfos.Count > 0)
                {
                    using (UpdateDeviceForm updateDeviceForm = new UpdateDeviceForm())
                    {
                        updateDeviceForm.UpdateInfo = _updateInfos;
                        updateDeviceForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        if ((updateDeviceForm.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK) &&
                            (updateDeviceForm.UpdateInfo.Count > 0))
                        {
                            IProgressCallback pc = null;
                            try
                            {
                                pc = APEnvironment.Engine.StartLengthyOperation();

                                // Only entries the user left marked for update are replaced. Each
                                // goes through a batch command given project handle, target type,
                                // id, version and object guid in that order, and nothing happens
                                // when the command cannot be created.
                                foreach (UpdateInformation updateInfo in updateDeviceForm.UpdateInfo)
                                {
                                    if (updateInfo.UpdateDevice)
                                    {
                                        IStandardCommand cmdReplaceEx = APEnvironment.TryCreateReplaceDeviceCmd();
                                        if (cmdReplaceEx != null)
                                        {
                                            string[] command = {
                                                updateInfo.DeviceStub.ProjectHandle.ToString(),
                                                updateInfo.DestinationDevDesc.Type.ToString(),
                                                updateInfo.DestinationDevDesc.Id,
                                                updateInfo.DestinationDevDesc.Version,
                                                updateInfo.DeviceStub.ObjectGuid.ToString()
                                            };
                                            cmdReplaceEx.ExecuteBatch(command);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                pc?.Finish();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                APEnvironment.DeviceRepository7.DescriptionUpdating -=
                    OnDeviceDescriptionUpdating;
                APEnvironment.DeviceRepository7.DescriptionInstalled -=
                    OnDeviceDescriptionInstalledOrUpdated;
                APEnvironment.DeviceRepository7.DescriptionUpdated -=
                    OnDeviceDescriptionInstalledOrUpdated;

                if (!string.IsNullOrEmpty(strTempFolder) && System.IO.Directory.Exists(strTempFolder))
                {
                    System.IO.Directory.Delete(strTempFolder, true);
                }
            }
        }

        /// <summary>
        /// Runs after GenerateAssemblies, because pruning and the size checks read the merged
        /// assemblies. Any connection failing its size check stops the export with an exception
        /// that Export reports.
        /// </summary>
        private void GenerateConnections(List<LocalModuleModelBase> modules)
        {
            RemoveUnusedConnections(modules.Count > 0);

            foreach (EthernetIpConnection connection in _eds.ConnectionManager.Connections)
            {
                PrepareConnection(connection, modules.Count > 0);
                if (!connection.CheckConnectionSizes())
                {
                    int totalOtSize = connection.ConsumingAssembly?.Size ?? (int)connection.OtSize;
                    int totalToSize = connection.ProducingAssembly?.Size ?? (int)connection.ToSize;
                    // The message receives the connection name, the producing size with 65533 and
                    // the consuming size with 65429, in that order.
                    throw new ArgumentException(string.Format(Strings.ErrorMaximalIOSizeExceeded, connection.ConnectionName, totalToSize, 65533, totalOtSize, 65429));
                }
            }
        }

        /// <summary>
        /// Copies configured sizes from the model's connections by position, stopping at the
        /// shorter list, then removes connections that have nothing to carry.
        /// </summary>
        private void RemoveUnusedConnections(bool hasModules)
        {
            for (int i = 0; i < _eds.ConnectionManager.Connections.Count; i++)
            {
                if (i >= _model.CommunicationModule.Connections.Count)
                {
                    break;
                }
                EthernetIpConnection connectionSrc = _eds.ConnectionManager.Connections[i];
                EthernetIpConnection modelConnection = _model.CommunicationModule.Connections[i];
                connectionSrc.TargetConfigSize = modelConnection.TargetConfigSize;
                connectionSrc.OtSize = modelConnection.OtSize;
                connectionSrc.ToSize = modelConnection.ToSize;
            }

            _eds.ConnectionManager.Connections.RemoveAll(con =>
            {
                // Without modules, a connection is dropped only when both of its sizes are zero.
                if (!hasModules)
                {
                    return ((con.OtSize == 0) && (con.ToSize == 0));
                }
                // With modules, owner connections need a non-empty consuming assembly, and
                // listen-only or input-only ones need a non-empty producing assembly; other types
                // are kept.
                switch (con.EdsConnectionApplicationType)
                {
                    case ApplicationType.EXCLUSIVEOWNER:
                    case ApplicationType.REDUNDANTOWNER:
                        return ((con.ConsumingAssembly == null) || (con.ConsumingAssembly.Size == 0));
                    case ApplicationType.LISTENONLY:
                    case ApplicationType.INPUTONLY:
                        return ((con.ProducingAssembly == null) || (con.ProducingAssembly.Size == 0));
                    default:
                        return false;
                }
            });
        }

        /// <summary>
        /// Points each direction's format at its assembly key only when that assembly exists in the
        /// parsed model and is non-empty. The size-valid flag is set exactly when no format is
        /// given. Config assemblies of size zero are detached and their sizes zeroed.
        /// </summary>
        private void PrepareConnection(EthernetIpConnection connection, bool hasModules)
        {
            if (connection.ConsumingAssembly?.AssemblyKey != null && _eds.GetAssembly(connection.ConsumingAssembly.AssemblyKey) != null && connection.ConsumingAssembly.Size > 0)
            {
                connection.OtFormat = connection.ConsumingAssembly?.AssemblyKey ?? string.Empty;
            }
            else
            {
                connection.OtFormat = string.Empty;
            }
            connection.OtSizeValid = string.IsNullOrEmpty(connection.OtFormat);

            if (hasModules)
            {
                connection.ToSize = 0;
            }

            if (connection.ProducingAssembly?.AssemblyKey != null && _eds.GetAssembly(connection.ProducingAssembly.AssemblyKey) != null && connection.ProducingAssembly.Size > 0)
            {
                connection.ToFormat = connection.ProducingAssembly?.AssemblyKey ?? string.Empty;
            }
            else
            {
                connection.ToFormat = string.Empty;
            }
            connection.ToSizeValid = string.IsNullOrEmpty(connection.ToFormat);

            if (hasModules)
            {
                connection.ToSize = 0;
            }

            if (connection.TargetConfigAssembly != null && connection.TargetConfigAssembly.Size == 0)
            {
                connection.TargetConfigAssembly = null;
                connection.TargetConfigSize = 0;
            }

            if (connection.ProxyConfigAssembly != null && connection.ProxyConfigAssembly.Size == 0)
            {
                connection.ProxyConfigAssembly = null;
                connection.ProxyConfigSize = 0;
            }
        }

        /// <summary>
        /// Returns false without writing when the model failed to load, and reports an error when
        /// the adapter or any module lacks a description file. Assemblies and connections are
        /// generated before the sections are rewritten, because those sections are produced from
        /// the parsed model.
        /// </summary>
        public bool Export(string fileName)
        {
            bool bSuccessfull = false;
            if (_model != null)
            {
                List<LocalModuleModelBase> modules = _model.GetModules();
                if ((_model.CommunicationModule?.EDSFile?.HasEDSFile ?? false) &&
                    modules.TrueForAll(module => module.EdsFile?.HasEDSFile ?? false))
                {
                    try
                    {
                        EDSEditor edsWriter = new EDSEditor(_model.CommunicationModule.EDSFile.FilePath);
                        _eds = new CIPEDSFile(_model.CommunicationModule.EDSFile.FilePath);

                        GenerateAssemblies(modules);
                        GenerateConnections(modules);

                        UpdateFileSection(edsWriter);
                        UpdateDeviceSection(edsWriter);
                        UpdateParamSection(edsWriter);
                        UpdateAssemblySection(edsWriter);
                        UpdateConnectionManagerSection(edsWriter);

                        edsWriter.RemoveSection("Modular");

                        edsWriter.Write(fileName);
                        bSuccessfull = true;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from any step, including the size check in
                        // GenerateConnections, are shown here and leave the result false.
                        APEnvironment.MessageService.Error(string.Format(Strings.ErrorExportEDS, ex.Message), "ErrorExportEDS");
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error(Strings.ExportEDSDevdescMissing, "ExportEDSDevdescMissing");
                }
            }

            return bSuccessfull;
        }

        /// <summary>
        /// For each guid buffered in the remote adapter notification, looks up the object in the
        /// device's project (handle 0 without a device). The object is recorded when its device
        /// type and id equal those of the installed description; the version is not compared, so
        /// any version matches.
        /// </summary>
        private void OnDeviceDescriptionInstalledOrUpdated(object sender, DeviceRepositoryEventArgs e)
        {
            foreach (Guid guid in APEnvironment.CIPNotification.RemoteAdapterBuffer.DeviceGuids)
            {
                int projectHandle = 0;
                if (_device != null)
                {
                    projectHandle = _device.MetaObject.ProjectHandle;
                }

                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                if (stub != null)
                {
                    IDeviceProperty prop = stub.Properties.First(oProp => oProp is IDeviceProperty) as IDeviceProperty;
                    if (prop != null && prop.DeviceIdentification.Type == e.DeviceIdentification.Type && prop.DeviceIdentification.Id == e.DeviceIdentification.Id)
                    {
                        _updateInfos?.Add(new UpdateInformation(stub, prop.DeviceIdentification, e.DeviceIdentification));
                    }
                }
            }
        }

        /// <summary>
        /// The prompt appears at most once per InstallDevice call. Declining, which is the default
        /// answer, sets _bCancel, and the event is then cancelled.
        /// </summary>
        private void OnDeviceDescriptionUpdating(object sender, DeviceRepositoryCancelEventArgs e)
        {
            string strMsg = string.Format(Strings.EdsOverwriteError, new object[] { _model.VendorID, _model.ProductCode, _model.MajorRevision, _model.MinorRevision });

            if (!_bOverwritePromptShown)
            {
                if (APEnvironment.MessageService.Prompt(strMsg, PromptChoice.YesNo, PromptResult.No, Strings.EdsOverwriteError) == PromptResult.No)
                {
                    _bCancel = true;
                }
                _bOverwritePromptShown = true;
            }

            if (_bCancel)
            {
                e.Cancel(new Exception());
            }
        }

        #endregion Methods

    }
}

/*
 * Implements the contract interfaces through which other plug-ins reach the LES adapter. Most
 * methods pass straight on to LES_Adapter.Instance or to the static LpkGenerator, LdaGenerator and
 * file creator classes. The project wizard hook clears a flag on the adapter after the wizard
 * script. The lpk generator exposes an event that its owner raises through OnBeforeLpkGeneration.
 * The lda generator reads a device's index parameters into values and adds the safety files only
 * when their creation reports Created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LdaGeneration;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.SoftPlcParameter;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin
{
    /// <summary>
    /// The project wizard's script builds a new project: once it is done, the soft motion devices
    /// of the new project are restored again on their next use.
    /// </summary>
    internal class InterfaceImplProjectWizard : IEssentiellProjectWizard
    {
        /// <summary>
        /// Nothing needs to be done before the script runs.
        /// </summary>
        public void OnBeforeProjectWizardScriptExecution(bool userInterfaceIsSilent)
        {
        }

        public void OnAfterProjectWizardScriptExecution(bool userInterfaceIsSilent)
        {
            // The flag is set to false only when the adapter exists, whether or not the user
            // interface is silent. Without the adapter the call does nothing.
            if (LES_Adapter.Instance != null)
                LES_Adapter.Instance.RestoreSoftMotionDevicesAfterNewProjectDone = false;
        }
    }

    /// <summary>
    /// The LES connections of other plug-ins go through the adapter's communication adapter.
    /// </summary>
    internal class InterfaceImplLesCommunication : ILesCommunication
    {
        /// <summary>
        /// These calls use LES_Adapter.Instance without a null check, so the adapter must exist
        /// before other plug-ins call them.
        /// </summary>
        public IConnection AddConnection(object client, IConnector connector, IDevice device)
        {
            return LES_Adapter.Instance.AddConnection(client, connector, device);
        }

        public void RemoveConnection(IConnection connection, object client)
        {
            LES_Adapter.Instance.RemoveConnection(connection, client);
        }

        public IResult<IItemDefinition, object> ReadItem(IConnection connection, IItemDefinition itemDefinition)
        {
            return LES_Adapter.Instance.ReadItem(connection, itemDefinition);
        }

        public IItemDefinition CreateItemDefinitionFromCode(IConnection connection, int code, int subCode, ItemDataType dataType)
        {
            return LES_Adapter.Instance.CreateItemDefinitionFromCode(connection, code, subCode, dataType);
        }

        public IItemDefinition CreateItemDefinitionFromIndex(IConnection connection, int index, int subIndex, ItemDataType dataType)
        {
            return LES_Adapter.Instance.CreateItemDefinitionFromIndex(connection, index, subIndex, dataType);
        }
    }

    /// <summary>
    /// The package (lpk) generator of the soft PLC; listeners of BeforeLpkGeneration may add files
    /// to the package's temp folder.
    /// </summary>
    internal class InterfaceImplLpkGenerator : ILpkGenerator
    {
        public string LpkFileNameExtensionIntern
        {
            // A fixed extension, including the leading dot.
            get { return ".lpk"; }
        }

        public string GetFileNameIntern(IDeviceObject devObjPlc)
        {
            return LpkGenerator.GetFileNameIntern(devObjPlc);
        }

        public bool CreateFiles(Guid guidPlcDevice, CallContextDef.CallContexts callContext, string fullLpkFileName, string fullLdpFileName, bool IsCia402Application)
        {
            return LpkGenerator.CreateFiles(guidPlcDevice, callContext, fullLpkFileName, fullLdpFileName, IsCia402Application);
        }

        public string[] GetStringArgumentsForCrateConfigFile(ILesControllerDevice lesControllerDevice, IDeviceObject devicePlc, int taNumber)
        {
            // The cast throws InvalidCastException for any ILesControllerDevice that is not a
            // LesControllerDevice. The same holds in CreatePackageConfigFile.
            return LpkGenerator.GetStringArgumentsForCrateConfigFile((LesControllerDevice)lesControllerDevice, devicePlc, taNumber);
        }

        public FileInfo CreatePackageConfigFile(ILesControllerDevice lesController, string[] arguments, IEnumerable<string> ldpFiles, LpkGeneratorLspFile[] lspFiles, IEnumerable<string> lpkFiles, int taId, byte taVersion, string tempFolderPath)
        {
            return LpkGenerator.CreatePackageConfigFile((LesControllerDevice)lesController, arguments, ldpFiles, lspFiles, lpkFiles, taId, taVersion, tempFolderPath);
        }

        /// <summary>
        /// Raised only through OnBeforeLpkGeneration. With no listeners, raising it does nothing.
        /// </summary>
        public event EventHandler<BeforeLpkGenerationEventArgs> BeforeLpkGeneration;

        internal void OnBeforeLpkGeneration(BeforeLpkGenerationEventArgs e)
        {
            // The ?. reads the delegate once, so a listener that unsubscribes during this call
            // does not cause a call on null.
            BeforeLpkGeneration?.Invoke(this, e);
        }
    }

    /// <summary>
    /// The device application (lda) generator: parameter values, the project export list, the
    /// safety files and the PTA folder.
    /// </summary>
    internal class InterfaceImplLdaGenerator : ILdaGenerator
    {
        /// <summary>
        /// The index parameters of the device with their current values.
        /// </summary>
        public IReadOnlyList<ParameterValue> CollectParameterValues(ILesControllerDevice lesControllerDevice, IDevice device)
        {
            // Only index parameters are kept, because each value is identified by index and
            // subindex. All of them are then read in one call.
            var parameters = APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameters(device).OfType<IIndexParameter>().ToList();
            var results = APEnvironment.EngineeringSystemProvider.ParameterManager.Read(parameters.Cast<IParameter>());
            return ParameterValueCollector.Collect(results, result =>
            {
                // A result that is not for an index parameter, or that has no value, gives null
                // instead of an entry.
                var parameter = result.Parameter as IIndexParameter;
                if (parameter == null || result.ParameterValue == null || result.ParameterValue.Value == null)
                    return null;
                // Each entry carries the index, the subindex, the raw value and the parameter's
                // data type.
                return new ParameterValue(parameter.Index, parameter.SubIndex, result.ParameterValue.Value, parameter.ValueDataType);
            });
        }

        public FileInfo CreateProjectExportList(ILoaderConfigurationBuilder configBuilder, string tempFolderPath, LdaProjectExportListOptions options)
        {
            return ProjectExportListFileCreator.Create(configBuilder, tempFolderPath, options);
        }

        public LdaSafetyFileCreationStatus CreateAndAddSafetyFiles(int projectHandle, IDeviceObject devicePlc, IDeviceApplicationBuilder deviceApplicationBuilder, object deviceApplicationFile)
        {
            LdaSafetyFileData safetyFileData;
            // The main designer form is passed as owner, and the file data comes back through the
            // out argument.
            LdaSafetyFileCreationStatus status = LdaSafetyFileCreator.Create(projectHandle, devicePlc, APEnvironment.ObjectMgr,
                APEnvironment.EngineeringSystemProvider.SafetyManager, Helper.PlcDesignerForm, out safetyFileData);
            // Files are added to the application only for the Created status. Any other status is
            // returned with nothing added.
            if (status == LdaSafetyFileCreationStatus.Created)
                LdaSafetyFileCreator.AddFiles(deviceApplicationBuilder, deviceApplicationFile, safetyFileData);
            return status;
        }

        public string PreparePtaFolder(DirectoryInfo tempDirectory)
        {
            return LdaGenerator.PreparePtaFolder(tempDirectory);
        }
    }

    /// <summary>
    /// What scripts call on the LES adapter.
    /// </summary>
    internal class InterfaceImplScriptInterface : IScriptInterface
    {
        public void ImportAllGdcFiles(Guid deviceObjectGuid)
        {
            // Passes on to the static script application object, with the same device guid.
            Lanrovel.PlcDesigner.LESAdapter.Plugin.PhytonScriptInterface.ScriptApplicationObject.ImportAllGdcFiles(deviceObjectGuid);
        }
    }
}

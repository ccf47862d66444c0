using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration;
using Lanrovel.Oscilloscope2.SafetyValidation.TosFile;
using Lanrovel.Oscilloscope2.SafetyValidation.Views;
using IDevice = global::Lanrovel.Model.Device.IDevice;

namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    /// <summary>
    /// A tool's safety validation: its views, the device's output folder with its device data, the parameter
    /// addresses of the safety functions' .epc files and the .gdc file of their values, the oscilloscope
    /// configuration of a test, and the protocol. Whether a device offers it is decided by the tool's device facade.
    /// </summary>
    internal sealed class SafetyValidation : ISafetyValidation
    {
        internal SafetyValidation()
        {
            ViewProvider = new SafetyViewProvider();
        }

        public bool IsSafetyValidationSupported => true;

        /// <summary>The folder under which each device's validation is kept, in a folder of its own.</summary>
        public string SafetyValidationOutputFolderPath =>
            Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "SafetyValidation");

        public string ActiveDeviceSafetyValidationOutputFolderPath { get; set; }

        public bool HideUnselectableTestsState { get; set; }

        public IViewProvider ViewProvider { get; }

        /// <summary>The device data kept in the active device's folder (DeviceData.xml), or null before it is taken.</summary>
        public IDeviceData GetDeviceData() => DeviceData.Load(ActiveDeviceSafetyValidationOutputFolderPath);

        /// <summary>Writes the device's values of the given parameters, as the device holds them now, into a .gdc file.</summary>
        public void CreateGdcFileForParametersInEpcFile(List<IAddress> addresses, object device, FileInfo fileInfo)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            var values = new List<IParameterValue>();
            foreach (IIndexAddress address in addresses.OfType<IIndexAddress>())
            {
                IParameter parameter = parameterManager.GetParameter((IDevice)device, new IndexId(address.Index, address.SubIndex));
                IParameterResult result = parameter == null ? null : parameterManager.Read(parameter);
                if (result != null && !result.HasError)
                {
                    values.Add(result.ParameterValue);
                }
            }

            var fileManager = SystemManager.GetService<IParameterFileManager>();
            fileManager.WriteParameterFile(fileManager.GetParameterSetWriter(ParameterSetFileFormat.Gdc), fileInfo, (IDevice)device, values);
        }

        public List<IAddress> GetAddressListFromEpcFile(byte[] content, IToolBase toolBase)
        {
            return EpcFile.Read(content).Select(parameter => (IAddress)toolBase.ModelFactory.CreateAddress<IIndexAddress>(parameter.Index, parameter.SubIndex)).ToList();
        }

        /// <summary>After a test: the oscilloscope takes the tool's default setup of the safety validation again.</summary>
        public void ClearSafetyOscilloscopeConfiguration(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            ApplyTosFile(toolBase, toolBase.ModelFactory.GetDefaultOscilloscopeTosFile(), safetyParameterValueStorage);
            toolBase.IsSafetyCheckConfiguration = false;
        }

        /// <summary>
        /// Writes Protocol.docx into the active device's output folder, filled from the MachineData.xml and
        /// DeviceData.xml found there, the tests, the functions and the stored safety parameter values.
        /// </summary>
        public void CreateSafetyValidationProtocol(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage, List<ISafetyTest> safetyTests, List<ISafetyFunction> safetyFunctions)
        {
            string folder = ActiveDeviceSafetyValidationOutputFolderPath ?? SafetyValidationOutputFolderPath;
            var entryAssembly = System.Reflection.Assembly.GetEntryAssembly()?.GetName();
            ProtocolGenerator.Generate(new ProtocolGenerationArguments(
                Path.Combine(folder, "Protocol.docx"),
                Path.Combine(folder, "MachineData.xml"),
                Path.Combine(folder, DeviceData.FileName),
                safetyParameterValueStorage,
                entryAssembly == null ? string.Empty : entryAssembly.Name + " " + entryAssembly.Version,
                toolBase.ContextObject as IDevice,
                safetyTests,
                safetyFunctions,
                folder,
                toolBase));
        }

        public void ShowError(string text)
        {
            MessageBox.Show(text);
        }

        /// <summary>
        /// Sets the oscilloscope up from a TOS file: its placeholders resolved from the tool and the stored safety
        /// parameters, the resulting recording setup read by the tool's oscillogram file reader and imported. An empty
        /// file holds no setup.
        /// </summary>
        internal static void ApplyTosFile(IToolBase toolBase, byte[] tosFile, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            if (tosFile == null || tosFile.Length == 0)
            {
                return;
            }

            string losFile = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".los");
            try
            {
                new TosPlaceholderResolver().ConvertTosFileToLosFile(tosFile, toolBase, safetyParameterValueStorage).Save(losFile);
                IOscillogramFileReader reader = toolBase.ModelFactory.GetOscillogramFileReaders(toolBase).First(fileReader => fileReader.CanRead(losFile));
                toolBase.ImportOscillogramSettings(reader.Read(losFile));
            }
            finally
            {
                File.Delete(losFile);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation;
using Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration;

namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    /// <summary>
    /// Creates the tools' safety validation. Its views and their ViewProvider are in no part, so the validation it
    /// creates reports itself unsupported: the tools then offer no safety test, and the safety views the view factory
    /// asks for are null. The protocol is generated from the embedded Word template.
    /// </summary>
    public class SafetyValidationFactory : ISafetyValidationFactory
    {
        public ISafetyValidation CreateSafetyValidation()
        {
            return new UnsupportedSafetyValidation();
        }

        private sealed class UnsupportedSafetyValidation : ISafetyValidation
        {
            public bool IsSafetyValidationSupported => false;

            public string SafetyValidationOutputFolderPath => Path.GetTempPath();

            public string ActiveDeviceSafetyValidationOutputFolderPath { get; set; }

            public bool HideUnselectableTestsState { get; set; }

            public IViewProvider ViewProvider => null;

            public IDeviceData GetDeviceData() => null;

            public void CreateGdcFileForParametersInEpcFile(List<IAddress> addresses, object device, FileInfo fileInfo) => throw new NotSupportedException();

            public List<IAddress> GetAddressListFromEpcFile(byte[] content, IToolBase toolBase) => new List<IAddress>();

            public void ClearSafetyOscilloscopeConfiguration(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
            {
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
                    Path.Combine(folder, "DeviceData.xml"),
                    safetyParameterValueStorage,
                    entryAssembly == null ? string.Empty : entryAssembly.Name + " " + entryAssembly.Version,
                    toolBase.ContextObject as global::Lanrovel.Model.Device.IDevice,
                    safetyTests,
                    safetyFunctions,
                    folder,
                    toolBase));
            }

            public void ShowError(string text)
            {
                MessageBox.Show(text);
            }
        }
    }
}

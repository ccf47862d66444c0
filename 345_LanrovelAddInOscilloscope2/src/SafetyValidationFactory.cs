using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation;

namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    /// <summary>
    /// Creates the tools' safety validation. The safety validation module (its views and protocol generation) is not
    /// part of this build, so the validation it creates reports itself unsupported: the tools then offer no safety
    /// test, and the safety views the view factory asks for are null.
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

            public void CreateSafetyValidationProtocol(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage, List<ISafetyTest> safetyTests, List<ISafetyFunction> safetyFunctions) => throw new NotSupportedException();

            public void ShowError(string text)
            {
                MessageBox.Show(text);
            }
        }
    }
}

/*
 * The entry point for safety validation. It reports whether validation is supported, the output
 * folder paths, a flag for hiding unselectable tests, a view provider and device data. It also
 * writes a Gdc file for addresses to a given file, reads addresses from Epc file content and
 * clears the safety oscilloscope configuration. It creates a validation protocol from the tests
 * and functions given, and shows error text.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation
{
    public interface ISafetyValidation
    {
        bool IsSafetyValidationSupported { get; }
        string SafetyValidationOutputFolderPath { get; }
        string ActiveDeviceSafetyValidationOutputFolderPath { get; set; }
        bool HideUnselectableTestsState { get; set; }
        IViewProvider ViewProvider { get; }
        IDeviceData GetDeviceData();
        /// <summary>
        /// The device is passed untyped as object.
        /// </summary>
        void CreateGdcFileForParametersInEpcFile(List<IAddress> addresses, object device, FileInfo fileInfo);
        List<IAddress> GetAddressListFromEpcFile(byte[] content, IToolBase toolBase);
        void ClearSafetyOscilloscopeConfiguration(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage);
        void CreateSafetyValidationProtocol(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage, List<ISafetyTest> safetyTests, List<ISafetyFunction> safetyFunctions);
        void ShowError(string text);
    }
}

/*
 * Captures the choices from an upload dialog as a fixed set of flags and turns some of them into a
 * parameter-set write mode. The constructor copies twelve booleans into get-only properties.
 * WriteMode reads only the settings, different-from-factory and include-safety flags.
 */
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;

namespace Lanrovel.Gui.DataTransfer
{
    /// <summary>
    /// Contains information about the selections made on the UploadDialog
    /// </summary>
    internal class UploadSelection
    {
        /// <summary>
        /// Every argument is a bool and the parameter order differs from the property declaration
        /// order, so a positional call that swaps two arguments still compiles; callers must follow
        /// this order.
        /// </summary>
        public UploadSelection(
            bool isParameterUpload,
            bool isAllParametersSelected,
            bool isSettingsSelected,
            bool isSettingsDifferentFromFactorySelected,
            bool isUserDefinedSelected,
            bool isServiceInformationUpload,
            bool isDeviceApplicationUpload,
            bool isModifyLinkedDeviceSelected,
            bool isSaveNewSelected,
            bool isModifyDeviceApplicationSelected,
            bool isPrintSelected,
            bool isToIncludeAllSafetyParam)
        {
            IsParameterUpload = isParameterUpload;
            IsAllParametersSelected = isAllParametersSelected;
            IsSettingsSelected = isSettingsSelected;
            IsSettingsDifferentFromFactorySelected = isSettingsDifferentFromFactorySelected;
            IsUserDefinedSelected = isUserDefinedSelected;
            IsServiceInformationUpload = isServiceInformationUpload;
            IsDeviceApplicationUpload = isDeviceApplicationUpload;
            IsModifyLinkedDeviceSelected = isModifyLinkedDeviceSelected;
            IsSaveNewSelected = isSaveNewSelected;
            IsModifyDeviceApplicationSelected = isModifyDeviceApplicationSelected;
            IsPrintSelected = isPrintSelected;
            IsToIncludeAllSafetyParam = isToIncludeAllSafetyParam;
        }

        /// <summary>
        /// Get-only auto-properties are assigned only in the constructor, so a selection cannot
        /// change after it is created.
        /// </summary>
        public bool IsParameterUpload        {            get;        }
        public bool IsServiceInformationUpload        {            get;          }
        public bool IsDeviceApplicationUpload        {            get;         }
        public bool IsModifyLinkedDeviceSelected        {            get;        }
        public bool IsSaveNewSelected        {            get;        }
        public bool IsModifyDeviceApplicationSelected        {            get;        }
        public bool IsPrintSelected      
        {           get;        }

        public bool IsAllParametersSelected        {            get;        }
        public bool IsSettingsSelected        {            get;        }
        public bool IsSettingsDifferentFromFactorySelected        {            get;        }
        public bool IsUserDefinedSelected        {            get;        }
        public bool IsToIncludeAllSafetyParam        {            get;        }

        public ParameterSetWriteMode WriteMode
        {
            get
            {
                // The settings flag is checked first and wins when both settings flags are true,
                // whatever the factory flag says. For example, settings false,
                // different-from-factory true and include-safety true gives
                // ParametersDifferentFromFactoryValuesAndSafety. With both settings flags false,
                // the include-safety flag has no effect and the result is
                // RegisterOrCanObjectPreselection.
                if (IsSettingsSelected)
                    return IsToIncludeAllSafetyParam ? ParameterSetWriteMode.AllParametersAndSafety : ParameterSetWriteMode.AllDifferences;
                else if (IsSettingsDifferentFromFactorySelected)
                    return IsToIncludeAllSafetyParam ? ParameterSetWriteMode.ParametersDifferentFromFactoryValuesAndSafety : ParameterSetWriteMode.ParametersDifferentFromFactoryValues;
                else
                    return ParameterSetWriteMode.RegisterOrCanObjectPreselection;
            }
        }
    }
}

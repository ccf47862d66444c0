using System.Collections.Generic;
using System.Linq;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts;
using Lanrovel.Model.Device;
using System;
using Lanrovel.AddIn.Device8400.Properties;
using Lanrovel.Engineering;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    /// <summary>
    /// Adjusts the preset value for code 6, subcode 0 (the motor parameter set) from the motor's
    /// product info text and the device type key. Every other preset passes through unchanged.
    /// </summary>
    public class MotorCommissioningWithPresetValuesExtension : IMotorCommissioningWithPresetValuesExtension, IFunctionStrategy
    {
        #region IMotorCommissioningWithPresetValuesExtension Implementation

        /// <summary>
        /// This class is not intended for direct instantiation, would be created by the customization of the device (aka function strategy factory)
        /// </summary>
        public MotorCommissioningWithPresetValuesExtension()
        {
        }

        /// <summary>
        ///     Gets or sets the context.
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// dependant on the configured motor parameter set and the communicated motor parameter values can be revised
        /// The new parameter value can be finally valid or still needs some inputs from the user
        /// </summary>
        public Engineering.Parameter.Contracts.Model.IParameterValue ReviseParameterPresetValue(Engineering.Parameter.Contracts.Model.IParameterValue presetValue, IDevice device, IMotorDescription motorDescription)
        {
            // 01-1160: Eigene Typschildparameter im Motordatensatz
            // 06-0000: Motordatensatzauswahl 
            //
            // Specifies the selection of the motor parameter set. 
            // The parameters that the optimum controller settings depend on (a certain note is required in the parameter list of the operating instructions). 
            // Takes on the identification numbers of the Lanrovel motors
            // (ATTENTION: The contents of 0x2039:2B (01-1140) and  of 0x2039:33 (01-1160) depends on the value of this parameter). 
            // Already obsolete for the 8400 TopLine/StateLine, but necessary to calculate the drive control (6-3), to switch the motor parameter sets (6-5) and to run the motor parameter identification (6-60). 
            // Additionally the encoder settings for the SLVC Advanced control mode (C-0495, C-0496 and C-0497) are set and the display units of the torque values are adapted. 

            if (presetValue == null)
            {
                return null;
            }

            if (presetValue.Parameter == null)
            {
                return presetValue;
            }

            ICodeParameter presetValueCodeParameter = presetValue.Parameter as ICodeParameter;
            if (presetValueCodeParameter == null)
            {
                return presetValue;
            }

            // not interested in other parameters, return value unchanged
            if (presetValueCodeParameter.Code != 6 /* Motor Parameter Set */||  
                presetValueCodeParameter.SubCode!= 0)
            {
                return presetValue;
            }

            int presetValueAsInt = 0;

            try
            {
                presetValueAsInt = Convert.ToInt32(presetValue.Value);
            }
            catch
            {
                return presetValue;
            }

            // not interested in other than IAllowedValueList, return value unchanged
            IAllowedValueList  allowedValueList = presetValue.Parameter.Option as IAllowedValueList;
            if (allowedValueList == null)
            {
                return presetValue;
            }

            var parameterManager = SystemManager.GetService<IParameterManager>();

            if (parameterManager == null)
            {
                return presetValue;
            }

            if (motorDescription == null)
            {
                return presetValue;
            }

            if (motorDescription.LxdMotor == null)
            {
                return presetValue;
            }

            if (motorDescription.LxdMotor.MotorIdentity == null)
            {
                return presetValue;
            }

            if (string.IsNullOrEmpty(motorDescription.LxdMotor.MotorIdentity.ProductInfoText))
            {
                return presetValue;
            }

            // Step 1: take the second input letter aus productinfotext
            string productInfoText = motorDescription.LxdMotor.MotorIdentity.ProductInfoText;

            // Step 2: Take  device type key
            if (device == null)
            {
                return presetValue;
            }

            var service = SystemManager.GetService<IDescriptionManager>();

            if (service == null)
            {
                return presetValue;
            }

            IDeviceDescription description = service.GetDescription(device);

            if (description == null)
            {
                return presetValue;
            }

            if (description.Identity == null)
            {
                return presetValue;
            }

            if (string.IsNullOrEmpty(description.Identity.EncodedType))
            {
                return presetValue;
            }

            string deviceTypeString = description.Identity.EncodedType;

            // Step 3 : Calculate from deviceTypeString revised Motor Combination Input according to rules  of 	TDD-93094 
            if (Utility.Is8400BL(deviceTypeString) || Utility.Is8400Motec(deviceTypeString))
            {
                // This reads the second character of the product info text. A one-character text
                // throws IndexOutOfRangeException, because only a null or empty text is guarded.
                if (productInfoText.ToUpper()[1] == 'A')
                {
                    // Both branches give 6 for 'A', so the DF check has no effect here.
                    if (deviceTypeString.Length > 7 && deviceTypeString[3] == 'D' && deviceTypeString[4] == 'F')
                    {
                        presetValueAsInt = 6;
                    }
                    else
                    {
                        presetValueAsInt = 6;
                    }
                }
                else if (productInfoText.ToUpper()[1] == 'S')
                {
                    if (deviceTypeString.Length > 7 && deviceTypeString[3] == 'D' && deviceTypeString[4] == 'F')
                    {
                        presetValueAsInt = 3;
                    }
                    else
                    {
                        presetValueAsInt = 6;
                    }
                }
            }
            else // 8400 TopLine
            {
                if (productInfoText.ToUpper()[1] == 'A')
                {
                    // Position 6 selects the variant. For example, 'A' with 'S' gives 6 and 'A'
                    // with 'H' or 'T' gives 2. If the letter matches nothing, the converted preset
                    // is kept.
                    if (deviceTypeString.Length > 6 && deviceTypeString[6] == 'S') // 84tSyxxx
                    {
                        presetValueAsInt = 6;
                    }
                    else if (deviceTypeString.Length > 6 && deviceTypeString[6] == 'H') // 84tHxxx
                    {
                        presetValueAsInt = 2;
                    }
                    else if (deviceTypeString.Length > 6 && deviceTypeString[6] == 'T') // 84tTxxx
                    {
                        presetValueAsInt = 2;
                    }
                }
                else if (productInfoText.ToUpper()[1] == 'S')
                {
                    if (deviceTypeString.Length > 6 && deviceTypeString[6] == 'S') // 84sSyxxx
                    {
                        presetValueAsInt = 3;
                    }
                    else if (deviceTypeString.Length > 6 && deviceTypeString[6] == 'H') // 84sHxxx
                    {
                        presetValueAsInt = 3;
                    }
                    else if (deviceTypeString.Length > 6 && deviceTypeString[6] == 'T') // 84sTxxx
                    {
                        presetValueAsInt = 1;
                    }
                }
            }

            // Check if new value is available in allowed value list
            bool newValueFound = false;
            // Keys that cannot be converted to an int are skipped rather than failing.
            foreach (var parameterValueTextPair in allowedValueList.AllowedValues)
            {
                int tmpValue = 0;
                try
                {
                    tmpValue = Convert.ToInt32(parameterValueTextPair.Key.Value);
                }
                catch
                {
                    continue;
                }

                if(tmpValue.Equals(presetValueAsInt))
                {
                    newValueFound = true;
                    break;
                }
            }

            // If the computed value is not in the allowed list, 6 is used. That fallback is not
            // checked against the list again.
            if(!newValueFound)
            {
                presetValueAsInt = 6;
            }

            // Set new parameter value to commissioning 
            IParseResult parseResult2 = parameterManager.Parse(presetValue.Parameter, presetValueAsInt.ToString(CultureSettings.InvariantSettings), CultureSettings.InvariantSettings);

            if (!parseResult2.Successful)
            {
                return presetValue;
            }

            return parseResult2.Value;
        }

        #region I2XtMonitoring Selection

        /// <summary>
        /// ignore parameter I2xtMonitoring from preset values
        /// </summary>
        public bool IgnoreParameterValue(ParameterId parameterId, MonitoringUserInput monitoringUserInput)
        {
            // ignore parameter I2XtMonitoring, it is added as additional parameter via the extension function GetAdditionalMotorMonitoringSettings
            //  Empfehlung Produktmanagement 25.01.2018: exclude parameter from user interface and do not parameterize please load current and torque data 088 = 8400 BaseLine; 088 X001999 
            if (monitoringUserInput?.UserSelectionI2XtMonitoring == null) // UserSelectionI2XtMonitoring is only not set for MOTEC
            {
                return false; // for monitoring no user input required -> do not ignore existing parameter in commissioning set
            }

            CodeId codeId = parameterId as CodeId;

            if (codeId == null)
            {
                return false;
            }

            if (codeId.Code != 606 /*I2xtMonitoring*/ || codeId.SubCode != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrite Preset I2T Monitoring value with user selected current characteristic
        /// </summary>
        public IEnumerable<IParameterValue> GetAdditionalMotorMonitoringSettings(MonitoringUserInput monitoringUserInput)
        {
            // Returns null, not an empty list, when no selection was made.
            if (monitoringUserInput?.UserSelectionI2XtMonitoring == null) // UserSelectionI2XtMonitoring is only not set for MOTEC
            {
                return null;
            }

            return new List<IParameterValue> { monitoringUserInput.UserSelectionI2XtMonitoring };
        }

        #endregion

        #endregion
    }
}

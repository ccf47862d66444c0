using System;
using System.Linq;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.HelpManager.Contracts.Services.Strategies
{
    /// <summary>
    /// Help strategy for encoded types starting with "E94". It caches the encoded types of the last
    /// parameter asked about, so one instance answers repeated questions about the same parameter
    /// without new lookups.
    /// </summary>
    public class Device9400ChmStrategy : IDeviceChmStrategy
    {
        /// <summary>
        /// The next three fields always describe actualParameter and are refilled together by
        /// FindEncodedTypes.
        /// </summary>
        private string deviceEncodedType;
        private string deviceModuleEncodedType;
        private IParameter actualParameter;
        private bool isModule;

        /// <summary>
        /// SearchFor this product line (according to strategy...)
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public bool IsProductLineForStrategy(string encodedType)
        {
            // The prefix test ignores case, so "e94..." matches as well; null or empty never
            // matches.
            return !string.IsNullOrEmpty(encodedType) && encodedType.StartsWith("E94", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Is the regarding parameter a module parameter.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool IsModuleParameter(IDevice device, IParameter parameter)
        {
            // Reference comparison: only the same parameter instance reuses the cached result, and
            // an equal but distinct object triggers a new lookup.
            if (actualParameter == null || actualParameter != parameter)
            {
                FindEncodedTypes(device, parameter);
                actualParameter = parameter;
            }

            return isModule;
        }

        /// <summary>
        /// Gets the encoded type for device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The actual parameter</param>
        /// <returns></returns>
        public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
        {
            if (actualParameter == null || actualParameter != parameter)
            {
                FindEncodedTypes(device, parameter);
                actualParameter = parameter;
            }

            return deviceEncodedType;
        }

        /// <summary>
        /// Gets the encoded type for device module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="errorCode">The error code</param>
        /// <returns></returns>
        public string GetEncodedTypeForDeviceModule(IDevice device, uint errorCode)
        {
            try
            {
                // Keeps the low 26 bits of the error code for the category; the slot is read from
                // the bits above 25 of the full code.
                var actualErrorId = errorCode & 67108863;
                // Category is bits 16 to 25 of the masked code. For example, 0x012C0005 gives
                // 0x12C, which is 300.
                uint category = (actualErrorId >> 16) & 1023;
                var encodedType = string.Empty;

                switch (category)
                {
                    case 0: // communication 
                    case 200: // safe   
                        // decide which module device it is
                        int selectSlot = (int)((errorCode >> 26) & 7);
                        var parameterManager = SystemManager.GetService<IParameterManager>();
                        IParameter parameterModuleType = null;
                        switch (selectSlot)
                        {
                            case 0:
                                // The slot chooses which index of code 203 holds the module type
                                // text that is returned as the encoded type.
                                parameterModuleType = parameterManager.GetParameter(device, new CodeId(203, 3));
                                break;
                            case 1:
                                parameterModuleType = parameterManager.GetParameter(device, new CodeId(203, 4));
                                break;
                        }

                        // An unknown slot or a missing parameter falls through to the empty
                        // result.
                        if (parameterModuleType == null)
                        {
                            break;
                        }

                        var parameterResult = parameterManager.Read(parameterModuleType);
                        if (parameterResult.HasError || parameterResult.ParameterValue == null)
                        {
                            break;
                        }

                        return parameterResult.ParameterValue.ValueText;

                    case 300:
                    case 301:
                    case 302:
                    case 303:
                        var deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
                        // Only the first slot whose type is exactly "MSI9400" (case sensitive)
                        // counts.
                        var firstDeviceModule = deviceModuleManager.GetSlots(device).ToList().Where(foundSlot => foundSlot.Type.Equals("MSI9400", StringComparison.Ordinal))
                            .Select(foundSlot => deviceModuleManager.GetDeviceModule(foundSlot)).FirstOrDefault();

                        if (firstDeviceModule != null)
                        {
                            return SystemManager.GetService<IDescriptionManager>().GetDescription(firstDeviceModule).Identity.EncodedType;
                        }

                        break;
                }

                // Any category not handled above returns an empty encoded type.
                return encodedType;
            }
            catch (Exception ex)
            {
                // Failures are traced under the interface type and give an empty string instead of
                // throwing.
                SystemManager.GetTracing(typeof(Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies.IDeviceChmStrategy)).Error(ex.Message, ex); 
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the encoded type for device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="errorCode">The error code</param>
        /// <returns></returns>
        public string GetEncodedTypeForDevice(IDevice device, uint errorCode)
        {
            if (device == null)
            {
                return string.Empty;
            }

            // The error code is not used; the result is always the encoded type of the device
            // itself.
            return SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.EncodedType;
        }

        /// <summary>
        /// Gets the encoded type for device module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter</param>
        /// <returns></returns>
        public string GetEncodedTypeForDeviceModule(IDevice device, IParameter parameter)
        {
            if (actualParameter == null || actualParameter != parameter)
            {
                FindEncodedTypes(device, parameter);
                actualParameter = parameter;
            }

            return deviceModuleEncodedType;
        }

        /// <summary>
        /// Is the RemanentSlot for this device offset.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter</param>
        /// <returns></returns>
        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            var deviceModule = parameterManager.GetDeviceModule(parameter);
            if (deviceModule != null)
            {
                var deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
                var slot = deviceModuleManager.GetSlot(deviceModule);
                if (slot != null)
                {
                    return slot.Offset;
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets the topic id from error code.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns></returns>
        public int? GetTopicIdFromErrorCode(IDevice device, uint errorCode)
        {
            if (device == null)
            {
                return null;
            }

            try
            {
                // Both masks together leave the low 16 bits, so the topic id is the error code
                // without its category bits. For example, 0x012C0005 gives 5. The cast cannot
                // overflow.
                return (int)(errorCode & 67108863 & 65535);
            }
            catch (Exception ex)
            {
                SystemManager.GetTracing(typeof(Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies.IDeviceChmStrategy)).Error(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Refreshes the device and module encoded types for a parameter. Without a module,
        /// isModule is false and the module type is empty.
        /// </summary>
        private void FindEncodedTypes(IDevice device, IParameter parameter)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            var parameterManager = SystemManager.GetService<IParameterManager>();
            var deviceModule = parameterManager.GetDeviceModule(parameter);
            deviceEncodedType = descriptionManager.GetDescription(device).Identity.EncodedType;
            if (deviceModule != null)
            {
                isModule = true;
                deviceModuleEncodedType = descriptionManager.GetDescription(deviceModule).Identity.EncodedType;
            }
            else
            {
                isModule = false;
                deviceModuleEncodedType = string.Empty;
            }
        }
    }
}

/*
 * Gives the safety editor host services for one device and its safety module: product, parameter,
 * device and chapter help, display text for selectable parameter values, and a check that a
 * parameter exists. The four service properties are filled through their Unity [Dependency]
 * attributes by SystemManager.InjectServices in the constructor. Of the methods that take an
 * engineeringDevice argument, only GetDeviceName uses it; the others work on the constructor's
 * device or return "-".
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Safety.Integration.Adapters;
using System;
using System.Globalization;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.SafetyEditorController.Adapters
{
    public class HostAdapter : IHostAdapter
    {
        /// <summary>
        /// This device and module come from the constructor and are used for all parameter lookups
        /// and help providers, whatever device a caller passes in.
        /// </summary>
        private readonly IDevice device;
        private readonly IDeviceModule safetyModule;

        public HostAdapter(IDevice device, IDeviceModule safetyModule)
        {
            this.device = device;
            this.safetyModule = safetyModule;
            // This call fills the [Dependency] properties below, which every other method uses.
            SystemManager.InjectServices(this);
        }

        [Dependency]
        public IHelpChmFiles HelpManager { get; set; }

        [Dependency]
        public IHelpProviderFactory HelpProviderFactory { get; set; }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        public void ShowHelp()
        {
            this.HelpManager.SetProductNameForHelp("SafetyParameterEditor");
            this.HelpManager.ShowProductHelp();
        }

        /// <summary>
        /// Parses an id such as "C12.3" into a code index and subindex and shows help for that
        /// parameter; if the first part is not a number, device help is shown instead.
        /// </summary>
        public void ShowHelp(object engineeringDevice, string parameterId)
        {
            // A leading "C" is removed, so "C12.3" and "12.3" resolve to the same parameter.
            if (parameterId.StartsWith("C"))
            {
                parameterId = parameterId.Substring(1);
            }

            var indexAndSub = parameterId.Split('.');
            int? cindex = null;
            int sub = 0;
            // Parsing uses the invariant culture, so the result does not depend on the user's
            // regional settings; "12.3" splits into "12" and "3", giving index 12.
            if (int.TryParse(indexAndSub[0], NumberStyles.Number, CultureInfo.InvariantCulture, out int i))
            {
                cindex = i;
            }

            // Without a subindex part, for example "12", the subindex stays 0 and the lookup uses
            // CodeId(12,0).
            if (indexAndSub.Length > 1 && int.TryParse(indexAndSub[1], NumberStyles.Number, CultureInfo.InvariantCulture, out i))
            {
                sub = i;
            }

            if (cindex.HasValue)
            {
                var parameterInstance = this.ParameterManager.GetParameter(this.device, new CodeId(cindex.Value, sub));
                if (parameterInstance != null)
                {
                    var parameterHelpProvider = this.HelpProviderFactory.GetParameterHelpProvider(parameterInstance);
                    this.HelpManager.ShowHelp(parameterHelpProvider);
                    return;
                }
            }
            else
            {
                var deviceHelpProvider = this.HelpProviderFactory.GetDeviceHelpProvider(this.device);
                this.HelpManager.ShowHelp(deviceHelpProvider);
            }
        }

        /// <summary>
        /// A numeric topic id such as "7" opens chapter 7 of the safety module's help in the
        /// configuration context; any other text, such as "abc", opens the general product help.
        /// </summary>
        public void ShowTopicHelp(object engineeringDevice, string topicId)
        {
            if (int.TryParse(topicId, NumberStyles.Integer, CultureInfo.InvariantCulture, out int chapterid))
            {
                var provider = HelpProviderFactory.GetDeviceModuleHelpProvider(safetyModule, chapterid);
                this.HelpManager.ShowHelp(provider, HelpTargetContext.ConfigurationContext);
            }
            else
            {
                ShowHelp();
            }
        }

        public string GetSerialNumber(object engineeringDevice)
        {
            return "-";
        }

        public string GetDeviceName(object engineeringDevice)
        {
            var device = engineeringDevice as IDevice;
            return device != null ? device.DisplayName : "-";
        }

        public string GetChecksum(object engineeringDevice)
        {
            return "-";
        }

        public string GetChecksum2(object engineeringDevice)
        {
            return "-";
        }

        /// <summary>
        /// Looks the parameter up by IndexId and, if its option is an allowed-value list, returns
        /// the text of the first entry whose key equals the given value; otherwise the value's own
        /// text is returned.
        /// </summary>
        public string GetSelectText(int parameterAddress, int subIndex, object value)
        {
            try
            {
                var parameterInstance = this.ParameterManager.GetParameter(this.device, new IndexId(parameterAddress, subIndex));
                var parameterList = parameterInstance?.Option as IAllowedValueList;
                if (parameterList != null)
                {
                    foreach (var pair in parameterList.AllowedValues)
                    {
                        // The value is converted to each key's runtime type before comparing, so a
                        // string "2" matches an integer key 2; a failed conversion throws and
                        // falls through to the catch.
                        object value1 = Convert.ChangeType(value, pair.Key.Value.GetType());
                        if (pair.Key.Value.Equals(value1))
                        {
                            return pair.Value;
                        }
                    }
                }
            }
            catch
            {
            }

            // This is reached when there is no parameter, no allowed-value list, no matching
            // entry, or an exception was thrown.
            return value.ToString();
        }

        /// <summary>
        /// Existence is checked by IndexId, not by the CodeId lookup that ShowHelp uses.
        /// </summary>
        public bool ExistsParameter(int index, int subIndex)
        {
            var parameterInstance = this.ParameterManager.GetParameter(this.device, new IndexId(index, subIndex));
            if (parameterInstance != null)
            {
                return true;
            }

            return false;
        }
    }
}

using System.Globalization;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui
{
    /// <summary>
    /// Written for the build: the base of the controller platform devices' dialog definitions, of
    /// the WinForms controller platform library that no part holds. It gives the pages the
    /// parameter formatter's answers for a device; a device's definitions decide in
    /// <see cref="ShowDialog"/> which of their pages the device gets.
    /// </summary>
    public class Defines
    {
        /// <summary>Whether the device gets the page; without a rule of its own, every page.</summary>
        public virtual bool ShowDialog(IDevice device, string pdId)
        {
            return true;
        }

        public static bool ExistsParameter(IDevice device, ParameterId parameterId)
        {
            return SystemManager.GetService<IParameterFormater>().ExistsParameter(device, parameterId);
        }

        public static string GetParameterValueName(IDevice device, ParameterId parameterId, int value)
        {
            return SystemManager.GetService<IParameterFormater>().GetParameterValueName(device, parameterId, value);
        }

        /// <summary>A value with its name, as "10: name"; the value alone where it has no name.</summary>
        public static string GetParameterFullValueName(IDevice device, ParameterId parameterId, int value)
        {
            string name = GetParameterValueName(device, parameterId, value);
            return string.IsNullOrEmpty(name) ? value.ToString(CultureInfo.InvariantCulture) : value.ToString(CultureInfo.InvariantCulture) + ": " + name;
        }

        public static string GetParameterDisplayNameInFrontOfColon(IDevice device, ParameterId parameterId)
        {
            return SystemManager.GetService<IParameterFormater>().GetParameterDisplayNameInFrontOfColon(device, parameterId);
        }

        public static string GetParameterUnit(IDevice device, ParameterId parameterId)
        {
            return SystemManager.GetService<IParameterFormater>().GetParameterUnit(device, parameterId);
        }
    }
}

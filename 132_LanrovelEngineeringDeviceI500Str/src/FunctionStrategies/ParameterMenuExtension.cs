using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Motor.Contracts;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    // snippet-IoLinkParameterMenuExtension
    public class ParameterMenuExtension : IParameterMenuExtension
    {
        // inject the service manager to the strategy
        public object Context { get; set; }

        /// <summary>
        /// Specifies whether a root node is required for the device. If not, the I500 has one root node maximum.
        /// </summary>
        public bool RootNodeRequired => true;

        /// <summary>
        /// Specifies whether the Sub Menu Jalousie is optimized.
        /// <example> 
        /// True - Jalousie is optimized and contains sub-menus: Drive parameters, Position controller, Speed controller
        /// False - Jalousie optimization with less sub-menus such as: Drive parameters, Positioning etc.
        /// </example>
        /// </summary>
        public bool SubMenuJalousieOptimized => true;

        /// <summary>
        /// Always true for this device.
        /// </summary>
        public bool IsIpsDevice => true;

    }
    // !snippet-IoLinkParameterMenuExtension
}

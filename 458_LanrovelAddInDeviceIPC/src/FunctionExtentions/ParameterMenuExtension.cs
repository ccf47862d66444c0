/*
 * Answers the parameter-menu queries with constants: IsIpsDevice false, RootNodeRequired true,
 * SubMenuJalousieOptimized false; Context is stored but not read here.
 */
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;

namespace Lanrovel.AddIn.DeviceIPC.FunctionExtentions
{
    public class ParameterMenuExtension : IParameterMenuExtension
    {
        public object Context { get; set; }

        public bool IsIpsDevice
        {
            get { return false; }
        }

        public bool RootNodeRequired
        {
            get { return true; }
        }

        public bool SubMenuJalousieOptimized
        {
            get { return false; }
        }
    }
}

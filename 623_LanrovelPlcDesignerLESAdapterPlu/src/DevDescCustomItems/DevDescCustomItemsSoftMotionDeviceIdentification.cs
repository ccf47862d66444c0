using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using PELTELOR.ElreVia.Core.Device;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
    /// <summary>
    /// Implements the ELREVIA device identification interface, so it can be passed wherever that
    /// identification is expected. All values are fixed at construction.
    /// </summary>
    public class DevDescCustomItemsSoftMotionDeviceIdentification : IDevDescCustomItemsSoftMotionDeviceIdentification, IDeviceIdentification
    {
        public DevDescCustomItemsSoftMotionDeviceIdentification(string id, int type, string version,
            string defaultInstanceName)
        {
            Id                  = id;
            Type                = type;
            Version             = version;
            DefaultInstanceName = defaultInstanceName;
        }

        #region IDeviceIdentification

        public string Id                  { get; }
        public int    Type                { get;}
        public string Version             { get; }
        public string DefaultInstanceName { get; }

        #endregion
    }
}

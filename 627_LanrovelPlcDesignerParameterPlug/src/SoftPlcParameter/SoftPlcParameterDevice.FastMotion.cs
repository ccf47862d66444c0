using DeviceObject = PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    internal partial class SoftPlcParameterDevice
    {
        /// <summary>
        /// Adds the section of the fast motion parameters at the end of the top level sections of
        /// the device's parameter set; null when the set has no string table for its name.
        /// </summary>
        private static DeviceObject.IParameterSection2 CreateFastMotionParameterSection(DeviceObject.IDeviceObject devObj, DeviceObject.IParameterSet5 parameterSet)
        {
            DeviceObject.IStringTable table = parameterSet.StringTable;
            if (table == null)
            {
                return null;
            }
            return parameterSet.AddParameterSection(table.CreateStringRef("", "", SECTION_NAME_FASTMOTOPN_PARAMETERS), table.CreateStringRef("", "", ""), -1);
        }
    }
}

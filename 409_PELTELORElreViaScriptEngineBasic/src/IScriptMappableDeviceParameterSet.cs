using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using System.Collections;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary>
    /// Script object which wraps a PELTELOR.ElreVia.DeviceObject.ProjectedDeviceParameterSet.<br/>
    /// This object becomes avaiable after project-device has be projected - see <c>get_device</c> of the project.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptMappableDeviceParameterSet : IScriptDeviceParameterSet, IList<IScriptDeviceParameter> {
        /// <summary>
        /// Flag indicating if wildcard is used with Always-IO-Mapping.
        /// </summary>
        bool io_always_mapping
        {
            // Acts on the wildcard used with always-IO-mapping.
            get;
            // Writing it changes the mapping behavior of the whole parameter set.
            set;
        }
    }
}

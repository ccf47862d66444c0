/*
 * An enumerated value element whose current choice can be read or set as an
 * IScriptEnumerationValue, or by its index among allowed_values.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    [ReleasedInterface]
    public interface IScriptEnumerationDataElement : IScriptValueDataElement
    {
        IScriptEnumerationValue enum_value { get; set; }

        IEnumerable<IScriptEnumerationValue> allowed_values { get; }

        int value_index { get; set; }

        /// <summary>
        /// An online read waits up to a timeout passed as nTimeout, which defaults to 1000.
        /// </summary>
        IScriptEnumerationValue read_online_enum_value(int nTimeout = 1000);

        void write_online_value(IScriptEnumerationValue value);

    }
}

/*
 * Descriptive data for a device: name, description, vendor, custom text and order number, plus
 * lists hinted as tuples of integer categories and string families.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    public interface IScriptDeviceInfo
    {
        string name { get; }

        string description { get; }

        string vendor { get; }

        [TypeHint("tuple[int]")]
        IList<object> categories { get; }

        [TypeHint("tuple[str]")]
        IList<object> families { get; }

        string custom { get; }

        string order_number { get; }

    }
}

/*
 * Describes a device family in a tree: it names its parent as a string and holds its child
 * families as objects.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    public interface IScriptDeviceFamily
    {
        int family_id { get; }

        string parent_family { get; }

        string name { get; }

        string description { get; }

        [TypeHint("tuple[IScriptDeviceFamily]")]
        IList<object> sub_families { get; }

    }
}

/*
 * Describes a device category by integer id, name and description, and links to its parent by
 * Guid.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    public interface IScriptDeviceCategory
    {
        int category_id { get; }

        Guid parent_category { get; }

        string name { get; }

        string description { get; }

    }
}

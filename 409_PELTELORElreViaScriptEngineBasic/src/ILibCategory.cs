/*
 * Describes a library category as read-only data: a Guid identity, a parent link that forms a
 * tree, three name forms and a version.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    public interface ILibCategory
    {
        Guid guid { get; }

        ILibCategory parent { get; }

        string default_name { get; }

        string name { get; }

        string localized_name { get; }

        Version version { get; }

    }
}

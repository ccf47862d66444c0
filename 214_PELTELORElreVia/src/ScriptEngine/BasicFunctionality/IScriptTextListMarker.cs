using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Every script object will additionally have this interface extension for identifying
    /// textlists. This is only here to distinguish the objects because several
    /// interfaces are derived from IScriptObject restricting its availability to selected
    /// objects via the IExtendedObject interfaces.
    /// At the end such an object has this extension anyway via the IExtendedObject mechanism,
    /// but this is a bit to complicated as we have to deal here with a set of extensions not
    /// known at this point. Thus we just use simple inheritance but this extension has to
    /// be declared manually for each script object like all other interface extensions.
    /// </summary>
    [Extends("All script objects", "3.5.11.0", new[] { typeof(IScriptObject) })]
    [ReleasedInterface]
    public interface IScriptTextListMarker
    {
        // Lets a script test whether an object is a text list without knowing its concrete
        // interfaces.
        bool is_textlist { get; }
    }
}

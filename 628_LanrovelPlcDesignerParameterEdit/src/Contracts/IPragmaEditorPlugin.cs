using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.ParameterEditor.Contracts
{
    /// <summary>
    /// The parameter editor plug-in as the host hands it out; written from its implementer
    /// (<c>PlugIn</c>, named by its SystemInterface attribute), which adds no members of its own.
    /// </summary>
    [ReleasedInterface]
    public interface IPragmaEditorPlugin
    {
    }
}

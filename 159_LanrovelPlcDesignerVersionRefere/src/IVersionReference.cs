namespace Lanrovel.PlcDesigner.VersionReference.Plugin
{
    /// <summary>
    /// The system interface of the version reference marker component.
    /// </summary>
    public interface IVersionReference
    {
    }
}

namespace ComponentModel
{
    // Named by the plug-in in a using line only.
}

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// A storage location for libraries; editable tells whether libraries may be installed into or
    /// removed from it.
    /// </summary>
    [ReleasedInterface]
    public interface ILibRepository
    {
        /// <summary>
        /// editable
        /// </summary>
        bool editable { get; }

        /// <summary>
        /// name
        /// </summary>
        string name { get; }

        /// <summary>
        /// root_folder
        /// </summary>
        string root_folder { get; }

    }
}

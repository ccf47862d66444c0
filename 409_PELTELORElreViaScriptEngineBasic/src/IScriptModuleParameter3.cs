using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the module parameter with its group.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleParameter3 : IScriptModuleParameter2
    {
        /// <summary>
        /// Id of the parameter group.
        /// </summary>
        string group_id
        {
            // Groups parameters on the page.
            get;
        }

        /// <summary>
        /// Name of the parameter group.
        /// </summary>
        string group_name
        {
            // Display name of the group.
            get;
        }
    }
}

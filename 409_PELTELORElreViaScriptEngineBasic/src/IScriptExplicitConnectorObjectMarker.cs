using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Script marker interface to check if a script object can act as a explicit connector container.<br/>
    /// Assume that firstly fetched extended script objects do not fit as you may write 
    /// e.g. object.is_extended and will likely to get an attribute error otherwise.
    /// </summary>
    [ReleasedInterface]
    [Extends("All script objects", "3.5.4.0", typeof(IScriptObject))]
    public interface IScriptExplicitConnectorObjectMarker
    {
        /// <summary>
        /// Returns true if the script object can act as a explicit connector container. Otherwise it returns false.
        /// </summary>
        bool is_explicit_connector
        {
            // Read this before any member of the extended connector interfaces, because objects
            // fetched without this check may lack them and a script would then get an attribute
            // error.
            get;
        }
    }
}

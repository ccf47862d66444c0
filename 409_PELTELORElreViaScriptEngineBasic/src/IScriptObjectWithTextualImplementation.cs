using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// a marker interface to mark objecst that possess a textual implementation that is available via IScriptObject.GetObjectRelevant<IScriptTextDocument>(TextualObjectType.Implementation)
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.6.0")]
    public interface IScriptObjectWithTextualImplementation : IScriptTextualObjectMarker
    {
        /// <summary>
        /// the textual implementation of the target object
        /// </summary>
        IScriptTextDocument textual_implementation { get; }
    }
}

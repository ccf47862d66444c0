using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// a marker interface to mark objecst that possess a textual declaration that is available via IScriptObject.GetObjectRelevant<IScriptTextDocument>(TextualObjectType.Declaration)
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.6.0")]
    public interface IScriptObjectWithTextualDeclaration : IScriptTextualObjectMarker
    {
        /// <summary>
        /// the textual declaration of the target object
        /// </summary>
        IScriptTextDocument textual_declaration { get; }
    }
}

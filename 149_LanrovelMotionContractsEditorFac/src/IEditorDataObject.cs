using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    /// <summary>
    /// The data object that the host gives the editor with its storage handler.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IEditorDataObject {
    }
}

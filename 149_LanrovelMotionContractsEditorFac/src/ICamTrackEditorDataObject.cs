/*
 * Extends IEditorDataObject, the type returned by IDataStorageHandler.EditorDataObject, with two
 * read-only flags about point-based data and the point limit.
 */
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface ICamTrackEditorDataObject : IEditorDataObject {
        [Obfuscation(Feature = "renaming", Exclude = true)]
        bool IsDataModelPointBased { get; }

        [Obfuscation(Feature = "renaming", Exclude = true)]
        bool IsPointAmountExceeded { get; }
    }
}

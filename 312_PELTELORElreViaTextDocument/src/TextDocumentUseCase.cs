/*
 * Names three document use cases. Temporary, with value zero, is the default when none is set.
 */
namespace PELTELOR.ElreVia.TextDocument
{
    public enum TextDocumentUseCase {
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute] Temporary,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute] Declaration,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute] Implementation
    }
}

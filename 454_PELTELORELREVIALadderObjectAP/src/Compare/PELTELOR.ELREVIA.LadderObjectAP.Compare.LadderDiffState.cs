/*
 * Classifies a compared row as equal, added, deleted or content-different; the byte values run 0,
 * 1, 2, then skip to 4.
 */
namespace PELTELOR.ELREVIA.LadderObjectAP.Compare {
    public enum LadderDiffState : byte {
        [ElreVia.Core.Components.ReleasedEnumMemberAttribute]
        Equal,

        [ElreVia.Core.Components.ReleasedEnumMemberAttribute]
        Added,

        [ElreVia.Core.Components.ReleasedEnumMemberAttribute]
        Deleted,

        [ElreVia.Core.Components.ReleasedEnumMemberAttribute]
        ContentDifferent = 4
    }
}

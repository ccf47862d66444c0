/*
 * Pairs a left and a right item, typed only as object, with the diff state between them.
 */
namespace PELTELOR.ELREVIA.LadderObjectAP.Compare {
    [ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ILadderDiffItem {
        object LeftItem { get;}

        object RightItem { get;}

        LadderDiffState DiffState { get;}
    }
}

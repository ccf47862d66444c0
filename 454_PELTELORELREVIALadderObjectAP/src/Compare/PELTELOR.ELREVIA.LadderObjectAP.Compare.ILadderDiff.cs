/*
 * Describes a diff of two ladder sides: a Calculate step, counts of additions, deletions and
 * changes, and left and right modification sets.
 */
namespace PELTELOR.ELREVIA.LadderObjectAP.Compare {
    [ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ILadderDiff {
        int Additions { get; }

        int Deletions { get; }

        int Changes { get; }

        void Calculate();

        LadderObject.Diff.IMods ModsLeft { get; }

        LadderObject.Diff.IMods ModsRight { get; }
    }
}

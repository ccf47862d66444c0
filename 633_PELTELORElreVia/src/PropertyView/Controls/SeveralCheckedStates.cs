/*
 * Nine check states, valued 0 to 8: unchecked, checked and crossed, plus grayed and colored
 * variants.
 */
namespace PELTELOR.ElreVia.PropertyView.Controls
{
    public enum SeveralCheckedStates
    {
        Unchecked = 0,
        UncheckedGrayed = 1,
        Checked = 2,
        CheckedGrayed = 3,
        CheckedLightGrayed = 4,
        CheckedRed = 5,
        CheckedYellow = 6,
        Crossed = 7,
        CrossedGrayed = 8
    }
}

/*
 * Three values stating whether an instance is not required, may be empty, or required.
 */
namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
    public enum Instance
    {
        NotRequired,
        CanBeEmpty,
        Required
    }
}

/*
 * Library usage kinds numbered 0 to 4; None is 0, which is also the enum's default value.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public enum VisuLibraryUsage
    {
        None = 0,
        MainElementLibrary = 1,
        ElementLibrary = 2,
        AdditionalLibrary = 3,
        PlaceholderReplacementLibrary = 4
    }
}

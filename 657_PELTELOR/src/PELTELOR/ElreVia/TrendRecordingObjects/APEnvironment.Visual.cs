// APEnvironment's member that names the visual object's named-styles helper (666's IStylesNamedObjectsHelper),
// moved here unchanged.
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    internal static partial class APEnvironment
    {
        public static IStylesNamedObjectsHelper StylesNamedObjectsHelperImpl { get { return s_bag.Value.StylesNamedObjectsHelperImplProvider.Value; } }
    }
}

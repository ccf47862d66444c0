/*
 * Holds the suffix the open-as-copy command gives copied style files.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.VisualStylesEditor
{
    static class Constants
    {
        internal const string StylesExtension = "visustyle.xml";
    }
}

/*
 * Declares an internal class whose only member is an empty public parameterless constructor; it
 * holds no state.
 */
using PELTELOR.ElreVia.Core.Browsing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.SourceCode;
using PELTELOR.ElreVia.ApplicationObject;

namespace _3S.ElreVia.UnitConversionObject
{
    class UnitConversionChecker
    {
        public UnitConversionChecker()
        {
        }
    }
}

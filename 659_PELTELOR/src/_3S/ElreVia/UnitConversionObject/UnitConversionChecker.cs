using _3S.ElreVia.Core.Browsing;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.SourceCode;
using _3S.ElreVia.ApplicationObject;

namespace _3S.ElreVia.UnitConversionObject
{
    /// <summary>
    /// Has no members besides an empty constructor.
    /// </summary>
    class UnitConversionChecker
    {
        public UnitConversionChecker()
        {
        }
    }
}

/*
 * Adds to external refactoring support a try-pattern lookup of a line number mapper for one meta
 * object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface ISupportExternalLineNumberMapping : ISupportExternalRefactoring
    {
        bool TryGetLineNumberMapper(IMetaObject mo, out LineNumberMapper mapper);
    }
}

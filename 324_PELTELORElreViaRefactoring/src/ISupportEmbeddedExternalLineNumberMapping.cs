/*
 * Adds to embedded external refactoring support a try-pattern lookup of a line number mapper for a
 * meta object and an embedded object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface ISupportEmbeddedExternalLineNumberMapping : ISupportEmbeddedExternalRefactoring
    {
        bool TryGetLineNumberMapper(IMetaObject mo, IEmbeddedObject embeddedObject, out LineNumberMapper mapper);
    }
}

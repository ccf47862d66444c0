/*
 * Refactoring support that also exposes a line number mapper as a property.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface ISupportLineNumberMapping : ISupportRefactoring
    {
        LineNumberMapper LineNumberMapper { get; }
    }
}

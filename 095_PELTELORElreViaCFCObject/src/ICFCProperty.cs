/*
 * Adds an explicit execution order switch to an object property; being nullable, it has an unset
 * state besides true and false.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface ICFCProperty : IObjectProperty
    {
        bool? UseExplicitExecutionOrder { get; set; }
    }
}

/*
 * Extends an implementation object with a read-only parameter manager.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface ICFCParameterImplementationObject : ICFCImplementationObject
    {
        ICFCParameterManager ParameterManager { get; }
    }
}

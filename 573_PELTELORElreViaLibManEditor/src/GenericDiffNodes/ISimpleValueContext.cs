using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes
{
    /// <summary>
    /// The node a simple value node writes its accepted value back through (a parameter or a redirection of the
    /// library manager); declared by no part, written from SimpleValueDiffGenericNode and its implementers.
    /// </summary>
    public interface ISimpleValueContext<T>
    {
        void AssignValue(IObject modifiableObject, T value);
    }
}

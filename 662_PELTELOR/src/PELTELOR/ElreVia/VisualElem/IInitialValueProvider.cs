namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface to support initial values for new added variable items.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IInitialValueProvider
    {
        /// <summary>
        /// Gets the initial value for the visu variable item.
        /// </summary>
        /// <param name="basicTypeNode">The basic type node of the visu variable item.</param>
        /// <returns>The initial value.</returns>
        object GetInitialValue(IBasicTypeNode basicTypeNode);
    }
}

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Creator of an input action.
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionCreator
    {
        /// <summary>
        /// Creates the input action.
        /// </summary>
        /// <returns>The input action.</returns>
        IInputAction CreateInputAction();
    }
}

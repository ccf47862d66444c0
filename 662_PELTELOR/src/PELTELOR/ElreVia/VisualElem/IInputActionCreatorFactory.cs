using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Factory to create input action creators.
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionCreatorFactory
    {
        /// <summary>
        /// Creates the input action creator for the given input action type.
        /// </summary>
        /// <param name="stInputActionTypeName">Name of the input action type.</param>
        /// <returns>The input action creator.</returns>
        IInputActionCreator CreateInstance(string stInputActionTypeName);
    }
}

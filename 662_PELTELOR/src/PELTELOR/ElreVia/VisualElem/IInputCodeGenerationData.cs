using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Core interface encapsulating all input data needed for code generation of an input action.
    /// </summary>
    [ReleasedInterface]
	public interface IInputCodeGenerationData
	{
        /// <summary>
        /// Gets the visual element.
        /// </summary>
        IVisualElem Element { get; }

        /// <summary>
        /// Gets the base position of the code fragment in the complete ST code of the input action.
        /// </summary>
        long BasePosition { get; }
	}
}

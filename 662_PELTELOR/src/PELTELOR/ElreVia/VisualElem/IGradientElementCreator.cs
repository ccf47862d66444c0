using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Gives access to the properties of elements which have a gradient of colors as colouring.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IGradientElementCreator
    {
        /// <summary>
        /// Determines whether a gradient painting is to used.
        /// </summary>
        /// <value><c>true</c> if a gradient painting is to used, otherwise <c>false</c>.</value>
        bool UseGradient { get; set; }

        /// <summary>
        /// The gradient of colors.
        /// </summary>
        /// <value>The gradient.</value>
        GradientView Gradient { get; set; }
    }
}

using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUImage
{
    /// <summary>
    /// The image property of a POU, method or action, as the painters of other parts read it.
    /// </summary>
    public interface IPOUImageProperty : IObjectProperty
    {
        Image OriginalImage { get; }

        Color TransparencyColor { get; }

        Image RenderedImage { get; }
    }

    /// <summary>
    /// Adds the faded image that editors show for a commented-out call.
    /// </summary>
    public interface IPOUImageProperty2 : IPOUImageProperty
    {
        Image FadedImage { get; }
    }
}

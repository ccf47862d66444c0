using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Some parameters, that characterize a main htm file (MAIN.htm or WEBVISU.HTM).
    /// </summary>
    [ReleasedInterface()]
    public interface IWebvisuMainHtmArguments
    {
        /// <summary>
        /// Since: Age of interface
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Since: Age of interface
        /// </summary>
        bool ScaleToDisplay { get; }

        /// <summary>
        /// Since: Age of interface
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Since: Age of interface
        /// </summary>
        int Height { get; }
    }

    /// <summary>
    /// See <see cref="IWebvisuMainHtmArguments"/>
    /// </summary>
    [ReleasedInterface]
    public interface IWebvisuMainHtmArguments2 : IWebvisuMainHtmArguments
    {
        /// <summary>
        /// Since: ELREVIA 3.5.2.0
        /// </summary>
        bool Clip { get; }
    }
}

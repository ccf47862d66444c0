using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// depends on <see cref="IWebVisualizationViewSettings"/>, <see cref="IWebvisuFile"/>
    /// </summary>
    [ReleasedInterface]
    public interface IWebvisuFileApplicationInformation
    {
        /// <summary>
        /// Generates an object containing information about the Wvs file.
        /// The object will be stored in the WebvisuFileProvider.
        /// </summary>
        IWebvisuFile GetWebvisuFile(string fileName);

        /// <summary>
        /// Generates an online object containing information about the htm file. The WebvisuFileProvider will store it.
        /// </summary>
        IWebvisuFile GetWebvisuMainHtmFile(IWebvisuMainHtmArguments args);
    }
}

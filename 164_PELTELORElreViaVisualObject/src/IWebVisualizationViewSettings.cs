using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Editable properties per <see cref="IWebVisualizationObject"/>.
    /// </summary>
    [ReleasedInterface()]
    public interface IWebVisualizationViewSettings
    {
        /// <summary>
        /// Name of the visualization shown first when the client starts.
        /// </summary>
        string StartVisu { get; set; }
        /// <summary>
        /// Name of the htm file the browser loads.
        /// </summary>
        string HtmFileName { get; set; }
        /// <summary>
        /// Refresh interval of the client.
        /// </summary>
        int UpdateRate { get; set; }
        /// <summary>
        /// Size of the communication buffer between client and controller.
        /// </summary>
        int CommBufferSize { get; set; }
        /// <summary>
        /// When true, the visualization is fitted to the client area.
        /// </summary>
        bool BestFit { get; set; }
        /// <summary>
        /// Chooses between detected and specified client size; ClientSize only matters when
        /// Specified.
        /// </summary>
        VisualClientSizeMode ClientSizeMode { get; set; }
        /// <summary>
        /// Client area size used when ClientSizeMode is Specified.
        /// </summary>
        Size ClientSize { get; set; }
    }

    /// <summary>
    /// Adds a flag kept only for stored settings; callers get an obsolete warning.
    /// </summary>
    [ReleasedInterface()]
    public interface IWebVisualizationViewSettings2 : IWebVisualizationViewSettings
    {
        /// <summary>
        /// Using this member raises an obsolete warning at compile time.
        /// </summary>
        [Obsolete("WebVisu client is not supported anymore")]
        bool ForceWebVisuClient { get; set; }
    }

    [ReleasedInterface()]
    public interface IWebVisualizationViewSettings3 : IWebVisualizationViewSettings2
    {
        /// <summary>
        /// Configures whether mouse (touchscreen) or just keyboard should be used for input by default.
        /// </summary>
        eDefaultInputSetting ClientOperationType { get; set; }
    }

    /// <summary>
    /// does not only apply to ScaleToDisplay_2_1 as a variant anymore, but the parameter keyword is still "keyword"!
    /// </summary>
    [ReleasedInterface()]
    public interface IWebVisualizationViewSettings4 : IWebVisualizationViewSettings3
    {
        /// <summary>
        /// When true, scaling keeps the aspect ratio.
        /// </summary>
        bool ScaleTypeIsotropic { get; set; }
    }

    [ReleasedInterface()]
    public interface IWebVisualizationViewSettings5 : IWebVisualizationViewSettings4
    {
        /// <summary>
        /// Whether a main start htm file is generated for this client.
        /// </summary>
        bool MainStartHtm { get; set; }
    }

    /// <summary>
    /// By default disabled for old projects, but new projects will automatically the setting to determine if touch input should be handled automatically.
    /// Currently does only apply to Iso-Display in its special variant.
    /// </summary>
    [ReleasedInterface()]
    public interface IWebVisualizationViewSettings6 : IWebVisualizationViewSettings5
    {
        bool HandleTouchEvents { get; set; }
    }

    [ReleasedInterface()]
    public interface IWebVisualizationViewSettings7 : IWebVisualizationViewSettings6
    {
        /// <summary>
        /// Name of the visualization shown for login.
        /// </summary>
        string LoginVisu { get; set; }
        /// <summary>
        /// controls freely sizable native WebBrowser client whether to fill the background (independent of image size!)
        /// </summary>
        bool FillBackground { get; set; }
    }

    [ReleasedInterface()]
    public interface IWebVisualizationViewSettings8 : IWebVisualizationViewSettings7
    {
        /// <summary>
        /// Configures whether the client should use to browser language setting.
        /// </summary>
        bool UseBrowserLanguage { get; set; }
    }
}

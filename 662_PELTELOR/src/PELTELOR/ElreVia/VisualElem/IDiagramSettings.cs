using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Content of the diagram's settings.
	/// Changes are to be made by calling the paint command <see cref="IDiagramSettingsCommand"/>.
	/// </summary>
	/// <seealso cref="IDiagramCreator.GetSettings"/>
	[ReleasedInterface]
	public interface IDiagramSettings : IGenericObject
	{
		/// <summary>
		/// Gets or sets the diagram's background color.
        /// Affected by the <see cref="UseBgColor"/> and the <see cref="BgStyleColor"/> properties.
		/// </summary>
		/// <value>The color.</value>
		Color BgColor { get; set; }
	}

    /// <summary>
    /// Content of the diagram's settings with color usage setting
    /// </summary>
    [ReleasedInterface]
    public interface IDiagramSettings2 : IDiagramSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether to use <see cref="IDiagramSettings.BgColor"/> property instead of <see cref="BgStyleColor"/> property.
        /// </summary>
        /// <value>
        /// <c>true</c> if BgColor should be used; otherwise, use <see cref="BgStyleColor"/> property. Default is false.
        /// </value>
        bool UseBgColor { get; set; }
    }


    /// <summary>
    /// Content of the diagram's settings with background style color
    /// </summary>
    [ReleasedInterface]
    public interface IDiagramSettings3 : IDiagramSettings2
	{
        /// <summary>
        /// Gets or sets the bg style of the diagram setting
        /// </summary>
        INamedStyleColor BgStyleColor { get; set; }
	}

    /// <summary>
    /// Content of the diagram's settings
    /// </summary>
    [ReleasedInterface]
    public interface IDiagramSettings4 : IDiagramSettings3
    {
        /// <summary>
        /// Gets or sets the additional axes settings of the diagram.
        /// </summary>
        IAxisSettings[] AdditionalYAxes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating how to draw the trend element background.
        /// </summary>
        /// <value>The background drawing strategy. Default is EDiagramBackground.Simple</value>
        EDiagramBackground DrawBackground { get; set; }
    }

    /// <summary>
    /// Content of the diagram's settings
    /// </summary>
    [ReleasedInterface]
    public interface IDiagramSettings5 : IDiagramSettings4
    {
        /// <summary>
        /// Returns a collection of trend variables with display infos.
        /// </summary>
        /// <returns></returns>
        System.Collections.Generic.IList<ITrendVariableDisplayInfo> VariableSettings { get; }

        /// <summary>
        /// Refreshes trend variable info list of the diagram's settings.
        /// Applies enabled/disabled state of variables in the collection to diagram settings.
        /// </summary>
        /// <param name="RefreshVariableSettings">Trend variable infos</param>
        void RefreshVariableSettings(System.Collections.Generic.IList<ITrendVariableDisplayInfo> RefreshVariableSettings);
    }
}

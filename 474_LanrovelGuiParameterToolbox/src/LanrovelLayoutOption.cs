namespace Lanrovel.Gui.ParameterToolbox
{
  /// <summary>
  /// LanrovelLayoutOption for parameter representation
  /// </summary>
  public enum LanrovelLayoutOption
  {
    /// <summary>
    /// Show text of parameter
    /// </summary>
    TextVisible,

    /// <summary>
    /// Show unit of parameter
    /// </summary>
    UnitVisible,

    /// <summary>
    /// Show parameter value in small size
    /// </summary>
    ValueAreaSmall,

    /// <summary>
    /// Show text above parameter value
    /// </summary>
    TextAboveValue,

		/// <summary>
		/// Show editor for parameter.
		/// </summary>
		EditorVisible
	}
}

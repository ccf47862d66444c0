using System.Collections.Generic;

namespace Lanrovel.Gui.PrintParameterList
{
  /// <summary>
  /// This class holds the properties that are used to create the report.
  /// </summary>
  internal class PrintDialogProperties
  {
    /// <summary>
    /// Private constructor: the class is only a holder of static values set before the report is
    /// made.
    /// </summary>
    private PrintDialogProperties()
    {
    }

    # region Properties

    /// <summary>
    /// Gets or sets the report title.
    /// </summary>
    public static string ReportTitle { get; set; }

    /// <summary>
    /// Gets or sets the device data.
    /// </summary>
    public static List<DeviceData> DeviceData { get; set; }

    /// <summary>
    /// Gets or sets the text that should be printed in the
    /// 1st line of the page header and the page footer.
    /// </summary>
    public static string Line1Text
    { get; set; }

    /// <summary>
    /// Gets or sets the text that should be printed in the
    /// 2nd line of the page header and the page footer.
    /// </summary>
    public static string Line2Text
    { get; set; }

    /// <summary>
    /// Gets or sets the text that should be printed in the
    /// 3rd line of the page header and the page footer.
    /// </summary>
    public static string Line3Text
    { get; set; }

    # endregion
  }
}

namespace ELREVIA.PLCopenXMLCommon
{
  /// <summary>
  /// This class serves as the namespace for settings allowed by the PLCopen TC6 XML schema for the data element's mandatory 
  /// attribute handleUnknown which describes how the tool must handle a data element unknown to a tool importing PLCopenXML.
  /// </summary>
  public static class HandleUnknownValues
  {
    /// <summary>
    /// Indicates that the importing tool shall delete the data and write a warning message in the log.
    /// </summary>
    public const string Discard = "discard";

    /// <summary>
    /// Indicates that the importing tool shall replace the data with its target definition or suggest a replacement to the user. If no replacement is possible (i.e. I/O element) the behavior is identical to the discard option.
    /// </summary>
    public const string Implementation = "implementation";

    /// <summary>
    /// Indicates that the importing tool shall handle the data element like any other implementation specific data and preserve it as such. The importing tool shall preserve the data for later XML export or
    /// copy and paste operations in the same manner as shown on the graphical views of the project. This setting is the default.
    /// </summary>
    public const string Preserve = "preserve";
  }
}

namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Model
{
  public enum ParameterSetFileFormat
  {
    /// <summary>
    /// None is zero, so an unset format field reads as None.
    /// </summary>
    None = 0,
    Gdc = 1,
    Csv = 2,
    Txt = 3,
    PrivalixXml = 4,
    Lda = 5,
    // The names the file format classes use.
    Xml = PrivalixXml,
    XmlEcat = PrivalixXml,
    LanrovelDrivesApplication = Lda,
    // The LES adapter's (623) name: the default format of a written parameter set.
    Default = Gdc
  }
}

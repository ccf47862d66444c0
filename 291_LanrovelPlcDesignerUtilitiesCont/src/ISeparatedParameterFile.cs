namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Interface provides settings of a seperated parameter file settings.
  /// </summary>
  public interface ISeparatedParameterFile
  {
    /// <summary>
    /// Specifies support of a separated parameter file (file b 75539182 global.par) which is created on a ElreVia device upgrade at first time.
    /// This file should be used instead of "Customitems"'.
    /// </summary>
    bool IsSupported { get; }

    /// <summary>
    /// Contains path + filename to the separated parameter file.
    /// </summary>
    string Path { get; }
  }
}

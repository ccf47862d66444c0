namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Interface provides settings to check the GUID versions of a fielddevice and the depending
  /// parameter set folder structure configuration.
  /// </summary>
  public interface IFieldDeviceParameterSets
  {
    /// <summary>
    /// Specifies support of save field device parameter sets by parameter set changed date
    /// </summary>
    bool ParSetConfigFileWithParSetChangedDate { get; }

    /// <summary>
    /// Specifies, that a device plc (i550+)/simulation supports save of field parameter sets (par_setx.txt + references to field devices twin.
    /// Supports must support one mechanism 'ParSetChangedDate', 'ParSetConfigFileWithParSetChangedDate',
    ///  non of both or both?.
    /// </summary>
    bool SupportsSaveFieldParameterSets { get; }

    /// <summary>
    /// Specifies target FENVAVEL LES download mode. Advanced mode = 'EParameterCategory.Advanced' else 'EParameterCategory.Expert'
    /// </summary>
    bool I550AdvancedSupported { get; }
  }
}

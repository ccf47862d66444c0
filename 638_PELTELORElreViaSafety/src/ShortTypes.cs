namespace PELTELOR.ElreVia.Safety
{
  using PELTELOR.ElreVia.Core.Components;

  /// <summary>
  /// This class provides constants.
  /// </summary>
  [ReleasedClass()]
  public static class ShortTypes
  {
    #region Short type strings

    /// <summary>
    /// Standard shorttype for a <see cref="SafetyApplicationObject"/>.
    /// </summary>
    public const string TYPE_SHORT_APP = "APP";

    /// <summary>
    /// Standard shorttype for a <see cref="SafetyProgram"/>.
    /// </summary>
    public const string TYPE_SHORT_PROGRAM = "PRG";

    /// <summary>
    /// Standard shorttype for a <see cref="SafetyBasicFBObject"/>.
    /// </summary>
    public const string TYPE_SHORT_FB = "FB";

    /// <summary>
    /// Standard shorttype for a <see cref="SafetyGlobalVarObject"/>.
    /// </summary>
    public const string TYPE_SHORT_GVL = "GVL";

    /// <summary>
    /// Standard shorttype for a <see cref="SafetyTaskObject"/>.
    /// </summary>
    public const string TYPE_SHORT_TASK = "TASK";

    /// <summary>
    /// Standard shorttype for a <see cref="SafetyMappingObject"/>.
    /// </summary>
    public const string TYPE_SHORT_MAPPING = "MAP";

    /// <summary>
    /// Standard shorttype for a <see cref="SafetyConfigurationObject"/>.
    /// </summary>
    public const string TYPE_SHORT_CONFIG = "CNF";

    /// <summary>
    /// Standard shorttype for a <see cref="SafetyInitParamsObject"/>.
    /// </summary>
    public const string TYPE_SHORT_IPARAMS = "PAR";

    #endregion Short type strings
  }
}

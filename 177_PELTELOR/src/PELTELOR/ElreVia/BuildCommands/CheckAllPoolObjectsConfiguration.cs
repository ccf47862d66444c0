using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.FeatureConfiguration;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.BuildCommands
{
  /// <summary>
  /// Holds the pointer size handed out to the check-all-pool-objects feature; it stays 0 until
  /// SetPointerSize is called.
  /// </summary>
  [TypeGuid("{DDF36646-1639-4F84-985B-8F780084E4E7}")]
  public sealed class CheckAllPoolObjectsDeviceSpecificProperties : IDeviceSpecificProperties
  {
    int _iPointerSize;
    internal void SetPointerSize(int iPointerSize)
    {
      this._iPointerSize = iPointerSize;
    }

    public Int32 PointerSize
    {
      get { return this._iPointerSize; }
    }
  }

  /// <summary>
  /// Supplies device properties to the check-all-pool-objects feature only while enabled through
  /// SetProvideCheckAllPoolObjectsConfiguration.
  /// </summary>
  [TypeGuid("{DC780E45-3A35-46FB-AC76-724D2B4C9918}")]
  public class CheckAllPoolObjectsConfigurationProvider : ICheckAllPoolObjectsConfigurationProvider
  {
    #region Configuration provider member

    /// <summary>
    /// Static, so enabling through any instance affects every instance of the provider.
    /// </summary>
    static bool s_bProvideCheckAllPoolObjectsConfiguration;
    internal void SetProvideCheckAllPoolObjectsConfiguration(bool bProvideCheckAllPoolObjectsConfiguration)
    {
      s_bProvideCheckAllPoolObjectsConfiguration = bProvideCheckAllPoolObjectsConfiguration;
    }

    static CheckAllPoolObjectsDeviceSpecificProperties s_deviceSpecificProperties = new CheckAllPoolObjectsDeviceSpecificProperties();
    public IDeviceSpecificProperties DeviceSpecificProperties
    {
      get
      {
        // Returns null while disabled, so callers must handle a missing configuration.
        if (s_bProvideCheckAllPoolObjectsConfiguration)
          return s_deviceSpecificProperties;
        else
          return null;
      }
    }
    #endregion
  }
}

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Firmware.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;

namespace Lanrovel.PlcDesigner.Firmware.Plugin;

/// <summary>
/// Global environment for AP.
/// </summary>
public static class APEnvironment
{
  /// <summary>
  /// Lazily created bag of injected dependencies.
  /// </summary>
  private static readonly Lazy<DependencyBag> s_bag = new(() => new DependencyBag());

  /// <summary>
  /// Gets the instance of <see cref="IObjectManager13"/>.
  /// </summary>
  /// <returns>
  /// The <see cref="IObjectManager13"/>.
  /// </returns>
  public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

  /// <summary>
  /// Gets the engine.
  /// </summary>
  /// <returns>
  /// The <see cref="IEngine5"/>.
  /// </returns>
  public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

  /// <summary>
  /// Gets LanrovelUtilities contract. Maybe NULL if Utilities Plugin is not available.
  /// </summary>
  public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities?.Value;

  /// <summary>
  /// Gets LanrovelLesAdapter contract. Maybe NULL if LesAdapter Plugin is not available.
  /// </summary>
  public static ILanrovelLesAdapter LanrovelLesAdapter => s_bag.Value.LanrovelLesAdapter?.Value;

  /// <summary>
  /// Gets LanrovelEssential contract. Maybe NULL if Essential Plugin is not available.
  /// </summary>
  public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential?.Value;

  /// <summary>
  /// Gets LanrovelFirmware contract.
  /// </summary>
  public static ILanrovelFirmware LanrovelFirmware => s_bag.Value.LanrovelFirmware.Value;

  /// <summary>
  /// Gets LanrovelParameter contract.
  /// </summary>
  public static ILanrovelParameter LanrovelParameter => s_bag.Value.LanrovelParameter.Value;

  /// <summary>
  /// Gets LanrovelEngineeringSystemProvider contract.
  /// </summary>
  public static IEngineeringSystemProvider EngineeringSystemProvider => s_bag.Value.EngineeringSystemProvider.Value;
}

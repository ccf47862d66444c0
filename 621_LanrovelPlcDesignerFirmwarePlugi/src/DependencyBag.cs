using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Firmware.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Firmware.Plugin;

/// <summary>
/// Holds the component model's injected providers for the static APEnvironment accessors. It is
/// created once, through the lazy field there, so every accessor shares the same set of providers.
/// Providers marked Optional may stay null when the plug-in that supplies them is absent.
/// </summary>
internal class DependencyBag : IDependencyInjectable
{
  /// <summary>
  /// Initializes a new instance of the <see cref="DependencyBag"/> class.
  /// </summary>
  public DependencyBag()
  {
    // Injection runs inside the constructor, so the providers are filled in before the instance is
    // handed out. Reading a required provider before this point would return null.
    PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
  }

  /// <summary>
  /// Injection Complete. Nothing is needed at the moment.
  /// </summary>
  public void InjectionComplete()
  {
  }

  /// <summary>
  /// Gets the engine.
  /// </summary>
  /// <value>
  /// The engine.
  /// </value>
  [InjectSingleInstance(Shared = true)]
  public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

  /// <summary>
  /// Gets the objectManager.
  /// </summary>
  /// <value>
  /// The objectManager.
  /// </value>
  [InjectSingleInstance(Shared = true)]
  public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

  /// <summary>
  /// Gets LanrovelUtilities closed libary contract. Maybe NULL if Utilities Plugin is not available.
  /// </summary>
  /// <value>
  /// The LanrovelUtilities.
  /// </value>
  [InjectSingleInstance(Shared = true, Optional = true)]
  public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

  /// <summary>
  /// Gets LanrovelLesAdapter closed libary contract. Maybe NULL if LesAdapter Plugin is not available.
  /// </summary>
  /// <value>
  /// The LanrovelLesAdapter.
  /// </value>
  [InjectSingleInstance(Shared = true, Optional = true)]
  public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

  /// <summary>
  /// Gets LanrovelFirmware open libary contract.
  /// </summary>
  /// <value>
  /// The LanrovelFirmware.
  /// </value>
  [InjectSingleInstance(Shared = true)]
  public ISharedSingleInstanceProvider<ILanrovelFirmware> LanrovelFirmware { get; private set; }

  /// <summary>
  /// Gets LanrovelParameter open libary contract.
  /// </summary>
  /// <value>
  /// The LanrovelParameter.
  /// </value>
  [InjectSingleInstance(Shared = true)]
  public ISharedSingleInstanceProvider<ILanrovelParameter> LanrovelParameter { get; private set; }

  /// <summary>
  /// Gets LanrovelEssential closed libary contract. Maybe NULL if Essential Plugin is not available.
  /// </summary>
  /// <value>
  /// The LanrovelEssential.
  /// </value>
  [InjectSingleInstance(Shared = true, Optional = true)]
  public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

  /// <summary>
  /// Gets LanrovelEngineeringSystemProvider singleton. Maybe NULL if EngineeringSystemProvider Plugin is not available.
  /// </summary>
  /// <value>
  /// The LanrovelEngineeringSystemProvider.
  /// </value>
  [InjectSingleInstance(Shared = true, Optional = true)]
  public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }
}

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Contracts;

namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin
{
  /// <summary>
  /// Holds the shared providers this plugin needs. Providers marked Optional may be absent at
  /// runtime, which is why APEnvironment callers of those services must expect null;
  /// Helper.AreAllReferencedPlugInsAvailable checks exactly the three optional Lanrovel ones.
  /// </summary>
  internal class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
  {
    public DependencyBag()
    {
      // Injection runs in the constructor, so every provider property is populated (or left null
      // if optional and missing) before the instance leaves the Lazy factory in APEnvironment.
      ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    /// <summary>
    /// Required by IDependencyInjectable; nothing has to be finished after injection.
    /// </summary>
    public void InjectionComplete()
    {
    }
      

    /// <summary>
    /// Gets or sets provider for an IEngine.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

    /// <summary>
    /// Gets or sets provider for an IObjectManager.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

    /// <summary>
    /// Gets or sets provider for an ILanrovelUtilities.
    /// </summary>
    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

    /// <summary>
    /// Gets or sets provider for an ILanrovelLesAdapter.
    /// </summary>
    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

    /// <summary>
    /// Gets or sets provider for an ILanrovelLinuxController.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanrovelLinuxController> LanrovelLinuxController { get; private set; }

    /// <summary>
    /// Gets or sets provider for an ILanrovelEssential.
    /// </summary>
    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

    /// <summary>
    /// Gets or sets provider for an IOnlineManager.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

    /// <summary>
    /// Gets or sets provider for an IMessageStorage.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

    /// <summary>
    /// Gets or sets provider for an ILanguageModelManager.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanguageModelManager12> LanguageModelMgrProvider { get; private set; }

    /// <summary>
    /// Gets or sets provider for an IObjectManagerUtilities.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilities { get; private set; }
    
    /// <summary>
    /// Gets or sets provider for an IEngineeringSystemProvider.
    /// </summary>
    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }
  }
}

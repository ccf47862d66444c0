using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Lanrovel.PlcDesigner.DeviceFamilyi9xx.Contracts;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;

namespace Lanrovel.PlcDesigner.DeviceFamilyi9xx.Plugin
{
  /// <summary>Provides access to references of IEC Objects</summary>
  public static class APEnvironment
  {
    #region fields

    /// <summary>Can be used to access the engine</summary>
    public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

    /// <summary>Can be used to access language model management</summary>
    public static ILanguageModelManager12 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

#pragma warning disable CA1001
    /// <summary>
    /// The bag is built on first access to any property, so dependency injection runs once and
    /// lazily, not when the class loads.
    /// </summary>
    private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

    /// <summary>Can be used to access the service object for message management</summary>
    public static IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;

    /// <summary>Can be used to access the service object for online management</summary>
    public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

    /// <summary>Can be used to access some utility functions of the object manager</summary>
    public static IObjectManagerUtilities ObjectManagerUtilities => s_bag.Value.ObjectManagerUtilities.Value;

    #endregion fields

    #region Properties

    /// <summary>Can be used to access the service object of the object manager</summary>
    public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
    /// <summary>Can be used to access the core utilities</summary>
    public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;

    /// <summary>Can be used to access the services of the plug-in Lanrovel.LesAdapter</summary>
    public static ILanrovelLesAdapter LanrovelLesAdapter => s_bag.Value.LanrovelLesAdapter.Value;

    /// <summary>Can be used to access the services of the plug-in Lanrovel.Essential</summary>
    public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential.Value;

    /// <summary>Can be used to access the services of the plug-in Lanrovel.Parameter</summary>
    public static ILanrovelParameter LanrovelParameter => s_bag.Value.LanrovelParameter.Value;

    /// <summary>Can be used to access the services of the plug-in Lanrovel.i9xx</summary>
    public static ILanrovelI9xx LanrovelI9xx => s_bag.Value.LanrovelI9xx.Value;

    /// <summary>
    /// Optional dependency: may be null if the providing plug-in is not installed.
    /// </summary>
    public static IEngineeringSystemProvider EngineeringSystemProvider => s_bag.Value.EngineeringSystemProvider.Value;

    #endregion Properties
  }

  /// <summary>
  /// Holds the injected service providers; the static APEnvironment reads everything through one
  /// shared instance.
  /// </summary>
  internal class DependencyBag : IDependencyInjectable
  {
    public DependencyBag()
    {
      // Injection happens in the constructor, so every provider property is set before the Lazy
      // hands the bag out.
      ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    #region IDependencyInjectable implementation

    public void InjectionComplete()
    {
    }

    #endregion IDependencyInjectable implementation

    #region Properties

    /// <summary>
    /// Required services: injection fails if they are absent, so these providers are never null
    /// after construction.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanguageModelManager12> LanguageModelMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilities { get; private set; }

    /// <summary>
    /// Optional providers stay null when the plug-in is missing; Init checks
    /// AreAllReferencedPlugInsAvailable before subscribing to handlers that use them.
    /// </summary>
    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanrovelParameter> LanrovelParameter { get; private set; }
    
    /// <summary>
    /// Required rather than optional, because this plug-in itself provides ILanrovelI9xx.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanrovelI9xx> LanrovelI9xx { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }

    #endregion Properties
  }
}

/*
 * Holds providers for the services the bookmark code uses, filled in by the component model while
 * the bag is being constructed. APEnvironment creates one bag lazily and reads each service
 * through its provider's Value, so the bag stores providers rather than the service instances
 * themselves.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Bookmarks
{
  internal class DependencyBag : IDependencyInjectable
  {
    #region [Properties].[Public].[Auto]
    [InjectSingleInstance(Shared=true)]
    public ISharedSingleInstanceProvider<BookmarkManager> BookmarkMgrProvider { get; private set; }
    [InjectSingleInstance(Shared=true)]
    public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
    [InjectSingleInstance(Shared=true)]
    public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
    [InjectSingleInstance(Shared=true)]
    public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }
    [InjectSingleInstance(Shared=true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
    #endregion

    #region Constructor
    /// <summary>
    /// Injection runs inside the constructor, so every provider is set by the time the constructor
    /// returns. The private setters mean only the reflection-based injection assigns them.
    /// </summary>
    public DependencyBag()
    {
      Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
    }
    #endregion

    #region [IDependencyInjectable Members]
    /// <summary>
    /// Nothing more is needed after injection; this empty method only satisfies
    /// IDependencyInjectable.
    /// </summary>
    public void InjectionComplete()
    {
    }
    #endregion
  }
}

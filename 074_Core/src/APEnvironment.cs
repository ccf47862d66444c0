/*
 * Exposes the engine through a static property that lazily builds one dependency bag, whose
 * constructor asks the component model to inject a shared engine provider into it.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;

internal static class APEnvironment
{
  public static IEngine Engine
  {
    get { return s_bag.Value.EngineProvider.Value; }
  }

  /// <summary>
  /// Lazy defers injection until Engine is first read, and builds the bag only once, even across
  /// threads.
  /// </summary>
  private static readonly System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());
}

internal class DependencyBag : IDependencyInjectable
{
  #region ctor

  public DependencyBag()
  {
    ComponentModel.Singleton.InjectDependencies(this, GetType());
  }

  #endregion ctor

  public void InjectionComplete()
  {
  }

  [InjectSingleInstance(Shared = true)]
  public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
}

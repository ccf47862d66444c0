/*
 * Exposes the engine through a static property. On first use, a dependency bag is built whose
 * constructor has the component model inject a shared single-instance engine provider. Each access
 * then reads that provider's value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace _3S.ELREVIA.Environment
{
  internal static class APEnvironment
  {
    public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;

    /// <summary>
    /// Lazy's default mode runs this factory at most once, even across threads.
    /// </summary>
    private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
  }

  internal class DependencyBag : IDependencyInjectable
  {
    public DependencyBag() =>
      ComponentModel.Singleton.InjectDependencies(this, GetType());

    public void InjectionComplete() {}

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
  }
}

/*
 * Holds the providers that the component model fills in, and is created only through
 * APEnvironment's Lazy field. The constructor hands the instance and its runtime type to
 * ComponentModel.Singleton.InjectDependencies, which sets the attributed properties through their
 * private setters; APEnvironment then reads them. Properties marked Shared use the shared provider
 * interfaces, and the rest use the plain single-instance ones. ScriptDriverProjectsProvider is the
 * only multiple-instance provider.
 */
namespace PELTELOR.ElreVia.ScriptDriverVisualization
{
  using PELTELOR.ElreVia.Core.ComponentModel;
  using PELTELOR.ElreVia.VisualElemRepository;
  using PELTELOR.ElreVia.VisualObject;
  using PELTELOR.ElreVia.VisualElem;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.ScriptEngine;

  internal class DependencyBag : IDependencyInjectable
  {
    public DependencyBag()
    {
      ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    /// <summary>
    /// Required by IDependencyInjectable; nothing here needs setup after injection.
    /// </summary>
    public void InjectionComplete()
    { }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IVisualElementRepository10> VisualElementRepositoryProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IVisualElementSigning> VisualElementSigningProvider { get; private set; }

    /// <summary>
    /// Provides the object manager.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IVisualElemCreatorFactory> VisualElemCreatorFactoryProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IInputActionCreatorFactory> InputActionCreatorFactoryProvider { get; private set; }

    /// <summary>
    /// A multiple-instance provider; APEnvironment.ScriptDriverProjects takes only its first entry.
    /// </summary>
    [InjectMultipleInstances(Shared = true)]
    public ISharedMultipleInstancesProvider<IScriptDriverProjects> ScriptDriverProjectsProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<INamedStyleColor2> NamedStyleColorWrapperProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }
  }
}

/*
 * Gathers the services the project compare code depends on into one object: the constructor hands
 * the instance and its runtime type to the component model's singleton, which fills the attributed
 * properties. Each property's attribute states the kind of dependency it wants: one instance, one
 * shared instance, any instance, many instances, the frame form or the active profile. Some are
 * flagged Optional. The class never assigns any property itself, because the setters are private
 * and only the injection call fills them.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.ProjectCompare
{
  internal class DependencyBag
    : IDependencyInjectable
  {
    /// <summary>
    /// Injection runs inside the constructor, so whatever the component model supplies is already
    /// in place by the time the new instance is returned to the caller.
    /// </summary>
    public DependencyBag()
    {
      ComponentModel.Singleton.InjectDependencies(
        this,
        this.GetType());
    }

    /// <summary>
    /// Required by IDependencyInjectable. It is empty here, so nothing runs after the properties
    /// are filled.
    /// </summary>
    public void InjectionComplete() {}

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager15> ObjectMgrProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }

    [InjectSingleInstance(Shared=true)]
    public ISharedSingleInstanceProvider<IUserManagement3> UserManagementProvider { get; private set; }

    /// <summary>
    /// Of the single-instance dependencies, only this one is flagged Optional, so code reading it
    /// should not assume a provider was supplied.
    /// </summary>
    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IVersionCompatibilityManager> VersionCompatibilityMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IStandardCommand> ProjectCompareCommandProvider { get; private set; }
    
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

    /// <summary>
    /// Unlike most members, this and ProfileInformation hold the injected object directly rather
    /// than a provider for it.
    /// </summary>
    [InjectFrameForm]
    public IWinFormWrapperProxy FrameFormProxy { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

    /// <summary>
    /// The comparer interface is requested twice: through an any-instance provider and through an
    /// optional multiple-instances provider. The mergers and embedded diff viewer factories below
    /// follow the same pattern.
    /// </summary>
    [InjectAnyInstance]
    public IAnyInstanceProvider<IEmbeddedObjectComparer> AnyEmbeddedObjectComparerProvider { get; private set; }

    [InjectMultipleInstances(Optional=true)]
    public IMultipleInstancesProvider<IEmbeddedObjectComparer> EmbeddedObjectComparersProvider { get; private set; }

    [InjectAnyInstance]
    public IAnyInstanceProvider<IEmbeddedObject3WayMerger> AnyEmbeddedObject3WayMergerProvider { get; private set; }

    [InjectMultipleInstances(Optional = true)]
    public IMultipleInstancesProvider<IEmbeddedObject3WayMerger> EmbeddedObject3WayMergersProvider { get; private set; }

    [InjectMultipleInstances(Optional = true)]
    public IMultipleInstancesProvider<ICustomizedEmbeddedDiffViewerFactorySelector> CustomizedEmbeddedDiffViewerFactorySelectorsProvider { get; private set; }

    [InjectMultipleInstances(Optional = true)]
    public IMultipleInstancesProvider<IEmbeddedDiffViewerFactory> EmbeddedDiffViewerFactoriesProvider { get; private set; }

    [InjectAnyInstance]
    public IAnyInstanceProvider<IEmbeddedDiffViewerFactory> AnyEmbeddedDiffViewerFactoryProvider { get; private set; }

    [InjectMultipleInstances(Optional=true)]
    public IMultipleInstancesProvider<IObjectComparer> ObjectComparersProvider { get; private set; }

    [InjectMultipleInstances(Optional=true)]
    public IMultipleInstancesProvider<IObjectPropertyComparer> ObjectPropertyComparersProvider { get; private set; }
    
    [InjectMultipleInstances(Optional=true)]
    public IMultipleInstancesProvider<IObjectPropertyDiffViewerFactory> ObjectPropertyDiffViewerFactoriesProvider { get; private set; }

    [InjectActiveProfile]
    public IProfileInformation ProfileInformation { get; private set; }
    
    /// <summary>
    /// These two ask for shared multiple-instance providers, whereas the other multiple-instance
    /// dependencies are not marked Shared.
    /// </summary>
    [InjectMultipleInstances(Shared=true, Optional=true)]
    public ISharedMultipleInstancesProvider<IObjectMatcher> ObjectMatchersProvider { get; private set; }
    
    [InjectMultipleInstances(Shared = true, Optional = true)]
    public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IObjectAccessProperty> ObjectAccessPropertyProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IPermissionCheckerFactory> ObjectPermissionCheckerFactoryProvider { get; private set; }
  }
}

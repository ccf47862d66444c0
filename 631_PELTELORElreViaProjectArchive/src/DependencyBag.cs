/*
 * Gathers every dependency this assembly uses as attributed properties that the component model
 * fills in. The constructor passes the instance and its runtime type to the component model
 * singleton, which reads the injection attribute on each property. APEnvironment then reads these
 * properties from its single lazily created bag. Shared = true selects a shared single-instance
 * provider type, and the properties with Optional = true are the ones APEnvironment exposes with
 * an OrNull suffix, except the category list. InjectionComplete, part of IDependencyInjectable,
 * does nothing here.
 */
using ELREVIA.InstallerIntegration;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceObject;

using ELREVIA.ProjectUpdateConfigurator;

namespace PELTELOR.ElreVia.ProjectArchive
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.ComponentModel;

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing GetType() hands over the runtime type. Because injection runs inside the
            // constructor, the call finishes before APEnvironment can read any property.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }


        [InjectSingleInstance(Shared = true, Optional = true)]        
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager7> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        

        /// <summary>
        /// The category list and the GUID-keyed category lookup are two separate providers for the
        /// same interface: the first is a multiple-instances provider marked optional, and the
        /// second creates one instance for a given type GUID.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IProjectArchiveCategory> ProjectArchiveCategoriesProvider { get; private set; }
        [InjectAnyInstance]
        public IAnyInstanceProvider<IProjectArchiveCategory> AnyProjectArchiveCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IExtractProjectArchiveNotifyHandler3> ExtractProjectArchiveNotifyHandlerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ProjectArchiveEventProvider> ProjectArchiveEventProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IProjectInspectionService3> ProjectInspectionServiceProvider { get; private set; }

        [InjectAnyTypeInformation]
        public IAnyTypeInformation AnyTypeInfo { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IProjectUpdateConfigurator> ProjectUpdateConfiguratorProvider { get; private set; }

        /// <summary>
        /// Left empty; the bag needs no follow-up work once its properties are set.
        /// </summary>
        public void InjectionComplete()
        {         
        }
    }
}

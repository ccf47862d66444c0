/*
 * Holds the components the object manager needs, filled in by the component model while the bag is
 * constructed. Each property is a provider whose attribute tells the injector what to supply: a
 * single instance, every registered instance, any instance chosen by type GUID, type information,
 * or the active profile. APEnvironment creates one bag lazily and reaches every service through
 * it.
 */
using ELREVIA.ProjectFormat;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.ObjectManager
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection happens inside the constructor, so the attributed properties are set as
            // part of construction; GetType() passes the runtime type whose properties are to be
            // filled.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; it does nothing here, so the bag is ready as soon as
        /// injection returns.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// APEnvironment reads shared providers such as this one through Value, whereas it reads
        /// non-shared ones, like the archive writer and reader providers, through Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter2> BinaryArchiveWriterProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter2> NewBinaryArchiveWriterProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader2> NewBinaryArchiveReaderProvider { get; private set; }

        /// <summary>
        /// Supplies only type information, not an instance; APEnvironment uses it for the XML
        /// reader's type GUID.
        /// </summary>
        [InjectSingleTypeInformation]
        public ISpecificTypeInformation XmlArchiveReaderTypeInfo { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

        /// <summary>
        /// Optional multiple-instance injection; APEnvironment hands out the provider's Create
        /// result as the factory sequence.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IObjectFactory> ObjectFactoriesProvider { get; private set; }

        /// <summary>
        /// Resolves an archive reader by type GUID at call time, backing
        /// APEnvironment.CreateArchiveReader.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IArchiveReader> AnyArchiveReaderProvider { get; private set; }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IObjectNameConflictChecker> ObjectNameConflictCheckersProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IArchiveWriter> AnyArchiveWriterProvider { get; private set; }

        /// <summary>
        /// Maps a type GUID to its Type or TypeInformation for APEnvironment.GetType and
        /// GetTypeInformation.
        /// </summary>
        [InjectAnyTypeInformation]
        public IAnyTypeInformation AnyTypeInfo { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IObjectRelationshipCheckProvider> ObjectRelationshipCheckProvidersProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IProjectConverterFactory> ProjectConverterFactoriesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager4> SecurityMgrProvider { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IStructuredViewDeterminationProvider> StructuredViewDeterminationProvidersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IStructuredViewDeterminator> StructuredViewDeterminatorProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ELREVIA.Objects.Project.IProjectRecoveryService> ProjectRecoveryServiceProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IStorageProvider> StorageProvidersProvider { get; private set; }

        /// <summary>
        /// Optional is set to false explicitly here and for the storage provider, unlike the
        /// optional multiple-instance providers above.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IStorageService> StorageServiceProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IStorage> StorageProvider { get; private set; }
    }
}

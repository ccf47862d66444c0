using System;
using System.Collections.Generic;
using ELREVIA.ProjectFormat;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Componenten, Dienste und Instanzen, die dem ObjectManager und dem ObjectManager.plugin von der
    /// Anwendung zur Verfügung gestellt werden.
    /// </summary>
    internal static class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// The current Profile
        /// </summary>
        public static Profile Profile
        {
            get { return s_bag.Value.ProfileInformation.Profile; }
        }

        /// <summary>
        /// Name of the current Profile
        /// </summary>
        public static string ProfileName
        {
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        /// <summary>
        /// Provides the ObjectManager
        /// </summary>
        /// <returns>the ObjectManager</returns>
        public static ObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Erzeugt einen neuen BinaryArchiveWriter zum Sichern binärverschlüsselter Projekte.
        /// </summary>
        /// <returns>Die neue Instanz eines IArchiveWriter</returns>
        public static IArchiveWriter2 CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        /// <summary>
        /// VersionKey desjenigen BinaryArchiveWriter welcher intern benutzt wird.
        /// </summary>
        public static Guid BinaryArchiveWriterTypeGuid
        {
            get { return s_bag.Value.BinaryArchiveWriterProvider.TypeGuid; }
        }

        /// <summary>
        /// Erzeugt einen neuen BinaryArchiveReader zum Laden von Binär-Archiven.
        /// </summary>
        /// <returns>Die neue Instanz eines IArchiveReader</returns>
        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        /// <summary>
        /// VersionKey desjenigen BinaryArchiveReader, welcher intern benutzt wird.
        /// </summary>
        public static Guid BinaryArchiveReaderTypeGuid
        {
            get { return s_bag.Value.BinaryArchiveReaderProvider.TypeGuid; }
        }

        /// <summary>
        /// Erzeugt einen neuen NewBinaryArchiveWriter zum Sichern binärverschlüsselter Projekte als Datablock Chunks
        /// </summary>
        /// <returns>Die neue Instanz eines IArchiveWriter</returns>
        public static IArchiveWriter2 CreateNewBinaryArchiveWriter()
        {
            return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
        }

        /// <summary>
        /// Erzeugt einen neuen NewBinaryArchiveReader zum Laden von Projekten mit Datablock Chunks.
        /// </summary>
        /// <returns>Die neue Instanz eines IArchiveReader2</returns>
        public static IArchiveReader2 CreateNewBinaryArchiveReader()
        {
            return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
        }

        /// <summary>
        /// VersionKey des XmlArchiveReader
        /// </summary>
        public static Guid XmlArchiveReaderTypeGuid
        {
            get { return s_bag.Value.XmlArchiveReaderTypeInfo.TypeGuid; }
        }

        /// <summary>
        /// Provides the MessageStorage
        /// </summary>
        /// <returns>the MessageStorage</returns>
        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <summary>
        /// Provides the Engine
        /// </summary>
        /// <returns>the Engine</returns>
        public static IEngine10 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Enumerator for all IObjectFactory-instances
        /// </summary>
        /// <returns>An enumerator for the IObjectFactory instances</returns>
        public static IEnumerable<IObjectFactory> CreateObjectFactories()
        {
            return s_bag.Value.ObjectFactoriesProvider.Create();
        }

        /// <summary>
        /// Erzeugt einen ArchiveReader für gegebenen VersionKey.
        /// </summary>
        /// <param name="typeGuid">Der VersionKey des zu erzeugenden ArchiveReaders</param>
        /// <returns>Die neue Instanz eines IArchiveReader</returns>
        public static IArchiveReader CreateArchiveReader( Guid typeGuid )
        {
            return s_bag.Value.AnyArchiveReaderProvider.Create( typeGuid );
        }

        /// <summary>
        /// Provides all ObjectNameConflictChecker-instances
        /// </summary>
        public static IEnumerable<IObjectNameConflictChecker> ObjectNameConflictCheckers
        {
            get { return s_bag.Value.ObjectNameConflictCheckersProvider.Value; }
        }

        /// <summary>
        /// Erzeugt einen ArchiveWriter für gegebenen VersionKey.
        /// </summary>
        /// <param name="typeGuid">Der VersionKey des zu erzeugenden ArchiveWriters</param>
        /// <returns>Die neue Instanz eines IArchiveWriter</returns>
        public static IArchiveWriter CreateArchiveWriter( Guid typeGuid )
        {
            return s_bag.Value.AnyArchiveWriterProvider.Create( typeGuid );
        }

        /// <summary>
        /// Ermittelt den Type zu einem gegebenen VersionKey.
        /// </summary>
        /// <param name="typeGuid">Der VersionKey</param>
        /// <returns>Der Type zum gegebenen VersionKey</returns>
        public static Type GetType( Guid typeGuid )
        {
            return s_bag.Value.AnyTypeInfo.GetType( typeGuid );
        }

        /// <summary>
        /// Provides all IObjectRelationCheckProviders enumerable
        /// </summary>
        public static IEnumerable<IObjectRelationshipCheckProvider> CreateObjectRelationshipCheckProviders()
        {
            return s_bag.Value.ObjectRelationshipCheckProvidersProvider.Create();
        }

        /// <summary>
        /// Provides all IProjectConverterFactories enumerable
        /// </summary>
        public static IEnumerable<IProjectConverterFactory> CreateProjectConverterFactories()
        {
            return s_bag.Value.ProjectConverterFactoriesProvider.Create();
        }

        /// <summary>
        /// Provides the SecurityManager
        /// </summary>
        /// <returns>the SecurityManager</returns>
        public static ISecurityManager4 SecurityMgr
        {
            get { return s_bag.Value.SecurityMgrProvider.Value; }
        }

        /// <summary>
        /// Liefert die TypeInformation für den gegebenen VersionKey
        /// </summary>
        /// <param name="typeGuid">Der VersionKey</param>
        /// <returns>die TypeInformation für den gegebenen VersionKey</returns>
        public static TypeInformation GetTypeInformation( Guid typeGuid )
        {
            return s_bag.Value.AnyTypeInfo.GetTypeInformation( typeGuid );
        }

        /// <summary>
        /// Enumerator for all IStructuredViewDeterminationProvider-instances
        /// </summary>
        /// <returns>An enumerator for the IStructuredViewDeterminationProvider instances</returns>
        public static IEnumerable<IStructuredViewDeterminationProvider> StructuredViewDeterminationProviders
        {
            get { return s_bag.Value.StructuredViewDeterminationProvidersProvider.Value; }
        }

        /// <summary>
        /// Provides the IStructuredViewDeterminator
        /// </summary>
        /// <returns>the IStructuredViewDeterminator</returns>
        public static IStructuredViewDeterminator StructuredViewDeterminator
        {
            get { return s_bag.Value.StructuredViewDeterminatorProvider.Value; }
        }

        ///<summary>
        /// ProjectRecovery Service
        ///</summary>
        public static ELREVIA.Objects.Project.IProjectRecoveryService ProjectRecoveryService
        {
            get { return s_bag.Value.ProjectRecoveryServiceProvider.Value; }
        }

        /// <summary>
        /// Enumerator for all IStorageProvider-instances
        /// </summary>
        /// <returns>An enumerator for the IStorageProvider instances</returns>
        public static IEnumerable<IStorageProvider> CreateStorageProviders()
        {
            return s_bag.Value.StorageProvidersProvider.Create();
        }

        /// <summary>
        /// Erzeugt einen StorageService für den Zugriff auf Storages
        /// </summary>
        /// <returns>Die neue Instanz eines IStorageService</returns>
        public static IStorageService CreateStorageService()
        {
            return s_bag.Value.StorageServiceProvider.Create();
        }

        /// <summary>
        /// Erzeugt einen Storage
        /// </summary>
        /// <returns>Die neue Instanz eines IStorage</returns>
        public static IStorage CreateStorage()
        {
            return s_bag.Value.StorageProvider.Create();
        }
    }
}

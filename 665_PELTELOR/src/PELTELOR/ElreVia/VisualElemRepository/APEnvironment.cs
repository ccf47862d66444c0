/*
 * Gives the repository code one static access point for the host's services and object factories.
 * Each member reaches into a single DependencyBag that `s_bag` builds lazily on first use.
 * Properties return the `Value` of the matching provider, and the `Create...` methods call that
 * provider's `Create` on every call. A few members read other bag entries: the frame form proxy,
 * the profile information and the conversion-service type information. Callers need no set-up
 * call, because the first access to any member builds the bag.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImagePool;
using System;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    static partial class APEnvironment
    {
        /// <summary>
        /// Like most service properties here, this returns the `Value` of one provider in the
        /// shared bag. Reading it on first use of the class also triggers construction of the bag.
        /// </summary>
        public static IEngine8 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.Core.Objects.IObjectManager6 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        /// <summary>
        /// Unlike the other properties, this reads the form from a proxy object held in the bag
        /// rather than from a provider's `Value`.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get
            {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities
        {
            get
            {
                return s_bag.Value.LanguageModelUtilitiesProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
        {
            get
            {
                return s_bag.Value.TargetSettingsMgrProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }

        /// <summary>
        /// Factory methods such as this one call the provider's `Create` each time they are
        /// invoked, whereas the properties read the provider's `Value`.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Commands.IStandardCommand CreateLibraryRepositoryCommand()
        {
            return s_bag.Value.LibraryRepositoryCommandProvider.Create();
        }

        public static PELTELOR.ElreVia.LibManObject.ILibraryLoader8 LibraryLoader
        {
            get
            {
                return s_bag.Value.LibraryLoaderProvider.Value;
            }
        }


        /// <summary>
        /// Goes through `Create` on its own provider each time, unlike `ObjectMgr`, which is read
        /// as a provider `Value`.
        /// </summary>
        public static PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities CreateObjectMgrUtilities()
        {
            return s_bag.Value.ObjectMgrUtilitiesProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                return s_bag.Value.TargetSettingsProviderProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager2 VersionCompatibilityMgr
        {
            get
            {
                return s_bag.Value.VersionCompatibilityMgrProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.VisualElem.IFontDescription2 CreateFontDescription()
        {
            return s_bag.Value.FontDescriptionProvider.Create();
        }

        public static PELTELOR.ElreVia.VisualObject.IVisualSourcePosition2 CreateVisualSourcePosition()
        {
            return s_bag.Value.VisualSourcePositionProvider.Create();
        }

        /// <summary>
        /// Despite the Try prefix, this calls `Create` in the same way as the plain factory
        /// methods, so the result depends entirely on the provider.
        /// </summary>
        public static PELTELOR.ElreVia.VisualElem.IArrayInfoUpdater TryCreateArrayInfoUpdater()
        {
            return s_bag.Value.ArrayInfoUpdaterProvider.Create();
        }

        /// <summary>
        /// This converter and the next one convert in opposite directions between runtime-trace and
        /// trace elements, and each uses its own provider.
        /// </summary>
        public static PELTELOR.ElreVia.VisualElem.IElementConverter CreateElementConverterRuntimeTraceToTrace()
        {
            return s_bag.Value.ElementConverterRuntimeTraceToTraceProvider.Create();
        }

        public static PELTELOR.ElreVia.VisualElem.IElementConverter CreateElementConverterTraceToRuntimeTrace()
        {
            return s_bag.Value.ElementConverterTraceToRuntimeTraceProvider.Create();
        }

        public static PELTELOR.ElreVia.DeviceObject.IDeviceManager DeviceMgr
        {
            get
            {
                return s_bag.Value.DeviceMgrProvider.Value;
            }
        }


        /// <summary>
        /// This binary reader and the writer below come from two separate providers.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        public static PELTELOR.ElreVia.RepositoryElementsResolver.ILibraryResolver LibraryResolver
        {
            get
            {
                return s_bag.Value.LibraryResolverProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateLibManObjectFactory()
        {
            return s_bag.Value.LibManObjectFactoryProvider.Create();
        }

        /// <summary>
        /// Creation keyed by type: the GUID goes unchanged to the bag's generic provider, and the
        /// result comes back as `object`, so callers must cast it to the interface they expect.
        /// </summary>
        public static object Create(Guid typeGuid)
        {
            return s_bag.Value.AnyProvider.Create(typeGuid);
        }

        /// <summary>
        /// `Profile` and `ProfileName` both read the same `ProfileInformation` entry of the bag.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Components.Profile Profile
        {
            get
            {
                return s_bag.Value.ProfileInformation.Profile;
            }
        }

        public static string ProfileName
        {
            get
            {
                return s_bag.Value.ProfileInformation.ProfileName;
            }
        }

        public static PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }

        /// <summary>
        /// Reads the `Type` recorded in the bag's conversion-service type information. As the name
        /// and `ExistsConversionService` show, null here means no conversion service is recorded.
        /// </summary>
        public static Type ConversionServiceTypeOrNull
        {
            get
            {
                return s_bag.Value.ConversionServiceTypeInformation.Type;
            }
        }

        /// <summary>
        /// Derived only from `ConversionServiceTypeOrNull`: true when a type is recorded, false
        /// when it is null.
        /// </summary>
        public static bool ExistsConversionService
        {
            get
            {
                return ConversionServiceTypeOrNull != null;
            }
        }

        /// <summary>
        /// Creates the service through `ConversionServiceProvider`, which is a different bag entry
        /// from the type information behind `ConversionServiceTypeOrNull`.
        /// </summary>
        public static PELTELOR.ElreVia.IECCodeConverter.IConversionService TryCreateConversionService()
        {
            return s_bag.Value.ConversionServiceProvider.Create();
        }

        public static PELTELOR.ElreVia.LibManObject.IManagedLibraryManager ManagedLibraryMgr
        {
            get
            {
                return s_bag.Value.ManagedLibraryMgrProvider.Value;
            }
        }

        /// <summary>
        /// Five archive-reader factories sit in this class (encrypted, new encrypted, binary, new
        /// binary and XML), each backed by its own provider. Choosing a method therefore chooses
        /// the reader kind.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateNewEncryptedBinaryArchiveReader()
        {
            return s_bag.Value.NewEncryptedBinaryArchiveReaderProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateEncryptedBinaryArchiveReader()
        {
            return s_bag.Value.EncryptedBinaryArchiveReaderProvider.Create();
        }

        public static PELTELOR.ElreVia.LibManObject.ILibraryPlaceholderResolution3 CreatePlaceholderResolution()
        {
            return s_bag.Value.PlaceholderResolutionProvider.Create();
        }

        /// <summary>
        /// Unlike `CreatePlaceholderResolution`, which uses a fixed provider and returns
        /// `ILibraryPlaceholderResolution3`, this passes a type GUID to the provider's `TryCreate`
        /// and returns the base interface.
        /// </summary>
        public static PELTELOR.ElreVia.LibManObject.ILibraryPlaceholderResolution TryCreatePlaceholderResolution(Guid typeGuid)
        {
            return s_bag.Value.AnyPlaceholderResolutionProvider.TryCreate(typeGuid);
        }

        public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateNewBinaryArchiveReader()
        {
            return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
        }

        /// <summary>
        /// The OrNull suffix marks a provider `Value` that callers should expect may be null.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Messages.IMessageCategory CompilerMessageCategoryOrNull
        {
            get
            {
                return s_bag.Value.CompilerMessageCategoryProvider.Value;
            }
        }


        public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateDeviceObjectFactory()
        {
            return s_bag.Value.DeviceObjectFactoryProvider.Create();
        }

        public static PELTELOR.ElreVia.POUObject.IPOUObject CreatePOUObject()
        {
            return s_bag.Value.POUObjectProvider.Create();
        }

        public static PELTELOR.ElreVia.STObject.ISTImplementationObject CreateSTImplementationObject()
        {
            return s_bag.Value.STImplementationObjectProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.Views.IDpiAdapter DpiAdapter
        {
            get
            {
                return s_bag.Value.DpiAdapterProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.ApplicationObject.IApplicationObject CreateApplicationObject()
        {
            return s_bag.Value.ApplicationObjectProvider.Create();
        }

        public static PELTELOR.ElreVia.TextList.ITextListEnumerationInfo2 CreateTextListEnumerationInfo()
        {
            return s_bag.Value.TextListEnumerationInfoProvider.Create();
        }

        /// <summary>
        /// Like `CompilerMessageCategoryOrNull`, the name tells callers to check the returned
        /// command for null.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Commands.IStandardCommand ImportTextListCommandOrNull
        {
            get
            {
                return s_bag.Value.ImportTextListCommandProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.TextList.ITextListObject CreateTextListObject()
        {
            return s_bag.Value.TextListObjectProvider.Create();
        }

        public static PELTELOR.ElreVia.ImagePool.IImagePoolObject3 CreateImagePoolObject()
        {
            return s_bag.Value.ImagePoolObjectProvider.Create();
        }

        /// <summary>
        /// This XML reader and the writer below pair with the binary ones above, each through its
        /// own provider.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateXmlArchiveReader()
        {
            return s_bag.Value.XmlArchiveReaderProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateXmlArchiveWriter()
        {
            return s_bag.Value.XmlArchiveWriterProvider.Create();
        }

        public static PELTELOR.ElreVia.VisualObject.IHierarchicalProperties CreateHierarchicalPropertiesObject()
        {
            return s_bag.Value.HierarchicalPropertiesObjectProvider.Create();
        }

        public static PELTELOR.ElreVia.VisualElem.IElementVersionUpdaterService ElementVersionUpdaterService
        {
            get
            {
                return s_bag.Value.ElementVersionUpdaterServiceProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.DeviceObject.IDeviceRepository DeviceRepository
        {
            get
            {
                return s_bag.Value.DeviceRepositoryProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.Core.Security.ISecurityManager6 SecurityMgr
        {
            get
            {
                return s_bag.Value.SecurityMgrProvider.Value;
            }
        }

        /// <summary>
        /// The property name keeps the interface's number, so it reads the same as the type it
        /// returns.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Security.IX509UIService4 X509UIService4
        {
            get
            {
                return s_bag.Value.X509UIService4Provider.Value;
            }
        }


        /// <summary>
        /// Holds every dependency. The `DependencyBag` constructor runs on the first access to any
        /// member above, and `Lazy&lt;T&gt;` built from a factory delegate lets only one thread run
        /// that creation.
        /// </summary>
        static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());
    }
}

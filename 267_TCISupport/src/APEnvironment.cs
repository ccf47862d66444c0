/*
 * Gives the rest of the assembly static access to host services: object manager, engine, frame
 * form, message service and storage, device repository, online manager and FDT communication.
 * Every member reads from one DependencyBag held in a Lazy. The bag, and with it the injection of
 * its providers, is built on the first access to any member and reused after that. The properties
 * return a provider's Value. The two methods call Create on their provider each time they are
 * invoked.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using System;
using System.Collections.Generic;

namespace TCISupport
{
    /// <summary>
    /// Makes all the dependencies available.
    /// The dependencies are initialized when they are accessed for the first time. 
    /// </summary>
    internal static class APEnvironment
    {
        #region inner types

        /// <summary>
        /// Used to ensure lazy initialization of static fields
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion // inner types

        #region dependencies
        public static IObjectManager8 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IEngine3 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }
        /// <summary>
        /// Unlike the other properties, this one goes through the injected frame-form proxy rather
        /// than a shared provider's Value.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get
            {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        public static IMessageStorage MessageStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }

        public static IDeviceRepository4 DeviceRepository
        {
            get
            {
                return s_bag.Value.DeviceRepositoryProvider.Value;
            }
        }

        public static IOnlineManager OnlineManager
        {
            get
            {
                return s_bag.Value.OnlineManagerProvider.Value;
            }
        }

        /// <summary>
        /// Each call goes to the provider's Create again, and nothing here caches the returned
        /// sequence.
        /// </summary>
        public static IEnumerable<IFdtServiceFactory> CreateFdtServiceFactories()
        {
            return s_bag.Value.FdtServiceFactoriesProvider.Create();
        }

        /// <summary>
        /// The backing provider is injected as optional, and this returns whatever its Create
        /// returns, with no checks or retries here.
        /// </summary>
        public static IFdtAsyncService TryCreateFdtCommunication()
        {
            return s_bag.Value.FdtCommunicationProvider.Create();
        }
        #endregion // dependencies
    }
}

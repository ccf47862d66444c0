using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.DeviceFamilyi7xx.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.DeviceFamilyi7xx.Plugin
{
    /// <summary>
    /// Central global access to the ELREVIA core APIs and the utilities contract.
    /// </summary>
    public static class APEnvironment
    {
        #region Dependency injection in lazily instantiated singleton

        /// <summary>
        /// The bag is built on first access to any property, so dependency injection runs once,
        /// lazily, and Lazy's default mode makes that first build thread-safe.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion Dependency injection in lazily instantiated singleton

        #region Public global access

        /// <summary>
        /// In-process ELREVIA object manager handle.
        /// </summary>
        public static IObjectManager13 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        /// <summary>
        /// In-process ELREVIA engine handle.
        /// </summary>
        public static IEngine5 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        /// <summary>
        /// In-process ELREVIA language model manager handle.
        /// </summary>
        public static ILanguageModelManager12 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        /// <summary>
        /// In-process Lanrovel utilities handle.
        /// </summary>
        public static ILanrovelUtilities LanrovelUtilities
        {
            get
            {
                return s_bag.Value.LanrovelUtilities.Value;
            }
        }

        /// <summary>
        /// In-process Lanrovel LES adapter handle.
        /// </summary>
        public static ILanrovelLesAdapter LanrovelLesAdapter
        {
            get
            {
                return s_bag.Value.LanrovelLesAdapter.Value;
            }
        }

        /// <summary>
        /// In-process Lanrovel Essential handle.
        /// </summary>
        public static ILanrovelEssential LanrovelEssential
        {
            get
            {
                return s_bag.Value.LanrovelEssential.Value;
            }
        }

        /// <summary>
        /// In-process Lanrovel i7xx handle.
        /// </summary>
        public static ILanrovelI7xx LanrovelI7xx
        {
            get
            {
                return s_bag.Value.LanrovelI7xx.Value;
            }
        }

        /// <summary>
        /// In-process Lanrovel engineering system provider handle.
        /// </summary>
        public static IEngineeringSystemProvider EngineeringSystemProvider
        {
            get
            {
                return s_bag.Value.EngineeringSystemProvider.Value;
            }
        }

        /// <summary>
        /// In-process ELREVIA message storage handle.
        /// </summary>
        public static IMessageStorage2 MessageStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }

        #endregion Public global access
    }

    /// <summary>
    /// Container for all dependency-injected singletons.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills every property marked InjectSingleInstance on this instance; providers marked
            // Optional may be left null when the matching plug-in is absent.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager12> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        /// <summary>
        /// Optional: if the utilities plug-in is not loaded this provider stays null, so
        /// APEnvironment.LanrovelUtilities throws a NullReferenceException instead of returning
        /// null.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

        /// <summary>
        /// Not optional, so the bag cannot be built without an ILanrovelI7xx; Plugin in this
        /// assembly is registered as that interface.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanrovelI7xx> LanrovelI7xx { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

        /// <summary>
        /// Optional, yet Plugin.RegisterAddIn dereferences it without a null check, so add-in
        /// registration needs the engineering system provider plug-in.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }
    }
}

/*
 * Holds the providers for host services that APEnvironment reads. Its constructor has the ELREVIA
 * component model inject every attributed property into the new instance, so the bag is complete
 * before any caller can see it. The bag exposes providers rather than instances, so each service
 * is fetched through the provider's Value when it is used. Properties marked Optional are allowed
 * to be missing from the host; the others are required by the injection.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin
{
    internal class DependencyBag : IDependencyInjectable
    {
        #region ctor
        public DependencyBag()
        {
            // Fills every [Inject...] property below through the ELREVIA component model, so the
            // bag is usable as soon as the constructor returns.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        #endregion ctor

        #region Properties
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Optional services: utilities, essential, LES adapter, parameter and engineering-system
        /// provider. Plugin checks the first three for null before registering the export/import
        /// service.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelParameter> LanrovelParameter { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// The frame form arrives as a proxy, and APEnvironment.FrameForm reads the wrapped form
        /// from it on each access.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager12> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }

        #endregion

        /// <summary>
        /// Called by the injection contract after all properties are set; it is empty, so nothing
        /// more runs.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}

/*
 * Gives the static analysis code static access to shared services and object factories without
 * passing them around. DependencyBag declares one provider property per service, and the component
 * model fills these in from their attributes when the bag is constructed. APEnvironment builds a
 * single bag lazily, on first access to any of its members. Its properties return a provider's
 * Value, and its Create methods call the provider's Create on every call. The optional providers
 * (simulation manager and analysis participators) can be absent, so their results need checking
 * before use.
 */
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Printing;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.Simulation;
    using PELTELOR.ElreVia.STObject;

    /// <summary>
    /// Holds the injected providers for APEnvironment; its properties are set only by the component
    /// model, never by code in this class.
    /// </summary>
    internal class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so every provider property is assigned before
            // APEnvironment reads any of them; the bag hands over both itself and its runtime
            // type.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Part of IDependencyInjectable; nothing here depends on injection having finished, so it
        /// does nothing.
        /// </summary>
        public void InjectionComplete()
        {

        }

        /// <summary>
        /// The Shared providers below are read through Value, while the non-shared ones are used
        /// through Create by APEnvironment.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager23> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IStaticAnalysisManager> StaticAnalysisMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IMessageCategory> BuildMessageCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IStandardCommand> GenerateCodeCommandProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPrintEngine> PrintEngineProvider { get; private set; }

        /// <summary>
        /// Optional, so no participator needs to be registered; APEnvironment passes the provider's
        /// Value through unchanged.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IStaticAnalysisParticipator> StaticAnalysisParticipatorsProvider { get; private set; }

        /// <summary>
        /// Read as FrameForm on every APEnvironment access rather than cached, so callers get
        /// whatever form the proxy holds at that moment.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ILibManObject> LibManObjectProvider { get; private set; }

        /// <summary>
        /// Optional; read through SimulationMgrOrNull, whose caller checks for null before use.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ISimulationManager> SimulationMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IBuildProperty> BuildPropertyProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_ILanguageModelManagerConsolidated> LanguageModelManagerConsolidatedProvider { get; private set; }
    }

    internal static class APEnvironment
    {
        /// <summary>
        /// The Lazy wrapper delays injection until first use and builds the bag once; with the
        /// default Lazy mode, concurrent first accesses still share a single bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Each getter goes through s_bag.Value, so the first property read of any kind triggers
        /// the bag's construction and injection.
        /// </summary>
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }

        public static ILanguageModelManager23 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        public static IStaticAnalysisManager StaticAnalysisMgr
        {
            get
            {
                return s_bag.Value.StaticAnalysisMgrProvider.Value;
            }
        }

        public static IObjectManager ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static IMessageStorage MessageStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }

        /// <summary>
        /// Unlike the properties above, this and the other Create methods ask the provider to
        /// create an instance on each call instead of returning a shared Value.
        /// </summary>
        public static IPrintEngine CreatePrintEngine()
        {
            return s_bag.Value.PrintEngineProvider.Create();
        }

        public static IMessageCategory CreateBuildMessageCategory()
        {
            return s_bag.Value.BuildMessageCategoryProvider.Create();
        }

        public static IStandardCommand CreateGenerateCodeCommand()
        {
            return s_bag.Value.GenerateCodeCommandProvider.Create();
        }

        /// <summary>
        /// The participator provider is optional, so this may yield no participators; callers
        /// should not assume at least one.
        /// </summary>
        public static IEnumerable<IStaticAnalysisParticipator> StaticAnalysisParticipators
        {
            get
            {
                return s_bag.Value.StaticAnalysisParticipatorsProvider.Value;
            }
        }

        /// <summary>
        /// Reads through the injected proxy on every access.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get
            {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        public static IObjectFactory CreateDeviceObjectFactory()
        {
            return s_bag.Value.DeviceObjectFactoryProvider.Create();
        }

        public static IPOUObject CreatePOUObject()
        {
            return s_bag.Value.POUObjectProvider.Create();
        }

        public static ISTImplementationObject CreateSTImplementationObject()
        {
            return s_bag.Value.STImplementationObjectProvider.Create();
        }

        public static IApplicationObject CreateApplicationObject()
        {
            return s_bag.Value.ApplicationObjectProvider.Create();
        }

        public static ILibManObject CreateLibManObject()
        {
            return s_bag.Value.LibManObjectProvider.Create();
        }

        /// <summary>
        /// May be null when no simulation manager is available; CheckApplicationGenerator then
        /// falls back to fixed device parameters.
        /// </summary>
        public static ISimulationManager SimulationMgrOrNull
        {
            get
            {
                return s_bag.Value.SimulationMgrProvider.Value;
            }
        }

        public static IBuildProperty CreateBuildProperty()
        {
            return s_bag.Value.BuildPropertyProvider.Create();
        }

        /// <summary>
        /// Fully qualified because the interface comes from the internal language model namespace
        /// imported at the top.
        /// </summary>
        public static PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ILanguageModelManagerConsolidated LanguageModelManagerConsolidated
        {
            get
            {
                return s_bag.Value.LanguageModelManagerConsolidatedProvider.Value;
            }
        }
    }
}

/*
 * Gives the code in this namespace static access to the platform services it uses. Every member
 * goes through one lazily built DependencyBag, whose constructor has the component model inject a
 * provider into each attributed property. Properties read Value from shared providers. The Create
 * and TryCreate methods call Create on non-shared single-instance providers instead. Callers never
 * touch the bag or its providers directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;


namespace PELTELOR.ElreVia.NVLObject
{
    static class APEnvironment
    {
	    #region Static fields and constants
	    /// <summary>
	    /// Lazy&lt;T&gt; with the default mode builds the bag once, thread-safely, on first access
	    /// to any member below. Injection therefore happens lazily, and every member reads from the
	    /// same bag instance.
	    /// </summary>
	    static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	    #endregion


        #region Properties

        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        /// <summary>
        /// Uses Create on a non-shared single-instance provider, unlike the properties, which read
        /// Value from shared providers.
        /// </summary>
        public static ITextVarDeclObject CreateVarDeclObject()
        {
            return s_bag.Value.VarDeclObjectProvider.Create();
        }

		/// <summary>
		/// The provider behind this property is injected with Optional = true.
		/// </summary>
		public static IFeatureSettingsManager FeatureSettingsMgrOrNull
		{
			get
			{
				return s_bag.Value.FeatureSettingsMgrProvider.Value;
			}
		}

		/// <summary>
		/// Backed by a provider marked Optional in its injection attribute.
		/// </summary>
		public static INetVarProperties3 TryCreateNetVarProperties()
        {
            return s_bag.Value.NetVarPropertiesProvider.Create();
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IRefactoringService RefactoringService
        {
            get
            {
                return s_bag.Value.RefactoringServiceProvider.Value;
            }
        }

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Like TryCreateNetVarProperties, this goes through Create on an optional, non-shared
        /// provider.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }
        
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// Comes from a multiple-instances provider, so it yields a sequence of adorners rather
        /// than one service.
        /// </summary>
        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }
        #endregion
    }


    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "it's a generated file!")]
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Passes itself and its runtime type to the singleton injector, which fills the attributed
        /// properties. They are set before s_bag hands the bag to any APEnvironment member.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<INetVarProperties3> NetVarPropertiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

       [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Filled through a frame-form proxy rather than a provider; FrameForm reads the wrapper
        /// from it on each access.
        /// </summary>
        [InjectFrameForm()]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		public void InjectionComplete()
		{
		}
	}
}

/*
 * Gathers the service providers this editor module uses, filled in by the component model. The
 * constructor hands this instance and its runtime type to the component model singleton, which
 * sets each attributed property through its private setter. Properties marked Shared receive
 * shared single-instance providers and the others plain single-instance providers.
 * InjectionComplete does nothing, so no extra setup follows injection.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.PropertyEditor
{
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection is requested inside the constructor, so the properties are filled before
			// the bag reaches any caller; GetType() makes the injector look at the runtime type's
			// attributed properties.
			ComponentModel.Singleton.InjectDependencies(this,this.GetType());
		}

		#region IDependencyInjectable Members

		public void InjectionComplete()
		{
		}

		#endregion

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider{get;private set;}

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider{get;private set;}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IIECEmbeddedDiffViewer> IECEmbeddedDiffViewerProvider{get;private set;}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IIECTextEditor> IECTextEditorProvider{get;private set;}

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider{get;private set;}

		/// <summary>
		/// Optional, so the bag can be built even where no such implementation is registered.
		/// </summary>
		[InjectSingleInstance(Optional=true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider{get;private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMultiEmbeddedDiffViewerHelper> MultiEmbeddedDiffViewerHelperProvider{get;private set;}

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider{get;private set;}

		/// <summary>
		/// Both shared and optional; localization support may be absent from a setup.
		/// </summary>
		[InjectSingleInstance(Shared=true, Optional=true)]
		public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider{get;private set;}

	}
}

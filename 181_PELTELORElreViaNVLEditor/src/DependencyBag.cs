/*
 * Holds the providers that APEnvironment reads; the constructor asks the component model to fill
 * the properties marked with InjectSingleInstanceAttribute. Properties flagged Shared are typed as
 * ISharedSingleInstanceProvider and the others as ISingleInstanceProvider. Only the generic
 * interface extension provider is flagged Optional.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NVLEditor
{
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// GetType() passes the runtime type, so injection works from this class's attributed
			// properties.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Required by IDependencyInjectable; nothing here needs to run once the properties are
		/// set.
		/// </summary>
		public void InjectionComplete() { }

		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<GVLObject.INetVarPropertiesDiffViewerHelper> NetVarPropertiesDiffViewerHelperProvider { get; private set; }

		[InjectSingleInstanceAttribute()]
		public ISingleInstanceProvider<IECTextEditor.IIECEmbeddedDiffViewer> IECEmbeddedDiffViewerProvider { get; private set; }

		[InjectSingleInstanceAttribute()]
		public ISingleInstanceProvider<IECTextEditor.IIECTextEditor> IECTextEditorProvider { get; private set; }

		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<Core.IEngine> EngineProvider { get; private set; }

		[InjectSingleInstanceAttribute(Optional = true)]
		public ISingleInstanceProvider<Core.IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
		
		[InjectSingleInstanceAttribute()]
		public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }
	}
}

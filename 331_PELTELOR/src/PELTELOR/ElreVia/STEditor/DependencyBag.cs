/*
 * Holds the providers that APEnvironment hands out; the component model fills them, not code here.
 * The constructor passes itself and its runtime type to InjectDependencies, which sets the
 * properties marked InjectSingleInstance through their private setters. Nothing else in the class
 * assigns them. Most are plain single-instance providers. EngineProvider is requested with Shared
 * set and typed as a shared provider, and the generic interface extension provider is requested
 * with Optional set. APEnvironment builds one bag lazily and reads these properties on each call.
 */
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.TransitionEditor;

namespace PELTELOR.ElreVia.STEditor
{
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection happens inside the constructor, so the properties are already filled by the
        /// time APEnvironment's Lazy returns the bag.
        /// </summary>
        public DependencyBag()
        {
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies (this, GetType());
        }

        #region IDependencyInjectable Members

        /// <summary>
        /// Left empty because no step here depends on injection having finished; the properties are
        /// only read later through APEnvironment.
        /// </summary>
        public void InjectionComplete()
        {
        }



        // FACTORIES

        #region POU

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUEmbeddedDiffViewer> POUEmbeddedDiffViewerProvider { get; private set; }

        /// <summary>
        /// Read by APEnvironment.CreatePOUEditor; STPOUEditorFactory returns the editor it yields
        /// as the outer editor view.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUEditor> POUEditorProvider { get; private set; }

        #endregion

        #region Property

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPropertyAccessorEmbeddedDiffViewer> PropertyAccessorEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPropertyAccessorEditor> PropertyAccessorEditorProvider { get; private set; }

        #endregion

        #region Method

        [InjectSingleInstance]
        public ISingleInstanceProvider<IMethodEmbeddedDiffViewer> MethodEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IMethodEditor> MethodEditorProvider { get; private set; }

        #endregion

        #region IEC

        [InjectSingleInstance]
        public ISingleInstanceProvider<IIECEmbeddedDiffViewer> IECEmbeddedDiffViewerProvider { get; private set; }

        /// <summary>
        /// Every ST editor factory reaches this one provider and asks it for the text editor that
        /// its STEditor wraps.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IIECTextEditor> IECTextEditorProvider { get; private set; }

        #endregion

        #region Transition

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITransitionEmbeddedDiffViewer> TransitionEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITransitionEditor> TransitionEditorProvider { get; private set; }

        #endregion



        // SINGLE INSTANCES

        [InjectSingleInstance (Shared=true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        /// <summary>
        /// Unlike the others, this one is requested with Optional set. STEditor keeps whatever
        /// APEnvironment returns from it and checks for null before forwarding generic interface
        /// events.
        /// </summary>
        [InjectSingleInstance (Optional=true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        #endregion





        #region Factories

        #region Action

        [InjectSingleInstance]
        public ISingleInstanceProvider<IActionEmbeddedDiffViewer> ActionEmbeddedDiffViewerProvider { get; private set; }

        /// <summary>
        /// Read by APEnvironment.CreateActionEditor for STActionEditorFactory.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IActionEditor> ActionEditorProvider { get; private set; }

        #endregion

        #endregion
    }
}

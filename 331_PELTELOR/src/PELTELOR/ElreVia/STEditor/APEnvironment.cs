/*
 * Serves editor parts, diff viewers and the shared engine to the factory classes of this
 * namespace, all through one lazily built DependencyBag. Every member reads s_bag.Value, so the
 * first call to any of them constructs the bag, and the bag has the component model inject its
 * providers. All later calls reuse that bag. The Create methods return whatever the matching
 * provider's Create yields, while Engine reads the shared provider's Value. The class keeps no
 * state of its own beyond the bag.
 */
using System;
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
    static class APEnvironment
    {
        #region Factories

        #region POU

        public static IPOUEmbeddedDiffViewer CreatePOUEmbeddedDiffViewer()
        {
            return s_bag.Value.POUEmbeddedDiffViewerProvider.Create ();
        }

        public static IPOUEditor CreatePOUEditor ()
        {
            return s_bag.Value.POUEditorProvider.Create ();
        }

        #endregion

        #region Property

        public static IPropertyAccessorEmbeddedDiffViewer CreatePropertyAccessorEmbeddedDiffViewer()
        {
            return s_bag.Value.PropertyAccessorEmbeddedDiffViewerProvider.Create();
        }

        public static IPropertyAccessorEditor CreatePropertyAccessorEditor ()
        {
            return s_bag.Value.PropertyAccessorEditorProvider.Create ();
        }

        #endregion

        #region Method

        public static IMethodEmbeddedDiffViewer CreateMethodEmbeddedDiffViewer()
        {
            return s_bag.Value.MethodEmbeddedDiffViewerProvider.Create();
        }

        public static IMethodEditor CreateMethodEditor ()
        {
            return s_bag.Value.MethodEditorProvider.Create ();
        }

        #endregion

        #region IEC

        public static IIECEmbeddedDiffViewer CreateIECEmbeddedDiffViewer()
        {
            return s_bag.Value.IECEmbeddedDiffViewerProvider.Create();
        }

        public static IIECTextEditor CreateIECTextEditor ()
        {
            return s_bag.Value.IECTextEditorProvider.Create ();
        }

        #endregion

        #region Transition

        public static ITransitionEmbeddedDiffViewer CreateTransitionEmbeddedDiffViewer()
        {
            return s_bag.Value.TransitionEmbeddedDiffViewerProvider.Create();
        }

        public static ITransitionEditor CreateTransitionEditor()
        {
            return s_bag.Value.TransitionEditorProvider.Create();
        }

        #endregion

        #endregion

        #region Singletons

        /// <summary>
        /// Unlike the Create methods, this reads Value on the shared provider rather than calling
        /// Create. The editor factories go through it to reach the resource manager for their
        /// names, descriptions and icons.
        /// </summary>
        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        #endregion

        /// <summary>
        /// The method itself adds no check. Its provider is injected with Optional set, and
        /// STEditor's constructor stores the result and tests it for null before forwarding any
        /// event.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl ()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create ();
        }

        /// <summary>
        /// A Lazy&lt;T&gt; built from a factory delegate defaults to thread-safe
        /// ExecutionAndPublication mode, so concurrent first calls construct only one bag. If the
        /// bag's constructor throws, that exception is cached and rethrown on every later access.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag ());





        #region Factories

        #region Action

        /// <summary>
        /// Uses the action provider pair of the bag, which is injected the same way as the others
        /// despite sitting in a separate region.
        /// </summary>
        public static IActionEmbeddedDiffViewer CreateActionEmbeddedDiffViewer()
        {
            return s_bag.Value.ActionEmbeddedDiffViewerProvider.Create();
        }

        public static IActionEditor CreateActionEditor()
        {
            return s_bag.Value.ActionEditorProvider.Create();
        }

        #endregion

        #endregion
    }
}

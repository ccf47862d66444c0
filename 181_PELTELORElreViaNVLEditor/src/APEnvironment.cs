/*
 * Exposes this editor's services as static members that all read one DependencyBag, built on first
 * access to any member. Properties return a provider's Value, while the Create methods ask a
 * provider for an object on each call.
 */
using System;

namespace PELTELOR.ElreVia.NVLEditor
{
	internal static class APEnvironment
	{
		public static Core.Objects.IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static GVLObject.INetVarPropertiesDiffViewerHelper NetVarPropertiesDiffViewerHelper
		{
			get
			{
				return s_bag.Value.NetVarPropertiesDiffViewerHelperProvider.Value;
			}
		}

		public static IECTextEditor.IIECEmbeddedDiffViewer CreateIECEmbeddedDiffViewer()
		{
			return s_bag.Value.IECEmbeddedDiffViewerProvider.Create();
		}

		public static IECTextEditor.IIECTextEditor CreateIECTextEditor()
		{
			return s_bag.Value.IECTextEditorProvider.Create();
		}

		public static Core.IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}


		public static Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}
	
		public static IDiffGenericViewer CreateGenericDiffView()
		{
			return s_bag.Value.GenericDiffViewProvider.Create();
		}

		/// <summary>
		/// Lazy defers the injection done in the DependencyBag constructor until first use, and its
		/// default mode lets concurrent first accesses share one bag.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}
}

/*
 * Gives the print engine static access to host services. Every member reaches into one
 * DependencyBag, which the Lazy wrapper builds on first use, and reads a provider from it.
 * Properties return the provider's Value or the proxy's FrameForm on each read. The Create methods
 * call the provider's Create on each call.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.WorkspaceEditor;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;

namespace PELTELOR.ElreVia.PrintEngine
{
  internal static class APEnvironment
  {

		/// <summary>
		/// With Lazy's default thread-safe mode, the bag and its dependency injection are created
		/// once, by whichever member is touched first, and not when the class loads.
		/// </summary>
		private static Lazy<PELTELOR.ElreVia.PrintEngine.DependencyBag> s_bag = 
			new Lazy<PELTELOR.ElreVia.PrintEngine.DependencyBag>(() => new PELTELOR.ElreVia.PrintEngine.DependencyBag());

		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }

		public static PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		/// <summary>
		/// This is a method rather than a property because the provider is a non-shared
		/// single-instance provider with Create instead of Value.
		/// </summary>
		public static PELTELOR.ElreVia.WorkspaceEditor.IWorkspaceEditor CreateWorkspaceEditor() { return s_bag.Value.WorkspaceEditorProvider.Create(); }

		public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

		public static _3S.ElreVia.NavigatorControl.INavigatorControl5 CreateNavigatorControl() { return s_bag.Value.NavigatorControlProvider.Create(); }
		public static _3S.ElreVia.NavigatorControl.IProjectModelProvider CreateCombinedProjectModelProvider() { return s_bag.Value.CombinedProjectModelProviderProvider.Create(); }

		public static PELTELOR.ElreVia.Core.IEngine8 Engine { get { return s_bag.Value.EngineProvider.Value; } }

		/// <summary>
		/// Both sequences come from injections marked Optional in DependencyBag. Callers such as
		/// GetPrintableEditorViewFactory enumerate them and work with however many entries are
		/// present.
		/// </summary>
		public static IEnumerable<ICustomizedEditorViewFactorySelector> CustomizedEditorViewFactorySelectors { get { return s_bag.Value.CustomizedEditorViewFactorySelectorsProvider.Value; } }
    public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners { get { return s_bag.Value.HiddenObjectAdornersProvider.Value; } }

	}

}

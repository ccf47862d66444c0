// Members of DependencyBag.cs moved here unchanged: they name types of parts whose projects reference this one (the styles 668,
// the visual editor 274/661, the element repository 664/665, the trend recording's runtime storage 657) or of this
// assembly's files that are still out (the element version updaters). Out for now (663's OutForNow.props).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem.ElementVersion;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.VisualElem
{
	partial class DependencyBag
	{
		/// <summary>
		/// Like every property in this part, it has only a private setter, so no code outside
		/// DependencyBag can assign it; the attribute marks it for injection instead.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IStyleEntriesVisualElementAttributesEvaluator> StyleEntriesVisualElementAttributesEvaluatorProvider { get; private set; }

		/// <summary>
		/// Shared = true is paired with an ISharedSingleInstanceProvider type, while the unmarked
		/// single-instance attributes are paired with ISingleInstanceProvider; when changing one of
		/// the two, change the other to match.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IStyleUtilities> StyleUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }

		/// <summary>
		/// The property's name and its provider's type differ; look for uses of this provider under
		/// the property name.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualizationTextsLocalization> ActiveProfileLocalizationHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IStyleElementImageUtilities> StyleElemImageUtilProvider { get; private set; }

		/// <summary>
		/// This is the only multiple-instances injection here: the provider yields a set of
		/// IElementVersionUpdater instances rather than one, and like the other Shared = true
		/// properties it is paired with a shared provider interface.
		/// </summary>
		[InjectMultipleInstances(Shared = true)]
		public ISharedMultipleInstancesProvider<IElementVersionUpdater> ElementVersionUpdatersProvider { get; private set; }

		/// <summary>
		/// Because there is no Shared flag, this is a plain ISingleInstanceProvider, matching the
		/// other unmarked single-instance properties above.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ICallbackHelper> CallbackHelperProvider { get; private set; }
	}
}

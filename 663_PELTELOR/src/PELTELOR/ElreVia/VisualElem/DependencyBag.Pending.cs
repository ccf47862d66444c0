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
	internal partial class DependencyBag : IDependencyInjectable
	{

		/// <summary>
		/// Optional = true allows this provider to stay null when no implementation is registered.
		/// Callers must check it for null before use.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<ITargetVisuLight> TargetVisuLightProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IStyleEntriesVisualElementAttributesEvaluator> StyleEntriesVisualElementAttributesEvaluatorProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IStyleUtilities> StyleUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualizationTextsLocalization> ActiveProfileLocalizationHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IRequiredExternalMethods8> RequiredExternalMethodsProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IStyleElementImageUtilities> StyleElemImageUtilProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualManagerObject11> VisualManagerObjectProvider { get; private set; }

		/// <summary>
		/// The name NoLimitProvider does not follow the type IFileLimit. Callers should not take
		/// the name as describing the behaviour of the instance.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFileLimit> NoLimitProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ICountRecordsLimit> CountRecordsLimitProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IStorageSizeLimit> StorageSizeLimitProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ICallbackHelper> CallbackHelperProvider { get; private set; }
	}
}

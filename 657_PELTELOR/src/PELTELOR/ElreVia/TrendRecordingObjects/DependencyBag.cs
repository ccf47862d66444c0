/*
 * Gathers the platform services used by trend recording code into one object. The component
 * model's dependency injection fills its properties while the object is being constructed. Most
 * properties hold single-instance providers rather than the services themselves. The Shared and
 * Optional flags on InjectSingleInstance decide which provider type each property uses. One
 * property instead receives the active profile information directly, through a separate injection
 * attribute.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using ITraceMgrPacket3 = PELTELOR.ElreVia.VisualElem.ITraceMgrPacket3;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using IProfileInformation = PELTELOR.ElreVia.Core.Components.IProfileInformation;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
  internal partial class DependencyBag : IDependencyInjectable
  {
    /// <summary>
    /// Injection runs inside the constructor, so the properties are filled as part of construction
    /// rather than by a later call; their setters are private and nothing else in this class
    /// assigns them.
    /// </summary>
    public DependencyBag()
    {
      // Passes the instance together with its runtime type from GetType(), not a fixed
      // compile-time type.
      ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    /// <summary>
    /// Required by IDependencyInjectable; it is left empty because the bag only exposes the
    /// injected values and has no follow-up work once injection ends.
    /// </summary>
    public void InjectionComplete()
    {
    }

    // service provider
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IOnlineManager15> OnlineMgrProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
    /// <summary>
    /// Without Shared, this and the other unshared entries are typed as ISingleInstanceProvider
    /// rather than ISharedSingleInstanceProvider, so each attribute flag has to match its property
    /// type.
    /// </summary>
    [InjectSingleInstance]
    public ISingleInstanceProvider<IGVLBuilder2> GVLBuilderProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IParamHelper> ParamHelperProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEditorPositionCalculator> EditorPositionCalculatorProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IFunctionBlockBuilder> FunctionBlockBuilderProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IMethodBuilder> MethodBuilderProvider { get; private set; }
    /// <summary>
    /// The trace manager packet provider is the only entry marked Optional, and its interface comes
    /// from the VisualElem namespace through the alias at the top.
    /// </summary>
    [InjectSingleInstance(Optional = true)]
    public ISingleInstanceProvider<ITraceMgrPacket3> TraceMgrPacketProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILibraryLoader8> LibraryLoaderProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<ITaskConfigUtilities2> TaskConfigUtilitiesProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IGlobalTextListSearcher> GlobalTextListSearcherProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<INamedStyleColor2> NamedStyleColorProvider { get; private set; }
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IVisualizationProfileManager6> VisualizationProfileMgrProvider { get; private set; }
    /// <summary>
    /// Profile information is injected by its own attribute as the object itself, not wrapped in a
    /// provider like the other properties.
    /// </summary>
    [InjectActiveProfile]
    public IProfileInformation ProfileInformation { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IArchiveWriter3> BinaryArchiveWriterProvider { get; private set; }
  }
}

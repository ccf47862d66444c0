/*
 * Holds the providers that the print engine pulls from the host. The constructor asks the
 * ComponentModel singleton to fill every attributed property. The setters are private, so only
 * that injection assigns them. APEnvironment creates one bag lazily and reads all services through
 * it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.WorkspaceEditor;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.PrintEngine
{
  internal class DependencyBag : IDependencyInjectable
  {
    public DependencyBag()
    {
      // Passing GetType() makes the injection scan the runtime type's attributed properties.
      Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    /// <summary>
    /// This callback is required by IDependencyInjectable, and there is nothing to finish once
    /// injection completes.
    /// </summary>
    public void InjectionComplete()
    {
    }

    [InjectSingleInstance( Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

    /// <summary>
    /// Providers without Shared expose Create, which backs APEnvironment's Create methods. The
    /// shared ones are read through Value.
    /// </summary>
    [InjectSingleInstance]
    public ISingleInstanceProvider<IWorkspaceEditor> WorkspaceEditorProvider { get; private set; }

    [InjectSingleInstance( Shared = true)]
    public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<INavigatorControl5> NavigatorControlProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IProjectModelProvider> CombinedProjectModelProviderProvider { get; private set; }

    [InjectSingleInstance(Shared=true)]
    public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }


    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }


    /// <summary>
    /// APEnvironment reads FrameForm from this proxy on every access and does not keep the form
    /// itself.
    /// </summary>
    [InjectFrameForm]
    public IWinFormWrapperProxy FrameFormProxy { get; private set; }


    /// <summary>
    /// These are marked Optional, and APEnvironment passes the Value of both multiple-instance
    /// providers straight on as sequences.
    /// </summary>
    [InjectMultipleInstances(Optional = true, Shared = true)]
    public ISharedMultipleInstancesProvider<ICustomizedEditorViewFactorySelector> CustomizedEditorViewFactorySelectorsProvider { get; private set; }

    [InjectMultipleInstances(Shared = true, Optional = true)]
    public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

  }
}

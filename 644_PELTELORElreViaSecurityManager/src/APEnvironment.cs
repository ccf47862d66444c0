using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.WorkspaceEditor;
using PELTELOR.ElreVia.UserManagement;
using ELREVIA.SecurityWin;
using ELREVIA.Security.SecurityManager;

namespace PELTELOR.ElreVia.SecurityManager
{
  /// <summary>
  /// This class provides some static properties for convenient accesss to used APIs
  /// </summary>
  /// <remarks>
  /// Alle the dependencies this plugin requires should be declared here
  /// </remarks>
  internal static class APEnvironment
  {
    /// <summary>
    /// The singleton object containing all dependencies
    /// </summary>
    /// <remarks>
    /// Create the object on demand to minimize dependencies when different plug-ins are used.
    /// </remarks>
    private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

    /// <summary>
    /// The object manager API of ELREVIA
    /// </summary>
    public static IObjectManager17 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

    /// <summary>
    /// The ELREVIA engine API
    /// </summary>
    public static IEngine9 Engine { get { return s_bag.Value.EngineProvider.Value; } }

    /// <summary>
    /// The main user interface form of ELREVIA.
    /// This property delegates to <see cref="IWinFormWrapperProxy.FrameForm"/>.
    /// </summary>
    public static IWinFormWrapper FrameForm
    {
      get
      {
        // The form is read through the proxy on every access rather than cached, so a change in
        // the environment's main form is picked up.
        return s_bag.Value.FrameFormProxy.FrameForm;
      }
    }

    /// <summary>
    /// Creates the implementations of <see cref="ITlsCommunicationValidator"/>.
    /// </summary>
    /// <returns>
    /// The available implementations.
    /// </returns>
    public static IEnumerable<ITlsCommunicationValidator> TryCreateFirstCreateITlsCommunicationValidator()
    {
      // The validators come from an optional injection, so the result may contain no
      // implementations.
      return s_bag.Value.CreateITlsCommunicationValidatorsProvider.Create();
    }

    /// <summary>
    /// ELREVIA Plugin API: access to all X509 UI functions.
    /// </summary>
    public static IX509UIProvider X509UIProviderOrNull
    {
      get
      {
        // The provider is injected as optional, so this may be null, as the name says.
        return s_bag.Value.X509UIProviderProvider.Value;
      }
    }

    /// <summary>
    /// Gets the password policy UI control factory that allows creation of a password policy UI control.
    /// </summary>
    public static IPasswordPolicyUIControlFactory PasswordPolicyUIControlFactory
    {
      get { return s_bag.Value.PasswordPolicyUIControlFactoryProvider.Value; }
    }

    /// <summary>
    /// Gets the password policy validator that enable the password policy implementation to
    /// check if the password is valid.
    /// </summary>
    public static IEnumerable<IPasswordPolicyValidator> PasswordPolicyValidators
    {
      get
      {
        // The validators are injected as required, so at least one must be registered for this to
        // resolve.
        return s_bag.Value.PasswordPolicyValidatorsProvider.Value;
      }
    }

    /// <summary>
    /// This plugin's needed message service implementation.
    /// </summary>
    public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

    /// <summary>
    /// This plugin's needed option storage implementation.
    /// </summary>
    public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

    /// <summary>
    /// This plugin's needed IWorkspaceEditor
    /// </summary>
    public static IWorkspaceEditor CreateWorkspaceEditor()
    {
      // A new editor comes from the provider on each call; the instance is not kept here.
      return s_bag.Value.WorkspaceEditorProvider.Create();
    }

    /// <summary>
    /// This plugin's needed IOnlineManager object
    /// </summary>
    public static IOnlineManager2 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

    /// <summary>
    /// The providers come from an optional injection, so the result may contain no tab providers.
    /// </summary>
    public static IEnumerable<ISecurityScreenTabProvider> TryCreateFirstCreateISecurityScreenTabProvider()
    {
      // Goes through the bag like every member here, so the first call triggers dependency
      // injection.
      return s_bag.Value.CreateISecurityScreenTabProvidersProvider.Create();
    }

    /// <summary>
    /// Returns the user management API
    /// </summary>
    public static IUserManagement UserManagement { get { return s_bag.Value.UserManagementProvider.Value; } }

    /// <summary>
    /// Creates a new instance of <see cref="IRuntimePasswordPolicyService"/>.
    /// </summary>
    public static IRuntimePasswordPolicyService CreateRuntimePasswordPolicyService()
    {
      // The provider is not shared, so each call gets its own policy service.
      return s_bag.Value.RuntimePasswordPolicyServiceProvider.Create();
    }

    /// <summary>
    /// Returns the profile
    /// </summary>    
    public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }
  }

  #region internal types

  /// <summary>
  /// A collection of dependencies the plugins needs.
  /// Note: processing of the attributes <see cref="IDependencyInjectable"/> is automatic
  /// in the sense that this class derives from <see cref="IDependencyInjectable"/>.
  /// </summary>
  internal class DependencyBag : IDependencyInjectable
  {
    /// <summary>Constructor</summary>
    public DependencyBag()
    {
      // All attributed properties are filled during construction, so a member is ready once
      // s_bag.Value returns. Lazy's default thread-safe mode runs this only once, even with
      // concurrent first access.
      ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    /// <summary>
    /// Required by IDependencyInjectable; no further setup is needed after injection.
    /// </summary>
    public void InjectionComplete() { }

    /// <summary>
    /// The object manager API of ELREVIA
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager17> ObjectMgrProvider { get; private set; }

    /// <summary>
    /// The ELREVIA engine API
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

    /// <summary>
    /// The main user interface form of ELREVIA
    /// </summary>
    [InjectFrameForm]
    public IWinFormWrapperProxy FrameFormProxy { get; private set; }

    /// <summary>
    /// Shared, so the whole process uses one message service instance.
    /// </summary>
    [InjectSingleInstance(Shared=true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

    /// <summary>
    /// Shared, so option values are read from and written to one common storage.
    /// </summary>
    [InjectSingleInstance(Shared=true)]
    public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

    /// <summary>
    /// Not shared, so each Create call in APEnvironment yields a separate editor.
    /// </summary>
    [InjectSingleInstance]
    public ISingleInstanceProvider<IWorkspaceEditor> WorkspaceEditorProvider { get; private set; }

    /// <summary>
    /// ELREVIA API: Online manager used to serve the user interface for the runtime's user administration
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider { get; private set; }

    /// <summary>
    /// Gives the active profile; APEnvironment.Profile reads it through this object on each access.
    /// </summary>
    [InjectActiveProfile]
    public IProfileInformation ProfileInformation { get; private set; }

    /// <summary>
    /// Provides the method to create an instance of an <see cref="ITlsCommunicationValidator"/>
    /// or <c>null</c>, if no implementation is available.
    /// </summary>
    [InjectMultipleInstances(Optional = true)]
    public IMultipleInstancesProvider<ITlsCommunicationValidator> CreateITlsCommunicationValidatorsProvider { get; private set; }

    /// <summary>
    /// Gets an X509UIProvider
    /// </summary>
    [InjectSingleInstance(Optional = true, Shared = true)]
    public ISharedSingleInstanceProvider<IX509UIProvider> X509UIProviderProvider { get; private set; }

    /// <summary>
    /// Gets an ISecurityScreenTabProvider
    /// </summary>
    [InjectMultipleInstances(Optional = true)]
    public IMultipleInstancesProvider<ISecurityScreenTabProvider> CreateISecurityScreenTabProvidersProvider { get; private set; }

    /// <summary>
    /// Gets the password policy UI control factory that allows creation of a password policy UI control.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IPasswordPolicyUIControlFactory> PasswordPolicyUIControlFactoryProvider { get; private set; }

    /// <summary>
    /// Gets the password policy validator that enable the password policy implementation to
    /// check if the password is valid.
    /// </summary>
    [InjectMultipleInstances(Optional = false, Shared = true)]
    public ISharedMultipleInstancesProvider<IPasswordPolicyValidator> PasswordPolicyValidatorsProvider { get; private set; }

    /// <summary>
    /// ELREVIA Plugin API: User Management
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IUserManagement> UserManagementProvider { get; private set; }
    /// <summary>
    /// Shared = false matches the "Create" naming in APEnvironment: a new service per request.
    /// </summary>
    [InjectSingleInstance(Shared = false)]
    public ISingleInstanceProvider<IRuntimePasswordPolicyService> RuntimePasswordPolicyServiceProvider { get; private set; }
  }
  #endregion
}

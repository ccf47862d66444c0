/*
 * Exposes a data-source provider to a host application and reaches host services through
 * dependency injection. The static accessors in APEnvironment all go through one lazily built
 * DependencyBag, whose constructor asks the component model to fill its attributed provider
 * properties. Shared services are read through a Value property, and the others are obtained
 * through Create calls. ProviderFactory names the provider, builds Provider instances, checks the
 * owning device's target settings for symbolic driver support, and accepts only Settings objects.
 * PlaceholderLibraryInfo describes the library placeholder whose name matches the namespace the
 * factory associates with itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Resources;
using PELTELOR.ElreVia.Core.Options;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;


namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
    static class APEnvironment
    {
        /// <summary>
        /// Every accessor reads s_bag.Value first, so the first use of any member builds the
        /// DependencyBag and runs injection, and later calls reuse that same bag.
        /// </summary>
        public static IEngine9 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IProviderCredentialsUserPassword CreateProviderCredentialsUserPassword() { return s_bag.Value.ProviderCredentialsUserPasswordProvider.Create(); }
        public static IProviderCredentialsControl CreateProviderCredentialsControlUserPassword() { return s_bag.Value.ProviderCredentialsControlUserPasswordProvider.Create(); }
        public static IAdditionalBrowseInfoHelper CreateAdditionalBrowseInfoHelper() { return s_bag.Value.AdditionalBrowseInfoHelperProvider.Create(); }
        public static ITextListObject CreateTextListObject() { return s_bag.Value.TextListObjectProvider.Create(); }
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
        public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
		/// <summary>
		/// This comes from a provider declared Optional in DependencyBag, so callers cannot assume
		/// any adorners exist.
		/// </summary>
		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners { get { return s_bag.Value.HiddenObjectAdornersProvider.Value; } }
        public static IDpiAdapter DpiAdapter { get { return s_bag.Value.DpiAdapterProvider.Value; } }
        public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
        public static IInputAssistantService CreateInputAssistantService() { return s_bag.Value.InputAssistantServiceProvider.Create(); }
        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory() { return s_bag.Value.VariablesInputAssistantCategoryProvider.Create(); }
        public static ISingleLineIECTextEditor12 CreateSingleLineIECTextEditor() { return s_bag.Value.SingleLineIECTextEditorProvider.Create(); }
        public static IIntelliSenseBuilder CreateIntelliSenseBuilder() { return s_bag.Value.IntelliSenseBuilderProvider.Create(); }
        public static IAdditionalBrowseInfoSet CreateAdditionalBrowseInfoSet() { return s_bag.Value.AdditionalBrowseInfoSetProvider.Create(); }
        /// <summary>
        /// The null-conditional operator makes this return null when the optional provider was not
        /// injected, so callers must check for null instead of expecting an exception.
        /// </summary>
        public static IELREVIAApplicationAdditionalBrowseInfoProvider TryCreateELREVIABasedAdditionalBrowseInfoProvider() { return s_bag.Value.ELREVIABasedAdditionalBrowseInfoProviderProvider?.Create(); }
        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        /// <summary>
        /// Lazy&lt;T&gt; created with only a factory uses thread-safe initialization, so concurrent
        /// first accesses still construct a single bag.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds the injected providers, with one property per service that APEnvironment exposes, and
    /// is filled as soon as it is constructed.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing GetType() lets the component model read the injection attributes on the
            // properties below and assign them, which is why the setters can stay private.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// The injection callback needs no follow-up work here, so the method is left empty.
        /// </summary>
        public void InjectionComplete() {}

        /// <summary>
        /// Providers marked Shared are read through Value, while the non-shared ones below are read
        /// through Create, and APEnvironment follows that split.
        /// </summary>
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<IProviderCredentialsUserPassword> ProviderCredentialsUserPasswordProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<IProviderCredentialsControl> ProviderCredentialsControlUserPasswordProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<IAdditionalBrowseInfoHelper> AdditionalBrowseInfoHelperProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<ITextListObject> TextListObjectProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
		[InjectMultipleInstances(Shared = true, Optional = true)] public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<ISingleLineIECTextEditor12> SingleLineIECTextEditorProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<IAdditionalBrowseInfoSet> AdditionalBrowseInfoSetProvider { get; private set; }
        /// <summary>
        /// Because this is marked Optional, it may be left null when no implementation is
        /// available, which is why the matching accessor uses a null-conditional call.
        /// </summary>
        [InjectSingleInstance(Optional = true)] public ISingleInstanceProvider<IELREVIAApplicationAdditionalBrowseInfoProvider> ELREVIABasedAdditionalBrowseInfoProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
    }

    /// <summary>
    /// Holds the identifiers for the edit undo and redo commands, kept in one place so the same
    /// values are reused.
    /// </summary>
    static class Guids
    {
        internal static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        internal static readonly Guid EditRedo = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
    }

    /// <summary>
    /// Acts as the host-facing entry point, which the host finds through the type GUID attribute
    /// and asks for support checks and new Provider instances.
    /// </summary>
    [TypeGuid("{A48BD026-6C17-47AF-BE1A-ADC6AE9FE65E}")]
    public class ProviderFactory
        : IProviderFactory
    {
        /// <summary>
        /// No icons are supplied for either size.
        /// </summary>
        public Icon SmallIcon { get { return null; } }
        public Icon LargeIcon { get { return null; } }
        public string Name { get { return ProviderName; } }
        public IProvider Create() { return new Provider(); }
        /// <summary>
        /// Resolves the owning device from the project handle and application GUID, wraps it in
        /// Targetsettings, and reports support only when that device advertises a symbolic driver.
        /// </summary>
        public bool IsSupported(int projectHandle, Guid applicationGuid)
        {
            Targetsettings ts = new Targetsettings(Utilities.GetOwningDevice(projectHandle, applicationGuid));
            return ts.SupportsSymbolicDriver;
        }
        public bool AcceptsProviderSettings(IProviderSettings settings)
        {
            // A null argument throws instead of being treated as unaccepted.
            if (settings == null) { throw new ArgumentNullException("settings"); }
            // Any Settings instance, including a subclass, is accepted, and settings of any other
            // type are rejected.
            return settings is Settings;
        }
        /// <summary>
        /// This namespace matches the LibraryName and PlaceholderName that PlaceholderLibraryInfo
        /// returns.
        /// </summary>
        public IEnumerable<string> AssociatedLibraryNamespaces { get { return new[] { "DatasourceSym" }; } }
        public int Ordinal { get { return 1000; } }
        /// <summary>
        /// The displayed name comes from OEMCustomizable.DriverName, so changing that value renames
        /// the provider everywhere Name is used.
        /// </summary>
        internal static string ProviderName { get { return OEMCustomizable.DriverName; } }
    }

    /// <summary>
    /// Describes the placeholder library tied to this provider, with fixed values for its name, its
    /// default resolution and its system-library flag.
    /// </summary>
    public class PlaceholderLibraryInfo : IPlaceholderLibraryInfo, ILibraryInfo
    {
        public PlaceholderLibraryInfo() { }
        public string DefaultResolution => "Datasource Symbolic Access, 3.5.9.0 (PELTELOR - Smart Software Solutions GmbH)";
        /// <summary>
        /// Requests that the placeholder be inserted as a system library instead of an ordinary
        /// one.
        /// </summary>
        public bool InsertAsSystemLibrary => true;
        public string LibraryName => "DatasourceSym";
        public string PlaceholderName => "DatasourceSym";
        public Guid ResolverGuid => Guid.Empty;
    }
}

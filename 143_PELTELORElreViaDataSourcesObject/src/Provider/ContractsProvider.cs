using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    #region enums
    /// <summary>
    /// Enum for EtherCAT-Features
    /// </summary>
    [ReleasedEnum]
    public enum EFeatures
    {
        /// <summary>
        /// enables EtherCATs-Features: InOutUpdate at digital variables, DisableAutoStartMaster
        /// </summary>
        /// <threadsafety static="true" instance="true"/>
        [ReleasedEnumMember]
        EtherCATFeatures,
        /// <summary>Symbols are solved on the controller, waiting for the answer.</summary>
        [ReleasedEnumMember]
        SolveSymbolsBlocking,
        /// <summary>Symbols are solved on the controller while the user works on.</summary>
        [ReleasedEnumMember]
        SolveSymbolsInteractive,
    }
    /// <summary>
    /// Selects which kind of check IProviderValidateSettings.Validate performs in a single call. A
    /// provider may receive the same settings several times with different values of this type.
    /// </summary>
    public enum ProviderValidationType
    {
        /// <summary>
        /// The members have no explicit numbers, so they take 0 through 4 in declaration order.
        /// Inserting or reordering members shifts every later value. FirstTime is 0, so it is also
        /// the value of any uninitialized field of this type.
        /// </summary>
        [ReleasedEnumMember]
        FirstTime,
        [ReleasedEnumMember]
        ApplicationGuid,
        [ReleasedEnumMember]
        DataAndCodeGuid,
        [ReleasedEnumMember]
        CompileContext,
        [ReleasedEnumMember]
        Codegeneration,
        /// <summary>Before the data source is browsed.</summary>
        [ReleasedEnumMember]
        Browse,
    }
    #endregion

    #region Provider and associated interfaces

    [ReleasedInterface]
    public interface IProvider
    {
        /// <summary>
        /// Create the control for editing the settings of this provider.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        /// <returns>The control implementing IProviderSettingsControl that will later be initialized through Initialize() and supplies the GUI for editing the settings.</returns>
        [ReleasedMember]
        IProviderSettingsControl CreateSettingsControl();

        /// <summary>
        /// Create default settings for this provider type.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        /// <returns>A new IProviderSettings that contains default settings for this provider.</returns>
        [ReleasedMember]
        IProviderSettings CreateSettings();

        /// <summary>
        /// Browse over the given settings.
        /// </summary>
        /// <param name="settings">Settings to browse.</param>
        /// <param name="credentialsProvider">An optional provider for credential providers, may be null.</param>
        /// <param name="projectHandleDatasources">Datasources handle of the project where the DSO is, for which the settings are meant.</param>
        /// <param name="objectGuidContext">Guid of the DSO, for which the settings are meant.</param>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        IDataModelInformation Browse(IProviderSettings settings, IProviderCredentialsProvider credentialsProvider, int projectHandleDatasources, Guid objectGuidContext);

        /// <summary>
        /// Gets the list of information about additional information that may belong to the DSO.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        IEnumerable<IAdditionalBrowseInfo> AdditionalBrowseInfo { get; }

        /// <summary>
        /// Gets the list of information about text list the DSO references.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        IEnumerable<IAlarmConfigTextListInfo> TextListsInfo { get; }
        /// <summary>
        /// Gets the list of information about images, the DSO references.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        IEnumerable<IImagePoolInfo> ReferencedImages { get; }

        /// <summary>
        /// Get the interface for code generation of this DSO.
        /// </summary>
        /// <threadsafety static="true" instance="true"/>
        [ReleasedMember]
        IProviderCodegeneration CreateCodegeneration();

        /// <summary>
        /// Gets the list of information about library the DSO needs.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        IEnumerable<ILibraryInfo> NecessaryLibraryInfos { get; }
    }

    /// <summary>
    /// Adds the task list without changing IProvider, so providers that implement only IProvider
    /// keep compiling. Callers must test for this interface before reading Tasks. Each
    /// ITaskDescription may report a null TaskCycleTimeMicros, so its cycle time cannot be assumed
    /// to be known. A value of 10000 means 10 ms.
    /// </summary>
    [ReleasedInterface]
    public interface IProvider2 : IProvider
    {
        /// <summary>
        /// Gets the list of tasks known by this provider.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        IEnumerable<ITaskDescription> Tasks { get; }
    }

    /// <summary>
    /// Description of a task in ElreVia.Tasks.
    /// </summary>
    [ReleasedInterface]
    public interface ITaskDescription
    {
        /// <summary>
        /// Gets the name of the task instance.
        /// </summary>
        [ReleasedMember]
        string Name { get; }

        /// <summary>
        /// Gets the cycle time of the task in microseconds.
        /// </summary>
        [ReleasedMember]
        ulong? TaskCycleTimeMicros { get; }
    }

    /// <summary>
    /// An interface for providers that support partially initialized settings. E.g. when the provider supports online-browsing (connects to a source of real data, e.g. a controller)
    /// and the settings can't be fully initialized yet (because they depend on online-data), the provider can initialize the rest after the online-browse and return the settings in CreateSettings().
    /// </summary>
    [ReleasedInterface]
    public interface IProviderWithInitializedSettings : IProvider
    {
        /// <summary>
        /// Create settings for this provider.
        /// </summary>
        /// <param name="dso">The DSO that will later contain these settings and must be initialized by the provider data.</param>
        /// <threadsafety static="false" instance="false" />
        /// <returns>A new IProviderSettings that will later be contained by the DSO</returns>
        [ReleasedMember]
        IProviderSettings CreateSettings(IDataSourceObject dso);
    }

    /// <summary>
    /// Interface for a DataSourceProvider that provides a <see cref="Browse"/>-implementation to initialize settings at DSO-insertion
    /// </summary>
    [ReleasedInterface]
    public interface IProviderWithLengthyBrowse : IProvider
    {
        /// <summary>
        /// Browse over the given settings.
        /// </summary>
        /// <param name="settings">Settings to browse.</param>
        /// <param name="credentialsProvider">An optional provider for credential providers, may be null.</param>
        /// <param name="projectHandleDatasources">Datasources handle of the project where the DSO is, for which the settings are meant.</param>
        /// <param name="objectGuidContext">Guid of the DSO, for which the settings are meant.</param>
        /// <param name="progressCallback">An optional interface to provide progress information to the UI.</param>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        IDataModelInformation Browse(IProviderSettings settings, IProviderCredentialsProvider credentialsProvider, int projectHandleDatasources, Guid objectGuidContext, IProgressCallback progressCallback);
    }

    /// <summary>
    /// An interface to indicate, that this provider has a dynamic name, that is dependend on the settings (e.g. CAA NamedObject has provider name and nameserver).
    /// </summary>
    [ReleasedInterface]
    public interface IProviderWithDynamicName
    {
        /// <summary>
        /// Gets the dynamic name depending on the given settings.
        /// </summary>
        [ReleasedMember]
        string GetDynamicName(IProviderSettings settings);
    }

    /// <summary>
    /// Extension interface to <see cref="IProvider"/>.
    /// Provider that support these features will be considered for spontaneous notification on data source changes.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderValidateSettings
    {
        /// <summary>
        /// Validate the given settings object, create appropriate warnings and errors.
        /// </summary>
        /// <param name="settings">Settings to validate.</param>
        /// <param name="projectHandle">The project handle of the project being validated</param>
        /// <param name="objectGuid">the object guid of the DataSourceObject being validated</param>
        /// <param name="validationTpye">Type of validation that should be performed in this call</param>
        /// <param name="errors">An enumeration of additional errors or a null reference, if there are no errors.</param>
        /// <returns>Error codes are local from 1-999, reserve range 0-499 for provider private use. global use error 1000+</returns>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        bool Validate(IProviderSettings settings, int projectHandle, Guid objectGuid, ProviderValidationType validationTpye, out IEnumerable<IProviderSettingError> errors);
    }

    /// <summary>
    /// Extension interface to <see cref="IProvider"/>.
    /// Provider that supports these features will allow to retrieve online information source.
    /// </summary>
    [ReleasedInterface]
    public interface IOnlineConnectionErrorInfoProvider
    {
        /// <summary>
        /// Retrieve more accurate information about an connection error code.
        /// </summary>
        /// <param name="uiErrorCode">The error code which was issued by the online connection attempt.</param>
        /// <param name="stMoreAccurateErrorInformation">An indication of further, more accurate information about the error situation.</param>
        /// <returns>false if nothing is known further</returns>
        /// <threadsafety static="false" instance="true" />
        [ReleasedMember]
        bool GetErrorInformation(uint uiErrorCode, out string stMoreAccurateErrorInformation);
    }
    #endregion

    #region IProviderFactory
    /// <summary>
    /// An interface for factories that will create IProvider-Instances.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderFactory
    {
        /// <summary>
        /// Gets the small icon to use for this type of source, a 16x16 icon. Should include color at least for 4bit (16 colors).
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        System.Drawing.Icon SmallIcon { get; }

        /// <summary>
        /// Gets the large icon to use for this type of source, a 32x32 icon. Should include color at least for 4bit (16 colors).
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        System.Drawing.Icon LargeIcon { get; }

        /// <summary>
        /// Gets the name of this source, as is should appear in datasource-dialogs etc.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        string Name { get; }

        /// <summary>
        /// Gets a value indicating, whether the provider-factory supports creation of a provider for a given project and applicaiton GUID.
        /// </summary>
        /// <param name="projectHandle">Handle of the project, for which the provider would be created.</param>
        /// <param name="applicationGuid">Object GUID of the application, for which the provider would be created.</param>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        bool IsSupported(int projectHandle, Guid applicationGuid);

        /// <summary>
        /// Creates a new instance of a provider for this type.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        IProvider Create();

        /// <summary>
        /// Gets a value that indicates, whether this factory will be able to create a provider that readds the given settings.
        /// </summary>
        ///  <threadsafety static="false" instance="false" />
        [ReleasedMember]
        bool AcceptsProviderSettings(IProviderSettings settings);

        /// <summary>
        /// Gets the language namespaces that belong to this provider.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        IEnumerable<string> AssociatedLibraryNamespaces { get; }

        /// <summary>
        /// Gets an ordinal number to sort providers.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        int Ordinal { get; }
    }

    /// <summary>
    /// An interface for factories that will create IProvider-Instances. It is an extension to <see cref="IProviderFactory"/>.'
    /// </summary>
    [ReleasedInterface]
    public interface IProviderFactory2 : IProviderFactory
    {
        /// <summary>
        /// Gets the kind of data source this provider creates.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        EKindOfDataSource KindOfDataSource { get; }
    }
    #endregion

    #region IProviderSettingsControl
    /// <summary>
    /// An interface for controls that supply an GUI for the settings of a source provider.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettingsControl
    {
        /// <summary>
        /// Initializes the control. No IUndoableActions should be fired until this method is called.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void Initialize(IProviderSettingsControlHost host);

        /// <summary>
        /// This method is called after the control is initialized and the other Control-Properties are called, to initially fill the GUI with information.
        /// It should not fire any IUndoableActions.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void Reload();

        /// <summary>
        /// The control providing the GUI. It must not be null. The control will typically be standalone-control that is not connected to the PELTELOR.ElreVia.Core.Controls.FormWithPages.
        /// </summary>
        /// <threadsafety static="false" instance="true" />
        [ReleasedMember]
        Control Control { get; }
    }

    /// <summary>
    /// Host for <see cref="IProviderSettingsControl"/>.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettingsControlHost
    {
        /// <summary>
        /// Gets the handle of the datasources object of the project, where the DSO that supplied this settings-stuff resides.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        int ProjectHandle { get; }

        /// <summary>
        /// Gets the GUID of the application the provider applies to.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        Guid ObjectGuid { get; }

        /// <summary>
        /// Performs an undoable action.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void PerformUndoAction(IUndoableAction action);

        /// <summary>
        /// Begins the compound action.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void BeginCompoundAction(string description);

        /// <summary>
        /// Ends the compound action.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void EndCompoundAction();

        /// <summary>
        /// Retrieves a read-lockable settings object.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        /// <returns>A settings object guaranteed to be at least read-locked.</returns>
        [ReleasedMember]
        IProviderSettings GetSettingsToRead();

        /// <summary>
        /// Retrieves a write-lockable settings object.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        /// <returns>A settings object guaranteed to be at least write-locked.</returns>
        [ReleasedMember]
        IProviderSettings GetSettingsToModify();
    }

    /// <summary>
    /// Extension interface to <see cref="IProviderSettingsControl"/>.
    /// Provider that support these features will naviagte within OnlineConnectionSetttings when needed.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettingsControlWithPositionHandling : IProviderSettingsControl
    {
        /// <summary>
        /// Selects the settings control (e.g. open ...) and the specified position in the control (chars).
        /// </summary>
        /// <param name="nPosition">Position to set.</param>
        /// <param name="nLength">Number of characters after the position to select.</param>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void Select(long nPosition, int nLength);
    }
    #endregion

    #region IProviderCredentialsControl
    /// <summary>
    /// Control interface for the data source provider credentials
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCredentialsControl
    {
        /// <summary>
        /// Initializes the control. No UndoableActions should be fired until this method is called.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void Initialize(IProviderCredentialsControlHost host);

        /// <summary>
        /// This method is called after the control is initialized and the other Control-Properties are called, to
        /// initially fill the GUI with information.
        /// It should not fire any IUndoableActions.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void Reload();

        /// <summary>
        /// The control providing the GUI. It must not be null. The control will typically be standalone-control that
        /// is not connected to the PELTELOR.ElreVia.Core.Controls.FormWithPages.
        /// </summary>
        /// <threadsafety static="false" instance="true" />
        [ReleasedMember]
        Control Control { get; }

    }

    /// <summary>
    /// Host for <see cref="IProviderCredentialsControl"/>.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCredentialsControlHost
    {
        /// <summary>
        /// Performs an undoable action.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void PerformUndoAction(IUndoableAction action);

        /// <summary>
        /// Begins the compound action.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void BeginCompoundAction(string description);

        /// <summary>
        /// Ends the compound action.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        void EndCompoundAction();

        /// <summary>
        /// Retrieves a read-lockable settings object.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        /// <returns>A settings object guaranteed to be at least read-locked.</returns>
        [ReleasedMember]
        IProviderCredentials GetSettingsToRead();

        /// <summary>
        /// Retrieves a write-lockable settings object.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        /// <returns>A settings object guaranteed to be at least write-locked.</returns>
        [ReleasedMember]
        IProviderCredentials GetSettingsToModify();
    }
    #endregion

    #region IProviderCredentialsUserPassword with Provider

    /// <summary>
    /// Interface for provider credentials namely username and password
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCredentialsUserPassword : IProviderCredentials
    {

        /// <summary>
        /// Gets or sets the Credentials for the provider
        /// </summary>
        /// <threadsafety static="false" instance="true"/> 
        CredentialsUserPasswordProvision CredentialsProvision { [ReleasedMember]get;[ReleasedMember]set; }

        /// <summary>
        /// Gets or sets the username for this provider
        /// </summary>
        /// <threadsafety static="false" instance="true"/>
        [ReleasedMember]
        string Username { get; set; }

        /// <summary>
        /// Gets or sets the password for this provider
        /// </summary>
        /// <threadsafety static="false" instance="true"/>
        [ReleasedMember]
        string Password { get; set; }
    }

    /// <summary>
    /// Interface for a provider credentials providing an username and password.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCredentialsProvider
    {
        /// <summary>
        /// Gets the username and the password.
        /// </summary>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="canceled">Returns true, if GUI was canceled.</param>
        /// <threadsafety static="true" instance="false"/>
        /// <returns>The credentials.</returns>
        [ReleasedMember]
        IProviderCredentialsUserPassword GetUsernameAndPassword(string title, out bool canceled);
    }

    /// <summary>
    /// An extension to <see cref="IProviderCredentialsProvider"/>
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCredentialsProvider2 : IProviderCredentialsProvider
    {
        /// <summary>
        /// Gets the username and the password.
        /// </summary>
        /// <param name="owner">The owning window.</param>
        /// <param name="forcedUsername">An optional forced username. May be null.</param>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="canceled">Returns true, if GUI was canceled.</param>
        /// <threadsafety static="true" instance="false"/>
        /// <returns>The credentials.</returns>
        [ReleasedMember]
        IProviderCredentialsUserPassword GetUsernameAndPassword(IWin32Window owner, string forcedUsername, string title, out bool canceled);
    }

    #endregion

    #region IProviderSettingsWith...
    /// <summary>
    /// IProviderSettings with order communication interface
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettingsWithCommunication : IProviderSettings
    {
        /// <summary>
        /// Returns the order communication interface
        /// </summary>
        /// <threadsafety static="false" instance="true"/>
        [ReleasedMember]
        IDataSourceCommunication Communication { get; } 
    }

    /// <summary>
    /// IProviderSettings with additional string types interface
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettingsWithAdditionalStringTypes : IProviderSettings
    {
        /// <summary>
        /// Gets all additional string types.
        /// </summary>
        /// <returns>The additional string types.</returns>
        [ReleasedMember]
        IEnumerable<string> GetAdditionalStringTypes(); //e.g. { "WSTRING" }

        /// <summary>
        /// Sets all additional strings types.
        /// </summary>
        /// <param name="additionalStringTypes">The additional string types. E.g. <c>{ "WSTRING" }</c>.</param>
        [ReleasedMember]
        void SetAdditionalStringTypes(IEnumerable<string> additionalStringTypes);
    }
    #endregion

    #region IProviderSettingError and IProviderSettingErrorOrWarning with Provider
    /// <summary>
    /// An interface for an error while validating settings (IProvider.Validate()).
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettingError
    {
        /// <summary>
        /// Gets the error message.
        /// </summary>
        [ReleasedMember]
        string Message { get; }

        /// <summary>
        /// Gets the position information, that should be printed, or a null reference for no position information.
        /// </summary>
        [ReleasedMember]
        ISourcePosition SourcePosition { get; }
        
        /// <summary>
        /// Gets the control that displays the element the error is related to. Used to set the focus to that control when editing, or a null reference if the error is not related to a control on the settings GUI.
        /// </summary>
        [ReleasedMember]
        Control PositionControl { get; }
    }

    /// <summary>
    /// An interface for an error/warning while validating settings (IProvider.Validate()).
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettingErrorOrWarning : IProviderSettingError
    {
        /// <summary>
        /// Gets a value indicating whether to display the error/warning as warning.
        /// </summary>
        [ReleasedMember]
        bool DisplayAsWarning { get; }
    }
    #endregion

    #region IProviderSettings (Template) with Provider
    /// <summary>
    /// Interface for the settings of a provider-implementation
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettings : IGenericObject, IArchivable, ICloneable
    {
        /// <summary>
        /// Indicates, whether this provider supports the given feature (e.g. TopLevelVariablesAsGlobalScopeExpression)
        /// </summary>
        /// <threadsafety static="true" instance="true"/>
        [ReleasedMember]
        bool SupportsFeature(EFeatures eFeature);
    }

    /// <summary>
    /// An interface for IProviderSettings with additional features. Every settings of a provider should implement this interface.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettings2 : IProviderSettings
    {
        /// <summary>
        /// This option is active if either a single top-level expression as variable generates a new scope or in the case that is an ordered set or if it only has one member.
        /// In this case when selecting a variable from the variablebrowser of the datasource adapter move list with keeping the ctrl-key pressed then the variable will override the ordinary variable in the list
        /// when this option is not active the variable variable from the variablebrowser will be added to the list.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        [ReleasedMember]
        bool TopLevelVariablesAsGlobalScopeExpression { get; }
    }

    /// <summary>
    /// An interface for IProviderSettings with additional features. Every settings of a provider should implement this interface.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettings3 : IProviderSettings2
    {
        /// <summary>
        /// Gets a value indicating whether new variable elements shall be active by default when
        /// they are added.
        /// </summary>
        /// <threadsafety static="true" instance="true"/>
        [ReleasedMember]
        bool UpdateAlwaysActiveByDefault { get; }
    }
    #endregion
}

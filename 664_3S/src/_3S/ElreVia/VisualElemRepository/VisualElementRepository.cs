#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using Ci = System.Globalization.CultureInfo;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Delegate PercentageLongRunningCallback
	/// <summary>Callback called to indicate percentage, which was finished.</summary>
	/// <param name="iPercentFinished">The percent of the update that have been finished.</param>
	[ReleasedDelegate]
	public delegate void PercentageLongRunningCallback(int iPercentFinished);
	#endregion
	#region Enum RepositoryDrawingMode
	/// <summary>The mode in which a repository element can be drawn online.</summary>
	public enum RepositoryDrawingMode
		{
		/// <summary>Compiled code. Additionally implemented as inline simulation (optional).</summary>
		[ReleasedEnumMember]
		CompiledIecCode,
		/// <summary>Converted code. Used if element has been built using converting IEC projects.</summary>
		[ReleasedEnumMember]
		ConvertedIecCode,
		// Another version's names, and the drawing from an SVG image (665).
		ConvertedCode = ConvertedIecCode,
		Svg = 10950,
		// Drawn from the element's images alone (661's generated access asks for it).
		ImageListOnly = 10951,
		}
	#endregion

	#region Interface IVisualElementRepository
	/// <summary>Interface used by "visu manager" to show installation dialog etc.,
	/// represents access to the whole repository, ie ALL visual elements that are possible to install, stored as IVisualElementIdentification instances,
	/// NOT firstly to care for any of the visual elements installed, that's IVisualizationProfile!</summary>
	[ReleasedInterface]
	public interface IVisualElementRepository
	{
		/// <summary>List of (current) repository sources, that is - to be transparent - paths in the file system, and all
		/// element implementations stored in there get '(MaxVersion)' when not overridden to MinVersion!</summary>
		IRepositorySourceCollection Sources { get; }

		/// <summary>List of all installed elements
		/// </summary>
		/// <returns>Just returns the member value after making sure the repository has been initialized.</returns>
		IVisualElementIdentification[] AllInstalledElements { get; }

		/// <summary>Finds an installed element by a certain constraint
		/// </summary>
		/// <param name="stElementType">The type of the element to search for must be the type it is called in a visualization,
		///  such as RECTANGLE[1.00.00;]</param>
		/// <returns>The element if found, throws an exception if not found</returns>
		/// <seealso cref="_3S.ElreVia.RepositoryVisuElement.VisualSolutionDatabase.Interface.IVisuDatabase.FindInstalledElement(string)"/>
		IVisualElementIdentification FindInstalledElement(string stElementType);

		/// <summary>Finds the best installed element fitting the constraint.
		/// </summary>
		/// <param name="stElementType">The type of the element to search for: without any brackets,
		///  such as RECTANGLE</param>
		/// <param name="constraint">Constraint used for element search</param>
		/// <returns>The element if found, throws an exception if not found</returns>
		/// <see cref="IVersionConstraint"/>
		[Obsolete("Use IVisualElementRepository.FindInstalledElement(string) or IVisualElementRepository2.FindInstalledElement(string, bool) instead")]
		IVisualElementIdentification FindInstalledElement(string stElementType, IVersionConstraint constraint);

		/// <summary>List of all installed elements
		/// </summary>
		/// <returns>Just returns the member value after making sure the repository has been initialized.</returns>
		IVisualElementInputInformation[] AllInstalledInputs { get; }

		/// <summary>Finds an installed visualization input extension by name.
		/// </summary>
		/// <param name="stInputName">The name of the input type to search for. 
		/// The name attribute in extension ini file of the input.</param>
		/// <returns>The element if found, throws an exception if not found</returns>
		/// <seealso cref="_3S.ElreVia.RepositoryVisuElement.VisualSolutionDatabase.Interface.IVisuDatabase.FindInstalledVisuInplaceInput(string)"/>
		IVisualElementInputInformation FindInstalledInput(string stInputName);

		/// <summary>Finds the best installed visualization input extension fitting the constraint.
		/// </summary>
		/// <param name="stInputName">The name of the input type to search for. 
		/// The name attribute in extension ini file of the input.</param>
		/// <param name="constraint">Constraint used for element search</param>
		/// <returns>The element if found, throws an exception if not found.</returns>
		/// <seealso cref="IVersionConstraint"/>
		[Obsolete("Use IVisualElementRepository.FindInstalledInput(string) or IVisualElementRepository2.FindInstalledInput(string, bool) instead")]
		IVisualElementInputInformation FindInstalledInput(string stInputName, IVersionConstraint constraint);

		/// <summary>Forces that the following installations shall be batched until 'EndUpdate'
		/// is called, this can speed up installation process</summary>
		/// <seealso cref="RepositoryEndUpdate"/>
		void BeginUpdate();

		/// <summary>Remove the "batch-flag" set by previously calling 'BeginUpdate'</summary>
		/// <seealso cref="RepositoryBeginUpdate"/>
		void EndUpdate();

		/// <summary>Remove the "batch-flag" set by previously calling 'BeginUpdate'</summary>
		/// <param name="callback">The callback that shall be called to indicate if the function finished successfully.</param>
		/// <seealso cref="RepositoryBeginUpdate"/>
		void EndUpdate(PercentageLongRunningCallback callback);

		/// <summary>Adds all element implementations found in the specific library to data structure,
		/// one has to call Save() after this to make them become persistent</summary>
		/// <param name="repository">source of the element</param>
		/// <param name="stLibrary">Library to update from</param>
		/// <param name="stElementPouName">The name of the element-POU/interface, having been included
		/// unter CATEGORY::category[VISUALIZATIONELEMENT]. That's all we need to get a full InsertElement.
		/// If this is "*" , then all elements which are in the library, are inserted.</param>
		/// <see cref="_3S.ElreVia.RepositoryVisuElement.VisualSolutionDatabase.Interface.IVisuDatabase.AddInstalledVisuElement(IVisuAreaElementImplementation)"/>
		/// <see cref="InsertElementFunction"/>
		[Obsolete("Use IVisualElementRepository2.InstallElement(IRepositorySource, string, string, string) instead")]
		void InstallElement(IRepositorySource repository, string stLibrary, string stElementPouName);

        /// <summary>Uninstalls/deletes the given element at the given source from the given profile. The profile is updated respectively. It uses the inactive profile.
        /// This function will delete the ini-/master-file (if a source was found and was in a writable location, ) and
        /// update library, and close windows the element is assigned to (after asking the user).</summary>
        /// <param name="repository">source of the element</param>
        /// <param name="identification">identification of the element</param>
        /// <see cref="UninstallElementFunction"/>
		[Obsolete("Use IVisualElementRepository2.UninstallElement(IRepositorySource, IVisualizationProfile, IVisualElementIdentification) instead")]
		void UninstallElement(IRepositorySource repository, IVisualElementIdentification identification);

		/// <summary>Adds all element implementations found in the specific library to data structure,
		/// one has to call Save() after this to make them become persistent</summary>
		/// <param name="repository">source of the element</param>
		/// <param name="info">the dynamic array information</param>
		/// <see cref="UpdateDynamicArrays"/>
		[Obsolete("Use IVisualElementRepository2.UpdateDynamicArrayInformation(IRepositorySource, string, IDynamicArrayInformation) instead")]
		void UpdateDynamicArrayInformation(IRepositorySource repository, IDynamicArrayInformation info);

		/// <summary>Updates the complete repository from the given source.
		/// This method Looqps through elements installed as IVisualizationElements and 
		/// checks 'InstallationLibrary' if this there is the same or a newer implementation 
		/// of installed information available.
		/// 
		/// * if same: do nothing
		/// * if newer: call 'Update(source, elementInfo)' 
		/// * if deleted: call 'UninstallElement'
		/// 
		/// After that it calls 'InstallElement(source.Path, "*")' to identifiy new installations and adds them.</summary>
		/// <param name="repository">Identifies source to update from</param>
		/// <param name="callback">callback that is called to indicate progress of update</param>
		/// <see cref="UpdateVisuElement"/>
		/// <see cref="IVisualElementRepository.InstallElement(IRepositorySource)"/>
		[Obsolete("Use IVisualElementRepository2.Update(IRepositorySource, string, string) instead")]
		void Update(IRepositorySource repository, PercentageLongRunningCallback callback);

		/// <summary>Updates the complete repository, that is all sources in it.</summary>
		/// <see cref="IVisualElementRepository.Update"/>
		/// <returns>True if successfully checked</returns>
		bool CheckConsistency(string stRootfolder, string stReposName, out string[] messages);

		/// <summary>Event that is fired when a new visu element repository source is added.. It is fired before the Added event.</summary>
		event RepositorySourceAddingEventHandler RepositorySourceAdding;
		/// <summary>Event that is fired when a new visu element repository source is added.</summary>
		event RepositorySourceEventHandler RepositorySourceAdded;
		/// <summary>Event that is fired when a new visu element repository source is removed.. It is fired before the Removed event.</summary>
		event RepositorySourceRemovingEventHandler RepositorySourceRemoving;
		/// <summary>Event that is fired when a new visu element repository source is moved.. It is fired before the Moved event.</summary>
		event RepositorySourceMovingEventHandler RepositorySourceMoving;
		/// <summary>Event that is fired when a new visu element repository source is moved.</summary>
		event RepositorySourceMovedEventHandler RepositorySourceMoved;
		/// <summary>Event that is fired when a new visu element repository source is removed.</summary>
		event RepositorySourceEventHandler RepositorySourceRemoved;
		/// <summary>Event that is fired when a new visu element repository source is updated.</summary>
		event RepositorySourceUpdatedEventHandler RepositorySourceUpdated;

		/// <summary>Event that is fired when a visu element is about to be installed to update the
		/// repository visu element database</summary>
		event RepositoryElementInstallingEventHandler ElementInstalling;
		/// <summary>Event that is fired when a visu element is beend installed successfully to update the
		/// repository visu element database</summary>
		event RepositoryElementEventHandler ElementInstalled;
		/// <summary>Event that is fired when a visu element is about to be installed to update the
		/// repository visu element database</summary>
		event RepositoryElementUninstallingEventHandler ElementUninstalling;
		/// <summary>Event that is fired when a visu element is beend installed successfully to update the
		/// repository visu element database</summary>
		event RepositoryElementEventHandler ElementUninstalled;

	}
	#endregion
	#region Interface IVisualElementRepository2

    /// <summary>Interface used by "visu manager" to show installation dialog etc.,
    /// represents access to the whole repository, ie ALL visual elements that are possible to install, stored as IVisualElementIdentification instances,
    /// NOT firstly to care for any of the visual elements installed, that's IVisualizationProfile!</summary>
    [ReleasedInterface]
    public interface IVisualElementRepository2 : IVisualElementRepository
    {
        /// <summary>Gets the types map</summary>
        /// <returns>The type map</returns>
        ICodegenerationTypesMap GetTypesMap();

        /// <summary>Finds all installed elements installed in the whole repository</summary>
        /// <param name="stElementType">The type of the element to search for, must be the type it is called in a visualization,
        /// such as RECTANGLE[1.00.00;]</param>
        /// <param name="bInActiveProfileOnly">True to search only in the versions of the active profile, false to search in all profiles</param>
        /// <returns>The element if found, null if not found</returns>
        IVisualElementIdentification FindInstalledElement(string stElementType, bool bInActiveProfileOnly);
		
		/// <summary>Finds an installed visualization input extension by name.
		/// </summary>
		/// <param name="stInputName">The name of the input type to search for. 
		/// The name attribute in extension ini file of the input.</param>
        /// <param name="bInActiveProfileOnly">True to search only in the versions of the active profile, false to search in all profiles</param>
		/// <returns>The element if found, null if not found.</returns>
        IVisualElementInputInformation FindInstalledInput(string stInputName, bool bInActiveProfileOnly);

        /// <summary>Adds all element implementations found in the specific library to data structure,
        /// one has to call Save() after this to make them become persistent</summary>
        /// <param name="repository">source of the element</param>
		/// <param name="stProfileName">The name of profile to install in</param>
		/// <param name="stLibrary">Library to update from</param>
		/// <param name="stMainLibrary">The main library</param>
		/// <param name="stElementPouName">The name of the element-POU/interface, having been included
		/// unter CATEGORY::category[VISUALIZATIONELEMENT]. That's all we need to get a full InsertElement.
		/// If this is "*" , then all elements which are in the library, are inserted.</param>
        /// <see cref="_3S.ElreVia.RepositoryVisuElement.VisualSolutionDatabase.Interface.IVisuDatabase.AddInstalledVisuElement(IVisuAreaElementImplementation)"/>
        /// <see cref="InsertElementFunction"/>
		void InstallElement(IRepositorySource repository, string stProfileName, string stLibrary, string stMainLibrary, string stElementPouName);

        /// <summary>Uninstalls/deletes the given element at the given source from the given profile. The profile is updated respectively.
        /// This function will delete the ini-/master-file (if a source was found and was in a writable location, ) and
        /// update library, and close windows the element is assigned to (after asking the user).</summary>
        /// <param name="repository">source of the element</param>
        /// <param name="profile">The profile from which the element shall be uninstalled.</param>
        /// <param name="identification">identification of the element</param>
        /// <see cref="UninstallElementFunction"/>
        void UninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification);

        /// <summary>Updates the dynamic arrays
        /// </summary>
        /// <param name="repository">source of the element</param>
        /// <param name="stProfileName">The name of profile to install in</param>
        /// <param name="info">the dynamic array information</param>
		/// <see cref="IVisualElementRepository2.Update"/>
        [Obsolete("This method is obsolete. The implementation will do nothing in recent versions because this feature is no longer necessary.")]
        void UpdateDynamicArrayInformation(IRepositorySource repository, string stProfileName, IDynamicArrayInformation info);

        /// <summary>Updates the complete repository from the given source.
        /// This method Looqps through elements installed as IVisualizationElements and 
        /// checks 'InstallationLibrary' if this there is the same or a newer implementation 
        /// of installed information available.
        /// 
        /// * if same: do nothing
        /// * if newer: call 'UpdateVisuElement(source, profile, elementInfo)' 
        /// * if deleted: call 'UninstallElement'
        /// 
        /// After that it calls 'InstallElement(source.Path, profile, "*")' to identifiy new installations and adds them.</summary>
        /// <param name="repository">Identifies source to update from</param>
        /// <param name="stProfileName">The profile name to update</param>
        /// <param name="callback">callback that is called to indicate progress of update</param>
        /// <see cref="UpdateVisuElement"/>
        /// <see cref="IVisualElementRepository.InstallElement(IRepositorySource)"/>
		void Update(IRepositorySource repository, string stProfileName, PercentageLongRunningCallback callback);

        /// <summary>Gets all visu element infos installed in the profile with the given name</summary>
		/// <param name="bInAllProfiles">True if info for element update shall be created for all profiles. False if info shall be created for active profile only.</param>
		/// <returns>The identification</returns>
		IVisualElementIdentification4[] GetAllInstalledElements(bool bInAllProfiles);

		/// <summary>Gets all visu input infos installed in the profiles</summary>
		/// <param name="bInAllProfiles">True if info for element update shall be created for all profiles. False ifinfo shall be created for active profile only.</param>
		/// <returns>All infos</returns>
        IVisualElementInputInformation3[] GetAllInstalledInputs(bool bInAllProfiles);

        /// <summary>Deletes the given profile from the repository.</summary>
        void DeleteProfile(IRepositorySource repository, string stProfileName);
}
	#endregion
	#region Interface IVisualElementRepository3

    /// <summary>Interface used by "visu manager" to show installation dialog etc.,
    /// represents access to the whole repository, ie ALL visual elements that are possible to install, stored as IVisualElementIdentification instances,
    /// NOT firstly to care for any of the visual elements installed, that's IVisualizationProfile!</summary>
    [ReleasedInterface]
    public interface IVisualElementRepository3 : IVisualElementRepository2
	{
		/// <summary>This method tests whether the given path denotes a valid extension and returns the corresponding extension object
		/// <remarks>This method is supposed to check a path that shall be installed with <see cref="IVisualElementRepository3.InstallElementInExtension"/>. It is intended to
		/// be called before that method is called. You can, e.g. use this method to check the user's selection of a folder.</remarks>
		/// </summary>
		/// <param name="repository">source of the element</param>
		/// <param name="stProfileNameToLink">Name of the visualization profile to install to - it must contain the description of the visualization extension</param>
		/// <param name="stCompany">Name of the extension company.</param>
		/// <param name="stExtension">Name of the visualization extension. Note: It refers to an element in a profile which must be installed before.</param>
		/// <param name="stVersion">Version of the extension. Format is X.XX.XX</param>
		/// <param name="stLibrary">Library to update from</param>
		/// <param name="stMainLibrary">The main library</param>
		/// <param name="stElementPouName">The name of the element-POU/extension, having been included
		/// unter CATEGORY::category[VISUALIZATIONEXTENSION]. That's all we need to get a full InsertElement.
		/// If this is "*" , then all elements which are in the library, are inserted.</param>
		void InstallElementInExtension(IRepositorySource repository, string stProfileNameToLink, string stCompany, string stExtension, string stVersion, string stLibrary, string stMainLibrary, string stElementPouName);

        /// <summary>Uninstalls/deletes the given element from the given extension.
        /// <remarks>
        /// This function will delete the ini-/master-file (if a source was found and was in a writable location, ) and
        /// update library, and close windows the element is assigned to (after asking the user).
		/// It also updates the extension and the linked profile.
		/// </remarks>
		/// </summary>
		/// <param name="repository">source of the element</param>
        /// <param name="extension">the extension from which the element shall be uninstalled</param>
        /// <param name="identification">identification of the element</param>
		[Obsolete("This method is obsolete and does not work correctly. Please call IVisualElementRepository6.UninstallElementFromExtension instead")]
		void UninstallElementFromExtension(IRepositorySource repository, IVisualizationExtension extension, IVisualElementIdentification identification);

		/// <summary>Updates the given visualization extension
		/// <remarks>
        /// This method goes through elements installed as IVisualElementIdentification which are part of the given profile and
        /// checks <c>InstallationLibrary</c> if there is the same or a newer implementation 
		/// of installed information available.
		/// * if same: do nothing
		/// * if newer: call <c>UpdateElementInExtension(source, profile, extension)</c>
		/// * if deleted: call <c>UninstallElementFromExtension</c>
		/// After that it calls <c>InstallElement(source.Path, profile, "*")</c> to identify new installations and adds them.
		/// It also updates the extension in the profile.
		/// </remarks>
		/// </summary>
		/// <param name="repository">Identifies source to update from</param>
		/// <param name="stProfileToLink">The profile to which the extension is linked.</param>
		/// <param name="stExtensionName">Company name, extension name and version seperated by '-' of the extension to update.</param>
		/// <param name="callback">callback that is called to indicate progress of update</param>
		void UpdateExtension(IRepositorySource repository, string stProfileToLink, string stExtensionName, PercentageLongRunningCallback callback);

		/// <summary>Deletes the given extension from the linked profile, all elements of the profile that are marked for
		/// an installation in the extension are updated <b>without</b> their extension informations.
		/// </summary>
		/// <param name="repository">Identifies source to update from</param>
        /// <param name="stExtensionName">Company name, extension name and version seperated by '-' of the extension that shall be deleted.</param>
		void DeleteExtension(IRepositorySource repository, string stExtensionName);

		/// <summary>Gets the extension directory, if the extension is not found the result is empty. Please check with IO.Directory.Exists.</summary>
		string GetExtensionDirectory(string stRepository, string stCompany, string stExtension, string stVersion);

		/// <summary>This method installs the content of an extension package into a repository folder.</summary>
		void InstallExtensionFromPackage(string stRepository, string stCompany, string stExtension, string stVersion, string stTempFolder);

		/// <summary>Uninstalls an extension, the method checks if everything is correct before the extension folder is removed.</summary>
		void UninstallExtensionFromPackage(string stRepository, string stCompany, string stExtension, string stVersion);
	}
	#endregion

	#region Interface IVisualElementRepository4
	/// <summary>Interface used by "visu manager" to show installation dialog etc.,
	/// represents access to the whole repository, ie ALL visual elements that are possible to install, stored as IVisualElementIdentification instances,
	/// NOT firstly to care for any of the visual elements installed, that's IVisualizationProfile!</summary>
	[ReleasedInterface]
	public interface IVisualElementRepository4 : IVisualElementRepository3
	{
		/// <summary>Checks the public interface of import profile against the target profile. The previous profile must be set to 'profile.PreviousProfile'.</summary>
		/// <param name="repository">source of the element</param>
		/// <param name="stProfile">The target profile</param>
		/// <param name="stPrevProfile">The previous profile used to check 'stProfile'.</param>
		/// <returns>The result of the check.</returns>
		CheckPublicElementInterfaceResult CheckPublicElementInterface(IRepositorySource repository, string stProfile, string stPrevProfile);

		/// <summary>Creates the public elements interface document and saves it. The file extension is '.html'.</summary>
		/// <param name="repository">source of the element</param>
		/// <param name="stProfile">The profile to create the public interface from.</param>
		/// <param name="stPrevProfile">The previous profile (or string.Empty) to check against for statistics in the public elements interface document.</param>
		/// <returns>The path of the document.</returns>
		string CreatePublicElementInterface(IRepositorySource repository, string stProfile, string stPrevProfile);
	}
	#endregion
	#region Interface IVisualElementRepository5

	/// <summary>Interface used by "visu manager" to show installation dialog etc.,
	/// represents access to the whole repository, ie ALL visual elements that are possible to install, stored as IVisualElementIdentification instances,
	/// NOT firstly to care for any of the visual elements installed, that's IVisualizationProfile!</summary>
	[ReleasedInterface]
	public interface IVisualElementRepository5 : IVisualElementRepository4
	{
		/// <summary>Validation of the profile data.</summary>
		/// <param name="repository">source of the element</param>
		/// <param name="stProfile">The target profile</param>
		/// <param name="messages">The found messages</param>
		/// <returns>True if the profile is valid, false if invalid</returns>
		bool CheckProfile(IRepositorySource repository, string stProfile, out IEnumerable<IMessage> messages);

		/// <summary>Read only access to the standard property categories, provided by the repository.</summary>
		IPredefinedPropertyCategories PredefinedCategories { get; }

		/// <summary>Adds all element implementations found in the specific library to data structure,
		/// one has to call Save() after this to make them become persistent</summary>
		/// <param name="repository">source of the element</param>
		/// <param name="stProfileName">The name of profile to install in</param>
		/// <param name="stLibrary">Library to update from</param>
		/// <param name="stMainLibrary">The main library</param>
		/// <param name="stElementPouName">The name of the element-POU/interface, having been included
		/// unter CATEGORY::category[VISUALIZATIONELEMENT]. That's all we need to get a full InsertElement.
		/// If this is "*" , then all elements which are in the library, are inserted.</param>
		/// <param name="dictOptElementLibraryPlaceholderDefinitions">Dictionary with placeholder id as key and the version of the related library as value that
		/// is used for installation of the element.</param>
		void InstallElement(IRepositorySource repository, string stProfileName, string stLibrary, string stMainLibrary, string stElementPouName, Dictionary<string, string> dictOptElementLibraryPlaceholderDefinitions);
	}
	#endregion

	#region Interface IVisualElementRepository6

	/// <summary>Interface used by "visu manager" to show installation dialog etc.,
	/// represents access to the whole repository, ie ALL visual elements that are possible to install, stored as IVisualElementIdentification instances,
	/// NOT firstly to care for any of the visual elements installed, that's IVisualizationProfile!</summary>
	[ReleasedInterface]
	public interface IVisualElementRepository6 : IVisualElementRepository5
	{
		/// <summary>Uninstalls/deletes the given element from the given extension.
		/// <remarks>
		/// This function will delete the ini-/master-file (if a source was found and was in a writable location, ) and
		/// update library, and close windows the element is assigned to (after asking the user).
		/// It also updates the extension and the linked profile.
		/// After that the new profile is asked to check the reference of the element.
		/// </remarks>
		/// </summary>
		/// <param name="repository">source of the element</param>
		/// <param name="profileToLink">Profile that contains the extension including the installed element that shall be uninstalled.</param>
		/// <param name="extension">the extension from which the element shall be uninstalled</param>
		/// <param name="identification">identification of the element</param>
		void UninstallElementFromExtension(IRepositorySource repository, IVisualizationProfile3 profileToLink, IVisualizationExtension extension, IVisualElementIdentification identification);
	}
	#endregion

	#region Interface IVisualElementRepository7, for HTML5
	/// <summary>This interface provides access to methods that enable the handling of HTML5 controls in the visu repository</summary>
	[ReleasedInterface]
	public interface IVisualElementRepository7 : IVisualElementRepository6
	{
		/// <summary>Installs an HTML5 control from the given path into the given source</summary>
		/// <param name="repository">target repository to install to</param>
		/// <param name="stElementPath">path to the .html5control file to install</param>
		/// <returns>True if the element was successfully installed, false otherwise. Callers should check the visu manager error log if false is returned.</returns>
		bool InstallHtml5Element(IRepositorySource repository, string stElementPath);

		/// <summary>Uninstalls an HTML5 control.</summary>
		/// <param name="repository">target repository to uninstall the element from</param>
		/// <param name="identification">identification for the element</param>
		/// <returns>True if the element was successfully uninstalled, false otherwise. Callers should check the visu manager error log if false is returned.</returns>
		bool UninstallHtml5Element(IRepositorySource repository, IVisualElementIdentification identification);
	}
	#endregion

	#region Interface IVisualElementRepository8

	/// <summary>Interface used by "visu manager" to show installation dialog etc.,
	/// represents access to the whole repository, ie ALL visual elements that are possible to install, stored as IVisualElementIdentification instances,
	/// NOT firstly to care for any of the visual elements installed, that's IVisualizationProfile!</summary>
	[ReleasedInterface]
	public interface IVisualElementRepository8 : IVisualElementRepository7
	{
		/// <summary>This method installs the content of a profile package into a repository folder.</summary>
		void InstallProfileFromPackage(string stRepository, string stName, string stTempFolder);

		/// <summary>Uninstalls a profile, the method checks if everything is correct before the profile folder is removed.</summary>
		void UninstallProfileFromPackage(string stRepository, string stName);


		/// <summary>Gets the profile directory, if the profile is not found the result is empty. Please check with IO.Directory.Exists.</summary>
		string GetProfileDirectory(string stRepository, string stName);
	}
	#endregion


	#region Interface IVisualElementRepository9

	/// <summary>Interface used by "visu manager" to show installation dialog etc.,
	/// represents access to the whole repository, ie ALL visual elements that are possible to install, stored as IVisualElementIdentification instances,
	/// NOT firstly to care for any of the visual elements installed, that's IVisualizationProfile!</summary>
	[ReleasedInterface]
	public interface IVisualElementRepository9 : IVisualElementRepository8
	{
		/// <summary>Installs an element into a profile</summary>
		/// <param name="repository">The repository for installation</param>
		/// <param name="installationContext">The instalation context which contains settings for installation.</param>
		void InstallElement(IRepositorySource repository, IVisualProfileInstallationContext installationContext);

		/// <summary>Uninstalls/deletes the given element at the given source from the given profile. The profile is updated respectively.
		/// This function will delete the ini-/master-file (if a source was found and was in a writable location, ) and
		/// update library, and close windows the element is assigned to (after asking the user).</summary>
		/// <param name="repository">source of the element</param>
		/// <param name="profile">The profile from which the element shall be uninstalled.</param>
		/// <param name="identification">identification of the element</param>
		/// <param name="stLibraryPlaceholderPath">(Optional) Path identiying the repository the library placeholders should be installed to. Can be empty.</param>
		/// <see cref="UninstallElementFunction"/>
		void UninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification, string stLibraryPlaceholderPath);

		/// <summary>Installs an element as extension into an profile</summary>
		/// <param name="repository">The repository for installation</param>
		/// <param name="installationContext">The settings for the installation of the element.</param>
		void InstallElementInExtension(IRepositorySource repository, IVisualExtensionInstallationContext installationContext);

		/// <summary>Uninstalls/deletes the given element from the given extension.
		/// <remarks>
		/// This function will delete the ini-/master-file (if a source was found and was in a writable location, ) and
		/// update library, and close windows the element is assigned to (after asking the user).
		/// It also updates the extension and the linked profile.
		/// After that the new profile is asked to check the reference of the element.
		/// </remarks>
		/// </summary>
		/// <param name="repository">source of the element</param>
		/// <param name="profileToLink">Profile that contains the extension including the installed element that shall be uninstalled.</param>
		/// <param name="extension">the extension from which the element shall be uninstalled</param>
		/// <param name="identification">identification of the element</param>
		/// <param name="stLibraryPlaceholderPath">(Optional) Path identiying the repository the library placeholders should be installed to. Can be empty.</param>
		void UninstallElementFromExtension(IRepositorySource repository, IVisualizationProfile3 profileToLink, IVisualizationExtension extension, IVisualElementIdentification identification, string stLibraryPlaceholderPath);

		/// <summary>Updates the given visualization extension
		/// <remarks>
		/// This method goes through elements installed as IVisualElementIdentification which are part of the given profile and
		/// checks <c>InstallationLibrary</c> if there is the same or a newer implementation 
		/// of installed information available.
		/// * if same: do nothing
		/// * if newer: call <c>UpdateElementInExtension(source, profile, extension)</c>
		/// * if deleted: call <c>UninstallElementFromExtension</c>
		/// After that it calls <c>InstallElement(source.Path, profile, "*")</c> to identify new installations and adds them.
		/// It also updates the extension in the profile.
		/// </remarks>
		/// </summary>
		/// <param name="repository">Identifies source to update from</param>
		/// <param name="stProfileToLink">The profile to which the extension is linked.</param>
		/// <param name="stExtensionName">Company name, extension name and version seperated by '-' of the extension to update.</param>
		/// <param name="callback">callback that is called to indicate progress of update</param>
		/// <param name="stLibraryPlaceholderPath">(Optional) Path identiying the repository the library placeholders should be installed to. Can be empty.</param>
		void UpdateExtension(IRepositorySource repository, string stProfileToLink, string stExtensionName, PercentageLongRunningCallback callback, string stLibraryPlaceholderPath);

		/// <summary>Updates the complete repository from the given source.
		/// This method Looqps through elements installed as IVisualizationElements and
		/// checks 'InstallationLibrary' if this there is the same or a newer implementation
		/// of installed information available.
		/// 
		/// * if same: do nothing
		/// * if newer: call 'UpdateVisuElement(source, profile, elementInfo)' 
		/// * if deleted: call 'UninstallElement'
		/// 
		/// After that it calls 'InstallElement(source.Path, profile, "*")' to identifiy new installations and adds them.</summary>
		/// <param name="repository">Identifies source to update from</param>
		/// <param name="stProfileName">The profile name to update</param>
		/// <param name="callback">callback that is called to indicate progress of update</param>
		/// <param name="stLibraryPlaceholderPath">(Optional) Path identiying the repository the library placeholders should be installed to. Can be empty.</param>
		/// <see cref="UpdateVisuElement"/>
		/// <see cref="IVisualElementRepository.InstallElement(IRepositorySource)"/>
		void Update(IRepositorySource repository, string stProfileName, PercentageLongRunningCallback callback, string stLibraryPlaceholderPath);
	}
	#endregion


	#region Interface IVisualElementRepository10, for Html5ControlProject
	/// <summary>This interface provides access to additional methods that enable the handling of HTML5 controls in the visu repository</summary>
	[ReleasedInterface]
	public interface IVisualElementRepository10 : IVisualElementRepository9
	{
		/// <summary>Find an installed HTML5control with given parameters in the given installation profile.</summary>
		/// <param name="repositoryContent">the installed html5 control content</param>
		/// <param name="stCompany">the Company of the control o search for</param>
		/// <param name="stElementName">Name of the control</param>
		/// <param name="stVersion">the version of the control</param>
		/// <param name="bIgnoreVersionForCheck"> true to ignore version for check, false otherwise</param>
		/// <returns>the installed Control found</returns>
		IVisualElementIdentification FindInstalledHtml5Control(IRepositoryContent repositoryContent, string stCompany, string stElementName, string stVersion, bool bIgnoreVersionForCheck=false);
	}

	#endregion

	#region Interface IVisualElementRepository11, for Html5ControlProject signing
	/// <summary>This interface provides access to additional methods that enable the handling of HTML5 controls in the visu repository</summary>
	[ReleasedInterface]
	public interface IVisualElementRepository11 : IVisualElementRepository10
	{
		/// <summary>Raised when html5 controls in the repository were changed, for example after a control was installed or uninstalled</summary>
		event RepositoryElementEventHandler Html5ControlsChanged;
	}
	#endregion


}

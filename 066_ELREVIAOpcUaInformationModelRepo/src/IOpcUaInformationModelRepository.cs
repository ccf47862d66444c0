using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaInformationModelRepository
{
	/// <summary>
	/// Defines an extension for built in information models of tools, device or projects ("model") to
	/// allow a dynamic managing and using these built in information models.
	/// </summary>
	[ReleasedInterface]
	public interface IOpcUaInformationModel
	{
		/// <summary>
		/// Returns the identification of the model.
		/// </summary>
		IOpcUaInformationModelIdentification Identification { get; }

		/// <summary>
		/// Returns a collection with identifications of required models (dependencies).
		/// </summary>
		IEnumerable<IOpcUaInformationModelIdentification> RequiredModels { get; }

		/// <summary>
		/// Returns whether the model contains a documentation file.
		/// </summary>
		bool HasDocumentation { get; }

		/// <summary>
		/// Returns the documentation file.
		/// </summary>
		System.IO.Stream GetDocumentation();
	}

	/// <summary>
	/// Key used by the repository to look up models in FindInformationModel,
	/// UninstallOpcUaInformationModel and GetInformationModelContent, and by
	/// IRepositorySource.GetFilePath. A lookup may match on model uri, alias or name, so a partly
	/// filled identification can serve as a query. ModelIdentificationWithMetaInfo returns one
	/// filled with the rest of the meta information when the model exists. Alias is the only
	/// writable member and is meant to be unique. The repository offers an AliasChanged event for
	/// changes to it. PublicationDate is a DateTime value, so it is never null.
	/// </summary>
	[ReleasedInterface]
	public interface IOpcUaInformationModelIdentification
	{
		/// <summary>
		/// Returns the unique model uri of the target model.
		/// </summary>
		string ModelUri { get; }

		/// <summary>
		/// Returns the publisher of the built in information model.
		/// </summary>
		string Publisher { get; }

		/// <summary>
		/// Returns the publication date of the built in information model.
		/// </summary>
		DateTime PublicationDate { get; }

		/// <summary>
		/// Returns the display name of the built in information model.
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// Returns or sets a custom unique alias to identify the target model.
		/// </summary>
		string Alias { get; set; }
	}

	/// <summary>
	/// A repository for installed built in information models.
	/// </summary>
	[ReleasedInterface]
	public interface IOpcUaInformationModelRepository
	{
		/// <summary>
		/// Returns a collection with all repositories installed at the environment (local directories, devices, projects, etc.) .
		/// </summary>
		IRepositorySourceCollection Sources { get; }

		#region Installation / Management

		/// <summary>
		/// Installs a built in information model located at the target repository location.
		/// If no repository is passed, the file will be taken as it is and the repository will be derived from the information model folder.
		/// If a repository is passed, it will be copied to the destination folder of the repository.
		///
		/// The installed information model will be returned.
		/// Throws an OpcUaInformationModelException if the information model could not be installed.
		/// </summary>
		/// <param name="stFile">Path to the built in information model</param>
		/// <param name="repository">The target repository or null.</param>
		IOpcUaInformationModel InstallOpcUaInformationModel(IRepositorySource repository, string stFile);


		/// <summary>
		/// Installs a built in information model located at an input stream.
		/// The location parameter is used to find a repository to store the built in information model.
		/// The installed information model will be returned.
		/// Throws an OpcUaInformationModelException if the information model could not be installed.
		/// </summary>
		/// <param name="stream">The stream to load the built in information model from</param>
		/// <param name="stLocation">The location of the information model</param>
		IOpcUaInformationModel InstallOpcUaInformationModel(IRepositorySource repository, Stream stream, string stLocation);


		/// <summary>
		/// Uninstalls a built in information model located at the file system.
		/// The information model gets searched in the repository sources. If no information model is determined,
		/// a OpcUaInformationModelInvalidModelRepositoryException is thrown.
		/// </summary>
		/// <param name="modelIdent">The ident of the model to uninstall</param>
		/// <param name="repository">The repository to uninstall the model from</param>
		void UninstallOpcUaInformationModel(IRepositorySource repository, IOpcUaInformationModelIdentification modelIdent);


		/// <summary>
		/// Returns an enumerator containing OpcUaInformationModelIdentification objects for each built in information model.
		/// </summary>
		/// <param name="repository">The repository to retrieve the information models from or null to get the information models of all repositories.</param>
		IEnumerable<IOpcUaInformationModelIdentification> GetAllInformationModels(IRepositorySource repository);

		/// <summary>
		/// Searches for a information model with the given model uri, alias or name.
		/// The information model will be returned if a match is found, otherwise null is returned.
		/// The State of the information model (Enabled / Disabled) is taken into account.
		/// </summary>
		/// <param name="modelIdent">The model identifier to find a information model for</param>
		/// <param name="repository">The repository to search the information model in or null if all repositories should be searched.
		/// If a information model was found, the repository of the information model is returned in this parameter.</param>
		IOpcUaInformationModel FindInformationModel(IOpcUaInformationModelIdentification modelIdent, out IRepositorySource repository);

		/// <summary>
		/// Searches for a information model with the given model uri, alias or name.
		/// The information model will be returned if a match is found, otherwise null is returned.
		/// The State of the information model (Enabled / Disabled) is taken into account.
		/// </summary>
		/// <param name="modelIdent">The model identifier to find a information model for</param>
		IOpcUaInformationModel FindInformationModel(IOpcUaInformationModelIdentification modelIdent);

		/// <summary>
		/// Creates an OpcUaInformationModelIdentification object from the input model identification and fills the object with meta information, if the model exists.
		/// The State of the information model (Enabled / Disabled) is taken into account.
		/// </summary>
		/// <param name="modelIdent">The model identifier to find a information model for</param>
		IOpcUaInformationModelIdentification ModelIdentificationWithMetaInfo(IOpcUaInformationModelIdentification modelIdent);

		/// <summary>
		/// Returns a built in information model file stream for the built in information model, if it exists, otherwise null is returned.
		/// </summary>
		/// <param name="repository">The repository to retrieve the information model file from.</param>
		/// <param name="modelIdent">The identifier for the information model</param>
		Stream GetInformationModelContent(IRepositorySource repository, IOpcUaInformationModelIdentification modelIdent);

		#endregion // Installation / Management

		#region Events

		/// <summary>
		/// A repository source is going to be added to the information model repository.
		/// </summary>
		event EventHandler<RepositorySourceAddingEventArgs> RepositorySourceAdding;

		/// <summary>
		/// A repository source was added to the information model repository.
		/// </summary>
		event EventHandler<RepositorySourceEventArgs> RepositorySourceAdded;

		/// <summary>
		/// A repository source is going to be removed from the information model repository.
		/// </summary>
		event EventHandler<RepositorySourceRemovingEventArgs> RepositorySourceRemoving;

		/// <summary>
		/// A repository source was removed from the information model repository.
		/// </summary>
		event EventHandler<RepositorySourceEventArgs> RepositorySourceRemoved;

		/// <summary>
		/// A repository source is moved to a new position.
		/// </summary>
		event EventHandler<RepositorySourceMovingEventArgs> RepositorySourceMoving;

		/// <summary>
		/// A repository source was moved to a new position.
		/// </summary>
		event EventHandler<RepositorySourceMovedEventArgs> RepositorySourceMoved;

		/// <summary>
		/// A information model is going to be installed.
		/// </summary>
		event EventHandler<RepositorySourceInformationModeInstallationChangingEventArgs> InformationModelInstalling;

		/// <summary>
		/// A information model was installed.
		/// </summary>
		event EventHandler<RepositorySourceInformationModelEventArgs> InformationModelInstalled;

		/// <summary>
		/// A information model is going to be uninstalled.
		/// </summary>
		event EventHandler<RepositorySourceInformationModeInstallationChangingEventArgs> InformationModelUninstalling;

		/// <summary>
		/// A information model was uninstalled.
		/// </summary>
		event EventHandler<RepositorySourceInformationModelEventArgs> InformationModelUninstalled;

		/// <summary>
		/// The alias of an information model has changed.
		/// </summary>
		event EventHandler<RepositorySourceInformationModelIdentificationEventArgs> AliasChanged;

		/// <summary>
		/// A documentation was installed for a given information model.
		/// </summary>
		event EventHandler<RepositorySourceInformationModelIdentificationEventArgs> DocumentationInstalled;

		/// <summary>
		/// A documentation was uninstalled for a given information model.
		/// </summary>
		event EventHandler<RepositorySourceInformationModelIdentificationEventArgs> DocumentationUninstalled;

		/// <summary>
		/// The installation of information models has changed.
		/// </summary>
		event EventHandler InstallationChanged;

		#endregion //Events
	}

	/// <summary>
	/// A source of the IOpcUaInformationModelRepository.
	/// A source is a folder within the file system containing information models and a manifest file (.xml) containing additional settings.
	/// </summary>
	[ReleasedInterface]
	public interface IRepositorySource
	{
		/// <summary>
		/// Returns or sets the name of the source.
		///	Throws an OpcUaInformationModelRepositoryException if the repository is internal.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Returns or sets the path to the built in information model folder.
		///	Throws an OpcUaInformationModelRepositoryException if the repository is internal.
		/// </summary>
		string RootFolder { get; set; }

		/// <summary>
		/// Determines whether the repository source is internal.
		/// </summary>
		bool Internal { get; }

		/// <summary>
		/// Returns the absolute path to file of the model with the given identity.
		/// If the identity does not identify a file in this folder, the result is <c>null</c>.
		/// </summary>
		/// <param name="ident">The identity of the model.</param>
		string GetFilePath(IOpcUaInformationModelIdentification ident);
	}

	/// <summary>
	/// Represents a list of repository sources.
	/// </summary>
	[ReleasedInterface]
	public interface IRepositorySourceCollection : System.Collections.Generic.IEnumerable<IRepositorySource>
	{
		/// <summary>
		/// The number of repositories.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Returns a managed repository.
		/// </summary>
		IRepositorySource this[int nIndex] { get; }


		/// <summary>
		/// Adds a new repository source. At least a name must be passed. The repository source is added to the end of the source list.
		/// </summary>
		/// <param name="stName">The name of the repository</param>
		/// <param name="stRootFolder">The root folder path of the information model repository: e.g. "C:\ProgramData\ELREVIA\Common\OpcUaInformationModels" </param>
		/// <param name="bInternal">Determines whether this is an internal repository</param>
		IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal);

		/// <summary>
		/// Remove repository source from the information model repository.
		/// </summary>
		/// <param name="src">The repository source to remove</param>
		/// <param name="bDestroy">Determines whether the repository folder and its content gets destroyed</param>
		void RemoveRepositorySource(IRepositorySource src, bool bDestroy);


		/// <summary>
		/// Moves the repository source in the repository source list.
		/// </summary>
		/// <param name="src">The repository source to move</param>
		/// <param name="iNewIndex">The new index of the repository source.</param>
		void MoveRepositorySource(IRepositorySource src, int iNewIndex);

	}
}

using System;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
  /// <summary>
  /// Interface for the host application adapter.
  /// A host application must provide an instance of this interface
  /// in order to allow the generic model to interfere with elements
  /// specified within the host application.
  /// </summary>
	public interface IHostContentModel
	{
		/// <summary>
		/// Initializes the model.
		/// </summary>
		/// <param name="bReadOnly">initial read only state of the model</param>
		void Initialize(bool bReadOnly);

    /// <summary>
    /// Loads the specified file <paramref name="stPath"/>.
    /// This method is usually called upon to open an existing file.
    /// For creating a new file, the <see cref="CreateNew"/> method is used.
    /// </summary>
    /// <param name="stPath">Path to file to be loaded.</param>
		void Load(string stPath);

    /// <summary>
    /// Creates a new file with a given path and an optional, host application
    /// defined base profile.
    /// </summary>
    /// <param name="destPath">Path for the file to be created</param>
    /// <param name="optBaseVisuProfile">Optional, host specific base profile.</param>
		void CreateNew(string destPath, string optBaseVisuProfile);

		/// <summary>
    /// Saves the current model to the specified file.
		/// </summary>
		/// <param name="stPath">Target path of the file to be stored.</param>
    /// <returns>Indicates success of the save operation</returns>
    bool Save(string stPath);

		/// <summary>
    /// Validates the current model, e.g. checks, if references exists
    /// like global variables.
		/// </summary>
    /// <returns>Validation log as strings seperated by 'newline's.</returns>
		string Validate();

		/// <summary>
    /// <c>true</c>, if the model is read only / write protected.
		/// </summary>
		bool ReadOnly { get; }

		/// <summary>
    /// <c>true</c>, if the model has pending modifications.
		/// </summary>
		bool Modified { get; }

		/// <summary>
    /// Model for the texts to be localized, the so-called 'localization table'.
		/// </summary>
    ILocalizationDataModel LocalizationDataModel { get; }

		/// <summary>
    /// Optional file path on the disk.<br/>
    /// This is the same path as passed in <seealso cref="Load"/> (or optionally
    /// specified by <see cref="CreateNew"/>).
		/// </summary>
    string OptionalFilePath { get;  }
    
		/// <summary>
		/// Event invoked in case the model is either set or cleared its 
		/// <see cref="IHostContentModel.Modified"/> state.
		/// </summary>
		event EventHandler ModifiedChanged;
	}
}

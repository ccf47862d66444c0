using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// This enumeration provides possible storage types of recipe file (textual or binary).
    /// </summary>
    [ReleasedEnum]
    public enum RecipeManagerStorageType : uint
    {
        /// <summary>
        /// Storage in binary format.
        /// </summary>
        [ReleasedEnumMember]
        Binary = 0,
        /// <summary>
        /// Storage in textual format.
        /// </summary>
        [ReleasedEnumMember]
        Textual = 1
    }

    /// <summary>
    /// <para>This interface holds all storage settings that some functions are made depending on storage type textual or binary.</para>
	/// <para>Properties that are defined in this interface may only be accessed on a per recipe basis. The setting
	/// that can be accessed from the recipe definition object is only that that is used by default for new recipes.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeManagerStorageSettings
    {
        /// <summary>
        /// Storage type defines the storage format (textual or binary).
        /// </summary>
        RecipeManagerStorageType StorageType { get; set;}

        /// <summary>
        /// The file path the recipe file is loaded from and stored to automatically.
        /// </summary>
        string FilePath { get; set; }

        /// <summary>
        /// The file extension to be used for textual recipe file storage.
        /// </summary>
        string FileExtension { get; set; }

        /// <summary>
        /// The text of the column separator.
        /// </summary>
        string TokenSeparator { get; set; }

        /// <summary>
        /// <para>Gets or sets the list of storage column names that are used to store the recipe.</para>
        /// </summary>
        string ColumnList { get; set; }
    }

	/// <summary>
	/// <para>This interface represents all storage settings that some file functions are made depending on.</para>
	/// <para>Properties that are defined in this interface may only be accessed on a per recipe basis. The setting
	/// that can be accessed from the recipe definition object is only that that is used by default for new recipes.</para>
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeManagerStorageSettings2 : IRecipeManagerStorageSettings
    {
		/// <summary>
		/// <para>Gets or sets the storage option to store recipes automatically.</para>
		/// </summary>
		bool AutoSaveRecipes {get; set;}
    }

	/// <summary>
	/// <para>This interface represents all storage settings that some file functions are made depending on.</para>
	/// <para>Properties that are defined in this interface may only be accessed on a per recipe basis. The setting
	/// that can be accessed from the recipe definition object is only that that is used by default for new recipes.</para>
	/// </summary>
    [ReleasedInterface()]
    public interface IRecipeManagerStorageSettings3 : IRecipeManagerStorageSettings2
    {
        /// <summary>
        /// Defines whether to use exact variable list (config-recipe objects) or variable names to match recipe variables.
        /// </summary>
        RecipeManagerLoadType LoadType { get; set; }
    }

	/// <summary>
	/// <para>This interface represents all storage settings that some file functions are made depending on.</para>
	/// <para>Properties that are defined in this interface may only be accessed on a per recipe basis. The setting
	/// that can be accessed from the recipe definition object is only that that is used by default for new recipes.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeManagerStorageSettings4 : IRecipeManagerStorageSettings3
    {
        /// <summary>
        /// Defines whether or to skip write variables with values out of bounds.
        /// </summary>
        RecipeManagerWriteType WriteType { get; set; }
    }

    /// <summary>
    /// This enumeration provides possible write types.
    /// </summary>
    [ReleasedEnum]
    public enum RecipeManagerWriteType : uint
    {
        /// <summary>
        /// To keep PLC run-time errors restrict minimum and maximum values of note worthy recipe variables.
        /// </summary>
        [ReleasedEnumMember]
        LimitVariablesToMinMax = 0,
        /// <summary>
        /// <para>If you skip min and max exceeded the PLC may cause run-time errors.</para>
        /// <para>Only use it when you are sure that min and max values are never out of bounds.</para>
        /// </summary>
        [ReleasedEnumMember]
        DoNotWriteMinMaxToVariables = 1,
    }

    /// <summary>
    /// This enumeration provides possible load types.
    /// </summary>
    [ReleasedEnum]
    public enum RecipeManagerLoadType : uint
    {
        /// <summary>
        /// <para>Use the values entered in the config recipe or deined in the project.</para>
        /// </summary>
        [ReleasedEnumMember]
        ExactVariableList = 0,

        /// <summary>
        /// <para>Use the values entered in the config object but match variable names instead of full qualifiers.</para>
        /// </summary>
        [ReleasedEnumMember]
        MatchingVariableNames = 1
    }

    /// <summary>
    /// <para>This interface represents all storage settings that some file functions are made depending on.</para>
    /// <para>Properties that are defined in this interface may only be accessed on a per recipe basis. The setting
    /// that can be accessed from the recipe definition object is only that that is used by default for new recipes.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeManagerStorageSettings5 : IRecipeManagerStorageSettings4
    {
        /// <summary>
        /// <para>Gets or sets the option to save changed values only.</para>
        /// </summary>
        bool CompareRecipes {get;set;}
    }

    /// <summary>
    /// <para>This interface represents all storage settings that some file functions are made depending on.</para>
    /// <para>Properties that are defined in this interface may only be accessed on a per recipe basis. The setting
    /// that can be accessed from the recipe definition object is only that that is used by default for new recipes.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeManagerStorageSettings6 : IRecipeManagerStorageSettings5
    {
        /// <summary>
        /// <para>Gets or sets the option to overwrite recipes on download.</para>
        /// </summary>
        bool OverwriteOnDownload { get; set; }
    }
}

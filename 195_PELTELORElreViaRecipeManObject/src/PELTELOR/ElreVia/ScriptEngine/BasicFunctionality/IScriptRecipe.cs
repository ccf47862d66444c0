using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// <para>This interface providing recipe script related basic functionality.</para>
    /// </summary>
    [VersionHint("4.2.0.0")]
    [ReleasedInterface()]
    public interface IScriptRecipe
    {
        /// <summary>
        /// Retrieves the recipe name.
        /// <para>Read-only.</para>
        /// </summary>
        string recipename { get;}

		/// <summary>
		/// Gets the recipe value of the specific variable by variable name as <c>string</c>.
		/// </summary>
		/// <param name="variableName">The name of the variable.</param>
		/// <returns>The value as <c>string</c>.</returns>
		string get_value(string variableName);

		/// <summary>
		/// Sets the recipe value of the specific variable by variable name as <c>string</c>.
		/// </summary>
		/// <param name="variableName">The name of the variable.</param>
		/// <param name="value">The value to set.</param>
		void set_value(string variableName, string value);

		/// <summary>
		/// Gets the recipe value of the specific variable by index as <c>string</c>.
		/// </summary>
		/// <param name="index">The index of the variable.<para/>
		/// Note: Indexes are zero-based: 0 for the first variable, 1 for the second, and so on. It can contain negative values: -1 for the last variable, -2 for the penultimate one, and so on.</param>
		/// <returns>The value as <c>string</c>.</returns>
		string get_value_at(int index);

		/// <summary>
		/// Sets the recipe value of the specific variable by index as <c>string</c>.
		/// </summary>
		/// <param name="index">The index of the variable.<para/>
		/// Note: Indexes are zero-based: 0 for the first variable, 1 for the second, and so on. It can contain negative values: -1 for the last variable, -2 for the penultimate one, and so on.</param>
		/// <param name="value">The value to set.</param>
		void set_value_at(int index, string value);
    }

    /// <summary>
    /// This interface gives information about object that is represented <see cref="IRecipeDefinitionObject"/>.
    /// </summary>
    [ReleasedInterface()]
    [Extends("All script objects","4.2.0.0",typeof(IScriptObject))]
    public interface IScriptRecipeDefinitionMarker
    {
        /// <summary>
        /// <para>Determines whether defined object is a recipe definition object.</para>
        /// <para>True: This is a <see cref="IRecipeDefinitionObject"/>. False: Otherwise</para>
        /// </summary>
        bool is_recipedefinition { get; }
    }

    /// <summary>
    /// This interface provides functions that IScriptObject object relates to <see cref="IRecipeDefinitionObject"/> elements.
    /// </summary>
    [ReleasedInterface()]
    [Extends("All recipe definition objects", "4.2.0.0", typeof(IScriptObject))]
    public interface IScriptRecipeDefinitionObject
    {
        /// <summary>
        /// <para>Gets the recipe variable collection for specific recipe definition object.</para>
        /// </summary>
        IScriptRecipeVariableList variables{get;}

        /// <summary>
        /// <para>Gets the recipe collection for specific recipe definition object.</para>
        /// </summary>
        IScriptRecipeList recipes { get; }
    }

    /// <summary>
    /// This interface represents a collection of recipes object.
    /// </summary>
    [VersionHint("4.2.0.0")]
    [ReleasedInterface()]
    public interface IScriptRecipeList : System.Collections.Generic.IEnumerable<IScriptRecipe>
    {
        /// <summary>
        /// <para>Creates a new empty recipe element.</para>
        /// </summary>
        /// <param name="recipeName">Name of the newly created recipe object.</param>
        /// <returns>The newly created craeted recipe.</returns>
        IScriptRecipe create(string recipeName);

        /// <summary>
        /// <para>Removes a recipe with specific name.</para>
        /// </summary>
        /// <param name="recipeName">Name of the recipe to remove.</param>
        void remove(string recipeName);

		/// <summary>
		/// Gets the number of items in this collection.
		/// </summary>
		/// <returns>Number of items in this collection.</returns>
		int __len__();

		/// <summary>
		/// <para>Gets the recipe at specified index.</para>
		/// <para>Note: Indexes are zero-based: 0 for the first recipe, 1 for the second, and so on. It can contain negative values: -1 for the last recipe, -2 for the penultimate one, and so on.</para>
		/// </summary>
		IScriptRecipe this[int index] { get; }
    }

    /// <summary>
    /// This interface gives information about object that is represented <see cref="IRecipeManObject"/>.
    /// </summary>
    [ReleasedInterface()]
    [Extends("All script objects", "4.2.0.0", typeof(IScriptObject))]
    public interface IScriptRecipeManMarker
    {
        /// <summary>
        /// <para>Determines whether defined object is a recipe manager object.</para>
        /// <para>true: This is a <see cref="IRecipeManObject"/>. Otherwise: false</para>
        /// </summary>
        bool is_recipemanager { get; }
    }

    /// <summary>
    /// This interface provides functions that IScriptObject object relates to <see cref="IRecipeManObject"/> elements.
    /// </summary>
    [ReleasedInterface()]
    [Extends("All recipe manager objects", "4.2.0.0", typeof(IScriptObject))]
    public interface IScriptRecipeManObject
    {
        /// <summary>
        /// <para>Creates a recipe definition object instance from a recipe manager as a script object.</para>
        /// </summary>
        /// <param name="name">Optional argument containing the recipe definition instance name.</param>
        /// <returns> The new created recipe definition object.</returns>
		[return: TypeHint(typeof(IScriptRecipeDefinitionObject))]
        IExtendedObject<IScriptObject> create_recipedefinition([Optional]string name);


		#region Properties
		/// <summary>
		/// recipe_mgmt_in_plc
		/// PLC = True
		/// IDE = False
		/// </summary>
		bool recipe_mgmt_in_plc
		{
			// True keeps recipe management in the PLC and false in the IDE, matching IRecipesInPlc
			// in IRecipeManObject3.
			get;
			set;
		}

		/// <summary>
		/// save_to_file_automatically
		/// </summary>
		bool save_to_file_automatically
		{
			// Maps to the automatic save option of the storage settings.
			get;
			set;
		}

        /// <summary>
        /// Maps to the option to overwrite recipes on download in the storage settings.
        /// </summary>
        bool overwrite_recipes_on_download
        {
            get;
            set;
        }

        /// <summary>
        /// Script-side enum; load_exactly_only matches an exact variable list and
        /// load_by_variablename matches by variable names, mirroring RecipeManagerLoadType.
        /// </summary>
        LoadRecipeMode load_recipe_mode
        {
            get;
            set;
        }

        /// <summary>
        /// Script-side enum; limit_min_max clamps to the bounds and skip_min_max_exceeded does not,
        /// mirroring RecipeManagerWriteType.
        /// </summary>
        WriteRecipeMode write_recipe_mode
        {
            get;
            set;
        }

        /// <summary>
        /// Maps to the option to save only changed values.
        /// </summary>
        bool save_changed_recipes_only
        {
            get;
            set;
        }

		/// <summary>
		/// The script enum uses textual = 0 and binary = 1, the reverse of RecipeManagerStorageType
		/// where Binary = 0 and Textual = 1, so values must be mapped by name and never cast. For
		/// example, casting textual (0) gives Binary.
		/// </summary>
		RecipeStorageType storage_type
		{
			get;
			set;
		}

		/// <summary>
		/// Path used for loading and saving recipe files automatically.
		/// </summary>
		string storage_file_path
		{
			get;
			set;
		}

        /// <summary>
        /// Extension used only for textual storage files.
        /// </summary>
        string storage_file_extension
        {
            get;
            set;
        }

		/// <summary>
		/// Script-side enum of separator kinds; assign stands for the ":=" operator, while the
		/// settings keep the separator as text.
		/// </summary>
		RecipeStorageSeperator storage_separator
		{
			get;
			set;
		}

        /// <summary>
        /// Order of columns in the stored file; an empty sequence means no columns are written.
        /// </summary>
        System.Collections.Generic.IEnumerable<RecipeStorageColumn> storage_columns
        {
            get;
            set;
        }
		#endregion
	}

	/// <summary>
	/// This interface provides functions that IScriptObject object relates to <see cref="IRecipeManObject"/> elements.
	/// </summary>
	[ReleasedInterface()]
	[Extends("All IScriptObject instances representing an Application object.", "4.2.0.0", typeof(IScriptObject))]
	public interface IScriptRecipeManObjectContainer
	{
		/// <summary>
		/// <para>Gets the first recipe manager object in this container.</para>
		/// </summary>
		[return: TypeHint(typeof(IScriptRecipeManObject))]
		IExtendedObject<IScriptObject> get_recipemanager();

		/// <summary>
		/// <para>Determines whether this container has one recipe manager instance.</para>
		/// </summary>
		/// <returns>true if this container represents one of the recipe manager classs or contains at least one instance.</returns>
		bool has_recipemanager
		{
			// True when this container is itself a recipe manager or holds at least one;
			// get_recipemanager returns only the first one.
			get;
		}
	}

	/// <summary>
	/// Additional storage type columns for <see cref="PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptRecipeManObject"/>.
	/// </summary>
	[ReleasedEnum()]
	[VersionHint("4.2.0.0")]
	public enum RecipeStorageColumn : int
	{
		/// <summary>
		/// column containing name of the variable
		/// </summary>
		[ReleasedEnumMember]
		variable = 0,
		/// <summary>
		/// column containing current value of the recipe
		/// </summary>
		[ReleasedEnumMember]
		currentvalue = 1,
		/// <summary>
		/// column containing data type of the recipe
		/// </summary>
		[ReleasedEnumMember]
		type = 2,
		/// <summary>
		/// column containing displayed name of the recipe
		/// </summary>
		[ReleasedEnumMember]
		name = 3,
		/// <summary>
		/// column containing comment of the recipe
		/// </summary>
		[ReleasedEnumMember]
		comment = 4,
		/// <summary>
		/// column containing minimum value of the recipe
		/// </summary>
		[ReleasedEnumMember]
		minvalue = 5,
		/// <summary>
		/// column containing maximum value of the recipe
		/// </summary>
		[ReleasedEnumMember]
		maxvalue = 6
    }

	/// <summary>
	/// Possible separator types for storage text file.
	/// </summary>
	[ReleasedEnum()]
	[VersionHint("4.2.0.0")]
	public enum RecipeStorageSeperator : int
	{
		/// <summary>
		/// assign operator is ":="
		/// </summary>
		[ReleasedEnumMember]
		assign = 0,
		/// <summary>
		/// tabulator character
		/// </summary>
		[ReleasedEnumMember]
		tab = 1,
		/// <summary>
		/// semicolon character
		/// </summary>
		[ReleasedEnumMember]
		semicolon = 2,
		/// <summary>
		/// comma hcaracter
		/// </summary>
		[ReleasedEnumMember]
		comma = 3,
		/// <summary>
		/// space character
		/// </summary>
		[ReleasedEnumMember]
		space = 4,
		/// <summary>
		/// pipe character
		/// </summary>
		[ReleasedEnumMember]
		pipe = 5
	}

	/// <summary>
	/// Possible storage types for textual storage tile from <see cref="PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptRecipeManObject"/>.
	/// </summary>
	[ReleasedEnum()]
	[VersionHint("4.2.0.0")]
	public enum RecipeStorageType : int
    {
		/// <summary>
		/// textual storage type
		/// </summary>
		[ReleasedEnumMember]
		textual = 0,
		/// <summary>
		/// binary storage type
		/// </summary>
		[ReleasedEnumMember]
		binary = 1
    }
    
    /// <summary>
	/// Kind of recipe loading.
	/// </summary>
	[ReleasedEnum()]
	[VersionHint("4.2.0.0")]
	public enum LoadRecipeMode : int
    {
		/// <summary>
		/// Use the values entered in the config recipe or deined in the project. 
		/// </summary>
		[ReleasedEnumMember]
		load_exactly_only = 0,

		/// <summary>
		/// Use the values entered in the config object but match variable names instead of full qualifiers.
		/// </summary>
		[ReleasedEnumMember]
		load_by_variablename = 1
    }

    /// <summary>
	/// Kind of recipe writing.
	/// </summary>
	[ReleasedEnum()]
    [VersionHint("4.2.0.0")]
    public enum WriteRecipeMode : int
    {
        /// <summary>
		/// To keep PLC run-time errors restrict minimum and maximum values of note worthy recipe variables. 
		/// </summary>
		[ReleasedEnumMember]
		limit_min_max = 0,
        /// <summary>
        ///  If you skip min and max exceeded the PLC may cause run-time errors. Only use it when you are sure that min and max values are never out of bounds.
        /// </summary>
        [ReleasedEnumMember]
        skip_min_max_exceeded = 1
    }

    #region IScriptRecipeVariable
	/// <summary>
	/// This interface represents a recipe variable.
	/// </summary>
	[VersionHint("4.2.0.0")]
	[ReleasedInterface()]
	public interface IScriptRecipeVariable
    {
		/// <summary>
		/// Retrieves the recipe variable name.
		/// </summary>
		string variablename { get; }

		/// <summary>
		/// Retrieves the recipe variable type.
		/// </summary>
		string type { get; }

		/// <summary>
		/// Retrieves/Sets the recipe name.
		/// </summary>
		string name { get; set;}

		/// <summary>
		/// Retrieves/Sets the recipe comment.
		/// </summary>
		string comment {get; set;}

		/// <summary>
		/// Retrieves/Sets the minimum value (lower bounds) of the recipe variable.
		/// </summary>
        string min_value { get; set; }

		/// <summary>
		/// Retrieves/Sets the maximum value (upper bounds) of the recipe variable.
		/// </summary>
        string max_value { get; set; }
    }

	/// <summary>
	/// This interface represents a collection of recipe variables.
	/// </summary>
    [VersionHint("4.2.0.0")]
    [ReleasedInterface()]
    public interface IScriptRecipeVariableList : System.Collections.Generic.IEnumerable<IScriptRecipeVariable>
    {
		/// <summary>
		/// <para>Creates a new recipe variable.</para>
		/// </summary>
		/// <param name="variableName">Name of the recipe variable.</param>
		/// <returns>The new variable instance or a NULL object in exception case.</returns>
		[return: TypeHint(typeof(IScriptRecipeVariable))]
		IScriptRecipeVariable add(string variableName);

		/// <summary>
		/// <para>Inserts a recipe variable at the specific position.</para>
		/// </summary>
		/// <param name="variableName"> Name of the recipe variable.</param>
		/// <param name="index">Index of the position to insert recipe variable.<para/>
		/// Note: Indexes are zero-based: 0 for the first variable, 1 for the second, and so on. It can contain negative values: -1 for the last variable, -2 for the penultimate one, and so on.</param>
		/// <returns>The new variable instance or a NULL object in exception case.</returns> 
		[return: TypeHint(typeof(IScriptRecipeVariable))]
		IScriptRecipeVariable insert_at(string variableName, int index);

		/// <summary>
        /// <para>Removes a variable with specific name.</para>
        /// </summary>
        /// <param name="variableName">Name of the variable to remove.</param>
        void remove(string variableName);

		/// <summary>
		/// <para>Removes a recipe variable at specific position.</para>
		/// </summary>
		/// <param name="index">Index of the position to remove recipe variable.<para/>
		/// Note: Indexes are zero-based: 0 for the first variable, 1 for the second, and so on. It can contain negative values: -1 for the last variable, -2 for the penultimate one, and so on.</param>
		void remove_at(int index);

		/// <summary>
		/// Gets the number of items in this collection.
		/// </summary>
		/// <returns>Number of items in this collection.</returns>
		int __len__();

		/// <summary>
		/// <para>Gets the recipe variable at specified index.</para>
		/// <para>Note: Indexes are zero-based: 0 for the first variable, 1 for the second, and so on. It can contain negative values: -1 for the last variable, -2 for the penultimate one, and so on.</para>
		/// </summary>
		IScriptRecipeVariable this[int index] { get; }
	}
    #endregion
}

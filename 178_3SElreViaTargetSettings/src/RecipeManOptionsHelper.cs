namespace _3S.ElreVia.TargetSettings
{
  /// <summary>
  /// Helper class for Recipe Manager options.
  /// </summary>
  /// <since>3.5.19.21</since>
  internal class RecipeManOptionsHelper
  {
    #region Private constants

    private const string SUB_KEY = "{4090AD03-4576-443b-8770-381F7080FA34}";
    private const string STORAGE_TYPE = "StorageType";
    private const string TOKEN_SEPARATOR = "TokenSeparator";
    private const string FILE_PATH = "FilePath";
    private const string FILE_EXTENSION = "FileExtension";
    private const string COLUMN_LIST = "ColumnList";
    private const string AUTO_SAVE_RECIPES = "AutoSaveRecipes";
    #endregion

    #region Private members

    private readonly PELTELOR.ElreVia.Core.Options.IOptionKey OptionKeyUser;
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="optionKeyUserRoot">Sub-key of options in user context.</param>
    /// <since>3.5.11.40</since>
    internal RecipeManOptionsHelper(PELTELOR.ElreVia.Core.Options.IOptionKey optionKeyUserRoot)
    {
      // All settings live under a fixed sub-key of the user root, so every instance built on the
      // same root reads the same values.
      OptionKeyUser = optionKeyUserRoot.CreateSubKey(SUB_KEY);
    }

    #endregion

    #region Internal properties

    /// <summary>
    /// Storage type either LocalFile (default value 1) or PFC (PFC device data obj.).
    /// </summary>
    /// <since>3.5.11.40</since>
    internal uint StorageType
    {
      get
      {
        // The value counts only when stored as a uint; a value of another type falls through to
        // the default of 1.
        if (OptionKeyUser.HasValue(STORAGE_TYPE, typeof(uint)))
          return (uint)OptionKeyUser[STORAGE_TYPE];

        return 1;
      }
    }

    /// <summary>
    /// Token separator e.g. "component:=value" and "component:=(c1:=1,c2:=2,...,cn:=n)" as array
    /// </summary>
    /// <since>3.5.11.40</since>
    internal string TokenSeparator
    {
      get
      {
        // A stored value of a different type is ignored and the default ":=" is returned, the
        // separator between component name and value.
        if (OptionKeyUser.HasValue(TOKEN_SEPARATOR, typeof(string)))
          return (string)OptionKeyUser[TOKEN_SEPARATOR];
        return ":=";
      }
    }

    /// <summary>
    /// File extension of recipe.
    /// </summary>
    /// <since>3.5.11.40</since>
    internal string FileExtension
    {
      get
      {
        if (OptionKeyUser.HasValue(FILE_EXTENSION, typeof(string)))
          return (string)OptionKeyUser[FILE_EXTENSION];
        // The returned extension includes the leading dot.
        return @".txtrecipe";
      }
    }

    /// <summary>
    /// File path where actual recipe (separated into differnt recipe definiton file) is stored (if FileStorage=true).
    /// </summary>
    /// <since>3.5.11.40</since>
    internal string FilePath
    {
      get
      {
        if (OptionKeyUser.HasValue(FILE_PATH, typeof(string)))
          return (string)OptionKeyUser[FILE_PATH];
        // With no stored path an empty string is returned, never null, so callers must treat empty
        // as "not set".
        return "";
      }
    }

    /// <summary>
    /// <para>Pipe separated position list of visible columns. Default:  0|1 </para>
    /// <para> Value:  0   --&gt;  Recipe name </para>
    /// <para> Value:  1   --&gt;  Recipe ID </para>
    /// <para> Value  &gt; 1 --&gt; Component</para>
    /// </summary>
    /// <since>3.5.11.40</since>
    internal string ColumnList
    {
      get
      {
        if (OptionKeyUser.HasValue(COLUMN_LIST, typeof(string)))
          return (string)OptionKeyUser[COLUMN_LIST];
        // Default shows the recipe name (0) and recipe ID (1) columns; indices above 1 select
        // components.
        return "0|1";
      }
    }

    /// <summary>
    /// For PFC storage used:
    ///  AutoSaveOnStorage if true save recipe definitions via LOAD/MODIFY/STORE command on defined device.
    /// </summary>
    /// <since>3.5.11.40</since>
    internal bool AutoSaveRecipes
    {
      get
      {
        // Only a stored bool is honoured; anything else yields the default true, so auto-save is
        // on unless explicitly stored as false.
        if (OptionKeyUser.HasValue(AUTO_SAVE_RECIPES, typeof(bool)))
          return (bool)OptionKeyUser[AUTO_SAVE_RECIPES];

        return true; // default
      }
    }
    #endregion
  }
}

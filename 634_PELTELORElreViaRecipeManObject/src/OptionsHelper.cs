using System;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.RecipeManObject
{
   /// <summary>
   /// Per-user defaults for recipe storage, kept under the local option root in a subkey named by
   /// SUB_KEY.
   /// </summary>
   static class OptionsHelper
   {
      //---------------- Keys ---------------
      private const string SUB_KEY         = "{4090AD03-4576-443b-8770-381F7080FA34}";
      /// <summary>
      /// These strings are the stored option names. Changing one drops the values users have
      /// already saved.
      /// </summary>
      private const string STORAGE_TYPE    = "StorageType";
      private const string TOKEN_SEPARATOR = "TokenSeparator";
      private const string FILE_PATH       = "FilePath";
      private const string FILE_EXTENSION  = "FileExtension";
      private const string COLUMN_LIST     = "ColumnList";
      private const string AUTO_SAVE_RECIPES     = "AutoSaveRecipes";

      /// <summary>
      /// Gets and sets the UserStorageType stored in the ELREVIA option registry.
      /// </summary>
      public static UInt32 StorageType
      {
         get
         {
            // A value stored with a different type counts as absent, and the default File is
            // returned.
            return OptionKeyUser.HasValue( STORAGE_TYPE, typeof(System.UInt32)) ? (UInt32)OptionKeyUser[STORAGE_TYPE] : (UInt32)RecipeManagerStorageType.Textual;
         }
         set
         {
            OptionKeyUser[STORAGE_TYPE] = value;
         }
      }
      
      /// <summary>
      /// Gets and sets the token seperator stored in the ELREVIA option registry.
      /// </summary>
      public static string TokenSeparator
      {
         get
         {
            // Default separator ":=" when no string value is stored.
            return OptionKeyUser.HasValue( TOKEN_SEPARATOR, typeof(string) ) ? (string)OptionKeyUser[TOKEN_SEPARATOR] : ":=";
         }
         set
         {
            OptionKeyUser[TOKEN_SEPARATOR] = value;
         }
      }

      /// <summary>
      /// Gets and sets the file extension stored in the ELREVIA option registry.
      /// </summary>
      public static string FileExtension
      {
         get
         {
            // The default extension includes the leading dot.
            return OptionKeyUser.HasValue( FILE_EXTENSION, typeof(string) ) ? (string)OptionKeyUser[FILE_EXTENSION] : ".txtrecipe";
         }
         set
         {
            OptionKeyUser[FILE_EXTENSION] = value;
         }
      }
      /// <summary>
      /// Gets and sets the file path stored in the ELREVIA option registry.
      /// </summary>
      public static string FilePath
      {
         get
         {
            // Empty path when none is stored.
            return OptionKeyUser.HasValue( FILE_PATH, typeof(string) ) ? (string)OptionKeyUser[FILE_PATH] : "";
         }
         set
         {
            OptionKeyUser[FILE_PATH] = value;
         }
      }
      /// <summary>
      /// Gets and sets the column list stored in the ELREVIA option registry.
      /// </summary>
      public static string ColumnList
      {
         get
         {
            // Default column list "0|1", with entries separated by '|'.
            return OptionKeyUser.HasValue( COLUMN_LIST, typeof(string) ) ? (string)OptionKeyUser[COLUMN_LIST] : "0|1";
         }
         set
         {
            OptionKeyUser[COLUMN_LIST] = value;
         }
      }
      /// <summary>
      /// Gets and sets the auto save flag stored in the ELREVIA option registry.
      /// </summary>
      public static bool AutoSaveRecipes
      {
         get
         {
            // Defaults to true, matching the default of the storage settings.
            return (OptionKeyUser.HasValue( AUTO_SAVE_RECIPES, typeof(bool)) ? (bool)OptionKeyUser[AUTO_SAVE_RECIPES] : true );
         }
         set
         {
            OptionKeyUser[AUTO_SAVE_RECIPES] = value;
         }
      }
      //--------------- Option Key ----------

      private static IOptionKey OptionKeyUser
      {
         get
         {
            // CreateSubKey is called on every access, so the subkey exists before the first read
            // or write.
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Local).CreateSubKey(SUB_KEY);
         }
      }
   }
}

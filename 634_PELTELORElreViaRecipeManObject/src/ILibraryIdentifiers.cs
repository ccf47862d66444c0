/*
 * Declares read-only string properties through which the recipe management library's identifiers
 * are obtained: interface names, object and type names, global names and version-check helpers.
 * Only getters are declared, so callers can read these names but never set them, and the actual
 * strings come entirely from whichever class implements the interface.
 */
using System;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Exported library identifiers!
    /// </summary>
    public interface ILibraryIdentifiers
    {
        #region Constant interface string binding

        /// <summary>
        /// Names of the library's exported interfaces, looked up by string rather than by a
        /// compiled type reference.
        /// </summary>
        string IRecipeManager { get; }
        string IRecipeFactory { get; }
        string IRecipe { get; }
        string IRecipeDefinition { get; }
        string IRecipeSelection { get; }
        string IPersistentRecipeHelper { get; }

        #endregion
        #region Constants for object names

        /// <summary>
        /// Names of the library's objects and types; each getter returns the identifier string, not
        /// an instance.
        /// </summary>
        string RecipeManager { get; }
        string RecipeCollection { get; }
        string RecipeDescription { get; }
        string RecipeVariableDescription { get; }
        string RecipeDefinition { get; }

        string RecipeRemoteVariable { get; }
        string RecipeRemoteVariables { get; }

        string RecipeDoDataSourcesExchange { get; }
        string RecipeDoDataSourcesExchange2 { get; }

        string TxtManyFilesPersistantRecipeHelper { get; }

        /// <summary>
        /// One member carries a load-mode name in its identifier, so load modes are addressed by
        /// name like the types.
        /// </summary>
        string PersistantLoadType_LOAD_MATCHING_VARIABLES_BY_VARIABLENAME { get; }

        string RecipeMan_FctAnyFromString { get; }

        string BinaryManyFilesPersistantRecipeHelper { get; }

        // The following types are defined in the old IECLibrary which comes with ElreVia 2.3
        // As they are missing ElreVia 3, they must be provided by the RecipeMan

        string RecipeDataValue { get; }

        string IEC_DataType { get; }

        string Visu_RecipeCommands { get; }

        string RecipePStrnCpy { get; }

        #endregion

        string G_RecipeFactory { get; }
        string G_RecipeManager { get; }
        string G_RecipeManagerHelp { get; }
        /// <summary>
        /// Marked obsolete, so any code reading this property gets a compiler warning.
        /// </summary>
        [Obsolete("Do not use anymore; variable is only contained for library versions < 3.3!")]
        string G_ObsoleteRecipeManagerDataServerReference { get; }
        string G_RecipeStore { get; }
        string G_RecipeManCommandsHelp { get; }

        // special helpers for testing versions of the recipeman library within 
        // code that is compiled after the library releases
        string RecipeManager_Version_AtLeast_3_2_0_0 { get; }
        /// <summary>
        /// Version-check helpers, one per library version threshold; each is exposed as a name
        /// string to be used by code compiled against the library.
        /// </summary>
        string RecipeManager_Version_AtLeast_3_2_0_1 { get; }
        string RecipeManager_Version_AtLeast_3_2_0_2 { get; }
        string RecipeManager_Version_AtLeast_3_3_0_0 { get; }
        string RecipeManager_Version_AtLeast_3_3_0_10 { get; }
        string RecipeManager_Version_AtLeast_3_3_0_20 { get; }
        string RecipeManager_Version_AtLeast_3_5_5 { get; }
        string RecipeManager_Version_AtLeast_3_5_9 { get; }
        string RecipeManager_Version_AtLeast_3_5_10 { get; }
        string RecipeManager_Version_AtLeast_3_5_14 { get; }

        /// <summary>
        /// Names of the compare and check-on-start interfaces, grouped after the version helpers.
        /// </summary>
        string IRecipeSelectionWithCompare { get; }
        string IRecipeWithCompare { get; }
        string IRecipeCheckOnStart { get; }

        string GVL_RecipeManCommands_Intern { get; }
    }
}

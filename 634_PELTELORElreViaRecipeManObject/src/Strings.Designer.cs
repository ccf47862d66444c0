namespace PELTELOR.ElreVia.RecipeManObject {
    /// <summary>
    ///   Provides string properties resolved by GetString
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.RecipeManObject.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AllFiles_Filter {
            get {
                return ResourceManager.GetString("AllFiles_Filter", resourceCulture);
            }
        }
        
        internal static string BinaryFileFormat_DownloadInformationRequired_Error {
            get {
                return ResourceManager.GetString("BinaryFileFormat_DownloadInformationRequired_Error", resourceCulture);
            }
        }
        
        internal static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        internal static string Continue_Prompt {
            get {
                return ResourceManager.GetString("Continue_Prompt", resourceCulture);
            }
        }
        
        internal static string CouldNotParse_Error {
            get {
                return ResourceManager.GetString("CouldNotParse_Error", resourceCulture);
            }
        }

        internal static string DerivingDefaultInitValueFailed {
            get {
                return ResourceManager.GetString("DerivingDefaultInitValueFailed", resourceCulture);
            }
        }
        
        internal static string Incompatible3300LibraryVersion_Error {
            get {
                return ResourceManager.GetString("Incompatible3300LibraryVersion_Error", resourceCulture);
            }
        }
        
        internal static string InvalidFileFormat_Error {
            get {
                return ResourceManager.GetString("InvalidFileFormat_Error", resourceCulture);
            }
        }
        
        internal static string InvalidFileFormat_InvalidValue_Error {
            get {
                return ResourceManager.GetString("InvalidFileFormat_InvalidValue_Error", resourceCulture);
            }
        }
        
        internal static string InvalidLimits_Error {
            get {
                return ResourceManager.GetString("InvalidLimits_Error", resourceCulture);
            }
        }
        
        internal static string InvalidRecipesFile_EntryNumberDifferent_Error {
            get {
                return ResourceManager.GetString("InvalidRecipesFile_EntryNumberDifferent_Error", resourceCulture);
            }
        }
        
        internal static string InvalidRecipesFile_TypeMissmatch_Error {
            get {
                return ResourceManager.GetString("InvalidRecipesFile_TypeMissmatch_Error", resourceCulture);
            }
        }
        
        internal static string InvalidType {
            get {
                return ResourceManager.GetString("InvalidType", resourceCulture);
            }
        }
        
        internal static string InvalidValue_Error {
            get {
                return ResourceManager.GetString("InvalidValue_Error", resourceCulture);
            }
        }
        
        internal static string InvalidVariableTypeVarExisting_ErrorPattern {
            get {
                return ResourceManager.GetString("InvalidVariableTypeVarExisting_ErrorPattern", resourceCulture);
            }
        }
        
        internal static string InvalidVariableTypeVarNotExisting_ErrorPattern {
            get {
                return ResourceManager.GetString("InvalidVariableTypeVarNotExisting_ErrorPattern", resourceCulture);
            }
        }
        
        internal static string LibNotAvailable_Error {
            get {
                return ResourceManager.GetString("LibNotAvailable_Error", resourceCulture);
            }
        }
        
        internal static string LibResolutionByRecipes {
            get {
                return ResourceManager.GetString("LibResolutionByRecipes", resourceCulture);
            }
        }
        
        internal static string LimitsNotTheSameType_Error {
            get {
                return ResourceManager.GetString("LimitsNotTheSameType_Error", resourceCulture);
            }
        }
        
        internal static string LoadedCommentDiffers {
            get {
                return ResourceManager.GetString("LoadedCommentDiffers", resourceCulture);
            }
        }
        
        internal static string LoadedNameDiffers {
            get {
                return ResourceManager.GetString("LoadedNameDiffers", resourceCulture);
            }
        }
        internal static string LoadedValueMissing {
            get {
                return ResourceManager.GetString("LoadedValueMissing", resourceCulture);
            }
        }
        
        internal static string LoadingRecipeFailed_Error {
            get {
                return ResourceManager.GetString("LoadingRecipeFailed_Error", resourceCulture);
            }
        }

        internal static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }

        internal static string Minimum {
            get {
                return ResourceManager.GetString("Minimum", resourceCulture);
            }
        }
        
        internal static string MinMaxVariableNotMonitoredCorrectly {
            get {
                return ResourceManager.GetString("MinMaxVariableNotMonitoredCorrectly", resourceCulture);
            }
        }
        
        internal static string MustNotContainSeparator {
            get {
                return ResourceManager.GetString("MustNotContainSeparator", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string NoDataServerSupport_Warning {
            get {
                return ResourceManager.GetString("NoDataServerSupport_Warning", resourceCulture);
            }
        }
        
        internal static string NoDataServerSupportDueToDsLibs_Warning {
            get {
                return ResourceManager.GetString("NoDataServerSupportDueToDsLibs_Warning", resourceCulture);
            }
        }
        
        internal static string NoDataSourcesSupport_Warning {
            get {
                return ResourceManager.GetString("NoDataSourcesSupport_Warning", resourceCulture);
            }
        }

        internal static string NoNumeric_Error {
            get {
                return ResourceManager.GetString("NoNumeric_Error", resourceCulture);
            }
        }
        
        internal static string OverwritePersistentVariables {
            get {
                return ResourceManager.GetString("OverwritePersistentVariables", resourceCulture);
            }
        }
        
        internal static string PromptExecuteOperation {
            get {
                return ResourceManager.GetString("PromptExecuteOperation", resourceCulture);
            }
        }
        
        internal static string ReadingValueFailed {
            get {
                return ResourceManager.GetString("ReadingValueFailed", resourceCulture);
            }
        }
        
        internal static string ReadRecipeOperation {
            get {
                return ResourceManager.GetString("ReadRecipeOperation", resourceCulture);
            }
        }
        
        internal static string ReadRecipeReadValues {
            get {
                return ResourceManager.GetString("ReadRecipeReadValues", resourceCulture);
            }
        }
        
        internal static string RecipeDefinitionNameTooLong_Error {
            get {
                return ResourceManager.GetString("RecipeDefinitionNameTooLong_Error", resourceCulture);
            }
        }
        
        internal static string RecipeDefinitionObject_BaseName {
            get {
                return ResourceManager.GetString("RecipeDefinitionObject_BaseName", resourceCulture);
            }
        }
        
        internal static string RecipeDefinitionObject_Description {
            get {
                return ResourceManager.GetString("RecipeDefinitionObject_Description", resourceCulture);
            }
        }
        
        internal static string RecipeDefinitionObject_Name {
            get {
                return ResourceManager.GetString("RecipeDefinitionObject_Name", resourceCulture);
            }
        }
        
        internal static string RecipeFiles_Filter {
            get {
                return ResourceManager.GetString("RecipeFiles_Filter", resourceCulture);
            }
        }
        
        internal static string RecipeManagementNotSupported_Error {
            get {
                return ResourceManager.GetString("RecipeManagementNotSupported_Error", resourceCulture);
            }
        }
        
        internal static string RecipeManagerFeatureSettingProvider_Description {
            get {
                return ResourceManager.GetString("RecipeManagerFeatureSettingProvider_Description", resourceCulture);
            }
        }
        
        internal static string RecipeManagerFeatureSettingProvider_Name {
            get {
                return ResourceManager.GetString("RecipeManagerFeatureSettingProvider_Name", resourceCulture);
            }
        }
        
        internal static string RecipeManObject_Description {
            get {
                return ResourceManager.GetString("RecipeManObject_Description", resourceCulture);
            }
        }
        
        internal static string RecipeManObject_Name {
            get {
                return ResourceManager.GetString("RecipeManObject_Name", resourceCulture);
            }
        }
        
        internal static string RecipeName {
            get {
                return ResourceManager.GetString("RecipeName", resourceCulture);
            }
        }
        
        internal static string RecipeNotFound_Error {
            get {
                return ResourceManager.GetString("RecipeNotFound_Error", resourceCulture);
            }
        }
        
        internal static string RecipeNotRead_Error {
            get {
                return ResourceManager.GetString("RecipeNotRead_Error", resourceCulture);
            }
        }
        
        internal static string RecipeNr {
            get {
                return ResourceManager.GetString("RecipeNr", resourceCulture);
            }
        }
        
        internal static string Recipes_VariableDuplicate_Warning {
            get {
                return ResourceManager.GetString("Recipes_VariableDuplicate_Warning", resourceCulture);
            }
        }
        
        internal static string RecipeValueNr {
            get {
                return ResourceManager.GetString("RecipeValueNr", resourceCulture);
            }
        }
        
        internal static string RefactoringGeneratedSignature {
            get {
                return ResourceManager.GetString("RefactoringGeneratedSignature", resourceCulture);
            }
        }
        
        internal static string SaveRecipeFailed_InvalidMinMaxVar_Error {
            get {
                return ResourceManager.GetString("SaveRecipeFailed_InvalidMinMaxVar_Error", resourceCulture);
            }
        }
        
        internal static string SavingPersistentValues {
            get {
                return ResourceManager.GetString("SavingPersistentValues", resourceCulture);
            }
        }
        
        internal static string SavingRecipeFailed_Error {
            get {
                return ResourceManager.GetString("SavingRecipeFailed_Error", resourceCulture);
            }
        }
        
        internal static string SavingValueFailed {
            get {
                return ResourceManager.GetString("SavingValueFailed", resourceCulture);
            }
        }
        
        internal static string SeparatorInComment_Error {
            get {
                return ResourceManager.GetString("SeparatorInComment_Error", resourceCulture);
            }
        }
        
        internal static string SeparatorInName_Error {
            get {
                return ResourceManager.GetString("SeparatorInName_Error", resourceCulture);
            }
        }
        
        internal static string UnknownEntriesInFile_Prompt {
            get {
                return ResourceManager.GetString("UnknownEntriesInFile_Prompt", resourceCulture);
            }
        }
        
        internal static string UnknownPosition {
            get {
                return ResourceManager.GetString("UnknownPosition", resourceCulture);
            }
        }

        internal static string UnsupportedType {
            get {
                return ResourceManager.GetString("UnsupportedType", resourceCulture);
            }
        }
        
        internal static string UnsupportedTypeCode {
            get {
                return ResourceManager.GetString("UnsupportedTypeCode", resourceCulture);
            }
        }
        
        internal static string UnsupportedValue {
            get {
                return ResourceManager.GetString("UnsupportedValue", resourceCulture);
            }
        }
        
        internal static string ValuesForVariablesMissing_Prompt {
            get {
                return ResourceManager.GetString("ValuesForVariablesMissing_Prompt", resourceCulture);
            }
        }
        
        internal static string VariableNotFound_Error {
            get {
                return ResourceManager.GetString("VariableNotFound_Error", resourceCulture);
            }
        }
        
        internal static string VariableNotMonitoredCorrectly_Error {
            get {
                return ResourceManager.GetString("VariableNotMonitoredCorrectly_Error", resourceCulture);
            }
        }
        
        internal static string VariableNr {
            get {
                return ResourceManager.GetString("VariableNr", resourceCulture);
            }
        }
        
        internal static string WriteRecipeFailed_InvalidMinMaxVar_Error {
            get {
                return ResourceManager.GetString("WriteRecipeFailed_InvalidMinMaxVar_Error", resourceCulture);
            }
        }
        
        internal static string WriteRecipeFailed_Preparing_Error {
            get {
                return ResourceManager.GetString("WriteRecipeFailed_Preparing_Error", resourceCulture);
            }
        }
        
        internal static string WriteRecipeFailed_TooManyVars {
            get {
                return ResourceManager.GetString("WriteRecipeFailed_TooManyVars", resourceCulture);
            }
        }
        
        internal static string WriteRecipeOperation {
            get {
                return ResourceManager.GetString("WriteRecipeOperation", resourceCulture);
            }
        }
        
        internal static string WriteRecipeWriteValues {
            get {
                return ResourceManager.GetString("WriteRecipeWriteValues", resourceCulture);
            }
        }
        
        internal static string WrongDataType_Error {
            get {
                return ResourceManager.GetString("WrongDataType_Error", resourceCulture);
            }
        }
        
        internal static string WrongExpressionType_Error {
            get {
                return ResourceManager.GetString("WrongExpressionType_Error", resourceCulture);
            }
        }
        
        internal static string WrongLibraryVersion_Error {
            get {
                return ResourceManager.GetString("WrongLibraryVersion_Error", resourceCulture);
            }
        }
    }
}

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Library element names used, when writen code should work with a precompiled library with published symbols.
    /// </summary>
    internal class PublishSymbolsLibraryIdentifiers : ILibraryIdentifiers
    {
        #region Construction
        /// <summary>
        /// Initializes the <see cref="PublishSymbolsLibraryIdentifiers"/> class.
        /// </summary>
        public PublishSymbolsLibraryIdentifiers()
        {
        }
        #endregion

        #region Property access
        /// <summary>
        /// InputTagIdentifiers
        /// </summary>
        public ILibraryInputTagIdentifiers InputTagIdentifiers => _inputTagIdentifiers;

        /// <summary>
        /// VersionIdentifiers
        /// </summary>
        public ILibraryVersionVariables VersionIdentifiers => _versionIdents;

        /// <summary>
        /// VisuStructClientData
        /// </summary>
        public string VisuStructClientData => "VisuStructClientData";

        /// <summary>
        /// Gets the i visualisation dialog.
        /// </summary>
        /// <value> The i visualisation dialog. </value>
        public string IVisualisationDialog => "IVisualisationDialog";

        /// <summary>
        /// Gets the i dialog manager.
        /// </summary>
        /// <value> The i dialog manager. </value>
        public string IDialogManager => "IDialogManager";

        /// <summary>
        /// Gets the i dialog manager supports calling element.
        /// </summary>
        /// <value> The i dialog manager supports calling element. </value>
        public string IDialogManagerSupportsCallingElement => "IDialogManagerSupportsCallingElement";

        /// <summary>
        /// Gets the i frame manager.
        /// </summary>
        /// <value> The i frame manager. </value>
        public string IFrameManager => "IFrameManager";

        /// <summary>
        /// Gets the visu_ intern command parameters.
        /// </summary>
        /// <value> The visu_ intern command parameters. </value>
        public string Visu_InternCommandParameters => "Visu_InternCommandParameters";

        /// <summary>
        /// Gets the visu_ fct invalidate all.
        /// </summary>
        /// <value> The visu_ fct invalidate all. </value>
        public string Visu_FctInvalidateAll => "Visu_FctInvalidateAll";

        /// <summary>
        /// Gets the set byte flag.
        /// </summary>
        /// <value> The set byte flag. </value>
        public string Visu_FctSetByteFlag => "Visu_FctSetByteFlag";

        /// <summary>
        /// Gets the visu_ input flags.
        /// </summary>
        /// <value> The visu_ input flags. </value>
        public string Visu_InputFlags => "Visu_InputFlags";

        /// <summary>
        /// Gets the visu_ intern command manager inst.
        /// </summary>
        /// <value> The visu_ intern command manager inst. </value>
        public string InternCommandManagerInst => "g_InternCommandManager";

        /// <summary>
        /// Gets the name of the library element.
        /// </summary>
        /// <value> The name of the library element. </value>
        public string VisuManagerItf => "g_VisuManager";

        /// <summary>
        /// Gets the state of the visu_ state flags.
        /// </summary>
        /// <value> The state of the visu_ state flags. </value>
        public string Visu_StateFlags => "Visu_StateFlags";

        /// <summary>
        /// Gets the result of the visu_ dialog.
        /// </summary>
        /// <value> The result of the visu_ dialog. </value>
        public string Visu_DialogResult => "Visu_DialogResult";

        /// <summary>
        /// Gets the edit box success.
        /// </summary>
        /// <value> The edit box success. </value>
        public string EditBoxSuccess => "Visu_Constants.EDITBOX_SUCCESS";

        /// <summary>
        /// Gets the visu_ fct set lreal edit box input max.
        /// </summary>
        /// <value> The visu_ fct set lreal edit box input max. </value>
        public string Visu_FctSetLrealEditBoxInputMax => "Visu_FctSetLrealEditBoxInputMax";

        /// <summary>
        /// Gets the visu_ fct set lreal edit box input min.
        /// </summary>
        /// <value> The visu_ fct set lreal edit box input min. </value>
        public string Visu_FctSetLrealEditBoxInputMin => "Visu_FctSetLrealEditBoxInputMin";

        /// <summary>
        /// Gets the visu_ fct logout user.
        /// </summary>
        /// <value> The visu_ fct logout user. </value>
        public string Visu_FctLogoutUser => "Visu_FctLogoutUser";

        /// <summary>
        /// Gets the visu_ fct simple rectangle.
        /// </summary>
        /// <value> The visu_ fct simple rectangle. </value>
        public string VisuStructSimpleRectangle => "VisuStructSimpleRectangle";

        /// <summary>
        /// Gets the input editbox or dialog1.
        /// </summary>
        /// <value> The input editbox or dialog1. </value>
        public string VisuHandleInputEditboxOrDialog1 => "VisuHandleInputEditboxOrDialog1";

        /// <summary>
        /// Gets the input editbox or dialog2.
        /// </summary>
        /// <value> The input editbox or dialog2. </value>
        public string VisuHandleInputEditboxOrDialog2 => "VisuHandleInputEditboxOrDialog2";

        /// <summary>
        /// Gets the input editbox or dialog4.
        /// </summary>
        /// <value> The input editbox or dialog4. </value>
        public string VisuHandleInputEditboxOrDialog4 => "VisuHandleInputEditboxOrDialog4";

        /// <summary>
        /// Gets the input editbox or dialog5.
        /// </summary>
        /// <value> The input editbox or dialog5. </value>
        public string VisuHandleInputEditboxOrDialog5 => "VisuHandleInputEditboxOrDialog5";

        /// <summary>
        /// Gets the visu fct change language.
        /// </summary>
        /// <value> The visu fct change language. </value>
        public string VisuFctChangeLanguage => "VisuFctChangeLanguage";

        #endregion
        /// <summary>
        /// All instances hold the same fixed names, so any two instances are equal. The factory
        /// relies on this to avoid raising a change event on every call.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is PublishSymbolsLibraryIdentifiers))
                return false;
            return true;
        }

        /// <summary>
        /// Hash code is per instance although Equals treats every instance as equal, so instances
        /// used as hash keys may not match each other.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Internal
        #region InputTagIdentifiersImpl
        /// <summary>
        /// Tag names used by input handling code. These strings must match the library symbols
        /// exactly, because they are written into generated code.
        /// </summary>
        private class InputTagIdentifiersImpl : ILibraryInputTagIdentifiers
        {
            /// <summary>
            /// Without a namespace, the symbol name stands as it is. The prefixed variant builds on
            /// these values.
            /// </summary>
            public string ExecuteApplicationOnClient => "VISU_ITC_TAG_EXECUTEAPPLICATION_CLIENT";
            public string ExecuteApplicationOnPlc => "VISU_ITC_TAG_EXECUTEAPPLICATION_PLC";
            public string SelectRecipeDefinition => "VISU_ITC_TAG_SELECT_RECIPE_DEFINITION";
            public string SelectRecipe => "VISU_ITC_TAG_SELECT_RECIPE";
            public string ReadRecipe => "VISU_ITC_TAG_READ_RECIPE";
            public string WriteRecipe => "VISU_ITC_TAG_WRITE_RECIPE";
            public string LoadRecipe => "VISU_ITC_TAG_LOAD_RECIPE";
            public string SaveRecipe => "VISU_ITC_TAG_SAVE_RECIPE";
            public string CreateRecipe => "VISU_ITC_TAG_CREATE_RECIPE";
            public string DeleteRecipe => "VISU_ITC_TAG_DELETE_RECIPE";
            public string SaveRecipeAs => "VISU_ITC_TAG_RECIPESAVEAS";
            public string LoadRecipeFrom => "VISU_ITC_TAG_RECIPELOADFROM";
            public string Print => "VISU_ITC_TAG_PRINTCOMMAND";
            public string NavigateURL => "VISU_ITC_TAG_NAVIGATEURL";

        }
        #endregion

        #region VersionIdentifiersImpl
        /// <summary>
        /// Names of version flags; each one stands for "library version greater than or equal to"
        /// the version in its name.
        /// </summary>
        private class VersionIdentifiersImpl : ILibraryVersionVariables
        {
            /// <summary>
            /// Renaming any of these strings breaks generated code that tests the flag.
            /// </summary>
            public string VisuElemBase_3_1_2_0 => "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_1_2_0_";
            public string VisuElemBase_3_1_3_0 => "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_1_3_0_";
            public string VisuElemBase_3_2_0_0 => "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_2_0_0_";
            public string VisuElemFct_3_0_2_1 => "_VISUELEMFCT_VERSION_LARGEROREQUAL_3_0_2_1_";
            public string VisuElemBase_3_3_0_20 => "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_3_0_20_";
            public string VisuElemBase_3_5_4_0 => "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_4_0_";
            public string VisuElemBase_3_5_6_0 => "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_6_0_";
            public string VisuElemBase_3_5_8_0 => "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_8_0_";

        }
        #endregion
        #endregion

        #region Data Members
        /// <summary>
        /// Stateless helpers, created once per instance and returned by the properties.
        /// </summary>
        private ILibraryInputTagIdentifiers _inputTagIdentifiers = new PublishSymbolsLibraryIdentifiers.InputTagIdentifiersImpl();
        private ILibraryVersionVariables _versionIdents = new PublishSymbolsLibraryIdentifiers.VersionIdentifiersImpl();
        #endregion
    }
}

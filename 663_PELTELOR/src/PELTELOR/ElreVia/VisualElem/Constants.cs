namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Constants used by the visual elements.
	/// </summary>
	public abstract partial class Constants
	{
		// these constants will be also used in visuCompiler.
		public static string VISU_FB_EXTENSION = "__vis";
        /// <summary>
        /// Login visualisations take their own suffix instead of VISU_FB_EXTENSION.
        /// </summary>
        public const string VISU_LOGIN_FB_EXTENSION = "__loginvis";//login visualisation has own extension
        public static string DIALOG_STRUCT_EXTENSION = "_VISU_STRUCT";
        public const string VAR_IN_OUT_AS_POINTER = "VAR_IN_OUT_AS_POINTER";
        public const string EDITOR_TYPE_MATCH_VARIABLE = "Editor_TypeMatchVariable";
        /// <summary>
        /// The default dialogs are the "2" variants; the legacy keypad and numpad names are kept
        /// separately from them.
        /// </summary>
        public const string DIALOG_KEYPAD_DEFAULT = "VisuDialogs.Keypad2";
        public const string DIALOG_NUMPAD_DEFAULT = "VisuDialogs.NumPad2";
        public const string DIALOG_LEGACY_KEYPAD = "VisuDialogs.Keypad";
        public const string DIALOG_LEGACY_NUMPAD = "VisuDialogs.Numpad";

		protected Constants()
		{}
	}
}

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Options handed to an edit control's Initialize.
    /// </summary>
    public class EditControlOptions
    {
        /// <summary>
        /// Asks the parameter manager for value text replacements of the parameter.
        /// </summary>
        public bool UseParameterModelExtension { get; set; }

        /// <summary>
        /// Shows the texts of the set bits for bit-field parameters.
        /// </summary>
        public bool ShowBitTexts { get; set; }
    }
}

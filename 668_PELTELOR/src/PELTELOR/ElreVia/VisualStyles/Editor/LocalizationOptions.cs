namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    using NullGuard;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
    using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

    /// <summary>
    /// The class <see cref="LocalizationOptions"/> implements <see cref="IHostLocalizationOptions"/>.
    /// </summary>
    public class LocalizationOptions : IHostLocalizationOptions
    {
        /// <summary>
        /// See <see cref="IHostLocalizationOptions.GetFocusedLocalization"/> for details.
        /// </summary>
        public FocusLocalization GetFocusedLocalization(string fileName)
        {
            // Each member forwards to EditorOptions, so the settings are stored per file in the
            // user option key.
            return EditorOptions.GetFocusedLocalization(fileName);
        }

        /// <summary>
        /// See <see cref="IHostLocalizationOptions.GetSelectedLocalizations"/> for details.
        /// </summary>
        public IEnumerable<string> GetSelectedLocalizations(string fileName)
        {
            return EditorOptions.GetSelectedLocalizations(fileName);
        }

        /// <summary>
        /// See <see cref="IHostLocalizationOptions.SetFocusedLocalization"/> for details.
        /// </summary>
        public void SetFocusedLocalization(string fileName, [AllowNull] string keyIfFocus, int columnIndex)
        {
            // A null key removes the stored focus for the file instead of storing one.
            EditorOptions.SetFocusedLocalization(fileName, keyIfFocus, columnIndex);
        }

        /// <summary>
        /// See <see cref="IHostLocalizationOptions.SetSelectedLocalizations"/> for details.
        /// </summary>
        public void SetSelectedLocalizations(string fileName, IEnumerable<string> selection)
        {
            EditorOptions.SetSelectedLocalizations(fileName, selection);
        }
    }
}

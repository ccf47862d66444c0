namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
    using System;

    /// <summary>
    /// Impelemtation of the ILocalizationLanguages interface exclusively used in the PELTELOR.ElreVia.VisualStyles.Editor.LocalizationControl to represent the language names contained in a <see cref="LocalizationTable"/> held in a <see cref="VisualStyles.StyleDataEntry"/> text entry or generic entry of type LocalizedText and the current tool environment language for visually indicate the specific missing localized texts of the selected languages that are required for a tool environment language by a yellow background of the missing text until the current tool environment language changes.
    /// </summary>
    public class LocalizationLanguages : ILocalizationLanguages
    {
        /// <summary>
        /// The language names are static, so all instances share one value and one subscription.
        /// </summary>
        private static String s_stSpecificLanguage = String.Empty;
        private static String s_stNeutralLanguage = String.Empty;

        /// <summary>
        /// Guards the subscription so the culture-changed handler is attached only once per
        /// process, not once per instance.
        /// </summary>
        private static Boolean s_attached = false;

        /// <summary>
        /// Represents the specific current tool environment language.
        /// <see cref="ILocalizationLanguages.SpecificLanguage"/>.
        /// </summary>
        public String SpecificLanguage
        {
            get
            {
                Initialize();
                return s_stSpecificLanguage;
            }
        }

        /// <summary>
        /// Represents the neutral current tool environment language.
        /// <see cref="ILocalizationLanguages.NeutralLanguage"/>.
        /// </summary>
        public String NeutralLanguage
        {
            get
            {
                Initialize();
                return s_stNeutralLanguage;
            }
        }

        /// <summary>
        /// Lazy setup on first property read; until then both names stay empty.
        /// </summary>
        private void Initialize()
        {
            if (s_attached)
                return;

            AssignLanguageNames();

            // The handler is never detached, so the language names follow every later culture
            // change for the rest of the process.
            ComponentManager.Singleton.EffectiveCultureChanged += new EventHandler(EffectiveCultureChanged);
            s_attached = true;
        }

        private void AssignLanguageNames()
        {
            s_stSpecificLanguage = ComponentManager.Singleton.EffectiveCulture.Name;
            // For a culture such as de-DE this gives de as neutral language next to de-DE as
            // specific language.
            s_stNeutralLanguage = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
        }

        private void EffectiveCultureChanged(Object sender, EventArgs e)
        {
            AssignLanguageNames();
        }
    }
}

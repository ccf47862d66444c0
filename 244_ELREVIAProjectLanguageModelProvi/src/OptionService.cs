using PELTELOR.ElreVia.Core;

namespace ELREVIA.ProjectLanguageModelProvider
{
    public class OptionService
    {
        /// <summary>
        /// Checks whether language model caching has been force disabled via OEM customization.
        /// </summary>
        public bool ForceDisableLanguageModelCache
        {
            get
            {
                // Both checks are needed: a missing key counts as not disabled.
                return APEnvironment.Engine.OEMCustomization.HasValue("ProjectLanguageModelProvider", "DisableLanguageModelCache") &&
                  APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectLanguageModelProvider", "DisableLanguageModelCache");
            }
        }

        private OptionService() { }

        public static OptionService Instance { get; } = new OptionService();
    }
}

/*
 * Filter names for the navigator; each value is spelled exactly like its constant's name, so
 * either form names the same filter.
 */
namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
    internal static class FilterStrings
    {
        public const string All = "All";
        public const string HMIVisualizations = "HMIVisualizations";
        public const string HMIDatasources = "HMIDatasources";
        public const string HMIFeatures = "HMIFeatures";
        public const string HMIProgramming = "HMIProgramming";
    }
}

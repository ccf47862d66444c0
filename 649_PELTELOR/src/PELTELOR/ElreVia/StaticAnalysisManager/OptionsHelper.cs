/*
 * Maps static analysis settings onto a per-user option key tree and copies the stored values into
 * rule, naming convention and metric objects. Every key accessor builds its path from the user
 * root with CreateSubKey on each access, so the root and its Rules, NamingConventions and Metrics
 * branches exist before anything is read or written, while ClearAll deletes the whole root branch.
 * The Read methods open a subkey named after the item's Id or MetricGuid. When that subkey is
 * absent the item is reset; otherwise each typed value present overrides the item's current
 * setting, and then the item loads its own extra values from the same key.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    abstract class OptionsHelper
    {
        /// <summary>
        /// StaticAnalysisManager watches option events for a key with this name anywhere in a
        /// changed key's parent chain, so renaming it also changes what triggers a cache reset
        /// there.
        /// </summary>
        public static readonly string SUB_KEY_STATICANALYSIS_ROOT = "{29BD8D0C-3586-4548-BB48-497B9A01693F}";
        public static readonly string SUB_KEY_RULES = "Rules";
        public static readonly string SUB_KEY_NAMINGCONVENTIONS = "NamingConventions";
        public static readonly string SUB_KEY_METRICS = "Metrics";
        public static readonly string KEY_PERFORMSTATICANALYSIS = "PerformStaticAnalyse";
        public static readonly string KEY_ACITVE = "bActive";
        public static readonly string KEY_WARNING = "bWarning";
        public static readonly string KEY_PREFIX = "stPrefix";
        public static readonly string KEY_LOWERLIMIT = "stLowerLimit";
        public static readonly string KEY_UPPERLIMIT = "stUpperLimit";

        /// <summary>
        /// Deleting the root removes every stored rule, naming convention and metric setting at
        /// once; the next RootKey access recreates an empty branch.
        /// </summary>
        public static void ClearAll()
        {
            APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserKey).DeleteSubKey(SUB_KEY_STATICANALYSIS_ROOT);
        }

        private static IOptionKey RootKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserKey).CreateSubKey(SUB_KEY_STATICANALYSIS_ROOT);
            }
        }

        public static IOptionKey RulesKey
        {
            get
            {
                return RootKey.CreateSubKey(SUB_KEY_RULES);
            }
        }

        public static IOptionKey NamingConventionsKey
        {
            get
            {
                return RootKey.CreateSubKey(SUB_KEY_NAMINGCONVENTIONS);
            }
        }

        public static IOptionKey MetricsKey
        {
            get
            {
                return RootKey.CreateSubKey(SUB_KEY_METRICS);
            }
        }

        public static bool bPerformStaticAnalysis
        {
            get 
            {
                // Reads false when no bool value is stored, so a user with no stored setting has
                // analysis switched off.
                if (!RootKey.HasValue(KEY_PERFORMSTATICANALYSIS, typeof(bool)))
                    return false;
                return (bool)RootKey[KEY_PERFORMSTATICANALYSIS];
            }
            set 
            {
                RootKey[KEY_PERFORMSTATICANALYSIS] = value;
            }
        }

        public static void ReadRule(IStaticAnalysisRule rule)
        {
            // OpenSubKey is used here instead of CreateSubKey, so a null result tells apart a rule
            // with no stored settings from one that has them.
            IOptionKey ok = RulesKey.OpenSubKey(rule.Id.ToString());
            if (ok != null)
            {
                if (ok.HasValue(KEY_ACITVE, typeof(bool)))
                    rule.Active = (bool)ok[KEY_ACITVE];
                if (ok.HasValue(KEY_WARNING, typeof(bool)))
                    rule.Warning = (bool)ok[KEY_WARNING];
                // Runs after the shared flags are applied, so the rule reads its own settings from
                // the same key.
                rule.Load(ok);
            }
            else
                rule.Reset();
        }

        public static void ReadNamingConvention(INamingConvention convention)
        {
            IOptionKey ok = NamingConventionsKey.OpenSubKey(convention.Id.ToString());
            if (ok != null)
            {
                if (ok.HasValue(KEY_PREFIX, typeof(string)))
                {
                    convention.Prefix = (string)ok[KEY_PREFIX];
                }

                convention.Load(ok);
            }
            else
                convention.Prefix = string.Empty;
        }

        public static void ReadMetric(IStandardMetric metric)
        {
            IOptionKey ok = MetricsKey.OpenSubKey(metric.MetricGuid.ToString());
            if (ok != null)
            {
                if (ok.HasValue(KEY_ACITVE, typeof(bool)))
                    metric.Active = (bool)ok[KEY_ACITVE];

                // Limits are stored as strings and passed to the metric's setters unchanged.
                if (ok.HasValue(KEY_LOWERLIMIT, typeof(string)))
                    metric.SetLowerLimit((string)ok[KEY_LOWERLIMIT]);
                if (ok.HasValue(KEY_UPPERLIMIT, typeof(string)))
                    metric.SetUpperLimit((string)ok[KEY_UPPERLIMIT]);

                metric.Load(ok);
            }
            else
                metric.Reset();
        }

    }

    
}

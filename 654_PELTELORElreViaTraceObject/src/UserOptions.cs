using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The trace options kept for the user in the option storage (no part holds this class of the
    /// trace object; the visual elements' trace (663) keeps its own under the same key).
    /// </summary>
    internal static class UserOptions
    {
        /// <summary>The appearance new traces and diagrams start with; null when none is stored.</summary>
        internal static IAppearanceSettings DefaultAppearance
        {
            get
            {
                if (OptionKey.HasValue(TRACE_DEFAULTAPPEARANCE, typeof(IAppearanceSettings)))
                {
                    return (IAppearanceSettings)OptionKey[TRACE_DEFAULTAPPEARANCE];
                }
                return null;
            }
            set
            {
                OptionKey[TRACE_DEFAULTAPPEARANCE] = value;
            }
        }

        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
        }

        private static readonly string TRACE_DEFAULTAPPEARANCE = "DefaultAppearance";

        internal static readonly string SUB_KEY = "{B0BEB7B7-835C-492D-930B-F30C8CDDF0F7}";
    }

    /// <summary>
    /// The trace options kept per project: whether a trace written for versions without diagrams
    /// shows each variable in a diagram of its own.
    /// </summary>
    internal static class UserProjectOptions
    {
        internal static bool IsMultiChannel(System.Guid gdTraceObject)
        {
            string stValueName = gdTraceObject.ToString();
            return OptionKey.HasValue(stValueName, typeof(bool)) && (bool)OptionKey[stValueName];
        }

        internal static void SetMultiChannel(System.Guid gdTraceObject, bool bMultiChannel)
        {
            OptionKey[gdTraceObject.ToString()] = bMultiChannel;
        }

        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(UserOptions.SUB_KEY); }
        }
    }
}

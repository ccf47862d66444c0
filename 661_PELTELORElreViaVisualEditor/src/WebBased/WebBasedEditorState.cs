/*
 * Persists whether the web-based editor is active as a bool option in an application-level subkey;
 * reading yields false when the option is missing or not stored as a bool.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    internal static class WebBasedEditorState
    {
        private const string OptionName = "WebBasedEditorActive";

        internal static bool IsActive
        {
            get => OptionKey.HasValue(OptionName, typeof(bool)) && (bool)OptionKey[OptionName];
            set => OptionKey[OptionName] = value;
        }

        private static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.Application).CreateSubKey("{246001F4-279D-43AC-B241-948EB31120E1}");
    }
}

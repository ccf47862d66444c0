using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ELREVIA.LadderEditor.Controls;

namespace PELTELOR.ELREVIA.LadderEditor
{
    /// <summary>
    /// The ladder editor's page in the host's options dialog: its option control, kept in the user's options
    /// (OptionsHelper). Declared by no part; written from its caller (the control's option button opens the options
    /// dialog on this page by its guid) and the option control it creates.
    /// </summary>
    [TypeGuid("{5D1B8C2E-7A43-4F69-9E05-C3A2B4D6E871}")]
    public class OptionEditor : IOptionEditor
    {
        internal static Guid Guid => ((TypeGuidAttribute)Attribute.GetCustomAttribute(typeof(OptionEditor), typeof(TypeGuidAttribute))).Guid;

        public OptionRoot OptionRoot => OptionRoot.User;

        public string Name => Resource.OptionEditor_Name;

        public string Description => Resource.OptionEditor_Description;

        public Icon SmallIcon => Resource.LDOptions;

        public Icon LargeIcon => SmallIcon;

        public Control CreateControl() => new OptionControl();

        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            ((OptionControl)control).Save();
            return true;
        }
    }

    /// <summary>The online options the ladder editor reads: the display mode of monitored integers (0 signed, 1 unsigned, 2 hex).</summary>
    internal static class OnlineOptionsHelper
    {
        private const string DISPLAY_MODE = "DisplayMode";
        private const string SUB_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

        public static int DisplayMode
        {
            get { return OptionKey.HasValue(DISPLAY_MODE, typeof(int)) ? (int)OptionKey[DISPLAY_MODE] : 1; }
        }

        private static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUser).CreateSubKey(SUB_KEY);
    }

    /// <summary>The host's smart coding switches that the ladder editor reads (kept under the tools options).</summary>
    internal static class SmartCodingOptionsHelper
    {
        private const string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";
        private const string ENABLE_PRECOMCHECK = "EnablePrecomCheck";
        private const string ENABLE_INTELLISENSE_WITH_NAMESPACE = "EnableIntelliSenseWithNamespace";

        public static bool EnablePreCompileCheck => Get(ENABLE_PRECOMCHECK, true);

        /// <summary>Whether the input assistant offers names with their namespace.</summary>
        public static bool EnableIntelliSenseWithNamespace => Get(ENABLE_INTELLISENSE_WITH_NAMESPACE, false);

        private static bool Get(string name, bool defaultValue)
        {
            IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Tools).CreateSubKey(SUB_KEY);
            return key.HasValue(name, typeof(bool)) ? (bool)key[name] : defaultValue;
        }
    }
}

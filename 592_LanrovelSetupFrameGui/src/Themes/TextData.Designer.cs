namespace Lanrovel.Setup.Frame.Gui.Themes
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class TextData
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal TextData() { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new("Lanrovel.Setup.Frame.Gui.Themes.TextData", typeof(TextData).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string LogSetColor
        {
            get { return ResourceManager.GetString("LogSetColor", resourceCulture); }
        }

        internal static string LogSetColorFailed
        {
            get { return ResourceManager.GetString("LogSetColorFailed", resourceCulture); }
        }

        internal static string LogUsingTheme
        {
            get { return ResourceManager.GetString("LogUsingTheme", resourceCulture); }
        }
    }
}

// Written for the resources the compare parameter set code reads; no designer file came with them.
namespace Lanrovel.Gui.CompareParameterSet.Texts
{
    internal class Texts
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Gui.CompareParameterSet.Texts.Texts", typeof(Texts).Assembly);
                }

                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Address => ResourceManager.GetString("Address", Culture);

        internal static string DisplayCode => ResourceManager.GetString("DisplayCode", Culture);

        internal static string FactorySetting => ResourceManager.GetString("FactorySetting", Culture);

        internal static string Index => ResourceManager.GetString("Index", Culture);

        internal static string IndexCode => ResourceManager.GetString("IndexCode", Culture);

        internal static string Name => ResourceManager.GetString("Name", Culture);

        internal static string Reference => ResourceManager.GetString("Reference", Culture);

        internal static string ReferenceValue => ResourceManager.GetString("ReferenceValue", Culture);

        internal static string Subindex => ResourceManager.GetString("Subindex", Culture);

        internal static string SubIndexSubcode => ResourceManager.GetString("SubIndexSubcode", Culture);

        internal static string Unavailable => ResourceManager.GetString("Unavailable", Culture);

        internal static string Unit => ResourceManager.GetString("Unit", Culture);

        internal static string Value => ResourceManager.GetString("Value", Culture);

        internal static global::System.Drawing.Bitmap ic_warning4_16x16 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ic_warning4_16x16", Culture);
    }
}

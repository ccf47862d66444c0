// Written for the build: the part's resource class, which the first commit names but does not hold.
// Its names are the ones the pages read; the images are one blank placeholder and the text its own name.
namespace ParameterDialogs.Devicec500.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("ParameterDialogs.Devicec500.Properties.Resources", typeof(Resources).Assembly));
            }
        }

        private static System.Drawing.Bitmap Image(string name)
        {
            return (System.Drawing.Bitmap)ResourceManager.GetObject(name);
        }

        internal static System.Drawing.Bitmap RJ45_L_125x125 { get { return Image("RJ45_L_125x125"); } }

        internal static System.Drawing.Bitmap control_Index { get { return Image("control_Index"); } }

        internal static System.Drawing.Bitmap ic_error_16x16 { get { return Image("ic_error_16x16"); } }

        internal static System.Drawing.Bitmap ic_ethercat_logo_150x75 { get { return Image("ic_ethercat_logo_150x75"); } }

        internal static System.Drawing.Bitmap ic_info_16x16 { get { return Image("ic_info_16x16"); } }

        internal static string OnlineConnectionNecessary { get { return ResourceManager.GetString("OnlineConnectionNecessary"); } }
    }
}

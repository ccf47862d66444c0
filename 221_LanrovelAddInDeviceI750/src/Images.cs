namespace Lanrovel.AddIn.DeviceI750 {
    // Written for the build: the image the i750 diagnosis page's designer reads, which no part holds; a blank placeholder.
    internal class Images {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.AddIn.DeviceI750.Images", typeof(Images).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap message_warning_20x20 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("message_warning_20x20", Culture); }
        }
    }
}

// Written for the build: the strongly-typed class for Resource.resx, which the first commit names
// but does not hold. Only the members the compiled files call; no part holds the texts, so each
// string is its own name, and each image is one blank placeholder.
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection {
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap Loss_of_load_450x275 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Loss_of_load_450x275", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap message_warning_20x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_warning_20x20", resourceCulture);
            }
        }
    }
}

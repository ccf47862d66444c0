// Written for the build: the strongly-typed class for the quick stop pages' Resource.resx, which the
// first commit names but does not hold. Only the members the compiled files call; no part holds the
// texts, so each string is its own name, and each image is one blank placeholder.
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs {
    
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
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap quick_stop_ramp1_300x225 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("quick_stop_ramp1_300x225", resourceCulture);
            }
        }
        
        internal static string SetVelocity {
            get {
                return ResourceManager.GetString("SetVelocity", resourceCulture);
            }
        }
    }
}

// Written for the build: the strongly-typed class for Resource.resx, which the first commit names
// but does not hold. Only the members the compiled files call; no part holds the texts, so each
// string is its own name, and each image is one blank placeholder.
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput {
    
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
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.Resource", typeof(Resource).Assembly);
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
        
        internal static System.Drawing.Bitmap Assertion_Level_High__1__125x350 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Assertion_Level_High__1__125x350", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Assertion_Level_Low__0__125x350 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Assertion_Level_Low__0__125x350", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Digital_input_configuration_application_IO_475x350 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Digital_input_configuration_application_IO_475x350", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Digital_input_configuration_standard_IO_475x350 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Digital_input_configuration_standard_IO_475x350", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap encoder_1_50x25 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("encoder_1_50x25", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap encoder_2_50x50 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("encoder_2_50x50", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap message_warning_20x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_warning_20x20", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap x3_Encoder_1_125x175 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("x3_Encoder_1_125x175", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap x3_Encoder_2_125x175 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("x3_Encoder_2_125x175", resourceCulture);
            }
        }
    }
}

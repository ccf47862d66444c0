// Written for the build: the strongly-typed class for Resource.resx, which the first commit names
// but does not hold. Only the members the compiled files call; no part holds the texts, so each
// string is its own name, and each image is one blank placeholder.
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview {
    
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
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview.Resource", typeof(Resource).Assembly);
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
        
        internal static System.Drawing.Bitmap Actuating_Speed_Overview_1150x50 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Actuating_Speed_Overview_1150x50", resourceCulture);
            }
        }

        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }

        internal static string AvailableOnlyIfControllerInhibitIsSet {
            get {
                return ResourceManager.GetString("AvailableOnlyIfControllerInhibitIsSet", resourceCulture);
            }
        }

        internal static string InstallANewerToolVersionAndTryAgain {
            get {
                return ResourceManager.GetString("InstallANewerToolVersionAndTryAgain", resourceCulture);
            }
        }

        internal static string NotAvailableDueToMissingUserRights {
            get {
                return ResourceManager.GetString("NotAvailableDueToMissingUserRights", resourceCulture);
            }
        }

        internal static string NotAvailableInViewOnlyMode {
            get {
                return ResourceManager.GetString("NotAvailableInViewOnlyMode", resourceCulture);
            }
        }

        internal static string SignalFlow {
            get {
                return ResourceManager.GetString("SignalFlow", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap SignalFlowCiA6060Plus2_1925x550 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("SignalFlowCiA6060Plus2_1925x550", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap SignalFlowLanrovel6060_1_cabinet_1225x500 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("SignalFlowLanrovel6060_1_cabinet_1225x500", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap SignalFlowLanrovel6060_1_motec_1225x500 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("SignalFlowLanrovel6060_1_motec_1225x500", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap SignalFlowLanrovel6060_2_cabinet_1950x500 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("SignalFlowLanrovel6060_2_cabinet_1950x500", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap SignalFlowLanrovel6060_2_motec_1950x500 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("SignalFlowLanrovel6060_2_motec_1950x500", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Switch_2_off_50x75 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Switch_2_off_50x75", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Switch_2_on_50x75 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Switch_2_on_50x75", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Switch_2_unknown_50x75 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Switch_2_unknown_50x75", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Switch_2_unknown_50x75_160301 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Switch_2_unknown_50x75_160301", resourceCulture);
            }
        }

        internal static string ThisToolDoesNotSupportTheRequestedFunction {
            get {
                return ResourceManager.GetString("ThisToolDoesNotSupportTheRequestedFunction", resourceCulture);
            }
        }

        internal static string ThisToolDoesNotSupportTheRequestedFunctionWithType {
            get {
                return ResourceManager.GetString("ThisToolDoesNotSupportTheRequestedFunctionWithType", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap message_warning_20x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_warning_20x20", resourceCulture);
            }
        }
    }
}

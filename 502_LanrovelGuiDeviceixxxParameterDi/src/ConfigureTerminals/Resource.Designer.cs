// Written for the build: the strongly-typed class for Resource.resx of the terminal configuration
// assistant, which the first commit names but does not hold. Only the members the compiled files
// call; no part holds the texts, so each string is its own name, and each image is one blank
// placeholder.
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals {
    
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
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Resource", typeof(Resource).Assembly);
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

        internal static System.Drawing.Bitmap AppIO_X3_1_160x60 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("AppIO_X3_1_160x60", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap AppIO_X3_2_160x60 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("AppIO_X3_2_160x60", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap AppIO_X3_3_160x60 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("AppIO_X3_3_160x60", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap AppIO_X3_4_160x60 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("AppIO_X3_4_160x60", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap StdIO_X3_1_160x60 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("StdIO_X3_1_160x60", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap StdIO_X3_2_160x60 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("StdIO_X3_2_160x60", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ic_info_32x32 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ic_info_32x32", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap info {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("info", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap message_warning_40x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_warning_40x40", resourceCulture);
            }
        }

        internal static string ButtonIoddChange {
            get {
                return ResourceManager.GetString("ButtonIoddChange", resourceCulture);
            }
        }

        internal static string Completed {
            get {
                return ResourceManager.GetString("Completed", resourceCulture);
            }
        }

        internal static string CountOfAnalogInputsExceedsMaximum {
            get {
                return ResourceManager.GetString("CountOfAnalogInputsExceedsMaximum", resourceCulture);
            }
        }

        internal static string CountOfAnalogOutputsExceedsMaximum {
            get {
                return ResourceManager.GetString("CountOfAnalogOutputsExceedsMaximum", resourceCulture);
            }
        }

        internal static string CountOfBinaryInputsExceedsMaximum {
            get {
                return ResourceManager.GetString("CountOfBinaryInputsExceedsMaximum", resourceCulture);
            }
        }

        internal static string CountOfBinaryOutputsExceedsMaximum {
            get {
                return ResourceManager.GetString("CountOfBinaryOutputsExceedsMaximum", resourceCulture);
            }
        }

        internal static string DataTypeWithColon {
            get {
                return ResourceManager.GetString("DataTypeWithColon", resourceCulture);
            }
        }

        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        internal static string FactorySetting {
            get {
                return ResourceManager.GetString("FactorySetting", resourceCulture);
            }
        }

        internal static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }

        internal static string InputMappingEntriesExceedsMaximum {
            get {
                return ResourceManager.GetString("InputMappingEntriesExceedsMaximum", resourceCulture);
            }
        }

        internal static string InvalidValue {
            get {
                return ResourceManager.GetString("InvalidValue", resourceCulture);
            }
        }

        internal static string IoLinkDeviceAtTerminal {
            get {
                return ResourceManager.GetString("IoLinkDeviceAtTerminal", resourceCulture);
            }
        }

        internal static string MapFromParameter {
            get {
                return ResourceManager.GetString("MapFromParameter", resourceCulture);
            }
        }

        internal static string MapFromParameterX {
            get {
                return ResourceManager.GetString("MapFromParameterX", resourceCulture);
            }
        }

        internal static string MapToParameter {
            get {
                return ResourceManager.GetString("MapToParameter", resourceCulture);
            }
        }

        internal static string MapToParameterX {
            get {
                return ResourceManager.GetString("MapToParameterX", resourceCulture);
            }
        }

        internal static string MappingIsInvalidSelectIodd {
            get {
                return ResourceManager.GetString("MappingIsInvalidSelectIodd", resourceCulture);
            }
        }

        internal static string NotAllSignalsCanBeProcessed {
            get {
                return ResourceManager.GetString("NotAllSignalsCanBeProcessed", resourceCulture);
            }
        }

        internal static string NotSupported {
            get {
                return ResourceManager.GetString("NotSupported", resourceCulture);
            }
        }

        internal static string OutputMappingEntriesExceedsMaximum {
            get {
                return ResourceManager.GetString("OutputMappingEntriesExceedsMaximum", resourceCulture);
            }
        }

        internal static string ParametrizePdoSelectionForIolDeviceAtTerminal {
            get {
                return ResourceManager.GetString("ParametrizePdoSelectionForIolDeviceAtTerminal", resourceCulture);
            }
        }

        internal static string PleaseSelect {
            get {
                return ResourceManager.GetString("PleaseSelect", resourceCulture);
            }
        }

        internal static string Range {
            get {
                return ResourceManager.GetString("Range", resourceCulture);
            }
        }

        internal static string RawValue {
            get {
                return ResourceManager.GetString("RawValue", resourceCulture);
            }
        }

        internal static string RefreshingInternalData {
            get {
                return ResourceManager.GetString("RefreshingInternalData", resourceCulture);
            }
        }

        internal static string ReinitializationInfoText_CommonIolDevice {
            get {
                return ResourceManager.GetString("ReinitializationInfoText_CommonIolDevice", resourceCulture);
            }
        }

        internal static string ReinitializationInfoText_Ebox {
            get {
                return ResourceManager.GetString("ReinitializationInfoText_Ebox", resourceCulture);
            }
        }

        internal static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }

        internal static string Successful {
            get {
                return ResourceManager.GetString("Successful", resourceCulture);
            }
        }

        internal static string SuccessfullySaved {
            get {
                return ResourceManager.GetString("SuccessfullySaved", resourceCulture);
            }
        }

        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }

        internal static string UseAsAnalogSignal {
            get {
                return ResourceManager.GetString("UseAsAnalogSignal", resourceCulture);
            }
        }

        internal static string UseAsBinarySignal {
            get {
                return ResourceManager.GetString("UseAsBinarySignal", resourceCulture);
            }
        }

        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }

        internal static string SelectOrRemoveSignalUsages {
            get {
                return ResourceManager.GetString("SelectOrRemoveSignalUsages", resourceCulture);
            }
        }
    }
}

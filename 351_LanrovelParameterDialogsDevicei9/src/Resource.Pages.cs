/*
 * Exposes named texts and images from the assembly's resources as static read-only properties of
 * Resource, for the pages of this library to read. Each getter passes a fixed key literal to the
 * class's ResourceManager together with resourceCulture, and looks the value up again on every
 * read, so no value is held in this code. Texts come back through GetString, while images come
 * back through GetObject and a cast to System.Drawing.Bitmap. It is the literal in each getter,
 * not the property name, that chooses the entry, so the two are kept matching the .resx entry by
 * hand.
 */
namespace Lanrovel.ParameterDialogs.Devicei900 {
    // Written for the build: texts and images the pages read that no designer part of Resource holds; in
    // Resource.resx the texts' values are their own names, the images the blank placeholder.
    public partial class Resource {
        
        /// <summary>
        /// Internal, so only code in this assembly can read it, and static, so no Resource instance
        /// is needed; for example, Resource.DetailDiagnose.
        /// </summary>
        internal static string DetailDiagnose {
            get {
                // While resourceCulture is null, the manager uses the current thread's UI culture
                // and falls back to the neutral resources when that culture has no such entry; an
                // unknown key gives null, not an exception.
                return ResourceManager.GetString("DetailDiagnose", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key must match the entry exactly, letter case included, unless IgnoreCase is set on
        /// the manager; renaming this property leaves "DetailDiagnoseReadRow" as the key that is
        /// read, so rename both together.
        /// </summary>
        internal static string DetailDiagnoseReadRow {
            get {
                // If no resource set can be found at all, not even the neutral one, the call
                // throws MissingManifestResourceException instead of returning null.
                return ResourceManager.GetString("DetailDiagnoseReadRow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Images are typed as Bitmap here, while GetObject itself returns object, so every image
        /// getter needs its own cast.
        /// </summary>
        internal static System.Drawing.Bitmap AI2_force_50x60 {
            get {
                // A missing entry gives null, and the cast lets null through unchanged; an entry
                // stored as some other type makes the cast throw InvalidCastException when the
                // property is read, not at build time.
                return (System.Drawing.Bitmap)ResourceManager.GetObject("AI2_force_50x60", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap AI2_no_force_50x60 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("AI2_no_force_50x60", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Configuration_0_100__200x200 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Configuration_0_100__200x200", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Configuration_0_AIx_0__10V_200x200 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Configuration_0_AIx_0__10V_200x200", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Configuration_3_AIx__10__10V_200x200 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Configuration_3_AIx__10__10V_200x200", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Configuration_4_AIx_4__20mA_200x200 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Configuration_4_AIx_4__20mA_200x200", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Configuration_5_AIx_0__20mA_200x200 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Configuration_5_AIx_0__20mA_200x200", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Configuration__100_100__200x200 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Configuration__100_100__200x200", resourceCulture);
            }
        }
        
        /// <summary>
        /// The underscores in the key must sit where the property name has them; a literal that
        /// differs by one underscore reads a different entry or none, and the compiler cannot catch
        /// that.
        /// </summary>
        internal static System.Drawing.Bitmap Convert_A_to___70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Convert_A_to___70x40", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Convert_V_to___70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Convert_V_to___70x40", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Convert_to___70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Convert_to___70x40", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap fb_debounce_time_70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("fb_debounce_time_70x40", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap fb_no_function_70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("fb_no_function_70x40", resourceCulture);
            }
        }
        
        /// <summary>
        /// A page that reads this after the UI culture changes gets the new culture's text, but
        /// text already assigned to a control keeps the old value until it is read and set again.
        /// </summary>
        internal static string ToolTipBtnCalculate {
            get {
                return ResourceManager.GetString("ToolTipBtnCalculate", resourceCulture);
            }
        }
        
        internal static string ToolTipBtnSelectEncoder {
            get {
                return ResourceManager.GetString("ToolTipBtnSelectEncoder", resourceCulture);
            }
        }
        
        internal static string ToolTipButtonStartPPI {
            get {
                return ResourceManager.GetString("ToolTipButtonStartPPI", resourceCulture);
            }
        }
        
        internal static string ToolTipButtonExecuteCableCheck {
            get {
                return ResourceManager.GetString("ToolTipButtonExecuteCableCheck", resourceCulture);
            }
        }
        
        /// <summary>
        /// X4_0, X4_1 and X4_2 each read their own entry; nothing here picks one by index, so code
        /// that chooses among them by a number has to map that number to the property itself.
        /// </summary>
        internal static System.Drawing.Bitmap X4_0 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X4_0", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap X4_1 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X4_1", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap X4_2 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X4_2", resourceCulture);
            }
        }
        
        /// <summary>
        /// ResourceManager lookups may be made from any thread, so a page can read this getter
        /// without locking.
        /// </summary>
        internal static System.Drawing.Bitmap TTL_EncoderSubD15_175x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("TTL_EncoderSubD15_175x150", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap EnDat_2_x_SinCos_absolute_encoderSubD15_175x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("EnDat_2_x_SinCos_absolute_encoderSubD15_175x150", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap EnDat_2_2_absolute_encoderSubD15_175x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("EnDat_2_2_absolute_encoderSubD15_175x150", resourceCulture);
            }
        }
        
        /// <summary>
        /// A text read on its own; when a page joins it with another text such as
        /// ControllerMustBeInhibited, each part is looked up separately, and each can be null on
        /// its own.
        /// </summary>
        internal static string DisabledBecause {
            get {
                return ResourceManager.GetString("DisabledBecause", resourceCulture);
            }
        }
        
        internal static string ControllerMustBeInhibited {
            get {
                return ResourceManager.GetString("ControllerMustBeInhibited", resourceCulture);
            }
        }
        
        internal static string CurrentlyParameterizationCanNotBeDone {
            get {
                return ResourceManager.GetString("CurrentlyParameterizationCanNotBeDone", resourceCulture);
            }
        }
        
        internal static string AbortReasonIdentificationRunning {
            get {
                return ResourceManager.GetString("AbortReasonIdentificationRunning", resourceCulture);
            }
        }
        
        internal static string AbortReasonDriveStatus {
            get {
                return ResourceManager.GetString("AbortReasonDriveStatus", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Digital_frequency_out_SubD9_175x100 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Digital_frequency_out_SubD9_175x100", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Digital_frequency_in_SubD9_175x100 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Digital_frequency_in_SubD9_175x100", resourceCulture);
            }
        }
        
        internal static string SystembusDevices {
            get {
                return ResourceManager.GetString("SystembusDevices", resourceCulture);
            }
        }
        
        internal static string TaSpecific {
            get {
                return ResourceManager.GetString("TaSpecific", resourceCulture);
            }
        }
        
        /// <summary>
        /// These four profile texts have separate keys; a missing one gives null while the others
        /// still resolve.
        /// </summary>
        internal static string TaSpeedProfileProfileAcceleration {
            get {
                return ResourceManager.GetString("TaSpeedProfileProfileAcceleration", resourceCulture);
            }
        }
        
        internal static string TaSpeedProfileProfileDeceleration {
            get {
                return ResourceManager.GetString("TaSpeedProfileProfileDeceleration", resourceCulture);
            }
        }
        
        internal static string TaSpeedProfileProfileJerk {
            get {
                return ResourceManager.GetString("TaSpeedProfileProfileJerk", resourceCulture);
            }
        }
        
        internal static string TaSpeedProfileProfileVelocity {
            get {
                return ResourceManager.GetString("TaSpeedProfileProfileVelocity", resourceCulture);
            }
        }
        
        internal static string TaTpProfilesPositioningMode {
            get {
                return ResourceManager.GetString("TaTpProfilesPositioningMode", resourceCulture);
            }
        }
        
        internal static string ThisDevice {
            get {
                return ResourceManager.GetString("ThisDevice", resourceCulture);
            }
        }
        
        internal static string Timestamp {
            get {
                return ResourceManager.GetString("Timestamp", resourceCulture);
            }
        }
        
        internal static string Torque {
            get {
                return ResourceManager.GetString("Torque", resourceCulture);
            }
        }
        
        internal static string Unit {
            get {
                return ResourceManager.GetString("Unit", resourceCulture);
            }
        }
        
        internal static string ValueDiffersFactorySettings {
            get {
                return ResourceManager.GetString("ValueDiffersFactorySettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// A property named Error is allowed here, since inside Resource it only names this getter.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string DeltaConnection {
            get {
                return ResourceManager.GetString("DeltaConnection", resourceCulture);
            }
        }
        
        /// <summary>
        /// CompatibilityHint1 and CompatibilityHint2 are independent entries; adding a third hint
        /// needs a new resx entry and a new getter with the matching key.
        /// </summary>
        internal static string CompatibilityHint1 {
            get {
                return ResourceManager.GetString("CompatibilityHint1", resourceCulture);
            }
        }
        
        internal static string CompatibilityHint2 {
            get {
                return ResourceManager.GetString("CompatibilityHint2", resourceCulture);
            }
        }
    }
}

namespace Lanrovel.EASYStarter.Commands.Properties {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.EASYStarter.Commands.Properties.Resources", typeof(Resources).Assembly);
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

        /// <summary>
        ///   Looks up a localized string similar to Add device.
        /// </summary>
        internal static string AddDevice {
            get {
                return ResourceManager.GetString("AddDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add devices to the project.
        /// </summary>
        internal static string AddDeviceTooltip {
            get {
                return ResourceManager.GetString("AddDeviceTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Axis A.
        /// </summary>
        internal static string AxisA {
            get {
                return ResourceManager.GetString("AxisA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Axis A only.
        /// </summary>
        internal static string AxisAOnly {
            get {
                return ResourceManager.GetString("AxisAOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Axis B only.
        /// </summary>
        internal static string AxisBOnly {
            get {
                return ResourceManager.GetString("AxisBOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Both axes.
        /// </summary>
        internal static string BothAxes {
            get {
                return ResourceManager.GetString("BothAxes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to enable the controllers of the selected devices?.
        /// </summary>
        internal static string EnableMultipleController {
            get {
                return ResourceManager.GetString("EnableMultipleController", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to enable the controller of the selected device?.
        /// </summary>
        internal static string EnableSingleController {
            get {
                return ResourceManager.GetString("EnableSingleController", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An error occurred when resetting the fault at the device..
        /// </summary>
        internal static string ErrorOccursWhenResettingFaultAtTheDevice {
            get {
                return ResourceManager.GetString("ErrorOccursWhenResettingFaultAtTheDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The file path is too long..
        /// </summary>
        internal static string FilePathTooLong {
            get {
                return ResourceManager.GetString("FilePathTooLong", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to inhibit the controllers of the selected devices?.
        /// </summary>
        internal static string InhibitMultipleController {
            get {
                return ResourceManager.GetString("InhibitMultipleController", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to inhibit the controller of the selected device?.
        /// </summary>
        internal static string InhibitSingleController {
            get {
                return ResourceManager.GetString("InhibitSingleController", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to LorlaTix EASY Starter.
        /// </summary>
        internal static string LorlaTixEasyStarter {
            get {
                return ResourceManager.GetString("LorlaTixEasyStarter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        internal static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open devices from a folder.
        /// </summary>
        internal static string OpenTooltip {
            get {
                return ResourceManager.GetString("OpenTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 10 min.
        /// </summary>
        internal static string OpticalTracking10minText {
            get {
                return ResourceManager.GetString("OpticalTracking10minText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 10 s.
        /// </summary>
        internal static string OpticalTracking10secText {
            get {
                return ResourceManager.GetString("OpticalTracking10secText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 30 min.
        /// </summary>
        internal static string OpticalTracking30minText {
            get {
                return ResourceManager.GetString("OpticalTracking30minText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 5 min.
        /// </summary>
        internal static string OpticalTracking5minText {
            get {
                return ResourceManager.GetString("OpticalTracking5minText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 60 min.
        /// </summary>
        internal static string OpticalTracking60minText {
            get {
                return ResourceManager.GetString("OpticalTracking60minText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 60 s.
        /// </summary>
        internal static string OpticalTracking60secText {
            get {
                return ResourceManager.GetString("OpticalTracking60secText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Off.
        /// </summary>
        internal static string OpticalTrackingOffText {
            get {
                return ResourceManager.GetString("OpticalTrackingOffText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Optical tracking.
        /// </summary>
        internal static string OpticalTrackingText {
            get {
                return ResourceManager.GetString("OpticalTrackingText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Let the selected device blink for locating it.
        /// </summary>
        internal static string OpticalTrackingTooltip {
            get {
                return ResourceManager.GetString("OpticalTrackingTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        internal static string RemoveToolTip {
            get {
                return ResourceManager.GetString("RemoveToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The online devices cannot be removed while the online device list is fixed..
        /// </summary>
        internal static string RemoveToolTipFixOnlineDeviceList {
            get {
                return ResourceManager.GetString("RemoveToolTipFixOnlineDeviceList", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The folder could not be renamed..
        /// </summary>
        internal static string RenameError {
            get {
                return ResourceManager.GetString("RenameError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reset device.
        /// </summary>
        internal static string ResetDevice {
            get {
                return ResourceManager.GetString("ResetDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reset the selected device.
        /// </summary>
        internal static string ResetDeviceTooltip {
            get {
                return ResourceManager.GetString("ResetDeviceTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reset fault.
        /// </summary>
        internal static string ResetFault {
            get {
                return ResourceManager.GetString("ResetFault", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reset the fault in the selected device.
        /// </summary>
        internal static string ResetFaultInDevice {
            get {
                return ResourceManager.GetString("ResetFaultInDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start.
        /// </summary>
        internal static string Run {
            get {
                return ResourceManager.GetString("Run", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start the application of the selected devices.
        /// </summary>
        internal static string RunTooltip {
            get {
                return ResourceManager.GetString("RunTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save as.
        /// </summary>
        internal static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to save the changes?.
        /// </summary>
        internal static string SaveChangesText {
            get {
                return ResourceManager.GetString("SaveChangesText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save copy as.
        /// </summary>
        internal static string SaveCopyAs {
            get {
                return ResourceManager.GetString("SaveCopyAs", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save copy as.
        /// </summary>
        internal static string SaveCopyAsTitle {
            get {
                return ResourceManager.GetString("SaveCopyAsTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Both axes of a double axis device have to be saved together..
        /// </summary>
        internal static string SaveDoubleAxes {
            get {
                return ResourceManager.GetString("SaveDoubleAxes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save parameter set.
        /// </summary>
        internal static string SaveParameterset {
            get {
                return ResourceManager.GetString("SaveParameterset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected device does not support saving the parameter set.
        /// </summary>
        internal static string SaveParametersetNotSupportedTooltip {
            get {
                return ResourceManager.GetString("SaveParametersetNotSupportedTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save the parameter set in the device.
        /// </summary>
        internal static string SaveParametersetTooltip {
            get {
                return ResourceManager.GetString("SaveParametersetTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save the selected devices.
        /// </summary>
        internal static string SaveTooltip {
            get {
                return ResourceManager.GetString("SaveTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please select an empty folder..
        /// </summary>
        internal static string SelectEmptyFolder {
            get {
                return ResourceManager.GetString("SelectEmptyFolder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select folder.
        /// </summary>
        internal static string SelectFolder {
            get {
                return ResourceManager.GetString("SelectFolder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select folder.
        /// </summary>
        internal static string SelectFolderTitle {
            get {
                return ResourceManager.GetString("SelectFolderTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        internal static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open the settings.
        /// </summary>
        internal static string SettingsTooltip {
            get {
                return ResourceManager.GetString("SettingsTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to start the applications of the selected devices?.
        /// </summary>
        internal static string StartApplicationMultiple {
            get {
                return ResourceManager.GetString("StartApplicationMultiple", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to start the application of the selected device?.
        /// </summary>
        internal static string StartApplicationSingle {
            get {
                return ResourceManager.GetString("StartApplicationSingle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stop.
        /// </summary>
        internal static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to stop the applications of the selected devices?.
        /// </summary>
        internal static string StopApplicationMultiple {
            get {
                return ResourceManager.GetString("StopApplicationMultiple", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to stop the application of the selected device?.
        /// </summary>
        internal static string StopApplicationSingle {
            get {
                return ResourceManager.GetString("StopApplicationSingle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stop the application of the selected devices.
        /// </summary>
        internal static string StopTooltip {
            get {
                return ResourceManager.GetString("StopTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The target folder is not accessible..
        /// </summary>
        internal static string TargetFolderNotAccessable {
            get {
                return ResourceManager.GetString("TargetFolderNotAccessable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The target folder is not empty..
        /// </summary>
        internal static string TargetFolderNotEmpty {
            get {
                return ResourceManager.GetString("TargetFolderNotEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable controller.
        /// </summary>
        internal static string Title_EnableController {
            get {
                return ResourceManager.GetString("Title_EnableController", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inhibit controller.
        /// </summary>
        internal static string Title_InhibitController {
            get {
                return ResourceManager.GetString("Title_InhibitController", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start application.
        /// </summary>
        internal static string Title_StartApplication {
            get {
                return ResourceManager.GetString("Title_StartApplication", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stop application.
        /// </summary>
        internal static string Title_StopApplication {
            get {
                return ResourceManager.GetString("Title_StopApplication", resourceCulture);
            }
        }
    }
}

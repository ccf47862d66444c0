namespace Lanrovel.ApplicationLoader.Resources
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Texts
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Texts()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.ApplicationLoader.Resources.Texts", typeof(Texts).Assembly);
                }

                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Icon L_force_Loader => (global::System.Drawing.Icon)ResourceManager.GetObject("L_force_Loader", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Authentication failed.
        /// </summary>
        internal static string AuthenticationFailed => ResourceManager.GetString("AuthenticationFailed", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Please check the PROFINET device name of the device..
        /// </summary>
        internal static string CheckProfinetName => ResourceManager.GetString("CheckProfinetName", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The communication parameters were not loaded..
        /// </summary>
        internal static string CommunicationParametersNotLoaded => ResourceManager.GetString("CommunicationParametersNotLoaded", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The check of the device application is disabled..
        /// </summary>
        internal static string DeviceApplicationCheckIsDisabled => ResourceManager.GetString("DeviceApplicationCheckIsDisabled", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The device is being restarted..
        /// </summary>
        internal static string DeviceRebootStartedText => ResourceManager.GetString("DeviceRebootStartedText", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The device is locked by another master..
        /// </summary>
        internal static string DeviceToData_Check4000 => ResourceManager.GetString("DeviceToData_Check4000", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string Error => ResourceManager.GetString("Error", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The controller is inhibited..
        /// </summary>
        internal static string Error_DisableController => ResourceManager.GetString("Error_DisableController", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to No connection to the server.
        /// </summary>
        internal static string Error_No_Server_Connection => ResourceManager.GetString("Error_No_Server_Connection", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The device could not be identified.
        /// </summary>
        internal static string Error_Server_Not_Identified => ResourceManager.GetString("Error_Server_Not_Identified", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The server is occupied.
        /// </summary>
        internal static string Error_Server_Occupied => ResourceManager.GetString("Error_Server_Occupied", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Unknown error.
        /// </summary>
        internal static string Error_Unknown => ResourceManager.GetString("Error_Unknown", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The parameter set was saved in the device..
        /// </summary>
        internal static string Info_0040 => ResourceManager.GetString("Info_0040", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The application was downloaded successfully..
        /// </summary>
        internal static string Info_ApplicationDownload_Success => ResourceManager.GetString("Info_ApplicationDownload_Success", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The application is running..
        /// </summary>
        internal static string Info_ApplicationRunning => ResourceManager.GetString("Info_ApplicationRunning", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The application is stopped..
        /// </summary>
        internal static string Info_ApplicationStopped => ResourceManager.GetString("Info_ApplicationStopped", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The controller is inhibited..
        /// </summary>
        internal static string Info_ControllerInhibitSet => ResourceManager.GetString("Info_ControllerInhibitSet", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The curve data was downloaded successfully..
        /// </summary>
        internal static string Info_CurveDataDownload_Success => ResourceManager.GetString("Info_CurveDataDownload_Success", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The parameters were downloaded successfully..
        /// </summary>
        internal static string Info_ParameterDownload_Success => ResourceManager.GetString("Info_ParameterDownload_Success", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The parameter set was saved..
        /// </summary>
        internal static string Info_ParameterSet_Saved => ResourceManager.GetString("Info_ParameterSet_Saved", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The program was downloaded successfully..
        /// </summary>
        internal static string Info_ProgramDownload_Success => ResourceManager.GetString("Info_ProgramDownload_Success", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The installation is damaged. Please install the program again..
        /// </summary>
        internal static string InstallationDamaged => ResourceManager.GetString("InstallationDamaged", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Invalid value of parameter {0}: {1}.
        /// </summary>
        internal static string InvalidParameterValue => ResourceManager.GetString("InvalidParameterValue", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Application Loader.
        /// </summary>
        internal static string Main_Title => ResourceManager.GetString("Main_Title", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to More than one device was found..
        /// </summary>
        internal static string MoreThanOneDeviceFound => ResourceManager.GetString("MoreThanOneDeviceFound", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The motor and communication parameters were not loaded..
        /// </summary>
        internal static string MotorAndCommunicationParametersNotLoaded => ResourceManager.GetString("MotorAndCommunicationParametersNotLoaded", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The motor parameters were not loaded..
        /// </summary>
        internal static string MotorParametersNotLoaded => ResourceManager.GetString("MotorParametersNotLoaded", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to No device found.
        /// </summary>
        internal static string NoDeviceFound => ResourceManager.GetString("NoDeviceFound", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The safety data must be activated in the device..
        /// </summary>
        internal static string SafeDataNeedsToBeActivated => ResourceManager.GetString("SafeDataNeedsToBeActivated", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The download of the safety data failed..
        /// </summary>
        internal static string SafeDataTransferFailed => ResourceManager.GetString("SafeDataTransferFailed", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The safety data was downloaded successfully..
        /// </summary>
        internal static string SafeDataTransferSuccess => ResourceManager.GetString("SafeDataTransferSuccess", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Unknown parameter {0}: {1}.
        /// </summary>
        internal static string UnkownParameterValue => ResourceManager.GetString("UnkownParameterValue", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Download.
        /// </summary>
        internal static string Wizard_Page_Download => ResourceManager.GetString("Wizard_Page_Download", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Select device.
        /// </summary>
        internal static string Wizard_Page_Select_device => ResourceManager.GetString("Wizard_Page_Select_device", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Select file.
        /// </summary>
        internal static string Wizard_Page_Select_file => ResourceManager.GetString("Wizard_Page_Select_file", resourceCulture);
    }
}

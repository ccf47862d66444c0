using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Lanrovel.Engineering.DeviceI500.Strategies.Properties
{
    /// <summary>
    /// A strongly-typed resource class for looking up localized strings; declared by no part,
    /// written with the names the i500 strategies read.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Gets the cached resource manager used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Lanrovel.Engineering.DeviceI500.Strategies.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for the resource lookups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Looks up a localized string similar to Deleting the logbook...
        /// </summary>
        internal static string DeleteLogbook
        {
            get { return ResourceManager.GetString("DeleteLogbook", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Deleting the PLC application...
        /// </summary>
        internal static string DeletePLCApplication
        {
            get { return ResourceManager.GetString("DeletePLCApplication", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Device application
        /// </summary>
        internal static string DeviceApplication
        {
            get { return ResourceManager.GetString("DeviceApplication", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The download would change the fieldbus of the device, which is not supported over this communication channel.
        /// </summary>
        internal static string DownloadWouldChangeFieldbusButNotSupportedForChannel
        {
            get { return ResourceManager.GetString("DownloadWouldChangeFieldbusButNotSupportedForChannel", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Enabling the controller...
        /// </summary>
        internal static string Enable
        {
            get { return ResourceManager.GetString("Enable", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Another user management command is in progress on the device.
        /// </summary>
        internal static string ErrorCommandInUse
        {
            get { return ResourceManager.GetString("ErrorCommandInUse", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The firmware version of the safety module could not be read.
        /// </summary>
        internal static string ErrorReadSafetyFirmwareVersion
        {
            get { return ResourceManager.GetString("ErrorReadSafetyFirmwareVersion", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The safety parameters need safety firmware version {0} or newer.
        /// </summary>
        internal static string ErrorSafetyParameterOptionInvalid
        {
            get { return ResourceManager.GetString("ErrorSafetyParameterOptionInvalid", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The device did not answer the command in time.
        /// </summary>
        internal static string ErrorTimeout
        {
            get { return ResourceManager.GetString("ErrorTimeout", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Invalid input.
        /// </summary>
        internal static string InvalidInput
        {
            get { return ResourceManager.GetString("InvalidInput", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Loading the factory setting...
        /// </summary>
        internal static string LoadFactorySetting
        {
            get { return ResourceManager.GetString("LoadFactorySetting", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Loading the factory setting without communication settings...
        /// </summary>
        internal static string LoadFactorySettingWithoutCommunication
        {
            get { return ResourceManager.GetString("LoadFactorySettingWithoutCommunication", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Loading the OEM parameter set...
        /// </summary>
        internal static string LoadOemParameterSet
        {
            get { return ResourceManager.GetString("LoadOemParameterSet", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Loading the saved parameter set...
        /// </summary>
        internal static string LoadSavedParameterSet
        {
            get { return ResourceManager.GetString("LoadSavedParameterSet", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Removing the write protection...
        /// </summary>
        internal static string RemoveProtection
        {
            get { return ResourceManager.GetString("RemoveProtection", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Saving the parameter set...
        /// </summary>
        internal static string SaveParameterSet
        {
            get { return ResourceManager.GetString("SaveParameterSet", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Inhibiting the controller...
        /// </summary>
        internal static string SetInhibit
        {
            get { return ResourceManager.GetString("SetInhibit", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Unknown error
        /// </summary>
        internal static string UnknownError
        {
            get { return ResourceManager.GetString("UnknownError", resourceCulture); }
        }
    }
}

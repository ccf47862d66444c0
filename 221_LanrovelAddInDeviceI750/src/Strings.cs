/*
 * Exposes the add-in's texts as static properties. Each property reads one named string through a
 * single resource manager, which is built from this assembly on first use. The Culture property
 * applies to every lookup.
 */
namespace Lanrovel.AddIn.DeviceI750 {
    // Written for the build: the i750 add-in's texts its diagnosis page reads, which no part holds. Strings.resx gives
    // them the i900 add-in's texts of the same names (009), the name itself where it has none.
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// When this is null, lookups use the current UI culture; once it is set, every property
        /// below reads that culture's texts.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property goes through this getter, so the manager is built on the first text read
        /// and then reused.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the name the resources are embedded under;
                    // otherwise lookups throw MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.AddIn.DeviceI750.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string CauseText {
            // Each read looks the name up again, so a changed Culture takes effect at once; a name
            // missing from the resources gives null.
            get { return ResourceManager.GetString("CauseText", Culture); }
        }

        internal static string FaultActive {
            get { return ResourceManager.GetString("FaultActive", Culture); }
        }

        internal static string FaultReactionActive {
            get { return ResourceManager.GetString("FaultReactionActive", Culture); }
        }

        internal static string NotReadyToSwitchOn {
            get { return ResourceManager.GetString("NotReadyToSwitchOn", Culture); }
        }

        internal static string OperationEnabled {
            get { return ResourceManager.GetString("OperationEnabled", Culture); }
        }

        internal static string QuickStopActive {
            get { return ResourceManager.GetString("QuickStopActive", Culture); }
        }

        internal static string ReadyToSwitchOn {
            get { return ResourceManager.GetString("ReadyToSwitchOn", Culture); }
        }

        internal static string RemediesText {
            get { return ResourceManager.GetString("RemediesText", Culture); }
        }

        internal static string ResponseText {
            get { return ResourceManager.GetString("ResponseText", Culture); }
        }

        internal static string SwitchOnDisabled {
            get { return ResourceManager.GetString("SwitchOnDisabled", Culture); }
        }

        internal static string SwitchedOn {
            get { return ResourceManager.GetString("SwitchedOn", Culture); }
        }

        internal static string Unknown {
            get { return ResourceManager.GetString("Unknown", Culture); }
        }

        internal static string UnknownEvent {
            get { return ResourceManager.GetString("UnknownEvent", Culture); }
        }

        /// <summary>
        /// The key string repeats the property name, ts prefix included, so renaming one without
        /// the other makes the lookup return null.
        /// </summary>
        internal static string tsCommunicationText {
            get { return ResourceManager.GetString("tsCommunicationText", Culture); }
        }

        internal static string tsFieldBusText {
            get { return ResourceManager.GetString("tsFieldBusText", Culture); }
        }

        internal static string tsFieldBusToolTipText {
            get { return ResourceManager.GetString("tsFieldBusToolTipText", Culture); }
        }

        internal static string tsInfoText {
            get { return ResourceManager.GetString("tsInfoText", Culture); }
        }
    }
}

/*
 * Reads optional settings from the "ETHERCAT" section of the engine's OEM customization and
 * exposes each one as a static property. Every property goes through GetCustomizationValue, which
 * returns null when the key is absent or the lookup throws. The visibility flags default to true
 * unless a bool false is stored. The other bool flags default to false unless a bool true is
 * stored, and a value of any other type counts as absent. CreateAllPdoParameters and
 * PdoUploadButtonAlwaysActive read their key once and keep the result in static fields, while the
 * remaining properties query the customization on every access.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Ethercat
{
    public class EtherCATAdaption
    {
        /// <summary>
        /// Section name under which every key below is looked up.
        /// </summary>
        private const string ETHERCATSECTION = "ETHERCAT";
        private const string MESSAGESPERTASKVISIBLE = "MessagePerTaskVisible";
        private const string AUTORESTARTSLAVESVISIBLE = "AutoRestartSlavesVisible";
        private const string SLAVEOPTIONALVISIBLE = "SlaveOptionalVisible";
        private const string SLAVESTARTUPCHECKINGVISIBLE = "SlaveStartupCheckingVisible";
        private const string SLAVEDCCYCLICCONTROLVISIBLE = "SlaveDCCyclicControlVisible";
        private const string SLAVESTARTUPPARAMETERSLOGICVISIBLE = "SlaveStartupParametersLogicVisible";
        private const string SLAVESHOWONLINEMODE = "SlaveShowOnlineMode";
        private const string INCLUDEFILLBITSINENI = "IncludeFillBitsInENI";
        private const string SKIPFMMUCALCULATION = "SkipFMMUCalculation";
        private const string SUPPRESSCALLMODULARCHANGE = "SuppressCallModularChange";
        private const string SKIPTASKCYCLETIMECHECKS = "SkipTaskCycleTimeChecks";
        private const string CREATEALLPDOPARAMETERS = "CreateAllPdoParameters";
        private const string PDOUPLOADBUTTONALWAYSACTIVE = "PDOUploadButtonAlwaysActive";
        private const string DISABLEIDENTIFICATIONGROUP = "DisableIdentificationGroup";

        /// <summary>
        /// Noch nicht initalisiert
        /// </summary>
        private static bool _bCreateAllPdoParameters = false;

        /// <summary>
        /// Wert schon gelesen?
        /// </summary>
        private static bool _bCreateAllPdoParametersRead = false;

        /// <summary>
        /// Set on the first access to PdoUploadButtonAlwaysActive, so the key is read at most once,
        /// even when it is missing.
        /// </summary>
        private static bool _bPdoUploadButtonAlwaysActiveRead = false;

        /// <summary>
        /// Cached result of that single read; stays false when the key is missing or holds a
        /// non-bool value.
        /// </summary>
        private static bool _bPdoUploadButtonAlwaysActive = false;

        /// <summary>
        /// Meldungen nach Tasks aufgeteilt visible
        /// </summary>
        public static bool MessagePerTaskVisible
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(MESSAGESPERTASKVISIBLE);
                // Only a stored bool false hides the option. Null (key missing or lookup failed)
                // or a value of another type, for example the string "false", yields true, because
                // the first operand short-circuits before the cast is reached.
                return ((eval is bool) == false) || ((bool)eval == true); // Default : true
            }
        }

        /// <summary>
        /// "Restart slaves in OP" sichtbar ?
        /// </summary>
        public static bool AutoRestartSlavesVisible
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(AUTORESTARTSLAVESVISIBLE);
                return ((eval is bool) == false) || ((bool)eval == true); // default true
            }
        }

        /// <summary>
        /// Slave-Option optional sichtbar ?
        /// </summary>
        public static bool SlaveOptionalVisible
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(SLAVEOPTIONALVISIBLE);
                return ((eval is bool) == false) || ((bool)eval == true); // default true
            }
        }

        /// <summary>
        /// Slave-Checking attachment sichtbar ?
        /// </summary>
        public static bool SlaveStartupCheckingVisible
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(SLAVESTARTUPCHECKINGVISIBLE);
                return ((eval is bool) == false) || ((bool)eval == true); // default true
            }
        }

        /// <summary>
        /// DC cyclic control attachment sichtbar ?
        /// </summary>
        public static bool SlaveDCCyclicControlVisible
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(SLAVEDCCYCLICCONTROLVISIBLE);
                return ((eval is bool) == false) || ((bool)eval == true); // default true
            }
        }

        /// <summary>
        /// Online Mode zeigen?
        /// </summary>
        public static bool SlaveShowOnlineMode
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(SLAVESHOWONLINEMODE);
                return ((eval is bool) == false) || ((bool)eval == true); // default true
            }
        }

        /// <summary>
        /// Startup-Parameter Logik sichtbar ?
        /// </summary>
        public static bool SlaveStartupParametersLogicVisible
        {
            get
            {
                object eval = GetCustomizationValue(SLAVESTARTUPPARAMETERSLOGICVISIBLE);
                return ((eval is bool) == false) || ((bool)eval == true); // default true
            }
        }

        /// <summary>
        /// Create ENI fill bits for individual bits ?
        /// </summary>
        public static bool IncludeFillBitsInENI
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(INCLUDEFILLBITSINENI);
                // Opposite default to the visibility flags: the result is true only when a real
                // bool true is stored. The is-check guards the cast, so a non-bool value yields
                // false instead of throwing.
                return ((eval is bool) == true) && ((bool)eval == true); // default false
            }
        }

        public static bool SkipFMMUCalculation
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(SKIPFMMUCALCULATION);
                return ((eval is bool) == true) && ((bool)eval == true); // default false
            }
        }

        /// <summary>
        /// Returns the stored object only when it already has this type, and otherwise null, so
        /// callers must handle null as "nothing configured".
        /// </summary>
        public static DeviceEditorEthercat.SuppressCallModularChange SuppressCallModularChange
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(SUPPRESSCALLMODULARCHANGE);
                if (eval is DeviceEditorEthercat.SuppressCallModularChange)
                {
                    return (DeviceEditorEthercat.SuppressCallModularChange)eval;
                }
                return null; // default empty
            }
        }

        public static bool SkipTaskCycleTimeChecks
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(SKIPTASKCYCLETIMECHECKS);
                // Same false default: null, a non-bool value or a stored false all give false.
                return ((eval is bool) == true) && ((bool)eval == true);    // default false
            }
        }

        public static bool CreateAllPdoParameters
        {
            get
            {
                // The key is read on first access only, so a change to the customization later in
                // the process is not picked up.
                if (!_bCreateAllPdoParametersRead)
                {
                    // The flag is set before the read, so a missing key or a failed lookup is not
                    // retried and the field keeps its false default.
                    _bCreateAllPdoParametersRead = true;
                    object eval = EtherCATAdaption.GetCustomizationValue(CREATEALLPDOPARAMETERS);
                    if (eval is bool)
                    {
                        _bCreateAllPdoParameters = (bool)eval;
                    }
                }

                return _bCreateAllPdoParameters;
            }
        }

        /// <summary>
        /// Returns the raw value stored under ETHERCAT/stKey, or null when HasValue reports the key
        /// as absent; callers decide the type and the default.
        /// </summary>
        internal static object GetCustomizationValue(string stKey)
        {
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue(ETHERCATSECTION, stKey) == true)
                {
                    return APEnvironment.Engine.OEMCustomization.GetValue(ETHERCATSECTION, stKey);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the customization service are traced and swallowed, so callers
                // get the same null as for a missing key and fall back to their default.
                Trace.TraceError(ex.Message);
            }
            return null;
        }

        public static bool PdoUploadButtonAlwaysActive
        {
            get
            {
                // Same read-once caching as CreateAllPdoParameters; later calls return the stored
                // field without touching the customization.
                if (!_bPdoUploadButtonAlwaysActiveRead)
                {
                    _bPdoUploadButtonAlwaysActiveRead = true;
                    object eval = EtherCATAdaption.GetCustomizationValue(PDOUPLOADBUTTONALWAYSACTIVE);
                    if (eval is bool)
                    {
                        _bPdoUploadButtonAlwaysActive = (bool)eval;
                    }
                }

                return _bPdoUploadButtonAlwaysActive;
            }
        }

        public static bool DisableIdentificationGroup
        {
            get
            {
                object eval = EtherCATAdaption.GetCustomizationValue(DISABLEIDENTIFICATIONGROUP);
                // Default false, as with the other non-visibility flags.
                return ((eval is bool) == true) && ((bool)eval == true); // default false
            }
        }
    }
}

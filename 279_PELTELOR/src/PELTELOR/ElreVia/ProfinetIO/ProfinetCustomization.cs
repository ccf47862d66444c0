/*
 * Turns entries of the ProfinetIO section of the engine's OEM customization into feature switches.
 * Each property and the one method pass their key to GetCustomizationValue and use a stored bool
 * as it is. GetCustomizationValue yields null when the key is absent or the lookup throws. Any
 * value that is not a bool falls back to true, except for the symbolic-values check box, which
 * falls back to false. Whether runtime services are offered may also be decided per project and
 * object by a stored delegate.
 */
using System;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Reads vendor switches from the ProfinetIO section of the OEM customization; a missing or
    /// non-bool value falls back to the default given below.
    /// </summary>
    /// <summary>The customization's per-project decision whether the device's runtime services (scan, identify, record data) are offered.</summary>
    public delegate bool IsRuntimeServicesSupported(int nProjectHandle, Guid objectGuid);

    public static class ProfinetCustomization
    {
        /// <summary>
        /// Section name passed with every key to HasValue and GetValue; the key strings below must
        /// match the entry names in that section.
        /// </summary>
        public const string SECTION = "ProfinetIO";
        public const string IS_RTS_SERVICE_SUPPORTED = "IsRuntimeServicesSupported";
        public const string IS_STRUCTURED_IO_ENABLED = "IsStructuredIOEnabled";
        public const string IS_RDREC_CMD_ENABLED = "IsReadRecordDataCmdEnabled";
        public const string IS_WRREC_CMD_ENABLED = "IsWriteRecordDataCmdEnabled";
        public const string IS_SYMBOLIC_VALUES_VISIBLE = "IsSymbolicValuesCheckBoxVisible";
        public const string IS_VALIDATION_ENABLED = "IsValidationEnabled";
        public const string IS_ADAPT_CONFIG_ENABLED = "IsAdaptConfigEnabled";
        public const string IS_TOPOLOGY_CONFIGPANEL_VISIBLE = "IsTopologyConfigPanelVisible";

        public static bool IsRuntimeServicesSupported(int nProjectHandle, Guid objectGuid)
        {
            // One stored value is tested twice: a delegate takes precedence, and a plain bool is
            // used only when no delegate was stored.
            object o = GetCustomizationValue(IS_RTS_SERVICE_SUPPORTED);
            if (o is PELTELOR.ElreVia.ProfinetIO.IsRuntimeServicesSupported)
            {
                PELTELOR.ElreVia.ProfinetIO.IsRuntimeServicesSupported f = o as PELTELOR.ElreVia.ProfinetIO.IsRuntimeServicesSupported;
                if (f != null)
                {
                    try
                    {
                        // An exception thrown by the delegate is swallowed. A delegate is never a
                        // bool, so control then passes the bool test and reaches the final return,
                        // which gives true.
                        return f.Invoke(nProjectHandle, objectGuid);
                    }
                    catch
                    {
                    }
                }
            }

            if (o is bool)
            {
                return (bool)o;
            }

            // When neither a usable delegate nor a bool was stored, runtime services count as
            // supported.
            return true;
        }

        public static bool IsStructuredIOEnabled
        {
            get
            {
                object o = GetCustomizationValue(IS_STRUCTURED_IO_ENABLED);
                return (o is bool) ? (bool)o : true;
            }
        }
        public static bool IsReadCmdEnabled
        {
            get
            {
                object o = GetCustomizationValue(IS_RDREC_CMD_ENABLED);
                return (o is bool) ? (bool)o : true;

            }
        }
        public static bool IsWriteCmdEnabled
        {
            get
            {
                object o = GetCustomizationValue(IS_WRREC_CMD_ENABLED);
                return (o is bool) ? (bool)o : true;
            }
        }
        public static bool IsSymbolicValuesVisible
        {
            get
            {
                object o = GetCustomizationValue(IS_SYMBOLIC_VALUES_VISIBLE);
                // Unlike the other switches, this one defaults to false, so the check box stays
                // hidden unless the entry holds true.
                return o is bool && (bool)o;
            }
        }
        public static bool IsValidationEnabled
        {
            get
            {
                object o = GetCustomizationValue(IS_VALIDATION_ENABLED);
                return (o is bool) ? (bool)o : true;
            }
        }
        public static bool IsAdaptConfigEnabled
        {
            get
            {
                object o = GetCustomizationValue(IS_ADAPT_CONFIG_ENABLED);
                return (o is bool) ? (bool)o : true;
            }
        }
        public static bool IsTopologyConfigPanelVisible
        {
            get
            {
                object o = GetCustomizationValue(IS_TOPOLOGY_CONFIGPANEL_VISIBLE);
                return (o is bool) ? (bool)o : true;
            }
        }
        /// <summary>
        /// An absent key and any exception from HasValue or GetValue both yield null, which every
        /// caller in this class treats as "use the default".
        /// </summary>
        internal static object GetCustomizationValue(string stKey)
        {
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue(SECTION, stKey))
                {
                    return APEnvironment.Engine.OEMCustomization.GetValue(SECTION, stKey);
                }
            }
            catch
            {
            }
            return null;
        }
    }
}

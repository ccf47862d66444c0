/*
 * Shared helpers and fixed identifiers for the backplane-bus plugin. APEnvironment hands out
 * platform services held by one lazily built DependencyBag, so the first read of any of its
 * properties runs the injection for all of them. Common holds device, connector and parameter IDs
 * and slice type codes. It also has static helpers that map PLC base type names (BYTE, WORD, INT,
 * DINT, DWORD, REAL, LREAL) to .NET conversions, signedness, default limits and bit sizes. The
 * remaining helpers walk the project tree through the platform object manager to collect the
 * enabled slices of an IO container or to find an application below a PLC.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using System.Collections.Generic;
using PELTELOR.ElreVia.PlcLogicObject;
using System;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin
{
    public static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the bag once, on first use, even when several
        /// threads ask at the same time; each property below reads the Value of its provider on
        /// every call.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        public static PELTELOR.ElreVia.Core.Objects.IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static PELTELOR.ElreVia.Core.IEngine5 Engine => s_bag.Value.EngineProvider.Value;
        /// <summary>
        /// Unlike the other services this one is injected as optional, which
        /// AreAllReferencedPlugInsAvailable checks before the plugin hooks any events.
        /// </summary>
        public static Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value; 
        public static PELTELOR.ElreVia.Core.Online.IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;
        public static PELTELOR.ElreVia.Core.Messages.IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;
        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
    }

    public abstract class Common
    {
        /// <summary>
        /// These ints are static readonly rather than const, so other assemblies read their values
        /// at run time instead of copying them in at compile time. GetIoSlices recognises a slice
        /// by DEVICE_TYPE_ID_SLICE.
        /// </summary>
        public static readonly int DEVICE_TYPE_ID_CONTAINER = 33000;
        public static readonly int DEVICE_TYPE_ID_SLICE = 33001;

        public static readonly int CONNECTOR_ID_SLICE_CONTAINER = 33000;
        public static readonly int CONNECTOR_ID_SLICE = 33011;
        public static readonly int CONNECTOR_ID_FREE_ENCODER = 33025;

        public static readonly string SLICE_CONTAINER_ITF_NAME = "Lanrovel.IOSlice";
        public static readonly string SLICE_FREE_ENCODER = "Lanrovel.IOSlice.FreeEncoder";

        public const int PARAM_ID_GROUP_DEFINITION = 400090;
        public const int PARAM_ID_GROUP_TASK_NAMES = 400091;
        public const int PARAM_ID_GROUP_SLICE_STATE_1_32 = 400092;
        public const int PARAM_ID_GROUP_SLICE_STATE_33_64 = 400093;
        public const int PARAM_ID_GROUP_RESET_ERROR = 400095;

        /// <summary>
        /// The upper bound on groups matches the three per-group task-name IDs,
        /// PARAM_ID_GROUP1_TASK_NAME to PARAM_ID_GROUP3_TASK_NAME.
        /// </summary>
        public static readonly int MAX_COUNT_GROUPS = 3;

        public const int PARAM_ID_COUNT_GROUPS = 400100;
        public const int PARAM_ID_TASK_APPLICATION_NAME = 400101;
        public const int PARAM_ID_GROUP1_TASK_NAME = 400102;
        public const int PARAM_ID_GROUP2_TASK_NAME = 400103;
        public const int PARAM_ID_GROUP3_TASK_NAME = 400104;

        /// <summary>
        /// Slice type codes are held as strings, one per type from "0" to "9", so they must be
        /// compared as text, not as numbers.
        /// </summary>
        public const string SLICE_TYPE_ENUM_VALUE_DIGITAL_INPUT = "0";
        public const string SLICE_TYPE_ENUM_VALUE_DIGITAL_OUTPUT = "1";
        public const string SLICE_TYPE_ENUM_VALUE_ANALOG_INPUT = "2";
        public const string SLICE_TYPE_ENUM_VALUE_ANALOG_OUTPUT = "3";
        public const string SLICE_TYPE_ENUM_VALUE_COUNTER = "4";
        public const string SLICE_TYPE_ENUM_VALUE_SSI = "5";
        public const string SLICE_TYPE_ENUM_VALUE_PWM = "6";
        public const string SLICE_TYPE_ENUM_VALUE_ETS_INPUT = "7";
        public const string SLICE_TYPE_ENUM_VALUE_ETS_OUTPUT = "8";
        public const string SLICE_TYPE_ENUM_VALUE_RS232 = "9";

        /// <summary>
        /// These IDs are strings as well and do not follow the model order: S405 has a lower ID
        /// than S404.
        /// </summary>
        public const string SLICE_TYPE_ID_S404 = "1030";
        public const string SLICE_TYPE_ID_S405 = "1027";
        public const string SLICE_TYPE_ID_S502 = "1282";
        public const string SLICE_TYPE_ID_S503 = "1284";
        public const string SLICE_TYPE_ID_S600 = "2449";
        public const string SLICE_TYPE_ID_S601 = "2451";
        public const string SLICE_TYPE_ID_S602 = "2450";
        public const string SLICE_TYPE_ID_S603 = "2452";
        public const string SLICE_TYPE_ID_S640 = "3585";
        public const string SLICE_TYPE_ID_S650 = "3649";

        public const int MAX_INPUT_SIZE_OF_GROUP = 550;

        /// <summary>
        /// Creates a watch reference for the given parameter.
        /// </summary>
        /// <param name="param">Parameter to watch</param>
        /// <returns>The watch reference or <b>null</b> if the parameter cannot be watched.</returns>
        public static IOnlineVarRef CreateOnlineRef(IParameter param)
        {
            // The pattern match on the as-cast fails both when param does not implement
            // IDataElement2 and when it cannot be watched, so either case falls through to null.
            if (param != null)
                if ((param as IDataElement2) is IDataElement2 dataElement2 && dataElement2.CanWatch)
                    return dataElement2.CreateWatch();

            return null;
        }

        /// <summary>
        /// Maps a PLC base type to a .NET type: BYTE to byte, WORD to ushort, INT to short, DINT to
        /// int, DWORD to uint, LREAL to double and REAL to float. Out-of-range or unparsable input
        /// makes the Convert call throw and yields null; for example, ConvertTo("300", "BYTE")
        /// gives null.
        /// </summary>
        public static object ConvertTo(object value, string baseType)
        {
            try
            {
                switch (baseType)
                {
                    case "BYTE":
                        {
                            return Convert.ToByte(value);
                        }
                    case "WORD":
                        {
                            return Convert.ToUInt16(value);
                        }
                    case "INT":
                        {
                            return Convert.ToInt16(value);
                        }
                    case "DINT":
                        {
                            return Convert.ToInt32(value);
                        }
                    case "DWORD":
                        {
                            return Convert.ToUInt32(value);
                        }
                    case "LREAL":
                        {
                            return Convert.ToDouble(value);
                        }
                    case "REAL":
                        {
                            return Convert.ToSingle(value);
                        }
                }
            }
            catch
            {
                return null;
            }
            // Reached only for a base type the switch does not list, such as BIT, which comes back
            // unchanged.
            return value;
        }

        /// <summary>
        /// Only INT and DINT report true; every other name, listed or not, falls to false.
        /// </summary>
        public static bool IsSigned(string baseType)
        {
            switch (baseType)
            {
                case "BYTE":
                    {
                        return false;
                    }
                case "WORD":
                    {
                        return false;
                    }
                case "INT":
                    {
                        return true;
                    }
                case "DINT":
                    {
                        return true;
                    }
                case "DWORD":
                    {
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Writes the base type's range as text formatted with the current culture. An unlisted
        /// type such as BIT gets "0" to "0", which only the value 0 passes in IsValueWithinLimits.
        /// </summary>
        public static void GetDefaultMaxValuesOfBaseType(string baseType, out string minValue, out string maxValue)
        {
            switch (baseType)
            {
                case "BYTE":
                    {
                        minValue = Byte.MinValue.ToString();
                        maxValue = Byte.MaxValue.ToString();
                        return;
                    }
                case "WORD":
                    {
                        minValue = UInt16.MinValue.ToString();
                        maxValue = UInt16.MaxValue.ToString();
                        return;
                    }
                case "DINT":
                    {
                        minValue = Int32.MinValue.ToString();
                        maxValue = Int32.MaxValue.ToString();
                        return;
                    }
                case "REAL":
                    {
                        minValue = Single.MinValue.ToString();
                        maxValue = Single.MaxValue.ToString();
                        return;
                    }
                case "DWORD":
                    {
                        minValue = UInt32.MinValue.ToString();
                        maxValue = UInt32.MaxValue.ToString();
                        return;
                    }
                case "LREAL":
                    {
                        minValue = Single.MinValue.ToString();
                        maxValue = Single.MaxValue.ToString();
                        return;
                    }
                case "INT":
                    {
                        minValue = Int16.MinValue.ToString();
                        maxValue = Int16.MaxValue.ToString();
                        return;
                    }
                default:
                    {
                        minValue = "0";
                        maxValue = "0";
                        return;
                    }
            }
        }


        /// <summary>
        /// BIT is 1 bit wide, and any name not listed returns 0.
        /// </summary>
        public static int GetBitSizeOfBaseType(string baseType)
        {
            switch (baseType)
            {
                case "BIT":
                    {
                        return 1;
                    }
                case "BYTE":
                    {
                        return 8;
                    }
                case "WORD":
                    {
                        return 16;
                    }
                case "INT":
                    {
                        return 16;
                    }
                case "DINT":
                    {
                        return 32;
                    }
                case "DWORD":
                    {
                        return 32;
                    }
                case "LREAL":
                    {
                        return 64;
                    }
                case "REAL":
                    {
                        return 32;
                    }
                default:
                    {
                        return 0;
                    }
            }
        }

        public static bool IsValueWithinLimits(object value, string min, string max)
        {
            if (value == null)
                return false;
            bool rc = false;
            try
            {
                double dValue = Convert.ToDouble(value);
                if ((dValue >= Convert.ToDouble(min)) && (dValue <= Convert.ToDouble(max)))
                {
                    rc = true;
                }
            }
            catch (Exception)
            {
                
            }
            return rc;
        }

        /// <summary>
        /// The limits of the integer range editor: a non-integer lower limit is rounded down and a
        /// non-integer upper limit is rounded up; limits beyond the Int64 range (REAL) are held at
        /// its ends.
        /// </summary>
        public static void GetRangeEditorLimits(string min, string max, out long nMin, out long nMax)
        {
            // Nothing is caught here, so unparsable min or max text throws. For example, min
            // "-0.5" and max "2.1" give -1 and 3.
            double dMin = Math.Floor(Convert.ToDouble(min));
            double dMax = Math.Ceiling(Convert.ToDouble(max));
            // The clamp is needed because casting a double outside the long range to long has no
            // defined result in unchecked code. long.MaxValue as a double rounds up to 2^63, so >=
            // also catches that value.
            nMin = dMin <= long.MinValue ? long.MinValue : (long)dMin;
            nMax = dMax >= long.MaxValue ? long.MaxValue : (long)dMax;
        }

        /// <summary>
        /// Liefert alle gesteckten und nicht deaktivierten Slices.
        /// </summary>
        /// <param name="iOContainer">IOContainer, in dem sich die Slices befinden.</param>
        /// <returns></returns>
        public static List<IDeviceObject> GetIoSlices(IDeviceObject iOContainer)
        {
            // Visits each connector not in the Child role, each adapter on it and each module GUID
            // in turn, so the list follows that order. Modules of other device types and disabled
            // slices are left out.
            List<IDeviceObject> slices = new List<IDeviceObject>();
            foreach (IConnector connector in iOContainer.Connectors)
            {
                if (connector.ConnectorRole != ConnectorRole.Child)
                {
                    foreach (IAdapter adapter in connector.Adapters)
                    {
                        for (int i = 0; i < adapter.Modules.Length; i++)
                        {
                            // Reads through SystemInstances.ObjectMgr with the container's own
                            // project handle; the direct cast requires every module GUID to refer
                            // to a device object.
                            IDeviceObject slice = (IDeviceObject)PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(iOContainer.MetaObject.ProjectHandle, adapter.Modules[i]).Object;
                            if ((slice.DeviceIdentification.Type == DEVICE_TYPE_ID_SLICE) && !slice.Disable)
                            {
                                slices.Add(slice);
                            }
                        }
                    }
                }
            }
            return slices;
        }


        /// <summary>
        /// Ermittelt die IO-Update Application
        /// </summary>
        /// <param name="nProjectHandle">Handle of a project</param>
        /// <param name="plc">PLC device</param>
        /// <returns>IO-Update Application or <b>null</b> if none was found</returns>
        public static IApplicationObject GetIOUpdateApplication(int nProjectHandle, IDeviceObject plc)
        {
            // Searches in SubObjectGuids order and returns the first application below the first
            // PLC logic child that has one. A logic child without an application does not end the
            // search.
            foreach (Guid guidChild in plc.MetaObject.SubObjectGuids)
            {
                // All lookups use nProjectHandle, so it must be the project that holds plc.
                IMetaObject moChild = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, guidChild);
                if (moChild.Object is IPlcLogicObject)
                {
                    foreach (Guid guidAppl in moChild.SubObjectGuids)
                    {
                        IMetaObject moAPp = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, guidAppl);
                        if (moAPp.Object is IApplicationObject)
                        {
                            return (IApplicationObject)moAPp.Object;
                        }
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Only the utilities service is tested, since DependencyBag injects it as optional while
        /// the other providers are required.
        /// </summary>
        internal static bool AreAllReferencedPlugInsAvailable()
        {
            return (APEnvironment.LanrovelUtilities != null);
        }
    }

}

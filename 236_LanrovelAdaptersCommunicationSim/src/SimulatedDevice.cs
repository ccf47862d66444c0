/*
 * Simulates one device's parameter store on top of an LXD device description. Values live in a
 * dictionary keyed by ParameterId and guarded by one lock. Reads fill a missing or null value with
 * a default built from the description, pass it through the registered read handlers and store the
 * result. Writes are checked for data type, write access, limits and select list, then pass
 * through the write handlers before being stored. Element properties such as limits, display
 * factor and data type are looked up on the addressed sub-element first and then on the parent
 * element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation
{
    /// <summary>
    /// Each instance owns its value store and three registries: read handlers, write handlers and
    /// device threads. Only the value store is accessed under parameterValuesLockObject.
    /// </summary>
    public class SimulatedDevice
    {
        /// <summary>
        /// The arguments are stored as given. GetLxdCode enumerates moduleSlots whenever a code is
        /// missing from the main code list, so a null list makes that fallback throw.
        /// </summary>
        public SimulatedDevice(string id, LXDDevice lxdDevice, List<DeviceModuleSlot> moduleSlots)
        {
            this.tracing = SystemManager.GetTracing(this);
            this.Id = id;
            this.LxdDevice = lxdDevice;
            this.ModuleSlots = moduleSlots;
        }

        #region tracing
        private readonly ITracing tracing;
        #endregion

        #region properties
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// LXDDevice
        /// </summary>
        public LXDDevice LxdDevice { get; }

        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                // The packed-version formatting is used only when a software identification exists
                // and its EncodedType starts with "190". Otherwise the result is ProductRevision,
                // or null when the device or its identity is null.
                if (LxdDevice?.Identity?.LanrovelSoftwareIdentification != null && 
                    LxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType.StartsWith("190"))
                {
                    return GetVersionForInfoPanel(
                        LxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType,
                        LxdDevice.Identity.LanrovelSoftwareIdentification.TypedVersion);
                }

                return LxdDevice?.Identity?.ProductRevision;
            }
        }

        /// <summary>
        /// version must be non-null and define all four components, because Version.ToString(4)
        /// throws ArgumentException when Build or Revision is undefined.
        /// </summary>
        private static string GetVersionForInfoPanel(string encodedType, Version version)
        {
            var versionString = version.ToString(4);

            if (encodedType != null)
            {
                var splittedType = encodedType.Split('#');
                // Only an encoded type that splits into exactly three '#'-separated parts is
                // reformatted; any other shape falls through to the plain four-part string.
                if (3 == splittedType.Length)
                {
                    var svnRevision = (version.Minor & 0xFF00) >> 8;
                    var stringVersion = new Version(version.Major, svnRevision, version.Build, version.Revision);
                    var patchCount = version.Minor & 0xFF;

                    // The match is ordinal and case-sensitive. For "Neutral", the TAversion suffix
                    // with the patch count is added only when the patch count is above zero.
                    if (splittedType[2].Equals("Neutral"))
                    {
                        if (0 < patchCount)
                        {
                            return $"{stringVersion}, {Resources.TAversion} {patchCount:D}";
                        }

                        return stringVersion.ToString();
                    }

                    if (int.TryParse(splittedType[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var minorValue))
                    {
                        if (0 <= minorValue && 100 > minorValue)
                        {
                            return stringVersion.ToString();
                        }

                        return $"{stringVersion}, {Resources.TAversion} {patchCount:D}";
                    }
                }
            }

            // Reached for a null type, a type that does not split into three parts, or a third
            // part that is neither "Neutral" nor an integer. The Minor field is then shown
            // unpacked.
            return versionString;
        }

        /// <summary>
        /// ModuleSlots
        /// </summary>
        public List<DeviceModuleSlot> ModuleSlots { get; }

        /// <summary>
        /// Gets the LxdCode belonging to the ParameterId.
        /// </summary>
        public LXDCode GetLxdCode(CodeId codeId)
        {
            // Searches the device's own code list first, then each module slot in list order, and
            // the first hit wins. A slot's list is searched for the code minus the slot's Offset,
            // so code 5100 in a slot with offset 5000 is looked up as 100. Unlike GetLxdObject,
            // this returns null when nothing matches.
            this.tracing.EnterMethod(codeId);
            var lxdDevice = this.LxdDevice;
            if (lxdDevice == null)
            {
                throw new InvalidOperationException("No LXDDevice!");
            }
            var codeList = lxdDevice.CodeList;
            if (codeList == null)
            {
                throw new InvalidOperationException("No LXDCodeList!");
            }
            var lxdCode = codeList.GetCode(codeId.Code);
            if (lxdCode == null)
            {
                foreach (var deviceModuleSlot in this.ModuleSlots)
                {
                    lxdCode = deviceModuleSlot.Module.CodeList?.GetCode(codeId.Code - deviceModuleSlot.Offset);
                    if (lxdCode != null)
                    {
                        break;
                    }
                }
            }
            this.tracing.LeaveMethod(lxdCode);
            return lxdCode;
        }

        /// <summary>
        /// Gets the LxdObject belonging to the ParameterId.
        /// </summary>
        public LXDObject GetLxdObject(IndexId indexId)
        {
            this.tracing.EnterMethod(indexId);
            var lxdDevice = this.LxdDevice;
            if (lxdDevice == null)
            {
                throw new InvalidOperationException("No LXDDevice!");
            }
            var objectList = lxdDevice.ObjectList;
            if (objectList == null)
            {
                throw new InvalidOperationException("No LXDObjectList!");
            }
            // Objects have no module-slot fallback, and a missing object throws instead of
            // returning null. Every caller can therefore rely on a non-null result.
            var lxdObject = objectList.GetObject(indexId.Index);
            if (lxdObject == null)
            {
                throw new InvalidOperationException("Parameter not found!");
            }
            this.tracing.LeaveMethod(lxdObject);
            return lxdObject;
        }

        /// <summary>
        /// Gets the subelement belonging to the sub.
        /// </summary>
        private LXDElement GetLxdSubElement(LXDElement lxdParameterElement, int sub)
        {
            // Resolves the sub-element used by all the property lookups below. Simple elements and
            // elements that are neither codes nor objects give null, which makes callers fall back
            // to the parent element.
            this.tracing.EnterMethod(lxdParameterElement, sub);
            if (lxdParameterElement is LXDCode lxdParameterCode)
            {
                if (lxdParameterCode.IsSimpleCode)
                {
                    return null;
                }
                if (lxdParameterCode.IsArrayCode)
                {
                    return lxdParameterCode.GetArraySubCode(sub);
                }
                if (lxdParameterCode.IsRecordCode)
                {
                    return lxdParameterCode.GetRecordSubCode(sub);
                }
            }
            if (lxdParameterElement is LXDObject lxdParameterObject)
            {
                if (lxdParameterObject.IsSimpleObject)
                {
                    return null;
                }
                if (lxdParameterObject.IsArrayObject)
                {
                    return lxdParameterObject.GetArraySubObject(sub);
                }
                if (lxdParameterObject.IsRecordObject)
                {
                    for (var i = 0; i < lxdParameterObject.SubObjectRecord.ChildCount; i++)
                    {
                        var child = lxdParameterObject.SubObjectRecord.GetChild(i);
                        // Record children are matched on their "SubIndex" attribute as exact text
                        // against sub formatted with the invariant culture. An attribute written
                        // "05" therefore does not match sub 5. The first matching child wins.
                        if (child.GetAttributeValue("SubIndex") == sub.ToString(CultureInfo.InvariantCulture))
                        {
                            return child;
                        }
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Limits are kept in display units. Each bound is converted with GetValueAsDeviceValue
        /// before comparing, and both bounds are inclusive. With no limits resolved, every value
        /// passes.
        /// </summary>
        private void CheckLimits(LXDElement lxdParameterElement, int sub, object value)
        {
            this.tracing.EnterMethod(lxdParameterElement, sub, value);
            var lxdLimits = GetLimits(lxdParameterElement, sub);
            if (lxdLimits == null)
            {
                this.tracing.LeaveMethod();
                return;
            }
            // A boxed double or float is compared as floating point. All other values go down the
            // Int64 path.
            if (value is double || value is float)
            {
                var doubleValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                var lowLimit = double.Parse(GetValueAsDeviceValue(lxdParameterElement, sub, lxdLimits.LowLimit), CultureInfo.InvariantCulture);
                var highLimit = double.Parse(GetValueAsDeviceValue(lxdParameterElement, sub, lxdLimits.HighLimit), CultureInfo.InvariantCulture);
                if (doubleValue < lowLimit) throw new InvalidOperationException("Value below LowLimit!");
                if (doubleValue > highLimit) throw new InvalidOperationException("Value above HighLimit!");
            }
            else
            {
                // A ulong above long.MaxValue makes Convert.ToInt64 throw OverflowException before
                // either bound is compared. Integer bounds parse cleanly because
                // GetValueAsDeviceValue rounds non-float types to whole numbers.
                var longValue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                var lowLimit = long.Parse(GetValueAsDeviceValue(lxdParameterElement, sub, lxdLimits.LowLimit), CultureInfo.InvariantCulture);
                var highLimit = long.Parse(GetValueAsDeviceValue(lxdParameterElement, sub, lxdLimits.HighLimit), CultureInfo.InvariantCulture);
                if (longValue < lowLimit) throw new InvalidOperationException("Value below LowLimit!");
                if (longValue > highLimit) throw new InvalidOperationException("Value above HighLimit!");
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// The value must equal one select text's value after that value is converted to device
        /// units. With no select list, anything passes. A select list with no entries rejects every
        /// value.
        /// </summary>
        private void CheckSelectList(LXDElement lxdParameterElement, int sub, object value)
        {
            var lxdSelectList = GetSelectList(lxdParameterElement, sub);
            if (lxdSelectList == null)
            {
                return;
            }
            var longValue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
            foreach (LXDSelectText lxdSelectText in lxdSelectList.SelectTexts)
            {
                var selectTextValue = long.Parse(GetValueAsDeviceValue(lxdParameterElement, sub, lxdSelectText.Value), CultureInfo.InvariantCulture);
                if (longValue == selectTextValue)
                {
                    return;
                }
            }
            throw new InvalidOperationException("Value not in SelectList!");
        }

        /// <summary>
        /// Converts a value written in the description's display units to the device's raw units.
        /// The text is returned unchanged when it is null or empty, when no display factor exists,
        /// or when the data type is missing or contains "STRING". Numbers are parsed and written
        /// back with LXD.NUMERICFORMATPROVIDER, so the result can be parsed again by the callers.
        /// </summary>
        private string GetValueAsDeviceValue(LXDElement lxdParameterElement, int sub, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var lxdDisplayFactor = GetDisplayFactor(lxdParameterElement, sub);
            if (lxdDisplayFactor == null)
            {
                return value;
            }

            var lxdDataType = GetDataType(lxdParameterElement, sub);
            if (lxdDataType == null || lxdDataType.Value.ToUpperInvariant().Contains("STRING"))
            {
                return value;
            }

            var sourceValue = double.Parse(value, LXD.NUMERICFORMATPROVIDER);
            var numerator = double.Parse(lxdDisplayFactor.Numerator, LXD.NUMERICFORMATPROVIDER);
            var denominator = double.Parse(lxdDisplayFactor.Denominator, LXD.NUMERICFORMATPROVIDER);

            var resultValue = EvaluateDisplayFactor(sourceValue, numerator, denominator);

            if (lxdDataType.Value.ToUpperInvariant().Contains("FLOAT_32") ||
                lxdDataType.Value.ToUpperInvariant().Contains("FLOAT_64"))
            {
                // "R" keeps enough digits for the double to parse back to the same value, so float
                // limits and defaults keep their fraction exactly.
                return resultValue.ToString("R", LXD.NUMERICFORMATPROVIDER);
            }

            // Midpoints go to the even neighbour, so 2.5 is written "2" and 3.5 is written "4".
            // The text has no fractional part, which long.Parse in CheckLimits and CheckSelectList
            // needs.
            return Math.Round(resultValue, 0).ToString(LXD.NUMERICFORMATPROVIDER);
        }

        private static double EvaluateDisplayFactor(double sourceValue, double numerator, double denominator)
        {
            // The device value is (denominator / numerator) * source. For example, numerator 10,
            // denominator 1 and source 25 give 2.5. Non-float types round this to a whole number
            // later, under banker's rounding; floats keep the fraction.
            var resultValue = (denominator / numerator) * sourceValue;
            // A zero numerator with a non-zero denominator and a non-zero source gives an
            // infinity, so the source is returned unscaled. Results that are NaN rather than
            // infinite are returned as they are.
            if (double.IsNegativeInfinity(resultValue) || double.IsPositiveInfinity(resultValue))
            {
                return sourceValue;
            }

            return resultValue;
        }

        /// <summary>
        /// Gets the Limits belonging to the subelement.
        /// </summary>
        private LXDLimits GetLimits(LXDElement lxdParameterElement, int sub)
        {
            // Uses the same two-step resolution as the select-list, display-factor, data-type and
            // attribute lookups below. The template element is resolved on the sub-element when
            // one exists, and the parent element is tried whenever that gives null.
            this.tracing.EnterMethod(lxdParameterElement, sub);
            LXDLimits lxdLimits = null;
            var lxdParameterSubElement = GetLxdSubElement(lxdParameterElement, sub);
            if (lxdParameterSubElement != null)
            {
                lxdLimits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxdParameterSubElement);
            }
            if (lxdLimits == null)
            {
                lxdLimits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxdParameterElement);
            }
            this.tracing.LeaveMethod(lxdLimits);
            return lxdLimits;
        }

        /// <summary>
        /// Gets the SelectList belonging to the subelement.
        /// </summary>
        private LXDSelectList GetSelectList(LXDElement lxdParameterElement, int sub)
        {
            this.tracing.EnterMethod(lxdParameterElement, sub);
            LXDSelectList lxdSelectList = null;
            var lxdParameterSubElement = GetLxdSubElement(lxdParameterElement, sub);
            if (lxdParameterSubElement != null)
            {
                lxdSelectList = LXDServiceProvider.ResolveTemplateElement<LXDSelectList>(lxdParameterSubElement);
            }
            if (lxdSelectList == null)
            {
                lxdSelectList = LXDServiceProvider.ResolveTemplateElement<LXDSelectList>(lxdParameterElement);
            }
            this.tracing.LeaveMethod(lxdSelectList);
            return lxdSelectList;
        }

        /// <summary>
        /// Gets the DisplayFactor belonging to the subelement.
        /// </summary>
        private LXDDisplayFactor GetDisplayFactor(LXDElement lxdParameterElement, int sub)
        {
            this.tracing.EnterMethod(lxdParameterElement, sub);
            LXDDisplayFactor lxdDisplayFactor = null;
            var lxdParameterSubElement = GetLxdSubElement(lxdParameterElement, sub);
            if (lxdParameterSubElement != null)
            {
                lxdDisplayFactor = LXDServiceProvider.ResolveTemplateElement<LXDDisplayFactor>(lxdParameterSubElement);
            }
            if (lxdDisplayFactor == null)
            {
                lxdDisplayFactor = LXDServiceProvider.ResolveTemplateElement<LXDDisplayFactor>(lxdParameterElement);
            }
            this.tracing.LeaveMethod(lxdDisplayFactor);
            return lxdDisplayFactor;
        }

        /// <summary>
        /// Gets the data type belonging to the subelement.
        /// </summary>
        public Type GetDeviceDataType(LXDElement lxdElement, int sub)
        {
            // Maps the upper-cased description type name to a CLR type. The names are distinct, so
            // at most one assignment fires. An unknown name, or no data type at all, gives null.
            // CheckValue then rejects every value, because a value's GetType() never equals null.
            this.tracing.EnterMethod(lxdElement, sub);
            Type dataType = null;
            LXDDataType lxdDeviceDataType = null;
            var lxdParameterSubElement = GetLxdSubElement(lxdElement, sub);
            if (lxdParameterSubElement != null)
            {
                lxdDeviceDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdParameterSubElement);
            }
            if (lxdDeviceDataType == null)
            {
                lxdDeviceDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdElement);
            }
            if (lxdDeviceDataType == null)
            {
                this.tracing.LeaveMethod(null);
                return null;
            }
            var dataTypeString = lxdDeviceDataType.Value.ToUpperInvariant();
            if (dataTypeString == "INT32VD") dataType = typeof(int);
            if (dataTypeString == "INT32VH") dataType = typeof(int);
            if (dataTypeString == "INT16VH") dataType = typeof(short);
            if (dataTypeString == "INT8VH") dataType = typeof(sbyte);
            if (dataTypeString == "UINT32VH") dataType = typeof(uint);
            if (dataTypeString == "UINT16VH") dataType = typeof(ushort);
            if (dataTypeString == "UINT8VH") dataType = typeof(byte);
            if (dataTypeString == "VSTRING") dataType = typeof(string);
            if (dataTypeString == "OSTRING") dataType = typeof(byte[]);
            if (dataTypeString == "UNSIGNED_64") dataType = typeof(ulong);
            if (dataTypeString == "UNSIGNED_32") dataType = typeof(uint);
            if (dataTypeString == "UNSIGNED_16") dataType = typeof(ushort);
            if (dataTypeString == "UNSIGNED_8") dataType = typeof(byte);
            if (dataTypeString == "INTEGER_64") dataType = typeof(long);
            if (dataTypeString == "INTEGER_32") dataType = typeof(int);
            if (dataTypeString == "INTEGER_16") dataType = typeof(short);
            if (dataTypeString == "INTEGER_8") dataType = typeof(sbyte);
            if (dataTypeString == "BITFIELD_8") dataType = typeof(byte);
            if (dataTypeString == "BITFIELD_16") dataType = typeof(ushort);
            if (dataTypeString == "BITFIELD_32") dataType = typeof(uint);
            if (dataTypeString == "BITFIELD_64") dataType = typeof(ulong);
            if (dataTypeString == "VISIBLE_STRING") dataType = typeof(string);
            if (dataTypeString == "OCTET_STRING") dataType = typeof(byte[]);
            if (dataTypeString == "FLOAT_32") dataType = typeof(float);
            if (dataTypeString == "FLOAT_64") dataType = typeof(double);
            if (dataTypeString == "DATE") dataType = typeof(DateTime);
            if (dataTypeString == "BOOLEAN") dataType = typeof(bool);
            this.tracing.LeaveMethod(dataType);
            return dataType;
        }

        /// <summary>
        /// Gets the default value belonging to this subelement.
        /// </summary>
        public string GetDeviceDefaultValue(LXDElement lxdElement, int sub)
        {
            // Produces the text form of a neutral default for the resolved data type, to be parsed
            // by LXDServiceProvider.ParseValueString. An unknown type name, or no data type, gives
            // null. GetDefaultValue uses it only for objects whose description gives no default.
            this.tracing.EnterMethod(lxdElement, sub);
            string defaultValue = null;
            LXDDataType lxdDeviceDataType = null;
            var lxdParameterSubElement = GetLxdSubElement(lxdElement, sub);
            if (lxdParameterSubElement != null)
            {
                lxdDeviceDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdParameterSubElement);
            }
            if (lxdDeviceDataType == null)
            {
                lxdDeviceDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdElement);
            }
            if (lxdDeviceDataType == null)
            {
                this.tracing.LeaveMethod(null);
                return null;
            }
            var deviceDataType = lxdDeviceDataType.Value.ToUpperInvariant();
            switch (deviceDataType)
            {
                case "INT32VD":
                case "INT32VH":
                case "INT16VH":
                case "UINT8VH":
                case "INT8VH":
                case "UINT32VH":
                case "UINT16VH":
                case "UNSIGNED_64":
                case "BITFIELD_64":
                case "UNSIGNED_32":
                case "BITFIELD_32":
                case "UNSIGNED_16":
                case "BITFIELD_16":
                case "UNSIGNED_8":
                case "BITFIELD_8":
                case "INTEGER_64":
                case "INTEGER_32":
                case "INTEGER_16":
                case "INTEGER_8":
                    defaultValue = "0";
                    break;
                case "OSTRING":
                case "VSTRING":
                case "VISIBLE_STRING":
                case "OCTET_STRING":
                    // Both the text and the octet string types default to an empty string here.
                    defaultValue = "";
                    break;
                case "FLOAT_32":
                case "FLOAT_64":
                    defaultValue = "0.0";
                    break;
                case "DATE":
                    defaultValue = "01.01.2000";
                    break;
                case "BOOLEAN":
                    defaultValue = "false";
                    break;
            }
            this.tracing.LeaveMethod(defaultValue);
            return defaultValue;
        }

        /// <summary>
        /// Gets the data type belonging to the subelement.
        /// </summary>
        private LXDDataType GetDataType(LXDElement lxdParameterElement, int sub)
        {
            this.tracing.EnterMethod(lxdParameterElement, sub);
            LXDDataType lxdDataType = null;
            var lxdParameterSubElement = GetLxdSubElement(lxdParameterElement, sub);
            if (lxdParameterSubElement != null)
            {
                lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdParameterSubElement);
            }
            if (lxdDataType == null)
            {
                lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdParameterElement);
            }
            this.tracing.LeaveMethod(lxdDataType);
            return lxdDataType;
        }

        /// <summary>
        /// Gets the attributes belonging to the subelement.
        /// </summary>
        private LXDCodeAttributes GetCodeAttributes(LXDElement lxdParameterElement, int sub)
        {
            this.tracing.EnterMethod(lxdParameterElement, sub);
            LXDCodeAttributes lxdCodeAttributes = null;
            var lxdParameterSubElement = GetLxdSubElement(lxdParameterElement, sub);
            if (lxdParameterSubElement != null)
            {
                lxdCodeAttributes = LXDServiceProvider.ResolveTemplateElement<LXDCodeAttributes>(lxdParameterSubElement);
            }
            if (lxdCodeAttributes == null)
            {
                lxdCodeAttributes = LXDServiceProvider.ResolveTemplateElement<LXDCodeAttributes>(lxdParameterElement);
            }
            this.tracing.LeaveMethod(lxdCodeAttributes);
            return lxdCodeAttributes;
        }

        /// <summary>
        /// Gets the attributes belonging to the subelement.
        /// </summary>
        private LXDObjectAttributes GetObjectAttributes(LXDElement lxdParameterElement, int sub)
        {
            this.tracing.EnterMethod(lxdParameterElement, sub);
            LXDObjectAttributes lxdObjectAttributes = null;
            var lxdParameterSubElement = GetLxdSubElement(lxdParameterElement, sub);
            if (lxdParameterSubElement != null)
            {
                lxdObjectAttributes = LXDServiceProvider.ResolveTemplateElement<LXDObjectAttributes>(lxdParameterSubElement);
            }
            if (lxdObjectAttributes == null)
            {
                lxdObjectAttributes = LXDServiceProvider.ResolveTemplateElement<LXDObjectAttributes>(lxdParameterElement);
            }
            this.tracing.LeaveMethod(lxdObjectAttributes);
            return lxdObjectAttributes;
        }
        #endregion

        #region parameter
        /// <summary>
        /// Guards parameterValues. ReadParameter, WriteParameter, GetParameterValue,
        /// SetParameterValue and StoredParameterValues all take this lock before touching the
        /// dictionary.
        /// </summary>
        private readonly object parameterValuesLockObject = new object();
        /// <summary>
        /// Entries appear lazily on the first read or get, or on any write or set. Null values can
        /// be stored through SetParameterValue or through a null default.
        /// </summary>
        private readonly Dictionary<ParameterId, object> parameterValues = new Dictionary<ParameterId, object>();

        /// <summary>
        /// Gets the internal stored parameter values.
        /// This is used to identify relevant parameter changes.
        /// </summary>
        internal Dictionary<ParameterId, object> StoredParameterValues
        {
            get
            {
                // Returns a snapshot copied under the lock, so later writes do not change it. The
                // copy is shallow: reference-type values are shared with the store.
                var result = new Dictionary<ParameterId, object>();
                lock (this.parameterValuesLockObject)
                {
                    foreach (var kvp in this.parameterValues)
                    {
                        result.Add(kvp.Key, kvp.Value);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Reads the specified parameter of the simulation from this device.
        /// </summary>
        public object ReadParameter(ParameterId parameterId)
        {
            // A missing or null stored value is replaced by the description default before the
            // read handlers run. The handlers' result is written back, so a change a handler makes
            // persists for later reads. Handlers run while the lock is held, so other threads wait
            // until the whole chain finishes.
            this.tracing.EnterMethod(parameterId);
            object value;
            lock (this.parameterValuesLockObject)
            {
                if (!this.parameterValues.TryGetValue(parameterId, out value) || (null == value))
                {
                    value = GetDefaultValue(parameterId);
                }
                value = CallReadHandler(parameterId, value);
                this.parameterValues[parameterId] = value;
            }
            this.tracing.LeaveMethod(value);
            return value;
        }

        /// <summary>
        /// Writes the specified parameter of the simulation to this device.
        /// </summary>
        public void WriteParameter(ParameterId parameterId, object value)
        {
            this.tracing.EnterMethod(parameterId, value);
            // Validation runs before the lock is taken. If CheckValue throws, the stored value
            // stays unchanged and no write handler runs. Otherwise the value produced by the
            // write-handler chain is stored, not the value passed in.
            CheckValue(parameterId, value);
            lock (this.parameterValuesLockObject)
            {
                this.parameterValues[parameterId] = CallWriteHandler(parameterId, value);
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets the current value of the specified parameter of the simulation without calling any handlers.
        /// </summary>
        public object GetParameterValue(ParameterId parameterId)
        {
            this.tracing.EnterMethod(parameterId);
            object value;
            lock (this.parameterValuesLockObject)
            {
                // Unlike ReadParameter, a stored null is returned as it is. A default is created
                // and stored only when the key is absent, and no handlers run.
                if (!this.parameterValues.TryGetValue(parameterId, out value))
                {
                    value = GetDefaultValue(parameterId);
                    this.parameterValues[parameterId] = value;
                }
            }
            this.tracing.LeaveMethod(value);
            return value;
        }

        /// <summary>
        /// Sets the specified parameter of the simulation to the specified value without calling any handlers.
        /// </summary>
        public void SetParameterValue(ParameterId parameterId, object value)
        {
            // Bypasses CheckValue and all handlers, so any type or null can be stored. A null
            // stored here is replaced by the default on the next ReadParameter.
            this.tracing.EnterMethod(parameterId, value);
            lock (this.parameterValuesLockObject)
            {
                this.parameterValues[parameterId] = value;
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Checks the given value.
        /// </summary>
        private void CheckValue(ParameterId parameterId, object value)
        {
            // GciItemId skips every check. The element is resolved from a CodeId or an IndexId.
            // For any other ParameterId type, or a code found in no code list, the value is
            // accepted without checks. value must be non-null once an element is resolved, because
            // GetType is called on it.
            if (parameterId == GciItemId) return;
            LXDElement lxdElement = null;
            var sub = 0;
            var codeId = parameterId as CodeId;
            if (codeId != null)
            {
                lxdElement = GetLxdCode(codeId);
                sub = codeId.SubCode;
            }
            var indexId = parameterId as IndexId;
            if (indexId != null)
            {
                lxdElement = GetLxdObject(indexId);
                sub = indexId.SubIndex;
            }

            if (lxdElement == null)
                return;

            var typeCheck = GetDeviceDataType(lxdElement, sub);
            // The type must match exactly, with no widening. For example, an int written to an
            // INTEGER_16 parameter is rejected; it has to be a short.
            if (value.GetType() != typeCheck) throw new InvalidOperationException("Invalid data type!");

            // Write access comes from code attributes for codes and object attributes for objects.
            // An element with no attributes resolved counts as writable.
            if (lxdElement is LXDCode)
            {
                var lxdCodeAttributes = GetCodeAttributes(lxdElement, sub);
                if (lxdCodeAttributes != null && !lxdCodeAttributes.AccessWrite)
                    throw new InvalidOperationException("Parameter not writable!");
            }

            if (lxdElement is LXDObject)
            {
                var lxdObjectAttributes = GetObjectAttributes(lxdElement, sub);
                if (lxdObjectAttributes != null && !lxdObjectAttributes.AccessWrite)
                    throw new InvalidOperationException("Parameter not writable!");
            }

            // The checks run in this order: type, access, limits, then select list. A value must
            // pass all four before any write handler sees it.
            CheckLimits(lxdElement, sub, value);
            CheckSelectList(lxdElement, sub, value);
        }

        /// <summary>
        /// Gets the default value belonging to the parameterId.
        /// </summary>
        private object GetDefaultValue(ParameterId parameterId)
        {
            // GciItemId defaults to an empty byte array without consulting the description. For a
            // code, the description default is converted to device units and parsed as the device
            // type. A code found nowhere gives null. A ParameterId that is neither a CodeId nor an
            // IndexId throws.
            if (parameterId == GciItemId) return Array.Empty<byte>();

            var codeId = parameterId as CodeId;
            if (codeId != null)
            {
                var lxdCode = GetLxdCode(codeId);
                if (lxdCode == null) return null;
                var defaultValue = LXDServiceProvider.GetDefaultValue(lxdCode, codeId.SubCode);
                defaultValue = GetValueAsDeviceValue(lxdCode, codeId.SubCode, defaultValue);
                return LXDServiceProvider.ParseValueString(GetDeviceDataType(lxdCode, codeId.SubCode), defaultValue);
            }

            var indexId = parameterId as IndexId;
            if (indexId != null)
            {
                var lxdObject = GetLxdObject(indexId);
                // Sub-index 0 of an array or record object yields the highest SubIndex among its
                // sub-objects as a byte, not the number of entries. Sub-objects 1, 2 and 4 give 4.
                // Convert.ToByte throws OverflowException when that index exceeds 255.
                if (indexId.SubIndex == 0 && lxdObject.IsArrayObject)
                {
                    var count = 0;
                    foreach (var lxdSingleArraySubObject in lxdObject.SubObjectArray.SubObjects)
                    {
                        if (lxdSingleArraySubObject.SubIndex > count)
                            count = lxdSingleArraySubObject.SubIndex;
                    }
                    return Convert.ToByte(count);
                }
                if (indexId.SubIndex == 0 && lxdObject.IsRecordObject)
                {
                    var count = 0;
                    foreach (var lxdSingleArraySubObject in lxdObject.SubObjectRecord.SubObjects)
                    {
                        if (lxdSingleArraySubObject.SubIndex > count)
                            count = lxdSingleArraySubObject.SubIndex;
                    }
                    return Convert.ToByte(count);
                }
                var defaultValue = LXDServiceProvider.GetDefaultValue(lxdObject, indexId.SubIndex);
                defaultValue = GetValueAsDeviceValue(lxdObject, indexId.SubIndex, defaultValue);
                var dataType = GetDeviceDataType(lxdObject, indexId.SubIndex);
                // Only objects fall back to GetDeviceDefaultValue when the description has no
                // default. A code with no default passes null on to ParseValueString.
                if (defaultValue == null)
                {
                    defaultValue = GetDeviceDefaultValue(lxdObject, indexId.SubIndex);
                }
                // A boolean object whose default text is "0" is rewritten to "false" before
                // parsing.
                if ((dataType == typeof(bool)) && (defaultValue == "0"))
                {
                    defaultValue = "false";
                }
                return LXDServiceProvider.ParseValueString(dataType, defaultValue);
            }

            throw new InvalidOperationException("Invalid ParameterId!");
        }
        #endregion

        #region readhandler
        /// <summary>
        /// Exposes the live list, not a copy, so changes to it change the chain that ReadParameter
        /// runs.
        /// </summary>
        internal List<ReadHandler> ReadHandlers => this.readHandlers;
        private readonly List<ReadHandler> readHandlers = new List<ReadHandler>();

        /// <summary>
        /// Registers the specified ReadHandler.
        /// </summary>
        public void Register(ReadHandler readHandler)
        {
            this.tracing.EnterMethod(readHandler);
            // Duplicates are allowed, and a handler registered twice runs twice. Unregister uses
            // List.Remove, which removes only the first occurrence.
            this.readHandlers.Add(readHandler);
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Unregisters the specified ReadHandler.
        /// </summary>
        public void Unregister(ReadHandler readHandler)
        {
            this.tracing.EnterMethod(readHandler);
            this.readHandlers.Remove(readHandler);
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Calls ReadHandler.HandleRead on all registered ReadHandlers for the specified parameter with the given value.
        /// Each ReadHandler can change the Value for the processing of the next ReadHandler.
        /// </summary>
        private object CallReadHandler(ParameterId parameterId, object storedValue)
        {
            this.tracing.EnterMethod(parameterId, storedValue);
            var value = storedValue;
            // Handlers run in registration order, and each one receives the previous handler's
            // output. A null return keeps the current value, so no handler can turn the value into
            // null. For example, stored 5, a handler returning 7, then one returning null yields
            // 7.
            foreach (var readHandler in this.readHandlers)
            {
                var newValue = readHandler.HandleRead(this, parameterId, value);
                if ((newValue != null))
                {
                    value = newValue;
                }
            }
            this.tracing.LeaveMethod(value);
            return value;
        }
        #endregion

        #region writehandler
        /// <summary>
        /// Exposes the live list, not a copy, so changes to it alter the chain WriteParameter runs.
        /// </summary>
        public List<WriteHandler> WriteHandlers => this.writeHandlers;
        private readonly List<WriteHandler> writeHandlers = new List<WriteHandler>();

        /// <summary>
        /// Registers the specified WriteHandler.
        /// </summary>
        public void Register(WriteHandler writeHandler)
        {
            this.tracing.EnterMethod(writeHandler);
            this.writeHandlers.Add(writeHandler);
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Unregisters the specified WriteHandler.
        /// </summary>
        public void Unregister(WriteHandler writeHandler)
        {
            this.tracing.EnterMethod(writeHandler);
            this.writeHandlers.Remove(writeHandler);
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Calls WriteHandler.HandleWrite on all registered WriteHandlers for the specified parameter with the given value.
        /// Each WriteHandler can change the Value for the processing of the next WriteHandler.
        /// </summary>
        private object CallWriteHandler(ParameterId parameterId, object newValue)
        {
            this.tracing.EnterMethod(parameterId, newValue);
            var value = newValue;
            // Works like the read chain: registration order, each handler gets the previous
            // output, and a null return keeps the current value. The final value is what
            // WriteParameter stores.
            foreach (var writeHandler in this.writeHandlers)
            {
                var changedValue = writeHandler.HandleWrite(this, parameterId, value);
                if ((null != changedValue))
                {
                    value = changedValue;
                }
            }
            this.tracing.LeaveMethod(value);
            return value;
        }
        #endregion

        #region devicethread
        private readonly List<DeviceThread> deviceThreads = new List<DeviceThread>();

        /// <summary>
        /// Registers the specified DeviceThread.
        /// </summary>
        public void Register(DeviceThread deviceThread)
        {
            this.tracing.EnterMethod(deviceThread);
            this.deviceThreads.Add(deviceThread);
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Unregisters the specified DeviceThread.
        /// </summary>
        public void Unregister(DeviceThread deviceThread)
        {
            this.tracing.EnterMethod(deviceThread);
            // The thread is stopped before it is removed, so an unregistered thread is not left
            // running. Stop is called even when the thread was never registered.
            deviceThread.Stop();
            this.deviceThreads.Remove(deviceThread);
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Starts every registered thread in registration order. No running state is kept, so
        /// calling this twice calls Start twice on each thread.
        /// </summary>
        public void StartSimulation()
        {
            foreach (var deviceThread in this.deviceThreads)
            {
                deviceThread.Start();
            }
        }

        /// <summary>
        /// Stops each registered thread and leaves it registered, so StartSimulation can start the
        /// same threads again.
        /// </summary>
        public void StopSimulation()
        {
            foreach (var deviceThread in this.deviceThreads)
            {
                deviceThread.Stop();
            }
        }
        #endregion

        #region defaults
        /// <summary>
        /// This parameter is exempt from every CheckValue rule and defaults to an empty byte array
        /// instead of a value from the description.
        /// </summary>
        public static readonly CodeId GciItemId = new CodeId(15990, 0);
        #endregion
    }
}

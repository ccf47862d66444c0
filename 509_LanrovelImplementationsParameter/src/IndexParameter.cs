/*
 * Represents one device parameter addressed by an index and sub-index, and fills in its
 * description from an LXD object. A caller constructs it with the index pair and then calls one of
 * the public Initialize overloads. The first overload handles simple and array objects, the second
 * builds a read-only count entry from a name element, and the third handles one sub-object of a
 * record. Each overload runs a private Initialize that sets the name, data type, unit, attribute
 * flags, value option, TID and default value, and then ORs in the parameter-group flags. The
 * properties then serve display text, and GetItemDefinition hands index, sub-index, data type and
 * byte length to the communication service to build an item.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.Parameter.Dependencies;
using Lanrovel.Implementations.Parameter.ParameterOptions;
using Microsoft.Practices.Unity;
using ItemDataType = Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType;

namespace Lanrovel.Implementations.Parameter
{
    internal class IndexParameter : ParameterBase, IIndexParameter
    {
        private readonly ITracing tracing;
        private ICommunication communication;
        private readonly IndexId indexId;
        /// <summary>
        /// The localized element that DisplayName resolves on every read. For array objects this is
        /// the sub-object's own element when it carries text; otherwise it is the object's name
        /// element.
        /// </summary>
        private LXDLocalizedElement lxdName;
        /// <summary>
        /// Built as the last step of each private Initialize and returned by DefaultValue. It is
        /// null until an Initialize overload has run.
        /// </summary>
        private ParameterValue defaultValue;
        private LXDLocalizedElement lxdUnit;
        /// <summary>
        /// When null, Unit falls back to the localized lxdUnit. Only the time-based options set it,
        /// either to empty or to a fixed day-hour-minute-second pattern.
        /// </summary>
        private string customUnit;
        /// <summary>
        /// Set through the out parameter of GetDataType, or fixed to Int8U for the count entry. It
        /// is read by ItemDataType and passed on in GetItemDefinition.
        /// </summary>
        private ItemDataType itemDataType;

        /// <summary>
        /// Index and SubIndex are get-only, so the pair and the indexId built from it stay fixed
        /// for the lifetime of the instance, and Id always returns that same indexId.
        /// </summary>
        public IndexParameter(int index, int subIndex)
        {
            tracing = SystemManager.GetTracing(this);

            Index = index;
            SubIndex = subIndex;

            indexId = new IndexId(index, subIndex);
            tracing.Debug("Creating index parameter {0} ...", indexId);
        }

        public void Initialize(LXDObject lxdObject, bool referencedByCommunicationParameterGroup, bool referencedByMotorParameterGroup)
        {
            tracing.Debug("Creating index parameter {0} ...", indexId);
            // The group flags are ORed in after the private Initialize because that method resets
            // Attributes to 0 whenever an attributes element resolves. Setting the flags first
            // would wipe them out.
            Initialize(lxdObject);

            if (referencedByCommunicationParameterGroup)
            {
                Attributes |= ParameterAttributes.CommunicationParameterGroup;
            }

            if (referencedByMotorParameterGroup)
            {
                Attributes |= ParameterAttributes.MotorParameterGroup;
            }
        }

        public void Initialize(LXDObject lxdObject, LXDLocalizedElement zeroNameElement, bool referencedByCommunicationParameterGroup, bool referencedByMotorParameterGroup)
        {
            tracing.Debug("Creating index parameter {0} ...", indexId);
            // This private Initialize assigns Attributes outright, so the group flags must come
            // after it, as they do in the other overloads.
            Initialize(lxdObject, zeroNameElement);

            if (referencedByCommunicationParameterGroup)
            {
                Attributes |= ParameterAttributes.CommunicationParameterGroup;
            }

            if (referencedByMotorParameterGroup)
            {
                Attributes |= ParameterAttributes.MotorParameterGroup;
            }
        }

        public void Initialize(LXDObject lxdObject, LXDSingleRecordSubObject lxdSingleRecordSubObject, bool referencedByCommunicationParameterGroup, bool referencedByMotorParameterGroup)
        {
            tracing.Debug("Creating index parameter {0} ...", indexId);
            // This delegates to the record-sub-object variant, which reads name, type, unit and
            // attributes from the sub-object rather than from the parent object.
            Initialize(lxdObject, lxdSingleRecordSubObject);

            if (referencedByCommunicationParameterGroup)
            {
                Attributes |= ParameterAttributes.CommunicationParameterGroup;
            }

            if (referencedByMotorParameterGroup)
            {
                Attributes |= ParameterAttributes.MotorParameterGroup;
            }
        }

        /// <summary>
        /// Unity fills this property through the setter when the instance is built up by the
        /// container. The getter also covers instances that were created directly with new.
        /// </summary>
        [Dependency]
        public ICommunication Communication
        {
            get
            {
                // When nothing has been injected yet, the getter asks SystemManager to inject
                // services into this instance and then returns the field. If the field is still
                // null afterwards, the getter returns null.
                if (communication == null)
                {
                    SystemManager.InjectServices(this);
                }

                return communication;
            }

            set
            {
                communication = value;
            }
        }

        private void Initialize(LXDObject lxdObject)
        {
            if (lxdObject.IsSimpleObject)
            {
                lxdName = lxdObject.NameElement;
            }
            else if (lxdObject.IsArrayObject)
            {
                // Array entries are looked up by this instance's SubIndex. The object's name is
                // used instead when no sub-object matches or the sub-object's CDATA is empty.
                var lxdSingleArraySubObject = lxdObject.GetArraySubObject(SubIndex);

                if (lxdSingleArraySubObject != null && !string.IsNullOrEmpty(lxdSingleArraySubObject.CDATA))
                {
                    lxdName = lxdSingleArraySubObject;
                }
                else
                {
                    lxdName = lxdObject.NameElement;
                }
            }

            // itemDataType is written directly through the out parameter, while the value type and
            // byte length go through the base properties.
            GetDataType(lxdObject, out var valueDataType, out itemDataType, out var byteLength);
            ValueDataType = valueDataType;
            ByteLength = byteLength;

            // This must be resolved before the option selection below. Unit is read there while
            // customUnit is still null, so it returns this localized unit.
            lxdUnit = LXDServiceProvider.ResolveTemplateElement(lxdObject, "Unit") as LXDLocalizedElement;

            var postChangeFunction = lxdObject.PostChangeFunction;

            if (postChangeFunction != null)
            {
                Dependency = new PostChangeFunctionDependency(postChangeFunction.Lib, postChangeFunction.Call);
            }

            var lxdObjectAttributes = LXDServiceProvider.ResolveTemplateElement<LXDObjectAttributes>(lxdObject);

            if (lxdObjectAttributes != null)
            {
                // Existing flags are cleared so that the attributes element fully defines access,
                // visibility and download flags. When no attributes element resolves, Attributes
                // keeps whatever value it already had.
                Attributes = 0;

                if (lxdObjectAttributes.AccessRead)
                {
                    Attributes |= ParameterAttributes.ReadAccess;
                }

                if (lxdObjectAttributes.AccessWrite)
                {
                    Attributes |= ParameterAttributes.WriteAccess;
                }

                if (lxdObjectAttributes.CinhDependend)
                {
                    Attributes |= ParameterAttributes.CinhDependent;
                }

                if (lxdObjectAttributes.Invisible)
                {
                    Attributes |= ParameterAttributes.Hidden;
                }

                if (lxdObjectAttributes.ExcludeFromDownload)
                {
                    Attributes |= ParameterAttributes.DownloadExcluded;
                }

                // For PDO mapping, the exact strings "ReceiveOnly" and "TransmitOnly" set only
                // that one direction. The comparison is case-sensitive, so any other text,
                // including "receiveonly", or an empty restriction sets both directions.
                if (lxdObjectAttributes.PDOMapping)
                {
                    if (!string.IsNullOrEmpty(lxdObjectAttributes.MappingRestrictions))
                    {
                        if (lxdObjectAttributes.MappingRestrictions.Equals("ReceiveOnly"))
                        {
                            Attributes |= ParameterAttributes.ReceiveOnly;
                        }
                        else if (lxdObjectAttributes.MappingRestrictions.Equals("TransmitOnly"))
                        {
                            Attributes |= ParameterAttributes.TransmitOnly;
                        }
                        else
                        {
                            Attributes |= ParameterAttributes.ReceiveOnly;
                            Attributes |= ParameterAttributes.TransmitOnly;
                        }
                    }
                    else
                    {
                        Attributes |= ParameterAttributes.ReceiveOnly;
                        Attributes |= ParameterAttributes.TransmitOnly;
                    }
                }
            }

            // The option kind is chosen from the parameter type in a fixed order, and the first
            // flag that is true wins. A linear value is refined into a UTC time span or display
            // time when the unit qualifies. Anything unmatched gets RawOption. When ParameterType
            // is null, no option is set here.
            if (lxdObject.ParameterType != null)
            {
                if (lxdObject.ParameterType.IsLinearValue)
                {
                    if (UtcTimeSpanOption.IsUtcTimeSpanParameter(lxdObject, Unit))
                    {
                        OptionBase = new UtcTimeSpanOption(this, lxdObject, lxdObject.ParameterType);
                        // An empty customUnit makes Unit return an empty string, hiding the unit
                        // that was resolved from the description.
                        customUnit = string.Empty;
                    }
                    else if (DisplayTimeOption.IsDisplayTimeParameter(lxdObject, Unit))
                    {
                        OptionBase = new DisplayTimeOption(this, lxdObject, Unit);
                        customUnit = "d:h:m:s";
                    }
                    else
                    {
                        OptionBase = new LinearValue(this, lxdObject);
                    }
                }
                else if (lxdObject.ParameterType.IsAllowedValueList)
                {
                    OptionBase = new AllowedValueList(this, lxdObject);
                }
                else if (lxdObject.ParameterType.IsBitField)
                {
                    OptionBase = new BitField(this, lxdObject);
                }
                else if (lxdObject.ParameterType.IsString)
                {
                    OptionBase = new StringOption(this, lxdObject);
                }
                else if (lxdObject.ParameterType.IsArray)
                {
                    OptionBase = new ArrayOption(this, lxdObject);
                }
                else if (lxdObject.ParameterType.IsDate)
                {
                    OptionBase = new DateOption(this, lxdObject);
                }
                else if (lxdObject.ParameterType.IsIPv4Address)
                {
                    OptionBase = new Ipv4AddressOption(this);
                }
                else
                {
                    OptionBase = new RawOption(this, lxdObject);
                }
            }

            // TId is only overwritten when a non-empty TID exists, so an earlier value survives
            // otherwise. For arrays, the TID comes from the matching sub-object, not the parent
            // object.
            if (lxdObject.IsSimpleObject)
            {
                if (!string.IsNullOrEmpty(lxdObject.TID))
                {
                    TId = lxdObject.TID;
                }
            }
            else if (lxdObject.IsArrayObject)
            {
                var lxdSingleArraySubObject = lxdObject.GetArraySubObject(SubIndex);

                if (lxdSingleArraySubObject != null && !string.IsNullOrEmpty(lxdSingleArraySubObject.TID))
                {
                    TId = lxdSingleArraySubObject.TID;
                }
            }

            object defaultObject = null;
            // A described default counts as valid only for writable parameters. Any fallback
            // default below is marked invalid regardless of access.
            bool defaultValid = Attributes.HasWriteAccess();

            if (lxdObject.IsSimpleObject || lxdObject.IsArrayObject)
            {
                // Simple and array objects both start from the template's Default element and its
                // Value attribute.
                var defaultElement = LXDServiceProvider.ResolveTemplateElement(lxdObject, "Default");

                if (defaultElement != null)
                {
                    defaultObject = ConvertStringToGivenType(valueDataType, defaultElement.GetAttributeValue("Value"));
                }
            }

            if (lxdObject.IsArrayObject)
            {
                // For arrays, a matching sub-object replaces the template default with its own
                // DefaultValue. This happens whenever the sub-object exists, even if its
                // conversion yields null, in which case the fallback below applies.
                var lxdSingleArraySubObject = lxdObject.GetArraySubObject(SubIndex);

                if (lxdSingleArraySubObject != null)
                {
                    defaultObject = ConvertStringToGivenType(valueDataType, lxdSingleArraySubObject.DefaultValue);
                }
            }

            // The fallback depends on type: an empty string for strings, an empty array for byte
            // arrays, and zero for everything else.
            if (defaultObject == null)
            {
                defaultValid = false;

                if (valueDataType == typeof(string))
                {
                    defaultObject = string.Empty;
                }
                else if (valueDataType == typeof(byte[]))
                {
                    defaultObject = new byte[0];
                }
                else
                {
                    defaultObject = ConvertStringToGivenType(valueDataType, "0");
                    var limits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxdObject);

                    // Zero is tested only when the limits element has a low limit. A temporary
                    // ParameterValue checks zero against the option; for example, with a low limit
                    // of "10" that rejects zero, the default becomes 10 instead. The temporary
                    // field value is replaced at the final assignment.
                    if (limits?.LowLimit != null)
                    {
                        defaultValue = new ParameterValue(this, defaultObject, null);

                        if (!defaultValue.IsValid)
                        {
                            defaultObject = ConvertStringToGivenType(valueDataType, limits.LowLimit);
                        }
                    }
                }
            }

            // The final default carries the validity flag, which is false whenever the fallback
            // path was taken.
            defaultValue = new ParameterValue(this, defaultObject, null, defaultValid);
        }

        private void Initialize(LXDObject lxdObject, LXDLocalizedElement zeroNameElement)
        {
            lxdName = zeroNameElement;
            // The count entry is always read-only and excluded from download, whatever the
            // object's own attributes say.
            Attributes = ParameterAttributes.ReadAccess | ParameterAttributes.DownloadExcluded;
            // This local shadows the field; the field is assigned through this.defaultValue
            // further down. For an object that is neither an array nor a record, the count stays
            // 0.
            var defaultValue = 0;

            if (lxdObject.IsArrayObject)
            {
                var lxdObjectAttributes = LXDServiceProvider.ResolveTemplateElement<LXDObjectAttributes>(lxdObject);

                if (lxdObjectAttributes != null && lxdObjectAttributes.Invisible)
                {
                    Attributes |= ParameterAttributes.Hidden;
                }

                // For arrays, the count is the number of array sub-objects; for example, four
                // entries give a default of 4.
                defaultValue = lxdObject.SubObjectArray.Count;
            }
            else if (lxdObject.IsRecordObject)
            {
                // The entry starts hidden and becomes visible only if some sub-object has
                // attributes with Invisible false. Sub-objects without attributes do not count, so
                // a record where none has attributes stays hidden.
                bool invisibleAttributeFound = true;
                LXDSubObjectRecord lxdSubObjectRecord = lxdObject.SubObjectRecord;
                defaultValue = lxdSubObjectRecord.SubObjects.Count;

                foreach (LXDSingleRecordSubObject singleRecordSubObject in lxdSubObjectRecord.SubObjects)
                {
                    if (singleRecordSubObject.Attributes != null)
                    {
                        if (singleRecordSubObject.Attributes.Invisible == false)
                        {
                            invisibleAttributeFound = false;
                        }
                    }

                    // The default is the larger of the sub-object count and the highest SubIndex.
                    // For example, three sub-objects with sub-indices 1, 2 and 5 give 5.
                    defaultValue = Math.Max(defaultValue, singleRecordSubObject.SubIndex);
                }

                if (invisibleAttributeFound)
                {
                    Attributes |= ParameterAttributes.Hidden;
                }
            }

            // The count entry is always a single unsigned byte. ByteLength is not set here, so
            // GetItemDefinition sends whatever value the base class holds.
            itemDataType = ItemDataType.Int8U;
            var valueDataType = typeof(byte);
            ValueDataType = valueDataType;
            // The count is formatted with the regional settings and converted back with the same
            // conversion used for other defaults, so it becomes a byte value.
            var defaultObject = ConvertStringToGivenType(typeof(byte), defaultValue.ToString(CultureSettings.RegionalSettings));
            lxdUnit = LXDServiceProvider.ResolveTemplateElement(lxdObject, "Unit") as LXDLocalizedElement;

            this.defaultValue = new ParameterValue(this, defaultObject, null);

            // The TID is read from the name element's own attribute, because this entry has no
            // sub-object of its own.
            var tId = zeroNameElement.GetAttributeValue("TID");
            if (!string.IsNullOrEmpty(tId))
            {
                TId = tId;
            }

            // The count entry always uses RawOption, built from the name element rather than from
            // the object.
            OptionBase = new RawOption(this, zeroNameElement);
        }

        private void Initialize(LXDObject lxdObject, LXDSingleRecordSubObject lxdSingleRecordSubObject)
        {
            // Name, data type, unit, post-change function and attributes all come from the
            // record's sub-object, not from the parent object.
            lxdName = lxdSingleRecordSubObject.NameElement;
            
            GetDataType(lxdSingleRecordSubObject, out var valueDataType, out itemDataType, out var byteLength);
            ValueDataType = valueDataType;
            ByteLength = byteLength;

            // This must be resolved before the option selection below, because Unit reads it while
            // customUnit is still null.
            lxdUnit = LXDServiceProvider.ResolveTemplateElement(lxdSingleRecordSubObject, "Unit") as LXDLocalizedElement;

            var postChangeFunction = lxdSingleRecordSubObject.PostChangeFunction;

            if (postChangeFunction != null)
            {
                Dependency = new PostChangeFunctionDependency(postChangeFunction.Lib, postChangeFunction.Call);
            }

            var lxdObjectAttributes = LXDServiceProvider.ResolveTemplateElement<LXDObjectAttributes>(lxdSingleRecordSubObject);

            // Everything from here through the default value runs only when an attributes element
            // resolves for the sub-object.
            if (lxdObjectAttributes != null)
            {
                Attributes = 0;

                if (lxdObjectAttributes.AccessRead)
                {
                    Attributes |= ParameterAttributes.ReadAccess;
                }

                if (lxdObjectAttributes.AccessWrite)
                {
                    Attributes |= ParameterAttributes.WriteAccess;
                }

                if (lxdObjectAttributes.CinhDependend)
                {
                    Attributes |= ParameterAttributes.CinhDependent;
                }

                if (lxdObjectAttributes.Invisible)
                {
                    Attributes |= ParameterAttributes.Hidden;
                }

                if (lxdObjectAttributes.ExcludeFromDownload)
                {
                    Attributes |= ParameterAttributes.DownloadExcluded;
                }

                if (lxdObjectAttributes.PDOMapping)
                {
                    if (!string.IsNullOrEmpty(lxdObjectAttributes.MappingRestrictions))
                    {
                        if (lxdObjectAttributes.MappingRestrictions.Equals("ReceiveOnly"))
                        {
                            Attributes |= ParameterAttributes.ReceiveOnly;
                        }
                        else if (lxdObjectAttributes.MappingRestrictions.Equals("TransmitOnly"))
                        {
                            Attributes |= ParameterAttributes.TransmitOnly;
                        }
                        else
                        {
                            Attributes |= ParameterAttributes.ReceiveOnly;
                            Attributes |= ParameterAttributes.TransmitOnly;
                        }
                    }
                    else
                    {
                        Attributes |= ParameterAttributes.ReceiveOnly;
                        Attributes |= ParameterAttributes.TransmitOnly;
                    }
                }

                // The parameter type is resolved through the template service from the sub-object,
                // rather than read from the parent's ParameterType.
                LXDParameterType lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDParameterType>(lxdSingleRecordSubObject);

                if (lxdDataType != null)
                {
                    if (lxdDataType.IsLinearValue)
                    {
                        if (UtcTimeSpanOption.IsUtcTimeSpanParameter(lxdSingleRecordSubObject, Unit))
                        {
                            OptionBase = new UtcTimeSpanOption(this, lxdObject, lxdDataType);
                            customUnit = string.Empty;
                        }
                        else if (DisplayTimeOption.IsDisplayTimeParameter(lxdSingleRecordSubObject, Unit))
                        {
                            OptionBase = new DisplayTimeOption(this, lxdSingleRecordSubObject, Unit);
                            customUnit = "d:h:m:s";
                        }
                        else
                        {
                            OptionBase = new LinearValue(this, lxdSingleRecordSubObject);
                        }
                    }
                    else if (lxdDataType.IsAllowedValueList)
                    {
                        OptionBase = new AllowedValueList(this, lxdSingleRecordSubObject);
                    }
                    else if (lxdDataType.IsBitField)
                    {
                        OptionBase = new BitField(this, lxdSingleRecordSubObject);
                    }
                    else if (lxdDataType.IsString)
                    {
                        OptionBase = new StringOption(this, lxdSingleRecordSubObject);
                    }
                    else if (lxdDataType.IsArray)
                    {
                        OptionBase = new ArrayOption(this, lxdSingleRecordSubObject);
                    }
                    else if (lxdDataType.IsDate)
                    {
                        OptionBase = new DateOption(this, lxdSingleRecordSubObject);
                    }
                    else if (lxdDataType.IsIPv4Address)
                    {
                        OptionBase = new Ipv4AddressOption(this);
                    }
                    else
                    {
                        OptionBase = new RawOption(this, lxdSingleRecordSubObject);
                    }
                }

                if (!string.IsNullOrEmpty(lxdSingleRecordSubObject.TID))
                {
                    TId = lxdSingleRecordSubObject.TID;
                }

                object defaultObject = null;
                // The same default rules apply as for simple objects: a described default is valid
                // only for writable parameters, and the fallback default is always marked invalid.
                bool defaultValid = Attributes.HasWriteAccess();

                var defaultElement = LXDServiceProvider.ResolveTemplateElement(lxdSingleRecordSubObject, "Default");

                if (defaultElement != null)
                {
                    defaultObject = ConvertStringToGivenType(valueDataType, defaultElement.GetAttributeValue("Value"));
                }

                if (defaultObject == null)
                {
                    defaultValid = false;

                    if (valueDataType == typeof(string))
                    {
                        defaultObject = string.Empty;
                    }
                    else if (valueDataType == typeof(byte[]))
                    {
                        defaultObject = new byte[0];
                    }
                    else
                    {
                        defaultObject = ConvertStringToGivenType(valueDataType, "0");
                        var limits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxdSingleRecordSubObject);

                        if (limits?.LowLimit != null)
                        {
                            // This is a temporary value used only to test zero against the
                            // option's limits. It is replaced when the final default is assigned
                            // below.
                            defaultValue = new ParameterValue(this, defaultObject, null);

                            if (!defaultValue.IsValid)
                            {
                                defaultObject = ConvertStringToGivenType(valueDataType, limits.LowLimit);
                            }
                        }
                    }
                }

                defaultValue = new ParameterValue(this, defaultObject, null, defaultValid);
            }
        }

        /// <summary>
        /// The display code changes only the output of FullName; Id and IndexText ignore it.
        /// </summary>
        public void SetDisplayCode(string displayCode)
        {
            DisplayCode = displayCode;
        }

        public override ParameterId Id
        {
            get
            {
                return indexId;
            }
        }

        public override string DisplayName
        {
            get
            {
                return GetLocalizedString(lxdName);
            }
        }

        public override string FullName
        {
            get
            {
                // Without a display code the result is the Id followed by the name. With one, the
                // code is placed in parentheses between the two, as in Id, then "(code)", then the
                // name. The invariant culture keeps the formatting independent of locale.
                if (string.IsNullOrEmpty(DisplayCode))
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0} {1}", Id, DisplayName);
                }
                else
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) {2}", Id, DisplayCode, DisplayName);
                }
            }
        }

        public override IParameterValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }

        public override IItemDefinition GetItemDefinition(IConnection connection)
        {
            // Every call asks the communication service for a new definition and returns only its
            // ResultObject. The lazy Communication getter runs first, so injection can happen at
            // this point.
            return Communication.CreateItemDefinitionByIndex(connection, Index, SubIndex, ItemDataType, ByteLength).ResultObject;
        }

        public string TId { get; private set; }

        public override string Unit
        {
            get
            {
                // A non-null customUnit wins even when it is empty, which is how time-span
                // parameters hide their unit.
                if (customUnit != null)
                {
                    return customUnit;
                }
                else
                {
                    return GetLocalizedString(lxdUnit);
                }
            }
        }

        public override ItemDataType ItemDataType
        {
            get
            {
                return itemDataType;
            }
        }

        public int Index { get; }

        public int SubIndex { get; }

        public string IndexText
        {
            get
            {
                // The index is shown as four uppercase hex digits and the sub-index in decimal.
                // For example, Index 4096 with SubIndex 2 gives "0x1000:2", and Index 0x1A00 with
                // SubIndex 10 gives "0x1A00:10".
                return string.Format(CultureInfo.InvariantCulture, "0x{0:X4}:{1:D}", Index, SubIndex);
            }
        }

        public string DisplayCode { get; private set; }
    }
}

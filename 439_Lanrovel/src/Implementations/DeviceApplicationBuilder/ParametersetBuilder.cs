/*
 * Builds and edits parameter set documents held as LDA XML trees inside Model.Parameterset.
 * Methods that take a parameter set reject any IParameterset that is not a Model.Parameterset, and
 * they trace entry and exit. Each method then walks the tree under Description or ParameterValues,
 * creating missing container nodes through the private get-or-create helpers.
 * AddIdentificationPattern copies identification data from device or module descriptions into
 * value patterns and properties. Values are read through BinaryLdaParameterValue and written in
 * binary form, while SetParameterValue turns one typed value into hex text, CDATA or a null flag.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using DorsaVo;
using Lanrovel.Implementations.DeviceApplicationBuilder.Properties;
using ElviLia.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Lanrovel.Implementations.DeviceApplicationBuilder
{
    /// <summary>
    /// Holds no state besides the tracing handle; every change lands in the LDAXml of the parameter
    /// set passed in.
    /// </summary>
    internal class ParametersetBuilder : IParametersetBuilder
    {
        /// <summary>
        /// Obtained once in the constructor; public methods report entry with their arguments and
        /// exit with their result, while the parameter-value helpers use EnterMethod and
        /// LeaveMethod.
        /// </summary>
        private readonly ITracing tracing;

        public ParametersetBuilder()
        {
            tracing = SystemManager.GetTracing(this);
        }

        public IParameterset CreateParameterset(IDeviceApplication deviceApplication, AddressType addressType)
        {
            this.tracing.EnterService(new object[1] { (object)addressType });
            if (deviceApplication == null)
                throw new ArgumentNullException(nameof(deviceApplication));
            // Only the concrete model type exposes Lda, whose CreateLDAXml result becomes the new
            // set's document; any other implementation is rejected with ArgumentException.
            Model.DeviceApplication modelDeviceApplication = deviceApplication as Model.DeviceApplication;
            if (!(deviceApplication is Model.DeviceApplication))
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            // The address type is fixed here and later decides whether code or object elements and
            // patterns are matched and written.
            Model.Parameterset parameterset = new Model.Parameterset(modelDeviceApplication.Lda.CreateLDAXml(), addressType);
            this.tracing.LeaveService(new object[1]
            {
                parameterset
            });
            return parameterset;
        }

        public IParameterset CreateParameterset(AddressType addressType)
        {
            this.tracing.EnterService(new object[1] { (object)addressType });
            // Starts from LDAXml.Create instead of a device application's LDA, so description and
            // parameter value nodes are added on demand by the other methods.
            Model.Parameterset parameterset = new Model.Parameterset(LDAXml.Create(), addressType);
            this.tracing.LeaveService(new object[1]
            {
                parameterset
            });
            return parameterset;
        }

        public void AddDeviceIdentification(IParameterset parametersetFile, LXDDevice lxdDevice)
        {
            this.tracing.EnterService(new object[2]
            {
                parametersetFile,
                lxdDevice
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            if (lxdDevice == null)
                throw new ArgumentNullException(nameof(lxdDevice));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (!(parametersetFile is Model.Parameterset))
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));

            // Fetched before the identity check, so the Description, Device and identification
            // nodes exist afterwards even when the device carries no software identification.
            LDALanrovelSoftwareIdentification deviceIdentification = ParametersetBuilder.GetDeviceIdentification(parameterset);

            // Identity may be null; the null-conditional makes a device without identity skip the
            // copy instead of throwing.
            LXDLanrovelSoftwareIdentification lanrovelSoftwareIdentification = lxdDevice.Identity?.LanrovelSoftwareIdentification;
            if (lanrovelSoftwareIdentification != null)
            {
                deviceIdentification.EncodedType = lanrovelSoftwareIdentification.EncodedType;
                deviceIdentification.Version = lanrovelSoftwareIdentification.Version;
                // A null slot name routes patterns and properties to the device-level
                // identification rather than to a module.
                this.AddIdentificationPattern(lanrovelSoftwareIdentification, parametersetFile, null);
            }
            this.tracing.LeaveService(Array.Empty<object>());
        }

        public void AddDeviceModuleIdentification(IParameterset parametersetFile, string slotName, LXDDeviceModuleBase lxdDeviceModule)
        {
            this.tracing.EnterService(new object[3]
            {
                parametersetFile,
                slotName,
                lxdDeviceModule
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            if (lxdDeviceModule == null)
                throw new ArgumentNullException(nameof(lxdDeviceModule));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (parameterset == null)
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));

            LXDLanrovelSoftwareIdentification lanrovelSoftwareIdentification = lxdDeviceModule.Identity?.LanrovelSoftwareIdentification;
            if (lanrovelSoftwareIdentification != null)
            {
                // Unlike the device variant, the module node is looked up or created only when the
                // module has a software identification, so Description is left alone otherwise.
                LDALanrovelSoftwareIdentification deviceModuleIdentification = ParametersetBuilder.GetDeviceModuleIdentification(parameterset, slotName);

                deviceModuleIdentification.EncodedType = lanrovelSoftwareIdentification.EncodedType;
                deviceModuleIdentification.Version = lanrovelSoftwareIdentification.Version;
                // Passing the slot name makes AddIdentificationPattern write into the same slot's
                // identification node found above.
                this.AddIdentificationPattern(lanrovelSoftwareIdentification, parametersetFile, slotName);
            }
            this.tracing.LeaveService(Array.Empty<object>());
        }

        public void AddDeviceIdentification(
          IParameterset parametersetFile,
          string encodedType,
          Version version)
        {
            this.tracing.EnterService(new object[3]
            {
                parametersetFile,
                encodedType,
                version
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (!(parametersetFile is Model.Parameterset))
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            // Obtained before the argument check, so an empty encodedType or a null version still
            // leaves the device identification node created but unchanged.
            LDALanrovelSoftwareIdentification deviceIdentification = ParametersetBuilder.GetDeviceIdentification(parameterset);
            // Both values are required; with either missing, the existing EncodedType and Version
            // stay as they were.
            if (!string.IsNullOrEmpty(encodedType) && version != null)
            {
                deviceIdentification.EncodedType = encodedType;
                deviceIdentification.Version = string.Format(CultureSettings.InvariantSettings, "{0:D2}.{1:D2}.{2:D2}.{3:D2}", (object)version.Major, (object)version.Minor, (object)version.Build, (object)version.Revision);
            }
            this.tracing.LeaveService(Array.Empty<object>());
        }

        public void AddDeviceModuleIdentification(
          IParameterset parametersetFile,
          string slotName,
          string encodedType,
          Version version)
        {
            this.tracing.EnterService(new object[4]
            {
                parametersetFile,
                slotName,
                encodedType,
                version
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (parameterset == null)
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            if (!string.IsNullOrEmpty(encodedType) && version != null)
            {
                // Here the slot lookup sits inside the check, so nothing is created when
                // encodedType or version is missing.
                LDALanrovelSoftwareIdentification deviceModuleIdentification = ParametersetBuilder.GetDeviceModuleIdentification(parameterset, slotName);
                deviceModuleIdentification.EncodedType = encodedType;
                deviceModuleIdentification.Version = string.Format(CultureSettings.InvariantSettings, "{0:D2}.{1:D2}.{2:D2}.{3:D2}", (object)version.Major, (object)version.Minor, (object)version.Build, (object)version.Revision);
            }
            this.tracing.LeaveService(Array.Empty<object>());
        }

        public void AddDeviceIdentificationValuePattern(
          IParameterset parametersetFile,
          int address,
          int subAddress,
          string value)
        {
            this.tracing.EnterService(new object[4]
            {
                parametersetFile,
                (object) address,
                (object) subAddress,
                value
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (!(parametersetFile is Model.Parameterset))
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            // A new pattern child is appended on every call; an earlier pattern for the same
            // address is not replaced.
            LDALanrovelSoftwareIdentification identification = ParametersetBuilder.GetDeviceIdentification(parameterset);
            // Code sets get Code/SubCode patterns; every other address type falls to the Object
            // branch with Index/SubIndex.
            if (parameterset.AddressType == AddressType.Code)
            {
                LDACodeValuePattern ldaCodeValuePattern = identification.CreateChild<LDACodeValuePattern>();
                ldaCodeValuePattern.Code = address;
                ldaCodeValuePattern.SubCode = subAddress;
                ldaCodeValuePattern.Pattern = value;
            }
            else
            {
                LDAObjectValuePattern ldaObjectValuePattern = identification.CreateChild<LDAObjectValuePattern>();
                ldaObjectValuePattern.Index = address;
                ldaObjectValuePattern.SubIndex = subAddress;
                ldaObjectValuePattern.Pattern = value;
            }
            this.tracing.LeaveService(Array.Empty<object>());
        }

        public void AddProgramDescriptionProperty(
          IParameterset parametersetFile,
          string propertyName,
          string propertyValue)
        {
            this.tracing.EnterService(new object[3]
            {
                parametersetFile,
                propertyName,
                propertyValue
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (parameterset == null)
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            // Description and its Program node are created on first use and reused afterwards.
            LDADescription description = parameterset.LDAXml.Description;
            if (description == null)
                description = parameterset.LDAXml.CreateChild<LDADescription>();
            LDADescriptionProgram descriptionProgram = description.Program;
            if (descriptionProgram == null)
                descriptionProgram = description.CreateChild<LDADescriptionProgram>();
            // Always appends, so two calls with the same name give two entries; identification
            // properties go through SetProperty, which updates by name instead.
            LDAProperty ldaProperty = descriptionProgram.CreateChild<LDAProperty>();
            ldaProperty.Name = propertyName;
            ldaProperty.Value = propertyValue;
            this.tracing.LeaveService(Array.Empty<object>());
        }

        public IEnumerable<ParameterValue> GetParameterValues(IParameterset parameterset)
        {
            this.tracing.EnterService(new object[1] { parameterset });
            if (parameterset == null)
                throw new ArgumentNullException(nameof(parameterset));
            Model.Parameterset modelParameterset = parameterset as Model.Parameterset;
            if (!(parameterset is Model.Parameterset))
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parameterset));
            LDAXml ldaXml = modelParameterset.LDAXml;
            List<ParameterValue> parameterValueList = new List<ParameterValue>();
            // Without a ParameterValues node the result is an empty list, not null.
            if (ldaXml.ParameterValues != null)
            {
                // The container's default value type is handed to every Read, so all elements are
                // decoded against the same default.
                LDAParameterValueBase.ParameterValueType defaultValueType = ldaXml.ParameterValues.GetDefaultValueType();
                // Code and object values are both read whatever the set's AddressType is; code
                // values come first in the list, then object values.
                foreach (LDACodeValue codeValue in ldaXml.ParameterValues.CodeValues)
                    parameterValueList.Add(BinaryLdaParameterValue.Read(codeValue, defaultValueType));
                foreach (LDAObjectValue objectValue in ldaXml.ParameterValues.ObjectValues)
                    parameterValueList.Add(BinaryLdaParameterValue.Read(objectValue, defaultValueType));
            }
            this.tracing.LeaveService(new object[1]
            {
                parameterValueList
            });
            return parameterValueList;
        }

        public ParameterValue GetParameterValue(
          IParameterset parameterset,
          int address,
          int subAddress)
        {
            // Decodes every value through GetParameterValues on each call, which also does the
            // argument checks and tracing, and returns the first match or null.
            foreach (ParameterValue parameterValue in this.GetParameterValues(parameterset))
            {
                if (parameterValue.Address == address && parameterValue.SubAddress == subAddress)
                    return parameterValue;
            }
            return null;
        }

        public void SetParameterValues(
          IParameterset parametersetFile,
          IEnumerable<ParameterValue> parameterValues)
        {
            this.tracing.EnterService(new object[2]
            {
        parametersetFile,
        parameterValues
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (parameterset == null)
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            LDAXml ldaXml = parameterset.LDAXml;
            // A set with no values yet gets a fresh container marked "Engineering" and all given
            // values created; otherwise only entries that already exist are replaced.
            if (ldaXml.ParameterValues == null)
            {
                ldaXml.CreateChild<LDAParameterValues>().DefaultValueType = "Engineering";
                this.CreateParameterValues(parameterset, parameterValues);
            }
            else
                this.ReplaceParameterValues(parameterset, parameterValues);
            this.tracing.LeaveService(Array.Empty<object>());
        }

        public void SetAndFillUpParameterValues(IParameterset parametersetFile, IEnumerable<ParameterValue> parameterValues)
        {
            this.tracing.EnterService(new object[2]
            {
                parametersetFile,
                parameterValues
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (parameterset == null)
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            LDAXml ldaXml = parameterset.LDAXml;
            // Same creation path as SetParameterValues for a set without values, but an existing
            // container is emptied and refilled, so absent values are dropped and new addresses
            // added.
            if (ldaXml.ParameterValues == null)
            {
                ldaXml.CreateChild<LDAParameterValues>().DefaultValueType = "Engineering";
                this.CreateParameterValues(parameterset, parameterValues);
            }
            else
                this.ReplaceAndFillupParameterValues(parameterset, parameterValues);
            this.tracing.LeaveService(Array.Empty<object>());
        }

        private void CreateParameterValues(
          Model.Parameterset parameterset,
          IEnumerable<ParameterValue> parameterValues)
        {
            this.tracing.EnterMethod(new object[2]
            {
                parameterset,
                parameterValues
            });
            LDAXml ldaXml = parameterset.LDAXml;
            // The null check lets this helper work on a set without a container; the default type
            // is set to "Engineering" in either case.
            if (ldaXml.ParameterValues == null)
                ldaXml.CreateChild<LDAParameterValues>();
            ldaXml.ParameterValues.DefaultValueType = "Engineering";
            // One element per input value, in input order, written with the Binary type explicitly
            // rather than the container's "Engineering" default.
            foreach (ParameterValue parameterValue in parameterValues)
                BinaryLdaParameterValue.Create(ldaXml.ParameterValues, parameterValue, LDAParameterValueBase.ParameterValueType.Binary, parameterset.AddressType);
            this.tracing.LeaveMethod(Array.Empty<object>());
        }

        private void ReplaceParameterValues(
          Model.Parameterset parameterset,
          IEnumerable<ParameterValue> parameterValues)
        {
            this.tracing.EnterMethod(new object[2]
            {
                parameterset,
                parameterValues
            });
            LDAXml ldaXml = parameterset.LDAXml;
            // Dictionary.Add throws ArgumentException if two input values share an Id.
            Dictionary<string, ParameterValue> parameterValuesById = new Dictionary<string, ParameterValue>();
            foreach (ParameterValue parameterValue in parameterValues)
                parameterValuesById.Add(parameterValue.Id, parameterValue);
            // Matches are collected before anything is removed, so the scan over CodeValues or
            // ObjectValues finishes before the tree changes; two stored elements with the same
            // address would add one key twice and throw.
            Dictionary<ParameterValue, LDAParameterValueBase> elementsToReplace = new Dictionary<ParameterValue, LDAParameterValueBase>();
            // Only the element kind matching the set's AddressType is searched; input values whose
            // Id matches no existing element are not written at all.
            if (parameterset.AddressType == AddressType.Code)
            {
                foreach (LDACodeValue codeValue in ldaXml.ParameterValues.CodeValues)
                {
                    // The stored element's code and subcode are turned into an id so it can be
                    // compared with the Ids of the input values.
                    string key = ParameterValue.CreateId(codeValue.Code, codeValue.SubCode);
                    if (parameterValuesById.ContainsKey(key))
                        elementsToReplace.Add(parameterValuesById[key], codeValue);
                }
            }
            else
            {
                foreach (LDAObjectValue objectValue in ldaXml.ParameterValues.ObjectValues)
                {
                    string key = ParameterValue.CreateId(objectValue.Index, objectValue.SubIndex);
                    if (parameterValuesById.ContainsKey(key))
                        elementsToReplace.Add(parameterValuesById[key], objectValue);
                }
            }
            foreach (KeyValuePair<ParameterValue, LDAParameterValueBase> keyValuePair in elementsToReplace)
            {
                // The old element is removed and a new binary one is created from the input value;
                // elements with no matching input stay untouched.
                ldaXml.ParameterValues.RemoveChild(keyValuePair.Value);
                BinaryLdaParameterValue.Create(ldaXml.ParameterValues, keyValuePair.Key, LDAParameterValueBase.ParameterValueType.Binary, parameterset.AddressType);
            }
            this.tracing.LeaveMethod(Array.Empty<object>());
        }

        private void ReplaceAndFillupParameterValues(Model.Parameterset parameterset, IEnumerable<ParameterValue> parameterValues)
        {
            this.tracing.EnterMethod(new object[2]
            {
                parameterset,
                parameterValues
            });
            // Removes child 0 until none remain, clearing code values, object values and any other
            // child of the container; DefaultValueType is not reset here.
            while (parameterset.LDAXml.ParameterValues.HasChilds)
                parameterset.LDAXml.ParameterValues.RemoveChild(0);
            // The container then holds exactly the given values, written as Binary for the set's
            // address type.
            foreach (ParameterValue parameterValue in parameterValues)
                BinaryLdaParameterValue.Create(parameterset.LDAXml.ParameterValues, parameterValue, LDAParameterValueBase.ParameterValueType.Binary, parameterset.AddressType);
            this.tracing.LeaveMethod(Array.Empty<object>());
        }

        public void SetParameterValue(IParameterset parametersetFile, int address, int subAddress, object parameterValue, Type valueType)
        {
            this.tracing.EnterService(new object[4]
            {
                parametersetFile,
                (object) address,
                (object) subAddress,
                parameterValue
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (!(parametersetFile is Model.Parameterset))
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            // The switch produces at most one of valueText, isNull and cdata, which is then copied
            // onto the element; dataType only matters when a new element must be created.
            object value = parameterValue;
            string dataType = null;
            string valueText = null;
            bool isNull = false;
            string cdata = null;
            // The runtime type of the boxed value picks the case; valueType is consulted only in
            // default. E.g. an int passed with valueType long is stored as Int32.
            switch (value)
            {
                case bool boolValue:
                    dataType = LDAParameterValueBase.DataTypeBoolean;
                    // Booleans become "0" or "1".
                    valueText = "0";
                    if (boolValue)
                    {
                        valueText = "1";
                        break;
                    }
                    break;
                case byte byteValue:
                    dataType = LDAParameterValueBase.DataTypeByte;
                    // Single bytes become two uppercase hex digits.
                    valueText = byteValue.ToString("X2", CultureInfo.InvariantCulture);
                    break;
                case sbyte sbyteValue:
                    dataType = LDAParameterValueBase.DataTypeSByte;
                    // sbyte is formatted as its two's complement byte, so -1 gives "FF".
                    valueText = sbyteValue.ToString("X2", CultureInfo.InvariantCulture);
                    break;
                case ushort ushortValue:
                    // Wider types are turned into bytes by BitConverter in the machine's byte
                    // order, then into hex; on a little-endian machine ushort 0x1234 yields bytes
                    // 34 12 and text "3412".
                    byte[] ushortBytes = BitConverter.GetBytes(ushortValue);
                    dataType = LDAParameterValueBase.DataTypeUInt16;
                    valueText = ParametersetBuilder.GetString(ushortBytes);
                    break;
                case short shortValue:
                    byte[] shortBytes = BitConverter.GetBytes(shortValue);
                    dataType = LDAParameterValueBase.DataTypeInt16;
                    valueText = ParametersetBuilder.GetString(shortBytes);
                    break;
                case uint uintValue:
                    byte[] uintBytes = BitConverter.GetBytes(uintValue);
                    dataType = LDAParameterValueBase.DataTypeUInt32;
                    valueText = ParametersetBuilder.GetString(uintBytes);
                    break;
                case int intValue:
                    // E.g. int 1 on a little-endian machine gives "01000000".
                    byte[] intBytes = BitConverter.GetBytes(intValue);
                    dataType = LDAParameterValueBase.DataTypeInt32;
                    valueText = ParametersetBuilder.GetString(intBytes);
                    break;
                case ulong ulongValue:
                    byte[] ulongBytes = BitConverter.GetBytes(ulongValue);
                    dataType = LDAParameterValueBase.DataTypeUInt64;
                    valueText = ParametersetBuilder.GetString(ulongBytes);
                    break;
                case long longValue:
                    byte[] longBytes = BitConverter.GetBytes(longValue);
                    dataType = LDAParameterValueBase.DataTypeInt64;
                    valueText = ParametersetBuilder.GetString(longBytes);
                    break;
                case float floatValue:
                    // Floats are stored as their IEEE bit pattern, e.g. 1.0f on a little-endian
                    // machine gives "0000803F".
                    byte[] floatBytes = BitConverter.GetBytes(floatValue);
                    dataType = LDAParameterValueBase.DataTypeSingle;
                    valueText = ParametersetBuilder.GetString(floatBytes);
                    break;
                case double doubleValue:
                    byte[] doubleBytes = BitConverter.GetBytes(doubleValue);
                    dataType = LDAParameterValueBase.DataTypeDouble;
                    valueText = ParametersetBuilder.GetString(doubleBytes);
                    break;
                default:
                    // Strings go into CDATA rather than Text and a null string only sets IsNull; a
                    // non-string value with valueType string leaves cdata null, so no content is
                    // written.
                    if (valueType == typeof(string))
                    {
                        dataType = LDAParameterValueBase.DataTypeString;
                        if (value == null)
                        {
                            isNull = true;
                            break;
                        }
                        cdata = value as string;
                        break;
                    }
                    if (valueType == typeof(byte[]))
                    {
                        dataType = LDAParameterValueBase.DataTypeArray;
                        if (value == null)
                        {
                            isNull = true;
                            break;
                        }
                        // The cast throws InvalidCastException if the value is not a byte array;
                        // an empty array produces empty text.
                        valueText = ParametersetBuilder.GetString((byte[])value);
                        break;
                    }
                    // DateTime is detected by the value, not by valueType, and stored as the eight
                    // bytes of its ToFileTimeUtc result, hex-encoded in machine byte order.
                    if (value is DateTime)
                    {
                        byte[] dateTimeBytes = BitConverter.GetBytes(((DateTime)value).ToFileTimeUtc());
                        dataType = LDAParameterValueBase.DataTypeDateTime;
                        valueText = ParametersetBuilder.GetString(dateTimeBytes);
                        break;
                    }
                    // Reached by any other type, and by a null value whose valueType is neither
                    // string nor byte[].
                    throw new ApplicationException("Unknown value type!");
            }
            // Finds or creates the element; an existing element keeps its current DataType even if
            // it differs from the one derived above.
            LDAParameterValueBase parameterValueElement = ParametersetBuilder.GetParameterValueElement(parameterset, address, subAddress, dataType);
            // Null only when the address type is neither Code nor Object, in which case nothing is
            // written.
            if (parameterValueElement != null)
            {
                // Only the produced field is assigned; the other fields of a reused element keep
                // their earlier contents.
                if (valueText != null)
                    parameterValueElement.Text = valueText;
                if (isNull)
                    parameterValueElement.IsNull = true;
                if (cdata != null)
                    parameterValueElement.Cdata = cdata;
            }
            this.tracing.LeaveService(Array.Empty<object>());
        }

        /// <summary>
        /// Gets or creates Description, then the device module whose SlotName equals slotName
        /// exactly (case-sensitive, first match), then that module's software identification node.
        /// </summary>
        private static LDALanrovelSoftwareIdentification GetDeviceModuleIdentification(Model.Parameterset parameterset, string slotName)
        {
            LDADescription description = parameterset.LDAXml.Description;
            if (description == null)
                description = parameterset.LDAXml.CreateChild<LDADescription>();
            LDADescriptionDeviceModule descriptionDeviceModule = null;
            foreach (LDADescriptionDeviceModule deviceModule in description.DeviceModules)
            {
                // Equals is called on the stored SlotName, so a module node whose SlotName is null
                // throws NullReferenceException here.
                if (deviceModule.SlotName.Equals(slotName))
                {
                    descriptionDeviceModule = deviceModule;
                    break;
                }
            }
            if (descriptionDeviceModule == null)
            {
                // A module is added only when no slot matches, so repeated calls for one slot
                // share one node.
                descriptionDeviceModule = description.CreateChild<LDADescriptionDeviceModule>();
                descriptionDeviceModule.SlotName = slotName;
            }
            return descriptionDeviceModule.LanrovelSoftwareIdentification ?? descriptionDeviceModule.CreateChild<LDALanrovelSoftwareIdentification>();
        }

        /// <summary>
        /// Same get-or-create chain for the single device node: Description, Device and then its
        /// software identification, each reused if present.
        /// </summary>
        private static LDALanrovelSoftwareIdentification GetDeviceIdentification(Model.Parameterset parameterset)
        {
            LDADescription description = parameterset.LDAXml.Description;
            if (description == null)
                description = parameterset.LDAXml.CreateChild<LDADescription>();
            LDADescriptionDevice descriptionDevice = description.Device;
            if (descriptionDevice == null)
                descriptionDevice = description.CreateChild<LDADescriptionDevice>();
            return descriptionDevice.LanrovelSoftwareIdentification ?? descriptionDevice.CreateChild<LDALanrovelSoftwareIdentification>();
        }

        /// <summary>
        /// Updates the first property with exactly this name or appends a new one, so repeated
        /// identification properties do not pile up.
        /// </summary>
        private static void SetProperty(LDALanrovelSoftwareIdentification deviceSoftwareIdentification, string propertyName, string propertyValue)
        {
            LDAProperty ldaProperty = null;
            foreach (LDAProperty property in deviceSoftwareIdentification.Properties)
            {
                if (property.Name.Equals(propertyName))
                {
                    ldaProperty = property;
                    break;
                }
            }
            if (ldaProperty == null)
            {
                ldaProperty = deviceSoftwareIdentification.CreateChild<LDAProperty>();
                ldaProperty.Name = propertyName;
            }
            ldaProperty.Value = propertyValue;
        }

        /// <summary>
        /// Two uppercase hex digits per byte in array order, e.g. {0x0A, 0xFF} gives "0AFF"; an
        /// empty array gives an empty string.
        /// </summary>
        private static string GetString(byte[] byteArray)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int index = 0; index < byteArray.Length; ++index)
                stringBuilder.Append(byteArray[index].ToString("X2", CultureInfo.InvariantCulture));
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the existing value element for the address or creates one with the given data
        /// type, creating ParameterValues with default "Engineering" if absent; other address types
        /// yield null.
        /// </summary>
        private static LDAParameterValueBase GetParameterValueElement(
          Model.Parameterset parameterset,
          int address,
          int subaddress,
          string dataType)
        {
            LDAParameterValues ldaParameterValues = parameterset.LDAXml.ParameterValues;
            if (ldaParameterValues == null)
            {
                ldaParameterValues = parameterset.LDAXml.CreateChild<LDAParameterValues>();
                ldaParameterValues.DefaultValueType = "Engineering";
            }
            LDAParameterValueBase ldaParameterValueBase = null;
            if (parameterset.AddressType == AddressType.Code)
            {
                // Code elements are found through GetCodeValue; object elements are found by
                // scanning ObjectValues for the first Index/SubIndex match.
                ldaParameterValueBase = ldaParameterValues.GetCodeValue(address, subaddress);
                if (ldaParameterValueBase == null)
                {
                    LDACodeValue ldaCodeValue = ldaParameterValues.CreateChild<LDACodeValue>();
                    ldaCodeValue.Code = address;
                    ldaCodeValue.SubCode = subaddress;
                    ldaCodeValue.DataType = dataType;
                    ldaParameterValueBase = ldaCodeValue;
                }
            }
            else if (parameterset.AddressType == AddressType.Object)
            {
                foreach (LDAObjectValue objectValue in ldaParameterValues.ObjectValues)
                {
                    if (objectValue.Index == address && objectValue.SubIndex == subaddress)
                    {
                        ldaParameterValueBase = objectValue;
                        break;
                    }
                }
                if (ldaParameterValueBase == null)
                {
                    LDAObjectValue ldaObjectValue = ldaParameterValues.CreateChild<LDAObjectValue>();
                    ldaObjectValue.Index = address;
                    ldaObjectValue.SubIndex = subaddress;
                    ldaObjectValue.DataType = dataType;
                    ldaParameterValueBase = ldaObjectValue;
                }
            }
            return ldaParameterValueBase;
        }

        /// <summary>
        /// Copies patterns and properties from a device description's identification into the set;
        /// a null slotName targets the device node, any other value the module in that slot.
        /// </summary>
        private void AddIdentificationPattern(
          LXDLanrovelSoftwareIdentification identification,
          IParameterset parametersetFile,
          string slotName)
        {
            // Only patterns of the set's address kind are copied: code patterns for Code sets,
            // object patterns for Object sets, none for any other kind.
            if (parametersetFile.AddressType == AddressType.Code)
            {
                foreach (LXDCodeValuePattern codeValuePattern in identification.CodeValuePatterns)
                {
                    // Each item goes through a per-item method that validates the set and traces
                    // again.
                    if (slotName == null)
                        this.AddDeviceIdentificationValuePattern(parametersetFile, codeValuePattern.Code, codeValuePattern.SubCode, codeValuePattern.Pattern);
                    else
                        this.AddDeviceModuleIdentificationValuePattern(parametersetFile, slotName, codeValuePattern.Code, codeValuePattern.SubCode, codeValuePattern.Pattern);
                }
            }
            else if (parametersetFile.AddressType == AddressType.Object)
            {
                foreach (LXDObjectValuePattern objectValuePattern in identification.ObjectValuePatterns)
                {
                    if (slotName == null)
                        this.AddDeviceIdentificationValuePattern(parametersetFile, objectValuePattern.Index, objectValuePattern.SubIndex, objectValuePattern.Pattern);
                    else
                        this.AddDeviceModuleIdentificationValuePattern(parametersetFile, slotName, objectValuePattern.Index, objectValuePattern.SubIndex, objectValuePattern.Pattern);
                }
            }
            // Properties are copied for every address type and, through SetProperty, overwrite
            // same-named ones.
            foreach (LXDProperty property in identification.Properties)
            {
                if (slotName == null)
                    this.AddDeviceIdentificationProperty(parametersetFile, property.Name, property.Value);
                else
                    this.AddDeviceModuleIdentificationProperty(parametersetFile, slotName, property.Name, property.Value);
            }
        }

        /// <summary>
        /// Module counterpart of AddDeviceIdentificationValuePattern: it appends one pattern to the
        /// identification node of the given slot.
        /// </summary>
        private void AddDeviceModuleIdentificationValuePattern(
          IParameterset parametersetFile,
          string slotName,
          int address,
          int subAddress,
          string value)
        {
            this.tracing.EnterService(new object[5]
            {
                parametersetFile,
                slotName,
                (object) address,
                (object) subAddress,
                value
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (!(parametersetFile is Model.Parameterset))
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            LDALanrovelSoftwareIdentification deviceModuleIdentification = ParametersetBuilder.GetDeviceModuleIdentification(parameterset, slotName);
            // As in the device version, anything other than Code is written as an object pattern.
            if (parameterset.AddressType == AddressType.Code)
            {
                LDACodeValuePattern ldaCodeValuePattern = deviceModuleIdentification.CreateChild<LDACodeValuePattern>();
                ldaCodeValuePattern.Code = address;
                ldaCodeValuePattern.SubCode = subAddress;
                ldaCodeValuePattern.Pattern = value;
            }
            else
            {
                LDAObjectValuePattern ldaObjectValuePattern = deviceModuleIdentification.CreateChild<LDAObjectValuePattern>();
                ldaObjectValuePattern.Index = address;
                ldaObjectValuePattern.SubIndex = subAddress;
                ldaObjectValuePattern.Pattern = value;
            }
            this.tracing.LeaveService(Array.Empty<object>());
        }

        private void AddDeviceIdentificationProperty(
          IParameterset parametersetFile,
          string propertyName,
          string propertyValue)
        {
            this.tracing.EnterService(new object[3]
            {
                parametersetFile,
                propertyName,
                propertyValue
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (!(parametersetFile is Model.Parameterset))
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            // SetProperty replaces a device property with the same name instead of appending
            // another.
            ParametersetBuilder.SetProperty(ParametersetBuilder.GetDeviceIdentification(parameterset), propertyName, propertyValue);
            this.tracing.LeaveService(Array.Empty<object>());
        }

        private void AddDeviceModuleIdentificationProperty(
          IParameterset parametersetFile,
          string slotName,
          string propertyName,
          string propertyValue)
        {
            this.tracing.EnterService(new object[4]
            {
                parametersetFile,
                slotName,
                propertyName,
                propertyValue
            });
            if (parametersetFile == null)
                throw new ArgumentNullException(nameof(parametersetFile));
            Model.Parameterset parameterset = parametersetFile as Model.Parameterset;
            if (!(parametersetFile is Model.Parameterset))
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            // The slot's module node is created if missing, and SetProperty updates a same-named
            // property there instead of appending.
            ParametersetBuilder.SetProperty(ParametersetBuilder.GetDeviceModuleIdentification(parameterset, slotName), propertyName, propertyValue);
            this.tracing.LeaveService(Array.Empty<object>());
        }
    }
}

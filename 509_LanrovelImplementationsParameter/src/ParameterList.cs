/*
 * Holds a device's parameter objects and a separate id-to-value table, and persists them as a
 * versioned binary stream. WriteData writes a count, then each registered parameter's id string, a
 * one-byte type tag and its offline value encoded for that tag. ReadData accepts only major
 * version 1 and decodes the same layout into the value table rather than into parameter objects.
 * StoreValue marks the list modified so it is saved again, and Add links each parameter back to
 * this list. MergeTo copies parameters into a caller's dictionary, and CheckForDoNotSaveParameters
 * flags a security parameter for certain device types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services.DataElements;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.Parameter
{
    internal class ParameterList : PersistableDataElement
    {
        /// <summary>
        /// Used by GetParameter for enter/leave tracing and for a warning on a missing id.
        /// </summary>
        readonly ITracing tracing;
        public ParameterList()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Type tags written before each value and mapped back on reading, so their numbers must
        /// not change once data has been saved. Tag 0 marks no value and is read back as null.
        /// </summary>
        private const byte T_EMPTY = 0;
        private const byte T_DOUBLE = 1;
        private const byte T_STRING = 2;
        private const byte T_SBYTE = 3;
        private const byte T_INT16 = 4;
        private const byte T_INT32 = 5;
        private const byte T_INT64 = 6;
        private const byte T_BYTE = 7;
        private const byte T_UINT16 = 8;
        private const byte T_UINT32 = 9;
        private const byte T_UINT64 = 10;
        private const byte T_BYTE_ARR = 11;
        private const byte T_FLOAT = 12;
        private const byte T_DATE_UTC = 13;
        private const byte T_BOOL = 14;

        private static readonly IndexId securityIndexId = new IndexId(22789, 1);
        /// <summary>
        /// Encoded-type prefixes tested with StartsWith in CheckForDoNotSaveParameters; on a match
        /// the security parameter is marked as not saved.
        /// </summary>
        private static readonly List<string> EncodedTypePrefixesWithSecuritySupport = new List<string> {"IOFW67", "IOFW68"};

        /// <summary>
        /// Values decoded by ReadData or set by StoreValue, keyed by id; kept apart from the
        /// parameters' own offline values, which are what WriteData serializes.
        /// </summary>
        private readonly Dictionary<ParameterId, object> values = new Dictionary<ParameterId, object>();
        /// <summary>
        /// Registered parameters keyed by id; Add rejects a second parameter with the same id
        /// because Dictionary.Add throws.
        /// </summary>
        private readonly Dictionary<ParameterId, IParameter> parameters = new Dictionary<ParameterId, IParameter>();

        public override void Initialize(IProjectElement projectElement)
        {
            base.Initialize(projectElement);

            // The element may be the device itself; otherwise the device is looked up as its
            // project parent, and Device stays null if that parent is not an IDevice either.
            Device = projectElement as IDevice;
            if (Device == null)
            {
                var projectManager = SystemManager.GetService<IProjectManager>();
                Device = projectManager.GetParent(projectElement) as IDevice;
            }
        }

        public Version WriteData(BinaryWriter writer)
        {
            // Layout: an Int32 count, then per parameter the id string, a type byte and the value.
            // The returned version 1.0 is what ReadData checks.
            writer.Write(this.parameters.Count);
            foreach (var parameter in this.parameters.Values)
            {
                WriteParameter(writer, (ParameterBase) parameter);
            }

            return new Version(1, 0);
        }

        public void ReadData(Version version, BinaryReader reader)
        {
            // Only the value table is cleared; registered parameters stay in place.
            values.Clear();

            if (version.Major == 1)
            {
                this.ReadParametersV1(reader);
            }
            else
            {
                // Any major version other than 1 stops loading with InvalidDataException.
                throw new InvalidDataException();
            }
        }

        public object GetValue(ParameterId id)
        {
            // A missing id returns null, the same as a stored null value, so callers cannot tell
            // the two apart.
            if (!this.values.TryGetValue(id, out var result))
            {
                return null;
            }

            return result;
        }

        public void StoreValue(ParameterId id, object value)
        {
            this.values[id] = value;

            // Mark the parameter list as changed
            this.SetIsModified();
        }

        private void WriteParameter(BinaryWriter writer, ParameterBase parameter)
        {
            writer.Write(parameter.Id.IdString);

            var value = parameter.OfflineValue.Value;
            // The value's runtime type picks the tag; e.g. a boxed int 5 writes tag 5 followed by
            // four bytes. Any type not listed here, including null, writes only tag 0.
            switch (value)
            {
                case double doubleValue:
                    writer.Write(T_DOUBLE);
                    writer.Write(doubleValue);
                    break;
                case string stringValue:
                    writer.Write(T_STRING);
                    writer.Write(stringValue);
                    break;
                case sbyte sbyteValue:
                    writer.Write(T_SBYTE);
                    writer.Write(sbyteValue);
                    break;
                case short shortValue:
                    writer.Write(T_INT16);
                    writer.Write(shortValue);
                    break;
                case int intValue:
                    writer.Write(T_INT32);
                    writer.Write(intValue);
                    break;
                case long longValue:
                    writer.Write(T_INT64);
                    writer.Write(longValue);
                    break;
                case byte byteValue:
                    writer.Write(T_BYTE);
                    writer.Write(byteValue);
                    break;
                case ushort ushortValue:
                    writer.Write(T_UINT16);
                    writer.Write(ushortValue);
                    break;
                case uint uintValue:
                    writer.Write(T_UINT32);
                    writer.Write(uintValue);
                    break;
                case ulong ulongValue:
                    writer.Write(T_UINT64);
                    writer.Write(ulongValue);
                    break;
                case byte[] byteArrValue:
                    writer.Write(T_BYTE_ARR);
                    // The length goes out as a single byte ahead of the data, and ReadParameterV1
                    // reads it back the same way.
                    writer.Write((byte) byteArrValue.Length);
                    writer.Write(byteArrValue);
                    break;
                case float floatValue:
                    writer.Write(T_FLOAT);
                    writer.Write(floatValue);
                    break;
                case DateTime dateTimeValue:
                    writer.Write(T_DATE_UTC);
                    // Stored as a UTC file time in an Int64 and restored with FromFileTimeUtc, so
                    // the restored value has UTC kind.
                    writer.Write(dateTimeValue.ToFileTimeUtc());
                    break;
                case bool boolValue:
                    writer.Write(T_BOOL);
                    writer.Write(boolValue);
                    break;
                default:
                    // Write empty value
                    writer.Write(T_EMPTY);
                    break;
            }
        }

        private void ReadParametersV1(BinaryReader reader)
        {
            var count = reader.ReadInt32();
            for (var idx = 0; idx < count; idx++)
            {
                this.ReadParameterV1(reader);
            }
        }

        private void ReadParameterV1(BinaryReader reader)
        {
            // Relies on FromIdString accepting the string that IdString produced in
            // WriteParameter.
            var id = ParameterId.FromIdString(reader.ReadString());
            object value = null;

            // Tag 0, or any tag not listed below, leaves value null and reads no further bytes for
            // this entry.
            var type = reader.ReadByte();
            if (type == T_DOUBLE)
            {
                value = reader.ReadDouble();
            }
            else if (type == T_STRING)
            {
                value = reader.ReadString();
            }
            else if (type == T_SBYTE)
            {
                value = reader.ReadSByte();
            }
            else if (type == T_INT16)
            {
                value = reader.ReadInt16();
            }
            else if (type == T_INT32)
            {
                value = reader.ReadInt32();
            }
            else if (type == T_INT64)
            {
                value = reader.ReadInt64();
            }
            else if (type == T_BYTE)
            {
                value = reader.ReadByte();
            }
            else if (type == T_UINT16)
            {
                value = reader.ReadUInt16();
            }
            else if (type == T_UINT32)
            {
                value = reader.ReadUInt32();
            }
            else if (type == T_UINT64)
            {
                value = reader.ReadUInt64();
            }
            else if (type == T_BYTE_ARR)
            {
                var length = reader.ReadByte();
                value = reader.ReadBytes(length);
            }
            else if (type == T_FLOAT)
            {
                value = reader.ReadSingle();
            }
            else if (type == T_DATE_UTC)
            {
                value = DateTime.FromFileTimeUtc(reader.ReadInt64());
            }
            else if (type == T_BOOL)
            {
                value = reader.ReadBoolean();
            }

            // A repeated id in the stream overwrites the earlier value.
            this.values[id] = value;
        }

        public bool IsInitialized { get; set; }

        internal bool CommunicationParametersAreSpecified { get; set; }
        internal bool MotorParametersAreSpecified { get; set; }

        public IDevice Device { get; private set; }

        public ReadOnlyCollection<IParameter> Parameters => new ReadOnlyCollection<IParameter>(parameters.Values);

        public IParameter GetParameter(ParameterId id)
        {
            tracing.EnterMethod(id);
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }
            
            // A missing id logs a warning and returns null, since the out variable then holds its
            // default.
            if (!this.parameters.TryGetValue(id, out var parameterResult))
            {
                tracing.Warn(@"Parameter id not found: {0}", id);
            }

            tracing.LeaveMethod(parameterResult);
            return parameterResult;
        }

        public void Add(IParameter parameter)
        {
            ((ParameterBase) parameter).ParameterList = this;
            this.parameters.Add(parameter.Id, parameter);
        }

        public void MergeTo(IDictionary<ParameterId, IParameter> parameterDictionary, bool replace)
        {
            MergeTo(parameterDictionary, replace, null);
        }

        /// <summary>
        /// Parameters whose id is a CodeId with a code in ignoredCodes are skipped, while index ids
        /// are never filtered and a null list skips nothing. Existing entries are kept unless
        /// replace is true; e.g. with replace false and the key already present, the caller's entry
        /// stays.
        /// </summary>
        public void MergeTo(IDictionary<ParameterId, IParameter> parameterDictionary, bool replace, List<int> ignoredCodes)
        {
            foreach (var parameter in this.parameters)
            {
                if (ignoredCodes != null)
                {
                    var id = parameter.Key as CodeId;
                    if (id != null && ignoredCodes.Contains(id.Code))
                    {
                        continue;
                    }
                }

                if (!parameterDictionary.ContainsKey(parameter.Key) || replace)
                {
                    parameterDictionary[parameter.Key] = parameter.Value;
                }
            }
        }

        /// <summary>
        /// Stays null until the first AddRedefinedCode call.
        /// </summary>
        public List<int> RedefinedCodes { get; private set; }

        public void AddRedefinedCode(int code)
        {
            // Create RedefindedCodes on demand
            if (RedefinedCodes == null)
            {
                RedefinedCodes = new List<int>();
            }

            // Don't allow duplicate codes
            if (!RedefinedCodes.Contains(code))
            {
                RedefinedCodes.Add(code);
            }
        }

        /// <summary>
        /// Determine if any parameters need to be saved as "Do not save"
        /// Examples: Security parameters
        /// </summary>
        internal void CheckForDoNotSaveParameters()
        {
            // Looks up the security parameter by its fixed index id; GetParameter logs a warning
            // when the device has none.
            var securityParameter = GetParameter(securityIndexId) as ParameterBase;
            if (securityParameter != null && Device != null)
            {
                var descriptionManager = SystemManager.GetService<IDescriptionManager>();
                var encodedType = descriptionManager?.GetDescription(Device)?.Identity?.EncodedType;
                if (encodedType != null)
                {
                    // Only sets the flag and never clears it, so a device type matching no prefix
                    // keeps the parameter's existing setting.
                    foreach (var encodedTypePrefix in EncodedTypePrefixesWithSecuritySupport)
                    {
                        if (encodedType.StartsWith(encodedTypePrefix))
                        {
                            securityParameter.DoNotSaveOfflineValueForThisParameter = true;
                        }
                    }

                }
            }
        }
    }
}

/*
 * Reads and writes single device parameters of a few fixed data types over a device's connection,
 * turning each call into an item definition and then a channel read or write. Every public method
 * follows the same path: trace entry, reject a null device or parameter id, look up the device's
 * connection, build an item definition for the id and the method's ItemDataType, then read or
 * write over the connection's Channel. Failures after the argument checks are not thrown but
 * returned as a Result carrying the parameter id, a default value and the error. The connection
 * manager and communication service are resolved lazily through SystemManager, while tracing is
 * taken once at construction.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Parameter.Components
{
    /// <summary>
    /// This is the implementation of the parameter communication component.
    /// </summary>
    [Component]
    public class ParameterCommunicationComponent : IParameterCommunication
    {
        #region Dependencies

        /// <summary>
        /// Obtained once in the constructor and used by every method to trace entry, exit and cast
        /// failures, so it is never null after construction.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// Backing fields for the two lazily injected services; each stays null until its setter
        /// runs, either through injection or through a direct assignment.
        /// </summary>
        private IConnectionManager connectionManager;
        private ICommunication communication;

        /// <summary>
        /// Connection Manager
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                // A null field makes the getter call SystemManager.InjectServices on this
                // instance, which is expected to fill the [Dependency] properties through their
                // setters. Once the field is set, later reads skip injection. The getter returns
                // the field as it stands afterwards and does not check it again.
                if (connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return connectionManager;
            }
            // Assigning a value here, for example a test double, stops the getter from calling
            // SystemManager for this property.
            set { connectionManager = value; }
        }

        /// <summary>
        /// Communication service
        /// </summary>
        [Dependency]
        public ICommunication Communication
        {
            get
            {
                // Same lazy pattern as ConnectionManager: injection on this instance is attempted
                // on each read for as long as the field is still null.
                if (communication == null)
                {
                    SystemManager.InjectServices(this);
                }
                return communication;
            }
            set { communication = value; }
        }
        #endregion

        /// <summary>
        /// Ctor.
        /// </summary>
        public ParameterCommunicationComponent()
        {
            // Tracing is the only dependency resolved eagerly, so it is available for EnterMethod
            // before either lazy property is touched.
            tracing = SystemManager.GetTracing(this);
        }

        #region Methods

        /// <summary>
        /// Reads a byte
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The paramter id.</param>
        /// <exception cref="System.ArgumentNullException">device</exception>
        /// <returns></returns>
        public IResult<ParameterId, byte> ReadByte(IDevice device, ParameterId parameterId)
        {
            // Entry is traced before the argument checks, so a null argument still produces an
            // entry trace, but no matching LeaveMethod, because the exception leaves the method.
            tracing.EnterMethod(device, parameterId);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            // The first call of any public method is where ConnectionManager usually triggers
            // injection.
            var connection = ConnectionManager.GetConnection(device);
            // A device without a connection is reported as an error result with value 0 and the
            // "No connection!" text rather than as an exception.
            if (connection == null)
            {
                var result2 = new Result<ParameterId, byte>(parameterId, 0, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // UnsignedInteger8 tells the communication service to handle the item as an unsigned
            // 8-bit value, which matches the byte unboxing below and the definition WriteByte
            // uses.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.UnsignedInteger8);

            // Errors from building the definition are passed through unchanged as the ErrorObject
            // of the returned result.
            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, byte>(parameterId, 0, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            // The read runs over the connection's Channel with the definition built above; the
            // value comes back boxed as object.
            IResult<IItemDefinition, object> readResult = Communication.Read(connection.Channel, createItemDefinitionResult.ResultObject);
            if (readResult.HasError)
            {
                var result2 = new Result<ParameterId, byte>(parameterId, 0, readResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<ParameterId, byte> result;
            try
            {
                // This is an unboxing cast, so the boxed value must be exactly a byte. A boxed
                // byte 42 gives 42, a boxed int 42 throws InvalidCastException, and a null value
                // throws NullReferenceException.
                result = new Result<ParameterId, byte>(parameterId, (byte)readResult.ResultObject);
            }
            catch (Exception exception)
            {
                // Cast failures are traced and turned into an error result with value 0, so
                // callers see them the same way as transport errors.
                tracing.Exception("Casting value failed.", exception);
                result = new Result<ParameterId, byte>(parameterId, 0, exception);
            }

            // Every path that does not throw ends with LeaveMethod on the result it returns,
            // including the early error returns above.
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads a sbyte
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The paramter id.</param>
        /// <exception cref="System.ArgumentNullException">device</exception>
        /// <returns></returns>
        public IResult<ParameterId, sbyte> ReadSByte(IDevice device, ParameterId parameterId)
        {
            tracing.EnterMethod(device, parameterId);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                // In every error result the value 0 is only a default. It says nothing about what
                // the device holds, so callers must check the error before using the value.
                var result2 = new Result<ParameterId, sbyte>(parameterId, 0, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // IntegerIeee8 is the item type paired with this signed 8-bit read; it has to agree
            // with the sbyte unboxing below.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.IntegerIeee8);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, sbyte>(parameterId, 0, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<IItemDefinition, object> readResult = Communication.Read(connection.Channel, createItemDefinitionResult.ResultObject);
            if (readResult.HasError)
            {
                var result2 = new Result<ParameterId, sbyte>(parameterId, 0, readResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<ParameterId, sbyte> result;
            try
            {
                // Only a boxed sbyte unboxes here. A boxed byte 200, for example, does not become
                // -56: it throws InvalidCastException, and the result then carries 0 and the
                // exception.
                result = new Result<ParameterId, sbyte>(parameterId, (sbyte)readResult.ResultObject);
            }
            catch (Exception exception)
            {
                tracing.Exception("Casting value failed.", exception);
                result = new Result<ParameterId, sbyte>(parameterId, 0, exception);
            }

            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads an ushort
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The paramter id.</param>
        /// <exception cref="System.ArgumentNullException">device</exception>
        /// <returns></returns>
        public IResult<ParameterId, ushort> ReadUShort(IDevice device, ParameterId parameterId)
        {
            tracing.EnterMethod(device, parameterId);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                // Unlike the argument checks, a missing connection is not thrown; it comes back as
                // an ordinary result with an error set.
                var result2 = new Result<ParameterId, ushort>(parameterId, 0, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // UnsignedInteger16 pairs with the ushort cast below, and WriteUShort uses the same
            // type, so reads and writes describe the item the same way.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.UnsignedInteger16);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, ushort>(parameterId, 0, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<IItemDefinition, object> readResult = Communication.Read(connection.Channel, createItemDefinitionResult.ResultObject);
            if (readResult.HasError)
            {
                var result2 = new Result<ParameterId, ushort>(parameterId, 0, readResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<ParameterId, ushort> result;
            try
            {
                // A boxed ushort unboxes directly. A boxed int 1000 would throw and produce an
                // error result with value 0, even though 1000 fits in a ushort.
                result = new Result<ParameterId, ushort>(parameterId, (ushort)readResult.ResultObject);
            }
            catch (Exception exception)
            {
                tracing.Exception("Casting value failed.", exception);
                result = new Result<ParameterId, ushort>(parameterId, 0, exception);
            }

            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads an uint
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The paramter id.</param>
        /// <exception cref="System.ArgumentNullException">device</exception>
        /// <returns></returns>
        public IResult<ParameterId, uint> ReadUInt(IDevice device, ParameterId parameterId)
        {
            tracing.EnterMethod(device, parameterId);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                var result2 = new Result<ParameterId, uint>(parameterId, 0, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // UnsignedInteger32 pairs with the uint cast below and with WriteUInt.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.UnsignedInteger32);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, uint>(parameterId, 0, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<IItemDefinition, object> readResult = Communication.Read(connection.Channel, createItemDefinitionResult.ResultObject);
            if (readResult.HasError)
            {
                var result2 = new Result<ParameterId, uint>(parameterId, 0, readResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<ParameterId, uint> result;
            try
            {
                // The unboxing needs a boxed uint; a boxed long or int falls into the catch and
                // becomes an error result.
                result = new Result<ParameterId, uint>(parameterId, (uint)readResult.ResultObject);
            }
            catch (Exception exception)
            {
                tracing.Exception("Casting value failed.", exception);
                result = new Result<ParameterId, uint>(parameterId, 0, exception);
            }

            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads a string
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The paramter id.</param>
        /// <exception cref="System.ArgumentNullException">device</exception>
        /// <returns></returns>
        public IResult<ParameterId, string> ReadString(IDevice device, ParameterId parameterId)
        {
            tracing.EnterMethod(device, parameterId);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                // For reference-typed results the default carried by an error result is null
                // rather than 0.
                var result2 = new Result<ParameterId, string>(parameterId, null, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // VisableString is the item type shared with WriteString, so string reads and writes
            // address the item alike.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.VisableString);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, string>(parameterId, null, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<IItemDefinition, object> readResult = Communication.Read(connection.Channel, createItemDefinitionResult.ResultObject);
            if (readResult.HasError)
            {
                var result2 = new Result<ParameterId, string>(parameterId, null, readResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<ParameterId, string> result;
            try
            {
                // This is a reference cast rather than an unboxing. A null read value passes
                // through as a successful result holding a null string, while any object that is
                // not a string throws InvalidCastException.
                result = new Result<ParameterId, string>(parameterId, (string)readResult.ResultObject);
            }
            catch (Exception exception)
            {
                tracing.Exception("Casting value failed.", exception);
                result = new Result<ParameterId, string>(parameterId, null, exception);
            }

            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads the byte array.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">device</exception>
        public IResult<ParameterId, byte[]> ReadByteArray(IDevice device, ParameterId parameterId)
        {
            tracing.EnterMethod(device, parameterId);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                // As with strings, the value in error results is null, so an error and a
                // successful null read can only be told apart by the result's error.
                var result2 = new Result<ParameterId, byte[]>(parameterId, null, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // ByteStringSizeUnlimited is the item type used for raw byte arrays and is shared with
            // WriteByteArray.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.ByteStringSizeUnlimited);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, byte[]>(parameterId, null, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<IItemDefinition, object> readResult = Communication.Read(connection.Channel, createItemDefinitionResult.ResultObject);
            if (readResult.HasError)
            {
                var result2 = new Result<ParameterId, byte[]>(parameterId, null, readResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<ParameterId, byte[]> result;
            try
            {
                // A null read value yields a successful result holding null; any object that is
                // not a byte[] fails into the catch below.
                result = new Result<ParameterId, byte[]>(parameterId, (byte[])readResult.ResultObject);
            }
            catch (Exception exception)
            {
                tracing.Exception("Casting value failed.", exception);
                result = new Result<ParameterId, byte[]>(parameterId, null, exception);
            }
            
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Writes a byte
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The paramter id.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentNullException">device</exception>
        /// <returns></returns>
        public IResult<ParameterId, bool> WriteByte(IDevice device, ParameterId parameterId, byte value)
        {
            // The entry trace also records the value being written.
            tracing.EnterMethod(device, parameterId, value);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                // Failures before the write is attempted report false as the value, together with
                // the error.
                var result2 = new Result<ParameterId, bool>(parameterId, false, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // The write uses the same UnsignedInteger8 definition as ReadByte, so a byte written
            // here is addressed the same way as one read there.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.UnsignedInteger8);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, bool>(parameterId, false, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            // Unlike the reads, the outcome is not tested with HasError. The write's boolean
            // result and its error object are both copied as they are into the returned result, so
            // the caller sees exactly the flag and error the communication service reported.
            IResult<IItemDefinition, bool> writeResult = Communication.Write(connection.Channel, createItemDefinitionResult.ResultObject, value);
            var result = new Result<ParameterId, bool>(parameterId, writeResult.ResultObject, writeResult.ErrorObject);

            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Writes a ushort
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The paramter id.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentNullException">device</exception>
        /// <returns></returns>
        public IResult<ParameterId, bool> WriteUShort(IDevice device, ParameterId parameterId, ushort value)
        {
            tracing.EnterMethod(device, parameterId, value);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                var result2 = new Result<ParameterId, bool>(parameterId, false, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // UnsignedInteger16 matches ReadUShort, so a value written here reads back through the
            // same definition type.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.UnsignedInteger16);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, bool>(parameterId, false, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            // The ushort value is handed to Communication.Write unchanged; encoding it for the
            // item type is left to the communication service.
            IResult<IItemDefinition, bool> writeResult = Communication.Write(connection.Channel, createItemDefinitionResult.ResultObject, value);
            var result = new Result<ParameterId, bool>(parameterId, writeResult.ResultObject, writeResult.ErrorObject);

            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Writes an uint
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The paramter id.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentNullException">device</exception>
        /// <returns></returns>
        public IResult<ParameterId, bool> WriteUInt(IDevice device, ParameterId parameterId, uint value)
        {
            tracing.EnterMethod(device, parameterId, value);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                var result2 = new Result<ParameterId, bool>(parameterId, false, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // UnsignedInteger32 matches ReadUInt and the uint argument.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.UnsignedInteger32);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, bool>(parameterId, false, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            // As in the other writes, success and error come only from the write result; no cast
            // or range check happens here.
            IResult<IItemDefinition, bool> writeResult = Communication.Write(connection.Channel, createItemDefinitionResult.ResultObject, value);
            var result = new Result<ParameterId, bool>(parameterId, writeResult.ResultObject, writeResult.ErrorObject);

            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Writes a string
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The paramter id.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentNullException">device</exception>
        /// <returns></returns>
        public IResult<ParameterId, bool> WriteString(IDevice device, ParameterId parameterId, string value)
        {
            // Only device and parameterId are checked for null; a null string value is traced and
            // passed on to the write as it is.
            tracing.EnterMethod(device, parameterId, value);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                var result2 = new Result<ParameterId, bool>(parameterId, false, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // VisableString matches ReadString, so strings written here are described the same way
            // as strings read.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.VisableString);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, bool>(parameterId, false, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            IResult<IItemDefinition, bool> writeResult = Communication.Write(connection.Channel, createItemDefinitionResult.ResultObject, value);
            var result = new Result<ParameterId, bool>(parameterId, writeResult.ResultObject, writeResult.ErrorObject);

            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Writes the byte array.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">device</exception>
        public IResult<ParameterId, bool> WriteByteArray(IDevice device, ParameterId parameterId, byte[] value)
        {
            // A null byte array is not rejected here either; only device and parameterId are
            // validated.
            tracing.EnterMethod(device, parameterId, value);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            var connection = ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                var result2 = new Result<ParameterId, bool>(parameterId, false, "No connection!");
                tracing.LeaveMethod(result2);
                return result2;
            }

            // ByteStringSizeUnlimited matches ReadByteArray.
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = CreateItemDefinition(connection, parameterId, ItemDataType.ByteStringSizeUnlimited);

            if (createItemDefinitionResult.HasError)
            {
                var result2 = new Result<ParameterId, bool>(parameterId, false, createItemDefinitionResult.ErrorObject);
                tracing.LeaveMethod(result2);
                return result2;
            }

            // The array is handed to the write unchanged, and the write's flag and error become
            // the result as in the other write methods.
            IResult<IItemDefinition, bool> writeResult = Communication.Write(connection.Channel, createItemDefinitionResult.ResultObject, value);
            var result = new Result<ParameterId, bool>(parameterId, writeResult.ResultObject, writeResult.ErrorObject);

            tracing.LeaveMethod(result);
            return result;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Chooses how the item is addressed from the runtime type of parameterId: a CodeId is
        /// resolved by its Code and SubCode, and an IndexId by its Index and SubIndex, both with
        /// the caller's ItemDataType. The two checks are independent, so if an id matched both
        /// types, the index-based definition would replace the code-based one. For any other
        /// ParameterId subtype neither branch runs, and the method returns null.
        /// </summary>
        private IResult<IConnection, IItemDefinition> CreateItemDefinition(IConnection connection, ParameterId parameterId, ItemDataType itemDataType)
        {
            IResult<IConnection, IItemDefinition> createItemDefinitionResult = null;

            // The as casts yield null for a mismatched type, so each branch runs only for its own
            // kind of id.
            var codeParameterId = parameterId as CodeId;
            if (codeParameterId != null)
            {
                createItemDefinitionResult = Communication.CreateItemDefinitionByCode(connection, codeParameterId.Code, codeParameterId.SubCode, itemDataType);
            }
            var indexParameterId = parameterId as IndexId;
            if (indexParameterId != null)
            {
                createItemDefinitionResult = Communication.CreateItemDefinitionByIndex(connection, indexParameterId.Index, indexParameterId.SubIndex, itemDataType);
            }

            return createItemDefinitionResult;
        }

        #endregion
    }
}

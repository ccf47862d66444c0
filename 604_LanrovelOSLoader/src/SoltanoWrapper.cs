using System;
using System.Collections.Generic;
using Soltano.Driver.Contracts;
using Lanrovel.Adapters.Communication.GDD.Contracts;

namespace Lanrovel.OSLoader
{
    /// <summary>
    /// Implements a SOLTANO driver using helper classes
    /// </summary>
    internal class SoltanoWrapper : Lanrovel.Adapters.Communication.GDD.Contracts.IDriver
    {
        /// <summary> The SOLTANO driver instance </summary>
        private Soltano.Driver.Contracts.IDriver soltano;

        /// <summary>
        /// Constructs a new SOLTANO driver wrapper
        /// </summary>
        /// <param name="soltanoDriver">The SOLTANO driver instance</param>
        public SoltanoWrapper(Soltano.Driver.Contracts.IDriver soltanoDriver)
        {
            soltano = soltanoDriver;
        }

        /// <summary>
        /// Returns the driver names
        /// </summary>
        public string Name
        {
            get { return soltano.Name; }
        }

        /// <summary>
        /// Initiates an asynchronous connection operation
        /// </summary>
        /// <param name="connectionId">Identifies the physical connection</param>
        /// <returns>A description of the connect parameters</returns>
        public ConnectResult Connect(string connectionId)
        {
            // The second argument is always String.Empty, so every connect uses the driver's
            // default options and only connectionId varies.
            var result = soltano.Connect(connectionId, String.Empty);
            if (result.Success)
            {
                // A null error code marks success, so callers must test the code for null rather
                // than expect a zero.
                return new ConnectResult(connectionId, null);
            }
            // The cast assumes every failed result is a DriverError; any other failure type throws
            // InvalidCastException here instead of returning a result.
            return new ConnectResult(connectionId, ((DriverError)result).ErrorCode);
        }

        /// <summary>
        /// Returns the connection properties of a given connection id
        /// </summary>
        /// <param name="connectionId">Identifies the physical connection</param>
        /// <returns>A set of connection related properties</returns>
        public IDictionary<string, object> ConnectionProperties(string connectionId)
        {
            // Always null, so callers must handle a missing dictionary rather than an empty one.
            return null;
        }

        /// <summary>
        /// Initiates a disconnect operation
        /// </summary>
        /// <param name="connectionId">Identifies the physical connection</param>
        public void Disconnect(string connectionId)
        {
            soltano.Disconnect(connectionId);
        }

        /// <summary>
        /// Initiates the initialization of the communication driver
        /// </summary>
        public void Initialize()
        {
            soltano.Initialize();
        }

        /// <summary>
        /// Requests to read the parameter of the parameter address
        /// </summary>
        /// <param name="parameter">Describes the parameter to readout</param>
        /// <returns>Synchronous result if successful, otherwise an error code</returns>
        public ReadParameterResult ReadParameter(ParameterId parameter)
        {
            // The explicit casts narrow the values without checking: Code and DataType are cut to
            // 16 bits and SubIndex to 8 bits, so a SubIndex of 256 is sent as 0. The second
            // argument is always 0.
            var drvParameter = new DrvParameter(parameter.ConnectionId, 0, (ushort)parameter.Code, (byte)parameter.SubIndex,
                (ushort)parameter.DataType);
            var result = soltano.ReadParameter(drvParameter);
            if (result.Success)
            {
                // The result keeps the caller's ParameterId, not the narrowed DrvParameter, so
                // results can be matched back to the request.
                return new ReadParameterResult(parameter, result.Value, null);                
            }
            return new ReadParameterResult(parameter, null, ((DriverError)result).ErrorCode);
        }

        /// <summary>
        /// Requests to read the parameters of the parameter addresses
        /// </summary>
        /// <param name="parameters">Describes the parameters to readout</param>
        /// <returns>Synchronous result if successful, otherwise an error code for each failed read action</returns>
        public IEnumerable<ReadParameterResult> ReadParameters(IEnumerable<ParameterId> parameters)
        {
            var returnValue = new List<ReadParameterResult>();
            // Reads run one at a time in input order, and a failed read does not stop the loop.
            // The output holds one result per input, in the same order; an empty input gives an
            // empty list.
            foreach (var p in parameters)
            {
                returnValue.Add(ReadParameter(p));
            }
            return returnValue;
        }

        /// <summary>
        /// Initiates a scan operation
        /// </summary>
        /// <returns>The list of connection ids</returns>
        public IEnumerable<string> Scan()
        {
            // On failure this returns null, not an empty sequence, so callers must test for null
            // before enumerating.
            var result = soltano.Scan(string.Empty);
            if (result.Success)
            {
                return result.Connections;
            }
            return null;
        }

        /// <summary>
        /// Initiates the termination of the communication driver
        /// </summary>
        public void ShutDown()
        {
            soltano.Shutdown();
        }

        /// <summary>
        /// Requests to write a parameter of the parameter address
        /// </summary>
        /// <param name="parameter">Describes the parameter address, including its subentry</param>
        /// <param name="data">Parameter data to write to</param>
        /// <returns>Synchronous result if successful, otherwise an error code</returns>
        public WriteParameterResult WriteParameter(ParameterId parameter, object data)
        {
            // The parameter address is narrowed exactly as in ReadParameter. The data object is
            // passed on unconverted, so it must already match DataType.
            DrvWriteParameterRequest request = new DrvWriteParameterRequest(
                new DrvParameter(parameter.ConnectionId, 0, (ushort)parameter.Code, (byte)parameter.SubIndex,
                (ushort)parameter.DataType), data);
            var result = soltano.WriteParameter(request);
            if (result.Success)
            {
                return new WriteParameterResult(parameter, null);                
            }
            return new WriteParameterResult(parameter, ((DriverError)result).ErrorCode);
        }

        /// <summary>
        /// Requests to write parameters of the parameter addresses
        /// </summary>
        /// <param name="parameterValues">Dictionary with the parameter ids and their output values</param>
        /// <returns>Synchronous result if successful, otherwise an error code for each failed write action</returns>
        public IEnumerable<WriteParameterResult> WriteParameters(IDictionary<ParameterId, object> parameterValues)
        {
            var returnValue = new List<WriteParameterResult>();
            // Writes run one at a time in the dictionary's enumeration order, which a plain
            // IDictionary does not guarantee to be insertion order. A failed write does not stop
            // the remaining writes.
            foreach (var p in parameterValues)
            {
                returnValue.Add(WriteParameter(p.Key, p.Value));
            }
            return returnValue;
        }
    }
}

/*
 * Defines what a driver exposes: a name, a scan that yields connection id strings, connect and
 * disconnect by id, properties for each connection, initialize and shut-down hooks, and reads or
 * writes of parameters singly or in batches, each returning result objects that carry any error.
 */
using System.Collections.Generic;

namespace Lanrovel.Adapters.Communication.GDD.Contracts
{
    public interface IDriver
    {
        string Name { get; }

        ReadParameterResult ReadParameter(ParameterId parameter);

        WriteParameterResult WriteParameter(ParameterId parameter, object data);

        IEnumerable<ReadParameterResult> ReadParameters(IEnumerable<ParameterId> parameters);

        IEnumerable<WriteParameterResult> WriteParameters(IDictionary<ParameterId, object> parameterValues);

        IEnumerable<string> Scan();

        ConnectResult Connect(string connectionId);

        void Disconnect(string connectionId);

        void Initialize();

        void ShutDown();

        IDictionary<string, object> ConnectionProperties(string connectionId);
    }
}

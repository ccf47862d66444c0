/*
 * Forwards method calls, method-name queries and support checks to the methods adapter of the
 * communication adapter registered for the connection's channel, tracing each call. Only adapters
 * implementing ICommunicationAdapter2 supply one, and for any other adapter the lookup yields
 * null. Dependencies are injected in the constructor rather than in a separate start-up step.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Communication
{
    [Component]
    internal class Methods : IMethods
    {
        readonly ITracing tracing;

        [Dependency]
        public ICommunicationAdapterPool CommunicationAdapterPool { get; set; }

        public Methods()
        {
            this.tracing = SystemManager.GetTracing(this);
            SystemManager.InjectServices(this);
        }

        public IResult<IEnumerable<object>> Call(IConnection connection, string path, string methodName, params object[] parameters)
        {
            this.tracing.EnterService(connection, methodName, parameters);
            // The adapter is used without the null check that IsSupported performs, so this needs
            // a channel whose adapter implements ICommunicationAdapter2.
            var result = this.GetMethodsAdapter(connection).Call(connection, path, methodName, parameters);
            this.tracing.LeaveService(result);
            return result;
        }

        public IResult<IEnumerable<string>> GetMethodNames(IConnection connection, string path)
        {
            this.tracing.EnterService(connection);
            var result = this.GetMethodsAdapter(connection).GetMethodNames(connection, path);
            this.tracing.LeaveService(result);
            return result;
        }

        public bool IsSupported(IConnection connection, string path)
        {
            this.tracing.EnterService(connection);
            var methodsAdapter = this.GetMethodsAdapter(connection);
            if (methodsAdapter == null)
            {
                this.tracing.LeaveService(false);
                return false;
            }
            var result = methodsAdapter.IsSupported(connection, path);
            this.tracing.LeaveService(result);
            return result;
        }

        private IMethodsAdapter GetMethodsAdapter(IConnection connection)
        {
            // A pool result that is null or not an ICommunicationAdapter2 becomes null through as
            // and ?., so only the pool property and the connection have to be non-null.
            return (this.CommunicationAdapterPool.GetCommunicationAdapter(connection.Channel) as ICommunicationAdapter2)?.GetMethodsAdapter(connection);
        }
    }
}

using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceFunctions.Tests
{
    /// <summary>
    /// A service or model object of the program that the tested job calls through its interface:
    /// each call is answered by the given function (member name, arguments), or with null.
    /// </summary>
    internal class Fake<T> : RealProxy
    {
        private readonly Func<string, object[], object> answer;

        private Fake(Func<string, object[], object> answer) : base(typeof(T))
        {
            this.answer = answer;
        }

        public static T Create(Func<string, object[], object> answer = null) => (T)new Fake<T>(answer).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            if (call.MethodName == "GetHashCode")
            {
                return new ReturnMessage(this.GetHashCode(), null, 0, null, call);
            }

            if (call.MethodName == "Equals")
            {
                return new ReturnMessage(ReferenceEquals(this.GetTransparentProxy(), call.Args[0]), null, 0, null, call);
            }

            return new ReturnMessage(this.answer?.Invoke(call.MethodName, call.Args), null, 0, null, call);
        }
    }
}

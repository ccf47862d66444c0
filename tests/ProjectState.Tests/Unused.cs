using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace ProjectState.Tests
{
    /// <summary>
    /// A service that a component takes as a [Dependency] but the tested job never calls: every
    /// call fails.
    /// </summary>
    public class Unused<T> : RealProxy
    {
        private Unused() : base(typeof(T))
        {
        }

        public static void Register() => Lanrovel.Engineering.SystemManager.RegisterInstance((T)new Unused<T>().GetTransparentProxy());

        public override IMessage Invoke(IMessage msg) =>
            new ReturnMessage(new System.NotSupportedException(((IMethodCallMessage)msg).MethodName), (IMethodCallMessage)msg);
    }
}

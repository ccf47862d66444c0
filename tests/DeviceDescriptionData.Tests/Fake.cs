using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

/// <summary>
/// A service of the program that the tested job calls through its interface: each call is answered
/// by the given function (method name, arguments), or with null (zero for values).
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
        var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
        var result = answer?.Invoke(call.MethodName, call.Args);
        if (result == null && returnType.IsValueType && returnType != typeof(void))
        {
            result = Activator.CreateInstance(returnType);
        }

        return new ReturnMessage(result, null, 0, null, call);
    }
}

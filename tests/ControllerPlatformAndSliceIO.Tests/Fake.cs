using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

/// <summary>
/// A service or device object that the tested job calls through its interface: each call is answered
/// by the given function (method name, arguments) when its answer fits the return type, else with
/// null (zero for values).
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
        var method = (System.Reflection.MethodInfo)call.MethodBase;
        var returnType = method.ReturnType.IsGenericParameter ? method.GetGenericArguments()[method.ReturnType.GenericParameterPosition] : method.ReturnType;
        var result = answer?.Invoke(call.MethodName, call.Args);
        if (!returnType.IsInstanceOfType(result))
        {
            result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
        }

        return new ReturnMessage(result, null, 0, null, call);
    }
}

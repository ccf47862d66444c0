/*
 * Reflection shortcuts: Method finds a public method on a type, by default named after the calling
 * member, and InvokeStatic invokes a method with a null target, as static methods need.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ELREVIA.PackageManagerSelfUpdater
{
    internal static class Extensions
    {
        public static MethodInfo Method(this Type type, [CallerMemberName] string methodName = null)
        {
            return type.GetMethod(methodName);
        }

        public static object InvokeStatic(this MethodInfo method, params object[] parameters)
        {
            return method.Invoke(null, parameters);
        }
    }
}

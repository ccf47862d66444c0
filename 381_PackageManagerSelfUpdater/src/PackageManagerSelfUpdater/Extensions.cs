/*
 * Reflection shortcuts: Method finds a type's public method, named by default after the calling
 * member, and InvokeStatic calls it without an instance.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PackageManagerSelfUpdater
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

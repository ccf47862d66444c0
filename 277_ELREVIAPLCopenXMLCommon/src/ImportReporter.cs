/*
 * Delivers import messages to a reporter by looking up, through reflection, a public method named
 * ReportError or ReportWarning that takes one string, so any object with such a method can serve
 * as a reporter. The lookup result for each reporter type is cached in one of two static
 * dictionaries, and a reporter that is null or lacks the method turns the call into a no-op.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Forwards import messages to the ReportError/ReportWarning methods of any reporter object
    /// </summary>
    internal static class ImportReporter
    {
        private static Dictionary<Type, MethodInfo> s_reportErrorMethods = new Dictionary<Type, MethodInfo>();
        private static Dictionary<Type, MethodInfo> s_reportWarningMethods = new Dictionary<Type, MethodInfo>();

        public static void ReportError(object reporter, string message)
        {
            var method = GetMethod(reporter, s_reportErrorMethods, "ReportError");
            if (method == null)
                return;

            method.Invoke(reporter, new object[] { message });
        }

        public static void ReportWarning(object reporter, string message)
        {
            var method = GetMethod(reporter, s_reportWarningMethods, "ReportWarning");
            if (method == null)
                return;

            method.Invoke(reporter, new object[] { message });
        }

        private static MethodInfo GetMethod(object reporter, IDictionary<Type, MethodInfo> whichMethod, string whichMethodName)
        {
            if (reporter == null)
                return null;

            MethodInfo method;
            var type = reporter.GetType();
            // A null lookup result is cached too, so a type without the method is searched only
            // once and later messages to it are dropped.
            if (!whichMethod.TryGetValue(type, out method))
            {
                method = type.GetMethod(whichMethodName, new Type[] { typeof(string) });
                whichMethod[type] = method;
            }
            return method;
        }
    }
}

/*
 * Returns the executing assembly's code base, minus its first eight characters, followed by its
 * version.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Soltano.Logger
{
    public static class SoltanoLoggerInfo
    {
        public static string Version() => $"{Assembly.GetExecutingAssembly().GetName().CodeBase.Remove(0,8)} - {Assembly.GetExecutingAssembly().GetName().Version}";
    };
}

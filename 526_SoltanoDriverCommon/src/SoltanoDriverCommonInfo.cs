/*
 * Returns the assembly's code base with its first eight characters dropped, followed by the
 * assembly version.
 */
namespace Soltano.Driver.Common
{
    using System;
    using System.Reflection;

    public static class SoltanoDriverCommonInfo
    {

        public static string Version()
        {
            var info = Assembly.GetExecutingAssembly();
            return $@"{info.GetName().CodeBase.Remove(0, 8)} - {info.GetName().Version}";
        }
    }
}

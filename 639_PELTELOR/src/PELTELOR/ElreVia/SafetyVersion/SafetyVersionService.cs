// The safety extension's version service, declared by no part: written from its callers (the code writer's meta
// strings, which carry the partial version as the generator string, and the application object's installation
// check). The version is that of the safety implementation's assembly.
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyVersion
{
    [TypeGuid("{865521D4-F39C-42B3-A803-984784EB391D}")]
    public class SafetyVersionService : ISafetyVersionService
    {
        private static System.Version Version
        {
            get { return typeof(SafetyVersionService).Assembly.GetName().Version; }
        }

        /// <summary>Major and minor version, e.g. "1.0".</summary>
        public string GetPartialVersionString()
        {
            return Version.ToString(2);
        }

        public string GetFullVersionString()
        {
            return Version.ToString();
        }
    }
}

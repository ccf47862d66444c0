using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// Object names that are unique inside the scope of one host (a top level device), or of the
    /// whole project when no host is given. IEC identifiers ignore case, so the names do too.
    /// </summary>
    internal static class UniqueIdentifier
    {
        internal static string CreateUniqueIdentifier(int nProjectHandle, string stBaseName, IMetaObjectStub hostStub)
        {
            HashSet<string> names = GetNamesInScope(nProjectHandle, hostStub);
            string stName = stBaseName;
            for (int i = 1; names.Contains(stName); i++)
            {
                stName = stBaseName + "_" + i;
            }
            return stName;
        }

        internal static bool CheckUniqueIdentifier(int nProjectHandle, string stIdentifier, IMetaObjectStub hostStub)
        {
            return !GetNamesInScope(nProjectHandle, hostStub).Contains(stIdentifier);
        }

        private static HashSet<string> GetNamesInScope(int nProjectHandle, IMetaObjectStub hostStub)
        {
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (hostStub == null || APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(nProjectHandle, objectGuid).ObjectGuid == hostStub.ObjectGuid)
                {
                    names.Add(stub.Name);
                }
            }
            return names;
        }
    }
}

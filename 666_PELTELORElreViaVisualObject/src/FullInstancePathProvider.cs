/*
 * Gives a full instance path only for objects whose type is a visualization. The path is the
 * application name and the object name joined by a dot, with an empty application GUID. Any other
 * object type returns false with both outputs set to null.
 */
using System;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    #region FullInstancePathProvider
    /// <summary>
    /// Defines a provider to return the full instance path for a given visualization
    /// </summary>
    [TypeGuid("{ACA92FE1-9A07-420E-813C-686EB2909498}")]
    public class FullInstancePathProvider : IFullInstancePathProvider
    {
        #region IFullInstancePathProvider Members

        public bool GetFullInstancePath(int projectHandle, Guid objectGuid, string applicationName, out string fullInstancePath, out Guid? applicationGuid)
        {
            IMetaObjectStub visu = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            // The stub's ObjectType decides the result, so types derived from IVisualObject are
            // accepted as well.
            if (typeof(IVisualObject).IsAssignableFrom(visu.ObjectType))
            {
                fullInstancePath = applicationName + "." + visu.Name;
                applicationGuid = Guid.Empty;
                return true;
            }
            else
            {
                fullInstancePath = null;
                applicationGuid = null;
                return false;
            }
        }

        #endregion

    }
    #endregion
}

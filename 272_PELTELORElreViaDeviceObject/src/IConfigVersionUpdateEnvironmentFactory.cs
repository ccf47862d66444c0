/*
 * Two-step contract for a meta object's config version: a check returning a numeric code and
 * proposing newVersion, then the update from actualVersion.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [ReleasedInterfaceAttribute]
    public interface IConfigVersionUpdateEnvironmentFactory
    {
        UInt32 CheckUpdateConfigVersion(IMetaObject metaObject, Version actualVersion, out Version newVersion);
        void UpdateConfigVersion(IMetaObject metaObject, Version actualVersion,Version newVersion);
    }
}

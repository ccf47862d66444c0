/*
 * Maps type guids that the current profile cannot handle to the installed packages and plug-ins
 * that own them. Each guid is resolved to its type information; if the type belongs to a plug-in
 * that the profile marks as an extension, the last owning package is reported.
 * GetMissingTypeInformation turns this into records that the add-on model consumes. The derived
 * ProfileExtensionService adds a project-wide scan: it collects the type guids of every
 * non-transient object, of its embedded types and of its properties, and then runs them through
 * the same lookup.
 */
using _3S.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public class LegacyProfileExtensionService
    {
        /// <summary>
        /// Returns null unless the type is known, is owned by a plug-in, and that plug-in is an
        /// extension in the current profile. When several packages own the plug-in, the last one is
        /// returned.
        /// </summary>
        public IPackageInstallationInfo GetPackageInformation(Guid incompatibleType)
        {
            TypeInformation ti = APEnvironment.GetTypeInformation(incompatibleType);
            if (ti != null && ti.OwningComponent is OwningPlugInComponent && APEnvironment.Profile.IsExtension((ti.OwningComponent as OwningPlugInComponent).PlugInName.Guid))
            {
                IEnumerable<IPackageInstallationInfo> owningPackages = Common.GetOwningPackages((ti.OwningComponent as OwningPlugInComponent).PlugInName.Guid);
                if (owningPackages.Any())
                    return owningPackages.Last();
            }

            return null;
        }

        /// <summary>
        /// Guids with no owning package are left out, so the dictionary may hold fewer entries than
        /// the input.
        /// </summary>
        public IDictionary<Guid, IPackageInstallationInfo> GetPackageInformation(IEnumerable<Guid> incompatibleTypes)
        {
            IDictionary<Guid, IPackageInstallationInfo> retVal = new LDictionary<Guid, IPackageInstallationInfo>();
            foreach (Guid g in incompatibleTypes)
            {
                IPackageInstallationInfo pi = GetPackageInformation(g);
                if (pi != null)
                    retVal[g] = pi;
            }
            return retVal;
        }

        /// <summary>
        /// Lazily yields one record per plug-in-owned type. Types without a plug-in owner are
        /// skipped. When no package is found, the record gets an empty Guid, an empty name and
        /// version 0.0 from new Version().
        /// </summary>
        public IEnumerable<MissingTypeInformation2> GetMissingTypeInformation(IEnumerable<Guid> incompatibleTypes)
        {
            foreach (Guid guidType in incompatibleTypes)
            {
                OwningPlugInComponent owningPlugin = APEnvironment.GetTypeInformation(guidType).OwningComponent as OwningPlugInComponent;
                if (owningPlugin != null)
                {
                    var installationInfo = GetPackageInformation(guidType);
                    yield return new MissingTypeInformation2(
                        guidType, 
                        owningPlugin.PlugInInfo.Title, 
                        owningPlugin.PlugInName.Version,
                        installationInfo?.Id ?? Guid.Empty,
                        installationInfo?.Name.LocalizedString ?? string.Empty,
                        installationInfo?.Version ?? new Version());
                }
            }
        }
    }

    [Serializable]
    [TypeGuid("{6436B1AD-31CF-48E9-82D8-6961E5CD6035}")]
    public class ProfileExtensionService : LegacyProfileExtensionService, IProfileExtensionService2
    {
        #region IProfileExtensionService2 Members
        /// <summary>
        /// Hides the base method with the same body, so calls made through a
        /// ProfileExtensionService reference or through the interface reach this version.
        /// </summary>
        public new IEnumerable<MissingTypeInformation2> GetMissingTypeInformation(IEnumerable<Guid> incompatibleTypes)
        {
            foreach (Guid guidType in incompatibleTypes)
            {
                OwningPlugInComponent owningPlugin = APEnvironment.GetTypeInformation(guidType).OwningComponent as OwningPlugInComponent;
                if (owningPlugin != null)
                {
                    var installationInfo = GetPackageInformation(guidType);
                    yield return new MissingTypeInformation2(
                        guidType,
                        owningPlugin.PlugInInfo.Title,
                        owningPlugin.PlugInName.Version,
                        installationInfo?.Id ?? Guid.Empty,
                        installationInfo?.Name.LocalizedString ?? string.Empty,
                        installationInfo?.Version ?? new Version());
                }
            }
        }

        /// <summary>
        /// The objects are scanned eagerly, and the hash set drops duplicate guids. The records
        /// themselves are produced lazily by the guid overload.
        /// </summary>
        public IEnumerable<MissingTypeInformation2> GetMissingTypeInformation(int projectHandle)
        {
            LHashSet<Guid> typeGuids = new LHashSet<Guid>();
            // go through all objects and their properties and look for types with a TypeGuidAttribute
            foreach (Guid g in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, g);
                // Transient objects are skipped entirely, including their embedded types and
                // properties.
                if (typeof(ITransientObject).IsAssignableFrom(mos.ObjectType))
                    continue;
                AddTypeGuidIfExists(typeGuids, mos.ObjectType);
                foreach (Type t in mos.EmbeddedObjectTypes)
                    AddTypeGuidIfExists(typeGuids, t);
                // Properties are passed as instances, so the object overload reads the attribute
                // with FromObject.
                foreach (IObjectProperty o in mos.Properties)
                    AddTypeGuidIfExists(typeGuids, o);
            }
            return GetMissingTypeInformation(typeGuids);
        }

        /// <summary>
        /// Adds the type's TypeGuid if it has one. Null types and types without the attribute add
        /// nothing.
        /// </summary>
        private static void AddTypeGuidIfExists(LHashSet<Guid> set, Type type)
        {
            TypeGuidAttribute tg = type != null ? TypeGuidAttribute.FromType(type) : null;
            if (tg != null)
                set.Add(tg.Guid);
        }

        private static void AddTypeGuidIfExists(LHashSet<Guid> set, object obj)
        {
            TypeGuidAttribute tg = obj != null ? TypeGuidAttribute.FromObject(obj) : null;
            if (tg != null)
                set.Add(tg.Guid);
        }
        #endregion
    }
}

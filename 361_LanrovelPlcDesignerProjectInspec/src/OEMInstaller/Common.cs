/*
 * Collects the type GUIDs a project depends on, separates out those the running installation
 * cannot resolve, and reads the profile saved inside a project. CollectTypeGuids walks every
 * object stub, then adds GUIDs from the required-type providers and from an optional caller list.
 * A GUID counts as missing when APEnvironment.TryGetTypeInformation returns null. Both result sets
 * are HashSets, so a GUID found on many objects is stored once.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.InstallerIntegration;

namespace Lanrovel.PlcDesigner.ProjectInspection.Plugin.OEMInstaller
{
    public static class Common
    {

        internal static Version VersionEmpty
        {
            get
            {
                return new Version(0, 0, 0, 0);
            }
        }

        internal static void CollectTypeGuids(int projectHandle, HashSet<Guid> missingTypeGuids, HashSet<Guid> allTypeGuids, IEnumerable<Guid> additionalRequiredTypes = null)
        {
            foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub6 mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid) as IMetaObjectStub6;
                // Stubs whose object type implements IUnknownObject go straight to the GUID check,
                // whatever their deserialization info says.
                if (typeof(IUnknownObject).IsAssignableFrom(mostub.ObjectType))
                {
                    AddObjectTypesToList(missingTypeGuids, allTypeGuids, mostub);
                }
                else
                {
                    // When deserialization info names a type, only that type's GUID is recorded,
                    // and only as missing, not in allTypeGuids.
                    if ((mostub.IncompleteDeserializationInfo != null) && (mostub.IncompleteDeserializationInfo.Type != null))
                        missingTypeGuids.Add(TypeGuidAttribute.FromType(mostub.IncompleteDeserializationInfo.Type).Guid);
                    else
                        AddObjectTypesToList(missingTypeGuids, allTypeGuids, mostub);
                }
            }
            AddProviderTypes(projectHandle, allTypeGuids, missingTypeGuids);

            if (additionalRequiredTypes != null)
                foreach (var requiredTypeGuid in additionalRequiredTypes)
                {
                    if (APEnvironment.TryGetTypeInformation(requiredTypeGuid) == null)
                        missingTypeGuids.Add(requiredTypeGuid);
                    allTypeGuids.Add(requiredTypeGuid);
                }
        }

        /// <summary>
        /// Takes allTypeGuids before the missing set, the reverse of CollectTypeGuids' order; a
        /// handle with no existing project adds nothing.
        /// </summary>
        private static void AddProviderTypes(int projectHandle, HashSet<Guid> allTypeGuids, HashSet<Guid> missingTypeList)
        {
            if (APEnvironment.ObjectMgr.ExistsProject(projectHandle) == false)
                return;

            foreach (IRequiredTypeGuidProvider provider in APEnvironment.RequiredTypeGuidProviders)
            {
                foreach (Guid typeGuid in provider.GetRequiredTypeGuids(projectHandle))
                {
                    if (APEnvironment.TryGetTypeInformation(typeGuid) == null)
                        missingTypeList.Add(typeGuid);
                    allTypeGuids.Add(typeGuid);
                }
            }
        }

        private static void AddObjectTypesToList(HashSet<Guid> missingTypes, HashSet<Guid> allTypes, IMetaObjectStub6 mostub)
        {
            if (typeof(ITransientObject).IsAssignableFrom(mostub.ObjectType))  // do not add attributes of other applications to list
                return;

            List<Guid> typesToCheck = new List<Guid>();
            // An object type GUID of Guid.Empty is skipped, and null embedded or property lists
            // are ignored.
            if (mostub.ObjectTypeGuid != Guid.Empty)
                typesToCheck.Add(mostub.ObjectTypeGuid);
            if (mostub.EmbeddedObjectTypeGuids != null)
                typesToCheck.AddRange(mostub.EmbeddedObjectTypeGuids);
            if (mostub.PropertyTypeGuids != null)
                typesToCheck.AddRange(mostub.PropertyTypeGuids);

            // Every checked GUID goes into allTypes; those without type information also go into
            // missingTypes.
            foreach (Guid typeGuid in typesToCheck)
            {
                if (APEnvironment.TryGetTypeInformation(typeGuid) == null)
                {
                    missingTypes.Add(typeGuid);
                    allTypes.Add(typeGuid);
                }
                else
                {
                    allTypes.Add(typeGuid);
                }
            }
        }


        internal static bool TryGetSaveContextProfile(int projectHandle, out Profile profile, out string profileName)
        {
            if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, "SaveContext_Profile"))
            {
                using (var aux = new MemoryStream())
                {
                    APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "SaveContext_Profile", aux);
                    aux.Position = 0;
                    // The reader is left open on aux and may buffer past the first line, so the
                    // stream position is set explicitly afterwards.
                    using (var reader = new StreamReader(aux, Encoding.UTF8, false, 1, true))
                    {
                        profileName = reader.ReadLine();
                        // Assumes the name is followed by a one-byte line end: a name of "Abc" is
                        // 3 UTF-8 bytes, so the profile data is read from offset 4.
                        aux.Position = Encoding.UTF8.GetByteCount(profileName) + 1;
                        profile = Profile.FromStream(aux);
                    }
                    return true;
                }
            }
            else
            {
                profileName = null;
                profile = null;
                return false;
            }
        }
    }
}

/*
 * Builds a CycloneDX JSON bill of materials for a PLC device. Create walks the device's object
 * tree through CollectLibraries, which fills one dictionary, keyed by library display name, from
 * every library manager it meets. Create then turns each collected library into a component entry
 * and a dependency entry and serializes the root with Json.NET. The dictionary is the only shared
 * state and lives for one call.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.PlcDesigner.Essential.Plugin.SBOM;

/// <summary>
/// The bill of materials of the PLC's applications: one component per library that the library
/// managers below the device reference, with the libraries it depends on.
/// </summary>
internal partial class SBOMGeneratorForPlcApplication
{
    public static string Create(IDeviceObject devicePlc)
    {
        // A null device yields null, not an empty document.
        if (devicePlc == null)
        {
            return null;
        }

        int nProjectHandle = devicePlc.MetaObject.ProjectHandle;
        // DisplayName is the key and is also used as bom-ref and dependency ref, so a library
        // referenced by several applications appears once.
        var libraries = new Dictionary<string, IManagedLibrary>();
        CollectLibraries(nProjectHandle, devicePlc.MetaObject.ObjectGuid, libraries);

        // The serial number is a new GUID on each call, so two runs over an unchanged project
        // never give identical JSON.
        var root = new Rootobject
        {
            bomFormat = "CycloneDX",
            specVersion = "1.4",
            serialNumber = "urn:uuid:" + Guid.NewGuid(),
            version = 1,
        };
        root.metadata.timestamp = DateTime.UtcNow;
        root.metadata.component.type = "application";
        root.metadata.component.name = devicePlc.MetaObject.Name;
        // A library without a version gets an empty string, and every component gets an empty
        // license list.
        root.components = libraries.Values.Select(library => new Component1
        {
            bomref = library.DisplayName,
            type = "library",
            publisher = library.Company,
            name = library.Title,
            version = library.Version?.ToString() ?? string.Empty,
            licenses = new License[0],
        }).ToArray();
        // dependsOn takes the library's Dependencies as they are, or an empty array when that is
        // null; the entries are not checked against the collected display names.
        root.dependencies = libraries.Values.Select(library => new Dependency
        {
            _ref = library.DisplayName,
            dependsOn = library.Dependencies ?? new string[0],
        }).ToArray();
        return JsonConvert.SerializeObject(root, Formatting.Indented);
    }

    private static void CollectLibraries(int nProjectHandle, Guid objectGuid, Dictionary<string, IManagedLibrary> libraries)
    {
        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
        if (metaObject.Object is ILibManObject libMan)
        {
            foreach (ILibManItem item in libMan.GetAllLibraries(true))
            {
                // Managed items give their library directly and placeholder items give their
                // effective resolution; any other item, or an unresolved placeholder, gives null
                // and is skipped.
                IManagedLibrary library = (item as IManagedLibManItem)?.ManagedLibrary ?? (item as IPlaceholderLibManItem)?.EffectiveResolution;
                // On a duplicate display name the first library found is kept and later ones are
                // ignored.
                if (library != null && !libraries.ContainsKey(library.DisplayName))
                {
                    libraries.Add(library.DisplayName, library);
                }
            }
        }
        // The recursion enters every sub-object whatever its type, so library managers at any
        // depth are found; depth-first order decides which one wins a display-name clash.
        foreach (Guid subObjectGuid in metaObject.SubObjectGuids)
        {
            CollectLibraries(nProjectHandle, subObjectGuid, libraries);
        }
    }
}

using ELREVIA.APPlugInAnalyzer.Internal;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security.Cryptography;

namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Represents a factory to register build after analyzing.</summary>
    class PlugInAnalyzerResultFactory
    {
        /*-------------------------------------------------------------------*/
        private readonly RelatedFilesCollector _relatedFilesCollector;
        /// <summary>
        /// Used to combine the base directory with module file names when checking related files.
        /// </summary>
        private readonly IFileSystem _fileSystem;

        public PlugInAnalyzerResultFactory(IFileSystem fileSystem, ILogger logger)
        {
            _relatedFilesCollector = new RelatedFilesCollector(fileSystem, logger);
            _fileSystem = fileSystem;
        }

        /*-------------------------------------------------------------------*/
        public PlugInComponent PlugInComponent(_AssemblyInfo assemblyInfo, bool includeTypeInfos, string baseDir)
        {
            var plugInComponent = new PlugInComponent
            {
                AssemblyName = assemblyInfo.GetFullName(),
                Codebase = assemblyInfo.Location,
                ProcessorArchitecture = assemblyInfo.ProcessorArchitecture,

                // From assemblyinfo
                Title = assemblyInfo.Title,
                Description = assemblyInfo.Description,
                Company = assemblyInfo.Company,
                Product = assemblyInfo.Product,
                Copyright = assemblyInfo.Copyright,
                Trademark = assemblyInfo.Trademark,

                // From ELREVIAPlugInAttribute
                APLayer = assemblyInfo.PlugInInfo.APLayer,
                LicenseProtectionData = assemblyInfo.PlugInInfo.LicenseProtectionData,
                AlternativeLicenseProtectionData = assemblyInfo.PlugInInfo.AlternativeLicenseProtectionData,
                Guid = assemblyInfo.PlugInInfo.Guid,
                Version = assemblyInfo.Version,
                PlugInKey = assemblyInfo.PlugInInfo.Key,
                PlugInKeyFlags = assemblyInfo.PlugInInfo.KeyFlags,
                AlternativeLicenseInformationTextResourceName = assemblyInfo.PlugInInfo.AlternativeLicenseInformationTextResourceName,
                AlternativeLicenseInformationTextResourceIdentifier = assemblyInfo.PlugInInfo.AlternativeLicenseInformationTextResourceIdentifier,

                LicenseAgreementResourceName = assemblyInfo.LicenseAgreementResourceName,

                RelatedFiles = RelatedFiles(assemblyInfo, baseDir)
            };

            if (includeTypeInfos)
            {
                // Plug-in types without a type GUID are dropped, because TypeInformation returns
                // null for them.
                plugInComponent.TypeInfos = assemblyInfo.Types
                    .Select((type) => TypeInformation(type, false, false))
                    .Where(typeInfo => typeInfo != null)
                    .ToArray();
            }

            return plugInComponent;
        }

        /*-------------------------------------------------------------------*/
        public InterfaceComponent InterfaceComponent(_AssemblyInfo itfAssembly, IEnumerable<_AssemblyInfo> allAssemblies, bool includeTypeInfos, string baseDir)
        {
            var interfaceComponent = new InterfaceComponent
            {
                AssemblyName = itfAssembly.GetFullName(),
                Codebase = itfAssembly.Location,
                RuntimeVersion = itfAssembly.RuntimeVersion,
                ProcessorArchitecture = itfAssembly.ProcessorArchitecture,

                RelatedFiles = RelatedFiles(itfAssembly, baseDir),
            };

            if (includeTypeInfos)
            {
                var newTypes = new List<TypeInformation>();

                // Sorted by old-style name so the list order stays the same across runs, whatever
                // the metadata order.
                newTypes.AddRange(itfAssembly.Types
                    .OrderBy(type => NameHelper.ConvertTypeToOldStyle(type.FullName))
                    .Select((type) => TypeInformation(type, true, false))
                    .Where(typeInfo => typeInfo != null));

                // Each exported name is matched by old-style name against all assemblies in the
                // bundle; the first match wins and names with no match are skipped.
                var releasedForwardedTypes = itfAssembly.ExportedTypes.Select(forwardedTypeName =>
                     allAssemblies.Select(asm =>
                        asm.Types.FirstOrDefault(t =>
                          NameHelper.ConvertTypeToOldStyle(t.FullName) == NameHelper.ConvertTypeToOldStyle(forwardedTypeName))
                      ).FirstOrDefault(type => type != null)
                     ).Where(type => type != null);

                // Forwarded types follow the declared types and carry the name of the assembly
                // that defines them.
                newTypes.AddRange(releasedForwardedTypes.Select((type) => TypeInformation(type, true, true))
                    .Where(typeInfo => typeInfo != null));

                interfaceComponent.TypeInfos = newTypes;
            }

            return interfaceComponent;
        }

        /*-------------------------------------------------------------------*/
        public GacComponent GacComponent(_AssemblyInfo assemblyInfo, string baseDir)
        {
            var gacComponent = new GacComponent
            {
                Name = assemblyInfo.GetFullName(),
                Codebase = assemblyInfo.Location,
                RelatedFiles = RelatedFiles(assemblyInfo, baseDir)
            };

            return gacComponent;
        }

        /*-------------------------------------------------------------------*/
        public LicenseAgreementResourceInfo LicenseAgreementResourceInfo(_AssemblyInfo assemblyInfo)
        {
            var lai = new LicenseAgreementResourceInfo
            {
                AssemblyName = assemblyInfo.GetFullName(),
                LicenseAgreementResourceName = assemblyInfo.LicenseAgreementResourceName
            };

            return lai;
        }

        /*-------------------------------------------------------------------*/
        public FailedDependency FailedDependency(KeyValuePair<string, string> failedDependency, HashSet<string> failedButFoundInGac)
        {
            var fd = new FailedDependency
            {
                Name = failedDependency.Key,
                Cause = failedDependency.Value,
                FoundInGac = failedButFoundInGac.Contains(failedDependency.Key)
            };
            return fd;
        }

        /*-------------------------------------------------------------------*/
        /// <summary>Creates the type information for a type of a plug-in or interface component.</summary>
        /// <param name="typeInfo">The analyzed type.</param>
        /// <param name="interfaceComponent">if <c>true</c>, the type belongs to an interface component and is kept even without a type GUID.</param>
        /// <param name="forwarded">if <c>true</c>, the type is a forwarded type.</param>
        /// <returns>The type information, or null if the type is skipped.</returns>
        private TypeInformation TypeInformation(_TypeInfo typeInfo, bool interfaceComponent, bool forwarded)
        {
            // A type without a GUID is skipped only for plug-ins; interface types are always
            // reported.
            if (typeInfo.TypeGuid == Guid.Empty && !interfaceComponent)
            {
                return null;
            }

            var types = new TypeInformation
            {
                TypeGuid = typeInfo.TypeGuid,
                TypeName = NameHelper.ConvertTypeToOldStyle(typeInfo.FullName),
                SystemItf = (typeInfo as _ClassInfo)?.SystemInterface,
                TypeForwardedTo = forwarded ? typeInfo.AssemblyInfo.GetFullName() : null,
                TypeForwardedFrom = typeInfo.APTypeForwardedFrom,

                ItfTypes = typeInfo.InterfaceRefNames.Select(name => NameHelper.ConvertTypeToOldStyle(name)).ToArray(),
            };

            switch (typeInfo)
            {
                case _ClassInfo classInfo:
                    types.Kind = TypeKind.Class;
                    types.Checksum = Checksum.ForClass(classInfo);
                    break;

                case _StructInfo structInfo:
                    // Structs are reported as Class and use the class checksum.
                    types.Kind = TypeKind.Class;
                    types.Checksum = Checksum.ForClass(structInfo);
                    break;

                case _InterfaceInfo interfaceInfo:
                    types.Kind = TypeKind.Interface;
                    // Interface and delegate checksums are turned into text with the invariant
                    // culture, so the text does not depend on machine settings; null stays null.
                    types.Checksum = Checksum.ForInterface(interfaceInfo)?.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case _EnumInfo enumInfo:
                    types.Kind = TypeKind.Enum;
                    // Enums get no checksum; their member values are reported instead.
                    types.ReleasedEnumMembers = enumInfo.Values;
                    break;

                case _DelegateInfo delegateInfo:
                    types.Kind = TypeKind.Delegate;
                    types.Checksum = Checksum.ForDelegate(delegateInfo)?.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
            }

            return types;
        }

        private RelatedFiles RelatedFiles(_AssemblyInfo assemblyInfo, string baseDir)
        {
            var paths = _relatedFilesCollector.ResolveRelatedFiles(assemblyInfo);

            var moduleFiles = new List<string>();

            // A module file is listed only when neither its path under the base directory nor its
            // plain name is one of the resolved related-file paths.
            foreach (var moduleFile in assemblyInfo.ModuleFiles)
            {
                // try absolute path first
                var absolutePath = _fileSystem.Path.Combine(baseDir, moduleFile);

                if (Testutil(absolutePath))
                    continue;

                // try relative path, fallback
                if (!Testutil(moduleFile))
                    moduleFiles.Add(moduleFile);
            }

            var relatedFiles = new RelatedFiles
            {
                LinkedResources = paths.Select(p => p.Item1).ToArray(),
                ModuleFiles = moduleFiles,
                SatelliteAssemblies = _relatedFilesCollector.GetSatelliteAssemblies(assemblyInfo.Location),
            };

            return relatedFiles;

            // The comparison is exact and case-sensitive, so paths that differ only in case or
            // separators do not match.
            bool Testutil(string path) => paths.Any(p => p.Item2 == path);
        }
    }
}

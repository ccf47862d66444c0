/*
 * Walks a plug-in assembly and everything it references, reading each file's metadata without
 * loading it. Analyze drains a queue held in the shared AssemblyAnalyzerContext. Each dequeued
 * path is read by ProcessAssembly into an _AssemblyInfo, recorded as done and handed to the base
 * type resolver, and its references are then probed on disk and queued. The graph is therefore
 * visited breadth-first, with repeated paths and full names skipped. Framework references are only
 * registered and never opened. Problems are reported through the context's logging and failure
 * collections, except for exceptions raised while reading a file, such as an unhandled machine
 * type or a malformed attribute value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;

namespace ELREVIA.APPlugInAnalyzer.Internal
{
    internal class AssemblyAnalyzer
    {
        public AssemblyAnalyzer(IPlugInAnalyzerEnvironment environment)
        {
            _environment = environment;
        }

        /// <summary>
        /// Seeds the queue with the plug-in path under a null name, so it is never recorded as
        /// pending by name, then loops until the queue is empty. The returned collection is the
        /// context's live view of done assemblies, so a context reused for another call keeps
        /// earlier results in it.
        /// </summary>
        public ICollection<_AssemblyInfo> Analyze(string assemblyPath, AssemblyAnalyzerContext context)
        {
            context.AddPendingAssembly(assemblyPath, null);

            while (context.HasPendingAssemblies)
            {
                var pendingAssemblyPath = context.NextPendingAssemblyPath();

                // Two references can resolve to the same file under different names, which queues
                // that path twice; this case-insensitive path check keeps the file from being read
                // again.
                if (context.IsAssemblyDoneByPath(pendingAssemblyPath))
                    continue;

                // Only the path given to Analyze counts as the main plug-in; any other assembly
                // carrying plug-in info is reported as a forbidden direct reference.
                var isMainPlugIn = pendingAssemblyPath == assemblyPath;
                var assemblyInfo = ProcessAssembly(isMainPlugIn, pendingAssemblyPath, context);

                // Marking the assembly done before its references are analysed lets a reference
                // back to it be skipped by name, which keeps reference cycles from looping.
                context.MarkAssemblyAsDone(assemblyInfo);
                context.BaseTypeResolver.AddAssembly(assemblyInfo);

                AnalyzeReferences(assemblyInfo, context);
            }

            return context.DoneAssemblies;
        }

        /// <summary>
        /// Skips each reference that is already done or already queued. These checks compare
        /// full-name strings, so they rely on ProcessAssemblyReferences and GetFullName both
        /// building names through NameHelper.
        /// </summary>
        private void AnalyzeReferences(_AssemblyInfo assemblyInfo, AssemblyAnalyzerContext context)
        {
            foreach (var asmRefFullName in assemblyInfo.AssemblyReferences)
            {
                if (context.IsAssemblyDoneByName(asmRefFullName))
                    continue;
                if (context.IsAssemblyPending(asmRefFullName))
                    continue;

                var asmName = new AssemblyName(asmRefFullName);
                // Framework assemblies are not searched for; the resolver only learns their names.
                if ( _environment.IsFrameworkAssembly(asmName) )
                    context.BaseTypeResolver.AddFrameworkAssembly(asmName.FullName);
                else
                    AnalyzeReference(asmName, context);
            }
        }

        /// <summary>
        /// Tries the probing paths in order and queues the first file that exists, under the
        /// reference's full name. When no file exists, strong-named references are logged according
        /// to whether the Global Assembly Cache holds them. Every miss is stored in
        /// FailedDependencies keyed by full name, and a later miss for the same name replaces the
        /// earlier message.
        /// </summary>
        private void AnalyzeReference(AssemblyName asmName, AssemblyAnalyzerContext context)
        {
            var probingPaths = CreateProbingPaths(context.BaseDir, asmName);

            var foundPath = probingPaths.FirstOrDefault(p => _environment.FileSystem.File.Exists(p));
            if (foundPath != null)
            {
                context.AddPendingAssembly(foundPath, asmName.FullName);
            }
            else
            {
                var token = asmName.GetPublicKeyToken();
                if ( (token != null) && (token.Length > 0) && !_environment.IsFrameworkAssembly(asmName) )
                {
                    var message = "Did not find any matching assembly in the search path while searching for " + asmName.FullName + ".";
                    // A copy in the Global Assembly Cache only earns a warning, logged as a
                    // warning whatever DisableReferenceChecks says, and the name is also kept in
                    // FailedButFoundInGac.
                    if (_environment.IsAssemblyInGac(asmName))
                    {
                        message += " However, the Assembly was found in the Global Assembly Cache.";
                        context.FailedButFoundInGac.Add(asmName.FullName);
                        context.LogWarning(message);
                    }
                    else
                    {
                        context.LogReferenceCheckProblem(message);
                    }

                    context.FailedDependencies[asmName.FullName] = message;
                }
                else
                {
                    // Reached by references that have no public key token.
                    var err = "Error: No assembly found for: " + asmName.FullName;
                    context.LogReferenceCheckProblem(err);
                    context.FailedDependencies[asmName.FullName] = err;
                }
            }
        }

        /// <summary>
        /// Reads one file through PEReader and MetadataReader into an _AssemblyInfo. The order of
        /// steps matters. Attributes are processed first because they set PlugInInfo, the
        /// additional file references and possibly the license resource name. The reference step
        /// (through IsInterface and IsAdditionalFileReference), the license fallback and the final
        /// plug-in check all read those values.
        /// </summary>
        private _AssemblyInfo ProcessAssembly(bool isMainPlugIn, string assemblyPath, AssemblyAnalyzerContext context)
        {
            using var assemblyStream = _environment.FileSystem.File.OpenRead(assemblyPath);
            var peReader = new PEReader(assemblyStream);
            var metaReader = peReader.GetMetadataReader();

            var asmDef = metaReader.GetAssemblyDefinition();
            // These analyzers are built per file because they are bound to this file's metadata
            // reader, while the disassembler is shared by the whole analyzer.
            var attributeAnalyzer = new AttributeAnalyzer(metaReader, _disassembler);
            var typeAnalyzer = new TypeAnalyzer(metaReader, attributeAnalyzer, _disassembler);

            // The public key token is derived from the full public key in the assembly definition
            // and written as lower-case hex.
            var assemblyInfo = new _AssemblyInfo
            {
                Location = assemblyPath,
                Name = metaReader.GetString(asmDef.Name),
                Version = asmDef.Version,
                Culture = GetCulture(metaReader, asmDef.Culture),
                PublicKeyToken = metaReader.GetBlobBytes(asmDef.PublicKey).GetKeyTokenFromFullKey().ToHexToken().ToLower(),
                ProcessorArchitecture = GetProcessorArchitecture(peReader),
                RuntimeVersion = metaReader.MetadataVersion
            };

            ProcessAssemblyAttributes(attributeAnalyzer, asmDef, assemblyInfo);
            ProcessAssemblyReferences(metaReader, asmDef, assemblyInfo, context);
            ProcessTypeReferences(metaReader, assemblyInfo);
            ProcessExportedTypes(metaReader, assemblyInfo);
            ProcessModules(metaReader, assemblyPath, assemblyInfo);
            ResolveLicenseAgreementResourceName(metaReader, attributeAnalyzer, asmDef, assemblyInfo);

            // Type details are only gathered when the context asks for them; otherwise Types is
            // not set here.
            if (context.IncludeTypeInfos)
                ProcessTypeDefinitions(metaReader, typeAnalyzer, assemblyInfo);

            if (!isMainPlugIn && assemblyInfo.IsPlugIn())
            {
                context.LogReferenceCheckProblem(
                    "Plug-in component '" + assemblyInfo.GetFullName() + "' is directly referenced. This is not allowed!");
            }

            return assemblyInfo;
        }

        /// <summary>
        /// Passes only top-level type definitions, those without a declaring type, to
        /// TypeAnalyzer.ProcessType, and flattens the sequences it returns into one array.
        /// </summary>
        private static void ProcessTypeDefinitions(MetadataReader metaReader, TypeAnalyzer typeAnalyzer, _AssemblyInfo assemblyInfo)
        {
            assemblyInfo.Types = metaReader.TypeDefinitions
                .Where(hTypeDefinition => !hTypeDefinition.IsNil && metaReader.GetTypeDefinition(hTypeDefinition).GetDeclaringType().IsNil)
                .SelectMany(hTypeDefinition => typeAnalyzer.ProcessType(hTypeDefinition, assemblyInfo, null))
                .ToArray();
        }

        /// <summary>
        /// Collects the names of module files that exist in the assembly's folder and whose
        /// combined path differs from the assembly path. The main module's name is checked first,
        /// then each manifest file entry that contains metadata; resource-only files are ignored.
        /// For example, an assembly at dir/A.dll whose main module is named A.dll combines to its
        /// own path and is not listed.
        /// </summary>
        private void ProcessModules(MetadataReader metaReader, string assemblyPath, _AssemblyInfo assemblyInfo)
        {
            var moduleFiles = new List<string>();

            var assemblyDirName = _environment.FileSystem.Path.GetDirectoryName(assemblyPath);

            var mainModule = metaReader.GetModuleDefinition();
            var mainModuleName = metaReader.GetString(mainModule.Name);
            var mainModuleFile = _environment.FileSystem.Path.Combine(assemblyDirName, mainModuleName);
            if ((assemblyPath != mainModuleFile) && _environment.FileSystem.File.Exists(mainModuleFile))
                moduleFiles.Add(mainModuleName);

            foreach (var hAssemblyFile in metaReader.AssemblyFiles)
            {
                var assemblyFile = metaReader.GetAssemblyFile(hAssemblyFile);
                if (assemblyFile.ContainsMetadata)
                {
                    var moduleName = metaReader.GetString(assemblyFile.Name);
                    var moduleFile = _environment.FileSystem.Path.Combine(assemblyDirName, moduleName);
                    if ((assemblyPath != moduleFile) && _environment.FileSystem.File.Exists(moduleFile))
                        moduleFiles.Add(moduleName);
                }
            }

            assemblyInfo.ModuleFiles = moduleFiles;
        }

        /// <summary>
        /// Keeps only exported types that are forwarders, stored as full type names.
        /// </summary>
        private static void ProcessExportedTypes(MetadataReader metaReader, _AssemblyInfo assemblyInfo)
        {
            assemblyInfo.ExportedTypes = metaReader.ExportedTypes
                .Select(hExportedType => metaReader.GetExportedType(hExportedType))
                .Where(exportedType => exportedType.IsForwarder)
                .Select(exportedType => metaReader.GetFullName(exportedType))
                .ToArray();
        }

        /// <summary>
        /// Records the full name of every type reference, in metadata table order.
        /// </summary>
        private static void ProcessTypeReferences(MetadataReader metaReader, _AssemblyInfo assemblyInfo)
        {
            assemblyInfo.TypeReferences = metaReader.TypeReferences
                .Select(hTypeReference => metaReader.GetTypeReference(hTypeReference))
                .Select(typeReference => metaReader.GetFullName(typeReference))
                .ToArray();
        }

        /// <summary>
        /// Builds a full name for each assembly reference from its name, version, culture (or
        /// "neutral") and public key or token in hex. These names become AssemblyReferences, which
        /// AnalyzeReferences then follows.
        /// </summary>
        private void ProcessAssemblyReferences(MetadataReader metaReader, AssemblyDefinition asmDef, _AssemblyInfo assemblyInfo, AssemblyAnalyzerContext context)
        {
            var assemblyPaths = new List<string>();

            foreach (var hAssemblyReference in metaReader.AssemblyReferences)
            {
                var assemblyReference = metaReader.GetAssemblyReference(hAssemblyReference);
                var culture = GetCulture(metaReader, assemblyReference.Culture);
                var pubKeyToken = metaReader.GetBlobBytes(assemblyReference.PublicKeyOrToken).ToHexToken();
                var assemblyFullName = NameHelper.GetAssemblyFullName(metaReader.GetString(assemblyReference.Name), assemblyReference.Version, culture, pubKeyToken);

                var asmName = new AssemblyName(assemblyFullName);
                // References declared as additional files are left out entirely, so they are never
                // probed or reported as missing.
                if (assemblyInfo.IsAdditionalFileReference(asmName.Name))
                    continue;

                // An interface component, one that is neither a plug-in nor strong-named itself,
                // may only reference strong-named assemblies from the framework; any other such
                // reference is reported but still recorded.
                if (assemblyInfo.IsInterface() && !pubKeyToken.Equals("null", StringComparison.InvariantCultureIgnoreCase) && !_environment.IsFrameworkAssembly(asmName))
                {
                    context.LogReferenceCheckProblem($"Interface component '{assemblyInfo.GetFullName()}' references strong named assembly '{assemblyFullName}'. This is not allowed!");
                }

                assemblyPaths.Add(assemblyFullName);
            }

            assemblyInfo.AssemblyReferences = assemblyPaths;
        }

        /// <summary>
        /// A name already set from the attribute is kept. Otherwise the first manifest resource
        /// with the license suffix is taken, and only when there is none are the assembly
        /// attributes scanned again for the license attribute.
        /// </summary>
        private static void ResolveLicenseAgreementResourceName(MetadataReader metaReader, AttributeAnalyzer attributeAnalyzer, AssemblyDefinition asmDef, _AssemblyInfo assemblyInfo)
        {
            if (string.IsNullOrEmpty(assemblyInfo.LicenseAgreementResourceName))
            {
                assemblyInfo.LicenseAgreementResourceName = GetLicenseAgreementResourceName(metaReader);
                if (string.IsNullOrEmpty(assemblyInfo.LicenseAgreementResourceName))
                {
                    attributeAnalyzer.ProcessAttributes(asmDef.GetCustomAttributes(),
                        (fullName, attrib) =>
                        {
                            if (fullName == "PELTELOR.ElreVia.Core.Components.LicenseAgreementResourceNameAttribute")
                            {
                                assemblyInfo.LicenseAgreementResourceName = attributeAnalyzer.GetFirstFixedValueAsString(attrib);
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Maps the PE machine field to a ProcessorArchitecture. An I386 image is X86 only when its
        /// CLR header sets Requires32Bit, and MSIL otherwise, since architecture-neutral images are
        /// also marked I386. Amd64 maps directly. Any other machine, such as ARM64, throws, and the
        /// exception propagates out of Analyze.
        /// </summary>
        private static ProcessorArchitecture GetProcessorArchitecture(PEReader peReader)
        {
            var peHeaders = peReader.PEHeaders;
            switch (peHeaders.CoffHeader.Machine)
            {
                case Machine.I386:
                    {
                        return ((peHeaders.CorHeader.Flags & CorFlags.Requires32Bit) != 0)
                            ? ProcessorArchitecture.X86
                            : ProcessorArchitecture.MSIL;
                    }
                case Machine.Amd64:
                    return ProcessorArchitecture.Amd64;

                default:
                    throw new InvalidOperationException($"Unhandled machine type: {peHeaders.CoffHeader.Machine}");
            }
        }

        /// <summary>
        /// Returns "neutral" when the handle is nil or names an empty string, the wording used for
        /// the culture part of assembly full names.
        /// </summary>
        private static string GetCulture(MetadataReader metaReader, StringHandle cultureHandle)
        {
            string culture = null;
            if (!cultureHandle.IsNil)
                culture = metaReader.GetString(cultureHandle);

            if (string.IsNullOrEmpty(culture))
                culture = "neutral";

            return culture;
        }

        /// <summary>
        /// AdditionalFileReferences is reset to an empty list before the attributes are read,
        /// because ProcessAssemblyAttribute appends to it. Plug-in info is kept only when the GUID
        /// attribute supplied a non-empty GUID, so an assembly without one is not a plug-in even if
        /// it carries key or license attributes.
        /// </summary>
        private static void ProcessAssemblyAttributes(AttributeAnalyzer attributeAnalyzer, AssemblyDefinition asmDef, _AssemblyInfo assemblyInfo)
        {
            var plugInInfo = new _PlugInInfo();
            assemblyInfo.AdditionalFileReferences = new List<_AdditionalFileReference>();

            attributeAnalyzer.ProcessAttributes(asmDef.GetCustomAttributes(), (fullName, attrib) => ProcessAssemblyAttribute(attributeAnalyzer, fullName, attrib, assemblyInfo, plugInInfo));

            if (plugInInfo.Guid != Guid.Empty)
                assemblyInfo.PlugInInfo = plugInInfo;
        }

        /// <summary>
        /// Each CheckAndSetValue call compares the attribute name and, on a match, fetches,
        /// converts and assigns a value; the || chain stops at the first match. Guid.Parse and
        /// int.Parse throw on malformed attribute text. Attributes not in the chain fall through to
        /// the three special cases below, and any other attribute is ignored.
        /// </summary>
        private static void ProcessAssemblyAttribute(AttributeAnalyzer attributeAnalyzer, string fullName, System.Reflection.Metadata.CustomAttribute attrib, _AssemblyInfo assemblyInfo, _PlugInInfo plugInInfo)
        {
            var result =
                   CheckAndSetValue(fullName, "PELTELOR.ElreVia.Core.Components.PlugInGuidAttribute", attrib, attributeAnalyzer.GetFirstFixedValueAsString, s => Guid.Parse(s), v => { plugInInfo.Guid = v; })
                || CheckAndSetValue(fullName, AttributeNames.Company, attrib, attributeAnalyzer.GetFirstFixedValueAsString, s => s, v => { assemblyInfo.Company = v; })
                || CheckAndSetValue(fullName, AttributeNames.Copyright, attrib, attributeAnalyzer.GetFirstFixedValueAsString, s => s, v => { assemblyInfo.Copyright = v; })
                || CheckAndSetValue(fullName, AttributeNames.Description, attrib, attributeAnalyzer.GetFirstFixedValueAsString, s => s, v => { assemblyInfo.Description = v; })
                || CheckAndSetValue(fullName, AttributeNames.Product, attrib, attributeAnalyzer.GetFirstFixedValueAsString, s => s, v => { assemblyInfo.Product = v; })
                || CheckAndSetValue(fullName, AttributeNames.Title, attrib, attributeAnalyzer.GetFirstFixedValueAsString, s => s, v => { assemblyInfo.Title = v; })
                || CheckAndSetValue(fullName, AttributeNames.Trademark, attrib, attributeAnalyzer.GetFirstFixedValueAsString, s => s, v => { assemblyInfo.Trademark = v; })
                || CheckAndSetValue(fullName, "PELTELOR.ElreVia.Core.Licensing.LicenseProtectionAttribute", attrib, attributeAnalyzer.GetFirstFixedValueAsStringArray, s => s, v => { plugInInfo.LicenseProtectionData = v; })
                || CheckAndSetValue(fullName, "PELTELOR.ElreVia.Core.Licensing.AlternativeLicenseProtectionAttribute", attrib, attributeAnalyzer.GetFirstFixedValueAsStringArray, s => s, v => { plugInInfo.AlternativeLicenseProtectionData = v; })
                || CheckAndSetValue(fullName, "PELTELOR.ElreVia.Core.Components.PlugInLayerAttribute", attrib, attributeAnalyzer.GetFirstFixedValueAsString, s => int.Parse(s), v => { plugInInfo.APLayer = v; })
                || CheckAndSetValue(fullName, "PELTELOR.ElreVia.Core.Components.LicenseAgreementResourceNameAttribute", attrib, attributeAnalyzer.GetFirstFixedValueAsString, s => s, v => { assemblyInfo.LicenseAgreementResourceName = v; })
                ;

            if (result)
                return;

            // Requires at least one positional value. The first value is the key and each later
            // one becomes a key flag, so values ("k", "a", "b") give Key "k" and KeyFlags ["a",
            // "b"].
            if (fullName == "PELTELOR.ElreVia.Core.Components.PlugInKeyAttribute")
            {
                var attValues = attributeAnalyzer.GetAttributeValues(attrib, out var namedParameters);

                var key = (string)attValues[0];
                plugInInfo.Key = key;

                var keyFlags = new string[attValues.Length - 1];
                Array.Copy(attValues, 1, keyFlags, 0, attValues.Length - 1);
                plugInInfo.KeyFlags = keyFlags;
            }
            else if (fullName == "PELTELOR.ElreVia.Core.Components.AdditionalFileReferencesAttribute")
            {
                // An attribute whose first value is not a string array yields null and adds
                // nothing.
                var fileRefs = GetAdditionalFileRefs(attrib, attributeAnalyzer, out var opt, out var usePatternMatching);
                if (fileRefs != null)
                {
                    var item = new _AdditionalFileReference { FileReferences = fileRefs, Optional = opt, UsePatternMatching = usePatternMatching };
                    assemblyInfo.AdditionalFileReferences.Add(item);
                }
            }
            else if (fullName == "PELTELOR.ElreVia.Core.Components.AlternativeLicenseInformationTextAttribute")
            {
                // Expects two positional values: the resource name followed by the resource
                // identifier.
                var attValues = attributeAnalyzer.GetAttributeValues(attrib, out var namedParameters);

                plugInInfo.AlternativeLicenseInformationTextResourceName = (string)attValues[0];
                plugInInfo.AlternativeLicenseInformationTextResourceIdentifier = (string)attValues[1];
            }
        }

        /// <summary>
        /// Returns the first manifest resource name that ends with the fixed license file suffix,
        /// ignoring case, or null when none matches.
        /// </summary>
        private static string GetLicenseAgreementResourceName(MetadataReader metaReader)
        {
            return metaReader.ManifestResources
                .Select(hManifestResource => metaReader.GetManifestResource(hManifestResource))
                .Select(manifestResource => metaReader.GetString(manifestResource.Name))
                .FirstOrDefault(resourceName => resourceName.EndsWith("._3S_About_License.txt", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Named parameter values arrive as text and are read with bool.Parse, so any value other
        /// than true or false, in any casing, throws. Unknown named parameters are ignored, and
        /// both flags default to false.
        /// </summary>
        private static string[] GetAdditionalFileRefs(System.Reflection.Metadata.CustomAttribute attrib, AttributeAnalyzer attributeAnalyzer, out bool optional, out bool usePatternMatching)
        {
            var attValues = attributeAnalyzer.GetAttributeValues(attrib, out var namedParameters);

            optional = false;
            usePatternMatching = false;
            foreach (var parameter in namedParameters)
            {
                switch (parameter.Key)
                {
                    case "Optional":
                        optional = bool.Parse(parameter.Value);
                        break;
                    case "UsePatternMatching":
                        usePatternMatching = bool.Parse(parameter.Value);
                        break;
                }
            }

            return attValues[0] as string[];
        }

        /// <summary>
        /// Returns true only when fullName equals ifAttributeName, after running fetch, convert and
        /// assign on the attribute; otherwise it changes nothing.
        /// </summary>
        private static bool CheckAndSetValue<TAtt, TRes>(
            string fullName, string ifAttributeName, System.Reflection.Metadata.CustomAttribute attrib,
            Func<System.Reflection.Metadata.CustomAttribute, TAtt> thenFetch,
            Func<TAtt, TRes> andThenConvert,
            Action<TRes> andThenAssign
        )
        {
            if (fullName == ifAttributeName)
            {
                var v = thenFetch(attrib);
                var res = andThenConvert(v);
                andThenAssign(res);

                return true;
            }

            return false;
        }

        private IList<string> CreateProbingPaths(string baseDir, AssemblyName candidate)
        {
            var fileSys = _environment.FileSystem;
            // A null set of GAC search paths is treated as empty.
            var gacSearchPaths = _environment.GacSearchPaths?.ToArray() ?? Array.Empty<string>();

            var fileName = candidate.Name + ".dll";
            var hintPath = fileSys.Path.Combine(candidate.Name, candidate.Version.ToString(), fileName);
            var token = candidate.GetPublicKeyToken().ToHexToken();
            var searchPaths = new List<string>(3 + ((string.IsNullOrEmpty(token) ? 2 : 5) * gacSearchPaths.Length))
            {
                fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, fileName)),
                fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, hintPath)),
                fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, "..", "..", "..", "..", "GAC Binaries", hintPath)),
                fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, "..", "..", "..", "..", "GAC Binaries 64", hintPath)),
                fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, "..", "..", "..", "..", "Contributions", hintPath)),
            };
            // Separators are stripped before the suffix test, so a base folder written with or
            // without a trailing slash still matches.
            if (baseDir.Replace("\\", "").Replace("/", "").EndsWith(CompatibilityInterfacesFolder, StringComparison.OrdinalIgnoreCase))
            {
                // CompatibilityInterfaces
                searchPaths.Add(fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, "..", "Common")));
                searchPaths.Add(fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, "..", "Common", fileName)));
            }

            foreach (var gacSearchPath in gacSearchPaths)
            {
                searchPaths.Add(fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, gacSearchPath, fileName)));
                searchPaths.Add(fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, gacSearchPath, hintPath)));
                
                // The GAC-style layouts need the token, so a candidate without one gets only the
                // two plain paths per search path.
                if (!string.IsNullOrEmpty(token))
                {
                    searchPaths.Add(fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, gacSearchPath, "GAC_MSIL", candidate.Name, candidate.Version.ToString() + "__" + token, fileName)));
                    searchPaths.Add(fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, gacSearchPath, "GAC_32", candidate.Name, candidate.Version.ToString() + "__" + token, fileName)));
                    searchPaths.Add(fileSys.Path.GetFullPath(fileSys.Path.Combine(baseDir, gacSearchPath, "GAC_64", candidate.Name, candidate.Version.ToString() + "__" + token, fileName)));
                }
            }

            return searchPaths;
        }

        private const string CompatibilityInterfacesFolder = "CompatibilityInterfaces";

        private readonly IPlugInAnalyzerEnvironment _environment;
        /// <summary>
        /// One disassembler instance serves every file this analyzer reads.
        /// </summary>
        private readonly Disassembler _disassembler = new Disassembler();
    }
}

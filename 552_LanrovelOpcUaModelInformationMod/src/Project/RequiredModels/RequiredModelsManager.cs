/*
 * Keeps the list of required OPC UA nodeset models held by a UaInformationModel up to date: it
 * adds, replaces, removes and checks models by model URI and version, and resolves a nodeset's
 * dependencies from XML files on disk. A model is identified by the ModelUri of its first Models
 * entry, compared case-insensitively. Versions come from GetVersion and are parsed with
 * Version.Parse, so a string it cannot parse throws. A list of RequiredModelInfo summaries is
 * built on first read and cached; AddRequiredModels and a successful RemoveRequiredModels clear it
 * so the next read rebuilds it. Resolution and AddRequiredModels both update each model's
 * CanBeUsed flag, which the summaries then report as Resolved.
 */
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Lanrovel.OpcUaModel.InformationModel.Util;
using OpcInformationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels
{
    /// <summary>
    /// Works directly on the RequiredUaModels collection of the injected model object, so every
    /// add, replace or remove here changes that shared object.
    /// </summary>
    public class RequiredModelsManager : IRequiredModelsManager
    {
        private readonly UaInformationModel _uaInformationModel;
        private readonly string _defaultRequiredModelSearchPath;
        /// <summary>
        /// Cached result of GetAvailableRequiredModelInfos; null means it must be rebuilt on the
        /// next read.
        /// </summary>
        private IEnumerable<RequiredModelInfo> _availableBaseModelInfos;
        
        /// <summary>
        /// Both arguments are required. The default search path is read once here and kept, so
        /// later changes in the provider are not seen.
        /// </summary>
        public RequiredModelsManager(UaInformationModel uaInformationModel, IRequiredModelDefaultSearchPathProvider requiredModelDefaultSearchPathProvider)
        {
            if (requiredModelDefaultSearchPathProvider == null) throw new ArgumentNullException(nameof(requiredModelDefaultSearchPathProvider));

            _uaInformationModel = uaInformationModel ?? throw new ArgumentNullException(nameof(uaInformationModel));
            _defaultRequiredModelSearchPath = requiredModelDefaultSearchPathProvider.GetRequiredModelDefaultSearchPath();
        }

        public IEnumerable<RequiredModelInfo> GetAvailableRequiredModelInfos()
        {
            // The same cached list is returned until this class resets the field, so changes made
            // to RequiredUaModels by other code do not show up until then.
            if (_availableBaseModelInfos != null)
            {
                return _availableBaseModelInfos;
            }

            var baseModelInfosAvailable = new List<RequiredModelInfo>();
            foreach (var availableRequiredModel in _uaInformationModel.RequiredUaModels)
            {
                // An exception for one model, such as a version string that Version.Parse rejects,
                // drops only that model from the list, and the loop goes on with the next one.
                try
                {
                    var nodeSet = availableRequiredModel.UaNodeSet;
                    // Models without a model table entry are left out, since every later step
                    // reads Models[0].
                    if ((nodeSet.Models?.Length ?? 0) == 0) continue;

                    var className = nodeSet.Models[0];
                    var modelInfo = CreateRequiredModelInfo(availableRequiredModel, _uaInformationModel.RequiredUaModels);

                    // Plain == is an exact, case-sensitive match with this literal URI, unlike the
                    // case-insensitive comparisons used elsewhere. A match is always marked
                    // referenced and put first; if several matched, the last one processed would
                    // end up at index 0.
                    if (className.ModelUri == "http://opcfoundation.org/UA/")
                    {
                        modelInfo.Referenced = true;
                        baseModelInfosAvailable.Insert(0, modelInfo);
                    }
                    else
                    {
                        // Any other model counts as referenced only when a required model with a
                        // different file name lists this URI among its requirements.
                        modelInfo.Referenced = ReferencedByOtherRequiredModel(availableRequiredModel, _uaInformationModel.RequiredUaModels);
                        baseModelInfosAvailable.Add(modelInfo);
                    }
                }
                catch
                {
                }
            }

            _availableBaseModelInfos = baseModelInfosAvailable;

            return _availableBaseModelInfos;
        }

        /// <summary>
        /// Returns every available model that needs the given one, directly or through a chain.
        /// Example: if A requires B and B requires C, asking for C yields B and then A, which is
        /// found through B.
        /// </summary>
        public IEnumerable<RequiredModelInfo> GetRequiredModelsDependedOn(RequiredModelInfo requiredModelInfo)
        {
            // Only candidates that differ from the given model in both file name and URI are
            // kept. A different file that shares the URI is therefore excluded.
            var availableRequiredModelInfos = GetAvailableRequiredModelInfos()
                .Where(item => string.Compare(item.FileName, requiredModelInfo.FileName, StringComparison.InvariantCultureIgnoreCase) != 0 &&
                               string.Compare(item.ModelInfo.ModelUri, requiredModelInfo.ModelInfo.ModelUri, StringComparison.InvariantCultureIgnoreCase) != 0);

            var requiredModelInfos = GetRequiredModelsDependedOn(requiredModelInfo, availableRequiredModelInfos);
            // The recursion can add a model once for each path that reaches it; Distinct keeps the
            // first occurrence per URI.
            return Distinct(requiredModelInfos);
        }

        /// <summary>
        /// Each incoming model must have at least one Models entry and a parsable version.
        /// Otherwise the exception leaves the loop part-way, with earlier models already added and
        /// the cache not cleared.
        /// </summary>
        public bool AddRequiredModels(IEnumerable<RequiredUaModel> requiredModelsToAdd)
        {
            if (requiredModelsToAdd == null) return false;

            foreach (var requiredModelToAdd in requiredModelsToAdd)
            {
                var existingModel = _uaInformationModel.RequiredUaModels.FirstOrDefault(item => string.Compare(item.UaNodeSet.Models[0].ModelUri, requiredModelToAdd.UaNodeSet.Models[0].ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);
                if (existingModel == null)
                {
                    _uaInformationModel.RequiredUaModels.Add(requiredModelToAdd);
                }
                else
                {
                    // A model with the same URI is replaced only when the incoming version is
                    // strictly higher; equal or lower ones are dropped. Version.Parse compares
                    // each component as a number, so "1.10" beats "1.9" and "1.05" equals "1.5".
                    var versionOfExistingModel = Version.Parse(existingModel.UaNodeSet.Models[0].GetVersion());
                    var versionToInsert = Version.Parse(requiredModelToAdd.UaNodeSet.Models[0].GetVersion());

                    if (versionToInsert > versionOfExistingModel)
                    {
                        // Remove followed by Add moves the replacement to the end of the
                        // collection.
                        _uaInformationModel.RequiredUaModels.Remove(existingModel);
                        _uaInformationModel.RequiredUaModels.Add(requiredModelToAdd);
                    }
                }
            }

            // The cache is cleared before the flags are refreshed; it is rebuilt on the next read
            // and then picks up the new CanBeUsed values.
            _availableBaseModelInfos = null;
            // Recomputes CanBeUsed for every project model, so a model that was waiting on a newly
            // added dependency can become usable.
            RefreshCanBeUsedState();

            return true;
        }

        /// <summary>
        /// Returns false if any requested URI is not in the project or is the core model; those are
        /// skipped while the rest are still removed. An empty input returns true.
        /// </summary>
        public bool RemoveRequiredModels(IEnumerable<RequiredModelInfo> requiredModelInfos)
        {
            if (requiredModelInfos == null) return false;

            var allModelsOnlyContainedOrReferenced = true;

            foreach (var requiredModelInfo in requiredModelInfos)
            {
                var targetModelUri = requiredModelInfo.ModelInfo.ModelUri;

                var existingRequiredUaModel = _uaInformationModel.RequiredUaModels.FirstOrDefault(item => string.Compare(item.UaNodeSet.Models[0].ModelUri, targetModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);
                if (existingRequiredUaModel == null)
                {
                    allModelsOnlyContainedOrReferenced = false;
                    continue;
                }

                // The model that matches the core URI from CoreUaModelProvider is kept, and it
                // makes the result false.
                if (IsCoreModel(existingRequiredUaModel.UaNodeSet.Models[0].ModelUri))
                {
                    allModelsOnlyContainedOrReferenced = false;
                    continue;
                }

                var removalSuccessful = _uaInformationModel.RequiredUaModels.Remove(existingRequiredUaModel);
                // Only the cache is reset; the CanBeUsed flags of the remaining models are not
                // recalculated here.
                if (removalSuccessful) _availableBaseModelInfos = null;
            }

            return allModelsOnlyContainedOrReferenced;
        }

        /// <summary>
        /// Returns false only when the target file or the candidate files cannot be read.
        /// allResolved tells whether every requirement down the whole chain was found. Passing null
        /// for the file list makes the search scan the file's own folder and the default path.
        /// </summary>
        public bool ResolveRequiredModels(string targetModelFullName, IEnumerable<string> allXmlFilesInDirectory, out IEnumerable<RequiredUaModel> resolvedUaRequiredModels, out bool allResolved)
        {
            // A blank path throws, while a file that fails to load gives false with an empty
            // result.
            if (string.IsNullOrWhiteSpace(targetModelFullName)) throw new ArgumentException($"The argument '{nameof(targetModelFullName)}' can't be null, empty or whitespaces.", nameof(targetModelFullName));

            UANodeSet uaNodeSet;
            try
            {
                uaNodeSet = UaNodeSetLoader.LoadNodeSetFromFile(targetModelFullName);
            }
            catch
            {
                resolvedUaRequiredModels = new List<RequiredUaModel>();
                allResolved = false;
                return false;
            }

            var resolveResult = ResolveRequiredModels(uaNodeSet, targetModelFullName, allXmlFilesInDirectory, out var resolvedUaRequiredModelsCollection, out allResolved);
            // Several branches can resolve the same URI; Distinct keeps one entry per URI, the one
            // with the highest version.
            resolvedUaRequiredModels = Distinct(resolvedUaRequiredModelsCollection);

            return resolveResult;

        }

        /// <summary>
        /// True when the project already holds the same URI at an equal or higher version. A null
        /// model, a missing node set or an empty model table gives false rather than an exception.
        /// </summary>
        public bool SameOrNewerVersionAlreadyExists(RequiredUaModel requiredUaModel)
        {
            if (requiredUaModel == null || requiredUaModel.UaNodeSet == null || requiredUaModel.UaNodeSet.Models == null || requiredUaModel.UaNodeSet.Models.Length == 0)
            {
                return false;
            }

            var targetModelUri = requiredUaModel.UaNodeSet.Models[0].ModelUri;
            var existingModel = _uaInformationModel.RequiredUaModels.FirstOrDefault(item => string.Compare(item.UaNodeSet.Models[0].ModelUri, targetModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);
            if (existingModel == null)
            {
                return false;
            }

            var versionOfExistingModel = Version.Parse(existingModel.UaNodeSet.Models[0].GetVersion());
            var versionTocheck = Version.Parse(requiredUaModel.UaNodeSet.Models[0].GetVersion());

            if (versionOfExistingModel >= versionTocheck)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks run in a fixed order: blank path, missing file, unreadable file, then lookup by
        /// URI and version.
        /// </summary>
        public ExistenceCheckResult CheckRequiredModelExistence(string modelFileFullName)
        {
            if (string.IsNullOrWhiteSpace(modelFileFullName))
            {
                return ExistenceCheckResult.InvalidModelFilePath;
            }

            if (!File.Exists(modelFileFullName))
            {
                return ExistenceCheckResult.ModelFileDoesNotExist;
            }

            UANodeSet loadedRequiredUaModel;
            try
            {
                loadedRequiredUaModel = UaNodeSetLoader.LoadNodeSetFromFile(modelFileFullName);
            }
            catch
            {
                return ExistenceCheckResult.CanNotLoadProvidedModel;
            }

            // Only the load is inside the try; the loaded node set is expected to have at least
            // one Models entry.
            var targetModelUri = loadedRequiredUaModel.Models[0].ModelUri;
            var existingModel = _uaInformationModel.RequiredUaModels.FirstOrDefault(item => string.Compare(item.UaNodeSet.Models[0].ModelUri, targetModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);
            if (existingModel == null)
            {
                return ExistenceCheckResult.NotFound;
            }

            var versionOfLoadedModel = Version.Parse(loadedRequiredUaModel.Models[0].GetVersion());
            var versionOfExistingModel = Version.Parse(existingModel.UaNodeSet.Models[0].GetVersion());
            // OlderVersionExists means the project holds an older version than the file, for
            // example file 1.05 against project 1.04. An equal or higher version in the project
            // gives SameOrNewerVersionExists.
            if (versionOfLoadedModel > versionOfExistingModel)
            {
                return ExistenceCheckResult.OlderVersionExists;
            }

            return ExistenceCheckResult.SameOrNewerVersionExists;
        }

        /// <summary>
        /// Keeps one model per URI, the one with the highest version; when versions are equal, the
        /// first one seen stays. A replacement moves to the end, so [A 1.0, B, A 1.1] becomes [B, A
        /// 1.1].
        /// </summary>
        private static List<RequiredUaModel> Distinct(IEnumerable<RequiredUaModel> originalCollection)
        {
            var distinctCollection = new List<RequiredUaModel>();

            foreach (var modelToAdd in originalCollection)
            {
                var existingModel = distinctCollection.FirstOrDefault(item => string.Compare(item.UaNodeSet.Models[0].ModelUri, modelToAdd.UaNodeSet.Models[0].ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);
                if (existingModel == null)
                {
                    distinctCollection.Add(modelToAdd);
                }
                else
                {
                    // versionOfExistingModel holds the incoming model's version and
                    // versionToInsert holds the kept model's version, so the test below replaces
                    // the kept model when the incoming version is strictly higher.
                    var versionOfExistingModel = Version.Parse(modelToAdd.UaNodeSet.Models[0].GetVersion());
                    var versionToInsert = Version.Parse(existingModel.UaNodeSet.Models[0].GetVersion());

                    if (versionOfExistingModel > versionToInsert)
                    {
                        distinctCollection.Remove(existingModel);
                        distinctCollection.Add(modelToAdd);
                    }
                }
            }

            return distinctCollection;
        }

        /// <summary>
        /// Returns false only when building the candidate set throws; otherwise it returns true,
        /// with allResolved taken from ResolveRequiredModel. A node set with no requirements
        /// resolves at once to an empty list.
        /// </summary>
        private bool ResolveRequiredModels(UANodeSet uaNodeSet, string uaNodeSetFileName, IEnumerable<string> allXmlFilesInDirectory, out IEnumerable<RequiredUaModel> resolvedRequiredUaModels,out bool allResolved)
        {
            if (uaNodeSet.Models == null || uaNodeSet.Models.Length == 0 || uaNodeSet.Models[0].RequiredModel == null)
            {
                resolvedRequiredUaModels = new List<RequiredUaModel>();
                allResolved = true;
                return true;
            }

            // The node set's own folder comes before the default path, and the first file found
            // for a URI is the one used, so a copy next to the node set wins.
            var searchPaths = GetRequiredModelSearchPaths(uaNodeSetFileName);

            var relevantFiles = new List<string>();

            Dictionary<string, (string FullPath, UANodeSet UANodeSet)> candidateUaNodeSets;

            try
            {
                // Without an explicit file list, only the top level of each existing search folder
                // is scanned for *.xml. With a list, the list is used as given and the search
                // paths are ignored.
                if (allXmlFilesInDirectory == null)
                {
                    foreach (var searchPath in searchPaths)
                    {
                        if (Directory.Exists(searchPath))
                        {
                            relevantFiles.AddRange(Directory.EnumerateFiles(searchPath, "*.xml"));
                        }
                    }
                }
                else
                {
                    relevantFiles.AddRange(allXmlFilesInDirectory);
                }

                // The target file itself is excluded by exact, case-sensitive equality of its path
                // string.
                candidateUaNodeSets = relevantFiles
                                            .Where(item => item != uaNodeSetFileName)
                                            .Select(item =>
                                            {
                                                UANodeSet candidateUaNodeSet;
                                                try
                                                {
                                                    candidateUaNodeSet = UaNodeSetLoader.LoadNodeSetFromFile(item);
                                                }
                                                catch
                                                {
                                                    // A file that fails to load gets a null node set and
                                                    // is then dropped by the URI filter, so unrelated or
                                                    // broken XML files are ignored.
                                                    candidateUaNodeSet = null;
                                                }

                                                // The URI comes from the first model table entry.
                                                // After grouping, the first file per URI wins, and
                                                // the key is the URI lower-cased with the invariant
                                                // culture, to match the lookup in
                                                // ResolveRequiredModel. Grouping is case-sensitive,
                                                // so two URIs that differ only in case give the same
                                                // key; ToDictionary then throws and the catch
                                                // returns false.
                                                return new { FullPath = item, ModelUri = candidateUaNodeSet?.Models?.FirstOrDefault()?.ModelUri, UANodeSet = candidateUaNodeSet };
                                            })
                                            .Where(q => !string.IsNullOrEmpty(q.ModelUri))
                                            .GroupBy(q => q.ModelUri)
                                            .ToDictionary(q => q.Key.ToLower(CultureInfo.InvariantCulture), q => (FullPath: q.First().FullPath, UANodeSet: q.First().UANodeSet));
            }
            catch (Exception)
            {
                // Any I/O or dictionary error ends here with no models and allResolved set to
                // false.
                resolvedRequiredUaModels = new List<RequiredUaModel>();
                allResolved = false;
                return false;
            }

            // Enumeration succeeded, so the method returns true even when some requirements stay
            // unresolved; that outcome is reported only through allResolved.
            allResolved = ResolveRequiredModel(uaNodeSet, candidateUaNodeSets, out resolvedRequiredUaModels);
            return true;
        }

        /// <summary>
        /// Runs the per-model check over every project model; a model made usable earlier in the
        /// loop counts as usable for later ones.
        /// </summary>
        private void RefreshCanBeUsedState()
        {
            foreach (var currentRequiredUaModel in _uaInformationModel.RequiredUaModels)
            {
                RefreshCanBeUsedState(currentRequiredUaModel);
            }
        }

        /// <summary>
        /// Flags only move from false to true here, and a model that is already usable is left
        /// alone. A model without requirements keeps whatever flag it has.
        /// </summary>
        private void RefreshCanBeUsedState(RequiredUaModel requiredUaModel)
        {
            if(requiredUaModel.CanBeUsed)
            {
                return;
            }

            var requiredModelNodeSetFile = requiredUaModel.UaNodeSet;
            if(requiredModelNodeSetFile.Models == null || requiredModelNodeSetFile.Models.Length == 0 || requiredModelNodeSetFile.Models[0].RequiredModel == null)
            {
                return;
            }

            var targetState = true;
            foreach (var requiredModelInformation in requiredUaModel.UaNodeSet.Models[0].RequiredModel)
            {
                // A requirement is met only by a project model with the same URI and an equal or
                // higher version that is itself usable.
                var requiredModel = GetExistingRequiredUaModel(requiredModelInformation);
                if(requiredModel == null)
                {
                    targetState = false;
                    break;
                }

                if(!requiredModel.CanBeUsed)
                {
                    // A dependency that is not yet usable is refreshed first and then checked
                    // again, so a chain like A to B to C settles in one pass started from A.
                    RefreshCanBeUsedState(requiredModel);

                    if(!requiredModel.CanBeUsed)
                    {
                        targetState = false;
                        break;
                    }
                }
            }

            requiredUaModel.CanBeUsed = targetState;
        }

        /// <summary>
        /// Returns the first project model with the target URI whose version is at least the
        /// required one, passing over older copies; null means none qualifies. Models without a
        /// model table are skipped.
        /// </summary>
        private RequiredUaModel GetExistingRequiredUaModel(ModelTableEntry targetModel)
        {
            foreach (var existingModel in _uaInformationModel.RequiredUaModels)
            {
                var nodeSet = existingModel.UaNodeSet;
                if(nodeSet.Models == null || nodeSet.Models.Length == 0)
                {
                    continue;
                }

                var foundModel = nodeSet.Models[0];
                if(string.Compare(foundModel.ModelUri, targetModel.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    var versionOfFoundModel = Version.Parse(foundModel.GetVersion());
                    var versionOfTargetModel = Version.Parse(targetModel.GetVersion());

                    if(versionOfFoundModel >= versionOfTargetModel)
                    {
                        return existingModel;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Path.GetDirectoryName gives an empty string for a bare file name, and Directory.Exists
        /// on that is false, so then only the default path is scanned.
        /// </summary>
        private IReadOnlyCollection<string> GetRequiredModelSearchPaths(string targetNodeSetFile)
        {
            var searchPaths = new List<string>();

            var nodesetDirectory = Path.GetDirectoryName(targetNodeSetFile);
            searchPaths.Add(nodesetDirectory);
            searchPaths.Add(_defaultRequiredModelSearchPath);

            return searchPaths;
        }

        /// <summary>
        /// Collects the models that must be added so that every requirement of the node set is met,
        /// and walks the requirements of the found models too. Returns true only if all were found.
        /// The list can hold the same URI more than once, and the public caller removes the
        /// duplicates. CanBeUsed is also set on project models visited along the way.
        /// </summary>
        private bool ResolveRequiredModel(UANodeSet uaNodeSet, Dictionary<string, (string FullPath, UANodeSet UANodeSet)> candidateUaNodeSets, out IEnumerable<RequiredUaModel> resolvedRequiredUaModels)
        {
            var foundRequiredUaModels = new List<RequiredUaModel>();
            if (uaNodeSet.Models == null || uaNodeSet.Models.Length == 0 || uaNodeSet.Models[0].RequiredModel == null)
            {
                resolvedRequiredUaModels = foundRequiredUaModels;
                return true;
            }

            var allRequiredModelsResolved = true;

            // Requirements of every model table entry are walked here, not only those of the first
            // entry.
            foreach (var requiredModel in uaNodeSet.Models.SelectMany(q => q.RequiredModel))
            {
                var existingRequiredUaModel = _uaInformationModel.RequiredUaModels.FirstOrDefault(item => string.Compare(item.UaNodeSet.Models[0].ModelUri, requiredModel.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);

                if (existingRequiredUaModel != null)
                {
                    var versionOfExistingRequiredModel = Version.Parse(existingRequiredUaModel.UaNodeSet.Models[0].GetVersion());
                    var versionOfRequiredModel = Version.Parse(requiredModel.GetVersion());

                    // A project copy counts only if its version is at least the required one; an
                    // older copy falls through to the candidate files. Example: the project has
                    // 1.00 and 1.02 is required, so a file on disk is looked for.
                    if (versionOfExistingRequiredModel >= versionOfRequiredModel)
                    {
                        if(existingRequiredUaModel.CanBeUsed)
                        {
                            continue;
                        }

                        // A model that is present but unusable gets its own requirements resolved
                        // from the candidates, and its flag is set from that result.
                        var requiredModelResolved = ResolveRequiredModel(existingRequiredUaModel.UaNodeSet, candidateUaNodeSets, out var resolvedRequireModels);
                        foreach (var resolvedRequiredModelsItem in resolvedRequireModels)
                        {
                            foundRequiredUaModels.Add(resolvedRequiredModelsItem);
                        }

                        existingRequiredUaModel.CanBeUsed = requiredModelResolved;

                        if (requiredModelResolved)
                        {
                            continue;
                        }

                        allRequiredModelsResolved = false;
                        continue;
                    }
                }

                // Candidates are matched by URI only, through the lower-cased key built when the
                // dictionary was filled.
                var key = requiredModel.ModelUri.ToLower(CultureInfo.InvariantCulture);
                if (candidateUaNodeSets.ContainsKey(key) == true)
                {
                    var value = candidateUaNodeSets[key];
                    // Only the file name, not the full path, is stored with the new model.
                    var requiredUaModel = new RequiredUaModel
                    {
                        UaNodeSet = value.UANodeSet,
                        FileName =Path.GetFileName(value.FullPath)
                    };

                    foundRequiredUaModels.Add(requiredUaModel);
                    // The found model's own requirements are resolved in turn and added after it,
                    // so a model comes before its dependencies in the list.
                    var requiredModelWitchIsSolved = ResolveRequiredModel(value.UANodeSet, candidateUaNodeSets, out var resolvedRequiredModels);

                    foreach (var resolvedRequiredModel in resolvedRequiredModels)
                    {
                        foundRequiredUaModels.Add(resolvedRequiredModel);
                    }

                    requiredUaModel.CanBeUsed = requiredModelWitchIsSolved;

                    if(!requiredModelWitchIsSolved)
                    {
                        allRequiredModelsResolved = false;
                    }
                }
                else
                {
                    // Neither a suitable project model nor a candidate file exists for this URI.
                    allRequiredModelsResolved = false;
                }
            }

            resolvedRequiredUaModels = foundRequiredUaModels;
            return allRequiredModelsResolved;
        }

        private bool IsCoreModel(string modelUri)
        {
            //Attention! Do not use the StringComparer.OrdinalIgnoreCase because this performs an acurate comparison based on the memory represantion unsing the char. 
            //In the case the character is diacritic (Ä vs Ä) this comparison fails ...
            return string.Compare(modelUri, CoreUaModelProvider.GetCoreModelUri(), StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Pairs the file name with a model summary whose requirement tree is resolved against the
        /// given project models.
        /// </summary>
        private RequiredModelInfo CreateRequiredModelInfo(RequiredUaModel requiredUaModel, IEnumerable<RequiredUaModel> existingRequiredUaModels)
        {
            var modelInfo = CreateModelInfo(requiredUaModel, existingRequiredUaModels);

            var requiredModelInfo = new RequiredModelInfo
            {
                FileName = requiredUaModel.FileName,
                ModelInfo = modelInfo
            };

            return requiredModelInfo;
        }

        /// <summary>
        /// Builds the summary from the first model table entry, and each requirement becomes a
        /// child through the ModelTableEntry overload. Resolved mirrors the model's own CanBeUsed
        /// flag rather than the state of its children.
        /// </summary>
        private ModelInfo CreateModelInfo(RequiredUaModel requiredUaModel, IEnumerable<RequiredUaModel> resolvedRequiredUaModels)
        {
            var nodeSet = requiredUaModel.UaNodeSet;

            var modelUri = nodeSet.Models[0].ModelUri;
            var version = Version.Parse(nodeSet.Models[0].GetVersion());
            var publicationDate = nodeSet.Models[0].PublicationDate;

            var modelInfo = new ModelInfo(modelUri, version, publicationDate);

            var requiredModelInfos = new List<ModelInfo>();
            if (nodeSet.Models[0].RequiredModel != null)
            {
                foreach (var requiredModel in nodeSet.Models[0].RequiredModel)
                {
                    var requiredMod = CreateModelInfo(requiredModel, resolvedRequiredUaModels);
                    requiredModelInfos.Add(requiredMod);
                }
            }
            modelInfo.RequiredModels = requiredModelInfos;
            modelInfo.Resolved = requiredUaModel.CanBeUsed;

            return modelInfo;
        }

        /// <summary>
        /// A requirement counts as resolved when any model in the pool has its URI, whatever that
        /// model's version; children are then built from that model's requirements. If the matched
        /// model lists no requirements, RequiredModels is left as the ModelInfo constructor sets
        /// it.
        /// </summary>
        private ModelInfo CreateModelInfo(ModelTableEntry modelTableEntry, IEnumerable<RequiredUaModel> resolvedRequiredUaModels)
        {
            var modelInfo = new ModelInfo(modelTableEntry.ModelUri, Version.Parse(modelTableEntry.GetVersion()), modelTableEntry.PublicationDate);
            var requiredModelInfos = new List<ModelInfo>();

            var resolvedModel = resolvedRequiredUaModels.FirstOrDefault(item => string.Compare(item.UaNodeSet.Models[0].ModelUri, modelTableEntry.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);
            if (resolvedModel != null)
            {
                modelInfo.Resolved = true;

                if (resolvedModel.UaNodeSet.Models[0].RequiredModel != null)
                {
                    foreach (var requiredModel in resolvedModel.UaNodeSet.Models[0].RequiredModel)
                    {
                        var requiredMod = CreateModelInfo(requiredModel, resolvedRequiredUaModels);
                        requiredModelInfos.Add(requiredMod);
                    }

                    modelInfo.RequiredModels = requiredModelInfos;
                }
            }
            else
            {
                modelInfo.RequiredModels = requiredModelInfos;
                modelInfo.Resolved = false;
            }

            return modelInfo;
        }

        /// <summary>
        /// Recursive: each model that requires the given URI is added and then searched for its own
        /// dependents, so a model can appear once for each path that reaches it.
        /// </summary>
        private IEnumerable<RequiredModelInfo> GetRequiredModelsDependedOn(RequiredModelInfo requiredModelInfo, IEnumerable<RequiredModelInfo> availableRequiredModelInfos)
        {
            var requiredProjectBasedModelInfos = new List<RequiredModelInfo>();
            var modelInfo = requiredModelInfo.ModelInfo;

            foreach (var baseModelInfo in availableRequiredModelInfos)
            {
                var isDependedOn = baseModelInfo.ModelInfo.RequiredModels.Any(item => string.Compare(item.ModelUri, modelInfo.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0);
                if (isDependedOn)
                {
                    requiredProjectBasedModelInfos.Add(baseModelInfo);
                    requiredProjectBasedModelInfos.AddRange(GetRequiredModelsDependedOn(baseModelInfo, availableRequiredModelInfos));
                }
            }

            return requiredProjectBasedModelInfos;
        }

        /// <summary>
        /// Keeps the first entry per URI, compared case-insensitively, and preserves the input
        /// order.
        /// </summary>
        private IEnumerable<RequiredModelInfo> Distinct(IEnumerable<RequiredModelInfo> originalCollection)
        {
            var distinctCollection = new List<RequiredModelInfo>();

            foreach (var requiredModelInfo in originalCollection)
            {
                if (distinctCollection.FirstOrDefault(item => string.Compare(item.ModelInfo.ModelUri, requiredModelInfo.ModelInfo.ModelUri, StringComparison.InvariantCultureIgnoreCase) == 0) == null)
                {
                    distinctCollection.Add(requiredModelInfo);
                }
            }

            return distinctCollection;
        }

        /// <summary>
        /// True if a model with a different file name, compared case-insensitively, lists this
        /// model's URI among the requirements of its first model table entry. A model without a
        /// model table entry never counts as referenced.
        /// </summary>
        private bool ReferencedByOtherRequiredModel(RequiredUaModel requiredUaModel, IEnumerable<RequiredUaModel> allRequiredUaModels)
        {
            if (requiredUaModel.UaNodeSet.Models == null || requiredUaModel.UaNodeSet.Models.Length == 0)
                return false;

            foreach (var currentRequiredUaModel in allRequiredUaModels)
            {
                if (string.Compare(currentRequiredUaModel.FileName, requiredUaModel.FileName, StringComparison.InvariantCultureIgnoreCase) != 0 && 
                    currentRequiredUaModel.UaNodeSet.Models != null && currentRequiredUaModel.UaNodeSet.Models.Length > 0)
                {
                    var currentNodeSet = currentRequiredUaModel.UaNodeSet.Models[0];
                    if (currentNodeSet.RequiredModel != null && currentNodeSet.RequiredModel.Length > 0)
                    {
                        foreach (var requiredModel in currentNodeSet.RequiredModel)
                        {
                            if (string.Compare(requiredModel.ModelUri, requiredUaModel.UaNodeSet.Models[0].ModelUri, StringComparison.InvariantCultureIgnoreCase) ==
                                0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}

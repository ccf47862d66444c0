/*
 * Turns cross-reference queries (a wildcard pattern, a hardware address, a symbol name, or a
 * dotted access path) into cross-reference nodes from precompile data, and groups those nodes into
 * CrossRefNode trees. The wildcard, address and symbol searches each build a set of SearchEntry
 * values: a signature, an optional variable and an optional instance path. They hand these to
 * FindCrossReferences, which queries PrecompileCrossRefWrapper, keeps only nodes whose instance
 * path fits, and applies the configured view filters. ConvertToCrossRefNodes then groups the nodes
 * for display. Every phase shares the request object: it announces its item count with
 * OnProgressAdd, calls OnProgressIncrement per item and polls IsCancellationRequested, and on
 * cancellation the public searches return an empty array. TryGetSingleMatchingEntry separately
 * resolves a dotted access path into one SearchEntry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Stateless helpers; all data flows through parameters, the request object and the global
    /// APEnvironment services.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be fixed with FENVAVEL-78501")]
    internal static class CrossReferenceSearcher
    {
        /// <summary>
        /// Sorts nodes into three buckets. Nodes without usable identifier info become flat
        /// top-level items, or are held as implicit items when their name starts with "%". All
        /// other nodes are grouped by a (signature, variable) key. A group whose first entry is a
        /// function block instance usage becomes one parent with the rest as children; other groups
        /// stay flat. Implicit items are finally attached under every top-level item.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-78501")]
        public static CrossRefNode[] ConvertToCrossRefNodes(CrossReferenceSearchRequest request, ICrossReferenceNode[] nodesFound)
        {
            // An empty input returns at once, so no progress is announced for it.
            if (!nodesFound.Any())
            {
                return Array.Empty<CrossRefNode>();
            }

            var crossrefNodeList = new LList<CrossRefNode>();
            // Tuple compares its two items by value, so nodes resolving to the same signature and
            // variable objects land in one group.
            var crossrefChildNodeDict = new LDictionary<Tuple<ISignature, IVariable>, LList<CrossRefNode>>();
            // Collects "%" items so they can be attached later as children of each top-level entry
            // instead of being listed on their own.
            var crossrefImplicitNodeList = new LList<CrossRefNode>();

            request.OnProgressAdd(nodesFound.Count());
            foreach (ICrossReferenceNode crossrefNode in nodesFound)
            {
                if (request.IsCancellationRequested)
                {
                    break;
                }

                // A non-precompile node whose identifier info is missing, or has no signature and
                // is not IIdentifierInfo2, has nothing to build a grouping key from, so it becomes
                // a standalone item.
                if (!(crossrefNode is IPrecompileCrossReferenceNode) && (crossrefNode.IdentifierInfo == null || (crossrefNode.IdentifierInfo.Signature == null && !(crossrefNode.IdentifierInfo is IIdentifierInfo2))))
                {
                    var crossrefItemNode = new CrossRefNode(crossrefNode, string.Empty);
                    if (crossrefNode.Name.StartsWith("%"))
                    {
                        crossrefImplicitNodeList.Add(crossrefItemNode);
                    }
                    else
                    {
                        crossrefNodeList.Add(crossrefItemNode);
                    }
                    // Progress is counted here because the continue skips the increment at the end
                    // of the loop body.
                    request.OnProgressIncrement();
                    continue;
                }

                Tuple<ISignature, IVariable> key = null;
                // The key comes from the first source that applies: the precompile node's
                // referenced signature and variable, then the identifier's containing signature
                // and variable, then the identifier's signature alone, then the node's own
                // signature and variable.
                if (crossrefNode is IPrecompileCrossReferenceNode2 variableCrossRefNode)
                {
                    key = new Tuple<ISignature, IVariable>(variableCrossRefNode.ReferencedSignature, variableCrossRefNode.Variable);
                }
                else if (crossrefNode.IdentifierInfo.Variable != null)
                {
                    var info = crossrefNode.IdentifierInfo as IIdentifierInfo2;
                    key = new Tuple<ISignature, IVariable>(info.ContainingSignature, info.Variable);
                }
                else if (crossrefNode.IdentifierInfo.Signature != null)
                {
                    key = new Tuple<ISignature, IVariable>(crossrefNode.IdentifierInfo.Signature, null);
                }
                else if (crossrefNode.Signature != null)
                {
                    key = new Tuple<ISignature, IVariable>(crossrefNode.Signature, crossrefNode.Variable);
                }

                if (!crossrefChildNodeDict.ContainsKey(key))
                {
                    crossrefChildNodeDict[key] = new LList<CrossRefNode>();
                }

                var crossRefItemChild = new CrossRefNode(crossrefNode, string.Empty);
                if (crossrefNode.AccessInfo.Access.HasFlag(AccessFlag.FunctionBlockInstanceUsage))
                {
                    // Only entries whose access is exactly FunctionBlockInstanceUsage are counted,
                    // so instance usages stay at the front in arrival order. With [FB, read,
                    // write], a new FB node counts 1 and is inserted at index 1, giving [FB, FB,
                    // read, write]. An entry that combines the flag with others is not counted.
                    int index = crossrefChildNodeDict[key].Count(n => { return n.Node.AccessInfo.Access == AccessFlag.FunctionBlockInstanceUsage; });
                    crossrefChildNodeDict[key].Insert(index, crossRefItemChild);
                }
                else
                {
                    crossrefChildNodeDict[key].Add(crossRefItemChild);
                }
                request.OnProgressIncrement();
            }

            // Second phase: one progress step per group.
            request.OnProgressAdd(crossrefChildNodeDict.Count);
            foreach (LList<CrossRefNode> crossRefItemParentNodes in crossrefChildNodeDict.Values)
            {
                if (request.IsCancellationRequested)
                {
                    break;
                }

                // nur wenn fbinstanceusage gefunden wurde, wird dies ein eigenständiger eintrag
                if (crossRefItemParentNodes[0].Node.AccessInfo.Access.HasFlag(AccessFlag.FunctionBlockInstanceUsage))
                {
                    // Groups are never empty because a list is created only just before its first
                    // node is added. For [FB, read, write] this yields one top-level node with two
                    // children.
                    var crossrefItemNodeParent = crossRefItemParentNodes[0];

                    for (int i = 1; i < crossRefItemParentNodes.Count; i++)
                    {
                        crossrefItemNodeParent.AddChildNode(crossRefItemParentNodes[i]);
                    }

                    crossrefNodeList.Add(crossrefItemNodeParent);
                }
                else
                {
                    crossrefNodeList.AddRange(crossRefItemParentNodes);
                }
                request.OnProgressIncrement();
            }

            if (crossrefImplicitNodeList.Count > 0)
            {
                // With nothing else found, the implicit items themselves become the result.
                if (crossrefNodeList.Count == 0)
                {
                    crossrefNodeList.AddRange(crossrefImplicitNodeList);
                }
                else
                {
                    // Each top-level node receives the same implicit CrossRefNode objects as
                    // children. For example, 2 top-level nodes and 3 implicit items give each
                    // top-level node those 3 children.
                    request.OnProgressAdd(crossrefNodeList.Count);
                    foreach (CrossRefNode crossRefItemNode in crossrefNodeList)
                    {
                        if (request.IsCancellationRequested)
                        {
                            break;
                        }
                        foreach (CrossRefNode crossRefItemNodeImplicit in crossrefImplicitNodeList)
                        {
                            crossRefItemNode.AddChildNode(crossRefItemNodeImplicit);
                        }
                        request.OnProgressIncrement();
                    };
                }
            }

            // Cancellation in any phase discards partial results rather than returning an
            // incomplete tree.
            if (request.IsCancellationRequested)
            {
                return Array.Empty<CrossRefNode>();
            }

            return crossrefNodeList.ToArray();
        }

        /// <summary>
        /// Lazily yields each node that no provider in APEnvironment.Filter marks for removal. The
        /// providers are read when enumeration starts, not when this method is called.
        /// </summary>
        private static IEnumerable<ICrossReferenceNode> ApplyFilters(IEnumerable<ICrossReferenceNode> nodes)
        {
            IEnumerable<ICrossReferenceViewFilterProvider> filters = APEnvironment.Filter;
            // A null or empty provider list lets every node through.
            var hasFilters = (filters != null) && filters.Any();

            foreach (ICrossReferenceNode node in nodes)
            {
                var isNodeIgnoredByFilter = hasFilters && filters.Any(provider => provider.IsNodeToRemove(node));
                if (!isNodeIgnoredByFilter)
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// Splits the entries into signature-only searches and signature-plus-variable searches,
        /// runs each against the precompile cross-reference data, and keeps a found node only if it
        /// fits the entry's instance path. Entries with a null signature are dropped but still
        /// counted for progress. The input sequence is enumerated twice, once to count and once to
        /// iterate.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-78501")]
        public static ICrossReferenceNode[] FindCrossReferences(IEnumerable<SearchEntry> symbols, CrossReferenceSearchRequest request)
        {
            //multiple entries with only signatures will lead to crosll.ref of same instances which will be removed later (filtered)
            var signaturesOnly = new LHashSet<SearchEntry>();
            // The sets remove duplicates as SearchEntry equality defines them, so each distinct
            // query runs once.
            var signaturesAndVariables = new LHashSet<SearchEntry>();
            request.OnProgressAdd(symbols.Count());
            foreach (SearchEntry signVar in symbols)
            {
                if (request.IsCancellationRequested)
                {
                    break;
                }
                if (signVar.Signature != null)
                {
                    // An implicit return variable is searched as its signature alone, so it is
                    // added with the variable removed.
                    if (signVar.Variable == null || Common.IsImplicitReturnVariable(signVar.Signature, signVar.Variable))
                    {
                        signaturesOnly.Add(new SearchEntry(signVar.Signature, null));
                    }
                    else
                    {
                        signaturesAndVariables.Add(signVar);
                    }
                }
                request.OnProgressIncrement();
            }

            var crossRefNodes = new LList<ICrossReferenceNode>();
            request.OnProgressAdd(signaturesOnly.Count);
            foreach (SearchEntry symbol in signaturesOnly)
            {
                if (request.IsCancellationRequested)
                {
                    break;
                }
                // Each hit is kept only if it matches the entry's instance path; entries without a
                // path accept every hit.
                foreach (ICrossReferenceNode foundNode in PrecompileCrossRefWrapper.GetSignatureCrossReferences(symbol.SignaturePrecompileId, SignatureCrossReferenceFlags.IgnoreWhenRelevant))
                {
                    if (CheckMatchesInstance(foundNode, symbol))
                    {
                        crossRefNodes.Add(foundNode);
                    }
                }
                request.OnProgressIncrement();
            }
            request.OnProgressAdd(signaturesAndVariables.Count);
            foreach (SearchEntry signVar in signaturesAndVariables)
            {
                if (request.IsCancellationRequested)
                {
                    break;
                }
                foreach (ICrossReferenceNode foundNode in PrecompileCrossRefWrapper.GetVariableCrossReferences(signVar.SignaturePrecompileId, signVar.VariablePrecompileId))
                {
                    // Variable hits with no MetaObject come from implicit code and are dropped
                    // before the instance check.
                    if (!AccessInImplicitCode(foundNode) && CheckMatchesInstance(foundNode, signVar))
                    {
                        crossRefNodes.Add(foundNode);
                    }
                }
                request.OnProgressIncrement();
            }
            if (request.IsCancellationRequested)
            {
                return Array.Empty<ICrossReferenceNode>();
            }
            // Filters run last, on the combined list, and ToArray forces the lazy filter to run
            // here.
            return ApplyFilters(crossRefNodes).ToArray();
        }

        /// <summary>
        /// Matches the pattern against the names of all visible signatures and their visible
        /// variables, and turns every match into a SearchEntry for FindCrossReferences. The
        /// signature query is lazy, so Count and the foreach each evaluate it.
        /// </summary>
        public static ICrossReferenceNode[] FindCrossReferencesWithWildcards(string searchString, IEnumerable<IPreCompileContext> precompileContexts, CrossReferenceSearchRequest request)
        {
            var lmm = (ILanguageModelManager22)APEnvironment.LanguageModelMgr;

            System.Diagnostics.Debug.Assert(lmm != null);

            IEnumerable<ISignature6> allSignatures = precompileContexts.SelectMany(context => context.AllSignatures, (context, sign) => new { context, sign }).Where(a => a.sign != null && !lmm.IsHiddenSignature(a.sign, GUIHidingFlags.All)).Select(a => a.sign as ISignature6);
            request.OnProgressAdd(allSignatures.Count());
            request.OnProgressIncrement();
            // Regex.Escape turns * into \* and ? into \?, which are then replaced by .* and .
            // while every other character stays literal. The anchors force a full-name match, so
            // "Motor*" becomes "^Motor.*$", which matches "motorSpeed" (case ignored) but not
            // "MainMotor".
            var regexPattern = "^" + Regex.Escape(searchString).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            var foundSymbols = new LList<SearchEntry>();
            var regex = new Regex(regexPattern, RegexOptions.IgnoreCase);
            foreach (ISignature6 sign in allSignatures)
            {
                if (regex.Match(sign.Name).Success)
                {
                    foundSymbols.Add(new SearchEntry(sign, null)); // signature name matches even without variable
                }

                // Variables are matched independently of the signature name, so one signature can
                // add both a signature-only entry and several variable entries.
                foreach (IVariable var in sign.All)
                {
                    if (request.IsCancellationRequested)
                    {
                        return Array.Empty<ICrossReferenceNode>();
                    }

                    // Hidden variables are skipped even when their name matches.
                    if (lmm.IsHiddenVariable(sign, var, GUIHidingFlags.All) || !regex.Match(var.Name).Success)
                    {
                        continue;
                    }

                    // A variable that is not IVariable4 gives an entry with a null variable, which
                    // FindCrossReferences then treats as a signature-only search.
                    var varCombination = new SearchEntry(sign, var as IVariable4);
                    foundSymbols.Add(varCombination);
                }

                request.OnProgressIncrement();
            }
            // Distinct stops a signature from being queried twice when both its name and a
            // repeated entry match.
            return FindCrossReferences(foundSymbols.Distinct(), request);
        }

        /// <summary>
        /// Looks up exact-name address references in the primary project's active application.
        /// Results without a variable are passed on directly after filtering. Results with a
        /// variable and a function block instance usage are expanded into searches for all
        /// references to that instance. Results with a variable but no instance-usage flag are not
        /// returned.
        /// </summary>
        public static ICrossReferenceNode[] FindCrossReferencesForAddress(string address, CrossReferenceSearchRequest request)
        {
            IEnumerable<ICrossReferenceNode> results = APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(address, string.Empty, Guid.Empty, CrossRefSearchType.Address, CrossRefOccurence.AllOccurences, CrossReferenceMatchType.NameEquals, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
            request.OnProgressAdd(results.Count());
            request.OnProgressIncrement();
            var symbolList = new LList<SearchEntry>();
            var additionalCrossRefs = new LList<ICrossReferenceNode>();
            foreach (ICrossReferenceNode res in results)
            {
                if (request.IsCancellationRequested)
                {
                    return Array.Empty<ICrossReferenceNode>();
                }

                ISignature6 sig = res.Signature as ISignature6;
                IVariable4 var = res.Variable as IVariable4;

                if (var == null)
                {
                    additionalCrossRefs.Add(res); // e.g. SUPER/ or IECInstances (address not found - maybe references in pre-compile data are broken (implicit code))
                }
                else if (res.AccessInfo.Access.HasFlag(AccessFlag.FunctionBlockInstanceUsage))
                {
                    symbolList.Add(new SearchEntry(sig, var));
                }

                request.OnProgressIncrement();
            }

            //only usefull for functionblock instance
            ICrossReferenceNode[] symbolNodes = FindCrossReferences(symbolList.Distinct(), request); // search for other symbol which type is funtion block instance
            // Cancellation at this point returns whatever the symbol search produced, without the
            // additional nodes.
            if (request.IsCancellationRequested)
            {
                return symbolNodes;
            }

            // Duplicates among the variable-less results are removed before filtering, and these
            // results are appended after the symbol-search nodes.
            return symbolNodes.Concat(ApplyFilters(additionalCrossRefs.Distinct())).ToArray();
        }

        /// <summary>
        /// Resolves the symbol text within every visible signature of each IPreCompileContext12
        /// context and records each hit with an instance path parsed from the identifier's name.
        /// Per signature and variable id pair, it keeps only the entries with an instance path if
        /// any exist, then searches for those entries. Contexts of other types count toward
        /// progress but contribute no entries.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-78501")]
        public static ICrossReferenceNode[] FindCrossReferencesForSymbol(string symbol, IEnumerable<IPreCompileContext> precompileContexts, CrossReferenceSearchRequest request)
        {
            request.OnProgressAdd(precompileContexts.Count());

            var signVariables = new LList<SearchEntry>();
            foreach (IPreCompileContext12 precomp in precompileContexts.OfType<IPreCompileContext12>())
            {
                IEnumerable<ISignature> allSigns = precomp.GetAllSignaturesFlat();
                request.OnProgressAdd(allSigns.Count());
                foreach (ISignature sign in allSigns)
                {
                    if (request.IsCancellationRequested)
                    {
                        return Array.Empty<ICrossReferenceNode>();
                    }

                    if (!APEnvironment.LanguageModelMgr.IsHiddenSignature(sign, GUIHidingFlags.All))
                    {
                        // The lookup runs per signature, so the same variable reached through
                        // several signatures produces several entries; Distinct and the grouping
                        // below reduce them.
                        var signvars = precomp.GetIdentifierInfoFast(sign.ObjectGuid, symbol);
                        if (signvars != null)
                        {
                            foreach (IIdentifierInfo signvar in signvars)
                            {
                                // Entries need an ISignature4 signature because the instance path
                                // computation casts to it.
                                if (signvar == null || signvar.Signature == null || !(signvar.Signature is ISignature4))
                                {
                                    continue;
                                }

                                // skip signvar pairs where variable has been stubbed
                                if (signvar.Variable is IVariable4 && APEnvironment.LanguageModelMgr.IsHiddenVariable(signvar.Signature as ISignature6, signvar.Variable, GUIHidingFlags.All))
                                {
                                    continue;
                                }

                                var sv = new SearchEntry(signvar.Signature as ISignature6, signvar.Variable as IVariable4);
                                // The instance path is derived from the identifier name as
                                // written. GetInstancePath returns null when that name is not a
                                // component access, and such an entry then has no instance path.
                                sv.InstancePath = GetInstancePath(precomp, signvar.Name, signvar.Signature);
                                signVariables.Add(sv);
                            }
                        }
                    }
                    request.OnProgressIncrement();
                }
                request.OnProgressIncrement();
            }

            // remove all sv without instance path if another sv with instance path exists
            signVariables = signVariables
                .Distinct()
                .GroupBy(s => Tuple.Create(s.SignaturePrecompileId, s.VariablePrecompileId))
                .SelectMany(RemoveEntriesWithoutInstancesIfEntryWithInstanceExists)
                .ToLList();

            // Entries that still have an instance path restrict FindCrossReferences to references
            // on those specific instances.
            var ccrn = FindCrossReferences(signVariables, request);

            return ccrn;
        }

        /// <summary>
        /// A node is treated as implicit-code access when it has no MetaObject.
        /// </summary>
        private static bool AccessInImplicitCode(ICrossReferenceNode node)
        {
            if (node.MetaObject == null)
            {
                //node from IMPLIZITER_CODE (no associated object guid)
                return true;
            }
            return false;
        }

        /// <summary>
        /// Within one group, if entries A (no path), B [(1,2)] and C [(3,4)] exist, B and C are
        /// kept; a group with only pathless entries is kept whole.
        /// </summary>
        private static IEnumerable<SearchEntry> RemoveEntriesWithoutInstancesIfEntryWithInstanceExists(IEnumerable<SearchEntry> entries)
        {
            IEnumerable<SearchEntry> withInstances = entries.Where(e => e.HasInstancePath);
            IEnumerable<SearchEntry> withoutInstances = entries.Where(e => !e.HasInstancePath);
            if (withInstances.Any())
            {
                return withInstances;
            }
            return withoutInstances;
        }

        /// <summary>
        /// Flattens pairs into text, for example [(1,2),(3,4)] becomes "(1, 2), (3, 4)". An empty or
        /// null array gives "".
        /// </summary>
        private static string BuildInstancePathString(Tuple<int, int>[] instances)
        {
            if (instances == null || instances.Length < 1) return string.Empty;
            return string.Join(", ", instances.Select(t => string.Format("({0}, {1})", t.Item1, t.Item2)));
        }

        /// <summary>
        /// Decides whether a found node belongs to the instance the entry describes. Whenever the
        /// node's expression, its precompile context, its signature or its own instance path cannot
        /// be obtained, the node is kept rather than dropped.
        /// </summary>
        private static bool CheckMatchesInstance(ICrossReferenceNode node, SearchEntry entry)
        {
            // An entry without an instance path accepts every node.
            if (!entry.HasInstancePath)
            {
                return true;
            }

            IPreCompileContext usedInPrecom;
            IExprement expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.IdentifierOrPragmaEventCall, out usedInPrecom);
            if (expr == null)
            {
                return true;
            }
            IPreCompileContext9 prec = usedInPrecom as IPreCompileContext9;
            if (prec == null)
            {
                return true;
            }

            var sign = node.Signature as ISignature4;
            if (sign == null)
            {
                return true;
            }

            // The node's own instance path comes from the expression at its source position,
            // evaluated in the context that contains it.
            Tuple<int, int>[] instancePath = Common.VariableVisitor.GetInstances(sign, expr, prec, node is IPrecompileCrossReferenceNode, true);
            if (instancePath == null || instancePath.Length == 0)
            {
                return true;
            }

            // Example: entry [(1,2)] gives "(1, 2)"; node [(5,6),(1,2)] gives "(5, 6), (1, 2)",
            // which contains it, so the node matches; node [(1,3)] does not.
            string entryInstancePathString = BuildInstancePathString(entry.InstancePath);
            string nodeInstancePath = BuildInstancePathString(instancePath);
            // This is a substring test on the joined text. Each pair is enclosed in parentheses,
            // so a path like "(1, 2)" does not match inside "(11, 2)".
            return nodeInstancePath.Contains(entryInstancePathString);
        }

        /// <summary>
        /// Lists the object stubs in the project whose type can be assigned to the given Type,
        /// optionally limited to objects with the given name. The result is lazy, so each
        /// enumeration queries the object manager again.
        /// </summary>
        private static IEnumerable<IMetaObjectStub> GetObjectsOfType(int handle, Type T, string name = null)
        {
            Guid[] guids;
            if (string.IsNullOrWhiteSpace(name))
            {
                guids = APEnvironment.ObjectMgr.GetAllObjects(handle);
            }
            else
            {
                guids = APEnvironment.ObjectMgr.GetAllObjects(handle, name);
            }
            foreach (var guid in guids)
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, guid);
                // IsAssignableFrom also accepts subtypes and implementing types, not just the
                // exact type.
                if (T.IsAssignableFrom(mos.ObjectType))
                {
                    yield return mos;
                }
            }
            yield break;
        }

        /// <summary>
        /// Parses the expression text as a statement and, when it is an ICompoAccessExpression on a
        /// non-namespace ISignature6, asks VariableVisitor for its instance pairs. The scanner and
        /// parser are created fresh for each call.
        /// </summary>
        private static Tuple<int, int>[] GetInstancePath(IPreCompileContext9 precom, string expression, ISignature sign)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(expression, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
            PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement stat = parser.ParseStatement();
            if (stat != null && stat.Statements != null && stat.Statements.Length != 0)
            {
                var x = stat.Statements[0] as PELTELOR.ElreVia.Core.LanguageModel.IExpressionStatement;

                // A plain identifier or a namespace-qualified name yields no instance path.
                if (x != null && x.Expr is PELTELOR.ElreVia.Core.LanguageModel.ICompoAccessExpression &&
                sign is PELTELOR.ElreVia.Core.LanguageModel.ISignature6 && sign.POUType != PELTELOR.ElreVia.Core.LanguageModel.Operator.Namespace)
                {
                    return Common.VariableVisitor.GetInstances(
                        (PELTELOR.ElreVia.Core.LanguageModel.ISignature4)sign,
                        x.Expr,
                        precom,
                        true,
                        true).ToArray();
                }
            }
            // Null means "no instance path", which BuildInstancePathString renders as "" and
            // callers treat as unrestricted.
            return null;
        }

        /// <summary>
        /// Returns the Guid of the app a stAccessPath belongs to accompanied by the rest of the splitted access path.
        /// </summary>
        private static Guid GetAppGuidForPath(string stAccessPath, out IEnumerable<string> remainingParts)
        {
            // Both out values start empty, so every early return yields Guid.Empty with no
            // remaining parts.
            remainingParts = new string[0];
            Guid appGuid = Guid.Empty;
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null || string.IsNullOrWhiteSpace(stAccessPath))
            {
                return appGuid;
            }

            // The path needs at least a device segment and one more segment.
            string[] parts = stAccessPath.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return appGuid;
            }

            // The first segment names a device. Any, Count and First below each re-run this lazy
            // query.
            IEnumerable<IMetaObjectStub> deviceStubs = GetObjectsOfType(project.Handle, typeof(IDeviceObject), parts[0]);
            if (!deviceStubs.Any())
            {
                return appGuid;
            }
            // An ambiguous device name resolves to nothing rather than to an arbitrary device.
            if (deviceStubs.Count() != 1)
            {
                return appGuid;
            }

            IMetaObjectStub deviceStub = deviceStubs.First();
            Guid expectedParent = deviceStub.ObjectGuid;
            // When the device has a PLC logic object, applications are searched under it instead
            // of directly under the device.
            IEnumerable<IMetaObjectStub> plcLogicStubs = GetObjectsOfType(project.Handle, typeof(IPlcLogicObject))
                .Where(mos => (mos.ParentObjectGuid == expectedParent));
            if (plcLogicStubs.Any())
            {
                // The assertion checks only in debug builds; otherwise the first PLC logic object
                // is used.
                System.Diagnostics.Debug.Assert(plcLogicStubs.Count() == 1);
                expectedParent = plcLogicStubs.First().ObjectGuid;
            }

            // Walks nested applications segment by segment. For "Dev.App.Prog.x", App is found
            // under Dev's PLC logic object, giving App's guid and remaining parts ["Prog", "x"];
            // Prog is not an application under App, so the walk stops there.
            for (int i = 1; i < parts.Length; i++)
            {
                // actual search in here for Application being part of who knows what hierarchy
                IEnumerable<IMetaObjectStub> candidateStubs = GetObjectsOfType(project.Handle, typeof(IApplicationObject), parts[i]);
                bool found = false;
                foreach (IMetaObjectStub candidateStub in candidateStubs)
                {
                    // The loop does not break, so if several same-named applications share the
                    // expected parent, the last one wins.
                    if (candidateStub.ParentObjectGuid == expectedParent)
                    {
                        found = true;
                        appGuid = candidateStub.ObjectGuid;
                        remainingParts = parts.Skip(i + 1);
                        expectedParent = candidateStub.ObjectGuid;
                    }
                }
                if (!found)
                {
                    break;
                }
            }

            return appGuid;
        }

        /// <summary>
        /// Resolves a dotted access path to one SearchEntry. It finds the precompile context from
        /// the path's leading segments (the library pool or an application), then the signature, an
        /// optional sub-signature, and finally a variable expression made of the remaining
        /// segments. Returns null whenever any step finds nothing.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-78501")]
        internal static SearchEntry TryGetSingleMatchingEntry(string stAccessPath)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null || string.IsNullOrWhiteSpace(stAccessPath))
            {
                return null;
            }

            string[] parts = stAccessPath.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return null;
            }

            IPreCompileContext pc = null;
            IEnumerable<string> remainingParts;
            // The pool prefix is compared case-insensitively; it selects the context with no
            // application guid and an empty library path.
            if (parts[0].Equals("__POOL", StringComparison.InvariantCultureIgnoreCase))
            {
                // library context
                pc = APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, false).Where(context => context.ApplicationGuid == Guid.Empty && context.LibraryPath == string.Empty).FirstOrDefault();
                remainingParts = parts.Skip(1);
            }
            else
            {
                // For application paths, remainingParts starts after the deepest matched
                // application segment.
                Guid appGuid = GetAppGuidForPath(stAccessPath, out remainingParts);
                if (appGuid != Guid.Empty)
                {
                    pc = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false).Where(context => context.ApplicationGuid == appGuid).FirstOrDefault();
                }
            }

            if (pc == null)
            {
                return null;
            }
            // GetIdentifierInfo is needed later and is only available on IPreCompileContext9.
            var pc2 = pc as IPreCompileContext9;
            if (pc2 == null)
            {
                return null;
            }
            // The first remaining segment is taken as the signature name, for example "FB" in
            // "__POOL.FB.x".
            string variableName = remainingParts.FirstOrDefault();

            var sign = pc.GetSignature(variableName) as ISignature6;
            if (sign == null)
            {
                return null;
            }
            remainingParts = remainingParts.Skip(1);
            // The signature name is skipped here. The sub-signature lookup therefore compares
            // the next part against the sub-signatures.
            if (remainingParts.Any())
            {
                // check on FB instance
                string partVariable = remainingParts.First();
                // The sub-signature name comparison is case-sensitive, unlike the pool prefix
                // check.
                ISignature6 foundSubSign = sign.SubSignatures.FirstOrDefault(sub => sub.Name.Equals(partVariable)) as ISignature6;
                if (foundSubSign != null)
                {
                    sign = foundSubSign;
                    remainingParts = remainingParts.Skip(1);
                }
            }

            // sign + null variable search
            if (!remainingParts.Any())
            {
                // A path ending at a signature or sub-signature becomes a search for the signature
                // alone.
                return new SearchEntry(sign, null);
            }

            string varName;
            // All remaining segments are joined back into one dotted expression, so "inst.a.b" is
            // resolved as a single identifier within the signature.
            varName = string.Join(".", remainingParts);
            IIdentifierInfo[] allAvailableInfos = pc2.GetIdentifierInfo(sign.ObjectGuid, varName);
            if (allAvailableInfos == null || !allAvailableInfos.Any())
            {
                return null;
            }
            // convert into sign+var search entry
            IIdentifierInfo info = allAvailableInfos.First();
            ISignature6 signForInstance = info.Signature as ISignature6;
            IVariable4 variableForVariableEntry = info.Variable as IVariable4;
            if (signForInstance == null)
            {
                return null;
            }

            var entry = new SearchEntry(signForInstance, variableForVariableEntry);
            // A library context has no application, so the instance path is computed against the
            // active application's context instead.
            if (pc2.ApplicationGuid == Guid.Empty)
            {
                // handle library context: get the active application
                pc2 = APEnvironment.LanguageModelMgr.GetPrecompileContext(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication) as IPreCompileContext9;
            }
            // The instance path is parsed from the same joined expression used for the identifier
            // lookup.
            entry.InstancePath = GetInstancePath(pc2, varName, signForInstance);

            return entry;
        }
    }
}

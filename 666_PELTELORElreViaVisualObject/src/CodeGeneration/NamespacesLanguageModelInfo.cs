using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using System.Text;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Holds information about the code-generated variables representing all namespaces in a device application.
    /// </summary>
    /// <remarks>
    /// Declares the code-generated vars nsTok_x, arrToks, nsContent_x, ns_x, nsproj and nstable holding 
    /// namespace information at runtime.
    /// arrToks contains all tokens of all namespaces, 
    /// ns_x represents the tokens of a namespace. Indices of the tokens of a namespace are defined in nsContent_x.
    /// nsproj contains all usable namespaces and the corresponding projectIdent
    /// </remarks>
    internal class NamespacesLanguageModelInfo : INamespacesLanguageModelInfo
    {
        /// <summary>
        /// Tokens are matched without regard to case, so tokens that differ only in case share one
        /// index and the first spelling met is the one emitted.
        /// </summary>
        private readonly Dictionary<string, int> _dictNamespaceToken2Index = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> _namespaceTokens = new List<string>();
        private readonly List<NamespaceInfo> _namespaces = new List<NamespaceInfo>();
        private readonly List<KeyValuePair<int, int>> _namespaces2projectidents = new List<KeyValuePair<int, int>>();

        /// <summary>
        /// Creates the NamespacesLanguageModelInfo.
        /// </summary>
        /// <param name="namespace2projectHandles">Assigns namespaces to project handles. This must contain all
        /// non-null namespaces of all target libraries (also indirectly referenced) and all POUs of the device application itself.
        /// To get a list, use <see cref="NamespaceUtilities.GetNamespacesWithUsages"/> and pass it this parameter.</param>
        internal NamespacesLanguageModelInfo(IEnumerable<KeyValuePair<Namespace, int>> namespace2projectHandles)
        {
            Debug.Assert(namespace2projectHandles != null, "namespace2projectHandles != null");

            var projectHandle2ident = BuildProjectHandleToRuntimeIdentTable(namespace2projectHandles);
            Debug.Assert(projectHandle2ident != null, "projectHandle2ident != null");

            foreach (var entry in namespace2projectHandles)
            {
                // Equal namespaces get the same index, so several nsproj entries may point at one
                // ns_x with different project idents.
                int nsIdx = AddNamespace(entry.Key);
                int projectIdent;
                // The table is built from the same enumeration, so every handle seen here has an
                // entry.
                Trace.Assert(projectHandle2ident.TryGetValue(entry.Value, out projectIdent), "projectHandle2ident.TryGetValue(entry.Value, out projectIdent)");
                // The ident is emitted into an INT field of nsproj, so it must fit in 16 bits.
                Trace.Assert(projectIdent <= short.MaxValue, "projectIdent <= short.MaxValue");	// Must fit in INT
                _namespaces2projectidents.Add(new KeyValuePair<int, int>(nsIdx, projectIdent));
            }
        }

        /// <summary>
        /// Adds code needed to initialize the structures representing namespaces at runtime.
        /// </summary>
        /// <param name="sb">StringBuilder to which to add ST code to</param>
        /// <param name="idents">Contains all code-generated identifiers</param>
        public void DeclareVariables(StringBuilder sb, ILibraryIdentifiers idents)
        {
            Debug.Assert(sb != null, "sb != null");
            Debug.Assert(idents != null, "idents != null");
            for (int i = 0; i < _namespaceTokens.Count; i++)
            {
                // Each generated declaration carries the blob-init-const attribute.
                sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_BLOBINITCONST) + "}");
                // The STRING length is exactly the token length.
                sb.AppendLine(string.Format("nsTok_{0} : STRING({1}) := '{2}';", i, _namespaceTokens[i].Length, _namespaceTokens[i]));
            }
            sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_BLOBINITCONST) + "}");
            // If there were no tokens, the bounds would be 0..-1. SomethingToDeclare is false
            // exactly when nsproj would be empty.
            sb.AppendFormat("arrToks : ARRAY[0..{0}] OF POINTER TO STRING := [", _namespaceTokens.Count - 1);
            for (int i = 0; i < _namespaceTokens.Count; i++)
            {
                sb.AppendFormat(string.Format("ADR(nsTok_{0})", i));
                if (i < _namespaceTokens.Count - 1)
                {
                    sb.Append(",");
                }
            }
            sb.AppendLine("];");
            for (int i = 0; i < _namespaces.Count; i++)
            {
                sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_BLOBINITCONST) + "}");
                // Every namespace emitted here has at least one nsproj entry pointing at it,
                // because _namespaces only grows through AddNamespace, which is called for each
                // entry.
                sb.AppendFormat("nsContent_{0} : ARRAY[0..{1}] OF INT := [", i, _namespaces[i].TokenIndices.Length - 1);
                for (int j = 0; j < _namespaces[i].TokenIndices.Length; j++)
                {
                    sb.Append(_namespaces[i].TokenIndices[j].ToString());
                    if (j < _namespaces[i].TokenIndices.Length - 1)
                    {
                        sb.Append(",");
                    }
                }
                sb.AppendLine("];");
                sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_BLOBINITCONST) + "}");
                // numTokens gives the count of INT indices behind pTokens. Each index refers to an
                // element of arrToks.
                sb.AppendLine(string.Format("ns_{0} : {2} := (pTokens := ADR(nsContent_{0}), numTokens := " +
                    "{1});", i, _namespaces[i].TokenIndices.Length, idents.VisuStructNamespace));
            }
            sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_BLOBINITCONST) + "}");
            sb.AppendFormat("nsproj : ARRAY[0..{0}] OF {1} := [", _namespaces2projectidents.Count - 1, idents.VisuStructNamespaceProjectIdent);
            for (int i = 0; i < _namespaces2projectidents.Count; i++)
            {
                // Key is an index into _namespaces, so a matching ns_{Key} was declared above.
                sb.AppendFormat("(pNamespace := ADR(ns_{0}), iProjectIdent := {1})", _namespaces2projectidents[i].Key, _namespaces2projectidents[i].Value);
                if (i < _namespaces2projectidents.Count - 1)
                {
                    sb.Append(",");
                }
            }
            sb.AppendLine("];");
            // _registrationDummy makes nstable register itself with VisuElems.g_pOptNamespaceTable
            // while it is being declared. The counts match the array lengths emitted above.
            sb.AppendLine(string.Format("nstable : {0} := (_pNamespaceTokens := ADR(arrToks), " +
                "_iNamespaceTokensCount := {1}, _pNamespaces := ADR(nsproj), _iNamespacesCount := {2}, _registrationDummy := " +
                "VisuElems.VisuRegistrationHelpDuringDecl(VisuElems.g_pOptNamespaceTable, ADR(nsTable)));",
                idents.VisuFbNamespaceTable, _namespaceTokens.Count, _namespaces2projectidents.Count));
        }

        /// <summary>
        /// Gets whether any code for declaring global variables is needed
        /// </summary>
        public bool SomethingToDeclare
        {
            // Empty only when the constructor received no entries. Tokens and namespaces exist
            // only when entries do.
            get { return _namespaces2projectidents.Count > 0; }
        }

        /// <summary>
        /// Build table to map between projectHandle and runtime identifier.
        /// </summary>
        private static Dictionary<int, int> BuildProjectHandleToRuntimeIdentTable(
            IEnumerable<KeyValuePair<Namespace, int>> namespace2projectHandles)
        {
            var sortedProjectidentList = new HashSet<int>();
            // Keyed by project Id, so enumeration follows Id order and the numbering does not
            // depend on the order in which handles arrive. For example, handle 7 with Id "b…" and
            // handle 3 with Id "a…" map as 3→0 and 7→1.
            var projectid2projectHandle = new SortedDictionary<string, int>(StringComparer.OrdinalIgnoreCase);   // sort by project uuid

            // Build idents sorted by uuid
            foreach (var entry in namespace2projectHandles)
            {
                // Each handle is looked up once. Two distinct handles reporting the same Id would
                // make the Add into the SortedDictionary throw.
                if (!sortedProjectidentList.Contains(entry.Value))
                {
                    AddRuntimeProjectIdent(projectid2projectHandle, entry.Value);
                    sortedProjectidentList.Add(entry.Value);
                }
            }

            // Now that projects are sorted by uuid, assign artificial identifiers that have positional scope.
            int idx = 0;
            var folderIdxById = new Dictionary<int, int>();
            foreach (var fd in projectid2projectHandle)
            {
                // The runtime ident is the project's position in Id order, so idents run from 0 to
                // the number of distinct projects minus one.
                folderIdxById.Add(fd.Value, idx);
                idx++;
            }
            return folderIdxById;
        }

        /// <summary>
        /// Looks up the project with handle projectHandle and adds its id and handle to projectid2projectHandle
        /// </summary>
        private static void AddRuntimeProjectIdent(SortedDictionary<string, int> projectid2projectHandle, int projectHandle)
        {
            Debug.Assert(projectid2projectHandle != null, "projectid2projectHandle != null");
            // The project is resolved through the engine only to obtain its Id, which is used as
            // the sort key.
            IProject pro = ((IEngine)APEnvironment.Engine).Projects.GetProjectByHandle(projectHandle);
            Debug.Assert(pro != null, "pro != null");
            projectid2projectHandle.Add(pro.Id, pro.Handle);
        }

        /// <summary>
        /// Adds the given namespace to _dictNamespaceToken2Index and to _namespaces
        /// </summary>
        /// <returns>Index in _namespaces for ns</returns>
        private int AddNamespace(Namespace ns)
        {
            Debug.Assert(ns != null, "ns != null");
            // This stays true only if every token was found in _dictNamespaceToken2Index.
            bool tokensAlreadyListed = true; // whether we found all tokens in _dictNamespaceToken2Index already
            var tokensOfNS = new List<int>();
            foreach (var tok in ns.Tokens)
            {
                int xTok;
                if (!_dictNamespaceToken2Index.TryGetValue(tok, out xTok))
                {
                    _namespaceTokens.Add(tok);
                    xTok = _namespaceTokens.Count - 1;
                    _dictNamespaceToken2Index.Add(tok, xTok);
                    tokensAlreadyListed = false;
                }
                tokensOfNS.Add(xTok);
            }
            // If any token was new, no existing namespace can consist only of known tokens in this
            // sequence, so the search is needed only when every token was already listed.
            if (tokensAlreadyListed)
            {
                // check for a duplicate namespace
                for (int i = 0; i < _namespaces.Count; i++)
                {
                    var info = _namespaces[i];
                    // Namespaces match only when they have the same token indices in the same
                    // order and of the same length.
                    if (info.TokenIndices.Length != tokensOfNS.Count)
                    {
                        continue;
                    }
                    bool match = true;
                    for (int j = 0; j < tokensOfNS.Count; j++)
                    {
                        if (info.TokenIndices[j] != tokensOfNS[j])
                        {
                            match = false;
                            break;
                        }
                    }
                    if (match)
                    {
                        return i;
                    }
                }
            }
            // Token order is kept, so nsContent_x lists the tokens of the namespace in their
            // original order.
            _namespaces.Add(new NamespaceInfo(tokensOfNS.ToArray()));
            return _namespaces.Count - 1;
        }

        /// <summary>
        /// Holds information about a namespace.
        /// </summary>
        private class NamespaceInfo
        {
            private int[] _namespaceTokenIndices;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="tokenIndices">Indices in "arrToks" of tokens of this namespace</param>
            internal NamespaceInfo(int[] tokenIndices)
            {
                Debug.Assert(tokenIndices != null, "tokenIndices != null");
                _namespaceTokenIndices = tokenIndices;
            }

            /// <summary>
            /// Indices of _namespaceTokens with the tokens in this namespace
            /// </summary>
            internal int[] TokenIndices
            {
                get { return _namespaceTokenIndices; }
            }
        }
    }
}

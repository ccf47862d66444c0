/*
 * Builds a lookup from library id to namespace path and project handle, then uses it to form the
 * fully qualified names of signatures. CreateNamespaceDict visits configured signatures first and
 * available ones second. It adds each distinct non-null library id once, so for a duplicate id the
 * first signature's data wins. GetProjectForLibrary searches the open projects by id. On the first
 * miss it forces the precompile contexts to load and retries. A ref flag shared across one
 * dictionary build means that load happens at most once per build. GetFullQualifiedName reads the
 * dictionary and joins the namespace and name with dots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject
{
	static class ScriptSymbolConfigSignatureHelper
	{
		internal static IDictionary<string, LibrarySymbolInfo> CreateNamespaceDict(ISymbolConfigObject11 readable, 
			IList<ISymbolConfigSignature> configuredSigns, IList<ISymbolConfigCompilerSignature> availableSigns)
		{
			INamespaceDerivation2 nsDeri = readable.CreateNamespaceDerivation() as INamespaceDerivation2;
			LDictionary<string, LibrarySymbolInfo> lib2Namespace = new LDictionary<string, LibrarySymbolInfo>();
            // Shared by both loops through GetProjectForLibrary, so the precompile-context load
            // runs at most once for the whole dictionary.
            bool bContextWasLoaded = false;
			foreach (ISymbolConfigSignature sign in configuredSigns)
			{
				// Signatures without a library id get no entry; GetFullQualifiedName then falls
				// back to the bare name for them.
				if (sign.LibraryId != null && !lib2Namespace.ContainsKey(sign.LibraryId))
				{
					string[] aNamespace = nsDeri.GetNamespace(sign.LibraryId, false);
					if (aNamespace == null)
					{
						// An unknown namespace becomes an empty array. This satisfies the non-null
						// assertion in LibrarySymbolInfo and makes GetFullQualifiedName return the
						// bare name.
						aNamespace = new string[0];
					}
                    int nProjectHandle = GetProjectForLibrary(sign, ref bContextWasLoaded);
                    lib2Namespace.Add(sign.LibraryId, new LibrarySymbolInfo(aNamespace, nProjectHandle));
				}
			}
            // The signature list passes null here when it is not built from the compiler.
            if (availableSigns != null)
            {
                foreach (ISymbolConfigCompilerSignature sign in availableSigns)
                {
                    if (sign.LibraryId != null && !lib2Namespace.ContainsKey(sign.LibraryId))
                    {
                        string[] aNamespace = nsDeri.GetNamespace(sign.LibraryId, false);
                        if (aNamespace == null)
                        {
                            aNamespace = new string[0];
                        }
                        int nProjectHandle = GetProjectForLibrary(sign, ref bContextWasLoaded);
                        lib2Namespace.Add(sign.LibraryId, new LibrarySymbolInfo(aNamespace, nProjectHandle));
                    }
                }
            }
            return lib2Namespace;			
		}

        /// <summary>
        /// Compares project ids with library ids case-insensitively. After the precompile contexts
        /// have been loaded once, a further miss returns -1. Because the flag is set before the
        /// recursive call, recursion goes at most one level deep.
        /// </summary>
        internal static int GetProjectForLibrary(ISymbolConfigSignature sign, ref bool bContextWereLoaded)
        {
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (CommonStringComparer.Compare(project.Id, sign.LibraryId) == 0)
                {
                    return project.Handle;
                }
            }
            if (bContextWereLoaded)
            {
                return -1;
            }
            EnsurePreCompileContextsArePresent();                
            bContextWereLoaded = true;
            return GetProjectForLibrary(sign, ref bContextWereLoaded);
        }

		/// <summary>
		/// Ordinal and case-insensitive, so "LibA" and "liba" match a project id.
		/// </summary>
		internal static StringComparer CommonStringComparer
		{
			get
			{
				return StringComparer.OrdinalIgnoreCase;	
			}	
		}

		/// <summary>
		/// Finish runs in a finally block, so the lengthy-operation progress ends even if enforcing
		/// the contexts throws.
		/// </summary>
		internal static void EnsurePreCompileContextsArePresent()
		{
			IPreCompileUtilities6 precompileUtils = (IPreCompileUtilities6)APEnvironment.LanguageModelUtilities.PreCompileUtils;
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                precompileUtils.EnforcePresenceOfAllPreCompileContexts(progressCallback);
            }
            finally
            {
                progressCallback.Finish();
            }
		}

        /// <summary>
        /// A null or empty library id, or one absent from lib2NS, gives the bare name and an empty
        /// namespace through the out parameter.
        /// </summary>
        internal static string GetFullQualifiedName(ISymbolConfigSignature signature, IDictionary<string, LibrarySymbolInfo> lib2NS,
			out string[] aNamespace)
		{
			LibrarySymbolInfo symbolInfo;
			if (!string.IsNullOrEmpty(signature.LibraryId) && lib2NS.TryGetValue(signature.LibraryId, out symbolInfo))
			{
				aNamespace = symbolInfo.Namespace;
				// The nested Join is the same as dot-joining the namespace parts followed by the
				// name, e.g. ["Lib","Sub"] and "F" give "Lib.Sub.F". With an empty namespace the
				// result is just "F", without a leading dot.
				return aNamespace.Length == 0 ? signature.Name : string.Join(".", new string[]{string.Join(".", aNamespace), signature.Name});
			}
			aNamespace = new string[0];
            return signature.Name;
		}
	}

    /// <summary>
    /// Internal data structure for bundling some Namespace information
    /// </summary>
    internal struct LibrarySymbolInfo
    {
        internal readonly string[] Namespace;
        internal readonly int ProjectHandle;
        /// <summary>
        /// Asserts that the namespace is non-null, which is why callers replace a null namespace
        /// with an empty array first.
        /// </summary>
        internal LibrarySymbolInfo(string[] nameSpace, int nProjectHandle)
        {
            Trace.Assert(nameSpace != null);
            Namespace = nameSpace;
            ProjectHandle = nProjectHandle;
        }
    }
}

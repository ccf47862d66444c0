/*
 * Resolves a symbol configuration signature entry to a language model signature by its guid. An
 * entry without a library id is looked up first in the precompile contexts of the enclosing
 * application chain. Every entry then falls back to a library context keyed by library path. Both
 * context sets are built on first use and cached in this value.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Being a struct, its lazy caches live in the copy that calls FindSignatureFor, so cached
    /// contexts are reused only through the same variable.
    /// </summary>
    struct SignatureFinder
    {
        private List<IPreCompileContext> _precompileContexts;
        private Dictionary<string, IPreCompileContext> _libContexts;

        private readonly IMetaObjectStub _mos;

        public SignatureFinder(IMetaObjectStub mos)
        {
            Trace.Assert(mos != null);
            _mos = mos;
            _precompileContexts = null;
            _libContexts = null;
        }

        /// <summary>
        /// Returns the first non-null hit from the application contexts in collection order, else
        /// the library context whose path equals LibraryId, else null.
        /// </summary>
        internal ISignature FindSignatureFor(ISymbolConfigSignature symsig)
        {
            if (String.IsNullOrEmpty(symsig.LibraryId))
            {
                if (_precompileContexts == null)
                    _precompileContexts = CollectPreCompileContexts();

                foreach (IPreCompileContext ctx in _precompileContexts)
                {
                    ISignature sig = ctx.GetSignature(symsig.SignatureGuid);
                    if (sig != null)
                        return sig;
                }
            }

            IPreCompileContext lmContext;
            if (_libContexts == null)
                _libContexts = CollectLibraryContexts();

            if (symsig.LibraryId != null && _libContexts.TryGetValue(symsig.LibraryId, out lmContext))
                return lmContext.GetSignature(symsig.SignatureGuid);

            return null;
        }

        private static Dictionary<string, IPreCompileContext> CollectLibraryContexts()
        {
            Dictionary<string, IPreCompileContext> libContexts = new Dictionary<string, IPreCompileContext>();
            foreach (IPreCompileContext ctx in APEnvironment.LanguageModelMgr.LibraryContexts)
                libContexts[ctx.LibraryPath] = ctx;
            return libContexts;
        }

        private List<IPreCompileContext> CollectPreCompileContexts()
        {
            List<IPreCompileContext> contexts = new List<IPreCompileContext>();
            // Starts at the stub's parent and climbs parent by parent while the object is an
            // application object, so nearer applications come first; null contexts are skipped.
            for (IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(_mos.ProjectHandle, _mos.ParentObjectGuid);
                     typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType);
                     mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApp.ProjectHandle, mosApp.ParentObjectGuid))
            {
                IPreCompileContext preCtx = APEnvironment.LanguageModelMgr.GetPrecompileContext(mosApp.ObjectGuid);
                if (preCtx != null)
                    contexts.Add(preCtx);
            }
            contexts.Add(APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty));
            return contexts;
        }
    }
}

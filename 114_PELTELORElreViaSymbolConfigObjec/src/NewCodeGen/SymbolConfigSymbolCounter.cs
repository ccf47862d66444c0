/*
 * Computes how many symbols one exported type contributes, as a visitor that hands its answer back
 * through a shared field. Pointer, enum, subrange, reference, bit field and other leaf types add
 * nothing beyond the type symbol of their user. Aliases defer to their base type, and arrays
 * multiply their element cost by their count. User-defined types sum their members recursively,
 * with a cache. A result of -1 marks a type that should not be counted, so adding the one symbol
 * for its entry yields zero.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Counts symbols for >= 3.5.9.0 projects. Needed for size limits, file statistics etc.
    /// </summary>
    [DebuggerStepThrough]
    internal sealed class SymbolConfigSymbolCounter : IExportedTypeSignatureVisitor
    {
        /// <summary>
        /// Uses the same callable condition as the statistics collector:
        /// CompilerVersions.GE_V35_9_0 and both the ExportCallables and IncludeSymbolCount flags.
        /// </summary>
        internal SymbolConfigSymbolCounter(SymbolConfigDataModel model)
        {
            this._model = model;

            var flags = model.Instance.EffectiveContentFeatureFlags;
            this._bConsiderCallables = CompilerVersions.GE_V35_9_0
                && flags.HasFlag(SymbolConfigContentFeatureFlags.ExportCallables)
                && flags.HasFlag(SymbolConfigContentFeatureFlags.IncludeSymbolCount);
        }

        private bool HidePropertyTypes { get { return this._model.PropertyFixForSp10; } }

        /// <summary>
        /// Returns 1 for the type symbol plus the nested count, so a simple type gives 1 and a
        /// hidden property type gives 0. _result is overwritten by every visit, so it has to be
        /// read right after the visit returns.
        /// </summary>
        internal int ComputerSymbolCount(ExportedTypesSignature exportSignature)
        {
            exportSignature.Visit(this);
            return 1 /* Type Symbol */ + this._result;
        }

        /// <summary>
        /// Return channel of the visitor: each Visit overload sets it before returning, and nested
        /// visits overwrite it.
        /// </summary>
        private int _result;
        private readonly SymbolConfigDataModel _model;
        /// <summary>
        /// Persists across calls, so each user-defined type is sized only once per counter
        /// instance.
        /// </summary>
        private readonly Dictionary<AbstractExportedUserDefTypeSignature, int> _typeSizeCache = new Dictionary<AbstractExportedUserDefTypeSignature, int>();
        private readonly bool _bConsiderCallables;

        public void Visit(ExportedInterfaceUnionSignature exportSignature)
        {
            // Leaf types add nothing beyond the one symbol that their user already counts.
            this._result = 0;
        }

        public void Visit(ExportedPointerSignature exportSignature)
        {
            this._result = 0;
        }

        public void Visit(ExportedSubrangeSignature exportSignature)
        {
            this._result = 0;
        }

        public void Visit(ExportedSimpleSignature exportSignature)
        {
            this._result = 0;
        }

        public void Visit(ExportedEnumSignature exportSignature)
        {
            this._result = 0;
        }

        public void Visit(ExportedBitFieldSignature exportSignature)
        {
            this._result = 0;
        }

        public void Visit(ExportedReferenceSignature exportSignature)
        {
            this._result = 0;
        }

        public void Visit(ExportedAliasTypeSignature exportSignature)
        {
            exportSignature.BaseSignature.Visit(this);
        }

        public void Visit(ExportedUserDefTypeSignature exportSignature)
        {
            this.VisitUserDefTypeSignature(exportSignature);
        }

        public void Visit(ExportedUnionTypeSignature exportSignature)
        {
            this.VisitUserDefTypeSignature(exportSignature);
        }

        public void Visit(ExportedArraySignature exportSignature)
        {
            this.VisitAbstractArraySignature(exportSignature);
        }

        public void Visit(ExportedByteAddressedIOArraySignature exportedOverlappingIOArraySignature)
        {
            this.VisitAbstractArraySignature(exportedOverlappingIOArraySignature);
        }

        public void Visit(ExportedPropertySignature exportSignature)
        {
            if (this.HidePropertyTypes)
            {
                // -1 cancels the one symbol that the caller adds for this entry, so hidden
                // property types drop out of the count.
                this._result = -1;
            }
            else
            {
                this._result = 0;
            }
        }

        public void Visit(ExportedExecutableSignature exportedCallableSignature)
        {
            // Executables are cancelled the same way unless callables are considered.
            if (this._bConsiderCallables)
            {
                this._result = 0;
            }
            else
            {
                this._result = -1;
            }
        }

        /// <summary>
        /// Each member costs the nested count of its type plus one. For example, a struct with two
        /// INT members and an ARRAY of 3 INT costs 1 + 1 + ((0 + 1) * 3 + 1) = 6, and a variable of
        /// that struct then counts 7 symbols.
        /// </summary>
        private void VisitUserDefTypeSignature(AbstractExportedUserDefTypeSignature exportSignature)
        {
            int rememberedResult;

            if (this._typeSizeCache.TryGetValue(exportSignature, out rememberedResult))
            {
                this._result = rememberedResult; // don't count symbols again
            }
            else /* store type sizes in cache before iteration to deal with recursive type references */
            {
                // Seeding the cache with 0 before walking the members stops a type that refers
                // back to itself from recursing forever; the inner reference then counts as 0
                // nested symbols.
                this._typeSizeCache.Add(exportSignature, 0);

                var nMembers = 0;
                foreach (var expVar in exportSignature.ExportedVars)
                {
                    expVar.ExportedTypesSignature.Visit(this);
                    // A member whose type returned -1 adds -1 + 1 = 0.
                    nMembers += this._result + 1 /*member symbol */;
                }

                foreach (var expEx in exportSignature.ExportedProps)
                {
                    expEx.ExportedTypesSignature.Visit(this);
                    nMembers += this._result + 1 /*property symbol */;
                }

                foreach (var expEx in exportSignature.ExportedExecutables)
                {
                    expEx.ExportedTypesSignature.Visit(this);
                    nMembers += this._result + 1 /*execution symbol */;
                }

                this._result = nMembers;
                // Replaces the seed value with the real size for later lookups.
                this._typeSizeCache[exportSignature] = this._result; // overwrite type size in cache
            }
        }

        private void VisitAbstractArraySignature(ExportedAbstractArraySignature exportSignature)
        {
            // An array costs (element cost + 1) * TotalCount, so a TotalCount of 10 with a
            // 6-symbol struct gives 70. A negative element cost is left unchanged, so the whole
            // array is cancelled.
            exportSignature.BaseSignature.Visit(this);
            if (this._result >= 0)
            {
                this._result = (this._result + 1 /*inner array symbol*/) * exportSignature.TotalCount;
            }
        }
    }
}

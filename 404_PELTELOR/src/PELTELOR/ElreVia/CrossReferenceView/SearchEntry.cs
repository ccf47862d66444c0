/*
 * Identifies one search target by signature, optional variable and optional instance path, with
 * value equality on their precompile ids and path elements.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    internal class SearchEntry
    {
        public Tuple<int,int>[] InstancePath { get; set; }

        public ISignature6 Signature { get; private set; }

        /// <summary>
        /// A missing signature or variable counts as id -1, so two entries without a variable match
        /// on that part.
        /// </summary>
        public int SignaturePrecompileId => Signature?.PrecompileId ?? -1;

        public IVariable4 Variable { get; private set; }

        public int VariablePrecompileId => Variable?.PrecompileId ?? -1;

        public bool HasInstancePath => InstancePath != null && InstancePath.Length > 0;

        public SearchEntry(ISignature6 sign, IVariable4 var)
        {
            this.Signature = sign;
            this.Variable = var;
        }

        public override bool Equals(object obj)
        {
            var entry = obj as SearchEntry;
            if (entry == null)
                return false;
            // An empty instance path and a null one both give HasInstancePath false, yet the null
            // checks below still tell them apart.
            if (!entry.SignaturePrecompileId.Equals(SignaturePrecompileId) || !entry.VariablePrecompileId.Equals(VariablePrecompileId) || !entry.HasInstancePath.Equals(HasInstancePath))
                return false;
            if (entry.InstancePath == null)
                return InstancePath == null;
            if (InstancePath == null)
                return false;
            return entry.InstancePath.SequenceEqual(InstancePath);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is SignaturePrecompileId ^ (31 *
            // VariablePrecompileId). For example, ids 5 and 2 give 5 ^ 62 = 59.
            int iHash = SignaturePrecompileId ^ 31 * VariablePrecompileId;
            if (HasInstancePath)
            {
                foreach (var tup in InstancePath)
                {
                    iHash *= 37;
                    iHash ^= tup.Item1;
                    iHash *= 41;
                    iHash ^= tup.Item2;
                }
            }
            return iHash;
        }
    }
}

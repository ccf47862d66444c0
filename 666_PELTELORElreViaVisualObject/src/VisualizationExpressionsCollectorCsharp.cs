/*
 * Groups variable references by signature id and keeps only the ids. VariableReferenced creates a
 * VisualizationSignatureRef the first time a signature id appears, then records the variable id in
 * it. Resolution happens later and on demand: GetSignature looks the signature up in a compile
 * context, and each VisualizationVariableRef looks its variable up in that signature.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class VisualizationExpressionsCollector
    {
        private readonly Dictionary<int, VisualizationSignatureRef> _dictSignId2Sign =
            new Dictionary<int, VisualizationSignatureRef>();

        internal void VariableReferenced(int iSignatureId, int iVariableId)
        {
            VisualizationSignatureRef sign;
            if (!_dictSignId2Sign.TryGetValue(iSignatureId, out sign))
            {
                sign = new VisualizationSignatureRef(iSignatureId);
                _dictSignId2Sign.Add(iSignatureId, sign);
            }
            sign.AddVariableRef(iVariableId);
        }
        
        internal ICollection<VisualizationSignatureRef> GetSignatures()
        {
            // Returns the dictionary's live value collection rather than a copy, so signatures
            // added later also appear in it.
            return _dictSignId2Sign.Values;
        }
    }

    internal class VisualizationSignatureRef
    {
        private readonly int _iSignatureId;

        private readonly Dictionary<int, VisualizationVariableRef> _dictVarId2VarRef =
            new Dictionary<int, VisualizationVariableRef>();

        internal VisualizationSignatureRef(int iSignatureId)
        {
            _iSignatureId = iSignatureId;
        }

        internal void AddVariableRef(int iVarId)
        {
            // Assigning through the indexer replaces an existing entry instead of throwing, so a
            // repeated variable id leaves one entry.
            _dictVarId2VarRef[iVarId] = new VisualizationVariableRef(iVarId);
        }

        internal ISignature GetSignature(ICompileContext comcon)
        {
            Debug.Assert(comcon != null, "comcon != null");
            return comcon.GetSignatureById(_iSignatureId);
        }

        internal ICollection<VisualizationVariableRef> GetVariables()
        {
            return _dictVarId2VarRef.Values;
        }
    }

    internal class VisualizationVariableRef
    {
        private readonly int _iVariableId;

        internal VisualizationVariableRef(int iVariableId)
        {
            _iVariableId = iVariableId;
        }

        internal IVariable GetVariable(ISignature sign)
        {
            Debug.Assert(sign != null, "sign != null");
            // The variable is looked up by id through the signature's indexer. The null check is a
            // debug assertion only, so a release build can return null.
            IVariable v = sign[_iVariableId];
            Debug.Assert(v != null, "var != null");
            return v;
        }
    }
}

/*
 * Collection of top-level signatures keyed by their ISignature.
 */
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal sealed class KeyedSignatureList : KeyedCollection<ISignature, AbstractTopLevelSignature>
    {
        /// <summary>
        /// KeyedCollection's Dictionary is null until an item has been added, so an empty list
        /// reports "not found" here instead of failing on a null lookup.
        /// </summary>
        public bool TryGetValue(ISignature signature, out AbstractTopLevelSignature modelSignature)
        {
            var dict = Dictionary;
            if (dict == null)
            {
                modelSignature = null;
                return false;
            }
            return dict.TryGetValue(signature, out modelSignature);
        }

        protected override ISignature GetKeyForItem(AbstractTopLevelSignature item)
        {
            return item.Signature;
        }
    }
}

/*
 * Wraps an information model identification so it can be shown in a list or combo box. ToString
 * shows the model's DisplayName. Equality and hash code defer to the wrapped id, so two wrappers
 * around equal ids count as one item.
 */
using System;
using System.Collections.Generic;
using ELREVIA.OpcUaInformationModelRepository;

namespace ELREVIA.OpcUaSymbolPublishing.UI.View
{
    public class InformationModelIdListBoxItem
    {
        internal readonly IOpcUaInformationModelIdentification ModelId;

        public InformationModelIdListBoxItem(IOpcUaInformationModelIdentification id)
        {
            ModelId = id;
        }
        
        #region Equals and GetHashCode implementation
        public override bool Equals(object obj)
        {
            var other = obj as InformationModelIdListBoxItem;
            // The default comparer treats two null ModelIds as equal.
            return other != null &&
                   EqualityComparer<IOpcUaInformationModelIdentification>.Default.Equals(ModelId, other.ModelId);
        }

        public override int GetHashCode()
        {
            // A null ModelId hashes to 0, leaving only the constant seed.
            return 1152744431 + EqualityComparer<IOpcUaInformationModelIdentification>.Default.GetHashCode(ModelId);
        }
        #endregion

        public override string ToString()
        {
            return ModelId.DisplayName;
        }
    }
}

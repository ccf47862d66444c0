/*
 * Identifies a user-defined type description by its language model signature id and exported type
 * id, with value equality over both fields.
 */
using System.Collections.Generic;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    public struct TypeDescUserDefId
    {
        public readonly int LmSignatureId;
        public readonly string ExportedTypeId;

        public TypeDescUserDefId(int signId, string exportedTypeId)
        {
            LmSignatureId = signId;
            ExportedTypeId = exportedTypeId;
        }

        public override bool Equals(object obj)
        {
            // Equal only when both ids match; the strings compare ordinally, so two null
            // ExportedTypeIds count as equal.
            if (obj is TypeDescUserDefId td && LmSignatureId == td.LmSignatureId)
                return ExportedTypeId == td.ExportedTypeId;
            
            return false;
        }

        public override int GetHashCode()
        {
            var hashCode = 1784766652;
            hashCode = hashCode * -1521134295 + LmSignatureId.GetHashCode();
            // A null ExportedTypeId hashes as 0, which is consistent with Equals treating two
            // nulls as equal.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ExportedTypeId);
            return hashCode;
        }
    }
}

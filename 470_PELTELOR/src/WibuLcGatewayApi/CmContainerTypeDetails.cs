/*
 * Pairs a firm code with an activation id so license lookups can be keyed and de-duplicated.
 * Equality and hashing both use the two values. A null id is stored as an empty string, so
 * comparisons never see null.
 */
using System;

namespace WibuLcGatewayApi
{
    public class CmContainerTypeDetails
    {
        public UInt32 FirmCode;
        public string CodeMeterActId;

        public CmContainerTypeDetails(UInt32 firmCode, string codeMeterActId)
        {
            FirmCode = firmCode;
            CodeMeterActId = codeMeterActId;

            if (CodeMeterActId == null)
            {
                CodeMeterActId = "";
            }
        }
        public override bool Equals(Object obj)
        {
            var other = obj as CmContainerTypeDetails;
            if (other == null)
            {
                return false;
            }
            return FirmCode.Equals(other.FirmCode) && CodeMeterActId.Equals(other.CodeMeterActId);
        }

        public override int GetHashCode()
        {
            return String.Format("{0}{1}", FirmCode, CodeMeterActId).GetHashCode();
        }
    }
}

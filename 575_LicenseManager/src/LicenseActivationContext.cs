/*
 * Holds the values that identify one license activation request (URL, ticket id, firm code and
 * CodeMeter activation id) together with a list of license ids. Both id properties read and
 * replace one shared internal list, as int or as uint. Equality and hashing use only the four
 * identifying values, so two contexts whose id lists differ still compare equal.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;

namespace LicenseManager
{
    public class LicenseActivationContext : ILicenseActivationContext2
    {
        public string Url
        {
            get;
            internal set;
        }
        
        public string TicketId
        {
            get;
            internal set;
        }

        public uint FirmCode
        {
            get;
            internal set;
        }

        public string CodeMeterActId
        {
            get;
            internal set;
        }

        /// <summary>
        /// Null ticket and activation ids are stored as empty strings, so a null and an empty value
        /// compare equal in Equals, while a null Url is kept as null.
        /// </summary>
        internal LicenseActivationContext(string stUrl, string stTicketId, uint nFirmCode, string stCodeMeterActId)
            : this()
        {
            FirmCode = nFirmCode;
            CodeMeterActId = stCodeMeterActId ?? string.Empty;
            TicketId = stTicketId ?? string.Empty;
            Url = stUrl;
        }

        internal LList<uint> InternalList = new LList<uint>();

        internal LicenseActivationContext() { }

        #region ILicenseActivationContext2 Members
        public IEnumerable<int> LicenseIds
        {
            get
            {
                // The cast is unchecked by default, so a stored id of 4294967295 is returned as
                // -1.
                return InternalList.Select(nId => (int)nId);
            }
            set
            {
                // Replaces the whole list instead of changing it, and the reverse cast turns -1
                // into 4294967295.
                InternalList = new LList<uint>(value.Select(nId => (uint)nId));
            }
        }

        public IEnumerable<uint> LicenseIds2
        {
            get
            {
                return InternalList;
            }
            set
            {
                InternalList = new LList<uint>(value);
            }
        }
        #endregion

        public override bool Equals(object obj)
        {
            LicenseActivationContext oContext = obj as LicenseActivationContext;
            if (oContext != null)
            {
                return (FirmCode.Equals(oContext.FirmCode) && string.Equals(TicketId, oContext.TicketId) && string.Equals(Url, oContext.Url) && string.Equals(CodeMeterActId, oContext.CodeMeterActId));
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equal fields always give the same concatenated string and therefore the same hash;
            // for example FirmCode 10, empty activation id, ticket "T" and null Url hash the
            // string "10T".
            return string.Format("{0}{1}{2}{3}", FirmCode, CodeMeterActId, TicketId, Url).GetHashCode();
        }
    }
}

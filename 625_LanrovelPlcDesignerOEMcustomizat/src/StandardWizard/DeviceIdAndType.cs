/*
 * Key that pairs a device id with a type number and compares by value, so it works in hashed
 * collections.
 */
using System;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    class DeviceIdAndType
    {
        private string _stId;
        private int _nType;

        internal DeviceIdAndType(string stId, int nType)
        {
            // Spaces are stripped, so "0000 1234" and "00001234" compare equal; a null id throws
            // here.
            _stId = stId.Replace(" ", string.Empty);
            _nType = nType;
        }

        public override bool Equals(object obj)
        {
            // The types must match exactly, so a subclass instance never equals a base instance.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            DeviceIdAndType entry = (DeviceIdAndType)obj;
            return _stId == entry._stId && _nType == entry._nType;
        }

        public override int GetHashCode()
        {
            int hashCode = _nType.GetHashCode();
            if (_stId != null)
            {
                hashCode ^= _stId.GetHashCode();
            }
            return hashCode;
        }
    }
}

/*
 * Presents an existing license info under a different name and description. Name and Description
 * return the values given to the constructor. Every other member reads the wrapped object on each
 * call, so later changes to it show through the wrapper. AllowNetwork is the only member that
 * first checks whether the wrapped object supports the extended interface.
 */
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    internal class VirtualLicenseInfoWrapper : ILicenseInfo
    {
        /// <summary>
        /// Kept as a reference and queried on each access; nothing from it is copied at
        /// construction.
        /// </summary>
        private readonly ILicenseInfo _licInfoOriginal;
        /// <summary>
        /// Returned by Name and Description in place of the wrapped object's own values.
        /// </summary>
        private readonly string _stName;
        private readonly string _stDescription;

        public VirtualLicenseInfoWrapper(ILicenseInfo licInfoOriginal, string stName, string stDescription)
        {
            _licInfoOriginal = licInfoOriginal;
            _stName = stName;
            _stDescription = stDescription;
        }

        #region ILicenseInfo Members
        public string ActivationMail
        {
            get { return _licInfoOriginal.ActivationMail; }
        }

        public System.DateTime ActivationTime
        {
            get { return _licInfoOriginal.ActivationTime; }
        }

        public string ActivationUrl
        {
            get { return _licInfoOriginal.ActivationUrl; }
        }

        public bool AllowNetwork
        {
            get
            {
                // AllowNetwork exists only on the CodeMeter ILicenseInfo2 interface, so a wrapped
                // object that does not implement it reports false instead of raising an invalid
                // cast.
                if (_licInfoOriginal is PELTELOR.ElreVia.CodeMeter.ILicenseInfo2)
                    return ((PELTELOR.ElreVia.CodeMeter.ILicenseInfo2)_licInfoOriginal).AllowNetwork;
                return false;
            }
        }

        public string Company
        {
            get { return _licInfoOriginal.Company; }
        }

        public string Description
        {
            get { return _stDescription; }
        }

        public System.DateTime ExpirationTime
        {
            get { return _licInfoOriginal.ExpirationTime; }
        }

        public uint FeatureMap
        {
            get { return _licInfoOriginal.FeatureMap; }
        }

        public uint FirmCode
        {
            get { return _licInfoOriginal.FirmCode; }
        }

        public bool IsAPLicense
        {
            get { return _licInfoOriginal.IsAPLicense; }
        }

        public string Name
        {
            get { return _stName; }
        }

        public uint ProductCode
        {
            get { return _licInfoOriginal.ProductCode; }
        }

        public LicenseState State
        {
            get { return _licInfoOriginal.State; }
        }

        public uint UnitCounter
        {
            get { return _licInfoOriginal.UnitCounter; }
        }

        public uint UsagePeriod
        {
            get { return _licInfoOriginal.UsagePeriod; }
        }

        /// <summary>
        /// Both out values and the boolean result come unchanged from the wrapped object's own
        /// GetQuantity call.
        /// </summary>
        public bool GetQuantity(out uint nQuantity, out string stAddition)
        {
            return _licInfoOriginal.GetQuantity(out nQuantity, out stAddition);
        }

        #endregion
    }
}

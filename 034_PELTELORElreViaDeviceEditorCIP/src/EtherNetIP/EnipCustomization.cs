using System;
using PELTELOR.ElreVia.Core;
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// Reads OEM customization values for this editor from the "DeviceEditorCIP" section. Every
    /// property tolerates a missing or unreadable key instead of throwing.
    /// </summary>
    public static class EnipCustomization
    {
        #region Constants
        // Ini file
        public const string DEVICE_EDITOR_ENIP_SECTION = "DeviceEditorCIP";

        // Adapter settings
        public const string ADAPTERVENDORNAME = "AdapterVendorName";
        public const string ADAPTERVENDORID = "AdapterVendorID";
        public const string ADAPTERPRODUCTNAME = "AdapterProductName";
        public const string ADAPTERPRODUCTCODE = "AdapterProductCode";
        public const string ADAPTERMAJORREVISION = "AdapterMajorRevision";
        public const string ADAPTERMINORREVISION = "AdapterMinorRevision";

        // Scanner settings
        public const string SCANNERVENDORNAME = "ScannerVendorName";
        public const string SCANNERVENDORID = "ScannerVendorID";
        public const string SCANNERPRODUCTNAME = "ScannerProductName";
        public const string SCANNERPRODUCTCODE = "ScannerProductCode";
        public const string SCANNERMAJORREVISION = "ScannerMajorRevision";
        public const string SCANNERMINORREVISION = "ScannerMinorRevision";
        /// <summary>
        ///  Determines if unused padding data should be displayed.
        /// </summary>
        public const string CREATE_PADDING_DATA = "CreateIoChannelsForPaddingData";
        #endregion
        #region Properties

		public static System.Boolean CreateIoChannelsForPaddingData
		{
			get
			{
				// Only a stored bool counts. A missing key or any other type, such as the string
				// "true", gives false.
				object val = GetCustomizationValue(CREATE_PADDING_DATA);
				bool b;
				if (val is bool)
					b = (bool)val;
				else
					//false if nothing is found
                    return false;
				return b;
			}
		}

        /// <summary>
        /// Standard adapter vendor name
        /// </summary>
        /// <value>The name of the adapter vendor.</value>
        public static string AdapterVendorName
        {
            get
            {
                // Values that are not strings give null. Adapter names are returned as stored,
                // unlike scanner names, which are quoted.
                object value = GetCustomizationValue(ADAPTERVENDORNAME) as string;
                if (value != null)
                    return (string)value;

                return null;
            }
        }
        /// <summary>
        /// Standard adapter vendor ID.
        /// </summary>
        /// <value>The adapter vendor ID.</value>
        public static UInt16? AdapterVendorID
        {
            get
            {
                try
                {

                    // Convert.ToUInt16 turns null into 0, so a missing key returns 0, not null.
                    // Null results only from a value that cannot convert, such as "70000"
                    // (overflow) or a hexadecimal string like "0x1A" (format). The other numeric
                    // properties follow the same rule.
                    return Convert.ToUInt16(GetCustomizationValue(ADAPTERVENDORID));
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Standard adapter product name.
        /// </summary>
        /// <value>The name of the adapter product.</value>
        public static string AdapterProductName
        {
            get
            {
                object value = GetCustomizationValue(ADAPTERPRODUCTNAME) as string;
                if (value != null)
                    return (string)value;

                return null;
            }
        }
        /// <summary>
        /// Standard adapter product ID.
        /// </summary>
        /// <value>
        /// The adapter product ID.
        /// </value>
        public static UInt16? AdapterProductCode
        {
            get
            {
                try
                {

                    return Convert.ToUInt16(GetCustomizationValue(ADAPTERPRODUCTCODE));
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Standard adapter major revision.
        /// </summary>
        /// <value>
        /// The adapter major revision.
        /// </value>
        public static UInt16? AdapterMajorRevision
        {
            get
            {
                try
                {

                    return Convert.ToUInt16(GetCustomizationValue(ADAPTERMAJORREVISION));
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Standard adapter minor revision.
        /// </summary>
        /// <value>
        /// The adapter minor revision.
        /// </value>
        public static UInt16? AdapterMinorRevision
        {
            get
            {
                try
                {

                    return Convert.ToUInt16(GetCustomizationValue(ADAPTERMINORREVISION));
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Gets the standard scanner vendor name.
        /// </summary>
        /// <value>
        /// The name of the scanner vendor.
        /// </value>
        public static string ScannerVendorName
        {
            get
            {
                // Scanner names are wrapped in single quotes, so a stored Name gives 'Name'.
                object value = GetCustomizationValue(SCANNERVENDORNAME) as string;
                if (value != null)
                    return "'" + (string)value + "'";

                return null;
            }
        }

        /// <summary>
        /// Gets the standard scanner vendor ID.
        /// </summary>
        /// <value>
        /// The scanner vendor ID.
        /// </value>
        public static UInt16? ScannerVendorID
        {
            get
            {
                try
                {

                    return Convert.ToUInt16(GetCustomizationValue(SCANNERVENDORID));
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Gets the standard scanner product name.
        /// </summary>
        /// <value>
        /// The name of the scanner product.
        /// </value>
        public static string ScannerProductName
        {
            get
            {
                // Quoted the same way as the scanner vendor name.
                object value = GetCustomizationValue(SCANNERPRODUCTNAME) as string;
                if (value != null)
                    return "'" + (string)value + "'";

                return null;
            }
        }

        /// <summary>
        /// Gets the standard scanner product ID.
        /// </summary>
        /// <value>
        /// The scanner product ID.
        /// </value>
        public static UInt16? ScannerProductCode
        {
            get
            {
                try
                {

                    return Convert.ToUInt16(GetCustomizationValue(SCANNERPRODUCTCODE));
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Gets the standard scanner major revision.
        /// </summary>
        /// <value>
        /// The scanner major revision.
        /// </value>
        public static UInt16? ScannerMajorRevision
        {
            get
            {
                try
                {

                    return Convert.ToUInt16(GetCustomizationValue(SCANNERMAJORREVISION));
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Gets the standard scanner minor revision.
        /// </summary>
        /// <value>
        /// The scanner minor revision.
        /// </value>
        public static UInt16? ScannerMinorRevision
        {
            get
            {
                try
                {

                    return Convert.ToUInt16(GetCustomizationValue(SCANNERMINORREVISION));
                }
                catch { return null; }
            }
        }


        #endregion
        #region private function
        internal static object GetCustomizationValue(string stKey)
        {
            try
            {
                // HasValue is checked first, so an absent key gives null. Any exception from the
                // customization service is also turned into null.
                if (APEnvironment.Engine.OEMCustomization.HasValue(DEVICE_EDITOR_ENIP_SECTION, stKey))
                {
                    return APEnvironment.Engine.OEMCustomization.GetValue(DEVICE_EDITOR_ENIP_SECTION, stKey);
                }
            }
            catch { }
            return null;
        }
        #endregion
    }
}

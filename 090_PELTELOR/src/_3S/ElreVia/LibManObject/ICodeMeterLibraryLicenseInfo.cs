namespace PELTELOR.ElreVia.LibManObject
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Defines properties that expose informations about the required licensing in the case that the license is covered by a CodeMeter key. 
	/// </summary>
	[ReleasedInterface]
    public interface ICodeMeterLibraryLicenseInfo : ILibraryLicenseInfo
	{
		/// <summary>
		/// The FirmCode of the target firm which licenses the library. Should not be 0.
		/// </summary>
		UInt32 FirmCode { get; }

		/// <summary>
		/// The Product for which the library is licensed. Should not be 0.
		/// </summary>
		UInt32 ProductCode { get; }

		/// <summary>
		/// The url where the library can be licensed.
		/// </summary>
		String ActivationUrl { get; }

        /// <summary>
        /// The E-Mail contact where the library can be licensed.
        /// </summary>
		String ActivationMail { get; }
	}

    /// <summary>
    /// Defines properties that expose informations about the required licensing in the case that the license is covered by a CodeMeter key. 
    /// </summary>
    [ReleasedInterface]
    public interface ICodeMeterLibraryLicenseInfo2 : ICodeMeterLibraryLicenseInfo
    {
        /// <summary>
        /// The Alternative FirmCodes of the target firm which licenses the library. Should not be 0.
        /// </summary>
        IEnumerable<UInt32> AlternativeFirmCodes { get; }
    }
}

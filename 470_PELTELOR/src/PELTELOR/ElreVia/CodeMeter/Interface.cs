using System;
using System.Collections.Generic;
using CodeMeter;
using WibuLcGatewayApi;
namespace PELTELOR.ElreVia.CodeMeter
{
    // DLL functions
    // do not change the signature
    static class CmW
    {
        /// <summary>
        /// Native signatures must match WibuCm32.dll exactly; the SizeParamIndex values tie each
        /// array to the following length argument.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("WibuCm32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int CmCalculateDigest([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1, SizeParamIndex = 1)] byte[] abInput, uint cbInput, [System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1, SizeParamIndex = 3)] byte[] abDigest, uint cbDigest);
    
        [System.Runtime.InteropServices.DllImport("WibuCm32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int CmValidateSignature([System.Runtime.InteropServices.In] CmAuthenticateW cmAuth,  [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1, SizeParamIndex = 1)] byte[] abSignature, uint cbSignature, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1, SizeParamIndex = 3)] byte[] abPubKey, uint cbPubKey);

        [System.Runtime.InteropServices.DllImport("WibuCm32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int CmGetLastErrorCode();
    }
}

namespace PELTELOR.ElreVia.CodeMeter
{
	/// <summary>
	/// Maps a file name to a temporary file name.
	/// </summary>
	public delegate string TempFilenameCallback(string stFileName);
	
    /// <summary>
    /// Describes one license on a container, including its quantity, usage limits, activation and
    /// expiry times, and state.
    /// </summary>
    public interface ILicenseInfo
    {
        uint FirmCode { get;}
        uint ProductCode { get;}
        string Name {get;}
        string Description { get;}
        string Company { get;}
        string ActivationUrl { get;}
        string ActivationMail { get;}
        uint UnitCounter { get;}
        /// <summary>
        /// Returns false when no quantity applies; nQuantity and stAddition are then not
        /// meaningful.
        /// </summary>
        bool GetQuantity(out uint nQuantity, out string stAddition);
        uint UsagePeriod { get;}
        uint FeatureMap { get;}
        DateTime ActivationTime {get;}
        DateTime ExpirationTime { get;}
        LicenseState State { get;}
        bool IsAPLicense { get; }
    }
    /// <summary>
    /// Adds network use and the full list of firm codes to which a license applies.
    /// </summary>
    public interface ILicenseInfo2 : ILicenseInfo
    {
        bool AllowNetwork { get;}
        List<uint> FirmCodes { get;}
    }

    /// <summary>
    /// Adds the maintenance period.
    /// </summary>
    public interface ILicenseInfo3 : ILicenseInfo2, ILicenseInfo
    {
        DateTime MaintenanceStart {get;}
        DateTime MaintenanceEnd {get;}
    }

    /// <summary>
    /// Ticket data shown to the user and needed for activation; the caller passes
    /// CmActIdToFirmCodes to activation and return so the gateway receives the right activation id
    /// for each firm code.
    /// </summary>
    public interface ITicketInformation
    {
        string TicketIdentification { get;}
        string CustomerIdentification { get;}
        string ClientIdentification { get;}
        string CreationDate { get;}
        bool TempBlocked { get;}
        string OrderIdentification { get;}
        long OrderId { get;  }
        /// <summary>
        /// TicketLicenseCount is exposed separately from this list.
        /// </summary>
        IList<ITicketLicense> TicketLicenses { get;  }
        int TicketLicenseCount { get; }
        IDictionary<string, IEnumerable<uint>> CmActIdToFirmCodes { get; }
    }

    /// <summary>
    /// One license in a ticket, with rules for returning, splitting and switching licensing
    /// systems.
    /// </summary>
    public  interface ITicketLicense
    {
        int TicketLicenseId { get; }
        uint TicketLicenseId2 { get; }
        string Name { get; }
        string ItemIdentification { get; }
        bool ReturnAllowed { get; }
        string ReturnType { get; }
        bool SplitAllowed { get; }
        string ActivationType { get; }
        int ActivationCountCurrent { get; }
        string NextActivation { get; }
        IList<ILicensingSystem> LicensingSystems { get; }
        IList<ILicenseActivation> Activations { get; }
		int SplitLicenseQuantity { get;}
        bool LicensingSystemSwitchAllowed { get; }
        bool CanBeActivated { get; }
        string TicketIdentificationExt{get;}
        string Url { get;}
    }

    /// <summary>
    /// One past activation of a ticket license on a container.
    /// </summary>
    public interface ILicenseActivation
    {
        int ActivationId {get;}
        string ActivationStatus {get;}
        string CmBoxSerial { get;}
        string Comment { get;}
        /// <summary>
        /// Exposed as long here, while firm codes elsewhere are uint.
        /// </summary>
        long FirmCode { get;}
        string ActivationDate { get;}
        string Kind { get;}
    }

    /// <summary>
    /// A licensing system a ticket license can be activated on, with its activation limits and
    /// schemes.
    /// </summary>
    public interface ILicensingSystem
    {
        int Id { get;}
        string Name {get;}
        uint FirmCode { get;}
        int ActivationCountMax { get; }
        string TelephoneId { get;}
        int ActivationCountCurrent { get;}
        IList<ILicenseActivationSceme> ActivationSchemes { get;}
        /// <summary>
        /// A string here, unlike the bool of the same name on ITicketLicense.
        /// </summary>
        string CanBeActivated {get;}
    }

    /// <summary>
    /// An activation scheme; CmActId is the value mapped to firm codes in CmActIdToFirmCodes.
    /// </summary>
    public interface ILicenseActivationSceme
    {
        string Name {get;}
        string CmActId {get;}
        string ActivationMethod {get;}
        IList<string> OperatingSystem {get;}
    }

    /// <summary>
    /// Status of a required license, used to pick a state icon.
    /// </summary>
    public enum LicenseState{ Active, Inactive, Missing,
        // The licence manager's (575) names: an active licence is a valid one; a demo licence.
        Valid = Active, Demo = 5500 }

    /// <summary>
    /// Choices offered by the missing-license dialog.
    /// </summary>
    public enum MissingLicenseDialogResult { Retry, Continue, SaveProjectAndExit, Exit }

    /// <summary>
    /// StartUp and Runtime select between the two continue-button texts.
    /// </summary>
    public enum MissingLicenseDialogUsage { StartUp, Runtime}
}
namespace WibuLcGatewayApi
{
    /// <summary>
    /// Defines return types for connection to the License Server
    /// </summary>
    public enum JsonReturnType
    {
        /// <summary>
        /// The License Server has successfully processed the request.
        /// </summary>
        Ok = 0,
        /// <summary>
        /// The License Server signals an error. Class of error indicates the ILC context.
        /// </summary>
        ClientError = 1,
        /// <summary>
        /// The License Server is temporarily unreachable due to an internal server error or because server is busy.
        /// </summary>
        TemporarilyUnreachable=2,
        
        /// <summary>
        /// License Server is permanently unreachable because an ILC usage defect is present.
        /// </summary>
        ServerError = 3,
        /// <summary>
        /// License Server is permanently unreachable because the server or the defined URL is invalid.
        /// </summary>
        ServerNotFound = 4,
        /// <summary>
        /// The JSON response sent from the License Server is invalid and cannot be processed.
        /// </summary>
        ServerFormatError = 5,
        /// <summary>
        /// The ILC could not be contacted due to reasons not aligned with the list of error cases.
        /// </summary>
        UnknownError = 6
    }
}

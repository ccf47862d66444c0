// Stand-in for the licence dongle runtime's .NET API (namespace CodeMeter): a runtime with no container
// attached. The local subsystem can be opened and lists no containers; every access to a container, firm
// code or product code is refused (null handle, last error BoxNotFound), so no licence is ever granted.
// Only AES with a key handed in directly (no container) is done for real. Called members only.
using System;
using System.Net;
using System.Security.Cryptography;

namespace CodeMeter
{
    /// <summary>A handle of the runtime; disposing it releases nothing here.</summary>
    public sealed class HCMSysEntry : IDisposable { public void Dispose() { } }

    public enum CmErrorCode { OK = 0, BoxNotFound = 200, WrongHandle = 201, EntryNotFound = 203, InvalidParameter = 205 }

    /// <summary>The last error as the licence manager (575) keeps it: the error code, named by ToString.</summary>
    public struct ErrorCodes2
    {
        public const CmErrorCode OK = CmErrorCode.OK;
        private readonly CmErrorCode _code;
        private ErrorCodes2(CmErrorCode code) { _code = code; }
        public static implicit operator ErrorCodes2(CmErrorCode code) { return new ErrorCodes2(code); }
        public static implicit operator CmErrorCode(ErrorCodes2 code) { return code._code; }
        public override string ToString() { return _code.ToString(); }
    }

    public enum CmAccessOption { None, Local, Lan, LocalLan, DongleOnLocalComputer, DongleAcrossNetwork, FirmCodeAndProductCodeOnLocalComputer, FirmCodeAndProductCodeAcrossNetwork,
        // Access to a licence server by its name or by the container's box mask (575).
        ServerByName = 5500, ServerByBoxmask = 5501 }
    public enum CmGetInfoOption { CmInfoBox, CmInfoEntry, CmInfoBoxStatus, CmActLicense, EntryData,
        // The transfer, history, network and container information that the licence manager (575) reads.
        TransferProperties = 5500, BoxEntryContext = 5501, GeEntryContext = 5502, LtHistory = 5503, NetClusterList = 5504,
        NetUserListExt = 5505, BoxVersion = 5506, SystemParams = 5507, ActivationInfo = 5508 }
    public enum CmGetBoxesOption { AllPorts, AllBoxes, Containers }
    public enum CmGetBoxContentsOption { AllEntries, ProductCodes, CmFirm, CmFirmItemReferenceName,
        // The sub-option and transfer id entries that the licence manager (575) lists.
        SubOption = 5500, TransferId = 5501 }
    public enum CmGetContextFileOption { None, WithoutCustomerLicense }
    [Flags] public enum CmGetServersOption { OnlyRemote = 1, UseZeroConf_4_6_2 = 2,
        // Every server the runtime knows (575).
        Everything = 4 }
    public enum CmExecuteRemoteUpdateOption { Immediately, Synchronous }
    public enum CmCryptOption { CmEncrypt, CmDecrypt, CmEncryptAesCbc, CmDecryptAesCbc }
    public enum CmCryptCtrlOptions : uint { CmCryptSimCtrl_ICFCode = 1 }
    public enum CmEncOg2CodeOptions : uint { CM_ENC_OPT_INITIAL_REQ = 1 }
    public enum GlobalProgrammingOption { BoxControl }
    public enum CmActLicenseControlOption { LicenseInformationFile_PutData, StorageInfo_DeleteActivatedActLicense, Activation_GetInstallationId, Activation_ActivateLicenseWithActivationCode }

    public class CmBoxInfo
    {
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public byte MajorVersion { get; set; }
        public byte MinorVersion { get; set; }
    }

    public class CmAccess
    {
        [Flags]
        public enum Option : uint
        {
            None = 0, CmAccessModeShared = 1, CmAccessWithHighLevelDriver = 2, CmAccessWithLowLevelDriver = 4,
            CmAccessReleaseConflictingLocks = 8, CmAccessReExecuteTransfer = 0x10, CmAccessReQuery = 0x800, Subsystem = 0x20, Force = 0x40,
            StationShare = 0x80, CMAC_CTRL_SKIP_USER_AGENT_HEADER_FIELD = 0x100, CMAC_CTRL_IGNORE_NETWORK_MISMATCH = 0x200,
            CMAC_CTRL_USE_EXTERNAL_COMMAND_LIST = 0x400,
            // The licence manager's (575) access flags.
            NoUserLimit = 0x1000, IgnoreWaibelSignId = 0x2000, LicenseAutodetect = 0x4000, ListContainer = 0x8000
        }
        public Option Ctrl { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public uint FeatureCode { get; set; }
        public ushort ProductItemReference { get; set; }
        public IPAddress IPv4Address { get; set; }
        public CmBoxInfo BoxInfo { get; set; } = new CmBoxInfo();
        public Version UsedRuntimeVersion { get; set; }
    }

    public class CmAccess2
    {
        public CmAccess.Option Ctrl { get; set; }
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public Version UsedRuntimeVersion { get; set; }
        // The server and licence that the licence manager (575) opens.
        public string Servername { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public uint ProductItemReference { get; set; }
    }

    public class CmBoxEntry
    {
        public uint FirmCode { get; set; }
        public string FirmItemText { get; set; }
    }

    public class CmBoxEntry2
    {
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public ushort ProductItemRef { get; set; }
        // The licence transfer (borrowing) state of the entry, as the licence manager (575) reads it.
        public enum Status { OK, CCP_ERR, CTR_YET_NOT_PROCESSED }
        public Status TransferStatus { get; set; }
        public ushort ModuleRef { get; set; }
        public uint LicenseQuantity { get; set; }
        public CmTime ExpirationTime { get; set; } = new CmTime();
        public CmTime TransferBorrowExpirationTime { get; set; } = new CmTime();
        public ushort TransferBoxMask { get; set; }
        public uint TransferSerialNumber { get; set; }
        public byte[] TransferId { get; set; }
    }

    /// <summary>One entry datum of a licence: its kind and its value (number, time or text).</summary>
    public class CmEntryData
    {
        public enum Kind { Text, UnitCounter, ExpirationTime, ActivationTime, UsagePeriod, FeatureMap, LicenseQuantity, MaintenancePeriodStart, MaintenancePeriodEnd }
        public Kind Ctrl { get; set; }
        public uint Value { get; set; }
        public DateTime Time { get; set; }
        public string Text { get; set; }
        public byte[] Data { get; set; }
        public uint DataLen { get; set; }
    }

    public class CmBoxStatus
    {
        [Flags] public enum Flags : uint { None = 0, NeedsMaintenance = 1 }
        public Flags Status { get; set; }
    }

    public class CmActLicenseInfo
    {
        public uint FirmCode { get; set; }
        public string ProductIdMajor { get; set; }
        public uint ProductIdMinor { get; set; }
    }

    public class CmActActivation { public string InstallationId { get; set; } }

    public class CmFas
    {
        public ushort Mask { get; set; }
        public uint Serial { get; set; }
    }

    public class CmBaseCrypt
    {
        public enum Option : uint { CmBaseCrypt_UseFixCode = 1, CmBaseCrypt_UseDirectCode = 2 }
        public Option Ctrl { get; set; }
        public uint EncryptionCode { get; set; }
        public uint EncryptionCodeOptions { get; set; }
        public uint FeatureCode { get; set; }
        public uint Crc { get; set; }
    }

    public class CmCrypt { public CmBaseCrypt BaseCrypt { get; } = new CmBaseCrypt(); public byte[] InitKey { get; set; } }

    public class CmCrypt2 : CmCrypt { public byte[] DirectAesKey { get; set; } }

    public class CmCryptSim2 : CmCrypt
    {
        public uint Ctrl { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
    }

    public class CmAuthenticate
    {
        public enum Option : uint { FirmKey, HiddenData, SecretData, SerialKey, BoxKey }
        public Option Ctrl { get; set; }
        public uint KeyExtType { get; set; }
        internal byte[] Digest;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    public class CmAuthenticateW { public uint Ctrl; public uint KeyExtType; }

    public class CmBoxControl { public ushort IndicatorFlags { get; set; } }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    public struct CmProgramBoxControl
    {
        public uint Ctrl;
        public ushort IndicatorFlags;
        public ushort Reserve;
    }

    /// <summary>
    /// The runtime's entry points. No container is attached: see the file header.
    /// </summary>
    public partial class Api
    {
        private CmErrorCode _lastError = CmErrorCode.OK;

        public static Version CmSetVersion(Version version) { return version; }

        public CmErrorCode CmGetLastErrorCode2() { return _lastError; }

        public string CmGetLastErrorText() { return _lastError == CmErrorCode.OK ? string.Empty : "CodeMeter: " + _lastError; }

        private T Fail<T>(CmErrorCode error, T result) { _lastError = error; return result; }

        private bool Done() { _lastError = CmErrorCode.OK; return true; }

        /// <summary>Only the subsystem itself can be opened; containers and licences are not found.</summary>
        public HCMSysEntry CmAccess(CmAccessOption option, CmAccess access)
        {
            if ((access.Ctrl & global::CodeMeter.CmAccess.Option.Subsystem) != 0)
            {
                _lastError = CmErrorCode.OK;
                return new HCMSysEntry();
            }
            return Fail<HCMSysEntry>(CmErrorCode.BoxNotFound, null);
        }

        /// <summary>
        /// Opens the local subsystem to list containers; a container, a licence or a licence server named
        /// by its address is not found.
        /// </summary>
        public HCMSysEntry CmAccess2(CmAccessOption option, CmAccess2 access)
        {
            if (access.SerialNumber == 0 && access.BoxMask == 0 && access.FirmCode == 0 && string.IsNullOrEmpty(access.Servername))
            {
                _lastError = CmErrorCode.OK;
                return new HCMSysEntry();
            }
            return Fail<HCMSysEntry>(CmErrorCode.BoxNotFound, null);
        }

        /// <summary>
        /// Any non-null handle counts as released, even one released before, because no handle is
        /// tracked here; the runtime reports a handle it does not know as an error.
        /// </summary>
        public bool CmRelease(HCMSysEntry entry) { return entry != null ? Done() : Fail(CmErrorCode.WrongHandle, false); }

        /// <summary>
        /// Even the subsystem handle that CmAccess and CmAccess2 give reads nothing here: the
        /// result is null with EntryNotFound, where the runtime returns the information asked for
        /// on an open handle.
        /// </summary>
        public object CmGetInfo(HCMSysEntry entry, CmGetInfoOption option) { return Fail<object>(entry == null ? CmErrorCode.WrongHandle : CmErrorCode.EntryNotFound, null); }

        public CmBoxInfo[] CmGetBoxes(HCMSysEntry entry, CmGetBoxesOption option) { return Fail(CmErrorCode.BoxNotFound, new CmBoxInfo[0]); }

        public CmBoxEntry[] CmGetBoxContents(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo boxInfo) { return Fail(CmErrorCode.BoxNotFound, new CmBoxEntry[0]); }

        public CmBoxEntry2[] CmGetBoxContents2(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo boxInfo) { return Fail<CmBoxEntry2[]>(CmErrorCode.BoxNotFound, null); }

        /// <summary>
        /// No server is listed, yet the call succeeds and sets the last error to OK with an empty
        /// array, where the runtime lists the licence servers it knows.
        /// </summary>
        public string[] CmGetServers(CmGetServersOption option) { return Done() ? new string[0] : null; }

        public bool CmGetRemoteContextBuffer(HCMSysEntry entry, CmGetContextFileOption option, uint[] firmCodes, out string context)
        {
            context = null;
            return Fail(CmErrorCode.BoxNotFound, false);
        }

        public bool CmExecuteRemoteUpdate(HCMSysEntry entry, CmExecuteRemoteUpdateOption option, string update, object reserved, out CmFas[] fas)
        {
            fas = new CmFas[0];
            return Fail(CmErrorCode.BoxNotFound, false);
        }

        public bool CmExecuteRemoteUpdate(HCMSysEntry entry, CmExecuteRemoteUpdateOption option, byte[] update, object reserved, out CmFas[] fas)
        {
            fas = new CmFas[0];
            return Fail(CmErrorCode.BoxNotFound, false);
        }

        public bool CmCrypt(HCMSysEntry entry, CmCryptOption option, CmCrypt parameters, byte[] data) { return Fail(CmErrorCode.BoxNotFound, false); }

        public bool CmCryptSim2(HCMSysEntry entry, CmCryptOption option, CmCryptSim2 parameters, byte[] data) { return Fail(CmErrorCode.BoxNotFound, false); }

        /// <summary>
        /// AES-CBC with a key handed in directly needs no container (null handle): the data is en- or
        /// decrypted in place; its length must be a multiple of 16 bytes. Anything else needs a container.
        /// </summary>
        public bool CmCrypt2(HCMSysEntry entry, CmCryptOption option, CmCrypt2 parameters, byte[] data)
        {
            bool encrypt = option == CmCryptOption.CmEncryptAesCbc;
            if (entry != null || !(encrypt || option == CmCryptOption.CmDecryptAesCbc))
                return Fail(CmErrorCode.BoxNotFound, false);
            if (data == null || data.Length % 16 != 0 || parameters.DirectAesKey == null)
                return Fail(CmErrorCode.InvalidParameter, false);
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                aes.Key = parameters.DirectAesKey;
                aes.IV = parameters.InitKey ?? new byte[16];
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                {
                    byte[] result = transform.TransformFinalBlock(data, 0, data.Length);
                    Buffer.BlockCopy(result, 0, data, 0, data.Length);
                }
            }
            return Done();
        }

        /// <summary>The digest needs no container and is computed for real (SHA-256).</summary>
        public bool CmCalculateDigest(byte[] data, CmAuthenticate auth)
        {
            using (SHA256 sha = SHA256.Create())
                auth.Digest = sha.ComputeHash(data);
            return Done();
        }

        public bool CmCalculateSignature(HCMSysEntry entry, CmAuthenticate auth, out byte[] signature)
        {
            signature = null;
            return Fail(CmErrorCode.BoxNotFound, false);
        }

        public bool CmGetPublicKey(HCMSysEntry entry, CmAuthenticate auth, out byte[] publicKey)
        {
            publicKey = null;
            return Fail(CmErrorCode.BoxNotFound, false);
        }

        public bool CmProgram(HCMSysEntry entry, GlobalProgrammingOption option, byte[] data) { return Fail(CmErrorCode.BoxNotFound, false); }

        public bool CmActLicenseControl(HCMSysEntry entry, CmActLicenseControlOption option, byte[] data) { return Fail(CmErrorCode.BoxNotFound, false); }

        public bool CmActLicenseControl(HCMSysEntry entry, CmActLicenseControlOption option, int value) { return Fail(CmErrorCode.BoxNotFound, false); }

        public bool CmActLicenseControl(HCMSysEntry entry, CmActLicenseControlOption option, CmActActivation input, out CmActActivation output)
        {
            // The output is the very object passed in, so its InstallationId is only what the
            // caller put there, where the runtime fills in the activation data.
            output = input;
            return Fail(CmErrorCode.BoxNotFound, false);
        }
    }
}

namespace CodeMeter.Managing
{
    /// <summary>Turns a structure into its bytes, as the programming calls take them.</summary>
    public static class Serializer
    {
        public static byte[] ToByteArray<T>(T value) where T : struct
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            byte[] bytes = new byte[size];
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            try
            {
                System.Runtime.InteropServices.Marshal.StructureToPtr(value, ptr, false);
                System.Runtime.InteropServices.Marshal.Copy(ptr, bytes, 0, size);
            }
            finally { System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr); }
            return bytes;
        }
    }
}

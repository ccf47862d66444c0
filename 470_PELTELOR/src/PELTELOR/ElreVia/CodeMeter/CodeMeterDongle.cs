/*
 * Wraps one CodeMeter container, local or reached over the network, in a disposable object that
 * owns a single access handle. Static factories find a container by serial string, box info, ID,
 * firm and product code, or server address, each through the shared s_api instance, and can retry
 * with conflicting locks released. They then pass the handle and box info to the private
 * constructor, which caches the box contents. Most instance methods (LED, crypto, context and
 * update calls) work through that handle, so they must be called before Dispose or Release clears
 * it. The static ReturnLicense, Update and UpdateByLicenses open a container by serial, exchange
 * its context with a web gateway through CodeMeterWeb and apply the answer, reporting failures as
 * a returned message.
 */
using CodeMeter;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterDongle : IDisposable
    {
        /// <summary>
        /// Parses a "mask-serial" string, so "3-1234567" gives BoxMask 3 and SerialNumber 1234567,
        /// and opens that container on the local computer in shared mode. A string without a dash
        /// throws IndexOutOfRangeException, non-numeric parts throw FormatException, a mask above
        /// 65535 throws OverflowException, and text after a second dash is ignored. Throws
        /// CodeMeterException when no handle is obtained; the caller owns the returned object and
        /// must dispose it.
        /// </summary>
        public static CodeMeterDongle CreateBySerialNumber(string stSerialNumber, bool bForce)
        {
            // Parse Serial number
            string[] split = stSerialNumber.Split(new char[] { '-' });
            ushort nBoxMask = ushort.Parse(split[0]);
            uint nSerial = uint.Parse(split[1]);

            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess(); 
            // Ctrl is assigned rather than ORed, so any flags the helper set are replaced by
            // shared mode with the low-level driver.
            cmAccess.Ctrl = CmAccess.Option.CmAccessModeShared | CmAccess.Option.CmAccessWithLowLevelDriver;
            cmAccess.BoxInfo.BoxMask = nBoxMask;
            cmAccess.BoxInfo.SerialNumber = nSerial;
            //access container
            HCMSysEntry handle = s_api.CmAccess(CmAccessOption.DongleOnLocalComputer, cmAccess);
            // Only with bForce, a failed first access is retried once with the same flags plus
            // release of conflicting locks; without it the first failure goes straight to the
            // exception below.
            if (handle == null && bForce)
            {
                cmAccess.Ctrl |= CmAccess.Option.CmAccessReleaseConflictingLocks;
                handle = s_api.CmAccess(CmAccessOption.DongleOnLocalComputer, cmAccess);
            }
            if (handle == null)
            {
                throw new CodeMeterException(s_api);
            }
            // The box info is read back from the opened handle instead of reusing the request, so
            // the object stores what the container itself reports.
            CmBoxInfo boxInfo = (CmBoxInfo)s_api.CmGetInfo(handle, CmGetInfoOption.CmInfoBox);

			return new CodeMeterDongle(handle, boxInfo);
        }

        /// <summary>
        /// Uses the same "mask-serial" parsing and error cases as CreateBySerialNumber, but looks
        /// the container up on the CodeMeter server at ipAddress through CreateRemote.
        /// </summary>
        public static CodeMeterDongle CreateRemoteContainer(IPAddress ipAddress, string serialNumber, bool force)
        {
            // Parse Serial number
            string[] split = serialNumber.Split(new char[] { '-' });
            ushort boxMask = ushort.Parse(split[0]);
            uint uiSn = uint.Parse(split[1]);

            return CreateRemote(ipAddress, uiSn, boxMask, force);
        }

		/// <summary>
		/// Applies a Base64-encoded remote update to the local container named by the "mask-serial"
		/// string, opening and releasing its own handle around the call. newSerial starts as the
		/// given serial and is replaced only when the update succeeds, so a false result leaves it
		/// unchanged. Text that is not Base64 throws FormatException before anything is sent to the
		/// container.
		/// </summary>
		internal static bool ExecuteRemoteUpdate(string serial, string update, out string newSerial)
		{
            // Parse Serial number
            string[] split = serial.Split(new char[] { '-' });
            ushort boxMask = ushort.Parse(split[0]);
            uint uiSn = uint.Parse(split[1]);
            newSerial = serial;

            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess();
            cmAccess.Ctrl = CmAccess.Option.CmAccessModeShared | CmAccess.Option.CmAccessWithLowLevelDriver;
            cmAccess.BoxInfo.BoxMask = boxMask;
            cmAccess.BoxInfo.SerialNumber = uiSn;
            //access container
            HCMSysEntry handle = s_api.CmAccess(CmAccessOption.DongleOnLocalComputer, cmAccess);
            try
            {
				byte[] rawUpdate = Convert.FromBase64String(update);

				CmFas[] pFas;
				var result = s_api.CmExecuteRemoteUpdate(handle, CmExecuteRemoteUpdateOption.Immediately, rawUpdate, null, out pFas);
				if (result)
				{
					// The new identity uses the same layout the parsers split on the dash: Mask 3
					// and Serial 1234567 give "3-1234567", which CreateBySerialNumber can open
					// again.
					newSerial = $"{pFas[0].Mask}-{pFas[0].Serial}";
				}
                return result;
            }
            finally
            {
                // The handle is released even when decoding or the update throws, because here it
                // is not handed to a CodeMeterDongle that would release it later.
                s_api.CmRelease(handle);
            }
        }

        /// <summary>
        /// Performs the same local shared access and force retry as CreateBySerialNumber, but takes
        /// mask and serial from a CmBoxInfo that a caller has already enumerated, so no string
        /// parsing is involved.
        /// </summary>
        internal static CodeMeterDongle CreateByBoxInfo(CmBoxInfo boxInfo, bool bForce)
        {
            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess();
            cmAccess.Ctrl = CmAccess.Option.CmAccessModeShared | CmAccess.Option.CmAccessWithLowLevelDriver;
            cmAccess.BoxInfo.BoxMask = boxInfo.BoxMask;
            cmAccess.BoxInfo.SerialNumber = boxInfo.SerialNumber;

            //access container
            HCMSysEntry handle = s_api.CmAccess(CmAccessOption.DongleOnLocalComputer, cmAccess);
            if (handle == null && bForce)
            {
                cmAccess.Ctrl |= CmAccess.Option.CmAccessReleaseConflictingLocks;
                handle = s_api.CmAccess(CmAccessOption.DongleOnLocalComputer, cmAccess);
            }
            if (handle == null)
            {
                throw new CodeMeterException(s_api);
            }
            CmBoxInfo dongleBoxInfo = (CmBoxInfo)s_api.CmGetInfo(handle, CmGetInfoOption.CmInfoBox);

            return new CodeMeterDongle(handle, dongleBoxInfo);
        }

		/// <summary>
		/// Opens a container through a network server. rootHandle must be a server connection that
		/// can list the box's firm contents, and the first listed firm code that is not zero keys
		/// the access together with mask and serial. Throws InvalidOperationException when no such
		/// firm code exists. CmAccess is built directly instead of through
		/// CodeMeterHelper.CreateSecureCmAccess, so Ctrl keeps its constructed value before the
		/// optional retry. The IP address is stored on the result for IpAddress and Info.
		/// </summary>
		internal static CodeMeterDongle CreateByBoxInfoRemote(HCMSysEntry rootHandle, CmBoxInfo boxInfo, IPAddress ipAddress, bool bForce)
		{
			var firmcodes = s_api.CmGetBoxContents(rootHandle, CmGetBoxContentsOption.CmFirm, 0, boxInfo);
			var firstsecureFirmcode = firmcodes.FirstOrDefault(x => x.FirmCode != 0);
			if (firstsecureFirmcode == null)
			{
				throw new InvalidOperationException("No firmcode found in container.");
			}
			uint firmcode = firstsecureFirmcode.FirmCode;

			CmAccess cmAccess = new CmAccess
			{
				IPv4Address = ipAddress,
				BoxInfo =
				{
					SerialNumber = boxInfo.SerialNumber,
					BoxMask = boxInfo.BoxMask
				},
				FirmCode = firmcode
			};
			//access container
			HCMSysEntry handle = s_api.CmAccess(CmAccessOption.DongleAcrossNetwork, cmAccess);
			if (handle == null && bForce)
			{
				cmAccess.Ctrl |= CmAccess.Option.CmAccessReleaseConflictingLocks;
				handle = s_api.CmAccess(CmAccessOption.DongleAcrossNetwork, cmAccess);
			}
			if (handle == null)
			{
				throw new CodeMeterException(s_api);
			}
			CmBoxInfo dongleBoxInfo = (CmBoxInfo)s_api.CmGetInfo(handle, CmGetInfoOption.CmInfoBox);

			return new CodeMeterDongle(handle, dongleBoxInfo, ipAddress);
		}

		/// <summary>
		/// Connects to the CodeMeter server at ipAddress and lists its containers, then picks the
		/// one whose mask and serial match; First throws InvalidOperationException when none does.
		/// The server connection serves only the firm-code lookup in CreateByBoxInfoRemote and is
		/// disposed once the container handle exists, so the returned object holds just its own
		/// handle.
		/// </summary>
		private static CodeMeterDongle CreateRemote(IPAddress ipAddress, uint serialNumber, ushort boxMask, bool force)
        {
            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess();
			
            // Ctrl is ORed here, keeping whatever the helper set and adding a re-query of the
            // server.
            cmAccess.Ctrl |= CmAccess.Option.CmAccessReQuery;
            cmAccess.IPv4Address = ipAddress;
            //connect to network server
            var compositeHandle = s_api.CmAccess(CmAccessOption.DongleAcrossNetwork, cmAccess);
            var dongleBoxInfo = s_api.CmGetBoxes(compositeHandle, CmGetBoxesOption.Containers).First(x => x.BoxMask == boxMask && x.SerialNumber == serialNumber);
            var resultContainer = CreateByBoxInfoRemote(compositeHandle, dongleBoxInfo, ipAddress, force);
	        compositeHandle.Dispose();
	        return resultContainer;
        }

        /// <summary>
        /// Finds a container across the network whose product code under
        /// FIRM_CODE_3S_ACCESS_CONTROL equals the decimal ID. Leading zeros are trimmed first, so
        /// "000123" becomes 123. An ID made only of zeros leaves nothing to parse, and uint.Parse
        /// throws FormatException. The constructor sets _nID from an entry under that same firm
        /// code, so Info reports the ID.
        /// </summary>
        public static CodeMeterDongle CreateByID(string stID, bool bForce)
        {
            if (stID == null)
            {
                throw new ArgumentNullException("stId");
            }

            uint nID = uint.Parse(stID.TrimStart(new char[] { '0' }));

            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess(); 
            cmAccess.Ctrl = CmAccess.Option.CmAccessModeShared | CmAccess.Option.CmAccessWithLowLevelDriver;
            cmAccess.FirmCode = FIRM_CODE_3S_ACCESS_CONTROL;
            cmAccess.ProductCode = nID;
            //access container
            HCMSysEntry handle = s_api.CmAccess(CmAccessOption.FirmCodeAndProductCodeAcrossNetwork, cmAccess);
            if (handle == null && bForce)
            {
                cmAccess.Ctrl |= CmAccess.Option.CmAccessReleaseConflictingLocks;
                handle = s_api.CmAccess(CmAccessOption.FirmCodeAndProductCodeAcrossNetwork, cmAccess);
            }            
            if (handle == null)
            {
                throw new CodeMeterException(s_api);
            }
            CmBoxInfo boxInfo = (CmBoxInfo)s_api.CmGetInfo(handle, CmGetInfoOption.CmInfoBox);
            return new CodeMeterDongle(handle, boxInfo);
        }

        /// <summary>
        /// Opens the first container that holds the given firm and product code. It searches the
        /// local computer by default, or across the network when bAllowNetwork is set, and bForce
        /// adds one retry with conflicting locks released. Throws CodeMeterException when neither
        /// attempt yields a handle.
        /// </summary>
        public static CodeMeterDongle FindByProductCode(uint nFirmCode, uint nProductCode, bool bAllowNetwork = false, bool bForce = false)
        {
            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess(); 
            cmAccess.Ctrl = CmAccess.Option.CmAccessModeShared | CmAccess.Option.CmAccessWithLowLevelDriver;
            cmAccess.FirmCode = nFirmCode;
            cmAccess.ProductCode = nProductCode;
            //access container
            HCMSysEntry handle = s_api.CmAccess(bAllowNetwork ? CmAccessOption.FirmCodeAndProductCodeAcrossNetwork : CmAccessOption.FirmCodeAndProductCodeOnLocalComputer, cmAccess);
            if (handle == null && bForce)
            {
                cmAccess.Ctrl |= CmAccess.Option.CmAccessReleaseConflictingLocks;
                handle = s_api.CmAccess(bAllowNetwork ? CmAccessOption.FirmCodeAndProductCodeAcrossNetwork : CmAccessOption.FirmCodeAndProductCodeOnLocalComputer, cmAccess);
            }
            if (handle == null)
            {
                throw new CodeMeterException(s_api);
            }
            CmBoxInfo boxInfo = (CmBoxInfo)s_api.CmGetInfo(handle, CmGetInfoOption.CmInfoBox);
            return new CodeMeterDongle(handle, boxInfo);
        }

        /// <summary>
        /// Tries each firm code in order with the single-code overload and returns the first
        /// container found. Each failure is caught and only the latest exception is kept, then
        /// rethrown if no code succeeds. For example, codes {10, 20} where 10 fails and 20 succeeds
        /// return the container for 20 and drop the first exception. A null or empty sequence
        /// throws ArgumentNullException before any access is tried.
        /// </summary>
        public static CodeMeterDongle FindByProductCode(IEnumerable<uint> firmCodes, uint nProductCode, bool bAllowNetwork = false, bool bForce = false)
        {
            if (firmCodes == null || !firmCodes.Any())
            {
                throw new ArgumentNullException("firmCodes");
            }

            Exception ex = null;

            foreach(var firmCode in firmCodes)
            {
                try
                {
                    return FindByProductCode(firmCode, nProductCode, bAllowNetwork, bForce);
                }
                catch (Exception e)
                {
                    ex = e;
                }
            }

            if (ex != null)
            {
                throw ex;
            }
            throw new ApplicationException("Unknown error during license check.");
        }

        /// <summary>
        /// Works like FindByProductCode but also puts the feature code into the access request; the
        /// network and force options behave the same way.
        /// </summary>
        public static CodeMeterDongle FindByFeatureCode(uint nFirmCode, uint nProductCode, uint uFeatureCode, bool bAllowNetwork = false, bool bForce = false)
        {
            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess(); 
            cmAccess.Ctrl = CmAccess.Option.CmAccessModeShared | CmAccess.Option.CmAccessWithLowLevelDriver;
            cmAccess.FirmCode = nFirmCode;
            cmAccess.ProductCode = nProductCode;
            cmAccess.FeatureCode = uFeatureCode;
            //access container
            HCMSysEntry handle = s_api.CmAccess(bAllowNetwork ? CmAccessOption.FirmCodeAndProductCodeAcrossNetwork : CmAccessOption.FirmCodeAndProductCodeOnLocalComputer, cmAccess);
            if (handle == null && bForce)
            {
                cmAccess.Ctrl |= CmAccess.Option.CmAccessReleaseConflictingLocks;
                handle = s_api.CmAccess(bAllowNetwork ? CmAccessOption.FirmCodeAndProductCodeAcrossNetwork : CmAccessOption.FirmCodeAndProductCodeOnLocalComputer, cmAccess);
            }
            if (handle == null)
            {
                throw new CodeMeterException(s_api);
            }
            CmBoxInfo boxInfo = (CmBoxInfo)s_api.CmGetInfo(handle, CmGetInfoOption.CmInfoBox);
            return new CodeMeterDongle(handle, boxInfo);
        }

        /// <summary>
        /// An alias of Dispose for callers that release the container explicitly; handle-based
        /// calls cannot be made on the object afterwards.
        /// </summary>
        public void Release()
        {
            this.Dispose();
        }

        #region IDisposable Member

        /// <summary>
        /// Set by the first Dispose call so that later calls skip ReleaseCM.
        /// </summary>
        private bool _disposedValue;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit path (disposing true) releases the CodeMeter handle. When called from
        /// the finalizer nothing is released, so the access is freed only if the object is
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    ReleaseCM();
                }
            }
            _disposedValue = true;
        }

        /// <summary>
        /// Releases through the shared s_api and then nulls _handle, so a repeated call finds null
        /// and does nothing.
        /// </summary>
        private void ReleaseCM()
        {
            if (_handle != null)
            {
                s_api.CmRelease(_handle);
                _handle = null;
            }
        }

        ~CodeMeterDongle()
        {
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// Flashes red, both, then green three times with 200 ms per step, about 1.8 seconds in
        /// all, and then switches the LEDs off. bResult short-circuits: after the first failed
        /// SetLed the remaining LED writes are skipped while the waits still run. That failure
        /// surfaces as a CodeMeterException only at the end.
        /// </summary>
        public void Blink()
        {
            bool bResult = true;
            for (int i = 0; i < 3; i++)
            {
                bResult = bResult && this.SetLed(LED_RED);
                this.Wait(200);
                bResult = bResult && this.SetLed(LED_BOTH);
                this.Wait(200);
                bResult = bResult && this.SetLed(LED_GREEN);
                this.Wait(200);
            }
            bResult = bResult && this.SetLed(LED_NONE);
            if (!bResult)
            {
                throw new CodeMeterException(s_api);
            }
        }
        
        /// <summary>
        /// Encrypt an untyped byte array with AES CBC.
        /// By definition, the length of the encrypted data must be a multiple of the cipher block size (128 bit) and less or equal to 255 (meaning 15 * 128 bit). 
        /// If the buffer is larger than this limit the function will fail with CMERR_WRONG_PARAMETER.
        /// The method works with AES 128, 192 and 256 bit keys, whereas this key size depends only on the CmDongle OTP (if the CmAES128 or CmAES256 
        /// flag was set when the OTP was encrypted).
        /// Due to efficiency considerations, it is not possible to control the return value of this method for consecutive calls of this method. 
        /// If one call of this method failed, it is not defined that on consecutive calls the method will fail, too. 
        /// Only if this method succeeded without error, it is guaranteed that future possible errors cannot be trapped by checking the 
        /// return value of this method.
        /// Specific flags / options are ignored when encrypting data, but combined usage of these flags / options enable the method to encrypt 
        /// more kind of data (differences are regarding the length of the data).
        /// </summary>
        public static bool EncryptAES(byte[] data, byte[] key, byte[] iv)
        {
            // The AES key and IV travel in the parameters and the container handle is null, so
            // this static method needs no opened CodeMeterDongle. data is encrypted in place, and
            // the method either returns true or throws CodeMeterException, never false.
            CmCrypt2 parameters = new CmCrypt2();
            parameters.DirectAesKey = key;
            parameters.InitKey = iv;
            if (!s_api.CmCrypt2(null, CmCryptOption.CmEncryptAesCbc, parameters, data))
            {
                throw new CodeMeterException(s_api);
             }
            return true;
        }

        /// <summary>
        /// Decrypt an untyped byte array with AES CBC. 
        /// The length of the encrypted data must be a multiple of the cipher block size (128 bit) and less or equal to 255 (meaning 15 * 128 bit).
        /// If the buffer is larger than this limit the function will fail with CMERR_WRONG_PARAMETER.
        /// The method works with AES 128, 192 and 256 bit keys, whereas this key size depends only on the CmDongle OTP (if the CmAES128 or CmAES256 
        /// flag was set when the OTP was encrypted).
        /// Due to efficiency considerations, it is not possible to control the return value of this method for consecutive calls of this method. 
        /// If one call of this method failed, it is not defined that on consecutive calls the method will fail, too. 
        /// Only if this method succeeded without error, it is guaranteed that future possible errors cannot be trapped by checking the return value of this method.
        /// Specific flags / options are ignored when encrypting data, but combined usage of these flags / options enable the method to encrypt more kind of 
        /// data (differences are regarding the length of the data). 
        /// </summary>
        public static bool DecryptAES(byte[] data, byte[] key, byte[] iv)
        {
            // Mirrors EncryptAES with the CBC decrypt option: data is overwritten with plaintext,
            // and the result is true or a CodeMeterException.
            CmCrypt2 parameters = new CmCrypt2();
            parameters.DirectAesKey = key;
            parameters.InitKey = iv;
            if (!s_api.CmCrypt2(null, CmCryptOption.CmDecryptAesCbc, parameters, data))
            {
                throw new CodeMeterException(s_api);
            }
            return true;
        }

        /// <summary>
        /// Encrypt an untyped byte array using pseudo polymorphous encryption, by means of In-Circuit Functions or a fixed Encryption Code. 
        /// Access to the appropriate firm code and this method is required.
        /// By definition, the length of the encrypted data must be a multiple of 16 byte and less or equal to 255 (meaning 15 * 16 byte)
        /// </summary>
        public byte [] EncryptSim(byte [] data, uint uiFirmCode, uint uiProductCode, uint EncryptionCode, out UInt32 CRC)
        {
            CRC = 0;
            CmCryptSim2 parameter = new CmCryptSim2();
            parameter.Ctrl = (uint)CmCryptCtrlOptions.CmCryptSimCtrl_ICFCode;			// use Fixed Encryption Code instead of ICF
            parameter.FirmCode = uiFirmCode;  
            parameter.ProductCode = uiProductCode; // use global Product
            parameter.BaseCrypt.Ctrl = CmBaseCrypt.Option.CmBaseCrypt_UseFixCode;
            parameter.BaseCrypt.EncryptionCode = EncryptionCode;	//  use static FixCode instead of ECU
            parameter.BaseCrypt.EncryptionCodeOptions = 0x20000000;	// extended optional ICF features 
            parameter.BaseCrypt.FeatureCode = 0x00000000;			// use default FC 
            parameter.InitKey = new byte[16];

            // The input is cloned because the call works on the buffer it gets, so the caller's
            // array keeps the plaintext while the returned copy holds the ciphertext.
            byte[] TempData = (byte[])data.Clone();

            if (!s_api.CmCryptSim2(_handle, CmCryptOption.CmEncrypt, parameter, TempData))
            {
                throw new CodeMeterException(s_api);
            }
            // The CRC the call computed is returned only through the out parameter; unlike
            // Encrypt, no header carries it inside the returned buffer.
            CRC = parameter.BaseCrypt.Crc;
            return TempData;                   
        }

        /// <summary>
        /// Reads the 8-byte header that Encrypt writes, with the encryption code in bytes 0 to 3
        /// and the CRC in bytes 4 to 7, both little-endian, and decrypts the rest with CmCrypt2
        /// using the direct-code option. Header bytes 78 56 34 12 give code 0x12345678. Shifting
        /// byte 3 left by 24 can make the int negative, but the UInt32 cast keeps the same bits.
        /// Input shorter than 8 bytes throws IndexOutOfRangeException.
        /// </summary>
        public byte[] DecryptDirect(byte[] data)
        {
            uint encryptionCode = (UInt32)data[0] | (UInt32)(data[1] << 8) | (UInt32)(data[2] << 16) | (UInt32)(data[3] << 24);
            uint uCRC = (UInt32)data[4] | (UInt32)(data[5] << 8) | (UInt32)(data[6] << 16) | (UInt32)(data[7] << 24);

            CmCrypt2 parameter = new CmCrypt2();
            parameter.BaseCrypt.Ctrl = CmBaseCrypt.Option.CmBaseCrypt_UseDirectCode;
            parameter.BaseCrypt.EncryptionCode = encryptionCode;  
            parameter.BaseCrypt.EncryptionCodeOptions = 0;
            parameter.BaseCrypt.Crc = uCRC;

            // The payload after the header is copied and decrypted in place, so the caller's array
            // is left as it was; exactly 8 input bytes leave an empty payload buffer.
            byte[] unencrypteddata = new byte[data.Length - 8];
            Array.Copy(data, 8, unencrypteddata, 0, unencrypteddata.Length);

            if (!s_api.CmCrypt2(_handle, CmCryptOption.CmDecrypt, parameter, unencrypteddata))
            {
                throw new CodeMeterException(s_api);
            }
            return unencrypteddata;
        }

        /// <summary>
        /// Encrypts a copy of data with a new random fixed encryption code and the initial-request
        /// option, then prepends an 8-byte header of code and CRC so that Decrypt can work from the
        /// buffer alone. Random.Next never returns a negative value, so bit 31 of the code is
        /// always 0 and header byte 3 is at most 0x7F. The output is always 8 bytes longer than the
        /// input.
        /// </summary>
        public byte[] Encrypt(byte[] data)
        {
            Random RandomGenerator = new Random();
            uint encryptionCode = (UInt32)(RandomGenerator.Next());

            CmCrypt parameter = new CmCrypt();
            parameter.BaseCrypt.Ctrl = CmBaseCrypt.Option.CmBaseCrypt_UseFixCode;
            parameter.BaseCrypt.EncryptionCode = encryptionCode;  
            parameter.BaseCrypt.EncryptionCodeOptions = (uint)CmEncOg2CodeOptions.CM_ENC_OPT_INITIAL_REQ;

            byte[] TempData = (byte[])data.Clone();
            //encrypt untyped data
            if (!s_api.CmCrypt(_handle, CmCryptOption.CmEncrypt, parameter, TempData))
            {
                throw new CodeMeterException(s_api);
            }
            // The header is little-endian: code 0x12345678 is written as 78 56 34 12 in bytes 0 to
            // 3, and the CRC the call produced follows the same way in bytes 4 to 7, the positions
            // Decrypt and DecryptDirect read back.
            byte[] encrypteddata = new byte[TempData.Length + 8];

            encrypteddata[0] = (byte)(encryptionCode & 0xFF);
            encrypteddata[1] = (byte)((encryptionCode >> 8) & 0xFF);
            encrypteddata[2] = (byte)((encryptionCode >> 16) & 0xFF);
            encrypteddata[3] = (byte)((encryptionCode >> 24) & 0xFF);
            encrypteddata[4] = (byte)((parameter.BaseCrypt.Crc >> 0) & 0xFF);
            encrypteddata[5] = (byte)((parameter.BaseCrypt.Crc >> 8) & 0xFF);
            encrypteddata[6] = (byte)((parameter.BaseCrypt.Crc >> 16) & 0xFF);
            encrypteddata[7] = (byte)((parameter.BaseCrypt.Crc >> 24) & 0xFF);

            Array.Copy(TempData, 0, encrypteddata, 8, TempData.Length);
            return encrypteddata;
        }

        /// <summary>
        /// Decrypt an untyped byte array using pseudo polymorphous encryption, by means of In-Circuit Functions or a fixed Encryption Code. 
        /// Access to the appropriate firm code and this method is required.
        /// By definition, the length of the encrypted data must be a multiple of 16 byte and less or equal to 255 (meaning 15 * 16 byte).
        /// </summary>
        public byte [] Decrypt(byte [] data)
        {
            // Parses the header the same way as DecryptDirect, but uses CmCrypt with the
            // initial-request code option, matching the setup in Encrypt. Fewer than 8 bytes throw
            // IndexOutOfRangeException before any CodeMeter call.
            uint encryptionCode = (UInt32)data[0] | (UInt32)(data[1] << 8) | (UInt32)(data[2] << 16) | (UInt32)(data[3] << 24);
            uint uCRC = (UInt32)data[4] | (UInt32)(data[5] << 8) | (UInt32)(data[6] << 16) | (UInt32)(data[7] << 24);

            CmCrypt parameter = new CmCrypt();
            parameter.BaseCrypt.Ctrl = CmBaseCrypt.Option.CmBaseCrypt_UseDirectCode;
            parameter.BaseCrypt.EncryptionCode = encryptionCode;  
            parameter.BaseCrypt.EncryptionCodeOptions = (uint)CmEncOg2CodeOptions.CM_ENC_OPT_INITIAL_REQ;
            parameter.BaseCrypt.Crc = uCRC;

            byte[] unencrypteddata = new byte[data.Length - 8];
            Array.Copy(data, 8, unencrypteddata, 0, unencrypteddata.Length);
            if (!s_api.CmCrypt(_handle, CmCryptOption.CmDecrypt, parameter, unencrypteddata))
            {
                throw new CodeMeterException(s_api);
            }
            return unencrypteddata;
        }

        /// <summary>All licences of the container, of every firm code.</summary>
        public CodeMeterLicenseInfo[] GetLicenses() => GetLicenses(null);

        /// <summary>
        /// Builds one CodeMeterLicenseInfo per cached box entry that has a nonzero product code and
        /// a firm code in firmCodes; a null or empty firmCodes means every firm code. Each licence
        /// gets its own high-level access keyed by box, firm code, product code and item reference,
        /// is read with CmInfoEntry and is released again, so _handle is not used. Entries whose
        /// access fails twice or that report no entry data are left out, and no cached contents
        /// give an empty array.
        /// </summary>
        public CodeMeterLicenseInfo[] GetLicenses(uint[] firmCodes, bool bAllowNetwork = false)
        {
            List<CodeMeterLicenseInfo> aLicenseInfo = new List<CodeMeterLicenseInfo>();
            if (_boxEntries != null)
            {
                foreach (CmBoxEntry2 boxEntry in _boxEntries)
                {
                    if (boxEntry.ProductCode != 0)
                    {
                        if (firmCodes == null || firmCodes.Length == 0 || Array.IndexOf(firmCodes, boxEntry.FirmCode) >= 0)
                        {
                            bool bIssued = true;
                            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess(); 
                            cmAccess.Ctrl = CmAccess.Option.CmAccessModeShared | CmAccess.Option.CmAccessWithHighLevelDriver;
                            cmAccess.BoxInfo = _boxInfo;
                            cmAccess.FirmCode = boxEntry.FirmCode;
                            cmAccess.ProductCode = boxEntry.ProductCode;
                            cmAccess.ProductItemReference = boxEntry.ProductItemRef;

                            HCMSysEntry entry = s_api.CmAccess(bAllowNetwork ? CmAccessOption.FirmCodeAndProductCodeAcrossNetwork : CmAccessOption.FirmCodeAndProductCodeOnLocalComputer, cmAccess);
                            // A failed first access marks the licence as not issued and retries
                            // with conflicting locks released, so a licence that is reachable only
                            // on the second attempt is still listed, with bIssued false.
                            if (entry == null)
                            {
                                bIssued = false;
                                cmAccess.Ctrl |= CmAccess.Option.CmAccessReleaseConflictingLocks;
                                entry = s_api.CmAccess(bAllowNetwork ? CmAccessOption.FirmCodeAndProductCodeAcrossNetwork : CmAccessOption.FirmCodeAndProductCodeOnLocalComputer, cmAccess);
                            }
                            if (entry != null)
                            {
                                CmEntryData[] entryData = (CmEntryData[])s_api.CmGetInfo(entry, CmGetInfoOption.CmInfoEntry);
                                if (entryData != null && entryData.Any())
                                {
                                    CodeMeterLicenseInfo info = new CodeMeterLicenseInfo(boxEntry, entryData, bIssued, null);
                                    aLicenseInfo.Add(info);
                                }
                                s_api.CmRelease(entry);
                            }
                        }
                    }
                }
            }
            return aLicenseInfo.ToArray();
        }

        /// <summary>
        /// Requests a remote context without customer licences for the given firm codes and writes
        /// the returned text to stFileName through AuthFile. Throws CodeMeterException when the
        /// container produces no context, in which case no file is written.
        /// </summary>
        public void CreateContextFile(uint[] firmCodes, string stFileName)
        {
            string stContext = string.Empty;
            if (!s_api.CmGetRemoteContextBuffer(_handle, CmGetContextFileOption.WithoutCustomerLicense, firmCodes, out stContext))
            {
                throw new CodeMeterException(s_api);
            }
            PELTELOR.ElreVia.Utilities.AuthFile.WriteAllText(stFileName, stContext);
        }

        /// <summary>
        /// Returns false without touching the container when the file is missing. Otherwise the
        /// file's text goes to ExecuteUpdate, which returns true or throws, so true means the
        /// update was applied.
        /// </summary>
        public bool InstallUpdateFile(string stFileName)
        {
            if(PELTELOR.ElreVia.Utilities.AuthFile.Exists(stFileName))
            {
                string stUpdate = PELTELOR.ElreVia.Utilities.AuthFile.ReadAllText(stFileName);
                return ExecuteUpdate(stUpdate);
            }
            return false;
        }

        /// <summary>
        /// Makes the same context request as CreateContextFile but returns the text, which the
        /// gateway methods below send to CodeMeterWeb.
        /// </summary>
        internal string GetContext(uint[] firmCodes)
        {
            string ctx;
            if (!s_api.CmGetRemoteContextBuffer(_handle, CmGetContextFileOption.WithoutCustomerLicense, firmCodes, out ctx))
            {
                throw new CodeMeterException(s_api);
            }
            return ctx;
        }

        /// <summary>
        /// First submits the update text as given. If that call reports failure, it decodes the
        /// text as Base64 and submits the bytes instead. Throws CodeMeterException when both
        /// attempts fail, and FormatException when the second step gets text that is not Base64.
        /// Otherwise it returns true.
        /// </summary>
        internal bool ExecuteUpdate(string remoteUpdate)
        {
            CmFas[] pFas;
            if (!s_api.CmExecuteRemoteUpdate(_handle, CmExecuteRemoteUpdateOption.Immediately, remoteUpdate, null, out pFas))
            {
                byte[] rawUpdate = Convert.FromBase64String(remoteUpdate);
                if (!s_api.CmExecuteRemoteUpdate(_handle, CmExecuteRemoteUpdateOption.Immediately, rawUpdate, null, out pFas))
                {
                    throw new CodeMeterException(s_api);
                }
            }
            return true;
        }

		/// <summary>
		/// A Base64-only variant that also reports the container's new "mask-serial", taken from
		/// the first returned firm access entry in the format CreateBySerialNumber parses. It
		/// returns true or throws CodeMeterException.
		/// </summary>
		internal bool ExecuteUpdate(string remoteUpdate, out string newSerial)
		{
			newSerial = null;
			byte[] rawUpdate = Convert.FromBase64String(remoteUpdate);

			CmFas[] pFas;
			if (s_api.CmExecuteRemoteUpdate(_handle, CmExecuteRemoteUpdateOption.Immediately, rawUpdate, null, out pFas))
			{
				newSerial = $"{pFas[0].Mask}-{pFas[0].Serial}";
			}
			else
			{
				throw new CodeMeterException(s_api);
			}
			return true;
		}


		/// <summary>
		/// Each read opens a separate local access on the cached box with conflicting locks
		/// released and transfer re-executed. When that access fails or lists no entries, the
		/// display name stays an empty string. The ID, firm codes, address and broken flag come
		/// from the fields the constructor set.
		/// </summary>
		public CodeMeterDongleInfo Info
        {
            get
            {
                // get display name for box by requesting  with 0x0 FIRM_CODE
                HCMSysEntry handle;
                string displayName = string.Empty;
                CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess(); 
                cmAccess.Ctrl = CmAccess.Option.CmAccessReleaseConflictingLocks | CmAccess.Option.CmAccessReExecuteTransfer;
                cmAccess.FirmCode = 0;
                cmAccess.BoxInfo = _boxInfo;
                handle = s_api.CmAccess(CmAccessOption.DongleOnLocalComputer, cmAccess);
                if (handle != null)
                {
                    CmBoxEntry[] entries = s_api.CmGetBoxContents(handle, CmGetBoxContentsOption.CmFirmItemReferenceName, 0, _boxInfo);
                    if (entries.Length > 0)
                    {
                        displayName = entries[0].FirmItemText;
                    }
                }

                return new CodeMeterDongleInfo(_boxInfo, _nID, displayName, _firmCodes, _ipAddress, _isBroken);
            }
        }

        /// <summary>
        /// Returns the constructor's own set object, not a copy.
        /// </summary>
        public IEnumerable<uint> FirmCodes
        {
            get { return _firmCodes; }
        }

        /// <summary>
        /// Set only when the object comes from CreateByBoxInfoRemote; it is null for containers
        /// opened locally.
        /// </summary>
        public IPAddress IpAddress
        {
            get { return _ipAddress; }
        }

        /// <summary>
        /// True when the constructor saw the NeedsMaintenance status flag; it is also false when
        /// the status query failed.
        /// </summary>
        public bool IsBroken
        {
            get { return _isBroken; }
        }

        // Private methods ////////////////////////////////////////////////////
        private void Wait(long nMilliseconds)
        {
            // Busy-waits on DateTime ticks, which count 100 ns, so nMilliseconds * 10000 is the
            // tick budget: 200 ms means 2,000,000 ticks. Each pass pumps Windows Forms messages
            // and raises Idle, so events keep being processed during Blink.
            long ticks = DateTime.Now.Ticks;
            while (true)
            {
                long nPassedTicks = DateTime.Now.Ticks - ticks;
                if (nPassedTicks > (nMilliseconds * 10000))
                {
                    break;
                }
                Application.DoEvents();
                Application.RaiseIdle(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the indicator flags with a box-control program call. The low two bits of a fresh
        /// CmBoxControl's flags are cleared and replaced by nLed, so LED_BOTH (3) sets both bits
        /// and LED_NONE clears them. Success is judged from CmGetLastErrorCode2 after the call, not
        /// from the return value of CmProgram.
        /// </summary>
        private bool SetLed(uint nLed)
        {
            CmProgramBoxControl sProgBoxControl = new CmProgramBoxControl();
            CmBoxControl sBoxControl = new CmBoxControl();

            sProgBoxControl.Ctrl = 0;
            sProgBoxControl.IndicatorFlags = (ushort)((sBoxControl.IndicatorFlags & ~3) | nLed);
            sProgBoxControl.Reserve = 0;

            s_api.CmProgram(_handle, GlobalProgrammingOption.BoxControl, global::CodeMeter.Managing.Serializer.ToByteArray(sProgBoxControl));
            return s_api.CmGetLastErrorCode2() == ErrorCodes2.OK;
        }

        private static uint ComputeHash(byte[] data)
        {
            unchecked
            {
                uint hash = 2166136261; // FNV_BASIS_32 = 2166136261;
                foreach (var b in data)
                {
                    const uint FNV_PRIME_32 = 16777619;

                    hash = (hash ^ b) * FNV_PRIME_32;
                }

                // avalanche
                hash += (hash << 13);
                hash ^= (hash >> 7);
                hash += (hash << 3);
                hash ^= (hash >> 17);
                hash += (hash << 5);
                return hash;
            }
        }

        /// <summary>
        /// Opens the container by serial with force and sends its context for nFirmCode to the
        /// returnLicenses gateway. It then applies the update that comes back and sends the new
        /// context to the confirmLicenseUpdate gateway. Returns an empty string on success;
        /// otherwise it returns the gateway error or the exception message, so callers check the
        /// string rather than catching exceptions. The using block releases the container handle on
        /// every path.
        /// </summary>
        public static string ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IList<int> licenseIds, CodeMeterDongleInfo dongleInfo)
        {
            string stUrlReturnLicenses = stUrl + "/gateways/returnLicenses.php";
            string stUrlConfirmLicenseUpdate = stUrl + "/gateways/confirmLicenseUpdate.php";

            string stError = string.Empty;
            try
            {
                using (var dongle = CreateBySerialNumber(dongleInfo.SerialNumber, true))
                {
                    var firmCodes = new[] { nFirmCode };
                    string stDongleContext = dongle.GetContext(firmCodes);
                    if (CodeMeterWeb.ReturnLicense(stTicketId, licenseIds, nFirmCode, stDongleContext, stUrlReturnLicenses, out string rlt, out string error))
                    {
                        if (dongle.ExecuteUpdate(rlt))
                        {
                            // The context is read again after ExecuteUpdate so that the
                            // confirmation carries the container's state with the return already
                            // applied.
                            string stReturnLicenseConfirmationUpdateContext = dongle.GetContext(firmCodes);
                            if (!CodeMeterWeb.ConfirmLicenseUpdate(stTicketId, licenseIds, nFirmCode, stReturnLicenseConfirmationUpdateContext, stUrlConfirmLicenseUpdate, out error))
                            {
                                stError = error;
                            }
                        }
                    }
                    else
                    {
                        stError = error;
                    }
                }
            }
            catch (Exception ex)
            {
                stError = ex.Message;
            }
            return stError;
        }

        /// <summary>
        /// Appends the getFirstLicense gateway path to url, then tries each firm code in the set's
        /// enumeration order: build a context, request an update, apply it. The first applied
        /// update clears any earlier error and ends the loop; otherwise the last failure is kept.
        /// Per-code exceptions are caught, so one failing code does not stop the next. Returns an
        /// empty string on success or when firmCodes is empty, and an error message otherwise.
        /// </summary>
        public static string Update(string stTicketId, string url, HashSet<uint> firmCodes, CodeMeterDongleInfo dongleInfo)
        {
            url += "/gateways/getFirstLicense.php";

            Exception e = null;
            try
            {
                using(var dongle = CreateBySerialNumber(dongleInfo.SerialNumber, true))
                {
                    foreach (var firmCode in firmCodes)
                    {
                        try
                        {
                            string context = dongle.GetContext(new uint[] { firmCode });
                            var update = CodeMeterWeb.PerformUpdate(stTicketId, firmCode, context, url, true);

                            if (dongle.ExecuteUpdate(update))
                            {
                                e = null;
                                break;
                            }
                            else
                            {
                                e = new ApplicationException(String.Format(Properties.Resources.LicenseInstallationFailed, dongleInfo.DisplayName));
                            }
                        }
                        catch (Exception ex)
                        {
                            e = ex;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                e = ex;
            }

            if (e != null)
            {
                var msg = e.Message;
                // For a WebException that carries a response, the response body replaces the
                // exception message when it is not empty, so the gateway's own error text reaches
                // the caller.
                if (e is WebException && (e as WebException).Response != null)
                {
                    string stResponseContent = string.Empty;
                    using (var reader = new StreamReader((e as WebException).Response.GetResponseStream()))
                    {
                        stResponseContent = reader.ReadToEnd();
                    }
                    if (!string.IsNullOrEmpty(stResponseContent))
                    {
                        msg = stResponseContent;
                    }
                }
                return msg;
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the same loop and error reporting as Update, but activates the given licence IDs
        /// through PerformLicenseActivation at stUrl as passed. A refused activation becomes an
        /// ApplicationException carrying the gateway's error text, which is kept only if no later
        /// firm code succeeds.
        /// </summary>
        public static string UpdateByLicenses(string stUrl, string stTicketId, HashSet<uint> firmCodes, IEnumerable<int> licenseIds, CodeMeterDongleInfo dongleInfo)
        {
            Exception e = null;
            try
            {
                using (var dongle = CreateBySerialNumber(dongleInfo.SerialNumber, true))
                {
                    foreach (var firmCode in firmCodes)
                    {
                        try
                        {
                            string context = dongle.GetContext(new uint[] { firmCode });

                            string error = null;
                            string result = null;
                            if (CodeMeterWeb.PerformLicenseActivation(stTicketId, licenseIds, firmCode, context, stUrl, out result, out error))
                            {
                                if (dongle.ExecuteUpdate(result))
                                {
                                    e = null;
                                    break;
                                }
                                else
                                {
                                    e = new ApplicationException(string.Format(Properties.Resources.LicenseInstallationFailed, dongleInfo.DisplayName));
                                }
                            }
                            else
                            {
                                e = new ApplicationException(error);
                            }
                        }
                        catch (Exception ex)
                        {
                            e = ex;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e = ex;
            }

            if (e != null)
            {
                var msg = e.Message;
                if (e is WebException && (e as WebException).Response != null)
                {
                    string stResponseContent = string.Empty;
                    using (var reader = new StreamReader((e as WebException).Response.GetResponseStream()))
                    {
                        stResponseContent = reader.ReadToEnd();
                    }
                    if (!string.IsNullOrEmpty(stResponseContent))
                    {
                        msg = stResponseContent;
                    }
                }
                return msg;
            }
            return string.Empty;
        }

        /// <summary>
        /// Stores handle and box info, then caches the product-code contents that GetLicenses uses.
        /// The scan stops at the first entry under FIRM_CODE_3S_ACCESS_CONTROL with a nonzero
        /// product code and takes that code as _nID; firm codes are added only for entries visited
        /// before that stop, and _nID stays 0 when no such entry exists. Boxes with mask 3 also get
        /// FIRM_CODE_3S_UFC. Any exception while reading the box status is swallowed and _isBroken
        /// stays false.
        /// </summary>
        private CodeMeterDongle(HCMSysEntry handle, CmBoxInfo boxInfo, IPAddress ipAddress=null)
        {
            _handle = handle;
            _boxInfo = boxInfo;
            if (ipAddress != null)
            {
                _ipAddress = ipAddress;
            }
            _boxEntries = s_api.CmGetBoxContents2(_handle, CmGetBoxContentsOption.ProductCodes, 0, _boxInfo);
            if (_boxEntries != null)
            {
                foreach (CmBoxEntry2 entry in _boxEntries)
                {
                    if (entry.FirmCode == FIRM_CODE_3S_ACCESS_CONTROL && entry.ProductCode != 0)
                    {
                        _nID = entry.ProductCode;
                        break;
                    }
                    _firmCodes.Add(entry.FirmCode);
                }
            }

            if (_boxInfo.BoxMask == 3)
            {
                _firmCodes.Add(FIRM_CODE_3S_UFC);
            }

            // Container broken?
            try
            {
                CmBoxStatus status = s_api.CmGetInfo(_handle, CmGetInfoOption.CmInfoBoxStatus) as CmBoxStatus;
                _isBroken = status?.Status.HasFlag(CmBoxStatus.Flags.NeedsMaintenance) ?? false; 
            }
            catch
            { }
        }

        // Constants //////////////////////////////////////////////////////////
        private const uint LED_NONE = 0x00000000;
        /// <summary>
        /// The LED values fill the two low indicator bits that SetLed replaces: 1 green, 2 red, 3
        /// both, and LED_NONE clears them.
        /// </summary>
        private const uint LED_GREEN = 0x00000001;
        private const uint LED_RED = 0x00000002;
        private const uint LED_BOTH = 0x00000003;
        /// <summary>
        /// The firm code whose product code the constructor takes as _nID and that CreateByID
        /// searches.
        /// </summary>
        private const uint FIRM_CODE_3S_ACCESS_CONTROL = 101598;
        /// <summary>
        /// Added to FirmCodes only for boxes whose BoxMask is 3.
        /// </summary>
        private const uint FIRM_CODE_3S_UFC = 6000437;


        // Private members ////////////////////////////////////////////////////
        private static Api                      s_api = new Api();
        /// <summary>
        /// The one access handle this instance owns: opened by a factory, used by the LED, crypto,
        /// context and update calls, and set to null by ReleaseCM. Every instance shares the static
        /// s_api above.
        /// </summary>
        private HCMSysEntry                     _handle;
        /// <summary>
        /// The box identity as reported by the opened handle; GetLicenses and Info also use it to
        /// open their own separate accesses.
        /// </summary>
        private CmBoxInfo                       _boxInfo;
        /// <summary>
        /// The product code found under FIRM_CODE_3S_ACCESS_CONTROL, or 0 when the constructor
        /// found none.
        /// </summary>
        private uint                            _nID = 0;
        private readonly IPAddress              _ipAddress;
        /// <summary>
        /// The product-code contents, read once in the constructor; GetLicenses iterates this cache
        /// instead of querying the container again.
        /// </summary>
        private CmBoxEntry2[]                   _boxEntries;
        private HashSet<uint>                   _firmCodes = new HashSet<uint>();
        private bool _isBroken;
    }
}

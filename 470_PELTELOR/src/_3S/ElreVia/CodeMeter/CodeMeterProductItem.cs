/*
 * Holds an open licensing handle for one firm and product code and uses it to sign data or read
 * public keys, throwing CodeMeterException when the runtime fails. The constructor opens the
 * handle, Sign and GetPublicKey need it open, and Dispose releases it once. All instances share
 * one static Api, whose last error feeds each exception. ValidateSignature is static and needs no
 * handle: it checks a signature through an external tool and a random challenge whose expected
 * exit code is computed locally.
 */
using CodeMeter;
using System;
using System.IO;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.CodeMeter
{

    public class CodeMeterProductItem : IDisposable
    {
        public enum EAuthKey
        {
            HiddenData,
            SecretData,
            SerialKey,
            BoxKey,
            FirmKey
        }

        public const UInt32 FIRM_CODE_3S_LICENSING = 101597;
        /// <summary>
        /// Shared by all instances; CodeMeterException reads its last error, so each exception is
        /// built right after the call that failed.
        /// </summary>
        private static Api s_api = new Api();

        private bool _disposedValue = false;
        HCMSysEntry _handle = null;

        public CodeMeterProductItem(uint nFirmCode, uint nProductCode, bool bForce = false)
        {
            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess();
            cmAccess.Ctrl = CmAccess.Option.StationShare;
            cmAccess.FirmCode = nFirmCode;
            cmAccess.ProductCode = nProductCode;
            _handle = s_api.CmAccess(CmAccessOption.LocalLan, cmAccess);
            // Only a null handle with bForce set triggers the retry, and Force is ORed onto
            // StationShare so the share mode is kept.
            if (_handle == null && bForce == true)
            {
                //Force inspection of local licensing subsystem
                cmAccess.Ctrl = cmAccess.Ctrl | CmAccess.Option.Force;
                _handle = s_api.CmAccess(CmAccessOption.LocalLan, cmAccess);
            }
            if (_handle == null)
            {
                throw new CodeMeterException(s_api);
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // ReleaseCM runs only on the disposing path, so only an explicit Dispose frees the
            // handle; repeated calls release nothing more.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // free other state (managed objects).
                    ReleaseCM();
                }
            }
            _disposedValue = true;
        }

        private void ReleaseCM()
        {
            if (_handle != null)
            {
                s_api.CmRelease(_handle);
                _handle = null;
            }
        }

        ~CodeMeterProductItem()
        {
            Dispose(false);
        }

        #endregion


        public byte[] Sign(EAuthKey key, uint nKeyIndex, byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            CmAuthenticate authOptions = new CmAuthenticate();
            authOptions.Ctrl = TranslateAuthKey(key);  //for CM older then 6.0 a Ctrl Value of 0 has to be used
            authOptions.KeyExtType = nKeyIndex;
            // The same authOptions, holding the key type and the key index, goes into both calls,
            // so the signature is made over the digest of data under those settings; either call
            // failing throws.
            if (s_api.CmCalculateDigest(data, authOptions) == false)
                throw new CodeMeterException(s_api);

            byte[] strSignature;
            if (s_api.CmCalculateSignature(_handle, authOptions, out strSignature) == false)
                throw new CodeMeterException(s_api);

            //just return signature
            return strSignature;
        }

        [Obsolete("Use ValidateSignature(byte[] data, byte[] signature, byte[] pubKey, string stValidateSignatureFilePath) instead")]
        public static bool ValidateSignature(byte[] data, byte[] signature, byte[] pubKey)
        {
            return false;
        }

        public static bool ValidateSignature(byte[] data, byte[] signature, byte[] pubKey, string stValidateSignaturePath)
        {
            string validateSignatureFileName = Path.Combine(stValidateSignaturePath, @"ValidateSignature.exe");
            // A missing tool gives false, not an exception.
            if (File.Exists(validateSignatureFileName) == false)
                return false;

            // The challenge falls in [100, 9999] and is passed base64-encoded together with data,
            // signature and key; the result is true only when the tool's exit code equals
            // CalculateOnRnd of that challenge.
            int rnd = NextChallenge(100, 10000);
            int expectedRc = CalculateOnRnd(rnd);

            string strArguments = String.Format(@"""{0}"" ""{1}"" ""{2}"" ""{3}""",
                Convert.ToBase64String(data),
                Convert.ToBase64String(signature),
                Convert.ToBase64String(pubKey),
                Convert.ToBase64String(BitConverter.GetBytes(rnd)));

            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            process.StartInfo.FileName = validateSignatureFileName;
            process.StartInfo.Arguments = strArguments;
            process.Start();
            process.WaitForExit(Int32.MaxValue);
            return (process.ExitCode == expectedRc);
        }
        private static int NextChallenge(int minValue, int maxValue)
        {
            // Rejection sampling makes every value in [minValue, maxValue) equally likely. For 100
            // and 10000 the range is 9900 and limit is 4294966500, the largest multiple of 9900
            // not above uint.MaxValue, so words from limit upward are redrawn and each remainder
            // keeps 433835 preimages. maxValue must exceed minValue; equal values give a zero
            // range and a divide-by-zero.
            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                uint value;
                do
                {
                    rng.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                } while (value >= limit);
                return (int)(minValue + value % range);
            }
        }

        private static int CalculateOnRnd(int rnd)
        {
            // ValidateSignature compares the tool's exit code to this value, so any change here
            // changes which exit code counts as valid.
            return (rnd & 0x7a80ebfb) * 3 + 256;
        }

        public byte[] GetPublicKey(EAuthKey key)
        {
            CmAuthenticate authOptions = new CmAuthenticate();
            authOptions.Ctrl = TranslateAuthKey(key);  //for CM older then 6.0 a Ctrl Value of 0 has to be used

            // Reads the public key of the chosen key type through the open handle; a false return
            // throws with the Api's last error.
            if (s_api.CmGetPublicKey(_handle, authOptions, out byte[] strPublicKey) == true)
            {
                return strPublicKey;
            }

            throw new CodeMeterException(s_api);
        }

        private static CmAuthenticate.Option TranslateAuthKey(EAuthKey key)
        {
            // Maps each EAuthKey to the runtime option of the same name; any value outside the
            // enum falls back to FirmKey.
            switch (key)
            {
                case EAuthKey.HiddenData:
                    return CmAuthenticate.Option.HiddenData;
                case EAuthKey.SecretData:
                    return CmAuthenticate.Option.SecretData;
                case EAuthKey.SerialKey:
                    return CmAuthenticate.Option.SerialKey;
                case EAuthKey.BoxKey:
                    return CmAuthenticate.Option.BoxKey;
                case EAuthKey.FirmKey:
                default:
                    return CmAuthenticate.Option.FirmKey;
            };
        }
    }
}

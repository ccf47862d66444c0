/*
 * Stores a user name and a password, keeping the password only in encrypted form. Setting Password
 * creates a fresh random 16-byte salt and IV and derives a 256-bit Rijndael key from a key string
 * built at runtime plus that salt. It then encrypts the password's UTF-8 bytes. Reading Password
 * requires the caller to hold the PasswordAccess key flag and reverses these steps with the stored
 * salt and IV. The ciphertext, salt and IV are serialized together with the user name and
 * provision, and the ciphertext can only be decrypted with the salt and IV written in the same
 * set.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.IO.Compression;
using System.Text;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesObject.UtilityTypes
{
    [TypeGuid("{0FB4403B-0D07-45f0-A190-9C2A206DF9DA}")]
    [StorageVersion("3.5.10.0")]
    public class Credentials : GenericObject2, IProviderCredentialsUserPassword
    {
        #region Serialization

        /// <summary>
        /// Ciphertext of the UTF-8 password, readable only with the _btSalt and _btIV produced by
        /// the same set of Password.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("PasswordCrypted")]
        [StorageVersion("3.5.10.0")]
        byte[] _btPWData;

        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("PasswordSalt")]
        [StorageVersion("3.5.10.0")]
        byte[] _btSalt;

        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("PasswordIV")]
        [StorageVersion("3.5.10.0")]
        byte[] _btIV;

        /// <summary>
        /// Kept as an enum but serialized through ProvisionForSerialization as an int; the cast
        /// back accepts any int value unchecked.
        /// </summary>
        CredentialsUserPasswordProvision _provision = CredentialsUserPasswordProvision.Unknown;

        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("Provision")]
        [StorageVersion("3.5.10.0")]
        int ProvisionForSerialization
        {
            get { return (int)_provision; }
            set { _provision = (CredentialsUserPasswordProvision)value; }
        }

        #endregion Serialization

        #region Constants

        static int VarDummy0 = 0;
        static int VarDummy1 = 1;

        /// <summary>
        /// Digit alphabet from which CreateRijndael picks the key string's characters by computed
        /// index.
        /// </summary>
        static readonly char[] s_cData = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        /// <summary>
        /// Shared cryptographic random source for every salt and IV.
        /// </summary>
        static readonly RandomNumberGenerator RNG = new RNGCryptoServiceProvider();
        static readonly Encoding s_Encoding = Encoding.UTF8;

        static uint s_Magic1 { get { return 0xABE94231u + (uint)VarDummy0; } }
        static uint s_Magic2 { get { return 0xABE94231u * (uint)VarDummy1; } }
        static uint s_Magic3 { get { return 0xF276CD36u * (uint)VarDummy1 + (uint)VarDummy0; } }
        #endregion Constants

        #region Fields

        /// <summary>
        /// Defaults to an empty string, so a default-constructed instance has a non-null user name.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.New)]
        [DefaultSerialization("Username")]
        [StorageVersion("3.5.10.0")]
        string _stUserName = string.Empty;

        #endregion Fields

        #region Constructors

        public Credentials() : base() { }

        /// <summary>
        /// A null user name throws here; a null password throws from the Password setter, while an
        /// empty password is accepted and encrypted.
        /// </summary>
        public Credentials(string stUserName, string stPassword)
            : base()
        {
            if (stUserName == null)
            {
                throw new ArgumentNullException("stUserName");
            }
            _stUserName = stUserName;
            Password = stPassword;
        }
        #endregion Constructors

        #region IProviderCredentialsUserPassword Members

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string Password
        {
            get
            {
                // The permission check runs first, so even reading an unset password requires the
                // flag.
                CodeAccessSecurity.AssertCallerHasKeyFlag("PasswordAccess");
                // A default-constructed or freshly deserialized object without all three arrays
                // reads as an empty password.
                if (_btIV == null || _btSalt == null || _btPWData == null)
                {
                    return string.Empty;
                }

                SymmetricAlgorithm algorithm = null;
                ChunkedMemoryStream ms = null;
                CryptoStream cs = null;
                try
                {
                    algorithm = CreateRijndael();
                    ms = new ChunkedMemoryStream(_btPWData);
                    cs =
                      new CryptoStream(ms, algorithm.CreateDecryptor(),
                                       CryptoStreamMode.Read);

                    int read;
                    byte[] buffer = new byte[128];
                    ChunkedMemoryStream decrypted = new ChunkedMemoryStream();
                    // Copies the decrypted stream in 128-byte chunks until Read returns 0. The
                    // decryptor strips the PKCS7 padding on the final block.
                    while ((read = cs.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        decrypted.Write(buffer, 0, read);
                    }
                    return s_Encoding.GetString(decrypted.ToArray());
                }
                finally
                {
                    //Clear & close
                    if (algorithm != null)
                    {
                        // Runs even when decryption throws, for example on a padding mismatch.
                        // Clear releases the algorithm's key material, and the streams are closed.
                        algorithm.Clear();
                    }
                    if (cs != null)
                    {
                        cs.Close();
                    }
                    if (ms != null)
                    {
                        ms.Close();
                    }
                }
            }
            set
            {
                if (value == null)
                {
                  throw new ArgumentNullException("Password");
                }

                // A new salt and IV on every set means the same password encrypts to different
                // bytes each time. Both must be assigned before CreateRijndael, which reads them.
                _btSalt = GetRandomBytes(16);
                _btIV   = GetRandomBytes(16);

                SymmetricAlgorithm algorithm = null;
                ChunkedMemoryStream ms = null;
                CryptoStream cs = null;
                try
                {
                    algorithm = CreateRijndael();
                    ms = new ChunkedMemoryStream();
                    cs = new CryptoStream(ms, algorithm.CreateEncryptor(),
                                          CryptoStreamMode.Write);
                    byte[] PasswordByteArray = s_Encoding.GetBytes(value);
                    cs.Write(PasswordByteArray, 0, PasswordByteArray.Length);
                }
                finally
                {
                    //Clear & close
                    if (algorithm != null)
                    {
                        algorithm.Clear();
                    }
                    if (cs != null)
                    {
                        // Closing the CryptoStream writes the final padded block, so the
                        // ciphertext is complete only after this, which is why _btPWData is taken
                        // after the finally block.
                        cs.Close();
                    }
                    if (ms != null)
                    {
                        ms.Close();
                    }
                }
                _btPWData = ms.ToArray();
            }
        }

        public string Username
        {
            get
            {
                return _stUserName;
            }
            set
            {
                if (_stUserName == null)
                {
                  throw new ArgumentNullException("UserName");
                }
                _stUserName = value;
            }
        }

        public CredentialsUserPasswordProvision CredentialsProvision
        {
            get { return _provision; }
            set { _provision = value; }
        }
        #endregion IProviderCredentialsUserPassword Members

        #region Private methods
        /// <summary>
        /// Returns a new array of nCount bytes filled from the shared RNG.
        /// </summary>
        private byte[] GetRandomBytes(int nCount)
        {
            byte[] randomBytes = new byte[nCount];
            RNG.GetBytes(randomBytes);
            return randomBytes;
        }

        /// <summary>
        /// Assembles the same key string on every call from s_cData, picking characters by indexes
        /// computed from the constant helpers. It feeds that string and _btSalt to
        /// PasswordDeriveBytes with SHA256 and 1000 iterations and takes 32 bytes as the key, so
        /// only the salt makes the key differ between instances. It depends on _btSalt and _btIV
        /// being set.
        /// </summary>
        private SymmetricAlgorithm CreateRijndael()
        {
            string stHardcodedKey = string.Empty;
            //Create Hardcoded key
            //This byte array prevents from attacks with tools like strings.exe or decompilers like .Net Reflector
            //In addition make it harder to disassemble the device repository (that's why we use Salt and IV as well)
            stHardcodedKey += s_cData[(s_Magic1 ^ s_Magic2)];
            stHardcodedKey += s_cData[(s_Magic2 ^ s_Magic1) + 1];
            stHardcodedKey += s_cData[(byte)(s_Magic3 - s_Magic2)];
            stHardcodedKey += s_cData[(byte)(s_Magic3 - s_Magic1) - 1];
            stHardcodedKey += s_cData[7];
            stHardcodedKey += s_cData[8];

            uint n = 0;
            for (int i = 0; i < 3; ++i)
            {
                n = n + (byte)(s_Magic3 - s_Magic1);
            }
            n = n % 4;
            stHardcodedKey += s_cData[(int)n];
            stHardcodedKey += s_cData[(int)((n * 2) % 4 + (s_Magic1 ^ s_Magic2))];
            stHardcodedKey += s_cData[(byte)(s_Magic3 - s_Magic1) * 2 - VarDummy1];

            n = 7;
            for (int i = 10; i < 15; ++i)
            {
                n = n + (s_Magic1 ^ s_Magic3);
            }
            stHardcodedKey += s_cData[(byte)(s_Magic3 - s_Magic2) + (s_Magic1 ^ s_Magic2) + VarDummy1];

            //Create key with PasswordDeriveBytes class using default IterationCount of 1000
            PasswordDeriveBytes pk = new PasswordDeriveBytes(stHardcodedKey, _btSalt, "SHA256", 1000);
            Rijndael rijndael = Rijndael.Create(); //use default SymmetricAlgorithm (Rijndael)
            // KeySize is set to 256 before assigning the 32-byte key. The default 128-bit block
            // size matches the 16-byte IV from the setter.
            rijndael.KeySize = 256;
            rijndael.Key = pk.GetBytes(32);
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.IV = _btIV;
            return rijndael;
        }
        #endregion Private methods
    }
}

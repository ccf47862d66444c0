/*
 * Keeps a trial license as installation date, trial length and last start date, and converts it
 * between three forms: a semicolon-separated text form, a 12-byte binary record, and a
 * TripleDES-encrypted hex string. EncryptedValue packs the fields with ConvertToByteArray,
 * encrypts them through Transform with the static key and vector, and formats the bytes as dashed
 * hex. Decrypt reverses these steps and rebuilds the object with ConvertFromByteArray. User and
 * company names are in neither serialized form, so the caller supplies them again.
 */
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lanrovel.Engineering.EasyLicense.Implementations.Model
{
    internal class TestLicense : LicenseBase, ITestLicense
    {
        /// <summary>
        /// Every trial license gets level Professional and type Test, whatever the dates are.
        /// </summary>
        public TestLicense(DateTime installationDate, int testPeriod, DateTime lastStartDate)
            : base()
        {
            InstallationDate = installationDate;
            TestPeriod = testPeriod;
            LastStartDate = lastStartDate;

            LicenseLevel = LicenseLevel.Professional;
            LicenseType = LicenseType.Test;
        }

        public TestLicense(DateTime installationDate, int testPeriod, DateTime lastStartDate, string userName, string companyName)
            : this(installationDate, testPeriod, lastStartDate)
        {
            UserName = userName;
            CompanyName = companyName;
        }

        public static new TestLicense Parse(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Parse does not read user or company names. Elements after the third are ignored, so
            // "a;b;c;d" passes the count check.
            string[] split = value.Split(new[] { ';' });

            if (split.Length < 3)
            {
                throw new FormatException("Parse of testLicense failed, number of elements invalid.");
            }

            // Dates are read with the invariant culture. The trial period goes through
            // int.TryParse with the current culture.
            if (!DateTime.TryParse(split[0], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime installationDate))
            {
                throw new FormatException("testLicense: Installation date has wrong format");
            }

            if (!int.TryParse(split[1], out int testPeriod))
            {
                throw new FormatException("testLicense: TestPeriod has wrong format");
            }
            if (!DateTime.TryParse(split[2], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lastStartDate))
            {
                throw new FormatException("testLicense: Last start date has wrong format");
            }

            return new TestLicense(installationDate, testPeriod, lastStartDate);
        }

        public int TestPeriod { get; private set; }

        public DateTime LastStartDate { get; set; }

        public override string ToString()
        {
            // This text form is the one Parse reads: installation date, period and last start
            // date.
            return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", InstallationDate.ToShortDateString(), TestPeriod, LastStartDate.ToShortDateString());
        }

        public string EncryptedValue
        {
            get
            {
                return Encrypt();
            }
        }

        public byte[] ConvertToByteArray()
        {
            // Layout: bytes 0-3 hold the installation day, month and year (high byte, then low
            // byte), bytes 4-7 hold the last start date the same way, and bytes 8-9 hold the
            // period. Example: year 2024 gives 2024/256 = 7 and 2024%256 = 232. A period of 30
            // gives 0 and 30.
            byte[] array = new byte[12];

            array[0] = Convert.ToByte(InstallationDate.Day);
            array[1] = Convert.ToByte(InstallationDate.Month);
            array[2] = Convert.ToByte(InstallationDate.Year / 256);
            array[3] = Convert.ToByte(InstallationDate.Year % 256);

            array[4] = Convert.ToByte(LastStartDate.Day);
            array[5] = Convert.ToByte(LastStartDate.Month);
            array[6] = Convert.ToByte(LastStartDate.Year / 256);
            array[7] = Convert.ToByte(LastStartDate.Year % 256);

            array[8] = Convert.ToByte(TestPeriod / 256);
            array[9] = Convert.ToByte(TestPeriod % 256);

            // These convert the strings to the numbers 1 and 0. ConvertFromByteArray never reads
            // bytes 10 and 11.
            array[10] = Convert.ToByte("1");
            array[11] = Convert.ToByte("00");

            return array;
        }

        public static TestLicense ConvertFromByteArray(byte[] data)
        {
            // Mirrors ConvertToByteArray: 7*256+232 gives 2024 again. An out-of-range day or month
            // makes the DateTime constructor throw ArgumentOutOfRangeException.
            int year = (data[2] * 256) + data[3];
            DateTime installationDate = new DateTime(year, data[1], data[0]);

            year = (data[6] * 256) + data[7];
            DateTime lastStartDate = new DateTime(year, data[5], data[4]);

            int testPeriod = (data[8] * 256) + data[9];

            TestLicense license = new TestLicense(installationDate, testPeriod, lastStartDate);

            return license;
        }

        public static ITestLicense Decrypt(string value, string userName, string companyName)
        {
            string inputString = value.Replace("-", "");
            // Dashes are removed first, so each remaining pair of characters is one byte. A pair
            // that is not valid hex leaves its byte at zero instead of failing.
            byte[] inputStringBytes = new byte[inputString.Length / 2];

            for (int i = 0; i < inputString.Length; i += 2)
            {
                if (byte.TryParse(inputString.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte result))
                {
                    inputStringBytes[i / 2] = result;
                }
            }

            // Only CryptographicException is turned into null, for example a padding failure on
            // corrupted input. Other exceptions, such as an invalid date from
            // ConvertFromByteArray, reach the caller.
            try
            {
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                var outputBytes = Transform(inputStringBytes, tdes.CreateDecryptor(TripleDESKey, TripleDESVector));

                TestLicense testLicense = ConvertFromByteArray(outputBytes);

                testLicense.UserName = userName;
                testLicense.CompanyName = companyName;

                return testLicense;
            }
            catch (CryptographicException)
            {
                // invalid license format, or no license available
                return null;
            }
        }

        private string Encrypt()
        {
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            // The provider's defaults apply here, CBC mode with PKCS7 padding, so the 12-byte
            // record becomes 16 bytes of ciphertext.
            var result = Transform(ConvertToByteArray(), tdes.CreateEncryptor(TripleDESKey, TripleDESVector));

            StringBuilder sb = new System.Text.StringBuilder();

            for (int i = 0; i < result.Length; i++)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X2}", result[i]);
                // A dash goes after every second byte except the last. Sixteen bytes give eight
                // groups of four hex digits, joined by seven dashes.
                if (i % 2 == 1 && i < result.Length - 1)
                {
                    sb.Append("-");
                }
            }

            return sb.ToString();
        }

        private static byte[] Transform(byte[] inputvar, ICryptoTransform transform)
        {
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            try
            {
                memoryStream = new MemoryStream(2048);
                cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(inputvar, 0, inputvar.Length);
                // FlushFinalBlock writes the last padded block into the memory stream. Without it
                // the output would be incomplete and decryption would fail.
                cryptoStream.FlushFinalBlock();
                // The stream is rewound so that Read copies all of its contents from the start.
                memoryStream.Position = 0L;
                var array = new byte[(int)memoryStream.Length];
                memoryStream.Read(array, 0, array.Length);
                return array;
            }
            finally
            {
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                }

                if (memoryStream != null)
                {
                    memoryStream.Close();
                }
            }
        }

        public static byte[] TripleDESKey
        {
            get
            {
                // A new array is built on each access, so a caller that changes the returned bytes
                // does not affect later encryptions. The 24 bytes make a three-part TripleDES key.
                return new byte[]
                {
                    1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24
                };
            }
        }

        public static byte[] TripleDESVector
        {
            get
            {
                // Eight bytes match the TripleDES block size that CBC needs for its initialization
                // vector.
                return new byte[]
                {
                    1, 2, 3, 4, 5, 6, 7, 8
                };
            }
        }
    }
}

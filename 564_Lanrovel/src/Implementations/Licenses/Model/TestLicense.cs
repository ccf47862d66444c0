using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

using Lanrovel.Model.Licenses;

namespace Lanrovel.Implementations.Licenses.Model
{
    /// <summary>
    /// Class for a test license.
    /// </summary>
    internal class TestLicense : LicenseInfoBase, ITestLicense, ILicenseInfo2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestLicense"/> class.
        /// </summary>
        /// <param name="installationDate">The installation date.</param>
        /// <param name="testPeriod">The test period.</param>
        /// <param name="lastStartDate">The last start date.</param>
        public TestLicense(DateTime installationDate, int testPeriod, DateTime lastStartDate)
        {
            this.InstallationDate = installationDate;
            this.TestPeriod = testPeriod;
            this.LastStartDate = lastStartDate;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestLicense"/> class.
        /// </summary>
        /// <param name="installationDate">The installation date.</param>
        /// <param name="testPeriod">The test period.</param>
        /// <param name="lastStartDate">The last start date.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="companyName">Name of the company.</param>
        public TestLicense(DateTime installationDate, int testPeriod, DateTime lastStartDate, string userName, string companyName)
            : this(installationDate, testPeriod, lastStartDate)
        {
            this.UserName = userName;
            this.CompanyName = companyName;
        }

        /// <summary>
        /// Parses this instance.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentNullException">value</exception>
        /// <exception cref="System.FormatException">Parse of testLicense failed, number of elements invalid.</exception>
        public static TestLicense Parse(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            string[] values = value.Split(new char[] { ';' });
            if (values.Length < 3)
            {
                throw new FormatException("Parse of testLicense failed, number of elements invalid.");
            }

            DateTime installationDate;
            if (!DateTime.TryParse(values[0], CultureInfo.InvariantCulture, DateTimeStyles.None, out installationDate))
            {
                throw new FormatException("testLicense: Installation date has wrong format");
            }

            int testPeriod;
            if (!int.TryParse(values[1], out testPeriod))
            {
                throw new FormatException("testLicense: TestPeriod has wrong format");
            }

            DateTime lastStartDate;
            if (!DateTime.TryParse(values[2], CultureInfo.InvariantCulture, DateTimeStyles.None, out lastStartDate))
            {
                throw new FormatException("testLicense: Last start date has wrong format");
            }

            var bean = new TestLicense(installationDate, testPeriod, lastStartDate);
            return bean;
        }

        /// <summary>
        /// Gets the test period.
        /// </summary>
        public int TestPeriod { get; private set; }

        /// <summary>
        /// Gets or sets the last start date.
        /// </summary>
        public DateTime LastStartDate { get; set; }

        /// <summary>
        /// Gets the encrypted value.
        /// </summary>
        public string EncryptedValue
        {
            get { return this.Encrypt(); }
        }

        /// <summary>
        /// Gets the triple DES key.
        /// </summary>
        public static byte[] TripleDESKey
        {
            get
            {
                byte[] key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
                return key;
            }
        }

        /// <summary>
        /// Gets the triple DES vector.
        /// </summary>
        public static byte[] TripleDESVector
        {
            get
            {
                byte[] vector = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                return vector;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string result = string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", this.InstallationDate.ToShortDateString(), this.TestPeriod, this.LastStartDate.ToShortDateString());
            return result;
        }

        /// <summary>
        /// Converts to byte array.
        /// </summary>
        public byte[] ConvertToByteArray()
        {
            byte[] data = new byte[12];
            data[0] = Convert.ToByte(this.InstallationDate.Day);
            data[1] = Convert.ToByte(this.InstallationDate.Month);
            data[2] = Convert.ToByte(this.InstallationDate.Year / 256);
            data[3] = Convert.ToByte(this.InstallationDate.Year % 256);
            data[4] = Convert.ToByte(this.LastStartDate.Day);
            data[5] = Convert.ToByte(this.LastStartDate.Month);
            data[6] = Convert.ToByte(this.LastStartDate.Year / 256);
            data[7] = Convert.ToByte(this.LastStartDate.Year % 256);
            data[8] = Convert.ToByte(this.TestPeriod / 256);
            data[9] = Convert.ToByte(this.TestPeriod % 256);
            data[10] = 0x01;
            data[11] = 0x00;
            return data;
        }

        /// <summary>
        /// Decrypts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="companyName">Name of the company.</param>
        public static ITestLicense Decrypt(string value, string userName, string companyName)
        {
            string normalizeValue = value.Replace("-", "");
            byte[] array = new byte[normalizeValue.Length / 2];
            for (int index = 0; index < normalizeValue.Length; index += 2)
            {
                string hexString = normalizeValue.Substring(index, 2);
                byte data;
                if (byte.TryParse(hexString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out data))
                {
                    array[index / 2] = data;
                }
            }

            try
            {
                TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
                byte[] tridesdata = Transform(array, tripleDes.CreateDecryptor(TripleDESKey, TripleDESVector));
                TestLicense lic = ConvertFromByteArray(tridesdata);
                lic.UserName = userName;
                lic.CompanyName = companyName;
                return lic;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts from byte array.
        /// </summary>
        /// <param name="data">The data.</param>
        public static TestLicense ConvertFromByteArray(byte[] data)
        {
            int year = data[2] * 256 + data[3];
            DateTime licenesTime = new DateTime(year, data[1], data[0]);
            year = data[6] * 256 + data[7];
            DateTime startTime = new DateTime(year, data[5], data[4]);
            int testperiod = data[8] * 256 + data[9];
            TestLicense lic = new TestLicense(licenesTime, testperiod, startTime);
            return lic;
        }

        private string Encrypt()
        {
            TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
            byte[] encdata = Transform(this.ConvertToByteArray(), tripleDes.CreateEncryptor(TripleDESKey, TripleDESVector));

            StringBuilder stringBuffer = new StringBuilder();
            for (int index = 0; index < encdata.Length; index++)
            {
                stringBuffer.AppendFormat(CultureInfo.InvariantCulture, "{0:X2}", encdata[index]);
                if (((index % 2) == 1) && (index < (encdata.Length - 1)))
                {
                    stringBuffer.Append("-");
                }
            }

            string value = stringBuffer.ToString();
            return value;
        }

        /// <summary>
        /// Transforms the specified inputvar.
        /// </summary>
        /// <param name="inputvar">The inputvar.</param>
        /// <param name="transform">The crypto transform.</param>
        private static byte[] Transform(byte[] inputvar, ICryptoTransform transform)
        {
            System.IO.MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;

            try
            {
                memoryStream = new System.IO.MemoryStream(2048);
                cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(inputvar, 0, inputvar.Length);
                cryptoStream.FlushFinalBlock();
                memoryStream.Position = 0;
                byte[] array = new byte[(int)memoryStream.Length];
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
    }
}

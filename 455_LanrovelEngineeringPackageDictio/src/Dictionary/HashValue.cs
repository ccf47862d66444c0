using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    /// <summary>
    /// A hash is empty while its byte array is null; Initialize gives it 32 zero bytes instead.
    /// </summary>
    public class HashValue
    {
        /// <summary>
        /// The lock is static, so it serialises every instance, not just this one.
        /// </summary>
        private static readonly object lockObject = new object();
        private const int HashLength = 32;
        private byte[] hash;

        public HashValue()
        {
        }

        protected HashValue(HashValue hashValue)
        {
            // The array is cloned so that Add can change the copy without touching the source;
            // Algorithm is not copied.
            hash = (byte[])hashValue.hash.Clone();
            SaveTime = hashValue.SaveTime;
        }

        public PackageHashAlgorithm Algorithm { get; private set; }

        public static PackageHashAlgorithm BestHashAlgorithm => PackageHashAlgorithm.SHA512;

        public bool IsEmpty
        {
            get { return hash == null; }
        }

        public DateTime SaveTime { get; set; }

        /// <summary>
        /// When either side is empty the other object is returned itself, not a copy.
        /// </summary>
        public HashValue Add(HashValue hashValue)
        {
            if (IsEmpty)
            {
                return hashValue;
            }

            if (hashValue == null || hashValue.IsEmpty)
            {
                return this;
            }

            var addValue = hashValue;
            var value = new HashValue(this);

            // The result has the length of the longer operand, missing bytes of the shorter count
            // as zero, and each byte addition wraps at 256: 200 + 100 gives 44.
            if (addValue.hash.Length > value.hash.Length)
            {
                Array.Resize(ref value.hash, addValue.hash.Length);
            }

            for (int i = 0; i < addValue.hash.Length; i++)
            {
                value.hash[i] += addValue.hash[i];
            }

            return value;
        }

        /// <summary>
        /// Computes the hash code for the specified stream.
        /// </summary>
        public void Compute(Stream stream, PackageHashAlgorithm algorithm = PackageHashAlgorithm.Default)
        {
            lock (lockObject)
            {
                var algo = GetHashAlgorithm(algorithm);
                hash = algo.ComputeHash(stream);
                Algorithm = algorithm;
            }
        }

        /// <summary>
        /// Computes the hash code for the specified file.
        /// </summary>
        public void Compute(FileInfo file, PackageHashAlgorithm algorithm = PackageHashAlgorithm.Default)
        {

            // The stream is left open if Compute throws.
            lock (lockObject)
            {
                var stream = file.OpenRead();
                Compute(stream, algorithm);
                stream.Close();
            }

        }

        /// <summary>
        /// Computes the hash code for the specified string.
        /// </summary>
        public void Compute(string value, PackageHashAlgorithm algorithm = PackageHashAlgorithm.Default)
        {
            lock (lockObject)
            {
                // ASCII encoding turns characters outside 0 to 127 into '?', so strings that
                // differ only in those characters hash the same.
                var asciiEncoding = new ASCIIEncoding();
                var buffer = asciiEncoding.GetBytes(value);
                var algo = GetHashAlgorithm(algorithm);
                hash = algo.ComputeHash(buffer);
                Algorithm = algorithm;
            }
        }

        public void Parse(string value, PackageHashAlgorithm algorithm = PackageHashAlgorithm.Default)
        {
            lock (lockObject)
            {
                try
                {
                    // An empty or null string clears the hash rather than failing.
                    hash = (String.IsNullOrEmpty(value)) ? null : Convert.FromBase64String(value);
                    Algorithm = algorithm;

                }
                catch (FormatException)
                {
                    // Bad Base64 leaves an empty hash and the default algorithm, whatever
                    // algorithm the caller passed.
                    hash = null;
                    Algorithm = PackageHashAlgorithm.Default;
                }
            }
        }

        internal void Initialize()
        {
            hash = new byte[HashLength];
            // Initialize on a byte array does nothing; new byte[] is already zeroed.
            hash.Initialize();
            SaveTime = DateTime.MinValue;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            lock (lockObject)
            {
                var value = obj as HashValue;
                if (value == null)
                {
                    return false;
                }

                // Two empty hashes count as equal; Algorithm and SaveTime are not compared.
                if ((hash == null) && (value.hash == null))
                {
                    return true;
                }

                if ((hash == null) || (value.hash == null))
                {
                    return false;
                }

                if (hash.Length != value.hash.Length)
                {
                    return false;
                }

                for (var i = 0; i < hash.Length; i++)
                {
                    if (hash[i] != value.hash[i])
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"></see>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            lock (lockObject)
            {
                if (hash != null)
                {
                    // The code is built from the bytes, so equal hashes return equal codes.
                    var code = 17;
                    foreach (var b in hash)
                    {
                        code = unchecked(code * 31 + b);
                    }

                    return code;
                }

                return 0;
            }
        }

        public override string ToString()
        {
            lock (lockObject)
            {
                return hash == null ? string.Empty : Convert.ToBase64String(hash);
            }
        }

        public string ToByteArrayString()
        {
            lock (lockObject)
            {
                return hash == null ? string.Empty : (BitConverter.ToString(hash)).Replace("-", string.Empty);
            }
        }

        private void Reset()
        {
            hash = new byte[HashLength];
            SaveTime = DateTime.MinValue;
        }

        private HashAlgorithm GetHashAlgorithm(PackageHashAlgorithm algorithm)
        {
            // Any algorithm other than SHA512 falls back to SHA256.
            return (algorithm == PackageHashAlgorithm.SHA512) ? SHA512.Create() : (HashAlgorithm)SHA256.Create();
        }
    }
}

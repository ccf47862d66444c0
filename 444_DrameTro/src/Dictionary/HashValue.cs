using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DrameTro.Dictionary
{
  /// <summary>
  /// Represents a hash value that is used to ensure the integrity of an installation package.
  /// </summary>
  /// <remarks>
  /// This class also helps to validate an installed (unpacked) package dictionary.
  /// Hash values can be created for single files or a complete package directory.
  /// </remarks>
  public class HashValue
  {
    /// <summary>
    /// Byte count of a SHA-256 result; Initialize works only on this many bytes.
    /// </summary>
    private const int HashLength = 32;

    private byte[] hash;

    /// <summary>
    /// Initializes a new instance of the <see cref="HashValue"/> class.
    /// </summary>
    public HashValue()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HashValue"/> class.
    /// </summary>
    protected HashValue(HashValue hashValue)
    {
      // The byte array is cloned so that Add never alters either operand. Algorithm is not copied
      // and stays Default.
      hash = (byte[])hashValue.hash.Clone();
      SaveTime = hashValue.SaveTime;
    }

    /// <summary>
    /// Gets the used algorithm for computing this hash value.
    /// </summary>
    public PackageHashAlgorithm Algorithm { get; private set; }

    /// <summary>
    /// Gets whether this hash value is empty.
    /// </summary>
    public bool IsEmpty
    {
      get { return hash == null; }
    }

    /// <summary>
    /// Gets the time when this hash value was last saved.
    /// </summary>
    public DateTime SaveTime { get; set; }

    /// <summary>
    /// Adds the specified hash value to this instance and returns
    /// this new value as result.
    /// </summary>
    public HashValue Add(HashValue hashValue)
    {
      // An empty value returns the other operand itself, not a copy; the result may be null when
      // both sides are empty.
      if (IsEmpty)
        return hashValue;
      if (hashValue == null || hashValue.IsEmpty)
        return this;
      HashValue val = hashValue;

      HashValue newHashValue = new HashValue(this);
      // Bytewise addition wrapping at 256, so the sum is independent of order: 200 + 100 gives 44.
      // The result has the length of the longer operand; missing bytes of the shorter count as zero.
      if (val.hash.Length > newHashValue.hash.Length)
        Array.Resize(ref newHashValue.hash, val.hash.Length);
      for (int i = 0; i < val.hash.Length; i++)
        newHashValue.hash[i] += val.hash[i];

      return newHashValue;
    }

    /// <summary>
    /// Computes the hash value for the specified stream.
    /// </summary>
    public void Compute(Stream stream, PackageHashAlgorithm algorithm = PackageHashAlgorithm.Default)
    {
      // The lock is static, shared by every instance, so all hashing in the process runs one at a
      // time.
      lock (lockObject)
      {
        HashAlgorithm hashAlgo = GetHashAlgorithm(algorithm);
        hash = hashAlgo.ComputeHash(stream);
        Algorithm = algorithm;
      }
    }

    /// <summary>
    /// Computes the hash value for the current file.
    /// </summary>
    public void Compute(FileInfo file, PackageHashAlgorithm algorithm = PackageHashAlgorithm.Default)
    {
      lock (lockObject)
      {
        // The stream is not closed if Compute throws.
        Stream stream = file.OpenRead();
        Compute(stream, algorithm);
        stream.Close();
      }
    }

    /// <summary>
    /// Computes the hash value for the specified string.
    /// </summary>
    public void Compute(string value, PackageHashAlgorithm algorithm = PackageHashAlgorithm.Default)
    {
      lock (lockObject)
      {
        // ASCII encoding turns every non-ASCII character into '?', so strings differing only in
        // such characters hash equal.
        Encoding encoding = new ASCIIEncoding();
        byte[] bytes = encoding.GetBytes(value);
        HashAlgorithm hashAlgo = GetHashAlgorithm(algorithm);
        hash = hashAlgo.ComputeHash(bytes);
        Algorithm = algorithm;
      }
    }

    /// <summary>
    /// Parses the specified string into a hash value.
    /// </summary>
    public void Parse(string value, PackageHashAlgorithm algorithm = PackageHashAlgorithm.Default)
    {
      lock (lockObject)
      {
        try
        {
          // Null or empty input gives an empty value; invalid Base64 also gives an empty value
          // instead of throwing.
          hash = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
          Algorithm = algorithm;
        }
        catch (FormatException)
        {
          hash = null;
          Algorithm = PackageHashAlgorithm.Default;
        }
      }
    }

    internal void Initialize()
    {
      // A zeroed 32-byte array, which is not empty and acts as neutral start for Add.
      hash = new byte[HashLength];
      hash.Initialize();
      SaveTime = DateTime.MinValue;
    }

    /// <summary>
    /// Compares this hash value to another one - works only if the used algorithm is the same.
    /// </summary>
    public override bool Equals(object obj)
    {
      lock (lockObject)
      {
        HashValue otherHashValue = obj as HashValue;
        if (otherHashValue == null) return false;
        // Two empty values are equal; algorithms are not compared, only bytes.
        if (hash == null && otherHashValue.hash == null)
          return true;
        if (hash == null || otherHashValue.hash == null)
          return false;
        if (hash.Length != otherHashValue.hash.Length)
          return false;
        for (int i = 0; i < hash.Length; i++)
        {
          if (hash[i] != otherHashValue.hash[i])
            return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Gets the hash code.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      lock (lockObject)
      {
        if (hash != null)
        {
          int result = 0;
          foreach (byte b in hash)
            result = unchecked(result * 31 + b);
          return result;
        }
        return 0;
      }
    }

    /// <summary>
    /// Converts this value to a string representation.
    /// </summary>
    public override string ToString()
    {
      lock (lockObject)
      {
        return hash == null ? string.Empty : Convert.ToBase64String(hash);
      }
    }

    /// <summary>
    /// Gets the byte array as string in hex representation
    /// </summary>
    /// <returns>representation of the hash value as string</returns>
    public string ToByteArrayString()
    {
      lock (lockObject)
      {
        return hash == null ? string.Empty : BitConverter.ToString(hash).Replace("-", string.Empty);
      }
    }

    private HashAlgorithm GetHashAlgorithm(PackageHashAlgorithm algorithm)
    {
      // Every value other than SHA512 yields SHA-256.
      if (algorithm == PackageHashAlgorithm.SHA512)
        return SHA512.Create();
      else
        return SHA256.Create();
    }

    private static readonly object lockObject = new object();

    /// <summary>
    /// Gets the best supported hash algorithm that can be used.
    /// </summary>
    public static PackageHashAlgorithm BestHashAlgorithm
    {
      get { return PackageHashAlgorithm.SHA512; }
    }
  }
}

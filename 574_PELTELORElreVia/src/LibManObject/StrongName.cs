/*
 * Signs and verifies library archives using RSA signatures over SHA1 digests of language model
 * entries, and turns RSA keys into a compact binary blob and back. Signing hashes an entry's
 * stream, signs the digest with PKCS#1 and stores the raw signature as a new zip entry, and
 * StorePublicKeyInLib adds the public key blob as another entry. GetInfo reads that public key
 * entry back, derives a short token from it, rebuilds the key and checks signatures. It uses the
 * per-entry scheme when a second-generation model entry exists and the single-manifest legacy
 * scheme otherwise. Blob writers and readers handle fields in the same fixed order, so the two
 * must change together.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    static class StrongName
    {

        internal static readonly string AUX_SIGNATURE_LEGACY = "__rsa_signature"; // legacy signature name
        internal static readonly string AUX_SIGNATURE_EXT = ".rsa_signature"; // filenames will be <name>.rsa_signature
        /// <summary>
        /// Entry name for the public key blob; StorePublicKeyInLib writes it and GetInfo reads it.
        /// </summary>
        private static readonly string AUX_PUBLICKEY = "__rsa_publickey";
        /// <summary>
        /// Used for hashing, for the signature formatter and deformatter, and for the key token, so
        /// signing and verifying agree only while all of them share this name.
        /// </summary>
        private static readonly string HASH_ALGORITHM = "SHA1";
        // blob (header) entries for binary IO
        private static readonly byte BLOBFORMAT_RSAPUBLIC = 0x01;
        /// <summary>
        /// Written as the first blob byte; the readers compare it and return null on a mismatch, so
        /// a private blob is never parsed as a public one or the other way round.
        /// </summary>
        private static readonly byte BLOBFORMAT_RSAPRIVATE = 0x02;

        /// <summary>
        /// The stream is hashed from its current position to its end. Verification finds the
        /// signature only if entryName is the model entry's name plus AUX_SIGNATURE_EXT, or
        /// AUX_SIGNATURE_LEGACY for the first-generation model entry.
        /// </summary>
        public static void HashAndSign(AuthZipArchive zipArchive, Stream lmmStream, RSA rsa, string entryName)
        {
            byte[] hash = Hash(lmmStream);
            Sign(zipArchive, hash, rsa, entryName);
        }

        internal static void Sign(AuthZipArchive zipArchive, byte[] hash, RSA rsa, string entryName)
        {
            // The formatter signs the digest as given, so the hash must already be the SHA1 digest
            // that Hash produces.
            RSAPKCS1SignatureFormatter sign = new RSAPKCS1SignatureFormatter(rsa);
            sign.SetHashAlgorithm(StrongName.HASH_ALGORITHM);
            byte[] signedHashValue = sign.CreateSignature(hash);
            using (Stream entryStream = zipArchive.CreateEntry(entryName).Open())
            {
                entryStream.Write(signedHashValue, 0, signedHashValue.Length);
            }
        }

        /// <summary>
        /// ToPublicKeyBlob exports without private parameters, so only the public half lands in the
        /// archive for GetInfo to verify against.
        /// </summary>
        public static void StorePublicKeyInLib(AuthZipArchive zipArchive, RSA rsa)
        {
            byte[] pub = ToPublicKeyBlob(rsa);
            using (Stream entryStream = zipArchive.CreateEntry(AUX_PUBLICKEY).Open())
            {
                entryStream.Write(pub, 0, pub.Length);
            }
        }

        /// <summary>
        /// Without a public key entry the archive counts as verified and the token stays null. Any
        /// exception while reading, importing the key or verifying is caught and reported as
        /// isVerified false.
        /// </summary>
        public static void GetInfo(AuthZipArchive zipArchive, out string publicKeyToken, out bool isVerified)
        {

            publicKeyToken = null;
            try
            {
                byte[] blob = null;

                ZipArchiveEntry aux = zipArchive.GetEntry(AUX_PUBLICKEY);
                if (aux != null)
                {
                    using (Stream entryStream = aux.Open())
                    {
                        blob = ToByteArray(entryStream);
                    }
                }
                if (blob == null)
                {
                    isVerified = true;
                    return; // we are done
                }

                // The token comes from the raw blob before any parsing, so it stays set even when
                // a later import or verification step throws.
                publicKeyToken = GetPublicKeyToken(blob);

                // FromPublicKeyBlob returns null when the tag byte is wrong; the deformatter
                // constructor then throws on the null key and the catch reports not verified.
                RSAPKCS1SignatureDeformatter signDeformatter = new RSAPKCS1SignatureDeformatter(FromPublicKeyBlob(blob));
                signDeformatter.SetHashAlgorithm(HASH_ALGORITHM);


                // The presence of the second-generation model entry selects the per-entry scheme;
                // otherwise only the legacy manifest is checked.
                if (zipArchive.GetEntry("__languagemodel2.auxiliary") != null)
                {
                    isVerified = VerifyLanguageModelInLibrary(zipArchive, signDeformatter);
                }
                else
                {
                    isVerified = VerifyLmInLegacyLib(zipArchive, signDeformatter);  
                }
            }
            catch
            {
                isVerified = false;
            }
        }

        /// <summary>
        /// Checks each entry whose name (compared case-insensitively) is __languagemodel.auxiliary
        /// or __languagemodel2.auxiliary, or ends in .ilm.auxiliary. It stops at the first failed
        /// signature, so true means every matched entry verified. If no entry matches, the result
        /// stays false.
        /// </summary>
        private static bool VerifyLanguageModelInLibrary(AuthZipArchive zipArchive, RSAPKCS1SignatureDeformatter signDeformatter)
        {
            // check the current language model 2 file and every .ilm file if available
            bool isVerified = false;
            try
            {
                foreach (ZipArchiveEntry zipArchiveEntry in zipArchive.Entries)
                {
                    bool matchFound = false;  //< represents if zipArchiveEntry is a LM
                    bool isLegacySignature = false; //< represents if signature name to zipArchiveEntry is the legacy one or not
                    if (string.Equals(zipArchiveEntry.Name, "__languagemodel.auxiliary", StringComparison.OrdinalIgnoreCase))
                    {
                        matchFound = true;
                        isLegacySignature = true;
                    }
                    else if (string.Equals(zipArchiveEntry.Name, "__languagemodel2.auxiliary", StringComparison.OrdinalIgnoreCase))
                    {
                        matchFound = true;
                    }
                    else if (zipArchiveEntry.Name.EndsWith(".ilm.auxiliary", StringComparison.OrdinalIgnoreCase))
                    {
                        matchFound = true;
                    }

                    if (matchFound)
                    {
                        byte[] signature = null;
                        // For example, entry foo.ilm.auxiliary needs its signature in
                        // foo.ilm.auxiliary.rsa_signature, while the first-generation model entry
                        // uses the shared legacy signature name.
                        string nameOfSignatureFile = zipArchiveEntry.Name + AUX_SIGNATURE_EXT;
                        if (isLegacySignature)
                        {
                            nameOfSignatureFile = AUX_SIGNATURE_LEGACY;
                        }
                        ZipArchiveEntry rsaSignatureEntry = zipArchive.GetEntry(nameOfSignatureFile);

                        // A missing signature entry leaves rsaSignatureEntry null, so Open throws
                        // and the catch below turns that into false.
                        using (Stream signatureStream = rsaSignatureEntry.Open())
                        {
                            signature = ToByteArray(signatureStream);
                        }
                        
                        using (Stream lmStream = zipArchiveEntry.Open())
                        {
                            byte[] lmHash = StrongName.Hash(lmStream);
                            isVerified = signDeformatter.VerifySignature(lmHash, signature);
                        }
                        // Breaking here keeps the false result, so a later entry that verifies
                        // can't overwrite it.
                        if (!isVerified)
                        {
                            break;
                        }
                    }
                }
            }
            catch {
                isVerified = false;
            }

            return isVerified;
        }

        /// <summary>
        /// With no manifest the check passes. A manifest without the legacy signature entry fails.
        /// Otherwise the manifest's SHA1 digest must match the stored signature.
        /// </summary>
        private static bool VerifyLmInLegacyLib(AuthZipArchive zipArchive, RSAPKCS1SignatureDeformatter signDeformatter)
        {
            byte[] signature = null;
            byte[] lmHash = null;

            ZipArchiveEntry manifest = zipArchive.GetEntry("__languagemodel.auxiliary");
            if (manifest == null)
            {
                return true; // libs without manifest are always allowed
            }

            ZipArchiveEntry rsaSignatureEntry = zipArchive.GetEntry(AUX_SIGNATURE_LEGACY);
            if (rsaSignatureEntry != null)
            {
                using (Stream signatureStream = rsaSignatureEntry.Open())
                {
                    signature = ToByteArray(signatureStream);
                }
            }
            if (signature == null)
            {
                return false; // not signed entry is not allowed
            }

            using (Stream manifestStream = manifest.Open())
            {
                lmHash = StrongName.Hash(manifestStream);
            }

            return signDeformatter.VerifySignature(lmHash, signature);
        }

        /// <summary>
        /// After the private tag byte, each parameter is written as a four-byte little-endian
        /// length from BinaryWriter followed by its bytes. The order is Exponent, Modulus, P, Q,
        /// DP, DQ, InverseQ, D, which is exactly how FromPrivateKeyBlob reads them.
        /// </summary>
        public static byte[] ToPrivateKeyBlob(RSA rsa)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // Passing true requires a key whose private parameters can be exported;
                    // otherwise this call throws.
                    RSAParameters p = rsa.ExportParameters(true);
                    bw.Write(BLOBFORMAT_RSAPRIVATE);
                    bw.Write(p.Exponent.Length);
                    bw.Write(p.Exponent);
                    bw.Write(p.Modulus.Length);
                    bw.Write(p.Modulus);
                    bw.Write(p.P.Length);
                    bw.Write(p.P);
                    bw.Write(p.Q.Length);
                    bw.Write(p.Q);
                    bw.Write(p.DP.Length);
                    bw.Write(p.DP);
                    bw.Write(p.DQ.Length);
                    bw.Write(p.DQ);
                    bw.Write(p.InverseQ.Length);
                    bw.Write(p.InverseQ);
                    bw.Write(p.D.Length);
                    bw.Write(p.D);
                    bw.Flush();
                    // ToArray runs after Flush so every buffered byte is included, and the array
                    // remains usable after the streams are disposed.
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns null when the first byte is not the private tag. Near the end of a cut-short
        /// blob, ReadInt32 throws, while ReadBytes returns fewer bytes than requested.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Blocker Vulnerability", "S4426:Cryptographic keys should be robust", Justification = "This is an deprecated way to sign libraries, that is only supported for compatibility reasons. No use in changing the code and risking some problems.")]
        public static RSA FromPrivateKeyBlob(byte[] blob)
        {
            using (MemoryStream ms = new MemoryStream(blob))
            {
                using (BinaryReader bw = new BinaryReader(ms))
                {
                    if (bw.ReadByte() == BLOBFORMAT_RSAPRIVATE)
                    {
                        RSAParameters p = new RSAParameters();
                        int len = bw.ReadInt32();
                        p.Exponent = bw.ReadBytes(len);
                        len = bw.ReadInt32();
                        p.Modulus = bw.ReadBytes(len);
                        len = bw.ReadInt32();
                        p.P = bw.ReadBytes(len);
                        len = bw.ReadInt32();
                        p.Q = bw.ReadBytes(len);
                        len = bw.ReadInt32();
                        p.DP = bw.ReadBytes(len);
                        len = bw.ReadInt32();
                        p.DQ = bw.ReadBytes(len);
                        len = bw.ReadInt32();
                        p.InverseQ = bw.ReadBytes(len);
                        len = bw.ReadInt32();
                        p.D = bw.ReadBytes(len);

                        RSA rsa = null;
                        try
                        {
                            // The default RSA implementation is tried first. Only a
                            // CryptographicException from it switches to the machine-key-store
                            // provider, and if that fails too, the first exception is rethrown so
                            // callers see the original cause.
                            rsa = RSA.Create();
                            rsa.ImportParameters(p);
                        }
                        catch (CryptographicException originalException)
                        {
                            try
                            {
                                // Falls das fehlschlägt, dann die Schlüssel in den Computerspeicher statt den User-speicher importieren:
                                // https://stackoverflow.com/questions/19593785/cryptographicexception-keyset-does-not-exist-during-importcspblob
                                CspParameters cspp = new CspParameters();
                                cspp.Flags = CspProviderFlags.UseMachineKeyStore;
                                rsa = new RSACryptoServiceProvider(cspp);

                                rsa.ImportParameters(p);
                            }
                            catch
                            {
                                throw originalException;
                            }
                        }

                        return rsa;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The token is the last 8 bytes of the SHA1 digest of the serialised public key, in
        /// uppercase hex without separators. For example, a 20-byte digest contributes bytes 12 to
        /// 19, which gives a 16-character string.
        /// </summary>
        private static string GetPublicKeyToken(byte[] publicKey)
        {
            byte[] hash = System.Security.Cryptography.HashAlgorithm.Create(HASH_ALGORITHM).ComputeHash(publicKey);
            byte[] token = new byte[8];
            Buffer.BlockCopy(hash, hash.Length - 8, token, 0, 8);
            return BitConverter.ToString(token).Replace("-", "");
        }
        /// <summary>
        /// Both this overload and GetInfo hash ToPublicKeyBlob output, so this gives the token
        /// GetInfo reports for an archive signed with this key.
        /// </summary>
        public static string GetPublicKeyToken(RSA rsa)
        {
            return GetPublicKeyToken(ToPublicKeyBlob(rsa));
        }

        /// <summary>
        /// Copies from the stream's current position to its end into a buffer and returns those
        /// bytes as an array.
        /// </summary>
        private static byte[] ToByteArray(Stream entryStream)
        {
            using (ChunkedMemoryStream cachingStream = new ChunkedMemoryStream())
            {
                entryStream.CopyTo(cachingStream);
                return cachingStream.ToArray();
            }
        }

        /// <summary>
        /// The stream is copied through a CryptoStream whose output is discarded into Stream.Null.
        /// Closing it runs the final block, and only after that does hash.Hash hold the digest.
        /// Reading starts at the stream's current position, so a reused stream needs rewinding
        /// first.
        /// </summary>
        internal static byte[] Hash(Stream stream)
        {
#pragma warning disable S4790 // Using weak hashing algorithms is security-sensitive
            HashAlgorithm hash = HashAlgorithm.Create(HASH_ALGORITHM);
            CryptoStream cryptStream = new CryptoStream(Stream.Null, hash, CryptoStreamMode.Write);
            stream.CopyTo(cryptStream);
            cryptStream.Close();
            return hash.Hash;
#pragma warning restore S4790 // Using weak hashing algorithms is security-sensitive
        }

        /// <summary>
        /// Writes only Exponent and Modulus after the public tag byte. For example, a 3-byte
        /// exponent and a 128-byte modulus give 1 + 4 + 3 + 4 + 128 = 140 bytes.
        /// </summary>
        private static byte[] ToPublicKeyBlob(RSA rsa)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    RSAParameters p = rsa.ExportParameters(false);
                    bw.Write(BLOBFORMAT_RSAPUBLIC);
                    bw.Write(p.Exponent.Length);
                    bw.Write(p.Exponent);
                    bw.Write(p.Modulus.Length);
                    bw.Write(p.Modulus);
                    bw.Flush();
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Mirrors FromPrivateKeyBlob for the two public fields, including the null return on a
        /// wrong tag and the machine-key-store fallback.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Blocker Vulnerability", "S4426:Cryptographic keys should be robust", Justification = "This is an deprecated way to sign libraries, that is only supported for compatibility reasons. No use in changing the code and risking some problems.")]
        private static RSA FromPublicKeyBlob(byte[] blob)
        {
            using (MemoryStream ms = new MemoryStream(blob))
            {
                using (BinaryReader bw = new BinaryReader(ms))
                {
                    if (bw.ReadByte() == BLOBFORMAT_RSAPUBLIC)
                    {
                        RSAParameters p = new RSAParameters();
                        int len = bw.ReadInt32();
                        p.Exponent = bw.ReadBytes(len);
                        len = bw.ReadInt32();
                        p.Modulus = bw.ReadBytes(len);

                        RSA rsa = null;
                        try
                        {
                            rsa = RSA.Create();
                            rsa.ImportParameters(p);
                        }
                        catch (CryptographicException originalException)
                        {
                            try
                            {
                                // Falls das fehlschlägt, dann die Schlüssel in den Computerspeicher statt den User-speicher importieren:
                                // https://stackoverflow.com/questions/19593785/cryptographicexception-keyset-does-not-exist-during-importcspblob
                                CspParameters cspp = new CspParameters();
                                cspp.Flags = CspProviderFlags.UseMachineKeyStore;
                                rsa = new RSACryptoServiceProvider(cspp);

                                rsa.ImportParameters(p);
                            }
                            catch
                            {
                                throw originalException;
                            }
                        }

                        return rsa;
                    }
                }
            }
            return null;
        }
    }
}

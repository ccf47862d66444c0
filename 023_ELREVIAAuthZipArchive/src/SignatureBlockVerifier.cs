/*
 * Reads and checks the signing block stored just before a ZIP archive's central directory.
 * ReadFromArchive must run first: it finds the block, parses its typed chunks into the digest,
 * certificate, version, optional timestamp and TSA certificate, then reads the trailing signature
 * and public key. Verify uses that parsed state to check the RSA signature over the chunk area,
 * that the embedded key matches the certificate and that the archive digest and timestamp imprint
 * match. It then folds certificate trust and expiry into a flag set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;

namespace ELREVIA.AuthZipArchive
{
	[ExcludeFromCodeCoverage]
	class SignatureBlockVerifier
	{
		/// <summary>
		/// Shares the archive stream and holds the central directory position and the signing block
		/// size that SeekToStartOfSigningBlock stores into it.
		/// </summary>
		private readonly SignatureBlock _signatureBlock;
		/// <summary>
		/// Offset of the leading size field of the signing block; the chunk data starts four bytes
		/// after it.
		/// </summary>
		private long                    PositionSigningBlock { get; set; }
		private Stream                  Archive              { get; }
		internal X509Certificate2       Certificate          { get; set; }
		private byte[]                  Digest               { get; set; }
		private byte[]                  SignatureOverSignedData { get; set; }
		private byte[]                  PublicKey               { get; set; }
		private ushort                  Version                 { get; set; } = 1;
		private TimeStampResponse       Timestamp               { get; set; }
		internal X509Certificate2       TSACertificate          { get; private set; }
		private Org.BouncyCastle.X509.X509Certificate        TSACertificateBC        { get; set; }
		/// <summary>
		/// Verify does not consult this, so callers check it separately.
		/// </summary>
		internal bool IsVersionSupported => Version == 1;

		internal SignatureBlockVerifier(Stream stream)
		{
			Archive = stream;
			_signatureBlock = new SignatureBlock(stream);
		}

		/// <summary>
		/// Any exception from the steps below is reported as CorruptedState with a false result. A
		/// checked but untrusted or expired outcome still returns true with flags set.
		/// </summary>
		internal bool Verify(out AuthZipArchiveVerificationState state, out DateTime timestamp)
		{
			timestamp = DateTime.MinValue;

			EAuthZipArchiveVerificationState eState = EAuthZipArchiveVerificationState.Undefined;
			var htReasons = new Dictionary<EAuthZipArchiveVerificationState, object>();

			try
			{
				VerifySignatureOverSignedData();
				VerifyPublicKeyMatchesCertificate();
				// The same freshly computed digest feeds both the stored-digest comparison and the
				// timestamp imprint check.
				var actualDigest = _signatureBlock.ComputeHashForArchive(PositionSigningBlock, _signatureBlock.SigningBlockSizeWithMetaData);
				VerifyDigestForArchive(actualDigest);
				VerifyOptionalTimestamp(actualDigest);

				// A certificate that fails chain validation but has equal subject and issuer names
				// still reaches the Verified branch. It is then marked by the trust-store check
				// below.
				if (Certificate.Verify() || IsSelfSigned(Certificate))
				{
					eState = EAuthZipArchiveVerificationState.Verified;
					eState = CheckCertificateExpired(eState, htReasons);
					eState = CheckSelfSignedCertificate(eState);
				}
				else
				{
					// A chain that fails validation and is not self-signed yields only the Expired
					// flag, without Verified.
					eState = EAuthZipArchiveVerificationState.Expired;
				}

				// TSACertificate.Verify() failing only leaves out the Timestamped flag; the
				// signature result above stays as computed.
				if (null != Timestamp && null != TSACertificate && TSACertificate.Verify())
				{
					eState |= EAuthZipArchiveVerificationState.Timestamped;
					timestamp = RFC3161TimestampProvider.GetLocalTime(Timestamp.TimeStampToken);
					eState = CheckTSACertificateExpired(eState, htReasons);
				}
			}
			catch
			{
				state = AuthZipArchiveVerificationState.CorruptedState;
				return false;
			}

			state = new AuthZipArchiveVerificationState(eState, htReasons);
			return true;
		}

		private void VerifySignatureOverSignedData()
		{
			// The signed data is the chunk area: the block size minus the two length-prefixed
			// items at its end. For example, a block of 200 bytes whose key item takes 80 and
			// signature item takes 100 leaves 20 signed bytes.
			int signedDataSize = (int)(_signatureBlock.SigningBlockSize - SignatureBlock.SizeOfLengthPrefixedData(PublicKey) - SignatureBlock.SizeOfLengthPrefixedData(SignatureOverSignedData));
			byte[] signedData = new byte[signedDataSize];
			var stream = new MemoryStream(signedData);
			Archive.Seek(PositionSigningBlock + sizeof(uint), SeekOrigin.Begin);
			Archive.Read(signedData, 0, signedDataSize);
			stream.Flush();

			// A blob whose first byte is not 0x01 yields null, so VerifyHash throws and Verify
			// reports CorruptedState.
			var publicKey = FromPublicKeyBlob(PublicKey);

			using(var sha256 = new SHA256Managed())
			{
				stream.Seek(0, SeekOrigin.Begin);
				byte[] hash = sha256.ComputeHash(stream);

				if( !publicKey.VerifyHash(hash, SignatureOverSignedData, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1) )
				{
					throw new ArchiveSignatureVerificationException();
				}
			}
		}

		private void VerifyPublicKeyMatchesCertificate()
		{
			// The stored key blob must be byte-for-byte equal to the blob built from the
			// certificate's RSA key. Without this check, any key could sign while a different
			// certificate is shown.
			if(!PublicKey.SequenceEqual(SignatureBlock.ToPublicKeyBlob(Certificate.GetRSAPublicKey()!)))
				throw new ArchiveSignatureVerificationException();
		}

		private void VerifyDigestForArchive(byte[] actualDigest)
		{
			if(!actualDigest.SequenceEqual(Digest))
				throw new ArchiveSignatureVerificationException();
		}

		private void VerifyOptionalTimestamp(byte[] actualDigest)
		{
			// With no timestamp chunk this check passes silently. ReadFromArchive already rejects
			// a timestamp without a TSA certificate.
			if (Timestamp != null)
			{
				if (TSACertificateBC == null)
				{
					throw new ArchiveSignatureVerificationException();
				}

				var timestampToken = Timestamp.TimeStampToken;

				// BouncyCastle throws if the token was not signed by this TSA certificate, which
				// ends in CorruptedState.
				timestampToken.Validate(TSACertificateBC);

				using (var sha256 = new SHA256Managed())
				{
					// The timestamp imprint covers the SHA-256 of the archive digest, not the
					// archive itself.
					var digest = sha256.ComputeHash(actualDigest);

					if(!digest.SequenceEqual(timestampToken.TimeStampInfo.GetMessageImprintDigest()))
						throw new ArchiveSignatureVerificationException();
				}				
			}
		}

		private EAuthZipArchiveVerificationState CheckCertificateExpired(EAuthZipArchiveVerificationState eState, Dictionary<EAuthZipArchiveVerificationState, object> htReasons)
		{
			DateTime dt;
			
			// The reference time is the timestamp's time when present. A signing certificate that
			// expired after the archive was timestamped is therefore not flagged.
			if( Timestamp == null )
			{
				dt = System.DateTime.Now;
			}
			else
			{
				dt = RFC3161TimestampProvider.GetLocalTime(Timestamp.TimeStampToken);
			}

			if( dt < Certificate.NotBefore || dt > Certificate.NotAfter  )
			{
				eState |= EAuthZipArchiveVerificationState.Expired;
				// The reason recorded is the certificate's NotAfter, even when the failure came
				// from NotBefore.
				htReasons[EAuthZipArchiveVerificationState.Expired] = Certificate.NotAfter;
			}

			return eState;
		}

		private EAuthZipArchiveVerificationState CheckSelfSignedCertificate(EAuthZipArchiveVerificationState eState)
		{
			if( Certificate != null && IsSelfSigned(Certificate) )
			{
				bool bFound = false;
				X509Store store = null;

				bool bStoreOpened = false;

				try
				{
					// A self-signed certificate counts as trusted only if exactly one match by
					// thumbprint sits in the current user's TrustedPublisher store.
					store = new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser);
					store.Open(OpenFlags.OpenExistingOnly);
					bStoreOpened = true;

					X509Certificate2Collection col = store.Certificates.Find(X509FindType.FindByThumbprint, Certificate.Thumbprint, false);

					bFound = col != null && 1 == col.Count;
				}
				catch
				{
				}
				finally
				{
					// Close only after a successful Open.
					if( store != null && bStoreOpened )
					{
						store.Close();
					}
				}

				if( !bFound )
				{
					eState |= EAuthZipArchiveVerificationState.SelfSigned;
				}
			}

			return eState;
		}

		private EAuthZipArchiveVerificationState CheckTSACertificateExpired(EAuthZipArchiveVerificationState eState, Dictionary<EAuthZipArchiveVerificationState, object> htReasons)
		{
			if( null != TSACertificateBC && !TSACertificateBC.IsValid(System.DateTime.Now) )
			{
				if( (eState & EAuthZipArchiveVerificationState.Verified) != 0 )
				{
					// An expired TSA certificate at the current time removes Verified while
					// keeping the other flags.
					eState &= ~EAuthZipArchiveVerificationState.Verified;
				}

				eState |= EAuthZipArchiveVerificationState.TSACertificateExpired;
				htReasons[EAuthZipArchiveVerificationState.TSACertificateExpired] = TSACertificateBC.NotAfter;
			}

			return eState;
		}

		private bool IsSelfSigned(X509Certificate2 cert)
		{
			// Only compares the raw subject and issuer names; no signature is checked.
			return cert != null && cert.SubjectName.RawData.SequenceEqual(cert.IssuerName.RawData);
		}
		
		internal void ReadFromArchive()
		{
			SeekToStartOfSigningBlock();

			bool lastChunkRead = false;
			bool bDigestRead = false;
			bool bCertificateRead = false;
			bool bVersionRead = false;
			bool bTSATimestampRead = false;
			bool bTSACertificateRead = false;

			while( !lastChunkRead )
			{
				// Each chunk is a four-byte size and a four-byte type followed by size bytes of
				// payload.
				ReadNextChunkHeader(Archive, out var chunkSize, out var chunkType);

				switch( chunkType )
				{
					// Each known chunk type may appear only once; a duplicate throws.
					case 2876757159u:
						if( bDigestRead ) throw new ArchiveSignatureVerificationException();
						byte[] digest = new byte[chunkSize];
						Archive.Read(digest, 0, digest.Length);
						Digest = digest;
						bDigestRead = true;
						break;

					case 610415805u:
						if( bCertificateRead ) throw new ArchiveSignatureVerificationException();
						ReadCertificateFromArchive(chunkSize);
						bCertificateRead = true;
						break;

					// This type ends the chunk list, and its payload is skipped so the stream
					// lands on the signature item.
					case 3727418548u:
						lastChunkRead = true;
						Archive.Seek(chunkSize, SeekOrigin.Current);
						break;

					case 4097710666u:
						if( bVersionRead ) throw new ArchiveSignatureVerificationException();
						byte[] buffer = new byte[sizeof(ushort)];
						Archive.Read(buffer, 0, buffer.Length);
						Version = BitConverter.ToUInt16(buffer, 0);
						bVersionRead = true;
						break;

					case 4084070720u:
						if( bTSATimestampRead )
						{
							throw new ArchiveSignatureVerificationException();
						}
						else
						{
							ReadTSATimestampFromArchive(chunkSize);
							bTSATimestampRead = true;
						}
						break;

					case 1123222187u:
						if( bTSACertificateRead )
						{
							throw new ArchiveSignatureVerificationException();
						}
						else
						{
							ReadTSACertificateFromArchive(chunkSize);
							bTSACertificateRead = true;
						}
						break;

					// Unknown chunk types are skipped by their size.
					default:
						Archive.Seek(chunkSize, SeekOrigin.Current);
						break;
				}
			}

			// Digest, certificate and version chunks are required. A timestamp also requires its
			// TSA certificate.
			if( !bDigestRead||!bCertificateRead||!bVersionRead )
				throw new ArchiveSignatureVerificationException();

			if( bTSATimestampRead && !bTSACertificateRead )
			{
				throw new ArchiveSignatureVerificationException();
			}

			// Order matters: the signature item comes first, then the public key, right after the
			// terminating chunk.
			SignatureOverSignedData = ReadLengthPrefixedData(Archive);
			PublicKey               = ReadLengthPrefixedData(Archive);
		}


		private void SeekToStartOfSigningBlock()
		{
			byte[] signingBlockMagic = new byte[SignatureBlock.c_SigningBlockMagic.Length];
			
			// Expected layout: size, chunk data, size again, magic, then central directory.
			long signingBlockMagicPos = _signatureBlock.PositionCentralDirectory - SignatureBlock.c_SigningBlockMagic.Length;
			Archive.Seek(signingBlockMagicPos, SeekOrigin.Begin);
			Archive.Read(signingBlockMagic, 0, SignatureBlock.c_SigningBlockMagic.Length);

			// check if there is a signature block right before the central directory
			if( !SignatureBlock.c_SigningBlockMagic.SequenceEqual(signingBlockMagic) )
				throw new ArchiveSignatureVerificationException();

			// The size copy sits just before the magic.
			signingBlockMagicPos -= sizeof(uint);
			Archive.Seek(signingBlockMagicPos, SeekOrigin.Begin);
			Archive.Read(signingBlockMagic, 0, sizeof(uint));

			uint ulSigningBlockSize = BitConverter.ToUInt32(signingBlockMagic, 0);
			if( 0 == ulSigningBlockSize ) throw new ArchiveSignatureVerificationException();
			_signatureBlock.SigningBlockSize = ulSigningBlockSize;

			// For example, with that size copy at offset 980 and a size of 200, the block begins
			// at 980 - 200 - 4 = 776, and the chunk data is read from 780.
			PositionSigningBlock = signingBlockMagicPos - ulSigningBlockSize - sizeof(uint);
			Archive.Seek(PositionSigningBlock + sizeof(uint), SeekOrigin.Begin);
		}

		private void ReadCertificateFromArchive(int chunkSize)
		{
			byte[] binaryCertificate = new byte[chunkSize];
			Archive.Read(binaryCertificate, 0, chunkSize);
			Certificate = new X509Certificate2(binaryCertificate);
		}

		private void ReadTSATimestampFromArchive(int chunkSize)
		{
			byte[] encodedTimestamp = new byte[chunkSize];
			Archive.Read(encodedTimestamp, 0, chunkSize);

			Timestamp = new TimeStampResponse(encodedTimestamp);
		}

		private void ReadTSACertificateFromArchive(int chunkSize)
		{
			byte[] binaryCertificate = new byte[chunkSize];
			Archive.Read(binaryCertificate, 0, chunkSize);

			var parser = new X509CertificateParser();
			// The BouncyCastle copy is kept for token validation and validity checks. The
			// X509Certificate2 copy, built from the same encoding, serves chain verification.
			TSACertificateBC = parser.ReadCertificate(binaryCertificate);

			if( TSACertificateBC != null )
			{
				var cert = new X509Certificate2(TSACertificateBC.GetEncoded());
				TSACertificate = cert;
			}
		}

		private static void ReadNextChunkHeader(Stream stream, out int chunkSize, out uint chunkType)
		{
			byte[] chunkInfo = new byte[sizeof(int)];
			// Needs eight bytes left for the header. The four-byte buffer is reused for both
			// fields, read in the machine's byte order.
			if( stream.Length - stream.Position < sizeof(int) + sizeof(uint) )
				throw new ArchiveSignatureVerificationException();
			stream.Read(chunkInfo, 0, sizeof(int));
			chunkSize = BitConverter.ToInt32(chunkInfo, 0);
			stream.Read(chunkInfo, 0, sizeof(uint));
			chunkType = BitConverter.ToUInt32(chunkInfo, 0);
		}

		private static byte[] ReadLengthPrefixedData(Stream stream)
		{
			byte[] lengthPrefix = new byte[sizeof(int)];
			stream.Read(lengthPrefix, 0, lengthPrefix.Length);
			int lengthPrefixedDataLength = BitConverter.ToInt32(lengthPrefix, 0);
			// A zero or negative length yields an empty array and consumes no payload.
			if (lengthPrefixedDataLength <= 0) return new byte[0];

			byte[] lengthPrefixedData = new byte[lengthPrefixedDataLength];
			stream.Read(lengthPrefixedData, 0, lengthPrefixedDataLength);
			return lengthPrefixedData;
		}
		
		private static RSA FromPublicKeyBlob(byte[] blob)
		{
			using (var stream = new MemoryStream(blob))
			using (var reader = new BinaryReader(stream))
			{
				// Blob layout: a type byte, then a 32-bit exponent length and exponent, then a
				// 32-bit modulus length and modulus. Any other type byte returns null.
				var keyType = reader.ReadByte();
				
				if (keyType == 0x01) // RSA key
				{
					var rsaParams = new RSAParameters();
					
					// Read exponent
					var expLength = reader.ReadInt32();
					rsaParams.Exponent = reader.ReadBytes(expLength);
					
					// Read modulus
					var modLength = reader.ReadInt32();
					rsaParams.Modulus = reader.ReadBytes(modLength);
					
					// Import the parameters into a new RSA instance
					RSA rsaProvider = null;
					try
					{
						rsaProvider = RSA.Create();
						rsaProvider.ImportParameters(rsaParams);
					}
					catch (CryptographicException ex)
					{
						// If importing into the default RSA fails, a machine-key-store provider is
						// tried. If that also fails, the first exception is rethrown.
						try
						{
							var csp = new CspParameters { Flags = CspProviderFlags.UseMachineKeyStore };
							rsaProvider = new RSACryptoServiceProvider(2048, csp);
							rsaProvider.ImportParameters(rsaParams);
						}
						catch
						{ 
							throw ex;
						}
					}

					return rsaProvider;
				}
			}
			
			return null;
		}
	}
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace ELREVIA.AuthZipArchive
{
	/// <summary>
	/// Service class to sign ZipArchives
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class ZipArchiveSigningService
	{
		private readonly Stream _unsignedStream;
		private readonly Stream _signedOutputStream;
		private readonly bool   _obfuscateSignedStream;

		private readonly SignatureBlockCreator _signingBlock;

		private bool _isDisposed = false;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="unsignedStream">unsigned input stream</param>
		/// <param name="signedStream">signed output stream</param>
		/// <param name="obfuscateSignedStream">flag whether to obfuscate the unsigned input stream and buffer it before it is copied to the signed output stream</param>
		public ZipArchiveSigningService(Stream unsignedStream, Stream signedStream, bool obfuscateSignedStream = true)
		{
			_unsignedStream        = new ChunkedMemoryStream((int)unsignedStream.Length);
			unsignedStream.Seek(0, SeekOrigin.Begin);
			unsignedStream.CopyTo(_unsignedStream);

			_signedOutputStream    = signedStream;
			_obfuscateSignedStream = obfuscateSignedStream;

			_signingBlock          = new SignatureBlockCreator(_unsignedStream);
		}

		/// <summary>
		/// Computes the hash for archive data to be signed
		/// </summary>
		/// <returns>hash</returns>
		public byte[] CalculateHashForTimestamping()
		{
			return _signingBlock.CalculateHashForTimeStamping();
		}

		/// <summary>
		/// Computes the hash for archive data to be signed
		/// </summary>
		/// <param name="signingCertificate">X509Certificate2 used to sign archive</param>
		/// <returns>hash</returns>
		public byte[] CalculateHashForSignature(X509Certificate2 signingCertificate)
		{
			if (_isDisposed)           throw new ObjectDisposedException(GetType().FullName);
			if (signingCertificate==null) throw new ArgumentNullException("signingCertificate");

			_signingBlock.CreateForArchive(signingCertificate);

			return _signingBlock.CreateHashForSignature();
		}

		/// <summary>
		/// Computes the hash for archive data to be signed
		/// </summary>
		/// <param name="signingCertificate">X509Certificate2 used to sign archive</param>
		/// <param name="timeStampAsn1Encoded">encoded timeStamp to embed within archive</param>
		/// <param name="tsaCertificate">optional TSA certificate to embed within archive</param>
		/// <returns>hash</returns>
		public byte[] CalculateHashForSignature(X509Certificate2 signingCertificate, byte[] timeStampAsn1Encoded, X509Certificate tsaCertificate)
		{
			if (_isDisposed) throw new ObjectDisposedException(GetType().FullName);
			if (signingCertificate == null) throw new ArgumentNullException("signingCertificate");
			if (timeStampAsn1Encoded == null) throw new ArgumentNullException("timeStampAsn1Encoded");
			if (tsaCertificate != null && timeStampAsn1Encoded.Length == 0)
				throw new ArgumentException("A valid timestamp is required if a TSA certificate is passed", nameof(tsaCertificate));

			_signingBlock.CreateForArchive(signingCertificate, timeStampAsn1Encoded, tsaCertificate);

			return _signingBlock.CreateHashForSignature();
		}

		/// <summary>
		/// Finalize the signed archive that will be written to the output stream passed on during construction
		/// </summary>
		/// <param name="signature">signature over hash</param>
		public void FinalizeWithSignature(byte[] signature)
		{
			if (_isDisposed) throw new ObjectDisposedException(GetType().FullName);

			_signingBlock.WriteToArchive(signature);
			_unsignedStream.Flush();

			if (_obfuscateSignedStream)
			{
				AuthZipArchive.SaveChecksumStream(_unsignedStream, _signedOutputStream);
			}
			else
			{
				_unsignedStream.Position = 0;
				_unsignedStream.CopyTo(_signedOutputStream);
			}				
			
			_unsignedStream.Dispose();
			_signedOutputStream.Dispose();

			_isDisposed = true;
		}
	}
}

using System;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// This service was created to (de)serialize signature verification information.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageSignatureDataService
	{
		/// <summary>
		/// Creates new Signature Data without time stamp.
		/// </summary>
		/// <param name="packageId">The package id.</param>
		/// <param name="packageVersion">The package version.</param>
		/// <param name="certificate">The signing certificate.</param>
		/// <returns>New Signature Data</returns>
		IPackageSignatureData Create(Guid packageId, Version packageVersion,
			X509Certificate2 certificate);
		/// <summary>
		/// Creates new Signature Data with time stamp.
		/// </summary>
		/// <param name="packageId">The package id.</param>
		/// <param name="packageVersion">The package version.</param>
		/// <param name="certificate">The signing certificate.</param>
		/// <param name="tsaTimeStamp">The TSA time stamp.</param>
		/// <param name="tsaCertificate">The TSA certificate.</param>
		/// <returns>New Signature Data</returns>
		IPackageSignatureData Create(Guid packageId, Version packageVersion,
			X509Certificate2 certificate, DateTime tsaTimeStamp,
			X509Certificate2 tsaCertificate);

		/// <summary>
		/// Deserializes the array.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns></returns>
		IPackageSignatureData[] DeserializeArray(Stream stream);

		/// <summary>
		/// Serializes the array.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="stream">The stream.</param>
		void SerializeArray(IPackageSignatureData[] array, Stream stream);
	}
}

namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// A basic interface to provide custom OEM libraries with license check
	/// and licensing customization. Provide one to the System with extensionpoint: _ElreViaStartup_Extensions_
	/// </summary>
	[ReleasedInterface]
	public interface IOEMLibraryLicenseProvider
	{
		/// <summary>
		/// Encrypts the password of the customers unencrypted input using some licensing customizable method.
		/// </summary>
		/// <param name="displayName">The display name.</param>
		/// <param name="password">The password that should be encrypted.</param>
		/// <param name="encryptedPassword">The encrypted password, which can be decrypted using <seealso cref="DecryptLicensePassword"/> later on.</param>
		/// <param name="additionalDataDictionary">An optional dictionary that will be saved in the application (CONFIGURATION/Version_info/additional_data) and will be retrieved with the additionalInfo parameter in <seealso cref="DecryptLicensePassword"/> later on.</param>
		void EncryptLicensePassword(string displayName, byte[] password, out byte[] encryptedPassword, out IDictionary<string, string> additionalDataDictionary);

		/// <summary>
		/// Decrypts the license password, which is passed to the control, and returns the original password.
		/// </summary>
		/// <param name="displayName">The display name.</param>
		/// <param name="encryptedPassword">The encrypted password.</param>
		/// <param name="additionalInfoDictionary">The optional dictionary created by <seealso cref="EncryptLicensePassword"/>.</param>
		/// <returns>the original password if decryption could be applied (if null is returned, then no password is passed to the control)</returns>
		byte[] DecryptLicensePassword(string displayName, byte[] encryptedPassword, Dictionary<string, string> additionalInfoDictionary);

		/// <summary>
		/// Called in ManagedLibraryRepository.<seealso cref="IRepositorySettings.LoadLibraryProfile(System.IO.TextReader,System.String)"/>, to check whether the customer has purchased the right license.
		/// </summary>
		/// <param name="displayName">The display name.</param>
		/// <returns>true if a valid license has been purchased, false otherwise</returns>
		bool CheckLicense(string displayName);

		/// <summary>
		/// Gets the details text.
		/// </summary>
		/// <param name="displayName">The display name.</param>
		/// <returns><seealso cref="IErrorReport.MessageDetails"/></returns>
		string GetDetailsText(string displayName);

		/// <summary>
		/// Gets the no license text.
		/// </summary>
		/// <param name="displayName">The display name.</param>
		/// <returns><seealso cref="IErrorReport.Message"/></returns>
		string GetNoLicenseText(string displayName);
	}
}

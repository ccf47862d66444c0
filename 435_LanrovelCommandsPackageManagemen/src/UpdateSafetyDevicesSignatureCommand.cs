using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Lanrovel.Commands.PackageManagement
{
	/// <summary>
	/// Command for automatically updating the signature of 'SafetyDevices.xml'.
	/// </summary>
	public class UpdateSafetyDevicesSignatureCommand : Command
	{
		#region Fields

		private readonly string privateSignKey;
		private const int UpdateFailedError = 2600;
		private const int InvalidFileError = 2601;
		#endregion

		#region Properties

		/// <summary>
		/// Path of file 'SafetyDevices.xml'.
		/// </summary>
		public System.IO.FileInfo SafetyDevicesFile { get; set; }
		#endregion

		#region Constructor

		public UpdateSafetyDevicesSignatureCommand(System.IO.FileInfo safetyDevicesFile, string privateSignKey)
		{
			this.privateSignKey = privateSignKey;
			this.SafetyDevicesFile = safetyDevicesFile;
		}
		#endregion

		#region Command interface

		public override string DisplayName
		{
			get { return Properties.Resources.UpdateSafetyDevicesSignature; }
		}

		public override ExecuteResult Execute()
		{
			// Read content of safety devices
			XmlDocument doc = new XmlDocument();
			// Loading happens outside the try block, so a missing or malformed file throws instead
			// of returning an error code.
			doc.Load(SafetyDevicesFile.FullName);

			// Is there something to update?
			if (doc.DocumentElement != null)
			{
				try
				{
					string signature = doc.DocumentElement.GetAttribute("Signature");

					// Calculate new signature
					ISafetyDevices checkService = Engineering.SystemManager.GetService<ISafetyDevices>();

					// Get signature data to calculate new signature
					var data = checkService.GetSignatureData(SafetyDevicesFile);
					// The signature covers the UTF-16 bytes of the data string, so a verifier must
					// encode it the same way to match.
					byte[] dataBytes = new UnicodeEncoding().GetBytes(data);

					// Calculate new signature with private key
					RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
					// The key must be an RSA key in XML form that includes the private parameters,
					// otherwise SignData fails and UpdateFailedError is returned.
					rsa.FromXmlString(privateSignKey);
					string newSignature = Convert.ToBase64String(rsa.SignData(dataBytes, new SHA1CryptoServiceProvider()));

					// The file is rewritten only when the signature differs; an unchanged
					// signature returns an empty result and leaves the file untouched.
					if (newSignature != signature)
					{
						// Update document
						doc.DocumentElement.SetAttribute("Signature", newSignature);

						// Save the updated content
						doc.Save(SafetyDevicesFile.FullName);
						return new ExecuteResult(newSignature);
					}
					else
						Logger.WriteVerbose("Document unchanged. Signature is not updated.");
				}
				catch (Exception exp)
				{
					return new ExecuteResult(UpdateFailedError, exp.ToString());
				}
			}
			else
				return new ExecuteResult(InvalidFileError);

			return new ExecuteResult();
		}
		#endregion
	}
}

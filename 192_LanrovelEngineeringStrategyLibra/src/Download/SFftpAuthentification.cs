/*
 * Holds SFTP credentials in one of two modes, fixed by which constructor runs: a private key with
 * passphrase, or a password. The password can only be read back through AuthenticationPassword.
 */
using System;

namespace Lanrovel.Engineering.StrategyLibrary.Download
{
	public class SFftpAuthentification
	{
		public const string PrivateKeyValue = "<PUTTY_PRIVATE_KEY_PLACEHOLDER>";

		public const string PrivateKeyValueRsa = "<RSA_PRIVATE_KEY_PLACEHOLDER>";

		public SftpAuthenticationType Type { get; set; }

		public string PrivateKey { get; set; }

		public string Passphrase { get; set; }

		private string Password { get; set; }

		public static string PassphraseValue = Lanrovel.Engineering.Strings.Text.Sftp;


		public SFftpAuthentification(string privateKey, string passphrase)
		{
			Type = SftpAuthenticationType.PrivateKeyPassphrase;
			PrivateKey = privateKey;
			Passphrase = passphrase;
		}
		public SFftpAuthentification(string password)
		{
			Type = SftpAuthenticationType.UserPassword;
			this.Password = password;
		}

		/// <summary>Get Password depending to the Authentication Method and this might be string.Empty!</summary>
		public string AuthenticationPassword
		{
			get
			{
				// In key mode this returns string.Empty, so an empty result cannot tell key mode
				// apart from an empty password.
				if (Type == SftpAuthenticationType.UserPassword)
					return this.Password;
				else
					return string.Empty;
			}
		}
	}
}

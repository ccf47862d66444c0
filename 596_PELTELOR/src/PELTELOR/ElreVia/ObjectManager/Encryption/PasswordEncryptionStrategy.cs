/*
 * Encryption strategy that holds a password and always reports encrypted; the constructor rejects
 * a null password with ArgumentNullException.
 */
using System;

using ELREVIA.ProjectFormat;

namespace PELTELOR.ElreVia.ObjectManager.Encryption
{
    internal class PasswordEncryptionStrategy : IEncryptionStrategy
    {
        public static readonly byte[] Magic =
          new Guid("{00A80513-758B-4e0b-9EDE-5AA029530F3A}").ToByteArray();

        public string Password { get; }

        public PasswordEncryptionStrategy(string password)
        {
            Password = password ?? throw new ArgumentNullException(nameof(password));
        }

        public bool IsEncrypted => true;
    }
}

/*
 * Wraps a dongle encryption object as an encryption strategy that always reports encrypted, and
 * accepts only the concrete DongleEncryption type.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using ELREVIA.ProjectFormat;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager.Encryption
{
    [ExcludeFromCodeCoverage]
    internal class DongleEncryptionStrategy : IEncryptionStrategy
    {
        /// <summary>
        /// Fixed 16-byte marker built from a constant Guid through Guid.ToByteArray.
        /// </summary>
        public static readonly byte[] Magic =
          new Guid("{A18D0139-2E39-4019-9AF6-5202425B6D87}").ToByteArray();

        public DongleEncryption Dongle { get; }

        public IDongleEncryption CloneDongle()
        {
            // Because of the as cast, this returns null when the clone is not an
            // IDongleEncryption.
            return Dongle.Clone() as IDongleEncryption;
        }

        public DongleEncryptionStrategy(IDongleEncryption dongle)
        {
            if (dongle == null)
            {
                throw new ArgumentNullException(nameof(dongle));
            }
            // Any other IDongleEncryption implementation is rejected with ArgumentException.
            if (dongle is DongleEncryption concreteDongle)
            {
                Dongle = concreteDongle;
            }
            else
            {
                throw new ArgumentException(
                    "You must use CreateDongleEncryption() or GetDongleEncryption() to create an instance of dongleEncryption",
                    nameof(dongle));
            }
        }

        public bool IsEncrypted => true;
    }
}

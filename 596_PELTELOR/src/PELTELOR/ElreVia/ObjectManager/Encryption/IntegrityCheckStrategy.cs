/*
 * Encryption strategy that reports no encryption, is shared through one static instance, and is
 * marked by a constant Guid's bytes.
 */
using System;

using ELREVIA.ProjectFormat;

namespace PELTELOR.ElreVia.ObjectManager.Encryption
{
    internal class IntegrityCheckStrategy : IEncryptionStrategy
    {
        public static readonly byte[] Magic = new Guid("{33ED8923-BD14-4B93-8DA9-5D9108C53235}").ToByteArray();
        public static readonly IntegrityCheckStrategy Instance = new IntegrityCheckStrategy();

        public bool IsEncrypted => false;
    }
}

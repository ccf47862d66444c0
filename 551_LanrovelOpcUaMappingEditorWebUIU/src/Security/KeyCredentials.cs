/*
 * Keeps an AES key and a MAC key that a timer replaces periodically, holding the pair from the
 * previous period for decrypting older data. Each rotation builds a new KeySet rather than editing
 * the old one, so code that fetched a KeySet and locked it sees one consistent generation.
 */
using System;
using System.Threading;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Security
{
    public class KeyCredentials : IDisposable
    {
        private static readonly System.Security.Cryptography.RandomNumberGenerator RandomGenerator = System.Security.Cryptography.RandomNumberGenerator.Create();

        public KeySet KeySet { get; set; } = new KeySet();

        private Timer timer;

        public KeyCredentials(double updatePeriodInMinutes)
        {
            this.GenerateRandomKeys(null);

            this.StartRenewalTimer(updatePeriodInMinutes);
        }

        public void StartRenewalTimer(double updatePeriodInMinutes)
        {
            timer?.Dispose();

            // Due time zero fires a rotation at once, so the keys made in the constructor shift
            // into the previous slots right away; after that a rotation runs every period. With
            // WebHost's 10 minutes, data stays decryptable for between about 10 and 20 minutes.
            this.timer = new Timer(this.GenerateRandomKeys, new object(), TimeSpan.FromSeconds(0), TimeSpan.FromMinutes(updatePeriodInMinutes));
        }

        private void GenerateRandomKeys(object status)
        {
            KeySet current = this.KeySet;
            lock (current)
            {
                // Both values are 16 bytes: an AES-128 key and the MAC key.
                byte[] key = new byte[16];
                RandomGenerator.GetBytes(key);

                byte[] iv = new byte[16];
                RandomGenerator.GetBytes(iv);

                this.KeySet = new KeySet(key, current.SecretKey, iv, current.SecretIV);
            }
        }

        public void Dispose()
        {
            this.timer?.Dispose();
            RandomGenerator?.Dispose();
        }
    }


    public class KeySet
    {
        public byte[] SecretKey { get; } = new byte[16];

        public byte[] SecretKeyBeforeChange { get; } = new byte[16];

        public byte[] SecretIV { get; } = new byte[16];

        public byte[] SecretIVBeforeChange { get; } = new byte[16];

        public KeySet()
        {

        }

        public KeySet(byte[] secretKey, byte[] secretKeyBeforeChange, byte[] secretIV, byte[] secretIVBeforeChange)
        {
            this.SecretKey = secretKey;
            this.SecretKeyBeforeChange = secretKeyBeforeChange;
            this.SecretIV = secretIV;
            this.SecretIVBeforeChange = secretIVBeforeChange;
        }
    }
}

/*
 * Loads an SSH.NET private key exactly as PrivateKeyFile does, then exposes the key's host-key
 * algorithm list reordered so that the entry named ssh-rsa comes last. Each constructor runs the
 * matching base constructor first and only then SortHostKeys, because the list to reorder comes
 * from the loaded key.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renci.SshNet;
using Renci.SshNet.Security;

namespace Lanrovel.Engineering.StrategyLibrary.Common
{
    public class PrivateKeyFileEx : PrivateKeyFile, IPrivateKeySource
    {
        /// <summary>
        /// Keeps the other algorithms in their original order and appends ssh-rsa after them; if
        /// several entries carry that name, only the last one is kept. For example, ssh-rsa,
        /// rsa-sha2-512, rsa-sha2-256 becomes rsa-sha2-512, rsa-sha2-256, ssh-rsa.
        /// </summary>
        private void SortHostKeys(System.Collections.Generic.IReadOnlyCollection<HostAlgorithm> baseHostKeyAlgorithms)
        {
            HostAlgorithm[] hostAlgorithms = baseHostKeyAlgorithms.ToArray();

            List<HostAlgorithm> resultHostKeyAlgorithms = new List<HostAlgorithm>();

            HostAlgorithm rsaHostAlgorithm = null;

            foreach (HostAlgorithm hostAlgorithm in hostAlgorithms)
            {
                if (hostAlgorithm.Name == "ssh-rsa")
                {
                    rsaHostAlgorithm = hostAlgorithm;
                }
                else
                {
                    resultHostKeyAlgorithms.Add(hostAlgorithm);
                }
            }

            if (rsaHostAlgorithm != null)
            {
                resultHostKeyAlgorithms.Add(rsaHostAlgorithm);
            }

            HostKeyAlgorithms = new List<HostAlgorithm>(resultHostKeyAlgorithms);
        }

        /// <summary>
        /// Hides the base property. Because the class re-lists IPrivateKeySource, an interface
        /// property of this name and type maps to this one, so callers using the interface see the
        /// reordered list.
        /// </summary>
        public new System.Collections.Generic.IReadOnlyCollection<HostAlgorithm> HostKeyAlgorithms { get; set; }

        public PrivateKeyFileEx(Key key)
            : base(key)
        {
            SortHostKeys(base.HostKeyAlgorithms);
        }

        public PrivateKeyFileEx(Stream privateKey)
            : base(privateKey)
        {
            SortHostKeys(base.HostKeyAlgorithms);
        }

        public PrivateKeyFileEx(string fileName)
            : base(fileName)
        {
            SortHostKeys(base.HostKeyAlgorithms);
        }

        public PrivateKeyFileEx(string fileName, string passPhrase)
            : base(fileName, passPhrase)
        {
            SortHostKeys(base.HostKeyAlgorithms);
        }

        public PrivateKeyFileEx(string fileName, string passPhrase, string certificateFileName)
            : base(fileName, passPhrase, certificateFileName)
        {
            SortHostKeys(base.HostKeyAlgorithms);
        }

        public PrivateKeyFileEx(Stream privateKey, string passPhrase)
            : base(privateKey, passPhrase)
        {
            SortHostKeys(base.HostKeyAlgorithms);
        }

        public PrivateKeyFileEx(Stream privateKey, string passPhrase, Stream certificate)
            : base(privateKey, passPhrase, certificate)
        {
            SortHostKeys(base.HostKeyAlgorithms);
        }
    }
}

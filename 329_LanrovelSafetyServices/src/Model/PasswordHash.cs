using System.Security.Cryptography;
using System.Text;
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// MD5 hash of a password's UTF-16 bytes, the form the devices store the download password in.
    /// </summary>
    public class PasswordHash
    {
        public PasswordHash(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            using (var md5 = MD5.Create())
            {
                Data = md5.ComputeHash(Encoding.Unicode.GetBytes(password));
            }
        }

        /// <summary>
        /// A hash kept from earlier, such as the one a host stored with the editor state.
        /// </summary>
        public PasswordHash(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }
}

using System;
using System.Linq;
using System.Text;

namespace Lanrovel.Implementations.DeviceApplication
{
    /// <summary>
    /// The safety passwords of a device that are embedded in its application file.
    /// </summary>
    internal class SafetyPasswords
    {
        public Password DownloadPassword { get; set; }

        public Password LoaderPassword { get; set; }

        public Password EditPassword { get; set; }
    }

    /// <summary>
    /// A password as the safety manager hands it out: the stored bytes of a download or loader
    /// password, or the text of an edit password.
    /// </summary>
    internal class Password
    {
        private readonly byte[] value;
        private readonly string text;

        public Password(byte[] value)
        {
            this.value = value;
        }

        public Password(string text)
        {
            this.text = text;
            this.value = text == null ? null : Encoding.UTF8.GetBytes(text);
        }

        public static bool IsNullOrEmpty(Password password)
        {
            return password == null || password.value == null || !password.value.Any();
        }

        public byte[] ToByteArray()
        {
            return this.value;
        }

        public override string ToString()
        {
            return this.text ?? (this.value == null ? string.Empty : Encoding.UTF8.GetString(this.value));
        }
    }
}

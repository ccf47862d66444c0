using System;

namespace Lanrovel.Common.Controls.Password
{
    /// <summary>
    /// A password that is stored as a hash value (in no part, written from the 8400 extras view model): the view model
    /// sets the stored hash; each text typed is turned into its hash by the function given at construction, stored, and
    /// handed on through the callback.
    /// </summary>
    public class HashValuePassword
    {
        private readonly Action changed;
        private readonly Func<string, byte[]> calculateHashValue;

        public HashValuePassword(Action changed, Func<string, byte[]> calculateHashValue)
        {
            this.changed = changed;
            this.calculateHashValue = calculateHashValue;
        }

        public byte[] HashValue { get; set; }

        /// <summary>The typed text; only its hash is kept, so the text reads back empty.</summary>
        public string Text
        {
            get
            {
                return string.Empty;
            }

            set
            {
                this.HashValue = this.calculateHashValue(value);
                this.changed?.Invoke();
            }
        }
    }
}

/*
 * Event data carrying one configuration key, fixed at construction and read-only afterwards.
 */
using System;

namespace Lanrovel.Engineering.Configuration.Contracts.Model
{
    public class SetConfigEventArgs : EventArgs
    {
        private readonly string configKey;

        public SetConfigEventArgs(string key)
        {
            configKey = key;
        }

        public string ConfigKey => configKey;
    }
}

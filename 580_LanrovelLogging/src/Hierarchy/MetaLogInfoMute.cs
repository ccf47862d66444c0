using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Hierarchy
{
    /// <summary>
    /// MetaLogInfoMute is a <see cref="IMetaLogInfo"/> that performs no operation, use this when you want to disable collect meta info for log messages.
    /// </summary>
    public class MetaLogInfoMute : IMetaLogInfo
    {
        /// <summary>
        /// Set the parent
        /// </summary>
        /// <param name="parent">The parent</param>
        /// <returns>MetaLogInfo itself</returns>
        public IMetaLogInfo Parent(object parent)
        {
            // Returns itself without storing the parent, so fluent chains keep working while
            // tracking is off.
            return this;
        }

        /// <summary>
        /// Set the key/value to current object
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="value">The value</param>
        /// <returns>MetaLogInfo itself</returns>
        public IMetaLogInfo Set(string key, string value)
        {
            // The key and value are discarded, and returning this keeps chained calls valid.
            return this;
        }
    }
}

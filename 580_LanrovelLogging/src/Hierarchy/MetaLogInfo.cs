using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Hierarchy
{
    /// <summary>
    /// MetaLogInfo is an utility class that can easily register parent and decorate additional info.
    /// </summary>
    public class MetaLogInfo : IMetaLogInfo
    {
        private readonly IMetaInfoTable metaInfoTable;
        private object current;

        /// <summary>
        /// Initializes a new instance of the <see cref="MetaLogInfo"/> class.
        /// </summary>
        /// <param name="source">The source object</param>
        /// <param name="metaInfoTable">The MetaInfo table</param>
        public MetaLogInfo(object source, IMetaInfoTable metaInfoTable)
        {
            this.metaInfoTable = metaInfoTable;
            // The cursor starts at the source, so Set before any Parent decorates the source
            // itself.
            this.current = source;
            this.metaInfoTable.Register(source);
        }

        /// <summary>
        /// Set the parent
        /// </summary>
        /// <param name="parent">The parent</param>
        /// <returns>MetaLogInfo itself</returns>
        public IMetaLogInfo Parent(object parent)
        {
            // Each call links the current object to the given parent and then moves the cursor up,
            // so Parent(a).Parent(b) builds source→a→b.
            this.metaInfoTable.Register(this.current, parent);
            // After a null parent the cursor becomes null, and later Parent and Set calls are
            // ignored by the table.
            this.current = parent;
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
            this.metaInfoTable.Decorate(this.current, key, value);
            return this;
        }
    }
}

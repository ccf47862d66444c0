using System.Collections.Generic;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Hierarchy
{
    /// <summary>
    /// A MetaInfoTable that performs no operation, use this when you want to disable collect meta info for log messages.
    /// </summary>
    internal class MetaInfoTableMute : IMetaInfoTable
    {
        /// <summary>
        /// Every member is empty, so no relation or detail is ever stored.
        /// </summary>
        public void Decorate(object obj, string key, string value)
        {
        }

        public IEnumerable<IMetaInfo> GetChain(object kid)
        {
            // The chain is always empty, and callers must handle a chain without entries.
            yield break;
        }

        public void Register(object kid, object parent)
        {
        }

        public void Register(object source)
        {
        }
    }
}

/*
 * JSON page shapes returned by the remote keys and versions endpoints; a non-null
 * ContinuationToken tells the enumerator to request the next page with it.
 */
using System.Net.Http;
using System.IO.Abstractions;
using System.IO.Compression;

using Deployment.Repository.Internal;
using Deployment.Common;

namespace Deployment.Repository.Source
{
    public class KeysResponse<TKey>
    {
        public KeysItemResponse<TKey>[] Items { get; set; }
        public string ContinuationToken { get; set; }
    }

    public class KeysItemResponse<TKey>
    {
        public TKey Key { get; set; }
    }

    public class VersionsResponse<TVersion>
    {
        public TVersion[] Versions { get; set; }
        public string ContinuationToken { get; set; }
    }
}

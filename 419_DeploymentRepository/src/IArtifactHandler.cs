/*
 * Converts artifact keys and versions to and from string dictionaries and configuration strings,
 * and supplies comparers for ordering them; the baseline's ignore-list serialization round-trips
 * keys and versions through the dictionary methods.
 */
using System.Collections.Generic;

namespace Deployment.Repository;

public interface IArtifactHandler<TKey, TVersion>
{
    IComparer<TKey> KeyComparer { get; }
    TKey GetKeyFromDictionary(IDictionary<string, string> dictionary);
    TKey GetKeyFromConfigurationString(string s);
    void PutKeyIntoDictionary(TKey key, IDictionary<string, string> dictionary);

    IComparer<TVersion> VersionComparer { get; }
    TVersion GetVersionFromDictionary(IDictionary<string, string> dictionary);
    TVersion GetVersionFromConfigurationString(string s);
    void PutVersionIntoDictionary(TVersion version, IDictionary<string, string> dictionary);

    string UrlPart { get; }
}

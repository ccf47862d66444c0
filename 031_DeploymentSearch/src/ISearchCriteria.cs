/*
 * Contract for search criteria that read themselves from a string dictionary and write themselves
 * to one, using an artifact handler for the key and version types.
 */
using System.Collections.Generic;
using Deployment.Repository;

namespace Deployment.Search
{
    public interface ISearchCriteria<TKey, TVersion>
    {
        void MaterializeFromDictionary(IDictionary<string, string> parameters, IArtifactHandler<TKey, TVersion> artifactHandler);

        void SerializeToDictionary(IDictionary<string, string> parameters, IArtifactHandler<TKey, TVersion> artifactHandler);
    }
}

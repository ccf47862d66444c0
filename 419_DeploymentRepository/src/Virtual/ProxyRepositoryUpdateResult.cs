/*
 * Collects the outcome of one proxy update pass: the sequence number it ran for, the errors caught
 * along the way, and four artifact-id sets that all use the caller's comparer, so set membership
 * follows that comparer rather than default equality.
 */
namespace Deployment.Repository.Virtual;

public class ProxyRepositoryUpdateResult<TKey, TVersion>
{
    public List<Exception> Exceptions { get; } = [];

    internal ProxyRepositoryUpdateResult(
        long sequence,
        IEqualityComparer<ArtifactId<TKey, TVersion>> equalityComparer)
    {
        Sequence = sequence;
        AddedArtifacts = new(equalityComparer);
        ChangedArtifacts = new(equalityComparer);
        DeletedArtifacts = new(equalityComparer);
        UnchangedArtifacts = new(equalityComparer);
    }

    public long Sequence { get; }

    public HashSet<ArtifactId<TKey, TVersion>> AddedArtifacts { get; }

    public HashSet<ArtifactId<TKey, TVersion>> ChangedArtifacts { get; }

    public HashSet<ArtifactId<TKey, TVersion>> DeletedArtifacts { get; }

    public HashSet<ArtifactId<TKey, TVersion>> UnchangedArtifacts { get; }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Deployment.Repository;
using Deployment.Search.Internal;
using Microsoft.EntityFrameworkCore;

namespace Deployment.Search
{
    /// <summary>
    /// Search database of one kind of artifact: one root entity per artifact and repository,
    /// found through the evaluators of the criteria that are set.
    /// </summary>
    public abstract class SearchDbContextBase<TArtifactKey, TArtifactVersion, TSearchCriteria, TSearchPayload, TRootEntity>
        : DbContext, ISearchDbProxy<TArtifactKey, TArtifactVersion, TSearchCriteria, TSearchPayload>
        where TRootEntity : class, IRootEntity
    {
        protected SearchDbContextBase(DbContextOptions options)
            : base(options)
        {
        }

        protected abstract IQueryable<TRootEntity> RootEntities { get; }

        protected abstract ArtifactId<TArtifactKey, TArtifactVersion> CreateArtifactId(TRootEntity rootEntity);

        protected abstract TRootEntity FindRootEntity(string repositoryName, ArtifactId<TArtifactKey, TArtifactVersion> artifact);

        /// <summary>
        /// Stores the artifact with its payload, replacing what was stored for it.
        /// </summary>
        protected abstract void PutRootEntity(string repositoryName, ArtifactId<TArtifactKey, TArtifactVersion> artifact, TSearchPayload payload);

        protected abstract IEnumerable<ISearchEvaluator<TSearchCriteria, TRootEntity>> GetSearchEvaluators();

        /// <summary>
        /// Removes what no root entity needs any more; saved by the caller.
        /// </summary>
        protected abstract void CleanUp();

        public IEnumerable<ArtifactId<TArtifactKey, TArtifactVersion>> GetAll(string repositoryName) =>
            InRepository(RootEntities, repositoryName).Select(CreateArtifactId).ToList();

        public string GetEtag(string repositoryName, ArtifactId<TArtifactKey, TArtifactVersion> artifact) =>
            FindRootEntity(repositoryName, artifact)?.ETag;

        public void Put(string repositoryName, ArtifactId<TArtifactKey, TArtifactVersion> artifact, TSearchPayload payload)
        {
            if (payload == null) throw new ArgumentNullException(nameof(payload));
            PutRootEntity(repositoryName, artifact, payload);
        }

        public void Delete(string repositoryName, ArtifactId<TArtifactKey, TArtifactVersion> artifact, bool cleanUp)
        {
            var rootEntity = FindRootEntity(repositoryName, artifact);
            if (rootEntity != null)
            {
                Remove(rootEntity);
                SaveChanges();
            }
            if (cleanUp)
            {
                CleanUp();
                SaveChanges();
            }
        }

        /// <summary>
        /// An artifact matches when it matches every criterion that is set; with none set, every
        /// artifact of the repository matches.
        /// </summary>
        public IEnumerable<ArtifactId<TArtifactKey, TArtifactVersion>> Search(string repositoryName, TSearchCriteria searchCriteria)
        {
            if (searchCriteria == null) throw new ArgumentNullException(nameof(searchCriteria));

            IEnumerable<TRootEntity> matches = null;
            foreach (var evaluator in GetSearchEvaluators().Where(e => e.IsRelevant(searchCriteria)))
            {
                var found = evaluator.Search(searchCriteria).ToList();
                matches = matches == null ? found : matches.Intersect(found).ToList();
            }

            return InRepository(matches ?? RootEntities, repositoryName).Select(CreateArtifactId).ToList();
        }

        // Filtered in memory: the repository name is read through the root entity's interface.
        private static IEnumerable<TRootEntity> InRepository(IEnumerable<TRootEntity> entities, string repositoryName) =>
            entities.AsEnumerable().Where(e => e.RepositoryName == repositoryName);
    }
}

/*
 * Maps the search database's setup table and implements the base class's hooks for it: turning
 * stored rows back into setup ids, locating a row for a repository and artifact, and replacing a
 * row when the crawler delivers a payload. Searching goes through seven evaluators. Each is built
 * on this same context and decides from the criteria whether its field applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Deployment.Repository;
using Deployment.Repository.Setup;
using Deployment.Search.Setup.Internal;
using Deployment.Search.Setup.Internal.Entity;
using Deployment.Search.Setup.SearchCriteria;
using Microsoft.EntityFrameworkCore;
using Deployment.Search.Setup.Internal.SearchEvaluator;
using Deployment.Search.Internal;
using SetupVersion = Deployment.Repository.Setup.SetupVersion;

namespace Deployment.Search.Setup
{
    public class SetupSearchDbContext : SearchDbContextBase<
        SetupKey,
        SetupVersion,
        SetupSearchCriteria,
        SetupSearchPayload,
        SSetup>
    {
        public DbSet<SSetup> Setups { get; set; }

        public SetupSearchDbContext(DbContextOptions options)
            : base(options)
        {
        }

        protected override IQueryable<SSetup> RootEntities => Setups;

        protected override ArtifactId<SetupKey, SetupVersion> CreateArtifactId(SSetup rootEntity)
        {
            // Rebuilds the id from the row: product, bit and generation form the key, while patch,
            // hotfix, build and annotation form the version; the lowercase columns and the ETag
            // are not part of it.
            var timestampRepositoryPath = new SetupId(
                new SetupKey
                {
                    Product = rootEntity.Product,
                    Bit = rootEntity.Bit,
                    Generation = rootEntity.Generation
                },
                new SetupVersion
                {
                    Patch = rootEntity.Patch,
                    Hotfix = rootEntity.Hotfix,
                    Build = rootEntity.Build,
                    Annotation = rootEntity.Annotation
                });
            return timestampRepositoryPath;
        }

        protected override IEnumerable<ISearchEvaluator<SetupSearchCriteria, SSetup>> GetSearchEvaluators() =>
            new List<ISearchEvaluator<SetupSearchCriteria, SSetup>>
            {
                new ProductSearchEvaluator(this),
                new BitSearchEvaluator(this),
                new GenerationSearchEvaluator(this),
                new PatchSearchEvaluator(this),
                new HotfixSearchEvaluator(this),
                new BuildSearchEvaluator(this),
                new AnnotationSearchEvaluator(this)
            };

        /// <summary>
        /// A row matches only when the repository name and all seven key and version fields are
        /// equal, so the same setup in two repositories gives two separate rows.
        /// </summary>
        protected override SSetup FindRootEntity(string repositoryName, ArtifactId<SetupKey, SetupVersion> artifact) =>
            Setups.FirstOrDefault(s =>
                s.RepositoryName == repositoryName &&
                s.Generation == artifact.Key.Generation &&
                s.Bit == artifact.Key.Bit &&
                s.Product == artifact.Key.Product &&
                s.Patch == artifact.Version.Patch &&
                s.Build == artifact.Version.Build &&
                s.Hotfix == artifact.Version.Hotfix &&
                s.Annotation == artifact.Version.Annotation);

        protected override void PutRootEntity(string repositoryName, ArtifactId<SetupKey, SetupVersion> artifact, SetupSearchPayload payload)
        {
            var setup = FindRootEntity(repositoryName, artifact);
            // if there was a setup, remove it
            if (setup != null)
            {
                // An existing row is deleted and saved before the new one is added, so the put
                // replaces the row rather than updating it; the two SaveChanges calls mean two
                // separate round trips.
                Remove(setup);
                SaveChanges();
            }
            // add the setup
            setup = new SSetup
            {
                ETag = payload.ETag,
                ETagLower = payload.ETag?.ToLowerInvariant(),
                RepositoryName = repositoryName,
                Product = artifact.Key.Product,
                ProductLower = artifact.Key.Product.ToLowerInvariant(),
                Bit = artifact.Key.Bit,
                Generation = artifact.Key.Generation,
                Patch = artifact.Version.Patch,
                Build = artifact.Version.Build,
                Hotfix = artifact.Version.Hotfix,
                Annotation = artifact.Version.Annotation,
                AnnotationLower = artifact.Version.Annotation?.ToLowerInvariant()
            };
            // The Lower columns feed the case-insensitive product and annotation searches. Product
            // must be non-null because it is lowercased without a null check, while ETag and
            // Annotation may be null.
            Add(setup);
            SaveChanges();
        }

        protected override void CleanUp()
        {
        }
    }
}

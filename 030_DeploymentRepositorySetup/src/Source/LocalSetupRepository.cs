/*
 * Presents the setups held in a storage as a setup repository. Listing of keys and versions goes
 * to an enumerator, and metadata and content downloads go to a downloader. Both constructors build
 * one OEM setup cache and give that same instance, the setup handler and the file system to both
 * helpers, so enumeration and download parse storage names against shared cache state. The
 * enumerator scans every storage object name, turns each into a setup id with a fresh
 * SetupIdParser, drops names that do not parse, then filters and deduplicates. Storage errors
 * surface as RepositoryException, whether thrown while composing the query or raised through the
 * observable.
 */
using Deployment.Common;
using Deployment.Repository.Internal;
using Deployment.Repository.Setup.Internal.OemSetupCache;
using Deployment.Repository.Source;
using Deployment.Storage;
using System.IO.Abstractions;
using System.IO.Compression;
using System.Reactive.Linq;

namespace Deployment.Repository.Setup.Source
{
	/// <summary>
	/// Local setup repository.
	/// </summary>
	public class LocalSetupRepository : LocalRepositoryBase<SetupKey, SetupVersion>, ISetupRepository
	{
		private readonly LocalSetupRepositoryEnumerator _enumerator;
		private readonly LocalSetupRepositoryDownloader _downloader;
		/// <summary>
		/// Shared by the enumerator and the downloader created below, so both see the same cached
		/// OEM setup data.
		/// </summary>
		private readonly IOemSetupCache _oemSetupCache;

		/// <summary>
		/// Creates a new instance of the <see cref="LocalSetupRepository"/> class using the specified storage.
		/// </summary>
		/// <param name="name">The local repository's name.</param>
		/// <param name="isPublic">Flag indicating whether or not the local repository is public.</param>
		/// <param name="storage">The storage holding the repository's data.</param>
		/// <param name="environment">The environment to use.</param>
		public LocalSetupRepository(string name, bool isPublic, IStorage storage, IEnvironment environment)
			: base(name, isPublic, storage, environment)
		{
			// SetupHandler is read from ArtifactHandler, which the base constructor has already
			// set up because it runs before this body.
			_oemSetupCache = new OemSetupCache(storage, environment.FileSystem);
			_enumerator = new LocalSetupRepositoryEnumerator(storage, SetupHandler, environment.FileSystem, _oemSetupCache);
			_downloader = new LocalSetupRepositoryDownloader(storage, SetupHandler, environment.FileSystem, _oemSetupCache);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="LocalSetupRepository"/> class using the specified configuration.
		/// </summary>
		/// <param name="configuration">The repository configuration.</param>
		/// <param name="environment">The environment to use.</param>
		public LocalSetupRepository(LocalRepositoryConfiguration<SetupKey, SetupVersion> configuration, IEnvironment environment)
			: base(configuration, environment)
		{
			// Uses the base class's Storage property, since here the storage comes from the
			// configuration rather than a parameter.
			_oemSetupCache = new OemSetupCache(Storage, environment.FileSystem);
			_enumerator = new LocalSetupRepositoryEnumerator(Storage, SetupHandler, environment.FileSystem, _oemSetupCache);
			_downloader = new LocalSetupRepositoryDownloader(Storage, SetupHandler, environment.FileSystem, _oemSetupCache);
		}

		/// <summary>
		/// Gets the setup handler to use.
		/// </summary>
		public SetupHandler SetupHandler => ArtifactHandler !as SetupHandler;

		/// <inheritdoc />
		protected override IArtifactHandler<SetupKey, SetupVersion> CreateArtifactHandler(IEnvironment environment)
			=> new SetupHandler(environment);

		/// <inheritdoc />
		protected override List<ArtifactBrowseDataCollectionWithSameKey<SetupKey, SetupVersion, ArtifactBrowseData<SetupKey, SetupVersion>>> ExtractBrowseData(RepositoryBrowseDataDownload download)
			=> SetupHandler.GetBrowseData(download);

		/// <inheritdoc />
		public override IObservable<SetupKey> EnumerateKeys() => _enumerator.EnumerateKeys();

		/// <inheritdoc />
		public override IObservable<ArtifactId<SetupKey, SetupVersion>> EnumerateVersions(SetupKey key)
			=> _enumerator.EnumerateVersions(key);

		/// <inheritdoc />
		public override Task<RepositoryMetadataDownload> GetMetadataAsync(SetupKey key, SetupVersion version, string? etag = null,
			IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
			=> _downloader.GetMetadataAsync(key, version, etag, new AsyncContext(progress, cancellationToken));

		/// <inheritdoc />
		public override Task<RepositoryContentDownload> GetContentAsync(SetupKey key, SetupVersion version, string? etag = null,
			IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, bool allowRedirection = false)
			=> _downloader.GetContentAsync(key, version, etag, new AsyncContext(progress, cancellationToken));
	}

	/// <summary>
	/// Builds observable queries over the raw object names of a storage, mapping each name to a
	/// setup key and version.
	/// </summary>
	internal class LocalSetupRepositoryEnumerator
	{
		private readonly IStorage _storage;
		private readonly SetupHandler _setupHandler;
		private readonly IFileSystem _fileSystem;
		private readonly IOemSetupCache _oemSetupCache;

		public LocalSetupRepositoryEnumerator(IStorage storage, SetupHandler setupHandler, IFileSystem fileSystem, IOemSetupCache oemSetupCache)
		{
			_storage = storage;
			_setupHandler = setupHandler;
			_fileSystem = fileSystem;
			_oemSetupCache = oemSetupCache;
		}

		/// <summary>
		/// Nothing is read until subscription, and each subscriber triggers its own full
		/// enumeration of the storage.
		/// </summary>
		public IObservable<SetupKey> EnumerateKeys()
		{
			// This catch only sees exceptions thrown while the query is being composed; failures
			// during enumeration travel through the Catch operator instead.
			try
			{
				return _storage.EnumerateObjects()
					.Catch((Exception ex) => Observable.Throw<string>(RepositoryException.Wrap(ex)))
					.Select(storageKey =>
					{
						// A null result means the object name does not describe a setup; the Where
						// below removes those before the key is read.
						var sid = new SetupIdParser(_storage, _oemSetupCache).Parse(storageKey);
						return sid;
					})
                    .Where(sid => sid != null)
					.Select(sid => sid.Key)
					.Distinct();
			}
			catch (Exception ex)
			{
				throw RepositoryException.Wrap(ex);
			}
		}

		public IObservable<ArtifactId<SetupKey, SetupVersion>> EnumerateVersions(SetupKey key)
		{
			if (key == null)
				throw new ArgumentNullException(nameof(key));

			// Validation runs eagerly, so an invalid key fails at call time rather than when the
			// observable is subscribed.
			_setupHandler.ValidateSetupKeyParts(key.Product, key.Generation, key.Bit.ToString(), nameof(key), out var id);

			// Equality of artifact ids is decided by the setup handler, so storage objects that
			// parse to the same key and version are emitted as a single id.
			var comp = new ArtifactIdEqualityComparer<SetupKey, SetupVersion>(_setupHandler);

			try
			{
                // key.Equals(sid?.Key) also drops names that failed to parse, because a null key
                // never equals the requested non-null key.
                return _storage.EnumerateObjects()
                    .Catch((Exception ex) => Observable.Throw<string>(RepositoryException.Wrap(ex)))
                    .Select(storageKey =>
                    {
						var sid = new SetupIdParser(_storage, _oemSetupCache).Parse(storageKey);
						return sid;
                    })
                    .Where(sid => key.Equals(sid?.Key))
                    .Distinct((System.Collections.Generic.IEqualityComparer<ArtifactId<SetupKey, SetupVersion>>)comp);
            }
			catch (Exception ex)
			{
				throw RepositoryException.Wrap(ex);
			}
		}
	}
}

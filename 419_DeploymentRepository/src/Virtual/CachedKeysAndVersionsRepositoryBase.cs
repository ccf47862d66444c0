/*
 * Wraps a source repository, passing metadata, content and browse-data requests straight through
 * while caching key and version enumerations in memory. A periodic check, scheduled at
 * construction, reads the metadata of a "__CacheTrigger" object in the proxy storage. When that
 * object appears, disappears, or changes size or last-modified time, both caches are cleared. Each
 * check that returns normally then pushes a changed flag to WhenChecked. Construction fails unless
 * the proxy storage belongs to a proxy repository reachable through the source repository's
 * associations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Deployment.Common;
using Deployment.Repository.Internal;
using Deployment.Storage;

namespace Deployment.Repository.Virtual
{
	public abstract class CachedKeysAndVersionsRepositoryBase<TKey, TVersion, TArtifactBrowseData>
		: RepositoryBase<TKey, TVersion>
		where TArtifactBrowseData : ArtifactBrowseData<TKey, TVersion>
	{
		#region Private fields

		private readonly IRepository<TKey, TVersion> _sourceRepository;
		private readonly IStorage _proxyStorage;
		private bool _disposed;
		/// <summary>
		/// Metadata of the trigger at the last cache clear, or null when no trigger has been seen.
		/// It starts null, so the first check that finds a trigger clears the still-empty caches
		/// and reports true.
		/// </summary>
		private StorageObjectMetadata _lastCheckMetadata = null;
		/// <summary>
		/// Emits true after a check that cleared the caches and false otherwise, on the scheduler's
		/// thread.
		/// </summary>
		private readonly Subject<bool> _whenChecked = new Subject<bool>();
		private readonly CachedValues<TKey> _cachedKeys = new CachedValues<TKey>();
		private readonly CachedValues<ArtifactId<TKey, TVersion>> _cachedVersions = new CachedValues<ArtifactId<TKey, TVersion>>();

		#endregion
		#region Constructors

		protected CachedKeysAndVersionsRepositoryBase(
			string name,
			bool isPublic,
			IRepository<TKey, TVersion> sourceRepository,
			IStorage proxyStorage,
			TimeSpan checkInterval,
			IEnvironment environment)
			: base(environment, false)
		{
			this.Name = name ?? throw new ArgumentNullException("name");
			this.IsPublic = isPublic;

			// This must be assigned before the proxy check below, because that check walks this
			// instance's GetAssociatedRepositories, which yields this field.
			this._sourceRepository = sourceRepository ?? throw new ArgumentNullException("sourceRepository");
			this._proxyStorage = proxyStorage ?? throw new ArgumentNullException("proxyStorage");

			// Check if the storage is used by a proxy repository
			if (!IsStorageUsedByProxyRepo(this, this._proxyStorage))
				throw new ArgumentException("Specified storage is not used by a proxy repository.");

			this.Initialize(checkInterval);
		}

		protected CachedKeysAndVersionsRepositoryBase(
			CachedKeysAndVersionsRepositoryConfiguration<TKey, TVersion> configuration,
			IEnvironment environment)
			: base(environment, true)
		{
			if (configuration == null)
				throw new ArgumentNullException("configuration");
			if (configuration.Name == null)
				throw new System.Configuration.ConfigurationErrorsException("Name is missing.");
			if (configuration.SourceRepository == null)
				throw new System.Configuration.ConfigurationErrorsException("SourceRepository is missing.");
			if (configuration.ProxyStorage == null)
				throw new System.Configuration.ConfigurationErrorsException("CacheStorage is missing.");
			if (configuration.Repositories == null)
				throw new System.Configuration.ConfigurationErrorsException($"Repository '{configuration.SourceRepository}' is undefined.");
			if (configuration.Storages == null)
				throw new System.Configuration.ConfigurationErrorsException($"Storage '{configuration.ProxyStorage}' is undefined.");
			if (configuration.CheckIntervalInMinutes <= 0)
				throw new System.Configuration.ConfigurationErrorsException("Check interval is invalid.");

			this.Name = configuration.Name;
			this.IsPublic = configuration.IsPublic;

			// TryGetValue can write the readonly field here because this runs inside the
			// constructor. A missing name leaves it null, which the next line rejects.
			configuration.Repositories.TryGetValue(configuration.SourceRepository, out this._sourceRepository);
			if (this._sourceRepository == null)
				throw new System.Configuration.ConfigurationErrorsException($"Repository '{configuration.SourceRepository}' is undefined.");
			configuration.Storages.TryGetValue(configuration.ProxyStorage, out this._proxyStorage);
			if (this._proxyStorage == null)
				throw new System.Configuration.ConfigurationErrorsException($"Storage '{configuration.ProxyStorage}' is undefined.");

			// Check if the storage is used by a proxy repository
			if (!IsStorageUsedByProxyRepo(this, this._proxyStorage))
				throw new System.Configuration.ConfigurationErrorsException($"Storage '{configuration.ProxyStorage}' is not used by a proxy repository.");

			this.Initialize(TimeSpan.FromMinutes(configuration.CheckIntervalInMinutes));
		}

		private void Initialize(TimeSpan checkInterval)
		{
			// A zero or negative interval schedules no checks at all, so the caches are never
			// cleared. The configuration constructor already rejects values below one minute.
			if (checkInterval.Ticks > 0)
			{
				// This triggers an immediate check and then checks on a scheduler dispatching thread at checkInterval.
				Observable
					.Interval(checkInterval, this.Environment.Scheduler)
					.StartWith(-1)
					.TakeUntil(_ => _disposed) // stops all callbacks after _disposed is true
					.Subscribe((long sequence) => this.CheckCacheTrigger());
			}
		}

		#endregion
		#region Private/internal methods

		/// <summary>
		/// Blocks on the storage call with Wait, so each check occupies a scheduler thread until
		/// the metadata arrives.
		/// </summary>
		private void CheckCacheTrigger()
		{
			Boolean changed = false;

			try
			{
				// Check the cache trigger for a change
				var t = this._proxyStorage.GetObjectMetadataAsync("__CacheTrigger");
				t.Wait();
				var currentCheckMetadata = t.Result;

				if (IsModified(this._lastCheckMetadata, currentCheckMetadata))
				{
					// Cache changed; clear our caches
					this.ClearCaches(currentCheckMetadata);
					changed = true;
				}
			}
			catch (Exception ex)
			{
				// A missing trigger shows up either directly or wrapped by Wait in an
				// AggregateException. Only a trigger that was present before counts as a change.
				// Any other failure is swallowed, and the check reports false.
				if (ex is StorageNoSuchKeyException || ex is AggregateException ex2 && ex2.InnerException is StorageNoSuchKeyException)
				{
					if (this._lastCheckMetadata != null)
					{
						// The trigger has disappeared; clear our caches
						this.ClearCaches(null);
						changed = true;
					}
				}
			}

			this._whenChecked.OnNext(changed);
		}

		/// <summary>
		/// Returns true if exactly one side is null, or if both exist and their LastModified or
		/// Size differ. For example, sizes 10 and 12 with equal times give true, while two nulls
		/// give false.
		/// </summary>
		private static Boolean IsModified(StorageObjectMetadata? lastMeta, StorageObjectMetadata? currentMeta)
		{
			if (lastMeta == null && currentMeta == null)
				return false;
			else if ((lastMeta == null) ^ (currentMeta == null))
				return true;
			else
				return
					lastMeta.LastModified != currentMeta.LastModified ||
					lastMeta.Size != currentMeta.Size;
		}

		public IObservable<Boolean> WhenChecked
		{
			get
			{
				return this._whenChecked;
			}
		}

		/// <summary>
		/// Stores the new metadata so the next check compares against it. Passing null makes a
		/// later reappearance of the trigger count as a change.
		/// </summary>
		private void ClearCaches(StorageObjectMetadata? metadata)
		{

			this._cachedKeys.Clear();
			this._cachedVersions.Clear();

			this._lastCheckMetadata = metadata;
			Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(Environment.Logger, $"{this.GetType().Name}({this.Name}): Cleared caches");
		}

		#endregion
		#region API



		#endregion
		#region IDisposable implementation

		public override async ValueTask DisposeAsync()
		{
			this._disposed = true;  // Needed to stop the CoreScheduler

			await base.DisposeAsync();
		}

		#endregion
		#region Repository implementation

		public override string Name { get; }

		public override bool IsPublic { get; }

		public override IObservable<TKey> EnumerateKeys()
		{
			// All keys share the single cache entry "__Keys", and the source is queried only when
			// that entry is missing.
			return this._cachedKeys.GetDataAsObservable(
				"__Keys",
				() => this._sourceRepository.EnumerateKeys()
			);
		}

		/// <summary>
		/// Entries are named by key.ToString(), so keys with equal string forms share one cached
		/// version list.
		/// </summary>
		public override IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key)
		{
			return this._cachedVersions.GetDataAsObservable(
				key.ToString(),
				() => this._sourceRepository.EnumerateVersions(key)
			);
		}

		/// <summary>
		/// Metadata, content and browse data bypass the cache and are served by the source
		/// repository on every call.
		/// </summary>
		public override Task<RepositoryMetadataDownload> GetMetadataAsync(TKey key, TVersion version, String? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, Boolean allowRedirection = false)
			=> this._sourceRepository.GetMetadataAsync(key, version, etag, progress, cancellationToken, allowRedirection);

		public override Task<RepositoryContentDownload> GetContentAsync(TKey key, TVersion version, String? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, Boolean allowRedirection = false)
			=> this._sourceRepository.GetContentAsync(key, version, etag, progress, cancellationToken, allowRedirection);

		public override Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(String? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, Boolean allowRedirection = false)
			=> this._sourceRepository.GetBrowseDataAsync(etag, progress, cancellationToken, allowRedirection);

		public override IEnumerable<IStorage> GetAssociatedStorages()
		{
			yield return this._proxyStorage;
		}

		public override IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories()
		{
			yield return this._sourceRepository;
		}

		/// <summary>
		/// Reports itself ready right away, since the caches fill lazily on first enumeration.
		/// </summary>
		protected override Boolean IsInitializedSelf
		{
			get
			{
				return true;
			}
		}

		#endregion
		#region Private/internal methods

		/// <summary>
		/// Searches depth-first through the associated repositories. It returns true as soon as any
		/// descendant proxy repository of the matching generic type lists the storage, and false if
		/// none does.
		/// </summary>
		private static Boolean IsStorageUsedByProxyRepo(IRepository<TKey, TVersion> currentRepo, IStorage proxyStorage)
		{
			foreach (var subRepo in currentRepo.GetAssociatedRepositories())
			{
				if (subRepo is ProxyRepositoryBase<TKey, TVersion, TArtifactBrowseData> && subRepo.GetAssociatedStorages().Contains(proxyStorage))
					return true;
				if (IsStorageUsedByProxyRepo(subRepo, proxyStorage))
					return true;
			}

			return false;
		}

		#endregion
	}
}

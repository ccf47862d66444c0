using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Deployment.Common;
using Deployment.Repository.Internal;
using Deployment.Storage;
using Microsoft.Extensions.Logging;
using NuGet.Versioning;

namespace Deployment.Repository.Virtual
{
	/// <summary>
	/// Serves metadata and content from a cache storage, refreshing each request from the source
	/// repository. Objects are stored under "{hash}/{which}/{etag}". Keys, versions and browse data
	/// come straight from the source.
	/// </summary>
	public abstract class CachedRepositoryBase<TKey, TVersion>
		: RepositoryBase<TKey, TVersion>
	{
		#region Private fields

		private readonly IRepository<TKey, TVersion> _sourceRepository;
		private readonly IStorage _cacheStorage;

		#endregion
		#region Protected abstract methods

		/// <summary>
		/// Called on every successful source download before the cache is touched. Throwing here
		/// leaves the cache unchanged, and the exception reaches the caller.
		/// </summary>
		protected abstract void ValidateDownload(RepositoryMetadataDownload repositoryMetadataDownload);
		protected abstract void ValidateDownload(RepositoryContentDownload repositoryContentDownload);

		#endregion
		#region Constructors

		protected CachedRepositoryBase(
			String name,
			Boolean isPublic,
			IRepository<TKey, TVersion> sourceRepository,
			IStorage cacheStorage,
			IEnvironment environment)
			: base(environment, false)
		{
			this.Name = name ?? throw new ArgumentNullException("name");
			this.IsPublic = isPublic;

			this._sourceRepository = sourceRepository ?? throw new ArgumentNullException("sourceRepository");
			this._cacheStorage = cacheStorage ?? throw new ArgumentNullException("cacheStorage");
		}

		protected CachedRepositoryBase(
			CachedRepositoryConfiguration<TKey, TVersion> configuration,
			IEnvironment environment)
			: base(environment, true)
		{
			if (configuration == null)
				throw new ArgumentNullException("configuration");
			if (configuration.Name == null)
				throw new ConfigurationErrorsException("Name is missing.");
			if (configuration.SourceRepository == null)
				throw new ConfigurationErrorsException("SourceRepository is missing.");
			if (configuration.CacheStorage == null)
				throw new ConfigurationErrorsException("CacheStorage is missing.");
			if (configuration.Repositories == null)
				throw new ConfigurationErrorsException($"Repository '{configuration.SourceRepository}' is undefined.");
			if (configuration.Storages == null)
				throw new ConfigurationErrorsException($"Storage '{configuration.CacheStorage}' is undefined.");

			this.Name = configuration.Name;
			this.IsPublic = configuration.IsPublic;

			configuration.Repositories.TryGetValue(configuration.SourceRepository, out this._sourceRepository);
			if (this._sourceRepository == null)
				throw new ConfigurationErrorsException($"Repository '{configuration.SourceRepository}' is undefined.");
			configuration.Storages.TryGetValue(configuration.CacheStorage, out this._cacheStorage);
			if (this._cacheStorage == null)
				throw new ConfigurationErrorsException($"Storage '{configuration.CacheStorage}' is undefined.");
		}

		#endregion
		#region Private/internal methods

		#endregion
		#region Repository implementation

		public override String Name { get; }

		public override Boolean IsPublic { get; }

		public override IObservable<TKey> EnumerateKeys()
			=> this._sourceRepository.EnumerateKeys();

		public override IObservable<ArtifactId<TKey, TVersion>> EnumerateVersions(TKey key)
			=> this._sourceRepository.EnumerateVersions(key);

		public override Task<RepositoryMetadataDownload> GetMetadataAsync(TKey key, TVersion version, String? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, Boolean allowRedirection = false)
		{
			return this.OperateAsync<RepositoryMetadataDownload>(
				key,
				version,
				etag,
				"metadata",
				RepositoryMetadataDownload.CreateFromStreamAsync,
				localETag => this._sourceRepository.GetMetadataAsync(
					key,
					version,
					localETag,
					progress,
					cancellationToken),
				new AsyncContext(progress, cancellationToken),
				this.ValidateDownload
			);
		}

		public override Task<RepositoryContentDownload> GetContentAsync(TKey key, TVersion version, String? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, Boolean allowRedirection = false)
		{
			return this.OperateAsync<RepositoryContentDownload>(
				key,
				version,
				etag,
				"content",
				RepositoryContentDownload.CreateFromStreamAsync,
				localETag => this._sourceRepository.GetContentAsync(
					key,
					version,
					localETag,
					progress,
					cancellationToken),
				new AsyncContext(progress, cancellationToken),
				this.ValidateDownload
			);
		}

		public override Task<RepositoryBrowseDataDownload> GetBrowseDataAsync(String? etag = null, IProgress<RepositoryProgressInfo>? progress = null, CancellationToken cancellationToken = default, Boolean allowRedirection = false)
			=> this._sourceRepository.GetBrowseDataAsync(etag, progress, cancellationToken, allowRedirection);

		/// <summary>
		/// The ETag of the cached object is sent to the source. A null download is taken to mean
		/// the source copy is unchanged, and the cached object is then served. A new download
		/// replaces the cached object.
		/// </summary>
		private async Task<TDownload> OperateAsync<TDownload>(
			TKey key,
			TVersion version,
			String? etag,
			String which,
			Func<Stream, String, System.IO.Abstractions.IFileSystem, AsyncContext, Task<TDownload>> downloadCtor,
			Func<String?, Task<TDownload>> repositoryFetchFunc,
			AsyncContext ctx,
			Action<TDownload> validateDownload)
			where TDownload : RepositoryDownloadBase
		{
			// Build a prefix for the critical element
			var prefix = this.GetPrefix(key, version, which);

			// Enumerate the objects with the specified prefix
			IEnumerable<String> keys = await this._cacheStorage.EnumerateObjectsAsync(prefix, ctx.CancellationToken);
			// Choose the first key
			String? objectKey = keys.FirstOrDefault();
			// The ETag is the last part of the storage key
			String? storageEtag = objectKey?.Split('/').LastOrDefault();

			// Prepare variables
			Object? exception = null;

			// Get the download from the repository (may fail)
			try
			{
				using TDownload? download = await repositoryFetchFunc(storageEtag);

				// Repository download was successful.  Validate the download.
				if (download != null)
				{
					// Validation runs first, so a rejected download never deletes or overwrites
					// the cached copy.
					validateDownload(download);

					// Delete the legacy (by key) from the storage
					if (objectKey != null)
						await this._cacheStorage.DeleteObjectAsync(objectKey, ctx.CancellationToken);

					// Key in storage to store content
					objectKey = prefix + download.ETag;

					// Store the object in the storage
					storageEtag = download.ETag;
					using Stream? stream = download.OpenStream();
					// The key ends with the new ETag. For example, "abc/content/" + "e1" gives
					// "abc/content/e1", which the next request reads back as the storage ETag.
					await this._cacheStorage.CreateObjectAsync(objectKey, stream, ctx.CancellationToken);
				}
			}
			catch (RepositoryNoSuchArtifactException ex)
			{
				// Only a missing artifact is handled here. Other source errors propagate without
				// touching the cache.
				exception = ex;
			}

			// Can we return our content?
			if (exception != null)
			{
				// The repository doesn't has the artifact.  Delete it from our cache if we have it.
				if (objectKey != null)
					await this._cacheStorage.DeleteObjectAsync(objectKey, ctx.CancellationToken);
				// Throw again the exception
				if (exception is Exception ex)
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
				// Not reached, because the Capture(...).Throw() call above always throws for an
				// Exception.
				throw (Exception)exception;
			}
			else if (etag != null && etag == storageEtag)
			{
				// Client has the same artifact that we have ->
				// Report a 304 Not Modified with an empty stream and use the client ETag.
				return null!;
			}
			else
            {
				// The cached object can vanish between listing and reading, for example through a
				// concurrent delete. That case retries the whole operation without any limit.
				try
				{
					// Get the storage object and use its content
					StorageObjectContent objectContent = await this._cacheStorage.GetObjectContentAsync(objectKey, null, ctx.CancellationToken);
					TDownload download = await downloadCtor(objectContent.Stream, storageEtag, this.Environment.FileSystem, ctx);

					return download;
				}
				catch (StorageNoSuchKeyException)
				{
					// We've just download the metadata.
					// We shouldn't track this warning -> Do nothing
				}

				// Last resort: run the whole operation again
				return await this.OperateAsync(key, version, etag, which, downloadCtor, repositoryFetchFunc, ctx, validateDownload);
			}
		}

		#endregion
		#region API

		/// <summary>
		/// Builds a cache prefix.
		/// </summary>
		/// <param name="key">Repository artifact key.</param>
		/// <param name="version">Repository artifact version.</param>
		/// <returns>Returns the cache prefix.</returns>
		private String GetPrefix(TKey key, TVersion version, String which)
		{
			// Build a hash of the artifact ID from its key, version
			Dictionary<String, String>? keyParts = new Dictionary<String, String>();
			// The hash covers both key and version, so every artifact version gets its own prefix.
			ArtifactHandler.PutKeyIntoDictionary(key, keyParts);
			ArtifactHandler.PutVersionIntoDictionary(version, keyParts);

			// Construct the cache key
			string prefix = $"{keyParts.CalculateHash()}/{which}/";

			return prefix;
		}

		#endregion
		#region MyRepository implementation

		public override IEnumerable<IStorage> GetAssociatedStorages()
		{
			yield return this._cacheStorage;
		}

		public override IEnumerable<IRepository<TKey, TVersion>> GetAssociatedRepositories()
		{
			yield return this._sourceRepository;
		}

		protected override Boolean IsInitializedSelf
		{
			get
			{
				return true;
			}
		}

		#endregion
	}
}

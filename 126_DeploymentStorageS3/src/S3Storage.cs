using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.SQS;
using Deployment.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Message = Amazon.SQS.Model.Message;

namespace Deployment.Storage.S3
{
	/// <summary>
	/// Keeps deployment objects in one S3 bucket and serves listings and metadata from an in-memory
	/// snapshot of the whole bucket. Every write sets the snapshot to null, so the next read lists
	/// the bucket again.
	/// </summary>
	public sealed class S3Storage : StorageBase
	{
		/// <summary>
		/// Static, so the lock is shared by every instance even though each instance has its own
		/// _cache. It only orders the assignments in SetCacheSafeAsync; reads of _cache are not
		/// locked.
		/// </summary>
		private static readonly SemaphoreSlim _cacheSemaphoreSlim = new SemaphoreSlim(1, 1);

		private readonly AmazonS3Client _s3;
		private readonly AmazonSQSClient _sqs;
		private readonly string _bucket;
		private readonly IFileSystem _fileSystem;
		private readonly ILogger _logger;
		private readonly bool _createIfNotExisting;
		private readonly bool _deleteOnDispose;
		private readonly Subject<bool> _enumerateObjectsSubject = new Subject<bool>();
		private readonly Subject<bool> _getObjectMetadataSubject = new Subject<bool>();
		private readonly string _sqsQueue;
		private string _sqsQueueUrl;
		private CacheItem[] _cache;
		private bool _disposed;

		public S3Storage(
			S3StorageConfiguration configuration,
			IFileSystem fileSystem,
			ILogger logger
			)
		{
			if (configuration == null)
			{
				throw new ArgumentNullException(nameof(configuration));
			}

			// An explicit Region wins. Otherwise the SDK's fallback region lookup is used, and
			// EUCentral1 applies only when that lookup returns null.
			var regionEndpoint = configuration.Region != null
				? RegionEndpoint.GetBySystemName(configuration.Region)
				: FallbackRegionFactory.GetRegionEndpoint() ?? RegionEndpoint.EUCentral1;

			var awsS3Config = CreateAWSConfig<AmazonS3Config>(regionEndpoint, true);
			
			if (!string.IsNullOrEmpty(configuration.ServiceUrl))
			{
				ValidateServiceUrl(configuration.ServiceUrl);
				awsS3Config.ServiceURL = configuration.ServiceUrl;
				// A custom endpoint gets path-style addressing, so the bucket name goes in the URL
				// path rather than the host name.
				awsS3Config.ForcePathStyle = true; //needed for minio or localstack
				awsS3Config.UseDualstackEndpoint = false; // the SDK refuses dual-stack with a custom endpoint
			}

			// SQS does not get the dual-stack endpoint; only S3 does.
			var awsSqsConfig = CreateAWSConfig<AmazonSQSConfig>(regionEndpoint, false);

			// Only when both keys are null are the SDK's default credentials used. If only one key
			// is set, the explicit-credential constructor gets a null for the other.
			if (configuration.AccessKey == null && configuration.SecretKey == null)
			{
				_s3 = new AmazonS3Client(awsS3Config);
				_sqs = new AmazonSQSClient(awsSqsConfig);
			}
			else
			{
				_s3 = new AmazonS3Client(configuration.AccessKey, configuration.SecretKey, awsS3Config);
				_sqs = new AmazonSQSClient(configuration.AccessKey, configuration.SecretKey, awsSqsConfig);
			}
			_bucket = configuration.Bucket ?? throw new ArgumentException("Bucket must be specified.", nameof(configuration));
			_sqsQueue = configuration.Queue;
			_fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
			_createIfNotExisting = configuration.CreateIfNotExisting;
			_deleteOnDispose = configuration.DeleteOnDispose;
			_logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}

		// For testing: Observe when the method is called
		internal IObservable<bool> WhenEnumerateObjects => _enumerateObjectsSubject;
		internal IObservable<bool> WhenGetObjectMetadata => _getObjectMetadataSubject;

		public override bool IsReadOnly => false;

		public override bool SupportsDirectDownloads => true;

		protected override async Task DoInitializeAsync(CancellationToken cancellationToken)
		{
			if (_createIfNotExisting)
			{
				await AssureBucketExistsAsync(cancellationToken);
			}

			// Without a queue nothing ever polls, and GetCacheAsync does not keep the listing it
			// builds.
			if (!string.IsNullOrEmpty(_sqsQueue))
			{
				LongPollMessages();
			}
		}

		private static TConfig CreateAWSConfig<TConfig>(RegionEndpoint regionEndpoint, bool useDualStack = true) where TConfig : ClientConfig, new()
		{
			if (useDualStack)
			{
				return new TConfig
				{
					RegionEndpoint = regionEndpoint,
					UseDualstackEndpoint = useDualStack
				};
			}
			return new TConfig
			{
				RegionEndpoint = regionEndpoint
			};
		}

		private void LongPollMessages()
		{
			// Fire and forget: the loop runs until dispose sets _disposed and swallows every
			// exception, so a failing queue retries immediately with no delay. The flag is only
			// checked between polls, so one poll of up to 20 seconds may still run after dispose.
			_ = Task.Run(async () =>
			{
				while (!_disposed)
				{
					try
					{
						await SetCacheSafeAsync(await LongPollMessagesSingleAsync());
					}
					catch
					{
						// ignored
					}
				}
			});
		}

		private async Task<CacheItem[]> LongPollMessagesSingleAsync()
		{
			// The queue URL is looked up once and then reused. After a failed lookup the current
			// cache is returned unchanged, and the next loop pass tries again.
			if (_sqsQueueUrl == null)
			{
				try
				{
					var getQueueUrlRequest = new Amazon.SQS.Model.GetQueueUrlRequest
					{
						QueueName = _sqsQueue
					};
					var getQueueUrlResponse = await _sqs.GetQueueUrlAsync(getQueueUrlRequest);
					_sqsQueueUrl = getQueueUrlResponse.QueueUrl;
				}
				catch (Exception e)
				{
					var stringBuilder = new StringBuilder();
					stringBuilder.AppendLine($"Failed to fetch s3 queue url for sqs queue '{_sqsQueue}'.");
					stringBuilder.AppendLine();
					stringBuilder.AppendLine(e.Message);
					if (e.InnerException != null)
					{
						stringBuilder.AppendLine(e.InnerException.Message);
					}
					stringBuilder.AppendLine();
					stringBuilder.Append(e.StackTrace);
					_logger?.LogError(stringBuilder.ToString());
					
					return _cache;
				}
			}
			var receiveMessageRequest = new Amazon.SQS.Model.ReceiveMessageRequest
			{
				QueueUrl = _sqsQueueUrl,
				WaitTimeSeconds = 20 // Long Poll up to 20 seconds
			};
			var receiveMessageResponse = await _sqs.ReceiveMessageAsync(receiveMessageRequest);
			// An empty poll returns the current cache, so the caller writes back the same value.
			if (receiveMessageResponse.Messages.Any())
			{
				// Rebuild the cache after 15 seconds
				await Task.Delay(15000);
				try
				{
					// Delete all messages that we receive, so we rebuild the cache only once
					foreach (var message in receiveMessageResponse.Messages)
						await _sqs.DeleteMessageAsync(_sqsQueueUrl, message.ReceiptHandle);
				}
				catch { /* Ignore errors due to race conditions*/ }
				// The rebuilt listing is set here, and the caller then sets whatever the returned
				// _cache holds. A write that clears the cache between those two steps can
				// therefore be overwritten by the rebuilt listing.
				await SetCacheSafeAsync(await TryRebuildCacheAsync());
			}
			return _cache;
		}

		/// <summary>
		/// Returns the cached listing, or lists the whole bucket when the cache is null. The
		/// subject reports true on a hit and false on a miss.
		/// </summary>
		private async Task<CacheItem[]> GetCacheAsync(Subject<bool> fromCacheSubject, CancellationToken cancellationToken)
		{
			while (true)
			{
				cancellationToken.ThrowIfCancellationRequested();
				// _cache is copied to a local so that a concurrent reset to null cannot make the
				// null check and the return see different values.
				var cache = _cache;
				if (cache != null)
				{
					// For testing: Cache was used
					fromCacheSubject.OnNext(true);
					return cache;
				}
				// For testing: Cache was not used
				fromCacheSubject.OnNext(false);
				var newCache = await TryRebuildCacheAsync();

				// Without a queue nothing would ever reset the cache after a change outside this
				// instance, so every call lists the whole bucket again.
				if (string.IsNullOrEmpty(_sqsQueue)) return newCache; // Don't keep the cache if no queue is configured

				// Update our cache. In the very rare case that the cache has in the meantime been rebuilt by
				// another thread, this one will be discarded and we cycle to get the other thread's one.
				await SetCacheSafeAsync(newCache);

				// Rare race condition: If LongPollMessagesAsync resets _cache to null again just now,
				// we would end up in an endless loop. Use Task.Yield to allow LongPollMessagesAsync to
				// complete, so we get an updated _cache
				await Task.Yield();
			}
		}

		private async Task SetCacheSafeAsync(CacheItem[] cache)
		{
			await _cacheSemaphoreSlim.WaitAsync();
			_cache = cache;
			_cacheSemaphoreSlim.Release();
		}

		[ExcludeFromCodeCoverage] // The S3 does not allow to specify a timeout
		private async Task AssureBucketExistsAsync(CancellationToken cancellationToken)
		{
			try
			{
				var request = new PutBucketRequest { BucketName = _bucket };
				await _s3.PutBucketAsync(request, cancellationToken);
				// The bucket is listed once per second until it can be listed. There is no upper
				// limit on attempts; only cancellation or an error other than NoSuchBucket stops
				// the loop.
				while (!await InternalExistsBucket())
				{
					await Task.Delay(1000); // Wait until the bucket has been created
				}
			}
			catch (AmazonS3Exception e) when (e.ErrorCode == "BucketAlreadyOwnedByYou")
			{
				// Ignore this exception
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception exception)
			{
				throw new StorageException(null, exception.Message, exception);
			}

			async Task<bool> InternalExistsBucket()
			{
				// Ping the bucket to see if it exists. Use ListObjectsAsync() for non-AWS S3 apparently!
				var request = new ListObjectsRequest { BucketName = _bucket, MaxKeys = 1 };
				try
				{
					await _s3.ListObjectsAsync(request, cancellationToken);
					return true;
				}
				catch (AmazonS3Exception e) when (e.ErrorCode == "NoSuchBucket")
				{
					return false;
				}
			}
		}

		protected override async Task DoDisposeAsync()
		{
			// Set first so that the poll loop stops at its next check.
			_disposed = true;
			if (_deleteOnDispose)
			{ 
				try
				{
					// Every object must be removed before DeleteBucketAsync, since S3 refuses to
					// delete a bucket that still holds objects.
					var allObjects = await this.EnumerateObjectsAsync();
					await base.DeleteObjectsAsync(allObjects);
					await _s3.DeleteBucketAsync(_bucket);
				}
				catch (AmazonS3Exception e) when (e.ErrorCode == "NoSuchBucket")
				{
					// Ignore this exception
				}
				catch (Exception exception)
				{
					throw new StorageException(null, exception.Message, exception);
				}
			}
			_s3.Dispose();
			_sqs.Dispose();
			_enumerateObjectsSubject.OnCompleted();
			_getObjectMetadataSubject.OnCompleted();
		}

		protected override IObservable<string> DoEnumerateObjects(string prefix)
		{
			return Observable.Create<string>(o =>
			{
				var cts = new CancellationTokenSource();
				_ = Task.Run(async () =>
				{
					try
					{
						var cache = await GetCacheAsync(_enumerateObjectsSubject, cts.Token);
						// Prefix matching uses the culture-sensitive StartsWith overload. A null
						// prefix lists every object.
						var objects = cache.Where(ci => prefix == null || ci.Key.StartsWith(prefix));
						foreach (var obj in objects)
							o.OnNext(obj.Key);
						o.OnCompleted();
					}
					catch (Exception error)
					{
						o.OnError(error);
					}
				}, cts.Token);
				return Disposable.Create(cts.Cancel);
			});

		}

		protected override async Task<bool> DoesExistObjectAsync(string key, CancellationToken cancellationToken)
		{
			try
			{
				var result = await ExistsAsync(key, cancellationToken);
				// Any failure other than cancellation is reported as "does not exist" rather than
				// thrown.
				return result == ExistsResult.IsFile;
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception)
			{
				return false;
			}
		}

		protected override async Task<StorageObjectMetadata> DoGetObjectMetadataAsync(string key, CancellationToken cancellationToken)
		{
			StorageUtils.ValidateKey(key);
			var cache = await GetCacheAsync(_getObjectMetadataSubject, cancellationToken);
			// Not finding the key in the cache is followed by a live check, so a key that is a
			// prefix of other keys raises the directory error instead of "no such key".
			var item = cache.FirstOrDefault(ci => ci.Key == key);
			if (item != null) return item.Metadata;
			var result = await ExistsAsync(key, cancellationToken);
			if (result == ExistsResult.IsDirectory) throw new StorageInvalidKeyException(nameof(key), "Key refers to a directory.");
			throw new StorageNoSuchKeyException(nameof(key), "Object does not exist.");
		}

		/// <summary>
		/// Example: 1024 bytes last modified 2020-01-02 03:04:05 UTC gives "FS-1024 DT-20200102
		/// 030405". Two objects with the same size and the same second therefore share an ETag.
		/// </summary>
		private String CreateStableS3ETag(long filesize, DateTime dateTime)
		{
			// We can not use the provided S3 ETAG, because the ETAG depends on the part size used during the upload.
			// Thus it's end need not to match if a file is uploaded to S3 using two different programs.
			return $"FS-{filesize} DT-{dateTime.ToUniversalTime().ToString("yyyyMMdd HHmmss")}";
		}

		protected override async Task<StorageObjectContent> DoGetObjectContentAsync(string key, string ifETagMismatch, CancellationToken cancellationToken)
		{
			StorageUtils.ValidateKey(key);

			StorageObjectMetadata metadata;
			try
			{
				if (ifETagMismatch != null)
				{
					// Check with HEAD request first if we need to re-download the object
					var metadataResponse = await _s3.GetObjectMetadataAsync(_bucket, key, cancellationToken);
					// A matching ETag returns metadata without a stream, and the GET is skipped.
					metadata = new StorageObjectMetadata(metadataResponse.ContentLength, metadataResponse.LastModified, CreateStableS3ETag(metadataResponse.ContentLength, metadataResponse.LastModified));
					if (metadata.ETag == ifETagMismatch)
					{
						// The ETags match, so we don't have to download the object again
						return new StorageObjectContent(metadata);
					}
					// Else, the object needs to be downloaded.
				}

				var response = await _s3.GetObjectAsync(_bucket, key, cancellationToken);
				metadata = new StorageObjectMetadata(response.ContentLength, response.LastModified, CreateStableS3ETag(response.ContentLength, response.LastModified));
				var result = new StorageObjectContent(metadata, response.ResponseStream);
				return result;
			}
			catch (AmazonS3Exception e) when (e.ErrorCode == "NoSuchKey" || e.ErrorCode == "NotFound")
			{
				// The object does not exist. But is the key a prefix for part of the objects?
				var result = await ExistsAsync(key, cancellationToken);
				if (result == ExistsResult.IsDirectory) throw new StorageInvalidKeyException(nameof(key), "Key refers to a directory.", e);
				throw new StorageNoSuchKeyException(nameof(key), "Object does not exist.", e);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception exception)
			{
				throw new StorageException(null, exception.Message, exception);
			}
		}

		protected override async Task DoCopyObjectAsync(string sourceKey, IStorage destinationStorage, string destinationKey, CancellationToken cancellationToken)
		{
			StorageUtils.ValidateKey(sourceKey, false, nameof(sourceKey));
			StorageUtils.ValidateKey(destinationKey, true, nameof(destinationKey));

			if (destinationStorage == this)
			{
				// Moving within the same storage
				await DoCopyObjectInSameStorageAsync(sourceKey, destinationKey, cancellationToken);
			}
			else if (destinationStorage != null)
			{
				// Moving to a different storage
				using var content = await GetObjectContentAsync(sourceKey, null, cancellationToken);
				await destinationStorage.CreateObjectAsync(destinationKey, content.Stream, cancellationToken);
			}
			else
			{
				throw new ArgumentNullException(nameof(destinationStorage));
			}
		}

		private async Task DoCopyObjectInSameStorageAsync(string sourceKey, string destinationKey, CancellationToken cancellationToken)
		{
			try
			{
				var copyRequest = new CopyObjectRequest
				{
					SourceBucket = _bucket,
					SourceKey = sourceKey,
					DestinationBucket = _bucket,
					DestinationKey = destinationKey
				};
				var copyResponse = await _s3.CopyObjectAsync(copyRequest, cancellationToken);
				await SetCacheSafeAsync(null);
			}
			catch (AmazonS3Exception s3Exception) when (s3Exception.ErrorCode == "NoSuchKey")
			{
				// The object does not exist. But is the key a prefix for part of the objects?
				var result = await ExistsAsync(sourceKey, cancellationToken);
				if (result == ExistsResult.IsDirectory) throw new StorageInvalidKeyException(nameof(sourceKey), "Key refers to a directory.", s3Exception);
				throw new StorageNoSuchKeyException(nameof(sourceKey), "Object does not exist.", s3Exception);
			}
			catch (Exception error)
			{
				throw new StorageException(null, error.Message, error);
			}
		}

		protected override async Task DoDeleteObjectAsync(string key, CancellationToken cancellationToken)
		{
			StorageUtils.ValidateKey(key);
			// Deleting a directory prefix is refused. A missing key is not an error, since S3
			// deletes succeed for absent keys.
			var result = await ExistsAsync(key, cancellationToken);
			if (result == ExistsResult.IsDirectory) throw new StorageInvalidKeyException(nameof(key), "Key refers to a directory.");
			try
			{
				await _s3.DeleteObjectAsync(_bucket, key, cancellationToken);
				await SetCacheSafeAsync(null);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception error)
			{
				throw new StorageException(null, error.Message, error);
			}
		}

		protected override async Task DoDeleteObjectsAsync(IEnumerable<string> keys, CancellationToken cancellationToken)
		{
			// Null or empty keys are dropped. Requests are sent in batches of 1000 keys, the S3
			// maximum for one multi-object delete.
			var remaining = keys?.Where(key => !string.IsNullOrEmpty(key)) ?? Enumerable.Empty<string>();
			while (remaining.Any())
			{
				cancellationToken.ThrowIfCancellationRequested();

				var part = remaining.Take(1000);
				// Skip is chained onto the lazy query, so each pass re-enumerates keys from the
				// start. The keys source must be repeatable.
				remaining = remaining.Skip(1000);
				var request = new DeleteObjectsRequest
				{
					BucketName = _bucket,
					Objects = part.Select(key => new KeyVersion { Key = key }).ToList()
				};
				await _s3.DeleteObjectsAsync(request, cancellationToken);
			}
			// The cache is cleared only after every batch has succeeded. If a batch fails, the old
			// listing stays in place.
			await SetCacheSafeAsync(null);
		}

		protected override Task DoCreateObjectAsync(string key, Stream stream, CancellationToken cancellationToken)
		{
			StorageUtils.ValidateKey(key, true);
			return CreateObjectInternalAsync(key, stream, true, cancellationToken);
		}

		private async Task CreateObjectInternalAsync(string key, Stream stream, bool validateKeyForObjectCreation, CancellationToken cancellationToken)
		{
			if (validateKeyForObjectCreation)
				await ValidateKeyForObjectCreationAsync(key, nameof(key), cancellationToken);
			if (stream == null) throw new ArgumentNullException(nameof(stream));

			// S3 works faster if the total size is known.
			bool disposeStream = false;
			// A non-seekable stream is copied to a temporary stream, spooled beyond 1 MiB, so that
			// the upload knows the length and can rewind.
			if (!stream.CanSeek)
			{
				// Here we should use ArrayPool, but the S3 client tries to get the length of the stream
				// even after we have read it to the end. Seems to be a bug in the client. But why does
				// it work for MemoryStreams then?
				var tempStream = new TemporaryStream(_fileSystem, 1048576, true);
				await stream.CopyToAsync(tempStream, 81920, cancellationToken);
				tempStream.Position = 0;
				stream = tempStream;
				disposeStream = true;
			}

			var request = new PutObjectRequest
			{
				BucketName = _bucket,
				Key = key,
				InputStream = stream
			};

			await _s3.PutObjectAsync(request, cancellationToken);
			// If PutObjectAsync throws, the temporary stream is not disposed.
			if (disposeStream) stream.Dispose();
			await SetCacheSafeAsync(null);
		}

		/// <summary>
		/// Validate the key with regards to creation of a new file.
		/// </summary>
		/// <exception cref="StorageInvalidKeyException"></exception>
		private async Task ValidateKeyForObjectCreationAsync(string key, string paramName, CancellationToken cancellationToken)
		{
			// Make sure that there is not another object with same name already
			var result = await ExistsAsync(key, cancellationToken);
			if (result == ExistsResult.IsDirectory) throw new StorageInvalidKeyException(paramName, "Key refers to a directory.");

			// Check all possible directory parts of the key for a clash
			var keyParts = key.Split('/');
			// Example: "a/b/c" checks "a" and "a/b". A key with no slash checks nothing.
			var intermediateDirectories = Enumerable.Range(1, keyParts.Length - 1).Select(n => string.Join("/", keyParts.Take(n)));
			foreach (var intermediateDirectory in intermediateDirectories)
			{
				cancellationToken.ThrowIfCancellationRequested();
				result = await ExistsAsync(intermediateDirectory, cancellationToken);
				if (result == ExistsResult.IsFile) throw new StorageInvalidKeyException(paramName, "Directory part refers to a file");
			}
		}

		private async Task<ExistsResult> ExistsAsync(string key, CancellationToken cancellationToken)
		{
			// An exact key match is a file. Otherwise the key is a directory only when some
			// object lies below "key/".
			var request = new ListObjectsV2Request { BucketName = _bucket, MaxKeys = 1, Prefix = key };
			var response = await _s3.ListObjectsV2Async(request, cancellationToken);
			var firstS3Object = response.S3Objects.FirstOrDefault();
			if (firstS3Object == null) return ExistsResult.No;
			if (firstS3Object.Key == key) return ExistsResult.IsFile;
			request = new ListObjectsV2Request { BucketName = _bucket, MaxKeys = 1, Prefix = key + "/" };
			response = await _s3.ListObjectsV2Async(request, cancellationToken);
			return response.S3Objects.Any() ? ExistsResult.IsDirectory : ExistsResult.No;
		}

		protected override async Task<Uri> DoGetDirectDownloadUriAsync(string key, string ifETagMismatch, CancellationToken cancellationToken)
		{
			var metadata = await GetObjectMetadataAsync(key, cancellationToken);
			// Returns null when the caller already holds the current version.
			if (ifETagMismatch != null && metadata.ETag == ifETagMismatch)
			{
				// No download URI if the file has not changed
				return null;
			}
			// The link stays valid for one hour from now.
			var request = new GetPreSignedUrlRequest { BucketName = _bucket, Key = key, Expires = DateTime.UtcNow.AddHours(1) };
			var response = _s3.GetPreSignedURL(request);
			return new Uri(response);
		}

		private async Task<CacheItem[]> TryRebuildCacheAsync()
		{
			var newCache = new List<CacheItem>();
			string continuationToken = null;
			do
			{
				try
				{
					var request = new ListObjectsV2Request { BucketName = _bucket, ContinuationToken = continuationToken };
					// The whole bucket is listed page by page, following NextContinuationToken
					// until it is null.
					var response = await _s3.ListObjectsV2Async(request);
					newCache.AddRange(response.S3Objects.Select(s3o => new CacheItem
					{
						Key = s3o.Key,
						Metadata = new StorageObjectMetadata(s3o.Size, s3o.LastModified.ToUniversalTime(), CreateStableS3ETag(s3o.Size, s3o.LastModified))
					}));
					continuationToken = response.NextContinuationToken;
				}
				catch (AmazonS3Exception ex)
				{
					throw new StorageException(null, ex.Message, ex);
				}
			} while (continuationToken != null);

			return newCache.ToArray();
		}

		private void ValidateServiceUrl(string serviceUrl)
		{
			bool result = Uri.IsWellFormedUriString(serviceUrl, UriKind.Absolute);

			if (!result)
			{
				throw new ArgumentException("Invalid Service Url.");
			}
		}

		// Cache entry: key with its size, time stamp and ETag
		private class CacheItem
		{
			public string Key { get; set; }
			public StorageObjectMetadata Metadata { get; set; }
		}

		private enum ExistsResult
		{
			No,
			IsDirectory,
			IsFile
		}
	}
}

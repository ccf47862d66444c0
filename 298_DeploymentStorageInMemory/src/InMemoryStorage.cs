/*
 * Keeps storage objects only in process memory by forwarding every operation to a
 * FileSystemStorage built over a MockFileSystem rooted at the temp path. Direct download URIs are
 * not offered.
 */
using System.IO.Abstractions.TestingHelpers;
using Deployment.Storage.FileSystem;

namespace Deployment.Storage.InMemory;

public sealed class InMemoryStorage : StorageBase
{
	/// <summary>
	/// Inner storage that does all the work; built in the constructor and disposed in
	/// DoDisposeAsync.
	/// </summary>
	private readonly FileSystemStorage _fss;

	public InMemoryStorage()
	{
		var fileSystem = new MockFileSystem();
		// The temp path is only a name inside the mock, so the real disk is not touched;
		// registering it makes the root directory exist before the inner storage is built.
		fileSystem.AddDirectory(Path.GetTempPath());

		var configuration = new FileSystemStorageConfiguration()
		{
			FileSystem = fileSystem,
			RootDirectory = Path.GetTempPath(),
		};

		_fss = new FileSystemStorage(configuration);
	}

	public InMemoryStorage(InMemoryStorageConfiguration configuration) : this()
	{
		// Rejects null; all other setup comes from the parameterless constructor, because the
		// configuration has no settings.
		if (configuration is null)
			throw new ArgumentNullException(nameof(configuration));
	}

	public override bool IsReadOnly => false;

	public override bool SupportsDirectDownloads => false;

	protected override Task DoCopyObjectAsync(string sourceKey, IStorage destinationStorage, string destinationKey, CancellationToken cancellationToken)
	{
		// A copy onto this same instance is redirected to the inner storage, so source and
		// destination are the same mock file system and the call does not pass back through this
		// wrapper.
		if (ReferenceEquals(destinationStorage, this))
			destinationStorage = _fss;

		return _fss.CopyObjectAsync(sourceKey, destinationStorage, destinationKey, cancellationToken);
	}

	protected override Task DoInitializeAsync(CancellationToken cancellationToken) => _fss.InitializeAsync(cancellationToken);

	protected override async Task DoDisposeAsync()
	{
		await _fss.DisposeAsync();
	}

	protected override Task DoCreateObjectAsync(string key, Stream stream, CancellationToken cancellationToken) => _fss.CreateObjectAsync(key, stream, cancellationToken);

	protected override Task DoDeleteObjectAsync(string key, CancellationToken cancellationToken) => _fss.DeleteObjectAsync(key, cancellationToken);

	protected override Task DoDeleteObjectsAsync(IEnumerable<string> keys, CancellationToken cancellationToken) => _fss.DeleteObjectsAsync(keys, cancellationToken);

	protected override IObservable<string> DoEnumerateObjects(string prefix) => _fss.EnumerateObjects(prefix);

	protected override Task<bool> DoesExistObjectAsync(string key, CancellationToken cancellationToken) => _fss.ExistsObjectAsync(key, cancellationToken);

	protected override Task<StorageObjectContent> DoGetObjectContentAsync(string key, string? ifETagMismatch, CancellationToken cancellationToken) => _fss.GetObjectContentAsync(key, ifETagMismatch, cancellationToken);

	protected override Task<StorageObjectMetadata> DoGetObjectMetadataAsync(string key, CancellationToken cancellationToken) => _fss.GetObjectMetadataAsync(key, cancellationToken);

	/// <summary>
	/// Throws NotSupportedException, in line with SupportsDirectDownloads returning false.
	/// </summary>
	protected override Task<Uri> DoGetDirectDownloadUriAsync(string key, string? ifETagMismatch, CancellationToken cancellationToken) => throw new NotSupportedException();
}

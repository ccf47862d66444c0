/*
 * Buffers download records in memory and periodically writes them as one object to a configured
 * storage. StartAsync does nothing unless configuration has a top-level StatisticsService section.
 * When it does, StartAsync reads that section's storage name, builds the matching entry from the
 * storages section, and schedules a write every 30 minutes on the environment scheduler.
 * AddDownload drops entries while no storage exists, so calls made before StartAsync, or without
 * the section, are ignored. StopAsync performs a final write. Each write stores the buffered
 * entries as pipe-separated lines under a key derived from the current UTC time.
 */
using System.Collections.Concurrent;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reactive.Concurrency;
using Deployment.Common;
using Deployment.Storage;
using Microsoft.Extensions.Configuration;
using IEnvironment = Deployment.Common.IEnvironment;

namespace Deployment.Statistics.Services;

public sealed class StatisticsService(
  IConfiguration configuration,
  Action<StorageBuilder> configureStorages,
  IEnvironment environment)
  : IStatisticsService, IAsyncDisposable
{
  private const string STATISTICS_SERVICE = "StatisticsService";
  private const string STATISTICS_SERVICE_STORAGE = "storage";
  private const string STORAGES = "storages";

  private BlockingCollection<StatisticEntry> _buffer = [];
  private readonly IConfiguration _configuration = configuration;
  private readonly Action<StorageBuilder> _configureStorages = configureStorages;
  private readonly IEnvironment _environment = environment;
  private IStorage? _storage;
  private IDisposable? _loggingAction;

  [SuppressMessage("Meziantou.Analyzer", "MA0134:Observe result of async calls")]
  public async Task StartAsync(CancellationToken cancellationToken)
  {
    // The key match is case-sensitive, so a section name with different casing leaves the service
    // inactive.
    if (!_configuration.GetChildren().Any(x => x.Key.Equals(STATISTICS_SERVICE)))
    {
      return;
    }

    var section = _configuration.GetSection(STATISTICS_SERVICE);
    // A section without a storage value fails start-up.
    var storageName = section[STATISTICS_SERVICE_STORAGE] ?? throw new ConfigurationErrorsException(
      "No storage for statistics service defined");

    _storage = await BuildStoragesAsync(storageName, CancellationToken.None);
    // The handle is kept so DisposeAsync can stop the periodic writes.
    _loggingAction = _environment.Scheduler.SchedulePeriodic(TimeSpan.FromMinutes(30), async () => await WriteToStorageAsync());
  }

  public async Task StopAsync(CancellationToken cancellationToken)
  {
    await WriteToStorageAsync();
  }

  public async ValueTask DisposeAsync()
  {
    _buffer?.Dispose();
    _loggingAction?.Dispose();
    await ValueTask.CompletedTask;
  }

  /// <summary>
  /// Builds the first storages entry whose name matches storageName ignoring case. Every entry up
  /// to the match must have a name. With no match the result is null, which keeps AddDownload and
  /// writes inactive.
  /// </summary>
  private async Task<IStorage> BuildStoragesAsync(string storageName, CancellationToken cancellationToken)
  {
    var result = new Dictionary<string, IStorage>();

    var storageConfigurations = _configuration.GetSection(STORAGES).GetChildren();
    foreach (var storageConfiguration in storageConfigurations)
    {
      cancellationToken.ThrowIfCancellationRequested();

      var name = storageConfiguration["name"];
      if (string.IsNullOrEmpty(name))
      {
        throw new ConfigurationErrorsException(storageConfiguration.Path + ": name is missing.");
      }

      if (!name.Equals(storageName, StringComparison.InvariantCultureIgnoreCase))
      {
        continue;
      }

      var storageBuilder = new StorageBuilder(storageConfiguration, _environment.FileSystem, result,
        _environment.Logger);

      _configureStorages(storageBuilder);

      return await storageBuilder.BuildAsync(cancellationToken);
    }

    return null!;
  }

  public void AddDownload(string artifactKind, string repositoryName, string key, string version, string name)
  {
    if (_storage == null)
    {
      return;
    }

    // The timestamp uses the sortable UTC format with colons swapped for underscores, so 10:15:30
    // becomes 10_15_30.
    _buffer.Add(new StatisticEntry(artifactKind, repositoryName, key, version, name, DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture).Replace(':', '_')));
  }

  private async Task WriteToStorageAsync()
  {
    if (_buffer.Count == 0 || _storage == null)
    {
      return;
    }

    // Takes a snapshot, then swaps in a fresh buffer so later AddDownload calls go to the new
    // collection.
    var old = _buffer.ToArray();
    _buffer = [];

    try
    {
      await using var stream = new TemporaryStream(_environment.FileSystem, 1024 * 1024, true);
      using var writer = new StreamWriter(stream);

      foreach (var entry in old)
      {
        writer.Write(entry);
        await writer.WriteLineAsync();
      }

      await writer.FlushAsync();

      // Uses the same underscored time format as the entry timestamps, giving one object per write
      // time.
      var key = DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture).Replace(':', '_');
      // Rewinds after flushing so the storage reads the batch from the start.
      stream.Position = 0;

      await _storage.CreateObjectAsync(key, stream, CancellationToken.None);
    }
    catch (Exception)
    {
    }
  }

  /// <summary>
  /// ToString joins the six fields with '|', the Separator character, in declaration order.
  /// </summary>
  public readonly struct StatisticEntry(string artifactKind, string repository, string key, string version, string name, string dateTime)
  {
    public const char Separator = '|'; 

    public readonly string ArtifactKind = artifactKind;
    public readonly string Repository = repository;
    public readonly string Key = key;
    public readonly string Version = version;
    public readonly string Name = name;
    public readonly string DateTime = dateTime;

    public override string ToString() => $"{ArtifactKind}|{Repository}|{Key}|{Version}|{Name}|{DateTime}";
  }
}

/*
 * Contract for a hosted service that records artifact downloads for statistics.
 */
using Microsoft.Extensions.Hosting;

namespace Deployment.Statistics.Services;

public interface IStatisticsService: IHostedService
{
  void AddDownload(string artifactKind, string repositoryName, string key, string version, string packageName);
}
